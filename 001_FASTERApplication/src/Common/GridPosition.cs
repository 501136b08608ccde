using System;
using System.Collections.Generic;

namespace FASTER.Application.Common
{
    /// <summary>
    /// A user's saved layout of a grid: its sort and group-by expressions and the order of its
    /// columns. Saved and read back as JSON.
    /// </summary>
    [Serializable]
    public class GridPosition
    {
        public GridPosition()
        {
            SortExpressions = new List<string>();
            GroupByExpressions = new List<string>();
            ColumnsOrder = new List<FieldOrder>();
        }

        public List<string> SortExpressions { get; set; }

        public List<string> GroupByExpressions { get; set; }

        public List<FieldOrder> ColumnsOrder { get; set; }
    }
}
