/*
 * Loads the other charges for one part into an editable CSLA list, building each item from a
 * reader row. It also provides an internal Delete that removes every charge by marking and saving
 * each item one at a time. There is no data portal update method in this class.
 */
using System;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Business.Parts.PartDetail;
using FASTER.BusinessInfo.Part;

namespace FASTER.Business.Part
{
    [Serializable()]
    public class PartOtherChargeList : BusinessListBase<PartOtherChargeList, FASTER.Business.Parts.PartDetail.PartOtherCharge>
    {
        private PartOtherChargeList()
        { /* require use of factory methods */ }

        /// <summary>
        /// No authorization check is made before fetching, and the criteria is the part id rather
        /// than a charge id.
        /// </summary>
        public static PartOtherChargeList GetPartOtherChargeList(int partID)
        {
            return DataPortal.Fetch<PartOtherChargeList>(partID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Turns off list-changed notifications during the bulk load and turns them back on
            // after the reader closes.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager cmgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cmgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartOtherChargeGet"))
                {
                    cmd.Parameters.Add(cmgr.CreateParameter("@p_PartID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new FASTER.Business.Parts.PartDetail.PartOtherCharge(dr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        #region Data Access - Update

        /// <summary>
        /// Each charge is moved to the deleted list, that list is cleared, and then every item
        /// still in the list is marked for deletion and saved one at a time.
        /// </summary>
        internal void Delete()
        {
            foreach (FASTER.Business.Parts.PartDetail.PartOtherCharge tool in this)
            {
                DeletedList.Add(tool);
            }
            // Because the deleted list is cleared right after being filled, a later save of this
            // list itself would have no deletions to process. Removal happens through the per-item
            // saves below.
            DeletedList.Clear();

            foreach (FASTER.Business.Parts.PartDetail.PartOtherCharge tool in this)
            {
                // Each charge is marked for deletion and saved on its own, so every item makes a
                // separate data portal call, and an exception on one item stops the loop with the
                // earlier items already deleted.
                tool.Delete();
                tool.Save();
            }
        }
        #endregion
    }
}
