using System;

using Csla;
using System.Data;
using System.Security;
using System.Xml.Schema;
using FASTER.Application.Common;



namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// A Read-Only collection of <see cref="WarrantyClaimAttachmentInfo" /> objects.
    /// </summary>
    [Serializable()]
    public class WarrantyClaimAttachmentInfoList : ReadOnlyListBase<WarrantyClaimAttachmentInfoList, WarrantyClaimAttachmentInfo>
    {
        #region Shared Factory Methods
        private WarrantyClaimAttachmentInfoList()
        { /* require use of factory method */ }
        #endregion
        #region Factory Methods

        /// <summary>
        /// Determine if the user can create new objects.
        /// </summary>
        /// <returns>True if the user can create</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method.  Loads a <see cref="WarrantyClaimAttachmentInfoList" /> collection.
        /// </summary>
        /// <returns>A <see cref="WarrantyClaimAttachmentInfoList" />  collection.</returns>
        public static WarrantyClaimAttachmentInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(WarrantyClaimAttachmentInfoList).Name));
            return DataPortal.Fetch<WarrantyClaimAttachmentInfoList>();
        }
        /// <summary>
        /// Factory method.  Loads a <see cref="WarrantyClaimAttachmentInfoList" /> collection.
        /// </summary>
        /// <param name="warrantyClaimID">The  Warranty claim ID.</param>
        /// <returns>A <see cref="WarrantyClaimAttachmentInfoList" />  collection.</returns>
        public static WarrantyClaimAttachmentInfoList GetInfoList(int warrantyClaimID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(WarrantyClaimAttachmentInfoList).Name));
            return DataPortal.Fetch<WarrantyClaimAttachmentInfoList>(warrantyClaimID);
        }
        /// <summary>
        /// Loads the <see cref="WarrantyClaimAttachmentInfoList" /> collection from the database, based on given criteria.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // List change events are suppressed and the list unlocked only while loading, so bound
            // controls see one final state.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ccm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimAttachmentGet"))
                {

                    // No parameter is added here, so this overload returns whatever the procedure
                    // yields without a claim filter.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new WarrantyClaimAttachmentInfo(dr));
                        }
                    }
                }
            }
            // Read-only is restored before events resume; if the read throws, neither flag is
            // restored on this instance.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ccm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimAttachmentGet"))
                {

                    // Filters by claim; a claim with no attachments yields an empty, read-only
                    // list rather than an error.
                    cmd.Parameters.Add(ccm.CreateParameter("@p_WarrantyClaimID", criteria));


                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new WarrantyClaimAttachmentInfo(dr));
                        }
                    }
                }
            }
            // Relocking after the loop keeps callers from adding or removing items once the fetch
            // completes.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
