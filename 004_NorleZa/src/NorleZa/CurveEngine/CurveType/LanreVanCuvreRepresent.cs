namespace NorleZa.CurveEngine.CurveType
{
    /// <summary>
    /// Which emitter property a curve drives; PERSONNAL is the emitter's own start/end curve.
    /// </summary>
    public enum LanreVanCuvreRepresent { PERSONNAL = 0, SCALE_X, SCALE_Y, POSITION_X, POSITION_Y, ROTATION, ALPHA, RED, GREEN, BLUE };
}
