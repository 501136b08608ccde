/*
 * Runs an inventory snapshot stored procedure named by the caller and reports whether it affected
 * any rows. Process wraps the source argument and the procedure name in a private command, which
 * also records the current user ID, and executes it through the data portal. The command's
 * DataPortal_Execute opens its own TransactionScope, runs the procedure with @SnapshotFrom and
 * @UserID, and completes the scope. The scope's timeout and the command timeout both come from
 * Function.ProcessInventorySnapshotTimeout. ExecutionStatus turns the affected-row count into true
 * or false.
 */
using System;
using System.Data;
using System.Transactions;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// Process Inventory Snapshot Class
    /// </summary>
    [Serializable]
    public class ProcessInventorySnapshot : BusinessBase<ProcessInventorySnapshot>
    {
        #region Data Access

        #region Private Data Members

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Private default constructor
        /// </summary>
        private ProcessInventorySnapshot()
        { }
        #endregion

        #region Process Inventory Snapshot Class Methods

        #region Process
        /// <summary>
        /// Static Process Method
        /// </summary>
        /// <param name="snapshotFrom">Snapshot From</param>
        /// <param name="snapshotProcedure">Snapshot Procedure</param>         
        /// <returns>true if the snapshot procedure affected any rows</returns>
        public static bool Process(string snapshotFrom, String snapshotProcedure)
        {
            // Both arguments are passed through unchanged, and snapshotProcedure becomes the name
            // of the stored procedure that is run.
            ProcessInventorySnapshot.InventorySnapshotProcessCommand result = DataPortal.Execute<ProcessInventorySnapshot.InventorySnapshotProcessCommand>   
            (new ProcessInventorySnapshot.InventorySnapshotProcessCommand(snapshotFrom, snapshotProcedure));
            // False means the procedure reported zero rows or a negative count, not that it
            // failed; failures surface as exceptions.
            return result.ExecutionStatus;
        }
        #endregion

        #region InventorySnapshotProcessCommand Command Class
        [Serializable()]
        private class InventorySnapshotProcessCommand : CommandBase<InventorySnapshotProcessCommand>
        {
            #region Data Access

            #region Private Fields

            private String
                _snapshotFrom;
            private String
                _snapshotProcedure;
            private int
                _createdUserID;
            private int
                _executionStatus;
            #endregion
            #endregion
            #region Properties

            /// <summary>
            /// Snapshot From
            /// </summary>
            public String SnapshotFrom
            {
                get { return _snapshotFrom; }
                set { _snapshotFrom = value; }
            }
            /// <summary>
            /// Snapshot Procedure
            /// </summary>
            public String SnapshotProcedure
            {
                get { return _snapshotProcedure; }
                set { _snapshotProcedure = value; }
            }
            /// <summary>
            /// Created User ID
            /// </summary>
            public int CreatedUserID
            {
                get { return _createdUserID; }
                set { _createdUserID = value; }
            }
            /// <summary>
            /// Execution Status
            /// </summary>
            public bool ExecutionStatus
            {
                get
                {
                    // ExecuteNonQuery returns -1 when the procedure reports no row counts, so both
                    // -1 and 0 map to false, while a count of 5 maps to true.
                    return (_executionStatus > 0) ? true : false;
                }
            }

            #endregion

            #region Constructor
            /// <summary>
            /// Public InventorySnapshotProcessCommand constructor
            /// </summary>
            /// <param name="snapshotFrom">Snapshot From</param>
            /// <param name="snapshotProcedure">Snapshot Procedure</param> 
            public InventorySnapshotProcessCommand(String snapshotFrom, String snapshotProcedure)
            {
                _snapshotFrom = snapshotFrom;
                _snapshotProcedure = snapshotProcedure;
                // Read on the calling side when the command is built.
                _createdUserID = Function.GetCurrentUserID();
            }
            #endregion

            #region Data Portal Execute

            /// <summary>
            /// Besides this attribute, the method opens its own TransactionScope with
            /// TransactionScopeOption.Required, which joins an ambient transaction if one exists
            /// instead of starting a separate one.
            /// </summary>
            [Transactional(TransactionalTypes.EnterpriseServices)]
            protected override void DataPortal_Execute()
            {
                // One value, in seconds, sets both the transaction timeout and the command
                // timeout, so the two limits stay equal; a value of 600 gives each one ten
                // minutes.
                int defaultTimeout = Function.ProcessInventorySnapshotTimeout();

                TransactionOptions transactionOptions = new TransactionOptions();
                transactionOptions.IsolationLevel = System.Transactions.IsolationLevel.Unspecified;
                transactionOptions.Timeout = TimeSpan.FromSeconds(defaultTimeout);

                //Set the Timeout for this transaction to defaultTimeout.Otherwise it takes only 60 sec by default.
                using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Required, transactionOptions))
                {
                    using (ZennotiaConnectionManager tm = ZennotiaConnectionManager.GetMultiTennantManager())
                    {
                        // The stored procedure name is whatever the caller passed, and that
                        // procedure receives exactly two parameters, @SnapshotFrom and @UserID.
                        using (CommandWrapper cmd = tm.CreateCommand(CommandType.StoredProcedure, _snapshotProcedure))
                        {
                            cmd.CommandTimeout = defaultTimeout;
                            cmd.Parameters.Add(tm.CreateParameter("@SnapshotFrom", SnapshotFrom));
                            cmd.Parameters.Add(tm.CreateParameter("@UserID", CreatedUserID));

                            // The affected-row count is kept for ExecutionStatus.
                            _executionStatus = cmd.ExecuteNonQuery();
                        }
                    }

                    // Complete is reached only if the procedure returned without throwing;
                    // otherwise disposing the scope rolls the work back.
                    transactionScope.Complete();
                }
            }

            #endregion

        }
        #endregion
        #endregion

    }
}
