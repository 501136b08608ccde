using System;
using System.ComponentModel;

namespace FASTER.Application.Common
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The Description attribute text of an enum member, or the member name when it has none.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            System.Reflection.FieldInfo field = value.GetType().GetField(value.ToString());
            if (field == null)
                return value.ToString();
            var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute != null ? attribute.Description : value.ToString();
        }
    }
}
