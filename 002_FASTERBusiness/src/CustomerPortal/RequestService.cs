/*
 * Represents one link between a request and an optional repair request, with a pending flag and a
 * pending repair ID, as a child business object. An instance is either built from a reader row
 * handed in by a list, or fetched alone by running the RequestServiceGet procedure and picking one
 * row. When its parent saves, a new instance is written through RequestServiceInsert and an
 * existing one through RequestServiceUpdate. In both cases the parent Request's ID replaces the
 * stored request ID. Before an insert with a repair request ID, a lookup rejects an asset, repair
 * request and pending combination that already exists. Deletion bypasses the object and runs a
 * separate command.
 */
using System;
using System.Data;
using FASTER.Application.Common;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;

namespace FASTER.Business.CustomerPortal
{
    [Serializable]
    public class RequestService : BusinessBase<RequestService>
    {
        #region Business Rules

        /// <summary>
        /// The request ID must be at least 1 under the rule in AddBusinessRules, but Child_Create
        /// loads 0 without running rules. A new object therefore stays invalid until this setter
        /// assigns 1 or more.
        /// </summary>
        private static readonly PropertyInfo<int> RequestIDProperty =

            RegisterProperty<int>(typeof(RequestService), new PropertyInfo<int>("RequestID", "Request ID"));
        public int RequestID
        {
            get { return GetProperty<int>(RequestIDProperty); }
            set { SetProperty(RequestIDProperty, value); }
        }

