/*
 * Loads repair group/component pairs into a read-only list, either all of them or only those of
 * one repair group. The two GetInfoList overloads differ only in criteria. With no argument the
 * data portal runs the parameterless DataPortal_Fetch; with an int it runs DataPortal_Fetch(int).
 * Both run the same stored procedure and build one IXLATORepairGroupComponentInfo per returned
 * row.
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
    /// Provides the IXLATORepairGroupComponentInfoList business class
    /// information.
    /// </summary>
    [Serializable]
    public class IXLATORepairGroupComponentInfoList : ReadOnlyListBase<IXLATORepairGroupComponentInfoList, IXLATORepairGroupComponentInfo>
    {
        #region Constructors

        private IXLATORepairGroupComponentInfoList() { /* require use of factory methods */ }

        #endregion //Constructors

        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        public static IXLATORepairGroupComponentInfoList GetInfoList()
        {
            // There are no criteria, so the data portal runs the parameterless DataPortal_Fetch
            // and no parameter is sent.
            return DataPortal.Fetch<IXLATORepairGroupComponentInfoList>();
        }

        public static IXLATORepairGroupComponentInfoList GetInfoList(int groupID)
        {
            // Example: GetInfoList(4) runs DataPortal_Fetch(int) with @p_RepairGroupID = 4.
            return DataPortal.Fetch<IXLATORepairGroupComponentInfoList>(groupID);
        }

        #endregion //Factory Methods
        #region Data Access

        private void DataPortal_Fetch()
        {
            // Events are muted and the read-only lock is lifted only while rows are added; both
            // are set back after the loop.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORepairGroupComponentGet"))
                {

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new IXLATORepairGroupComponentInfo(dr));
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(int criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORepairGroupComponentGet"))
                {
                    // This parameter is the only difference from the parameterless fetch: it
                    // limits the rows to one repair group.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A group with no components gives an empty list.
                        while (dr.Read())
                        {
                            this.Add(new IXLATORepairGroupComponentInfo(dr));
                        }
                    }
                }
            }
            // The lock is restored before events, so listeners see a finished, read-only list.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion //Data Access
    }
}
