using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace ToMapEditor.Selectable
{
    /// <summary>
    /// Property grid converter for the enums whose game names are aliases of the editor's members
    /// (Lampadaire = LAMPADAIRE): each value is offered once and shown under its first-declared
    /// name, the one a saved level holds.
    /// </summary>
    public class FirstNameEnumConverter : EnumConverter
    {
        public FirstNameEnumConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
            {
                foreach (FieldInfo field in EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.GetValue(null).Equals(value))
                        return field.Name;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<object> values = new List<object>();
            foreach (FieldInfo field in EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                object value = field.GetValue(null);
                if (!values.Contains(value))
                    values.Add(value);
            }
            return new StandardValuesCollection(values);
        }
    }
}
