/*
 * Holds one free-text "other service" line attached to a request, with its own generated ID, a
 * pending flag and an optional pending repair ID, as a CSLA business object. The static factories
 * go through DataPortal: the child paths reach Child_Create or Child_Fetch, and the root path uses
 * DataPortal.Create. Every load from a reader goes through the shared Fetch method, which marks
 * the object old so that a later save updates instead of inserting. Child_Insert and Child_Update
 * take the parent Request and copy its RequestID before running the stored procedures. Deletion is
 * a separate call that runs a nested command object by request and service ID.
 */
using System;
using System.Text;
using Csla;
using Csla.Data;
using System.Data;

using FASTER.Application.Common;

namespace FASTER.Business.CustomerPortal
{
    [Serializable()]
    public class RequestOtherService : BusinessBase<RequestOtherService>
    {
        #region Properties Declaration
        /// <summary>
        /// Key of the owning request. Child_Insert and Child_Update overwrite it from the parent,
        /// so any value set earlier on a child is replaced at save time.
        /// </summary>
        private static readonly PropertyInfo<int> RequestIDProperty = RegisterProperty<int>(c => c.RequestID);
        public int RequestID
        {
            get { return GetProperty(RequestIDProperty); }
            set { SetProperty(RequestIDProperty, value); }
        }

        private static readonly PropertyInfo<int> RequestOtherServiceIDProperty = RegisterProperty<int>(c => c.RequestOtherServiceID);
        public int RequestOtherServiceID
        {
            get { return GetProperty(RequestOtherServiceIDProperty); }
            set { SetProperty(RequestOtherServiceIDProperty, value); }
        }

        private static readonly PropertyInfo<string> OtherServiceDescProperty = RegisterProperty<string>(c => c.OtherServiceDesc);
        public string OtherServiceDesc
        {
            get { return GetProperty(OtherServiceDescProperty); }
            set { SetProperty(OtherServiceDescProperty, value); }
        }
        private static readonly PropertyInfo<bool> IsPendingProperty = RegisterProperty<bool>(c => c.IsPending);
        public bool IsPending
        {
            get { return GetProperty(IsPendingProperty); }
            set { SetProperty(IsPendingProperty, value); }
        }

        /// <summary>
        /// Stays null when the fetched column is DB null. The insert paths pass no parameter for
        /// it; only Child_Update sends it to the database.
        /// </summary>
        private static readonly PropertyInfo<int?> PendingRepairIDProperty = RegisterProperty<int?>(c => c.PendingRepairID);
        /// <summary>
        /// Gets Repair id
        /// </summary>
        public int? PendingRepairID
        {
            get
            {
                return GetProperty(PendingRepairIDProperty);
            }
            set { SetProperty(PendingRepairIDProperty, value); }
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Creates a new instance of the RequestOtherService class
        /// </summary>
        private RequestOtherService()
        { /* require use of factory methods */ }

        /// <summary>
        /// Creates a new instance of the RequestOtherService class
        /// </summary>
        /// <returns>A reference to the created RequestOtherService</returns>
        public static RequestOtherService NewRequestOtherService(bool createChild = true)
        {
            // With the default true, CreateChild runs Child_Create and yields a child that is
            // saved through its parent. With false, DataPortal.Create builds a root object
            // instead.
            if (createChild)
            {
                return DataPortal.CreateChild<RequestOtherService>();
            }
            return DataPortal.Create<RequestOtherService>();
        }

        /// <summary>
        /// RequestOtherServiceList calls this once per reader row. CreateChild with the reader
        /// routes to Child_Create(SafeDataReader), so the reader must already be positioned on a
        /// row.
        /// </summary>
        public static RequestOtherService NewRequestOtherService(SafeDataReader rdr)
        {
            return DataPortal.CreateChild<RequestOtherService>(rdr);

        }

        /// <summary>
        /// Gets an instance of the RequestOtherService class
        /// </summary>
        /// <returns>A reference to the fetched RequestOtherService</returns>
        public static RequestOtherService GetRequestOtherService(int requestID)
        {
            // FetchChild runs Child_Fetch, which loads only the first row returned. If there is no
            // row, the object keeps its default values and is not marked old.
            return DataPortal.FetchChild<RequestOtherService>(requestID);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Root-level insert. It uses the same procedure and parameters as Child_Insert, but takes
        /// RequestID as it already stands on the object instead of copying it from a parent.
        /// </summary>
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RequestOtherServiceInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_RequestOtherServiceID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RequestID", ReadProperty(RequestIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherServiceDesc", ReadProperty(OtherServiceDescProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsPending", ReadProperty(IsPendingProperty)));
                    // The affected-row count is passed to CheckRowsAffected with the
                    // RequestOtherServiceNew message before the output ID is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.RequestOtherServiceNew, this);
                    // The output value is cast straight to int, so the procedure has to fill it.
                    LoadProperty(RequestOtherServiceIDProperty, (int)cmd.Parameters["@p_RequestOtherServiceID"].Value);
                }
            }

        }

