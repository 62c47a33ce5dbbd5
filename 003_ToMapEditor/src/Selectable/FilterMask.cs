namespace ToMapEditor.Selectable
{
    /// <summary>
    /// Box2D filter bits of a player's fixture: its category and its mask. The level's fixtures let
    /// category 2 in (ground shapes, ropes and triggers mask 34, Box2D objects 59).
    /// </summary>
    public enum FilterMask : ushort
    {
        F_PLAYER = 0x0002,
        F_ALL = 0xFFFF
    }
}
