using System;
using System.Data.SqlClient;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// Overall scheduled and non-scheduled repair percentages without a shop breakdown, built from
    /// a single reader row.
    /// </summary>
    [Serializable()]
    public class ScheduledNonscheduledRepairsInfo : ReadOnlyBase<ScheduledNonscheduledRepairsInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<decimal> ScheduledPercentageProperty = RegisterProperty(c => c.ScheduledPercentage);
        public decimal ScheduledPercentage
        {
            get { return GetProperty(ScheduledPercentageProperty); }
        }

        private static readonly PropertyInfo<decimal> NonScheduledPercentageProperty = RegisterProperty(c => c.NonScheduledPercentage);
        public decimal NonScheduledPercentage
        {
            get { return GetProperty(NonScheduledPercentageProperty); }
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Do not use this constructor.
        /// </summary>
        private ScheduledNonscheduledRepairsInfo()
        { /* Do not use this constructor. This is required by the CSLA framework. */    }

        /// <summary>
        /// The fetch method that calls lower level methods
        /// </summary>
        /// <param name="dr"></param>
        internal ScheduledNonscheduledRepairsInfo(NullableDataReader dr)
        { Fetch(dr); }
        #endregion

        #region Data Access
        /// <summary>
        /// Reads data from the database and sets the business object's properties
        /// </summary>
        /// <param name="rdr"></param>
        private void Fetch(NullableDataReader rdr)
        {
            // Both columns are read with GetDecimal, so the procedure must return them as decimal
            // values.
            LoadProperty(ScheduledPercentageProperty, rdr.GetDecimal("ScheduledPercentage"));
            LoadProperty(NonScheduledPercentageProperty, rdr.GetDecimal("NonScheduledPercentage"));
        }
        #endregion
    }
}
