/*
 * Loads the repair actions for one repair component into a read-only list, one item per row.
 * GetInfoList hands the component ID to the data portal, which calls DataPortal_Fetch(int). That
 * fetch runs the query and builds each item through IXLATORepairComponentActionInfo's internal
 * constructor.
 */
using System;
using Csla;
using Csla.Validation;
using Csla.Data;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
   /// <summary>
   /// Provides the IXLATORepairComponentActionInfoList business class
   /// information.
   /// </summary>
    [Serializable]
    public class IXLATORepairComponentActionInfoList : ReadOnlyListBase<IXLATORepairComponentActionInfoList, IXLATORepairComponentActionInfo>
    {
        #region Constructors

        private IXLATORepairComponentActionInfoList()
        { /* require use of factory methods */ }

        #endregion //Constructors
        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        public static IXLATORepairComponentActionInfoList GetInfoList(int componentID)
        {
            // Example: GetInfoList(12) sends @p_RepairComponentID = 12 and returns only that
            // component's actions.
            return DataPortal.Fetch<IXLATORepairComponentActionInfoList>(componentID);
        }

        #endregion //Factory Methods
        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            this.RaiseListChangedEvents = false;
            // Events are muted and the read-only lock is lifted so rows can be added; both are
            // restored after the loop.
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORepairComponentActionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairComponentID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A component with no actions gives an empty list rather than an error.
                        while (dr.Read())
                        {
                            this.Add(new IXLATORepairComponentActionInfo(dr));
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion //Data Access
    }
}
