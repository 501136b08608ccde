/*
 * Loads every packing slip belonging to one invoice into a read-only list of PackingSlipInfo
 * items. GetPackingSlipInfoList hands the invoice ID to DataPortal.FetchChild, which calls
 * Child_Fetch(int). That method queries Inventory.PackingSlipGet with @p_InvoiceID, and Fetch
 * turns each returned row into a PackingSlipInfo.
 */
using System;
using System.Data;

using FASTER.Application.Common;

using Csla;

namespace FASTER.BusinessInfo.Part
{
    [Serializable()]
    public class PackingSlipInfoList : ReadOnlyListBase<PackingSlipInfoList, PackingSlipInfo>
    {
        #region
        private PackingSlipInfoList() 
        { 
            // Prevent direct creation
        }
        #endregion

        public static PackingSlipInfoList GetPackingSlipInfoList(int InvoiceID)
        {
            // FetchChild runs Child_Fetch in the caller's process instead of making a separate
            // portal round trip.
            return DataPortal.FetchChild<PackingSlipInfoList>(InvoiceID);
        }
 
        #region Data Access

        protected void Child_Fetch(int criteria)
        {
            // set a flag that disables the raising of ListChanged events
            RaiseListChangedEvents = false;

            // Add is refused while the list is read-only, so this flag stays false until all rows
            // are added.
            IsReadOnly = false; 

            using (ZennotiaConnectionManager com = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = com.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipGet"))
                {
                    cmd.Parameters.Add(com.CreateParameter("@p_InvoiceID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        Fetch(rdr);
                    } //using
                } //using
            } //using  

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        protected void Fetch(NullableDataReader rdr)
        {
            // An invoice with no packing slips returns no rows, and the list simply stays empty.
            while (rdr.Read())
            {
                var item = new PackingSlipInfo(rdr);
                Add(item);
            }
        }

        public bool Exists(PackingSlipInfo item)
        {
            return false;
        }
        #endregion
    }
}
