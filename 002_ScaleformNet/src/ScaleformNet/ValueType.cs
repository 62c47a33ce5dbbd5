namespace ScaleformNet
{
    /// <summary>
    /// Type codes of a movie value, as kept in its type word (see GFXValue.GetType).
    /// </summary>
    public enum ValueType
    {
        VT_Undefined,
        VT_Null,
        VT_Boolean,
        VT_Int,
        VT_UInt,
        VT_Number,
        VT_String,
        VT_StringW,
        VT_Object,
        VT_Array,
        VT_DisplayObject
    }
}
