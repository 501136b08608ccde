/*
 * Runs the Accounting.CostingMethodChangeProcess stored procedure with an old and a new costing
 * method name and the current user's ID. The class holds no data. Its static Process wraps the
 * arguments in a private command, executes it through the data portal and returns true once
 * execution finishes. An error raised during execution reaches the caller as an exception, not as
 * a false result.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// Process Costing Method Change Class
    /// </summary>
    [Serializable]
    public class ProcessCostingMethodChange : BusinessBase<ProcessCostingMethodChange>
    {
        #region Data Access

        #region Private Data Members

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Private default constructor
        /// </summary>
        private ProcessCostingMethodChange()
        { }
        #endregion

        #region Process Costing Method Change Class Methods

        #region Process
        /// <summary>
        /// Static Process Method
        /// </summary>
        /// <param name="oldCostingMethod">Old Costing Method</param>
        /// <param name="newCostingMethod">New Costing Method</param>  
        /// <returns>true once the change has been processed</returns>
        public static bool Process(String oldCostingMethod, String newCostingMethod)
        {
            // The command is built on the calling side, which captures the current user ID in its
            // constructor, and is then executed by the data portal.
            ProcessCostingMethodChangeCommand result = DataPortal.Execute<ProcessCostingMethodChangeCommand>
                (new ProcessCostingMethodChangeCommand(oldCostingMethod, newCostingMethod));
            // True is returned whenever Execute completes. A failed execution throws before this
            // line, so false is never returned.
            return true;
        }
        #endregion

        #region ProcessCostingMethodChangeCommand Command Class
        /// <summary>
        /// Serializable, so the data portal can carry the user ID and the two method names to where
        /// DataPortal_Execute runs.
        /// </summary>
        [Serializable()]
        private class ProcessCostingMethodChangeCommand : CommandBase<ProcessCostingMethodChangeCommand>
        {
            #region Data Access

            #region Private Fields

            private int
                _createdUserID;
            private String
                _oldCostingMethod;
            private String
                _newCostingMethod;
            #endregion
            #endregion
            #region Properties

            public int CreatedUserID
            {
                get { return _createdUserID; }
                set { _createdUserID = value; }
            }
            public String OldCostingMethod
            {
                get { return _oldCostingMethod; }
                set { _oldCostingMethod = value; }
            }
            public String NewCostingMethod
            {
                get { return _newCostingMethod; }
                set { _newCostingMethod = value; }
            }

            #endregion

            #region Constructor
            public ProcessCostingMethodChangeCommand(String oldCostingMethod, String newCostingMethod)
            {
                _oldCostingMethod = oldCostingMethod;
                _newCostingMethod = newCostingMethod;
                // Read at construction, on the calling side, so the user ID travels with the
                // command.
                _createdUserID = Function.GetCurrentUserID();
            }
            #endregion

            #region Data Portal Execute
            protected override void DataPortal_Execute()
            {
                // No Transactional attribute is applied to this command, unlike the inventory
                // snapshot command.
                using (ZennotiaConnectionManager tm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = tm.CreateCommand(CommandType.StoredProcedure, "Accounting.CostingMethodChangeProcess"))
                    {
                        // The names go to the procedure unchanged; nothing here checks that old
                        // and new differ or that either is non-null.
                        cmd.Parameters.Add(tm.CreateParameter("@p_CreatedUserID", this.CreatedUserID));
                        cmd.Parameters.Add(tm.CreateParameter("@p_OldCostingMethod", this.OldCostingMethod));
                        cmd.Parameters.Add(tm.CreateParameter("@p_NewCostingMethod", this.NewCostingMethod));

                        // A value of 0 removes the command timeout, so ADO.NET does not cut off a
                        // long-running procedure.
                        cmd.CommandTimeout = 0;
                       cmd.ExecuteNonQuery();
                    }
                }
            }
            #endregion
        }
        #endregion
        #endregion
    }
}
