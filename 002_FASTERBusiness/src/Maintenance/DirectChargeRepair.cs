/*
 * Holds one direct-charge repair record as a CSLA editable object, loading its fields, display
 * text and checksum from the Maint.RepairDirectChargeGet procedure and saving through the insert,
 * update and delete procedures inside transaction scopes. The checksum and original reason and
 * group-component-action IDs captured by the last fetch are the shared state that the write paths
 * rely on. Before a write, the current database row is read again and its checksum compared, and a
 * lookup by document, reason and group-component-action blocks duplicate rows. Insert and update
 * both end by fetching the saved row again, which refreshes that state, and update also
 * recalculates the asset acquisition capitalized cost.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Business.Asset;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class DirectChargeRepair : BusinessBase<DirectChargeRepair>
    {
        /// <summary>
        /// Set only by Fetch and by the insert path from the output parameter, so it stays 0 on a
        /// new object until the insert succeeds.
        /// </summary>
        private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(typeof(DirectChargeRepair), new PropertyInfo<int>("RepairID", "Repair ID"));
        public int RepairID { get { return GetProperty<int>(RepairIDProperty); } }
        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(typeof(DirectChargeRepair), new PropertyInfo<int>("DocumentID", "DocumentID"));
        public int DocumentID { get { return GetProperty<int>(DocumentIDProperty); } set { SetProperty<int>(DocumentIDProperty, value); } }
        private static readonly PropertyInfo<int> RepairStatusIDProperty = RegisterProperty<int>(typeof(DirectChargeRepair), new PropertyInfo<int>("RepairStatusID", "Repair Status ID"));
        public int RepairStatusID { get { return GetProperty<int>(RepairStatusIDProperty); } set { SetProperty<int>(RepairStatusIDProperty, value); } }
        private static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(typeof(DirectChargeRepair), new PropertyInfo<int?>("TechnicianID", "Technician ID"));
        public int? TechnicianID { get { return GetProperty<int?>(TechnicianIDProperty); } set { SetProperty<int?>(TechnicianIDProperty, value); } }
        private static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(typeof(DirectChargeRepair), new PropertyInfo<int>("MaintShopID", "MaintShop ID"));
        public int MaintShopID { get { return GetProperty<int>(MaintShopIDProperty); } set { SetProperty<int>(MaintShopIDProperty, value); } }
        private static readonly PropertyInfo<int?> PriorityIDProperty = RegisterProperty<int?>(typeof(DirectChargeRepair), new PropertyInfo<int?>("PriorityID", "Priority ID"));
        public int? PriorityID { get { return GetProperty<int?>(PriorityIDProperty); } set { SetProperty<int?>(PriorityIDProperty, value); } }
        private static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(typeof(DirectChargeRepair), new PropertyInfo<int>("RepairReasonID", "Repair Reason ID"));
        public int RepairReasonID { get { return GetProperty<int>(RepairReasonIDProperty); } set { SetProperty<int>(RepairReasonIDProperty, value); } }
        private static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(typeof(DirectChargeRepair), new PropertyInfo<int>("RepairGroupComponentActionID", "Repair Group Component Action ID"));
        public int RepairGroupComponentActionID { get { return GetProperty<int>(RepairGroupComponentActionIDProperty); } set { SetProperty<int>(RepairGroupComponentActionIDProperty, value); } }
        private static readonly PropertyInfo<int> RepairScheduleIDProperty = RegisterProperty<int>(typeof(DirectChargeRepair), new PropertyInfo<int>("RepairScheduleID", "Repair Schedule ID"));
        public int RepairScheduleID { get { return GetProperty<int>(RepairScheduleIDProperty); } set { SetProperty<int>(RepairScheduleIDProperty, value); } }
        private static readonly PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(typeof(DirectChargeRepair), new PropertyInfo<bool>("IsBillable", "Is Billable"));
        public bool IsBillable { get { return GetProperty<bool>(IsBillableProperty); } set { SetProperty<bool>(IsBillableProperty, value); } }
        private static readonly PropertyInfo<int?> LaborStandardIDProperty = RegisterProperty<int?>(typeof(DirectChargeRepair), new PropertyInfo<int?>("LaborStandardID", "Labor Standard ID"));
        public int? LaborStandardID { get { return GetProperty<int?>(LaborStandardIDProperty); } set { SetProperty<int?>(LaborStandardIDProperty, value); } }
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(DirectChargeRepair), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// The stored value is kept as read from the database and converted only in this getter, so
        /// ReadProperty on this property returns the unconverted value.
        /// </summary>
        public DateTime CreatedDate { get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); } }
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(DirectChargeRepair), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate { get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); } }
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(DirectChargeRepair), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// Loaded either from the current identity in DataPortal_Create or from the row in Fetch,
        /// and sent to the database only on insert.
        /// </summary>
        public int CreatedUserID { get { return GetProperty<int>(CreatedUserIDProperty); } }
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(DirectChargeRepair), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Loaded from the identity by SetParameters just before each write, then replaced by the
        /// value in the row read back afterwards.
        /// </summary>
        public int ModifiedUserID { get { return GetProperty<int>(ModifiedUserIDProperty); } }
        private static readonly PropertyInfo<int?> WarrantyClaimIDProperty = RegisterProperty<int?>(c => c.WarrantyClaimID);
        public int? WarrantyClaimID { get { return GetProperty<int?>(WarrantyClaimIDProperty); } set { SetProperty<int?>(WarrantyClaimIDProperty, value); } }
        /// <summary>
        /// Holds the checksum of all managed fields as they stood at the end of the last Fetch, and
        /// is not recomputed when properties are edited. CheckConcurrency compares it with a
        /// checksum built the same way from the current row, so any change to the database row
        /// since this object was loaded makes the two differ.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(DirectChargeRepair), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32 { get { return GetProperty<uint>(Crc32Property); } }
        private static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(typeof(DirectChargeRepair), new PropertyInfo<string>("Status", "Status"));
        /// <summary>
        /// Status, Reason, Schedule and GroupComponentAction are display text filled only by Fetch
        /// and are never sent to the database.
        /// </summary>
        public string Status { get { return GetProperty<string>(StatusProperty); } }
        private static readonly PropertyInfo<string> ReasonProperty = RegisterProperty<string>(typeof(DirectChargeRepair), new PropertyInfo<string>("Reason", "Reason"));
        public string Reason { get { return GetProperty<string>(ReasonProperty); } }
        private static readonly PropertyInfo<string> ScheduleProperty = RegisterProperty<string>(typeof(DirectChargeRepair), new PropertyInfo<string>("Schedule", "Schedule"));
        public string Schedule { get { return GetProperty<string>(ScheduleProperty); } }
        private static readonly PropertyInfo<string> BillableProperty = RegisterProperty<string>(typeof(DirectChargeRepair), new PropertyInfo<string>("Billable", "Billable"));
        /// <summary>
        /// Write-only from outside; Fetch fills it from IsBillable, and it still counts toward the
        /// checksum because it is a managed field.
        /// </summary>
        public string Billable { set { SetProperty<string>(BillableProperty, value); } }
        private static readonly PropertyInfo<string> GroupComponentActionProperty = RegisterProperty<string>(typeof(DirectChargeRepair), new PropertyInfo<string>("GroupComponentAction", "GroupComponentAction"));
        public string GroupComponentAction { get { return GetProperty<string>(GroupComponentActionProperty); } }
        private static readonly PropertyInfo<int> OriginalRepairReasonIDProperty = RegisterProperty<int>(typeof(DirectChargeRepair), new PropertyInfo<int>("OriginalRepairReasonID", "Original Repair Reason ID"));
        /// <summary>
        /// Copies of the reason and group-component-action IDs as last fetched; CheckUpdate
        /// compares the current values with these to decide whether the duplicate check must run.
        /// </summary>
        public int OriginalRepairReasonID { get { return GetProperty<int>(OriginalRepairReasonIDProperty); } set { SetProperty<int>(OriginalRepairReasonIDProperty, value); } }
        private static readonly PropertyInfo<int> OriginalRepairGroupComponentActionIDProperty = RegisterProperty<int>(typeof(DirectChargeRepair), new PropertyInfo<int>("OriginalRepairGroupComponentActionID", "Original RepairGroupComponentAction ID"));
        public int OriginalRepairGroupComponentActionID { get { return GetProperty<int>(OriginalRepairGroupComponentActionIDProperty); } set { SetProperty<int>(OriginalRepairGroupComponentActionIDProperty, value); } }
        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(typeof(DirectChargeRepair), new PropertyInfo<int?>("AssetID", "Asset ID"));
        public int? AssetID { get { return GetProperty<int?>(AssetIDProperty); } }

        #region Factory Methods

        /// <summary>
        /// Returns 0 for a new object until an insert loads the generated RepairID.
        /// </summary>
        protected override object GetIdValue() { return RepairID; }

        /// <summary>
        /// Each of the six ID properties must be at least 1, so a freshly created object, whose int
        /// properties start at 0, stays invalid until every one of them is set.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.AddRule(new MinValue<int>(RepairStatusIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(RepairReasonIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(RepairGroupComponentActionIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(RepairScheduleIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(MaintShopIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(DocumentIDProperty, 1));
        }

        /// <summary>
        /// Private so that new instances come only through the data portal or the reader
        /// constructor.
        /// </summary>
        private DirectChargeRepair()
        { }

        /// <summary>
        /// Builds an existing object straight from a positioned reader; MarkOld flags it as not new
        /// and not dirty. CheckConcurrency uses this to compute a checksum for the current row
        /// without touching this instance.
        /// </summary>
        internal DirectChargeRepair(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        private static void AddObjectAuthorizationRules()
        {
        }
        /// <summary>
        /// Every Can*Object method returns true, so the permission checks in the factory methods
        /// and Save never throw as the code stands.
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

        /// <summary>
        /// DataPortal.Create runs DataPortal_Create locally because of its RunLocal attribute, so
        /// no database call is made when the object is created.
        /// </summary>
        public static DirectChargeRepair NewRepair()
        {
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "DirectChargeRepair"));
            }

            return DataPortal.Create<DirectChargeRepair>();
        }

        /// <summary>
        /// Fetches through the int overload of DataPortal_Fetch, which sends only the repair ID to
        /// the procedure.
        /// </summary>
        public static DirectChargeRepair GetRepair(int repairID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "DirectChargeRepair"));
            }

            return DataPortal.Fetch<DirectChargeRepair>(repairID);
        }

        /// <summary>
        /// Wraps both arguments in a Criteria object so the data portal routes the call to the
        /// Criteria overload of DataPortal_Fetch, which also sends the history flag.
        /// </summary>
        public static DirectChargeRepair GetRepair(int repairID, bool isFromRepairHistory)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "DirectChargeRepair"));
            }

            return DataPortal.Fetch<DirectChargeRepair>(new Criteria(repairID, isFromRepairHistory));
        }

        /// <summary>
        /// The edit check runs on every save, including new and deleted objects, after the delete
        /// or add check that applies; base.Save then dispatches to insert, update or delete by the
        /// object's state.
        /// </summary>
        public DirectChargeRepair Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectDeleteNotAllowed, "DirectChargeRepair"));
            }

            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "DirectChargeRepair"));
            }

            if (!CanEditObject())
            {
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectUpdateNotAllowed, "DirectChargeRepair"));
            }

            return base.Save();
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The creating user is taken from the current identity when the object is created, not
            // at insert time. This assumes the identity is a ZENNOTIAIdentity, because the cast
            // throws otherwise.
            LoadProperty<int>(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            base.DataPortal_Create();
        }

        /// <summary>
        /// Throws DataPortalException when the procedure returns no row; when it returns several,
        /// only the first one is loaded.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairDirectChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                            return;
                        }

                        throw new DataPortalException(ExceptionResources.RepairGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairDirectChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", criteria.RepairID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsFromRepairHistory", criteria.IsFromRepairHistory));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                            return;
                        }

                        throw new DataPortalException(ExceptionResources.RepairGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// The order inside this method matters: Billable is derived from IsBillable only after
        /// IsBillable is loaded, the original IDs are copied only after the reason and
        /// group-component-action IDs are set, and the checksum is taken last so it covers every
        /// field loaded before it.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty<int>(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty<int>(RepairStatusIDProperty, rdr.GetInt32("RepairStatusID"));
            LoadProperty<int?>(TechnicianIDProperty, rdr.GetNullableInt32("TechnicianID"));
            LoadProperty<int>(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty<int?>(PriorityIDProperty, rdr.GetNullableInt32("PriorityID"));
            LoadProperty<int>(RepairReasonIDProperty, rdr.GetInt32("RepairReasonID"));
            LoadProperty<int>(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
            LoadProperty<int>(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty<bool>(IsBillableProperty, rdr.GetBoolean("IsBillable"));
            LoadProperty<int?>(LaborStandardIDProperty, rdr.GetNullableInt32("LaborStandardID"));

            // Converts the flag into display text, the billable resource string for true and the
            // non-billable one for false.
            LoadProperty<string>(BillableProperty, IsBillable ? StringResources.Billable : StringResources.NonBillable);
            // Joins three description columns with slashes; for example group "A", component "B"
            // and action "C" give "A/B/C".
            LoadProperty<string>(GroupComponentActionProperty, string.Format("{0}/{1}/{2}", rdr.GetString("GroupDesc"), rdr.GetString("ComponentDesc"), rdr.GetString("ActionDesc")));

            LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty<int?>(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            LoadProperty<string>(StatusProperty, rdr.GetString("Status"));
            LoadProperty<string>(ReasonProperty, rdr.GetString("Reason"));
            LoadProperty<string>(ScheduleProperty, rdr.GetString("Schedule"));

            LoadProperty<int>(OriginalRepairReasonIDProperty, RepairReasonID);
            LoadProperty<int>(OriginalRepairGroupComponentActionIDProperty, RepairGroupComponentActionID);

            // Must stay the last step so that the checksum covers every field loaded above; moving
            // a load after it would leave that field out.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // CheckInsert runs before the insert command, so a matching row found by the lookup
            // stops the insert with DataPortalException before any write.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(DocumentID, RepairReasonID, RepairGroupComponentActionID);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairInsert"))
                {
                    SetParameters(ctx, cmd);

                    // The alert ID is always sent as database null from this class.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertID", System.DBNull.Value));
                    // Uses the creating user captured in DataPortal_Create rather than the current
                    // identity at save time.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty<int>(CreatedUserIDProperty)));
                    // The database supplies the new RepairID and CreatedDate as outputs. Only the
                    // RepairID is loaded, after the row count check passes; the rest comes from the
                    // row read back below.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_RepairID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty<int>(DocumentIDProperty)));
                    
                    // Row-count check on the insert result, using the RepairNew message; only
                    // after it passes is the output RepairID read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.RepairNew, this);

                    LoadProperty<int>(RepairIDProperty, (int)cmd.Parameters["@p_RepairID"].Value);
                    // The saved row is read back so the dates, derived values, originals and
                    // checksum match a fresh copy, and a later update compares against the saved
                    // state.
                    DataPortal_Fetch(ReadProperty<int>(RepairIDProperty));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The order is concurrency check, then duplicate check, then the update command,
                // so a stale object is rejected before the duplicate lookup runs.
                CheckConcurrency(ReadProperty<int>(RepairIDProperty));
                CheckUpdate(DocumentID, RepairReasonID, RepairGroupComponentActionID);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairUpdate"))
                {
                    SetParameters(ctx, cmd);

                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", ReadProperty<int>(RepairIDProperty)));
                    // Sends the stored CreatedDate value read with ReadProperty, not the local
                    // time returned by the property getter.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedDate", ReadProperty<DateTime>(CreatedDateProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.RepairUpdate, this);

                    // Reading the saved row back refreshes the modified date, derived values,
                    // originals and checksum, so a second save from this same object passes the
                    // concurrency check.
                    DataPortal_Fetch(ReadProperty<int>(RepairIDProperty));
                }
                // Runs after the update command and the read-back, still inside the same
                // connection scope and transaction, using the RepairID just refreshed. The insert
                // path does not make this call.
                UpdateAssetAcquireCapitalizedCost();
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by this object's own RepairID, so the same concurrency and foreign key
            // checks apply as for a delete by ID.
            DataPortal_Delete(ReadProperty<int>(RepairIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Uses the checksum of this instance, so the delete is rejected when the row has
                // changed since this object was fetched.
                CheckConcurrency(criteria);

                // Any row elsewhere that refers to this RepairID, as counted by
                // ForeignKeyInfoList, blocks the delete before the delete command runs.
                if (ForeignKeyInfoList.GetForeignKeyCount("RepairID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", criteria));
                    // Sends the current identity's name as context info, as SetParameters does for
                    // insert and update.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.RepairDelete, this);
                }
            }
        }

        /// <summary>
        /// Shared by insert and update for the editable columns; it also loads ModifiedUserID onto
        /// this object as a side effect, before that value is added as a parameter.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The cast to the identity type throws InvalidCastException if the current identity is
            // of any other type, which aborts the save.
            LoadProperty<int>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairStatusID", ReadProperty<int>(RepairStatusIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", ReadProperty<int?>(TechnicianIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", ReadProperty<int>(MaintShopIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityID", ReadProperty<int?>(PriorityIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", ReadProperty<int>(RepairReasonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", ReadProperty<int>(RepairScheduleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", ReadProperty<int>(RepairGroupComponentActionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillable", ReadProperty<bool>(IsBillableProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborStandardID", ReadProperty<int?>(LaborStandardIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty<int>(ModifiedUserIDProperty)));
            // SetParameters adds the @p_ModifiedDate output the procedures set; Insert and Update
            // take the stored ModifiedDate from the row they read back instead.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimID", ReadProperty<int?>(WarrantyClaimIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        #region Check
        /// <summary>
        /// Loads the current row into a separate instance, whose Fetch computes a fresh checksum,
        /// and compares it with this object's stored Crc32. A missing row raises the EntityNotExist
        /// message and a differing checksum raises ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int repairID)
        {
            DirectChargeRepair currentObject = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairDirectChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", repairID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            currentObject = new DirectChargeRepair(rdr);
                        }
                    }
                }
            }

            if (object.Equals(currentObject, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "DirectChargeRepair"), this);
            }

            // True when the two checksums differ.
            if (ReadProperty<uint>(Crc32Property).Equals(currentObject.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "DirectChargeRepair"), this);
            }
        }

        /// <summary>
        /// Calls the same procedure as the fetch but passes document, reason and
        /// group-component-action IDs in place of a repair ID.
        /// </summary>
        private void CheckInsert(int documentID, int repairReasonID, int repairGroupComponentActionID)
        {
            bool entityExist = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairDirectChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", documentID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", repairReasonID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", repairGroupComponentActionID));

                    // ExecuteScalar returns null when the result has no rows, so any returned
                    // value, including DBNull, counts as an existing row.
                    entityExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (entityExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Skips the duplicate lookup only when both the reason and group-component-action IDs
        /// match the originals; for example originals 5 and 12 with current 5 and 12 return early,
        /// while current 5 and 13 run CheckInsert. A change to documentID alone does not trigger
        /// the lookup.
        /// </summary>
        private void CheckUpdate(int documentID, int repairReasonID, int repairGroupComponentActionID)
        {
            if (ReadProperty<int>(OriginalRepairReasonIDProperty).Equals(repairReasonID)
                && ReadProperty<int>(OriginalRepairGroupComponentActionIDProperty).Equals(repairGroupComponentActionID))
            {
                return;
            }

            CheckInsert(documentID, repairReasonID, repairGroupComponentActionID);
        }

        /// <summary>
        /// Reads RepairID inside a BypassPropertyChecks block, which suppresses this object's
        /// property rule and authorization checks while the block is open.
        /// </summary>
        private void UpdateAssetAcquireCapitalizedCost()
        {
            using (BypassPropertyChecks)
            {
                AssetAcquire.AssetAcquireCapitalizedCostUpdate(RepairID, false);
            }
        }

        /// <summary>
        /// Carries the repair ID and history flag through the data portal to the Criteria overload
        /// of DataPortal_Fetch; it must be Serializable so it can cross the portal.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _repairID;
            private readonly bool _isFromRepairHistory;

            public Criteria(int repairID, bool isFromRepairHistory)
            {
                _repairID = repairID;

                _isFromRepairHistory = isFromRepairHistory;
            }

            public int RepairID { get { return _repairID; } }

            public bool IsFromRepairHistory { get { return _isFromRepairHistory; } }

        }
        #endregion

        #endregion
    }
}
