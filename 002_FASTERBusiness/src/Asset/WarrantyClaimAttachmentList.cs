/*
 * Loads every attachment of one warranty claim into an editable list. The factory passes the claim
 * ID to the data portal. Its fetch calls the shared Get procedure with @p_WarrantyClaimID and
 * wraps each row through the internal constructor, so each child is marked old and carries its
 * image and checksum.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// This class provides the implementation of WarrantyClaimAttachmentList business object.
    /// </summary>
    [Serializable]
    public class WarrantyClaimAttachmentList : BusinessListBase<WarrantyClaimAttachmentList, WarrantyClaimAttachment>
    {
        #region Constructors
        private WarrantyClaimAttachmentList() { }
        #endregion

        #region Factory Method
        public static WarrantyClaimAttachmentList GetWarrantyAttachment(int warrantyClaimID)
        {
            return DataPortal.Fetch<WarrantyClaimAttachmentList>(warrantyClaimID);
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Retrieves the objects using the provided criteria.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // List change notifications stay off while rows are added and are turned back on after
            // the reader closes. An empty result leaves an empty list.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimAttachmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new WarrantyClaimAttachment(dr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
