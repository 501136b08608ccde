/*
 * Loads every average-cost record for one part into a list of child AverageCost objects and saves
 * changes to those children as one unit. GetAverageCostList sends the part ID through the CSLA
 * data portal, which runs DataPortal_Fetch to read the rows from the Inventory.AverageCostGet
 * stored procedure. Saving the list later runs DataPortal_Update, which hands each child its own
 * save inside one transaction scope.
 */
using System;
using Csla;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using FASTER.Application.Common;

namespace FASTER.Business.Inventory
{
    [Serializable()]
    public class AverageCostList : BusinessListBase<AverageCostList, AverageCost>
    {
        #region -- Structures --

        [Serializable()]
        private class Criteria
        {
            #region -- Attributes --

            /// <summary>
            /// Part ID given at construction; readonly, so a Criteria instance never changes after
            /// it is built.
            /// </summary>
            private readonly int _partID = 0;

            #endregion

            #region -- Properties --

            public int PartID
            {
                get { return _partID; }
            }

            #endregion

            #region -- Constructor --

            public Criteria(int partID)
            {
                this._partID = partID;
            }

            #endregion
        }

        #endregion

        #region -- Constructor --

        private AverageCostList()
        {
            // Prevent direct creation
        }

        #endregion

        #region -- Factory Methods --

        public static AverageCostList GetAverageCostList(int partID)
        {
            return DataPortal.Fetch<AverageCostList>(new object[] { partID });
        }

        #endregion

        #region -- Data Access --

        /// <summary>
        /// Load collection of AverageCost child objects.
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            // List-changed notifications are switched off while rows are added one by one, so
            // bound listeners are not told about each row, and are switched back on at the end;
            // zero rows leave an empty list.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.AverageCostGet"))
                {
                    #region -- Add Parameters --
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));
                    #endregion

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Each row becomes an AverageCost flagged as a child, so it is saved
                        // through this list rather than on its own.
                        while (dr.Read())
                            Add(new AverageCost(dr, true));
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        #endregion

        #region -- Updating Object Methods --

        /// <summary>
        /// The transaction scope makes all child saves commit or roll back together.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Save changes for children
            Child_Update();
        }

        #endregion
    }
}
