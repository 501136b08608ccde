/*
 * Loads read-only lists of PM cycle rows for one asset, and every fetch calls the
 * faster.AssetPmCyclesGetAllByAssetID procedure. The three GetInfoList overloads each pass a
 * different criteria to DataPortal.Fetch, and CSLA picks the DataPortal_Fetch overload whose
 * parameter type matches: a plain int asset id, a CriteriaPm that adds an AssetPmID, or a
 * HierarchicalAssetPmCyclesCriteria that adds a highest PM value. Each fetch switches off
 * list-changed events and the read-only flag, adds one AssetTemplatePmCyclesInfo per reader row,
 * then switches both back on.
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Asset;
using Csla;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public class AssetTemplatePmCyclesInfoList : ReadOnlyListBase<AssetTemplatePmCyclesInfoList, AssetTemplatePmCyclesInfo>
    {
        #region Fetching Criteria

        /// <summary>
        /// Carries the asset id sent to the procedure and the AssetPmID used to filter the returned
        /// rows. It is serializable because the data portal may move criteria across a process
        /// boundary.
        /// </summary>
        [Serializable]
        private class CriteriaPm
        {
            private readonly int _assetPmID;

            private readonly int _assetID;

            public int AssetPmID { get { return _assetPmID; } }
            public int AssetID { get { return _assetID; } }

            /// <summary>
            /// Takes the asset id first and the PM id second, the same order GetInfoList passes
            /// them. Swapped values would fetch another asset's rows and filter on the wrong id.
            /// </summary>
            public CriteriaPm(int AssetID, int assetPmID)
            {
                _assetID = AssetID;
                _assetPmID = assetPmID;
            }
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Returns true, so the guard in each factory never throws the SecurityException.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion


        #region Factory Methods

        /// <summary>
        /// Private, so lists are made only by the data portal through the factories below.
        /// </summary>
        private AssetTemplatePmCyclesInfoList()
        {

        }

        /// <summary>
        /// An int criteria makes the data portal call DataPortal_Fetch(int), which keeps every
        /// cycle row of the asset.
        /// </summary>
        public static AssetTemplatePmCyclesInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplatePmCyclesInfoList"));

            return DataPortal.Fetch<AssetTemplatePmCyclesInfoList>(assetID);
        }
        
        /// <summary>
        /// This overload passes hierarchy criteria to the data portal, which routes them to the
        /// HierarchicalAssetPmCyclesCriteria overload of DataPortal_Fetch.
        /// </summary>
        public static AssetTemplatePmCyclesInfoList GetInfoList(int assetID, string hierarchyHighestPm)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPmCyclesInfoList"));

            // The hierarchy value is sent to the procedure as an extra parameter; no filtering on
            // it is done in this class.
            return DataPortal.Fetch<AssetTemplatePmCyclesInfoList>(new HierarchicalAssetPmCyclesCriteria(assetID, hierarchyHighestPm));
        }


        /// <summary>
        /// Wraps both ids in CriteriaPm, so the data portal routes the call to
        /// DataPortal_Fetch(CriteriaPm), which keeps only the rows of the given PM.
        /// </summary>
        public static AssetTemplatePmCyclesInfoList GetInfoList(int assetID, int assetPmID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplatePmCyclesInfoList"));

            return DataPortal.Fetch<AssetTemplatePmCyclesInfoList>(new CriteriaPm(assetID, assetPmID));
        }

        #endregion

        #region Data Access - Fetch

        /// <summary>
        /// ReadOnlyListBase refuses Add while IsReadOnly is true, so the flag is cleared only while
        /// rows are added. Events are held off so bound views are not told about each row one by
        /// one. Both flags are set back after the reader closes.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmCyclesGetAllByAssetID"))
                {
                    // For this overload the int criteria is the asset id itself.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria));

                    // The current user's id goes with the asset id in all three fetches of this
                    // class.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Each row becomes one item. A result with no rows leaves the list empty.
                        while (rdr.Read())
                        {
                            var info = new AssetTemplatePmCyclesInfo(rdr);
                            Add(info);
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Calls the same procedure as the int overload and sends only the asset id; AssetPmID is
        /// applied to the returned rows. For example, if asset 40 returns rows with AssetPmID 7, 7
        /// and 9, criteria (40, 7) keeps the first two rows, and criteria with no match gives an
        /// empty list.
        /// </summary>
        private void DataPortal_Fetch(CriteriaPm criteriaPm)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmCyclesGetAllByAssetID"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteriaPm.AssetID));

                    cmd.Parameters.Add(mgr.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Every row is built into an item before the test, because the filter
                            // reads AssetPmID from the finished item.
                            var info = new AssetTemplatePmCyclesInfo(rdr);
                            if (info.AssetPmID == criteriaPm.AssetPmID)
                            {
                                Add(info);
                            }
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Sends both the asset id and the hierarchy's highest PM to the procedure and adds every
        /// returned row without filtering.
        /// </summary>
        private void DataPortal_Fetch(HierarchicalAssetPmCyclesCriteria hierarchicalAssetPmCyclesCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmCyclesGetAllByAssetID"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", hierarchicalAssetPmCyclesCriteria.AssetID));

                    cmd.Parameters.Add(mgr.CreateParameter("@p_HierarchyHighestPm", hierarchicalAssetPmCyclesCriteria.HierarchyHighestPm));

                    cmd.Parameters.Add(mgr.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            var info = new AssetTemplatePmCyclesInfo(rdr);
                            Add(info);
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Criteria used to retrieve a standard
        /// preventative maintenance code that 
        /// is linked to an actual asset. 
        /// (The PM can have a lower
        /// hierarchical level as actual PM(s) are
        /// inherited from a parent asset.)
        /// </summary>
        [Serializable]
        public class HierarchicalAssetPmCyclesCriteria :
            CriteriaBase<HierarchicalAssetPmCyclesCriteria>
        {
            #region Business Methods
            /// <summary>
            /// Gets the selected asset's id.
            /// </summary>
            /// <value>The asset's id.</value>
            public int AssetID
            {
                // ReadProperty reads the criteria value without CSLA authorization checks.
                get { return ReadProperty<int>(AssetIdProperty); }
                // The setter is private and uses LoadProperty, so only code inside this class,
                // here the constructor, sets the value.
                private set { LoadProperty(AssetIdProperty, value); }
            }

            /// <summary>
            /// Gets the selected asset's hierarchy's
            /// highest PM (PM can have a lower hierarchical
            /// level as actual PM(s) are inherited from
            /// a parent asset.)
            /// </summary>
            /// <value>The hierarchy's  highest PM.</value>
            public string HierarchyHighestPm
            {
                get { return ReadProperty<string>(HierarchyHighestPmProperty); }
                private set { LoadProperty(HierarchyHighestPmProperty, value); }
            }
            #endregion

            #region Data Access
            /// <summary>
            /// Initializes a new instance of the
            /// <see cref="HierarchicalAssetPmCyclesCriteria"/> class.
            /// </summary>
            /// <param name="assetID">The asset's id.</param>
            public HierarchicalAssetPmCyclesCriteria(int assetID, string hierarchyHighestPm)
            {
                // Stores both arguments in the registered properties, and the criteria carries
                // them to the data portal.
                AssetID = assetID;
                HierarchyHighestPm = hierarchyHighestPm;
            }

            #endregion
            #region Property Information

            /// <summary>
            /// Asset's id property.
            /// </summary>
            public static PropertyInfo<int> AssetIdProperty =
                RegisterProperty<int>(c => c.AssetID);

            /// <summary>
            /// Asset's hierarchical highest PM.
            /// </summary>
            public static PropertyInfo<string> HierarchyHighestPmProperty =
                RegisterProperty<string>(c => c.HierarchyHighestPm);

            #endregion
        }
        #endregion
    }
}
