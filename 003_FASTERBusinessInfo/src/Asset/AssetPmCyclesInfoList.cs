/*
 * Builds a read-only list of PM cycle rows for one asset in four ways, chosen by the argument type
 * handed to DataPortal.Fetch: a bare asset ID, an asset ID with one asset PM ID, an asset ID with
 * the highest PM of a hierarchy, or an asset ID with a cycle type description. Each public
 * GetInfoList checks the AssetPreventative permission first and throws SecurityException on
 * failure; CSLA then runs the DataPortal_Fetch overload whose parameter type matches the criteria.
 * All four fetches call the same stored procedure with the asset ID and the current user ID and
 * differ only in one extra parameter, or, for the asset PM ID case, in filtering rows in memory.
 */
using System;
using System.Data;
using System.Security;
using System.Xml.Serialization;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// List of AssetPmCyclesInfo
    /// </summary>
    [Serializable]
    public class AssetPmCyclesInfoList :
        ReadOnlyListBase<AssetPmCyclesInfoList, AssetPmCyclesInfo>
    {
        #region Factory Methods/Business methods/Constructors
        /// <summary>
        /// Criteria objects travel through the data portal, so each of them is marked Serializable
        /// and keeps its values in readonly fields set once by the constructor.
        /// </summary>
        [Serializable]
        private class CriteriaPm
        {
            /// <summary>
            /// Not sent to the database; used only to filter rows after they are read.
            /// </summary>
            private readonly int _assetPmID;
            private readonly int _assetID;

            public int AssetPmID
            {
                get { return _assetPmID; }
            }

            public int AssetID
            {
                get { return _assetID; }
            }

            public CriteriaPm(int assetID, int assetPmID)
            {
                _assetID = assetID;
                _assetPmID = assetPmID;
            }
        }

        [Serializable]
        private class Criteria
        {
            private readonly int _assetID;
            private readonly string _cycleType;

            public int AssetID
            {
                get { return _assetID; }
            }

            public string CycleType
            {
                get { return _cycleType; }
            }

            public Criteria(int assetID, string cycleType)
            {
                _assetID = assetID;
                _cycleType = cycleType;
            }
        }

        /// <summary>
        /// Its own type lets the data portal tell this string criterion apart from the cycle-type
        /// Criteria, which also pairs an asset ID with a string.
        /// </summary>
        [Serializable]
        private class HierarchicalAssetPmCyclesCriteria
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

            public HierarchicalAssetPmCyclesCriteria(int assetID, string hierarchyHighestPm)
            {
                _assetID = assetID;
                _hierarchyHighestPm = hierarchyHighestPm;
            }
        }

        private AssetPmCyclesInfoList()
        { /* require use of factory methods */ }

        /// <summary>
        /// Unlike AssetPmCyclesInfo.CanGetObject, this depends on the AssetPreventative asset
        /// permission, and every GetInfoList overload calls it before fetching.
        /// </summary>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetPreventative);
        }

        /// <summary>
        /// A boxed int routes to DataPortal_Fetch(int), which returns every cycle row of the asset.
        /// </summary>
        public static AssetPmCyclesInfoList GetInfoList(int assetID)
        {
            if (!AssetPmCyclesInfoList.CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPmCyclesInfoList"));
            }
            return DataPortal.Fetch<AssetPmCyclesInfoList>(assetID);
        }

        /// <summary>
        /// Argument order is asset ID then asset PM ID; swapping them compiles but filters for the
        /// wrong values.
        /// </summary>
        public static AssetPmCyclesInfoList GetInfoList(int assetID, int assetPmID)
        {
            if (!AssetPmCyclesInfoList.CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPmCyclesInfoList"));
            }
            return DataPortal.Fetch<AssetPmCyclesInfoList>(new CriteriaPm(assetID, assetPmID));
        }

        /// <summary>
        /// Overload choice rests on argument order: GetInfoList(5, "A") treats "A" as the highest
        /// PM of the hierarchy, while GetInfoList("A", 5) treats it as a cycle type description.
        /// </summary>
        public static AssetPmCyclesInfoList GetInfoList(int assetID, string hierarchyHighestPm)
        {
            if (!AssetPmCyclesInfoList.CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPmCyclesInfoList"));
            }
            return DataPortal.Fetch<AssetPmCyclesInfoList>(new HierarchicalAssetPmCyclesCriteria(assetID, hierarchyHighestPm));
        }

        public static AssetPmCyclesInfoList GetInfoList(string cycleType, int assetID)
        {
            if (!AssetPmCyclesInfoList.CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPmCyclesInfoList"));
            }
            return DataPortal.Fetch<AssetPmCyclesInfoList>(new Criteria(assetID, cycleType));
        }

        /// <summary>
        /// Events are muted and the list unlocked because Add is refused while IsReadOnly is true;
        /// both flags are put back only after the reader loop ends normally.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmCyclesGetAllByAssetID"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    // Every row becomes one item, in the order the procedure returns them; no row
                    // gives an empty list, not an error.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new AssetPmCyclesInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// The procedure receives no asset PM ID, so every row of the asset is read and built and
        /// then filtered here. Example: rows with AssetPmID 7, 7 and 9 and a criterion of 7 leave
        /// two items.
        /// </summary>
        private void DataPortal_Fetch(CriteriaPm criteriaPm)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmCyclesGetAllByAssetID"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteriaPm.AssetID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            AssetPmCyclesInfo assetPMInfo = new AssetPmCyclesInfo(dr);
                            // A non-matching row is built and then dropped; the filter compares
                            // only AssetPmID, not the asset ID.
                            if (assetPMInfo.AssetPmID == criteriaPm.AssetPmID)
                            {
                                Add(assetPMInfo);
                            }
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(HierarchicalAssetPmCyclesCriteria hierarchicalAssetPmCyclesCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmCyclesGetAllByAssetID"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", hierarchicalAssetPmCyclesCriteria.AssetID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_HierarchyHighestPm", hierarchicalAssetPmCyclesCriteria.HierarchyHighestPm));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new AssetPmCyclesInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmCyclesGetAllByAssetID"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PmCycleTypeDesc", criteria.CycleType));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new AssetPmCyclesInfo(dr));
                        }
                    }
                }
            }

            // Locked again before returning, so callers get a list that refuses Add and Remove.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
