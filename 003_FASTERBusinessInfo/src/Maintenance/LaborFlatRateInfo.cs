/*
 * Holds the flat-rate details for one labor entry: its rate, its rate type ID and the
 * IsMultipleCharge flag. GetInfo sends the labor ID through DataPortal.Fetch to DataPortal_Fetch,
 * which runs Maint.LaborFlatRateGet and copies the first returned row into the four properties
 * through Fetch.
 */
using System;
using Csla;
using System.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable()]
    public class LaborFlatRateInfo : ReadOnlyBase<LaborFlatRateInfo>
    {
        #region Properties
        /// <summary>
        /// The property is registered by string name, so the text must match the property name;
        /// renaming the property without changing this string breaks the mapping.
        /// </summary>
        private static readonly PropertyInfo<int> LaborIDProperty = RegisterProperty(new PropertyInfo<int>("LaborID"));
        public int LaborID
        {
            get { return GetProperty(LaborIDProperty); }
        }

        private static readonly PropertyInfo<decimal> RateProperty = RegisterProperty(new PropertyInfo<decimal>("Rate"));
        public decimal Rate
        {
            get { return GetProperty(RateProperty); }
        }

        private static readonly PropertyInfo<int> LaborFlatRateTypeIDProperty = RegisterProperty(new PropertyInfo<int>("LaborFlatRateTypeID"));
        public int LaborFlatRateTypeID
        {
            get { return GetProperty(LaborFlatRateTypeIDProperty); }
        }

        private static readonly PropertyInfo<bool> IsMultipleChargeProperty = RegisterProperty(new PropertyInfo<bool>("IsMultipleCharge"));
        public bool IsMultipleCharge
        {
            get { return GetProperty(IsMultipleChargeProperty); }
        }
        #endregion

        #region Constructor
        private LaborFlatRateInfo()
        {
        }

        /// <summary>
        /// Expects a reader already positioned on a row, because Fetch reads it without calling
        /// Read.
        /// </summary>
        internal LaborFlatRateInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Always returns true, so GetInfo never raises its SecurityException as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static LaborFlatRateInfo GetInfo(int laborID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "LaborFlatRateInfo"));

            return DataPortal.Fetch<LaborFlatRateInfo>(laborID);
        }

        #endregion
        #region Data Fetch Logic
        /// <summary>
        /// The int is the labor ID passed by GetInfo, and only the first row of the result is read.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager dbManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper dbCmd = dbManager.CreateCommand(CommandType.StoredProcedure, "Maint.LaborFlatRateGet"))
                {
                    dbCmd.Parameters.Add(dbManager.CreateParameter("@p_LaborID",criteria));

                    // An empty result throws DataPortalException with
                    // ExceptionResources.LaborFlatRateGet, and any extra rows are ignored.
                    using (var rdr = new NullableDataReader(dbCmd.ExecuteReader(true)))
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.LaborFlatRateGet, this);
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(LaborIDProperty, rdr.GetInt32("LaborID"));
            // All four columns use plain, non-nullable getters, so each one is expected to hold a
            // value.
            LoadProperty(RateProperty, rdr.GetDecimal("Rate"));
            LoadProperty(LaborFlatRateTypeIDProperty, rdr.GetInt32("LaborFlatRateTypeID"));
            LoadProperty(IsMultipleChargeProperty, rdr.GetBoolean("IsMultipleCharge"));
        }
        #endregion
    }
}
