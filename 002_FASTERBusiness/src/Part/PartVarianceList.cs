/*
 * Loads the variance rows of one part into an editable list. GetPartVarianceList sends the part ID
 * through the data portal to DataPortal_Fetch. That method runs Inventory.PartVarianceGet with
 * @p_PartID and builds each child through PartVariance's reader constructor, which marks it old
 * and computes its checksum.
 */
using System;
using Csla;

namespace FASTER.Business.Part
{
    [Serializable()]
    public class PartVarianceList : BusinessListBase<PartVarianceList, PartVariance>
    {
 
        private PartVarianceList() { /* require use of factory methods */ }


        /// <summary>
        /// The data portal calls the private DataPortal_Fetch below with partID as its criteria.
        /// </summary>
        public static PartVarianceList GetPartVarianceList(int partID) 
		{
			return DataPortal.Fetch<PartVarianceList>(partID);
		}


        private void DataPortal_Fetch(int criteria)
        {
            // Events stay off while rows are added, so bound listeners get no event per row.
            this.RaiseListChangedEvents = false;
            using (FASTER.Application.Common.ZennotiaConnectionManager cmp = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (FASTER.Application.Common.CommandWrapper cmd = cmp.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartVarianceGet"))
            {
                cmd.Parameters.Add(cmp.CreateParameter("@p_PartID", criteria));

                using (FASTER.Application.Common.NullableDataReader rdr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (rdr.Read())
                    {
                        // Each child's Crc32 comes from this load, which later concurrency checks
                        // compare against.
                        this.Add(new PartVariance(rdr));
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }

        internal void Delete()
        {
            foreach (PartVariance child in this)
            {
                DeletedList.Add(child);
            }

            DeletedList.Clear();

            foreach (PartVariance c in this) { c.Delete(); c.Save(); }
        }
    }
}
