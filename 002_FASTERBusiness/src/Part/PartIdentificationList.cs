/*
 * Loads every row that Inventory.PartIdentificationGet returns for one part ID into an editable
 * list of PartIdentification items, and saves the list back in one transaction.
 * GetPartIdentificationList sends the part ID through the CSLA data portal to DataPortal_Fetch,
 * which builds one item per reader row. DataPortal_Update hands saving over to the base list's
 * child update.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Business.Part
{
    #region PartIdentificationList Business Object

    /// <summary>
    /// Represents a list of PartIdentification objects.
    /// </summary>    
    [Serializable]
    public class PartIdentificationList : BusinessListBase<PartIdentificationList, PartIdentification>
    {
        #region Private constructor

        private PartIdentificationList()
        { /* require use of factory method */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates a list of PartIdentification.
        /// </summary>
        public static PartIdentificationList GetPartIdentificationList(int partID)
        {
            return DataPortal.Fetch<PartIdentificationList>(partID);
        }

        #endregion

        #region Data Access

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The base list's Child_Update sends changed items through the child data portal, and
            // the TransactionScope attribute makes those writes commit or roll back together.
            Child_Update();
        }

        private void DataPortal_Fetch(int criteria)
        {
            // List-changed notifications are off while rows are added, so bound listeners don't
            // get one event per row; they are switched back on once the reader and connection are
            // closed.
            this.RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartIdentificationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Each item is built straight from the current reader row, so the
                            // procedure's columns must match what PartIdentification reads.
                            this.Add(new PartIdentification(rdr));
                        }
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }

        #endregion
    }

    #endregion
}
