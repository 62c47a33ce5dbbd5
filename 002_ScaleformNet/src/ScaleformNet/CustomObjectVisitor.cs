namespace ScaleformNet
{
    /// <summary>
    /// Native visitor of an object value's members (Module1.VisitObjectProperty).
    /// </summary>
    public struct CustomObjectVisitor
    {
    }
}
