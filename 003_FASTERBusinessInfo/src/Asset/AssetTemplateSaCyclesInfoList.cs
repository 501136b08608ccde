/*
 * Loads read-only lists of SA cycle rows for one asset from the
 * faster.AssetSaCyclesGetAllByAssetID procedure. GetInfoList with only an asset id routes to
 * DataPortal_Fetch(int), which keeps every row. The overload that also takes an SA id wraps both
 * ids in CriteriaSa, which routes to DataPortal_Fetch(CriteriaSa) and keeps only matching rows.
 * Both fetches open the list for writing while they add rows and close it again afterwards.
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public class AssetTemplateSaCyclesInfoList : ReadOnlyListBase<AssetTemplateSaCyclesInfoList, AssetTemplateSaCyclesInfo>
    {
        #region Fetching Criteria

        /// <summary>
        /// Serializable so the data portal can carry it. Only AssetID reaches the procedure, and
        /// AssetSaID is used to filter the rows.
        /// </summary>
        [Serializable]
        private class CriteriaSa
        {
            private readonly int _assetSaID;

            private readonly int _assetID;

            public int AssetSaID { get { return _assetSaID; } }
            public int AssetID { get { return _assetID; } }

            /// <summary>
            /// Takes the asset id first and the SA id second, matching the call in GetInfoList.
            /// </summary>
            public CriteriaSa(int assetID, int assetSaID)
            {
                _assetID = assetID;
                _assetSaID = assetSaID;
            }
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Returns true, so the guard in neither factory throws.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion


        #region Factory Methods

        /// <summary>
        /// Private, so lists come only from the factories through the data portal.
        /// </summary>
        private AssetTemplateSaCyclesInfoList()
        {

        }

        public static AssetTemplateSaCyclesInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateSaCyclesInfoList"));

            return DataPortal.Fetch<AssetTemplateSaCyclesInfoList>(assetID);
        }

        public static AssetTemplateSaCyclesInfoList GetInfoList(int assetID, int assetSaID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateSaCyclesInfoList"));

            return DataPortal.Fetch<AssetTemplateSaCyclesInfoList>(new CriteriaSa(assetID, assetSaID));
        }

        #endregion

        #region Data Access - Fetch

        /// <summary>
        /// ReadOnlyListBase rejects Add while IsReadOnly is true, so the flag is cleared for the
        /// load and set again afterwards. List-changed events are held off meanwhile so bound views
        /// are not notified for each row.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaCyclesGetAllByAssetID"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria));

                    // The current user's id is sent with the asset id, as in the filtered
                    // overload.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            var o = new AssetTemplateSaCyclesInfo(rdr);
                            Add(o);
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// The procedure filters only by asset, so all of the asset's cycles are read and only rows
        /// whose AssetSaID matches are kept; an SA without cycles gives an empty list.
        /// </summary>
        private void DataPortal_Fetch(CriteriaSa criteriaSa)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaCyclesGetAllByAssetID"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteriaSa.AssetID));

                    cmd.Parameters.Add(mgr.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            var o = new AssetTemplateSaCyclesInfo(rdr);
                            // For example, rows with AssetSaID 4, 6 and 4 and criteria with SA id
                            // 4 give a list of two items.
                            if (o.AssetSaID == criteriaSa.AssetSaID)
                            {
                                Add(o);
                            }
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
