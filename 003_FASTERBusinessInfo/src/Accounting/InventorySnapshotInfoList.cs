using System;
using System.Data;
using Csla;
using CSLA = Csla;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
	/// Represents the InventorySnapshotInfoList object.
	/// </summary>
	[Serializable]
    public class InventorySnapshotInfoList : CSLA.ReadOnlyListBase<InventorySnapshotInfoList, InventorySnapshotInfo>
    {
        #region Constructors

        private InventorySnapshotInfoList()
        { /* Require use of factory method */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Check if the user has the permission to retrieve this object
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
		/// Retrieves the information for the InventorySnapshotInfoList object.
		/// </summary>
		/// <returns>A InventorySnapshotInfoList object containing the information requested.</returns>
		public static InventorySnapshotInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(InventorySnapshotInfoList).Name));
            return DataPortal.Fetch<InventorySnapshotInfoList>();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Runs through the data portal. List change events are switched off and the read-only lock
        /// lifted so rows can be added. Both are set back once the reader has been read to the end.
        /// If there are no rows, the list is returned empty.
        /// </summary>
        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager _zennotiaConMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cm = _zennotiaConMgr.CreateCommand(CommandType.StoredProcedure, "Accounting.InventorySnapshotGet"))
            // get the data
            using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
            {
                // Each row becomes one snapshot. The item constructor reads its columns from the
                // reader's current row.
                while (dr.Read())
                {
                    this.Add(new InventorySnapshotInfo(dr));
                }
            }
            // The list is locked again only after every row is added. Callers therefore never see
            // a half-filled list that they could also change.
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
