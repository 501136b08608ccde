namespace FASTER.BusinessInfo.Part
{
    using System;

    /// <summary>
    /// Logical conditions that may join two advanced search rows; compared by name with the
    /// upper-cased condition text.
    /// </summary>
    [Serializable]
    public enum Operators
    {
        AND,
        OR
    }
}
