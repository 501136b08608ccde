using System;
using System.Security.Principal;
using System.Web.UI;
using Csla;
using Csla.Validation;

namespace FASTER.Application.Utility
{
    /// <summary>
    /// This class is involved with converting DateTime values
    /// and related tasks.
    /// </summary>
    [Obsolete("Use Date Time Helpers in Function class instead")]
    public class DateTimeConverter
    {
        /// <summary>
        /// Parameterless <see langword="DateTimeConverter"/> Constructor as required of all <see langword="Object"/>s in C#.
        /// </summary>
        public DateTimeConverter()
        {
        }
    }
}
