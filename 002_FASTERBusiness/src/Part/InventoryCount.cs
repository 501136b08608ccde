/*
 * Runs two storeroom-scoped stored procedures through CSLA data portal commands: one gets a
 * cyclical count value and one resets the cycle. Each public static method wraps its storeroom in
 * a private command object and executes it with DataPortal.Execute. The command's
 * DataPortal_Execute opens a multi-tenant connection, passes the storeroom as @p_Storeroom and
 * runs the procedure. The class has only a private constructor and no properties.
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.MotorPool.Resource;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
namespace FASTER.Business.Part
{
    [Serializable]
    public class InventoryCount : BusinessBase<InventoryCount>
    {
        private InventoryCount()
        {
            /* require use of a factory method */
        }

        #region Calculate CyclicalDue
        public static int CalculateCyclicalDue(string storeroom)
        {
            // DataPortal.Execute returns the executed command object, which may be a different
            // instance from the one passed in, so the result is read from the returned object.
            return DataPortal.Execute(new CalculateCyclicalDueCommand(storeroom)).CalculateCyclicalDue;
        }
        [Serializable]
        private class CalculateCyclicalDueCommand : CommandBase<CalculateCyclicalDueCommand>
        {
            public int CalculateCyclicalDue
            {
                get { return _calculateCyclicalDue; }
            }

            private readonly string _storeroom;
            /// <summary>
            /// Starts at 1, so the property returns the procedure's scalar plus one. For example, a
            /// scalar of 4 gives 5, and a null scalar leaves it at 1.
            /// </summary>
            private int _calculateCyclicalDue = 1;

            public CalculateCyclicalDueCommand(string storeroom)
            {
                _storeroom = storeroom;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.CalculateCyclicalDueGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", _storeroom));
                        var result = cmd.ExecuteScalar();
                        if (result != null)
                        {
                            _calculateCyclicalDue += (int)result;
                        }
                    }
                }
            }
        }
        #endregion

        #region ResetCycle
        /// <summary>
        /// Returns nothing; the reset happens only as a side effect of the stored procedure for the
        /// given storeroom.
        /// </summary>
        public static void ResetCycle(string storeroom)
        {
            DataPortal.Execute(new ResetCycleCommand(storeroom));
        }
        [Serializable]
        private class ResetCycleCommand : CommandBase<ResetCycleCommand>
        {
            private readonly string _storeroom;

            public ResetCycleCommand(string storeroom)
            {
                _storeroom = storeroom;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ResetCyclicalInventory"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", _storeroom));
                        cmd.ExecuteNonQuery(true);
                    }
                }
            }
        }
        #endregion
    }
}
