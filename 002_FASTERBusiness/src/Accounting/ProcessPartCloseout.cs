/*
 * Runs a part closeout as one server-side call. Process wraps the day count, date string and
 * costing method in a private CSLA command and passes it to DataPortal.Execute, which runs
 * DataPortal_Execute on the server inside the transaction named by its attribute. The command's
 * constructor parses the date and records the current user ID on the calling side, before the
 * command is sent. On the server these four values go to the Accounting.PartCloseoutProcess stored
 * procedure, with the date passed through Function.ToUtc.
 */
using System;
using Csla;
using Csla.Server;
using System.Data;
using System.Web;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// Summary description for ProcessPartCloseout.
    /// </summary>
    [Serializable()]
    public class ProcessPartCloseout : BusinessBase<ProcessPartCloseout>
    {
        #region Constructors
        /// <summary>
        /// Private and empty, and nothing here creates an instance, so the static Process method is
        /// the class's only entry point.
        /// </summary>
        private ProcessPartCloseout()
        { /* require use of factory method */ }
        #endregion

        #region Factory Methods
        /// <summary>
        /// A closeoutDate string that Convert.ToDateTime cannot parse throws while the command is
        /// being built, before anything reaches the data portal.
        /// </summary>
        public static bool Process(int closeoutDays, string closeoutDate, int costingMethod)
        {
            DataPortal.Execute(new PartCloseoutProcessCommand(closeoutDays, closeoutDate, costingMethod));
            // The result is true whenever Execute returns; every failure reaches the caller as an
            // exception, never as false.
            return true;
        }
        #endregion

        #region Command Pattern
        /// <summary>
        /// Serializable so the data portal can carry the command, with its four fields, from the
        /// caller to the server that runs DataPortal_Execute.
        /// </summary>
        [Serializable()]
        private class PartCloseoutProcessCommand : CommandBase<PartCloseoutProcessCommand>
        {
            #region Fields
            private int _closeoutDays;
            private DateTime _closeoutDate;
            private int _costingMethod;
            /// <summary>
            /// Filled in the constructor from Function.GetCurrentUserID, so it names the user who
            /// built the command, not a user looked up on the server.
            /// </summary>
            private int _createdUserID;
            #endregion

            #region Properties
            public int CloseoutDays
            {
                get { return _closeoutDays; }
                set { _closeoutDays = value; }
            }

            public DateTime CloseoutDate
            {
                get { return _closeoutDate; }
                set { _closeoutDate = value; }
            }

            public int CostingMethod
            {
                get { return _costingMethod; }
                set { _costingMethod = value; }
            }

            public int CreatedUserID
            {
                get { return _createdUserID; }
                set { _createdUserID = value; }
            }
            #endregion

            #region Constructors
            public PartCloseoutProcessCommand(int closeoutDays, string closeoutDate, int costingMethod)
            {
                _closeoutDays = closeoutDays;
                // Convert.ToDateTime parses with the current thread culture, so the same string
                // can give different dates under different cultures.
                _closeoutDate = Convert.ToDateTime(closeoutDate);
                _costingMethod = costingMethod;
                _createdUserID = Function.GetCurrentUserID();
            }
            #endregion

            #region Server-Side Code
            /// <summary>
            /// The whole closeout runs in one TransactionScope, so a failure or timeout partway
            /// through the procedure rolls back all of its work. The scope is given
            /// TRANSACTION_TIMEOUT (600 seconds, the most a scope takes) rather than the one-minute
            /// default, so it does not abort before the command's own long timeout
            /// (Function.PartCloseOutTimeout, 300 seconds unless configured) runs out.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.PartCloseoutProcess"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", CreatedUserID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CostingMethod", CostingMethod));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CloseoutDays", CloseoutDays));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CloseoutDate", Function.ToUtc(CloseoutDate)));
                        cmd.CommandTimeout = Function.PartCloseOutTimeout();
                        // The row count is ignored here, unlike the receivable save paths, so only
                        // an exception raised by the procedure marks the closeout as failed.
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            #endregion
        }
        #endregion

    }
}
