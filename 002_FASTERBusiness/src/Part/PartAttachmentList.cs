/*
 * Loads all attachments of one part into an editable CSLA list so they can be saved together.
 * DataPortal_Fetch reads rows by part ID and wraps each in a PartAttachment; DataPortal_Update
 * hands saving on to the child objects.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Part
{
    [Serializable]
    public class PartAttachmentList : BusinessListBase<PartAttachmentList, PartAttachment>
    {
        #region Business Methods
        #endregion

        #region Factory Methods
        private PartAttachmentList()
        { /* require use of factory methods */ }

        public static PartAttachmentList GetPartAttachmentList(int partID)
        {
            return DataPortal.Fetch<PartAttachmentList>(partID);
        }
        #endregion

        #region Data Access
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events are turned off while rows are added and back on afterwards, so
            // listeners get no event for each individual row.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PartAttachmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // The reader constructor marks each item old, so a later save updates
                            // or deletes it rather than inserting it.
                            this.Add(new PartAttachment(dr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion
    }

}
