/*
 * Loads an editable list of technicians tied to a previous repair and saves changes to them as one
 * unit. GetList passes the repair ID to DataPortal.Fetch, whose int criteria reaches
 * DataPortal_Fetch. Saving goes through DataPortal_Update, which uses CSLA's Child_Update to save
 * each child.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Permissions;

using Csla;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// A collection of <see cref="TLTechnician"/> objects.
    /// </summary>
    [Serializable()]
    public class TLTechnicianList : BusinessListBase<TLTechnicianList, TLTechnician>
    {
        #region Constructors
        private TLTechnicianList()
        { /* require use of factory methods */ }
        #endregion

        #region Factory Methods

        public static TLTechnicianList GetList(int previousRepairID)
        {
            return DataPortal.Fetch<TLTechnicianList>(previousRepairID);
        }

        #region Data Access

        /// <summary>
        /// The attribute makes CSLA run the update inside a TransactionScope, so the child saves
        /// commit or roll back together.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                Child_Update();
            }
        }

        /// <summary>
        /// Loads all <see cref="TLTechnician"/> objects of the 
        /// <see cref="TLTechnicianList"/> collection.
        /// </summary>
        /// <param name="criteria">The Id of the previous repair.</param>
        protected void DataPortal_Fetch(int criteria)
        {
            // Events are off during the load so that each Add raises no ListChanged event; no
            // IsReadOnly toggle is needed because this list is editable.
            this.RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianGet"))
                {
                    // Filters faster.TLTechnicianGet by @p_PreviousRepairID; each returned row
                    // becomes one child, and zero rows leave the list empty.
                    cmd.Parameters.Add(manager.CreateParameter("@p_PreviousRepairID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLTechnician(dr, true));
                        }
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }
        #endregion

        #endregion
    }
}
