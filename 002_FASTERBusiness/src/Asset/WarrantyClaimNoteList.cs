/*
 * Loads each note row returned for one warranty claim into an editable CSLA list, building every
 * child from its reader row through the constructor that marks it as existing.
 */
namespace FASTER.Business.Asset
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Application.Common;
    using Csla;

    [Serializable]
    public class WarrantyClaimNoteList : BusinessListBase<WarrantyClaimNoteList, WarrantyClaimNote>
    {
        #region Constructors

        private WarrantyClaimNoteList() { }

        #endregion
        public static WarrantyClaimNoteList GetWarrantyClaimNoteList(int warrantyClaimID)
        {
            return DataPortal.Fetch<WarrantyClaimNoteList>(warrantyClaimID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events are turned off while rows are added so listeners get no event
            // for each row, and they are turned back on after loading.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimNoteGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        Add(new WarrantyClaimNote(dr));
                    }
                }
            }

            RaiseListChangedEvents = true;
        }
    }
}
