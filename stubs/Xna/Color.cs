// Stand-in for XNA 3.1 (Color, which 3.1 keeps in Microsoft.Xna.Framework.Graphics), written for this project.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Packed A8R8G8B8 colour; R/G/B/A and PackedValue are settable so XmlSerializer can round-trip it.
    /// </summary>
    public struct Color
    {
        private uint m_packedValue;

        /// <summary>
        /// XNA's Color also has three-component and Vector3/Vector4 constructors, which are missing
        /// here.
        /// </summary>
        public Color(byte r, byte g, byte b, byte a)
        {
            m_packedValue = ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | b;
        }

        public Color(float r, float g, float b, float a)
            : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a))
        {
        }

        public uint PackedValue
        {
            get { return m_packedValue; }
            set { m_packedValue = value; }
        }

        public byte A
        {
            get { return (byte)(m_packedValue >> 24); }
            set { SetByte(24, value); }
        }

        public byte R
        {
            get { return (byte)(m_packedValue >> 16); }
            set { SetByte(16, value); }
        }

        public byte G
        {
            get { return (byte)(m_packedValue >> 8); }
            set { SetByte(8, value); }
        }

        public byte B
        {
            get { return (byte)m_packedValue; }
            set { SetByte(0, value); }
        }

        /// <summary>
        /// Only these seven named colours exist here, whereas XNA's Color has the full named set,
        /// with the same values for these seven.
        /// </summary>
        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color Green { get { return new Color(0, 128, 0, 255); } }
        public static Color Blue { get { return new Color(0, 0, 255, 255); } }
        public static Color Chocolate { get { return new Color(210, 105, 30, 255); } }
        public static Color MistyRose { get { return new Color(255, 228, 225, 255); } }
        public static Color TransparentWhite { get { return new Color(255, 255, 255, 0); } }

        public Vector4 ToVector4()
        {
            return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f);
        }

        public static bool operator ==(Color a, Color b) { return a.m_packedValue == b.m_packedValue; }
        public static bool operator !=(Color a, Color b) { return a.m_packedValue != b.m_packedValue; }

        public override bool Equals(object obj)
        {
            return obj is Color && this == (Color)obj;
        }

        public override int GetHashCode()
        {
            return m_packedValue.GetHashCode();
        }

        private void SetByte(int shift, byte value)
        {
            m_packedValue = (m_packedValue & ~(0xFFu << shift)) | ((uint)value << shift);
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Max(0f, Math.Min(1f, value)) * 255f);
        }
    }
}
