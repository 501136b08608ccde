using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// AlertList (editable child list).<br/>
    /// This is a generated <see cref="AlertList"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a child object and cannot be directly fetched or updated (unless it is a root object).<br/>
    /// This class contains one or more maintainable child objects.
    /// </remarks>
    [Serializable]
    public class AlertList : BusinessListBase<AlertList, Alert>
    {
        #region Factory Methods

        private AlertList()
        { /* require use of factory method */
        }


        public static AlertList NewAlertList()
        {
            return DataPortal.Create<AlertList>();
        }

        public static AlertList GetAlertListWithPendingRepairID(int pendingRepairID)
        {
            // Ripped table - no longer allowed to use.
            return DataPortal.Fetch<AlertList>(pendingRepairID);
        }
        
        /// <summary>
        /// The alert is marked as a child before it is added, so its saving is driven by this list
        /// and not done on its own.
        /// </summary>
        public void AddChild(Alert alert)
        {
            alert.MarkAsChild();
            Add(alert);
        }
        #endregion

        #region Object Data Access

        [RunLocal]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Ripped table - no longer allowed to use.
            Child_Update();
        }


        private void DataPortal_Fetch(int criteria)
        {
            // Ripped table - no longer allowed to use.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AlertPendingRepairGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", criteria));
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new Alert(rdr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;

        }

        #endregion
    }
}
