// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Design), written for this project: the editor derives its colour converter from it,
// and the property grid edits Vector2 and Rectangle values through their converters as text ("0, 0, 200, 20").
using System;
using System.ComponentModel;
using System.Globalization;

namespace Microsoft.Xna.Framework.Design
{
    public class ColorConverter : ExpandableObjectConverter
    {
    }

    /// <summary>
    /// A value written as its numbers separated by the culture's list separator.
    /// </summary>
    public class MathTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        protected static string[] Split(string text, CultureInfo culture)
        {
            return text.Split(new string[] { Separator(culture) }, StringSplitOptions.None);
        }

        protected static string Join(CultureInfo culture, params object[] values)
        {
            string[] texts = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
                texts[i] = Convert.ToString(values[i], culture);
            return string.Join(Separator(culture) + " ", texts);
        }

        private static string Separator(CultureInfo culture)
        {
            return (culture ?? CultureInfo.CurrentCulture).TextInfo.ListSeparator;
        }
    }

    public class Vector2Converter : MathTypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            string[] v = Split(text, culture);
            return new Vector2(float.Parse(v[0], culture), float.Parse(v[1], culture));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Vector2)
            {
                Vector2 v = (Vector2)value;
                return Join(culture, v.X, v.Y);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public class RectangleConverter : MathTypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            string[] v = Split(text, culture);
            // The number of parts is not checked here: text with fewer than four parts throws
            // IndexOutOfRangeException, and parts after the fourth are ignored, where XNA's
            // converter rejects a wrong count; Vector2 text is read the same way with two parts.
            return new Rectangle(int.Parse(v[0], culture), int.Parse(v[1], culture), int.Parse(v[2], culture), int.Parse(v[3], culture));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Rectangle)
            {
                Rectangle r = (Rectangle)value;
                return Join(culture, r.X, r.Y, r.Width, r.Height);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