        /// <summary>
        /// A new child starts with RequestID 0; the real key arrives from the parent in
        /// Child_Insert.
        /// </summary>
        protected override void Child_Create()
        {
            LoadProperty(RequestIDProperty, 0);
        }
        /// <summary>
        /// Defaults are set first, then Fetch overwrites them from the current row and calls
        /// MarkOld. A list built this way therefore treats its items as existing rows.
        /// </summary>
        private void Child_Create(SafeDataReader rdr)
        {
            Child_Create();
            Fetch(rdr);
        }
        /// <summary>
        /// Reads by request ID but keeps only the first row; RequestOtherServiceList reads every
        /// row of the same procedure.
        /// </summary>
        private void Child_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RequestOtherServiceGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RequestID", criteria));
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by Child_Create(SafeDataReader) and Child_Fetch. When PendingRepairID is DB null,
        /// the property is not loaded and keeps its current value, which is null on a fresh object.
        /// MarkOld comes last, so the saved state reflects a fully loaded row.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(RequestIDProperty, rdr.GetInt32("RequestID"));
            LoadProperty(RequestOtherServiceIDProperty, rdr.GetInt32("RequestOtherServiceID"));
            LoadProperty(OtherServiceDescProperty, rdr.GetString("OtherServiceDesc"));
            LoadProperty(IsPendingProperty, rdr.GetBoolean("IsPending"));
            if (!rdr.IsDBNull("PendingRepairID"))
            {
                LoadProperty(PendingRepairIDProperty, rdr.GetInt32("PendingRepairID"));
            }
            MarkOld();
        }

        /// <summary>
        /// The parent's RequestID is copied in first, so the procedure receives the parent's
        /// current key. MarkOld at the end makes the next save of this item go to Child_Update.
        /// </summary>
        private void Child_Insert(Request request)
        {
            LoadProperty(RequestIDProperty, request.RequestID);
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RequestOtherServiceInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_RequestOtherServiceID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RequestID", ReadProperty(RequestIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherServiceDesc", ReadProperty(OtherServiceDescProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsPending", ReadProperty(IsPendingProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.RequestOtherServiceNew, this);
                    LoadProperty(RequestOtherServiceIDProperty, (int)cmd.Parameters["@p_RequestOtherServiceID"].Value);
                }
            }
            MarkOld();
        }

        /// <summary>
        /// Sends all five values, including PendingRepairID, keyed by RequestOtherServiceID, after
        /// copying the parent's RequestID. Logger.Info writes a trace line on each call.
        /// </summary>
        private void Child_Update(Request request)
        {
            Logger.Info("RequestOtherService Child_Update");
            LoadProperty(RequestIDProperty, request.RequestID);
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RequestOtherServiceUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RequestOtherServiceID", ReadProperty(RequestOtherServiceIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RequestID", ReadProperty(RequestIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherServiceDesc", ReadProperty(OtherServiceDescProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsPending", ReadProperty(IsPendingProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", ReadProperty(PendingRepairIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.RequestOtherServiceUpdate, this);
                }
            }
            MarkOld();
        }

        /// <summary>
        /// Runs the command at once through DataPortal.Execute. It is independent of any loaded
        /// object or list, so in-memory items are not removed. A null requestOtherServiceID is
        /// passed to the procedure as is.
        /// </summary>
        public static void DeleteRequestOtherService(int requestID, int? requestOtherServiceID)
        {
            DataPortal.Execute<DeleteRequestOtherServiceCommand>(new DeleteRequestOtherServiceCommand(requestID, requestOtherServiceID));
        }
        [Serializable()]
        private class DeleteRequestOtherServiceCommand : CommandBase<DeleteRequestOtherServiceCommand>
        {
            /// <summary>
            /// Captured in the constructor and read-only, so the command carries exactly the IDs it
            /// was built with.
            /// </summary>
            private readonly int? _requestOtherServiceID;
            private readonly int _requestID;

            public DeleteRequestOtherServiceCommand(int requestID, int? requestOtherServiceID)
            {
                this._requestOtherServiceID = requestOtherServiceID;
                this._requestID = requestID;
            }
            /// <summary>
            /// The row count from ExecuteNonQuery is discarded here, unlike in insert and update.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RequestOtherServiceDelete"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RequestID", _requestID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RequestOtherServiceID", _requestOtherServiceID));
                        cmd.ExecuteNonQuery(true);
                    }
                }
            }
        }
        #endregion

    }
}
