/*
 * Holds one shop's row of the scheduled versus non-scheduled repairs breakdown: shop code,
 * description and the two percentages. ScheduledNonscheduledRepairsDetailsInfoList builds one
 * instance per reader row through the internal constructor. Fetch loads each value once, and the
 * properties are read-only afterwards.
 */
using System;
using System.Data.SqlClient;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Dashboard
{
    [Serializable()]
    public class ScheduledNonscheduledRepairsDetailsInfo : ReadOnlyBase<ScheduledNonscheduledRepairsDetailsInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty(c => c.MaintShop);
        public string MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
        }

        private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty(c => c.MaintShopDesc);
        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
        }

        /// <summary>
        /// Stored exactly as the stored procedure returns it; nothing here checks that the two
        /// percentages add up to 100 or lie in any range.
        /// </summary>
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
        private ScheduledNonscheduledRepairsDetailsInfo()
        { /* Do not use this constructor. This is required by the CSLA framework. */    }

        /// <summary>
        /// The fetch method that calls lower level methods
        /// </summary>
        /// <param name="dr"></param>
        internal ScheduledNonscheduledRepairsDetailsInfo(NullableDataReader dr)
        { Fetch(dr); }
        #endregion

        #region Data Access
        /// <summary>
        /// Reads data from the database and sets the business object's properties
        /// </summary>
        /// <param name="rdr"></param>
        private void Fetch(NullableDataReader rdr)
        {
            // Both text columns pass through Function.RemoveSpecialCharacterFromString before
            // storage, while the percentages below are stored unchanged. The reader must already
            // be positioned on a row, and these column names must match the
            // Dashboard.ScheduledNonscheduledRepairsDetails result set.
            LoadProperty(MaintShopProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("MaintShop")));
            LoadProperty(MaintShopDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("MaintShopDesc")));
            LoadProperty(ScheduledPercentageProperty,rdr.GetDecimal("ScheduledPercentage"));
            LoadProperty(NonScheduledPercentageProperty, rdr.GetDecimal("NonScheduledPercentage"));
        }
        #endregion
    }
}
