/*
 * Holds the replacement and depreciation settings of one asset, fetched by asset id through
 * faster.AssetReplaceGet. It derives from BusinessBase, but every public property has only a
 * getter. Values enter only through Fetch with LoadProperty, either from the data portal fetch or
 * from the internal constructor that takes an open reader. Values are returned as loaded, except
 * ExpireDate, which is passed through Function.ToLocalTime each time it is read. The asset id is
 * the object's id.
 */
using System;
using System.Data;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public class AssetTemplateReplaceInfo : BusinessBase<AssetTemplateReplaceInfo>
    {
        #region Business Properties

        /// <summary>
        /// Gets the Asset identifier.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        /// <summary>
        /// Gets the Condition Factor.
        /// </summary>
        private static readonly PropertyInfo<decimal> ConditionFactorProperty = RegisterProperty<decimal>(c => c.ConditionFactor, "Condition Factor", 0.00m);
        /// <summary>
        /// The property is registered with a default of 0.00m, which is its value only until Fetch
        /// runs, because Fetch always loads it from a decimal column.
        /// </summary>
        public decimal ConditionFactor
        {
            get { return GetProperty(ConditionFactorProperty); }
        }

        /// <summary>
        /// Gets the Deprec Life Expect.
        /// </summary>
        public int? DeprecLifeExpect
        {
            get { return GetProperty(DeprecLifeExpectProperty); }
        }

        /// <summary>
        /// Gets the Expire Date.
        /// </summary>
        public DateTime? ExpireDate
        {
            // The stored value stays as read from the database and is converted on each get.
            // Repeated reads therefore convert the same stored value each time and do not compound
            // the conversion.
            get { return Function.ToLocalTime(GetProperty(ExpireDateProperty)); }
        }

        /// <summary>
        /// Gets the Inflation Rate.
        /// </summary>
        public decimal InflationRate
        {
            get { return GetProperty(InflationRateProperty); }
        }

        /// <summary>
        /// Gets the Replace Collected.
        /// </summary>
        public decimal ReplaceCollected
        {
            get { return GetProperty(ReplaceCollectedProperty); }
        }

        /// <summary>
        /// Gets the Replacement Fund identifier.
        /// </summary>
        public int? ReplaceFundID
        {
            // ReplaceFundID and ReplaceGroupID are int?, so a row without a fund or group link can
            // report null.
            get { return GetProperty(ReplaceFundIDProperty); }
        }

        /// <summary>
        /// Gets the Group Replacement identifier.
        /// </summary>
        public int? ReplaceGroupID
        {
            get { return GetProperty(ReplaceGroupIDProperty); }
        }

        /// <summary>
        /// Gets the Residual Value.
        /// </summary>
        public decimal ResidualValue
        {
            get { return GetProperty(ResidualValueProperty); }
        }

        /// <summary>
        /// Gets the Salvage Rate.
        /// </summary>
        public decimal SalvageRate
        {
            get { return GetProperty(SalvageRateProperty); }
        }

        /// <summary>
        /// Gets the Useful Life.
        /// </summary>
        public int? UsefulLife
        {
            get { return GetProperty(UsefulLifeProperty); }
        }

        /// <summary>
        /// Gets the Replacement Fund description.
        /// </summary>
        public string ReplaceFundDesc
        {
            get { return GetProperty(ReplaceFundDescProperty); }
        }

        /// <summary>
        /// Gets the Group Replacement description.
        /// </summary>
        public string ReplaceGroupDesc
        {
            get { return GetProperty(ReplaceGroupDescProperty); }
        }

        /// <summary>
        /// Gets the Meter.
        /// </summary>
        private static readonly PropertyInfo<int?> MeterIDProperty = RegisterProperty<int?>(c => c.MeterID);
        /// <summary>
        /// MeterID and MeterDesc are registered here with the lambda form; like the other values,
        /// they are loaded only in Fetch.
        /// </summary>
        public int? MeterID
        {
            get { return GetProperty(MeterIDProperty); }
        }

        /// <summary>
        /// Gets the Meter Description.
        /// </summary>
        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc);
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
        }

        #endregion

        #region Property Info

        /// <summary>
        /// This block, together with ConditionFactor, MeterID and MeterDesc, registers the fifteen
        /// values that Fetch loads, each with a property name and a display name.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateReplaceInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<int?> DeprecLifeExpectProperty = RegisterProperty<int?>(typeof(AssetTemplateReplaceInfo), new PropertyInfo<int?>("DeprecLifeExpect", "Deprec Life Expect"));
        private static readonly PropertyInfo<DateTime?> ExpireDateProperty = RegisterProperty<DateTime?>(typeof(AssetTemplateReplaceInfo), new PropertyInfo<DateTime?>("ExpireDate", "Expire Date"));
        private static readonly PropertyInfo<decimal> InflationRateProperty = RegisterProperty<decimal>(typeof(AssetTemplateReplaceInfo), new PropertyInfo<decimal>("InflationRate", "Inflation Rate"));
        private static readonly PropertyInfo<decimal> ReplaceCollectedProperty = RegisterProperty<decimal>(typeof(AssetTemplateReplaceInfo), new PropertyInfo<decimal>("ReplaceCollected", "Replace Collected"));
        private static readonly PropertyInfo<int?> ReplaceFundIDProperty = RegisterProperty<int?>(typeof(AssetTemplateReplaceInfo), new PropertyInfo<int?>("ReplaceFundID", "Replace Fund ID"));
        private static readonly PropertyInfo<int?> ReplaceGroupIDProperty = RegisterProperty<int?>(typeof(AssetTemplateReplaceInfo), new PropertyInfo<int?>("ReplaceGroupID", "Replace Group ID"));
        private static readonly PropertyInfo<decimal> ResidualValueProperty = RegisterProperty<decimal>(typeof(AssetTemplateReplaceInfo), new PropertyInfo<decimal>("ResidualValue", "Residual Value"));
        private static readonly PropertyInfo<decimal> SalvageRateProperty = RegisterProperty<decimal>(typeof(AssetTemplateReplaceInfo), new PropertyInfo<decimal>("SalvageRate", "Salvage Rate"));
        private static readonly PropertyInfo<int?> UsefulLifeProperty = RegisterProperty<int?>(typeof(AssetTemplateReplaceInfo), new PropertyInfo<int?>("UsefulLife", "Useful Life"));
        private static readonly PropertyInfo<string> ReplaceFundDescProperty = RegisterProperty<string>(typeof(AssetTemplateReplaceInfo), new PropertyInfo<string>("ReplaceFundDesc", "Replace Fund Description"));
        private static readonly PropertyInfo<string> ReplaceGroupDescProperty = RegisterProperty<string>(typeof(AssetTemplateReplaceInfo), new PropertyInfo<string>("ReplaceGroupDesc", "Replace Group Description"));
        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so instances come only from GetInfo through the data portal or from the reader
        /// constructor.
        /// </summary>
        private AssetTemplateReplaceInfo() { }

        /// <summary>
        /// Loads from the reader's current row, so the caller must already have called Read and got
        /// true.
        /// </summary>
        internal AssetTemplateReplaceInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Business Methods

        /// <summary>
        /// The asset id alone is the id, which matches GetInfo fetching by a single asset id.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetIDProperty);
        }

        /// <summary>
        /// CanAddObject, CanDeleteObject and CanEditObject return true for every caller;
        /// CanGetObject is the check that guards GetInfo.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Returns true, so the guard in GetInfo never throws.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Passes the asset id as an int, which the data portal routes to DataPortal_Fetch(int).
        /// </summary>
        public static AssetTemplateReplaceInfo GetInfo(int assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateReplaceInfo"));

            return DataPortal.Fetch<AssetTemplateReplaceInfo>(assetID);
        }

        /// <summary>
        /// Reads only the first row of faster.AssetReplaceGet. When the procedure returns no row,
        /// the method throws DataPortalException with the AssetReplaceInfoGet message, so callers
        /// never get an object filled with defaults.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetReplaceGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetReplaceInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The rate and money columns use GetDecimal to match the decimal properties, while the
        /// life, date, fund, group and meter columns use nullable accessors to match the int?,
        /// DateTime? and string properties. LoadProperty stores each value without running rules,
        /// and the load does not mark the object as changed.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(ConditionFactorProperty, rdr.GetDecimal("ConditionFactor"));
            LoadProperty(DeprecLifeExpectProperty, rdr.GetNullableInt32("DeprecLifeExpect"));
            // The date is stored unconverted here; the ExpireDate getter does the time conversion.
            LoadProperty(ExpireDateProperty, rdr.GetNullableDateTime("ExpireDate"));
            LoadProperty(InflationRateProperty, rdr.GetDecimal("InflationRate"));
            LoadProperty(ReplaceCollectedProperty, rdr.GetDecimal("ReplaceCollected"));
            LoadProperty(ReplaceFundIDProperty, rdr.GetNullableInt32("ReplaceFundID"));
            LoadProperty(ReplaceGroupIDProperty, rdr.GetNullableInt32("ReplaceGroupID"));
            LoadProperty(ResidualValueProperty, rdr.GetDecimal("ResidualValue"));
            LoadProperty(SalvageRateProperty, rdr.GetDecimal("SalvageRate"));
            LoadProperty(UsefulLifeProperty, rdr.GetNullableInt32("UsefulLife"));
            LoadProperty(ReplaceFundDescProperty, rdr.GetNullableString("ReplaceFundDesc"));
            LoadProperty(ReplaceGroupDescProperty, rdr.GetNullableString("ReplaceGroupDesc"));
            LoadProperty(MeterIDProperty, rdr.GetNullableInt32("MeterID"));
            LoadProperty(MeterDescProperty, rdr.GetNullableString("MeterDesc"));
        }

        #endregion
    }
}
