/*
 * Loads the return warranties for a part, optionally narrowed to one part issue, as a list of
 * ReturnWarranty objects, and saves changes to them in one transaction. Both fetch overloads call
 * the same procedure and differ only in whether @p_PartIssueID is sent, and each row is handed to
 * a ReturnWarranty constructor while list events are paused. DataPortal_Update passes the saving
 * of each item to the CSLA child update logic.
 */
using Csla;
using System;
using System.Security;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Part
{
    [Serializable]
    public class ReturnWarrantyList : BusinessListBase<ReturnWarrantyList, ReturnWarranty>
    {
        #region Constructor

        private ReturnWarrantyList()
        {}
        #endregion

        #region Authorization

        /// <summary>
        /// Always true, so NewReturnWarrantyList never throws its SecurityException.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }
        #endregion

        #region Factory
        public static ReturnWarrantyList GetReturnWarrantyList(int partID)
        {
            return DataPortal.Fetch<ReturnWarrantyList>(partID);
        }

        /// <summary>
        /// Packs both IDs into a DoubleCriteria so the data portal picks the two-value fetch
        /// overload; Value1 is the part and Value2 the part issue.
        /// </summary>
        public static ReturnWarrantyList GetReturnWarrantyList(int partID, int partIssueID)
        {
            return DataPortal.Fetch<ReturnWarrantyList>(new DoubleCriteria<int, int>(partID, partIssueID));
        }

        public static ReturnWarrantyList NewReturnWarrantyList()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReturnWarrantyList"));
            }

            return DataPortal.Create<ReturnWarrantyList>();
        }

        #endregion

        #region DataAccess

        /// <summary>
        /// All item inserts, updates and deletes done by Child_Update share one TransactionScope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Suppresses a change notification per added row; re-enabled once loading ends.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager cnn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cnn.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.ReturnWarrantyGet"))
                {
                    // Set up your Input Parameters
                    cmd.Parameters.Add(cnn.CreateParameter("@p_PartID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Map your data reader to the list
                        while (rdr.Read())
                        {
                            // Every row the procedure returns becomes one list item, in reader
                            // order.
                            Add(new ReturnWarranty(rdr, true));
                        }
                    } // disposes reader
                } // disposes command
            }  // disposes connection
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(DoubleCriteria<int, int> criteria)
        {
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager cnn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cnn.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.ReturnWarrantyGet"))
                {
                    // Set up your Input Parameters
                    cmd.Parameters.Add(cnn.CreateParameter("@p_PartID", criteria.Value1));
                    // Same procedure as the part-only fetch, with @p_PartIssueID sent as a second
                    // parameter.
                    cmd.Parameters.Add(cnn.CreateParameter("@p_PartIssueID", criteria.Value2));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Map your data reader to the list
                        while (rdr.Read())
                        {
                            Add(new ReturnWarranty(rdr, true));
                        }
                    } // disposes reader
                } // disposes command
            }  // disposes connection
            RaiseListChangedEvents = true;
        }
        #endregion // Data Access

    }
}
