using System;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Position of one grid column, by the column's unique name.
    /// </summary>
    [Serializable]
    public class FieldOrder
    {
        public string UniqueName { get; set; }

        public int OrderIndex { get; set; }
    }
}
