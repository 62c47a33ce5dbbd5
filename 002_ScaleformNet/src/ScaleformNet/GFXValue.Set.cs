using System;

namespace ScaleformNet
{
    /// <summary>
    /// Setters of the value's kind. A string's UTF-8 copy is kept in tmpString while the value lives.
    /// </summary>
    public partial class GFXValue
    {
        public unsafe void SetString(string val)
        {
            if (tmpString != null)
                ((IDisposable)tmpString).Dispose();
            tmpString = new StringUTF8(val);
            if (m_value != null)
            {
                m_value->valueBits = (int)ValueType.VT_String;
                m_value->valueString = tmpString.GetNativePtr();
            }
        }

        public unsafe void SetNull()
        {
            if (m_value != null)
                m_value->valueBits = (int)ValueType.VT_Null;
        }

        public unsafe void SetUndefined()
        {
            if (m_value != null)
                m_value->valueBits = (int)ValueType.VT_Undefined;
        }
    }
}