        private static readonly PropertyInfo<int?> RepairRequestIDProperty =
            RegisterProperty<int?>(typeof(RequestService), new PropertyInfo<int?>("RepairRequestID", "Repair Request ID"));
        public int? RepairRequestID
        {
            get { return GetProperty(RepairRequestIDProperty); }
            set { SetProperty(RepairRequestIDProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsPendingProperty =
            RegisterProperty<bool>(typeof(RequestService), new PropertyInfo<bool>("IsPending", "Is Pending"));
        public bool IsPending
        {
            get { return GetProperty(IsPendingProperty); }
            set { SetProperty(IsPendingProperty, value); }
        }

        /// <summary>
        /// Only Child_Fetch and Child_Update touch this value; Child_Insert does not send it to the
        /// database.
        /// </summary>
        private static readonly PropertyInfo<int?> PendingRepairIDProperty = RegisterProperty<int?>(c => c.PendingRepairID);

        public int? PendingRepairID
        {
            get { return GetProperty(PendingRepairIDProperty); }
            set { SetProperty(PendingRepairIDProperty, value); }
        }

        #endregion

        #region " Business & Validation Rules "

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // LoadProperty bypasses this rule, so it only fires through the RequestID setter or an
            // explicit rule check.
            BusinessRules.AddRule(new MinValue<int>(RequestIDProperty, 1));
        }

        #endregion " Business & Validation Rules "

        #region " Authorization Rules "

        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// These checks return true unconditionally, so callers that test them never refuse an
        /// operation.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion " Authorization Rules "

        #region " Factory Methods "

        /// <summary>
        /// Carries both lookup keys through the data portal to Child_Fetch; a null repair request
        /// ID means "take the first row".
        /// </summary>
        [Serializable] private class Criteria
        {
            private readonly int? _requestID;
            public int? RequestID { get { return _requestID; } }

            private readonly int? _repairRequestID;
            public int? RepairRequestID { get { return _repairRequestID; } }
            public Criteria(int? requestID, int? repairRequestID)
            {
                _requestID = requestID;
                _repairRequestID = repairRequestID;
            }
        }

        /// <summary>
        /// Private so instances come only from the data portal through the factory methods below.
        /// </summary>
        private RequestService() { }

        public static RequestService NewRequestService()
        {
            return DataPortal.CreateChild<RequestService>();
        }

        /// <summary>
        /// The reader must already sit on a row; the new object copies that row and is marked old,
        /// not new.
        /// </summary>
        public static RequestService NewRequestService(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<RequestService>(rdr);
        }

        /// <summary>
        /// With repairRequestID 5, the first returned row whose RepairRequestID is 5 is loaded;
        /// with null, the first row of any kind is.
        /// </summary>
        public static RequestService GetRequestService(int? requestID, int? repairRequestID)
        {
            return DataPortal.FetchChild<RequestService>(new Criteria(requestID, repairRequestID));
        }

        #endregion " Factory Methods "

        #region " Child Data "

        protected override void Child_Create()
        {
            // LoadProperty sets the default without marking the property dirty or running the
            // minimum-value rule.
            LoadProperty(RequestIDProperty, 0);
        }

        /// <summary>
        /// Fetch runs after the defaults, so the row's values win and its MarkOld leaves the object
        /// treated as existing.
        /// </summary>
        private void Child_Create(NullableDataReader rdr)
        {
            Child_Create();
            Fetch(rdr);
        }

        private void Child_Fetch(Criteria criteria)
        {
            Logger.Info("RequestService Child_Fetch");
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RequestServiceGet"))
                {
                    // Only the request ID is sent; the first row matching the repair request ID in
                    // the criteria is loaded, or the first row returned when none is given.
                    cmd.Parameters.Add((mgr.CreateParameter("@p_RequestID", criteria.RequestID)));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // If no matching row comes back, the object keeps its defaults and is still
                        // marked new.
                        while (rdr.Read())
                        {
                            // A row whose RepairRequestID is null never equals a non-null
                            // criterion. For rows with null, 7 and 5, a criterion of 5 skips the
                            // first two.
                            if (!criteria.RepairRequestID.HasValue || rdr.GetNullableInt32("RepairRequestID") == criteria.RepairRequestID)
                            {
                                Fetch(rdr);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// RequestID and IsPending are read as non-nullable, while the two repair columns may be
        /// null. MarkOld makes the next parent save route here to Child_Update rather than
        /// Child_Insert.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            Logger.Info("RequestService Fetch");
            LoadProperty(RequestIDProperty, rdr.GetInt32("RequestID"));
            LoadProperty(RepairRequestIDProperty, rdr.GetNullableInt32("RepairRequestID"));
            LoadProperty(IsPendingProperty, rdr.GetBoolean("IsPending"));
            LoadProperty(PendingRepairIDProperty, rdr.GetNullableInt32("PendingRepairID"));
            MarkOld();
        }

        /// <summary>
        /// Receives the parent Request from the child save. The request ID set on this object is
        /// replaced by the parent's, so items added before the parent had an ID still get the right
        /// key.
        /// </summary>
        private void Child_Insert(Request request)
        {
            Logger.Info("RequestService Child_Insert");
            LoadProperty(RequestIDProperty, request.RequestID);

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Eliminating duplicate entries for RequestService & RepairRequest
                if (ReadProperty(RepairRequestIDProperty).HasValue)
                    CheckInsert(request.AssetID, ReadProperty(RepairRequestIDProperty), ReadProperty(IsPendingProperty));

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RequestServiceInsert"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RequestID", ReadProperty(RequestIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairRequestID", ReadProperty(RepairRequestIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsPending", ReadProperty(IsPendingProperty)));

                    // The affected-row count is passed to Function.CheckRowsAffected together with
                    // this object and the RequestServiceNew message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.RequestServiceNew, this);
                }
            }

            // Without this, a second parent save would try to insert the same row again.
            MarkOld();
        }

        /// <summary>
        /// Runs when the parent saves an existing, changed instance. It is the only write that
        /// sends PendingRepairID.
        /// </summary>
        private void Child_Update(Request request)
        {
            Logger.Info("RequestService Child_Update");
            LoadProperty(RequestIDProperty, request.RequestID);
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RequestServiceUpdate"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RequestID", ReadProperty(RequestIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairRequestID", ReadProperty(RepairRequestIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsPending", ReadProperty(IsPendingProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PendingRepairID", ReadProperty(PendingRepairIDProperty)));

                    // The same RequestServiceNew message as the insert path is passed here.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.RequestServiceNew, this);
                }
            }
            MarkOld();
        }

        /// <summary>
        /// Calls the same RequestServiceGet procedure, but filtered by repair request, asset and
        /// pending flag. Any non-null first value counts as an existing row and raises EntityExist.
        /// </summary>
        private void CheckInsert(int assetID, int? repairRequestID, bool isPending)
        {
            bool exists = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RequestServiceGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairRequestID", repairRequestID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsPending", isPending));

                    exists = !Object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (exists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        #endregion " Child Data "

        #region " Delete"

        /// <summary>
        /// Deletes by the request ID and repair request ID pair, without loading a RequestService;
        /// the affected-row count is not checked.
        /// </summary>
        [Serializable]
        private class DeleteRequestServiceCommand : CommandBase<DeleteRequestServiceCommand>
        {
            private readonly int _requestID;
            private readonly int? _repairRequestID;

            public DeleteRequestServiceCommand(int requestID, int? repairRequestID)
            {
                _requestID = requestID;
                _repairRequestID = repairRequestID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RequestServiceDelete"))
                    {

                        cmd.Parameters.Add(mgr.CreateParameter("@p_RequestID", _requestID));
                        cmd.Parameters.Add(mgr.CreateParameter("@p_RepairRequestID", _repairRequestID));
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Runs through DataPortal.Execute, so it works outside any parent save and leaves loaded
        /// lists unchanged.
        /// </summary>
        public static void DeleteRequestService(int requestID, int? repairRequestID)
        {
            DataPortal.Execute(new DeleteRequestServiceCommand(requestID, repairRequestID));
        }

        #endregion " Delete"
    }
}
