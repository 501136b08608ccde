/*
 * Records a link between a part request, a parts issue and an optional part fill by inserting one
 * row, and looks up a parts issue's part fill ID. Objects are created through NewPartRequestIssue,
 * filled in by the caller and saved; Save sends a new object to DataPortal_Insert, which writes
 * the row and reads back the generated ID. PartFillIDGet is a separate static query that runs
 * through a private CSLA command object and needs no instance.
 */
using Csla;
using FASTER.Application.Common;
using System;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class PartRequestIssue : BusinessBase<PartRequestIssue>
    {
        #region Business Properties
        private static readonly PropertyInfo<int> PartsIssueIDProperty = RegisterProperty<int>(c => c.PartsIssueID);
        public int PartsIssueID
        {
            get { return GetProperty(PartsIssueIDProperty); }
            set { SetProperty(PartsIssueIDProperty, value); }
        }

        private static readonly PropertyInfo<int> PartRequestIDProperty = RegisterProperty<int>(c => c.PartRequestID);
        public int PartRequestID
        {
            get { return GetProperty(PartRequestIDProperty); }
            set { SetProperty(PartRequestIDProperty, value); }
        }

        private static readonly PropertyInfo<int> PartRequestIssueIDProperty = RegisterProperty<int>(c => c.PartRequestIssueID);
        public int PartRequestIssueID
        {
            get { return GetProperty(PartRequestIssueIDProperty); }
            set { SetProperty(PartRequestIssueIDProperty, value); }
        }

        /// <summary>
        /// Nullable, so a link can be stored without a part fill; ReadProperty passes the raw
        /// value, null included.
        /// </summary>
        private static readonly PropertyInfo<int?> PartFillIDProperty = RegisterProperty<int?>(c => c.PartFillID);
        public int? PartFillID
        {
            get { return GetProperty(PartFillIDProperty); }
            set { SetProperty(PartFillIDProperty, value); }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns true unconditionally, so the SecurityException branches in NewPartRequestIssue
        /// and Save are not reached as written.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static PartRequestIssue NewPartRequestIssue()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartRequestIssue"));
            return DataPortal.Create<PartRequestIssue>();
        }

        /// <summary>
        /// The add check applies only to new objects; the CSLA base Save then runs
        /// DataPortal_Insert for a new object and returns the saved instance.
        /// </summary>
        public PartRequestIssue Save()
        {
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartRequestIssue"));
            return base.Save();
        }
        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Protected rather than private, so derived types can construct it; other callers go
        /// through the factory.
        /// </summary>
        protected PartRequestIssue()
        { /* require use of factory method */ }

        internal PartRequestIssue(NullableDataReader rdr)
        {
            MarkOld();
        }

        #endregion

        #region Client-side Code

        #region Insert
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartRequestIssueInsert"))
                {
                    using (BypassPropertyChecks)
                    {
                        // The output parameter is kept in a variable so its value can be read
                        // after execution without a lookup by name.
                        var idParameter = ctx.CreateOutParameter("@p_PartRequestIssueID", System.Data.DbType.Int32);
                        cmd.Parameters.Add(idParameter);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", PartRequestID));
                        // The PartsIssueID property is sent as @p_PartIssueID; the names differ
                        // between this class and the procedure.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueID", PartsIssueID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartFillID", ReadProperty(PartFillIDProperty)));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.MaintNoteNew, this);
                        // Convert.ToInt32 turns the output value into the new key. A DBNull value
                        // here would throw InvalidCastException.
                        PartRequestIssueID = Convert.ToInt32(idParameter.Value);
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Server-side Code

        #region Criteria

        [Serializable]
        private class PartFillIDGetCommand : CommandBase<PartFillIDGetCommand>
        {
            public int PartFillID
            {
                get { return _partFillID; }
            }

            /// <summary>
            /// Stays 0 when the lookup finds no row or a NULL, so 0 stands for "no part fill".
            /// </summary>
            private int _partFillID;

            private readonly int _partsIssueID;

            public PartFillIDGetCommand(int partsIssueID)
            {
                this._partsIssueID = partsIssueID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartFillIDGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartsIssueID", _partsIssueID));
                        object result = cmd.ExecuteScalar();
                        // ExecuteScalar returns null for an empty result and DBNull.Value for a
                        // NULL column; both leave the ID at 0.
                        if (result != null && result != DBNull.Value)
                        {
                            this._partFillID = Convert.ToInt32(result);
                        }
                    }
                }
            }
        }
        #endregion

        #region Retrieve Part Fill ID

        /// <summary>
        /// Reads the ID from the command that DataPortal.Execute returns, since the portal may hand
        /// back a different instance from the one passed in. For example, a parts issue with no
        /// fill returns 0.
        /// </summary>
        public static int PartFillIDGet(int partsIssueID)
        {
            var cmd = DataPortal.Execute<PartFillIDGetCommand>(new PartFillIDGetCommand(partsIssueID));
            return cmd.PartFillID;
        }

        #endregion

        #endregion
    }
}
