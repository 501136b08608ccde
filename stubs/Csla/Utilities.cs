// Stands in for CSLA .NET (Csla.Utilities): written from the project's calls.
using System;
using System.ComponentModel;
using System.Globalization;

namespace Csla
{
    /// <summary>Value conversions used when a stored value has another type than the property.</summary>
    public static class Utilities
    {
        /// <summary>Converts value to desiredType: null and DBNull to the type's empty value, enums, nullables, Convert.ChangeType.</summary>
        public static object CoerceValue(Type desiredType, object value)
        {
            if (desiredType == null)
                return value;
            if (value == null || value is DBNull)
            {
                if (desiredType == typeof(string))
                    return string.Empty;
                return desiredType.IsValueType && Nullable.GetUnderlyingType(desiredType) == null ? Activator.CreateInstance(desiredType) : null;
            }
            if (desiredType.IsInstanceOfType(value))
                return value;
            var target = Nullable.GetUnderlyingType(desiredType) ?? desiredType;
            if (target.IsInstanceOfType(value))
                return value;
            if (target.IsEnum)
            {
                if (value is string)
                    return Enum.Parse(target, (string)value, true);
                return Enum.ToObject(target, value);
            }
            if (value is string && ((string)value).Length == 0 && target != typeof(string) && Nullable.GetUnderlyingType(desiredType) != null)
                return null;
            if (target == typeof(Guid) && value is string)
                return new Guid((string)value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                return Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
            var converter = TypeDescriptor.GetConverter(target);
            if (converter != null && converter.CanConvertFrom(value.GetType()))
                return converter.ConvertFrom(value);
            return Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// valueType and oldValue are ignored in this stub, and the value goes straight to the
        /// two-argument conversion; CSLA .NET passes both on to its conversion.
        /// </summary>
        public static D CoerceValue<D>(Type valueType, object oldValue, object value)
        {
            return (D)CoerceValue(typeof(D), value);
        }
    }
}
