using System;
using System.Runtime.Versioning;
using System.Data;
using Csla;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// Holds read-only collection of <see cref="VendorNoteInfo"/>.
    /// </summary>
    [Serializable()]
    public class VendorNoteInfoList : ReadOnlyListBase<VendorNoteInfoList, VendorNoteInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Private constructor to restrict it's use to static factory method.
        /// </summary>
        private VendorNoteInfoList()
        { /* require use of factory methods */ }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns an object of <see cref="VendorNoteInfoList"/> populated with the
        ///  <see cref="VendorNoteInfo"/> objects of the given vendor.
        /// </summary>
        /// <param name="vendorID">Vendor Id</param>
        /// <returns>An object of <see cref="VendorNoteInfoList"/></returns>
        public static VendorNoteInfoList GetInfoList(int vendorID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorNoteInfoList"));

            return DataPortal.Fetch<VendorNoteInfoList>(vendorID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="VendorNoteInfoList"/> collection of <see cref="VendorNoteInfo"/> objects from the database.
        /// </summary>
        /// <param name="criteria">The vendor ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events and the read-only flag are switched off while rows are added,
            // since Add on a read-only list throws; both are set back only after the reader
            // closes.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var comm = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorNoteGet"))
                {
                    // Every note for the vendor is loaded in the order the procedure returns them.
                    // A vendor with no notes gives an empty list, not an error.
                    comm.Parameters.Add(ctx.CreateParameter("@p_VendorID", criteria));
                    using (var dr = new NullableDataReader(comm.ExecuteReader(true)))
                    {
                        // Each VendorNoteInfo makes its own cache lookup for the creator's name,
                        // so one list load can trigger one lookup per row.
                        while (dr.Read())
                            this.Add(new VendorNoteInfo(dr));
                    }
                }
            }
            // Restored only on the normal path; if the query throws, the partly filled instance is
            // discarded by the data portal.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
