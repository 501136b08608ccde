/*
 * Holds the packing slips of one invoice as a CSLA child list. GetPackingSlipList passes the
 * invoice ID to Child_Fetch, which runs Inventory.PackingSlipGet with it. Fetch then wraps each
 * returned row with PackingSlip.NewPackingSlip(rdr), so every item arrives marked old and is
 * updated rather than inserted when the parent saves.
 */
namespace FASTER.Business.Part
{
    using System;
    using System.Data;

    using Csla;

    using FASTER.Application.Common;

    [Serializable]
    public class PackingSlipList : BusinessListBase<PackingSlipList, PackingSlip>
    {
        #region Factory Methods
        private PackingSlipList()
        { }

        internal static PackingSlipList NewPackingSlipList()
        {
            return DataPortal.CreateChild<PackingSlipList>();
        }

        internal static PackingSlipList GetPackingSlipList(int InvoiceID)
        {
            return DataPortal.FetchChild<PackingSlipList>(InvoiceID);
        }

        #endregion

        #region Data Access
        protected void Child_Fetch(int criteria)
        {
            // List-change events are turned off while the rows are added one by one and turned
            // back on once the reader has been read to the end.
            RaiseListChangedEvents = false;            
            using (ZennotiaConnectionManager innerCon = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper innerCmd = innerCon.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipGet"))
                {
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_InvoiceID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(innerCmd.ExecuteReader()))
                    {
                        Fetch(rdr);
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        protected void Fetch(NullableDataReader rdr)
        {
            while (rdr.Read())
            {
                Add(PackingSlip.NewPackingSlip(rdr));
            }
        }
        #endregion

        public bool Exists(PackingSlip item)
        {
            return false;
        }
    }

}
