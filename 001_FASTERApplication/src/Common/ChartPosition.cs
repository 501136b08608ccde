/*
 * Holds a string ID together with a column and row grid position.
 */
using Csla;

namespace FASTER.Application.Common
{
        public class ChartPosition
        {
            public string ID { get; set; }
            public int Col { get; set; }
            public int Row { get; set; }
        }
}
