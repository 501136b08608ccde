using System;
using System.Data;
using Csla;
using CSLA = Csla;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
	/// Represents the PartCloseoutInfoList object.
	/// </summary>
	[Serializable]
    public class PartCloseoutInfoList : CSLA.ReadOnlyListBase<PartCloseoutInfoList, PartCloseoutInfo>
    {
        #region Constructors

        private PartCloseoutInfoList()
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
		/// Retrieves the information for the PartCloseoutInfoList object.
		/// </summary>
		/// <returns>A PartCloseoutInfoList object containing the information requested.</returns>
		public static PartCloseoutInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(PartCloseoutInfoList).Name));
            return DataPortal.Fetch<PartCloseoutInfoList>();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// This calls the same procedure as the single fetch, but with no closeout ID parameter,
        /// and reads every row it returns. No rows gives an empty list.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change events are off and the lock is lifted only while rows are added. Both are
            // restored after the reader is read to the end.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager _zennotiaConMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cm = _zennotiaConMgr.CreateCommand(CommandType.StoredProcedure, "Accounting.PartCloseoutGet"))
            using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
            {
                while (dr.Read())
                {
                    // Each row is read by the item's internal reader constructor.
                    this.Add(new PartCloseoutInfo(dr));
                }
            }
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
