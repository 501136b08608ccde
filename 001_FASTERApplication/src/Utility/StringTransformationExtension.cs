namespace FASTER.Application.Utility
{

    /// <summary>
    ///     Adds, removes and pads leading zeros of a string.
    /// </summary>
    public static class StringTransformationExtension
    {
        /// <summary>
        ///     Adds the leading zeros statically if don't exists.
        ///     Add's upto value mentioned in the parameter passed.
        /// </summary>
        public static string AddStaticLeadingZeros(this string str, int value)
        {
            // Always prepends exactly value zeros, whether or not zeros are already present. For
            // example, "12" with 3 gives "00012".
            if (value > 0)
            {
                var totalLength = str.Length + value;
                return str.PadLeft(totalLength, '0');
            }
            return str;
        }

        /// <summary>
        ///     Removes the  statically passed number of leading zeros if they exists.
        /// </summary>
        public static string RemoveStaticLeadingZeros(this string str, int value)
        {
            // If the first value characters are all zeros, exactly those are removed: "000123"
            // with 2 gives "0123". Otherwise, or when the string is not longer than value, every
            // leading zero is stripped.
            if (value > 0 && str.StartsWith("0"))
            {
                if (str.Length > value)
                {
                    var leadingZeros = str.Substring(0, value);
                    if (leadingZeros == "0".PadLeft(leadingZeros.Length, '0'))
                    {
                        return str.Substring(value);
                    }
                }
                return str.TrimStart('0');
            }
            return str;
        }

        /// <summary>
        ///     Removes all leading zeros if they exists.
        /// </summary>
        public static string RemoveLeadingZeros(this string str)
        {
            return str.TrimStart('0');
        }

        /// <summary>
        ///     Pads Leading Zeros if the string is smaller than the target length.
        /// </summary>
        public static string PadStringToTargetLength(this string str, int value)
        {
            // This pads to the length or cuts back to it. "7" with 3 gives "007"; "00123" with 3
            // gives "123". Zero or negative values leave the string unchanged.
            if (value > 0)
            {
                if (value > str.Length)
                    return str.PadLeft(value, '0');
                // When the string is already at the target length, value is 0 and
                // RemoveStaticLeadingZeros returns it unchanged.
                return RemoveStaticLeadingZeros(str, str.Length - value);
            }
            return str;
        }
    }
}
