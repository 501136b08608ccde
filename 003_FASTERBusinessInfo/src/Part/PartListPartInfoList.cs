/*
 * Loads a read-only list of PartListPartInfo rows in one of two ways, chosen by which GetInfoList
 * overload is called. The int overload passes the part list ID straight to DataPortal.Fetch, which
 * runs DataPortal_Fetch(int) and calls Inventory.PartListPartGet. The three-nullable overload
 * builds a Criteria, which runs DataPortal_Fetch(Criteria) and calls
 * Inventory.WorkOrderPartListPartGet. Both fetches send the current user ID, add one item per row,
 * and silence events and unlock the list only while loading.
 */
using System;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartListPartInfoList : ReadOnlyListBase<PartListPartInfoList, PartListPartInfo>
    {
        #region Constructors

        private PartListPartInfoList()
        { }

        #endregion

        #region Public Methods


        public static bool CanGetObject()
        {
            return true;
        }

        public static PartListPartInfoList GetInfoList(int partListID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListPartInfoList"));
            // A bare int is passed as the criteria. The data portal matches it by type to
            // DataPortal_Fetch(int).
            return DataPortal.Fetch<PartListPartInfoList>(partListID);
        }

        /// <summary>
        /// Overload resolution prefers an exact int match, so GetInfoList(5) reaches the other
        /// overload. Nullable values, or three arguments, reach this one.
        /// </summary>
        public static PartListPartInfoList GetInfoList(int? partListID, int? relationByID, int? assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListPartInfoList"));
            return DataPortal.Fetch<PartListPartInfoList>(new Criteria(partListID, relationByID, assetID));
        }
        #endregion

        /// <summary>
        /// The int parameter is the part list ID itself.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartListPartGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    // Unlike the Criteria fetch, the part list ID is always sent, here with no
                    // @p_PartID, so every part in the list comes back.
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartListID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                        while (dr.Read())
                            Add(new PartListPartInfo(dr));
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.WorkOrderPartListPartGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    // Each filter is added only when it has a value. For example, (null, 7, null)
                    // sends @p_UserID and @P_RelationByID only, and all nulls send just the user
                    // ID.
                    if (criteria.PartListID.HasValue)
                        cmd.Parameters.Add(cm.CreateParameter("@p_PartListID", criteria.PartListID.Value));
                    if (criteria.RelationByID.HasValue)
                        cmd.Parameters.Add(cm.CreateParameter("@P_RelationByID", criteria.RelationByID.Value));
                    if (criteria.AssetID.HasValue)
                        cmd.Parameters.Add(cm.CreateParameter("@P_AssetID", criteria.AssetID.Value));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                        while (dr.Read())
                            Add(new PartListPartInfo(dr));
                }
            }
            // The list is locked again before events are turned back on, so consumers see the
            // finished list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #region Criteria

        [Serializable]
        private class Criteria
        {
            private readonly int? _partListID;
            private readonly int? _relationByID;
            private readonly int? _assetID;

            public int? PartListID
            { get { return _partListID; } }

            public int? RelationByID
            { get { return _relationByID; } }

            public int? AssetID
            { get { return _assetID; } }

            public Criteria(int? partListID, int? relationByID, int? assetID)
            {
                _partListID = partListID;
                _relationByID = relationByID;
                _assetID = assetID;
            }

        }
        #endregion
    }
}
