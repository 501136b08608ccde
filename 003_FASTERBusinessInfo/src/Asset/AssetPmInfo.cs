/*
 * Represents one asset PM as a read-only object holding its ID, the asset ID and the PM value,
 * plus either the PM description or the asset number. GetInfo by asset PM ID reads the first row
 * of one stored procedure and throws when there is none. GetInfo by asset ID and highest PM reads
 * the first row of a per-asset procedure and leaves the object at default values when it returns
 * nothing. List classes use the internal reader constructor, whose flag decides which extra column
 * is loaded. MeterCycleExistsForAsset answers a separate yes/no question through a nested command
 * object run by the data portal.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Used to store asset PM
    /// </summary>
    [Serializable]
    public class AssetPmInfo : ReadOnlyBase<AssetPmInfo>
    {
        private static readonly PropertyInfo<int> AssetPmIDProperty =
             RegisterProperty<int>(
                 typeof(AssetPmInfo), new PropertyInfo<int>(
                     "AssetPmID", "Asset Pm ID"));
        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty =
             RegisterProperty<int>(
                 typeof(AssetPmInfo), new PropertyInfo<int>(
                     "AssetID", "Asset ID"));
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        /// <summary>
        /// Filled only on the e-mail path through FetchWithAssetNumber; on other paths it keeps its
        /// default.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        private static readonly PropertyInfo<string> PmProperty =
             RegisterProperty<string>(
                 typeof(AssetPmInfo), new PropertyInfo<string>(
                     "Pm", "Pm"));
        public string Pm
        {
            get { return GetProperty(PmProperty); }
        }

        /// <summary>
        /// Filled only through FetchWithPmDesc; the GetInfo(int) path leaves it at its default.
        /// </summary>
        private static readonly PropertyInfo<string> PmDescProperty =
            RegisterProperty<string>(
                typeof(AssetPmInfo), new PropertyInfo<string>(
                    "PmDesc", "Pm Description"));
        public string PmDesc
        {
            get { return GetProperty(PmDescProperty); }
        }

        #region Business methods/Constructors

        private AssetPmInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// With true, AssetNumber is loaded and PmDesc is left unset; with false, it is the other
        /// way round. The reader must carry the matching column, and it must already be on a row.
        /// </summary>
        internal AssetPmInfo(NullableDataReader dr, bool isForEmailAgent)
        {
            if (isForEmailAgent)
            {
                FetchWithAssetNumber(dr);
            }
            else
            {
                FetchWithPmDesc(dr);
            }
        }

        /// <summary>
        /// The ID is AssetPmID alone, unlike the cycle rows, which also include the cycle type.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(AssetPmIDProperty);
        }

        /// <summary>
        /// Only the data portal reads this criteria object, so it stays private to this class.
        /// </summary>
        [Serializable]
        private class HierarchicalAssetPmTypeCriteria
        {
            private readonly int _assetID;
            private readonly string _hierarchyHighestPm;

            public int AssetID
            {
                get { return _assetID; }
            }

            public string HierarchyHighestPm
            {
                get { return _hierarchyHighestPm; }
            }

            public HierarchicalAssetPmTypeCriteria(int assetID, string hierarchyHighestPm)
            {
                _assetID = assetID;
                _hierarchyHighestPm = hierarchyHighestPm;
            }
        }

        /// <summary>
        /// Both GetInfo overloads call this and throw SecurityException when it is false;
        /// MeterCycleExistsForAsset does not call it.
        /// </summary>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetPreventative);
        }

        public static AssetPmInfo GetInfo(int assetPmID)
        {
            if (!AssetPmInfo.CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPmInfo"));
            }
            return DataPortal.Fetch<AssetPmInfo>(assetPmID);
        }

        public static AssetPmInfo GetInfo(int assetID, string hierarchyHighestPm)
        {
            if (!AssetPmInfo.CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPmInfo"));
            }
            return DataPortal.Fetch<AssetPmInfo>(new HierarchicalAssetPmTypeCriteria(assetID, hierarchyHighestPm));
        }

        /// <summary>
        /// Only the first row is used. With no row, a DataPortalException is thrown with the
        /// AssetPmInfoGet resource text, so callers never get an empty object from this path. Only
        /// the three base columns are loaded.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetPmID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new Csla.DataPortalException(
                                ExceptionResources.AssetPmInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the columns shared by every path; the two variant methods call it first and then
        /// add one column each.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(AssetPmIDProperty, dr.GetInt32("AssetPmID"));
            LoadProperty<int>(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty<string>(PmProperty, dr.GetString("Pm"));
        }

        private void FetchWithPmDesc(NullableDataReader dr)
        {
            Fetch(dr);
            LoadProperty<string>(PmDescProperty, dr.GetString("PmDesc"));
        }

        private void FetchWithAssetNumber(NullableDataReader dr)
        {
            Fetch(dr);
            LoadProperty<string>(AssetNumberProperty, dr.GetString("AssetNumber"));
        }

        /// <summary>
        /// Reads at most the first row of the per-asset procedure and ignores any others. Unlike
        /// the int overload, an empty result throws nothing and returns an object with default
        /// values, such as AssetPmID 0.
        /// </summary>
        private void DataPortal_Fetch(HierarchicalAssetPmTypeCriteria hierarchicalAssetPmTypeCriteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmGetAllByAssetID"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", hierarchicalAssetPmTypeCriteria.AssetID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_HierarchyHighestPm", hierarchicalAssetPmTypeCriteria.HierarchyHighestPm));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            FetchWithPmDesc(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs as a CSLA command: it is built on the caller's side with the asset ID, executed
        /// through the data portal, and its answer is read back from IsExists.
        /// </summary>
        [Serializable]
        private class MeterCycleExists : CommandBase<MeterCycleExists>
        {
            private readonly int _assetID;
            private bool _isExists;

            public bool IsExists
            {
                get { return _isExists; }
            }

            public MeterCycleExists(int assetID)
            {
                this._assetID = assetID;
            }
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmMeterCycleGet"))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", _assetID));
                        // Any non-null scalar counts as a match; only a null result gives false.
                        _isExists = cmd.ExecuteScalar() != null;
                    }
                }
            }
        }

        /// <summary>
        /// Reads IsExists from the instance that DataPortal.Execute returns, not from the one
        /// passed in, because the portal can hand back a different copy.
        /// </summary>
        public static bool MeterCycleExistsForAsset(int assetID)
        {
            return DataPortal.Execute<MeterCycleExists>(new MeterCycleExists(assetID)).IsExists;
        }
        #endregion
    }
}
