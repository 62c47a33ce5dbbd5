namespace NorleZa.CurveEngine.CurveType
{
    /// <summary>
    /// LINE is flat at the first point's value, CATMULROM a spline through the points, POLYLINE
    /// straight segments through them.
    /// </summary>
    public enum LanreVanCuvreType { LINE = 0, CATMULROM, POLYLINE };
}
