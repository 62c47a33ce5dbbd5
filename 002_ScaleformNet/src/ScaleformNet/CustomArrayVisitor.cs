namespace ScaleformNet
{
    /// <summary>
    /// Native visitor of an array value's elements (Module1.VisitArrayElement).
    /// </summary>
    public struct CustomArrayVisitor
    {
    }
}
