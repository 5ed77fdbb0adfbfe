/*
 * Returns the text of an enum value's DescriptionAttribute, or the value's plain name when it has
 * none.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace UltimateFishmaster
{
    public static class EnumExtension
    {
        public static string GetDescription(this Enum value)
        {
            // A value with no matching field, such as an undefined number, leaves fi null and
            // falls back to ToString.
            FieldInfo fi = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes = fi != null ? (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false) : null;

            if (attributes != null && attributes.Length > 0)
            {
                return attributes[0].Description;
            }
            else
            {
                return value.ToString();
            }
        }
    }
}
