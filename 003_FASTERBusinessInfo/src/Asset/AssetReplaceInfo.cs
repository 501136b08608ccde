/*
 * Loads one asset's replacement figures (rates, life values, fund, group and meter references with
 * their descriptions) as a read-only CSLA object. GetInfo sends the asset id through
 * DataPortal.Fetch to DataPortal_Fetch, which runs the faster.AssetReplaceGet stored procedure and
 * maps the first returned row with Fetch. The internal constructor lets a caller that already
 * holds a reader positioned on a row build the object without a database call. Values are set only
 * through LoadProperty in Fetch and exposed through getters, so they do not change after loading.
 */
using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Serializable lets the CSLA data portal copy the loaded object back from the server side to
    /// the caller.
    /// </summary>
    [Serializable]
    public class AssetReplaceInfo : ReadOnlyBase<AssetReplaceInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        private static readonly PropertyInfo<decimal> ConditionFactorProperty = RegisterProperty<decimal>(c => c.ConditionFactor);
        public decimal ConditionFactor
        {
            get { return GetProperty(ConditionFactorProperty); }
        }

        private static readonly PropertyInfo<int?> DeprecLifeExpectProperty = RegisterProperty<int?>(c => c.DeprecLifeExpect);
        public int? DeprecLifeExpect
        {
            get { return GetProperty(DeprecLifeExpectProperty); }
        }

        private static readonly PropertyInfo<DateTime?> ExpireDateProperty = RegisterProperty<DateTime?>(c => c.ExpireDate);
        public DateTime? ExpireDate
        {
            // Function.ToLocalTime runs on every read rather than at load, so the stored value
            // stays exactly as the reader returned it.
            get { return Function.ToLocalTime(GetProperty(ExpireDateProperty)); }
        }

        private static readonly PropertyInfo<decimal> InflationRateProperty = RegisterProperty<decimal>(c => c.InflationRate);
        public decimal InflationRate
        {
            get { return GetProperty(InflationRateProperty); }
        }

        private static readonly PropertyInfo<int?> MeterIDProperty = RegisterProperty<int?>(c => c.MeterID);
        public int? MeterID
        {
            get { return GetProperty(MeterIDProperty); }
        }

        private static readonly PropertyInfo<decimal> ReplaceCollectedProperty = RegisterProperty<decimal>(c => c.ReplaceCollected);
        public decimal ReplaceCollected
        {
            get { return GetProperty(ReplaceCollectedProperty); }
        }

        private static readonly PropertyInfo<int?> ReplaceFundIDProperty = RegisterProperty<int?>(c => c.ReplaceFundID);
        public int? ReplaceFundID
        {
            get { return GetProperty(ReplaceFundIDProperty); }
        }

        private static readonly PropertyInfo<int?> ReplaceGroupIDProperty = RegisterProperty<int?>(c => c.ReplaceGroupID);
        public int? ReplaceGroupID
        {
            get { return GetProperty(ReplaceGroupIDProperty); }
        }

        private static readonly PropertyInfo<decimal> ResidualValueProperty = RegisterProperty<decimal>(c => c.ResidualValue);
        public decimal ResidualValue
        {
            get { return GetProperty(ResidualValueProperty); }
        }

        private static readonly PropertyInfo<decimal> SalvageRateProperty = RegisterProperty<decimal>(c => c.SalvageRate);
        public decimal SalvageRate
        {
            get { return GetProperty(SalvageRateProperty); }
        }

        private static readonly PropertyInfo<int?> UsefulLifeProperty = RegisterProperty<int?>(c => c.UsefulLife);
        public int? UsefulLife
        {
            get { return GetProperty(UsefulLifeProperty); }
        }

        // ReplaceFundDesc
        private static readonly PropertyInfo<string> ReplaceFundDescProperty = RegisterProperty<string>(c => c.ReplaceFundDesc);
        public string ReplaceFundDesc
        {
            get { return GetProperty(ReplaceFundDescProperty); }
        }

        // ReplaceGroupDesc
        private static readonly PropertyInfo<string> ReplaceGroupDescProperty = RegisterProperty<string>(c => c.ReplaceGroupDesc);
        public string ReplaceGroupDesc
        {
            get { return GetProperty(ReplaceGroupDescProperty); }
        }

        // MeterDesc
        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc);
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
        }

        private static readonly PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty<int>(c => c.OriginalAssetID);
        public int OriginalAssetID
        {
            get { return GetProperty(OriginalAssetIDProperty); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The data portal creates the instance through this private constructor before calling
        /// DataPortal_Fetch, so outside callers must go through GetInfo.
        /// </summary>
        private AssetReplaceInfo() { }

        /// <summary>
        /// The reader must already be advanced onto a row, because Fetch reads columns without
        /// calling Read.
        /// </summary>
        internal AssetReplaceInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Returns true unconditionally, so the permission check in GetInfo does not throw as
        /// written.
        /// </summary>
        public static bool CanGetObjects()
        {
            return true;
        }

        public static AssetReplaceInfo GetInfo(int assetID)
        {
            // The SecurityException message is built from ExceptionResources.ObjectViewNotAllowed
            // with the class name filled into its placeholder.
            if (!CanGetObjects()) throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetReplaceInfo"));

            // The int assetID becomes the criteria argument, which the data portal matches to the
            // DataPortal_Fetch overload taking an int.
            return DataPortal.Fetch<AssetReplaceInfo>(assetID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            // The using blocks dispose the reader, command and connection manager in reverse order
            // when the fetch ends or throws.
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())

            using (var cmd = zennotiaManager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetReplaceGet"))
            {
                // The criteria value is passed as the procedure's @p_AssetID parameter.
                cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_AssetID", criteria));

                using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // Only the first row is mapped; any further rows are ignored.
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                    {
                        // An unknown asset id ends in a DataPortalException rather than an object
                        // with default values, so GetInfo throws instead of returning an empty
                        // result.
                        throw new DataPortalException(ExceptionResources.AssetReplaceInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Column names must match the stored procedure's result set. Nullable columns use the
        /// GetNullable readers so a database null becomes a null property, while the plain GetInt32
        /// and GetDecimal reads are used for columns treated as required.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(ConditionFactorProperty, dr.GetDecimal("ConditionFactor"));
            LoadProperty(DeprecLifeExpectProperty, dr.GetNullableInt32("DeprecLifeExpect"));
            LoadProperty(ExpireDateProperty, dr.GetNullableDateTime("ExpireDate"));
            LoadProperty(InflationRateProperty, dr.GetDecimal("InflationRate"));
            LoadProperty(MeterIDProperty, dr.GetNullableInt32("MeterID"));
            LoadProperty(ReplaceCollectedProperty, dr.GetDecimal("ReplaceCollected"));
            LoadProperty(ReplaceFundIDProperty, dr.GetNullableInt32("ReplaceFundID"));
            LoadProperty(ReplaceGroupIDProperty, dr.GetNullableInt32("ReplaceGroupID"));
            LoadProperty(ResidualValueProperty, dr.GetDecimal("ResidualValue"));
            LoadProperty(SalvageRateProperty, dr.GetDecimal("SalvageRate"));
            LoadProperty(UsefulLifeProperty, dr.GetNullableInt32("UsefulLife"));
            LoadProperty(ReplaceFundDescProperty, dr.GetNullableString("ReplaceFundDesc"));
            LoadProperty(ReplaceGroupDescProperty, dr.GetNullableString("ReplaceGroupDesc"));
            LoadProperty(MeterDescProperty, dr.GetNullableString("MeterDesc"));

            // OriginalAssetID is copied from the AssetID loaded above rather than read from its
            // own column, so this line must stay after the AssetID load; a row with AssetID 42
            // gives 42 for both properties.
            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
        }

        #endregion
    }
}
