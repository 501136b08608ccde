using System;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Maintenance
{
    ///<summary>
    ///Represents planned indirect labor of a technician within a maintenance shop
    ///</summary>
    [Serializable]
    public class PlannedIndirectLabor : DeadlockRetryBusinessBase<PlannedIndirectLabor>
    {
        #region Business Methods

        //Identify static variable that gets set to 0 everytime this class's constuctor/deserialize runs,
        private static int _forceInit = 0;

        private static readonly PropertyInfo<int> PlannedIndirectLaborIDProperty = RegisterProperty<int>(p => p.PlannedIndirectLaborID);

        /// <summary>
        ///Gets or sets the needs to be added PlannedIndirectLabor id.
        ///</summary>
        public int PlannedIndirectLaborID
        {
            get { return GetProperty(PlannedIndirectLaborIDProperty); }
            private set { LoadProperty(PlannedIndirectLaborIDProperty, value); }
        }

        public static readonly PropertyInfo<int> IndirectRepairIDProperty = RegisterProperty<int>(p => p.IndirectRepairID);

        /// <summary>
        ///Gets or sets the needs to be added IndirectRepair id.
        ///</summary>
        public int IndirectRepairID
        {
            get { return GetProperty(IndirectRepairIDProperty); }
            set { SetProperty(IndirectRepairIDProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> TransactionStartDateProperty = RegisterProperty<DateTime>(p => p.TransactionStartDate);

        /// <summary>
        ///Gets or sets the Transaction Start Date. 
        ///</summary>
        public DateTime TransactionStartDate
        {
            get { return GetProperty(TransactionStartDateProperty); }
            set { SetProperty(TransactionStartDateProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> TransactionEndDateProperty = RegisterProperty<DateTime>(p => p.TransactionEndDate);

        /// <summary>
        ///Gets or sets the Transaction End Date. 
        ///</summary>
        public DateTime TransactionEndDate
        {
            get { return GetProperty(TransactionEndDateProperty); }
            set { SetProperty(TransactionEndDateProperty, value); }
        }

        public static readonly PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(p => p.TechnicianID);

        /// <summary>
        ///Gets or sets the possible new Technician for added Indirect Labor.
        ///</summary>
        public int TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            set { SetProperty(TechnicianIDProperty, value); }
        }

        public static readonly PropertyInfo<int> LaborShiftIDProperty = RegisterProperty<int>(p => p.LaborShiftID);

        /// <summary>
        ///Gets or sets the LaborShiftID. 
        ///</summary>
        public int LaborShiftID
        {
            get { return GetProperty(LaborShiftIDProperty); }
            set { SetProperty(LaborShiftIDProperty, value); }
        }

        public static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(p => p.MaintShopID);

        /// <summary>
        ///Gets or sets the MaintShopID. 
        ///</summary>
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }

        public static readonly PropertyInfo<decimal> HoursProperty = RegisterProperty<decimal>(p => p.Hours);

        /// <summary>
        ///Gets or sets the Hours associated with the new Indirect Labor.
        ///</summary>
        public decimal Hours
        {
            get { return Math.Round(GetProperty(HoursProperty), 5); }
            set { SetProperty(HoursProperty, Math.Round(value, 5)); }
        }

        public static readonly PropertyInfo<bool> IsRecurringProperty = RegisterProperty<bool>(p => p.IsRecurring);

        /// <summary>
        ///Gets or sets a boolean indicating if the added Indirect Labor is recurring.
        ///</summary>
        public bool IsRecurring
        {
            get { return GetProperty(IsRecurringProperty); }
            set { SetProperty(IsRecurringProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(p => p.CreatedDate);

        /// <summary>
        ///Gets or sets the created date time for a new Indirect Labor. 
        ///</summary>
        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(p => p.CreatedUserID);

        /// <summary>
        ///Gets or sets the created user id.
        ///</summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(p => p.ModifiedDate);

        /// <summary>
        ///Gets or sets the date associated with the Indirect Labor.
        ///</summary>
        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            private set { LoadProperty(ModifiedDateProperty, value); }
        }

        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(p => p.ModifiedUserID);

        /// <summary>
        ///Gets or sets the modified user id.
        ///</summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { LoadProperty(ModifiedUserIDProperty, value); }
        }

        public static readonly PropertyInfo<int> OriginalIndirectRepairIDProperty = RegisterProperty<int>(p => p.OriginalIndirectRepairID);
        
        /// <summary>
        ///Gets or sets the Original Indirect Repair of the Indirect Labor.
        ///</summary>
        public int OriginalIndirectRepairID
        {
            get { return GetProperty(OriginalIndirectRepairIDProperty); }
            set { SetProperty(OriginalIndirectRepairIDProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> OriginalTransactionStartDateProperty = RegisterProperty<DateTime>(p => p.OriginalTransactionStartDate);

        /// <summary>
        ///Gets or sets the Original Transaction Start Date of the Indirect Labor. 
        ///</summary>
        public DateTime OriginalTransactionStartDate
        {
            get { return GetProperty(OriginalTransactionStartDateProperty); }
            set { SetProperty(OriginalTransactionStartDateProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> OriginalTransactionEndDateProperty = RegisterProperty<DateTime>(p => p.OriginalTransactionEndDate);

        /// <summary>
        ///Gets or sets the Original Transaction End Date of the Indirect Labor. 
        ///</summary>
        public DateTime OriginalTransactionEndDate
        {
            get { return GetProperty(OriginalTransactionEndDateProperty); }
            set { SetProperty(OriginalTransactionEndDateProperty, value); }
        }

        public static readonly PropertyInfo<int> OriginalTechnicianIDProperty = RegisterProperty<int>(p => p.OriginalTechnicianID);
        
                /// <summary>
        ///Gets or sets the Original Technician of the Indirect Labor.
        ///</summary>
        public int OriginalTechnicianID
        {
            get { return GetProperty(OriginalTechnicianIDProperty); }
            set { SetProperty(OriginalTechnicianIDProperty, value); }
        }

        public static readonly PropertyInfo<string> OccurrnaceTypeProperty = RegisterProperty<string>(p => p.OccurrnaceType);

        /// <summary>
        ///Gets or sets the Occurrence Type to be either Single or Recurrance.
        ///</summary>
        public string OccurrnaceType
        {
            get { return GetProperty(OccurrnaceTypeProperty); }
            set { SetProperty(OccurrnaceTypeProperty, value); }
        }

        /// <summary>
        /// The checksum is excluded from undo, so cancelling edits does not roll it back to an
        /// earlier value and concurrency detection is kept intact.
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(p => p.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
            private set { LoadProperty(Crc32Property, value); }
        }

        protected override void AddBusinessRules()
        {
            // call base class
            base.AddBusinessRules();

            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(IndirectRepairIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(TechnicianIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(MaintShopIDProperty, 1));
            // Hours must stay between 0 and 9999999.9999. The property also rounds to 5 decimals
            // on both get and set, so 1.234567 is stored as 1.23457.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(HoursProperty, 0));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(HoursProperty, 9999999.9999m));
      }

        // used by serializer to call constructor
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }
        private PlannedIndirectLabor()
        {//prevent direct creation
            _forceInit = 0;
        }
        internal PlannedIndirectLabor(SafeDataReader rdr)
        {//used by criteria to create new instance
            // An instance built from a reader is marked as existing, so saving it would update the
            // row instead of inserting a new one.
            MarkOld();
            Fetch(rdr);
        }
        #endregion //Business Methods

        #region Security permission  Methods

        /// <summary>
        /// Determines whether [is add object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [is add object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.MaintEdit);
        }

        /// <summary>
        /// Determines whether [is get object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [is get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.MaintView);
        }

        /// <summary>
        /// Determines whether [is delete object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [is delete object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.MaintDelete);
        }

        /// <summary>
        /// Determines whether [is edit object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [is edit object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.MaintEdit);
        }
     #endregion Security Methods

        #region Factory Methods
        #region NEW
         /// <summary>
        /// Initializes a new instance of the <see cref="PlannedIndirectLabor" /> class.
        /// </summary>
        /// <returns></returns>
        public static PlannedIndirectLabor NewPlannedIndirectLabor()
        {
            // check for add permission
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PlannedIndirectLabor"));

            return DataPortal.Create<PlannedIndirectLabor>();
        }

        /// <summary>
        /// News the child planned indirect labor.
        /// </summary>
        /// <returns></returns>
        public static PlannedIndirectLabor NewChildPlannedIndirectLabor()
        {
            // check for add permission
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PlannedIndirectLabor"));

            return DataPortal.CreateChild<PlannedIndirectLabor>();
        }
       #endregion NEW

        #region GET
        /// <summary>
        /// Gets the PlannedIndirectLabor by id
        /// </summary>
        /// <param name="plannedIndirectLaborID"></param>
        /// <param name="includeObsoleteTechnician"></param>
        public static PlannedIndirectLabor Get(int plannedIndirectLaborID, bool includeObsoleteTechnician = true)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PlannedIndirectLabor"));

            // By default the fetch includes entries whose technician is obsolete. Passing false
            // lets the stored procedure filter them out.
            return DataPortal.Fetch<PlannedIndirectLabor>(new DoubleCriteria<int, bool>(plannedIndirectLaborID, includeObsoleteTechnician));
        }
        #endregion GET

        #region SAVE

        /// <summary>
        /// saving of the PlannedIndirectLabor object
        /// </summary>
        /// <returns></returns>
        public PlannedIndirectLabor Save()
        {
            // The permission checks run in order: delete, then add for new objects, then edit.
            // Edit permission is required for every save, including inserts and deletes.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PlannedIndirectLabor"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PlannedIndirectLabor"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PlannedIndirectLabor"));

            return base.Save();
        }
		#endregion SAVE

        #region DELETE

        /// <summary>
        /// deletion of the PlannedIndirectLabor object using PlannedIndirectLaborID
        /// </summary>
        /// <param name="plannedIndirectLaborID"></param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeletePlannedIndirectLabor(int plannedIndirectLaborID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PlannedIndirectLabor"));

            DataPortal.Delete<PlannedIndirectLabor>(new SingleCriteria<PlannedIndirectLabor, int>(plannedIndirectLaborID));
        }
        #endregion DELETE

        #endregion Factory Methods

        #region Data Access

        /// <summary>
        /// Create New PlannedIndirectLabor
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Rules run right away, so a new object starts out invalid until the repair,
            // technician and shop ids are each set to at least 1.
            CheckObjectRules();
            // The creating user is fixed when the object is made on the client, because the
            // RunLocal attribute keeps this method from going through the data portal.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
        }

        /// <summary>
        /// Create new Child PlannedIndirectLabor
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            CheckObjectRules();
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
        }

        /// <summary>
        ///  Get a PlannedIndirectLabor item
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(DoubleCriteria<int, bool> criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PlannedIndirectLaborGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PlannedIndirectLaborID", criteria.Value1));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianIsObsolete", criteria.Value2));

                    using (var rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // When no row is found the object keeps its default values and no error is
                        // raised.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the values of the data object to object. 
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        private void Fetch(SafeDataReader rdr)
        {
            using (BypassPropertyChecks)
            {
                IndirectRepairID = rdr.GetInt32("IndirectRepairID");
                PlannedIndirectLaborID = rdr.GetInt32("PlannedIndirectLaborID");
                // Dates are stored in UTC and shown in local time. SetParameters and CheckInsert
                // convert them back with ToUtc, so the two conversions must stay paired.
                TransactionStartDate = Function.ToLocalTime(rdr.GetDateTime("TransactionStartDate"));
                TransactionEndDate = Function.ToLocalTime(rdr.GetDateTime("TransactionEndDate"));
                TechnicianID = rdr.GetInt32("TechnicianID");
                LaborShiftID = rdr.GetInt32("LaborShiftID");
                MaintShopID = rdr.GetInt32("MaintShopID");
                Hours = rdr.GetDecimal("Hours");
                CreatedDate = rdr.GetDateTime("CreatedDate");
                CreatedUserID = rdr.GetInt32("CreatedUserID");
                ModifiedDate = rdr.GetDateTime("ModifiedDate");
                ModifiedUserID = rdr.GetInt32("ModifiedUserID");
                IsRecurring = rdr.GetBoolean("IsRecurring");
                // The occurrence text is derived from IsRecurring and is not read from or written
                // to the database.
                OccurrnaceType = IsRecurring ? "Recurring" : "Single";

                // The Original values hold the duplicate key as it was read, so CheckUpdate can
                // tell whether the technician, repair or dates changed and only then run the
                // duplicate lookup.
                OriginalIndirectRepairID = rdr.GetInt32("IndirectRepairID");
                OriginalTransactionStartDate = Function.ToLocalTime(rdr.GetDateTime("TransactionStartDate"));
                OriginalTransactionEndDate = Function.ToLocalTime(rdr.GetDateTime("TransactionEndDate"));
                OriginalTechnicianID = rdr.GetInt32("TechnicianID");

                // The checksum is taken last, after every property including the Original copies
                // is loaded, so that a later CheckConcurrency comparison sees the full state of
                // the row.
                Crc32 = Function.GetChecksum(FieldManager);
            }
        }

        /// <summary>
        /// Sets the plannedindirectlabor parameters before DBMS Call.
        /// </summary>
        /// <param name="ctx">The context.</param>
        /// <param name="cmd">The command.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The modifying user is always the current identity, set on every insert and update.
            // The cast fails if the identity is not a ZENNOTIAIdentity.
            ModifiedUserID = ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId;

            cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectRepairID", IndirectRepairID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionStartDate", TransactionStartDate.ToUtc()));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionEndDate", TransactionEndDate.ToUtc()));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", TechnicianID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftID", LaborShiftID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", MaintShopID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Hours", Hours));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRecurring", IsRecurring));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ModifiedUserID));
            // The database sets the modified date and returns it here, and it is read back after
            // both insert and update.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
        }

        /// <summary>
        /// Inserts a new instance of PlannedIndirectLabor after collecting its data.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (BypassPropertyChecks)
                {
                    // The duplicate lookup runs on its own connection before the insert. The
                    // TransactionScope from the attribute covers both, so a failure here rolls
                    // back with the insert.
                    CheckInsert(this.IndirectRepairID, this.TechnicianID, this.TransactionStartDate, this.TransactionEndDate);
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PlannedIndirectLaborInsert"))
                    {
                        this.SetParameters(ctx, cmd);

                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_PlannedIndirectLaborID", System.Data.DbType.Int32));
                        // Only inserts send the creating user, which DataPortal_Create or
                        // Child_Create captured when the object was made.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", CreatedUserID));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.PlannedIndirectLaborNew, this);

                        // The output parameters are read only after CheckRowsAffected has passed,
                        // so a failed insert never leaves a partial identity or dates on the
                        // object.
                        PlannedIndirectLaborID = (int)cmd.Parameters["@p_PlannedIndirectLaborID"].Value;
                        CreatedDate = (DateTime)cmd.Parameters["@p_CreatedDate"].Value;
                        ModifiedDate = (DateTime)cmd.Parameters["@p_ModifiedDate"].Value;

                        OccurrnaceType = IsRecurring ? "Recurring" : "Single";
                        OriginalIndirectRepairID = IndirectRepairID;
                        OriginalTransactionStartDate = TransactionStartDate;
                        OriginalTransactionEndDate = TransactionEndDate;
                        OriginalTechnicianID = TechnicianID;
                        // Save original CRC32
                        Crc32 = Function.GetChecksum(FieldManager);
                    }
                }
            }
        }

        /// <summary>
        ///  Update a PlannedIndirectLabor item
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("Planned Indirect Labor DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (BypassPropertyChecks)
                {
                    // Concurrency is checked before the duplicate lookup, so an entry that was
                    // changed or removed elsewhere fails with that reason rather than a duplicate
                    // message.
                    this.CheckConcurrency(this.PlannedIndirectLaborID);
                    this.CheckUpdate(this.IndirectRepairID, this.TechnicianID, this.TransactionStartDate, this.TransactionEndDate);

                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PlannedIndirectLaborUpdate"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PlannedIndirectLaborID", this.PlannedIndirectLaborID));
                        this.SetParameters(ctx, cmd);
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.PlannedIndirectLaborUpdate, this);
                        ModifiedDate = (DateTime)cmd.Parameters["@p_ModifiedDate"].Value;
                        OccurrnaceType = IsRecurring ? "Recurring" : "Single";
                        OriginalIndirectRepairID = IndirectRepairID;
                        OriginalTransactionStartDate = TransactionStartDate;
                        OriginalTransactionEndDate = TransactionEndDate;
                        OriginalTechnicianID = TechnicianID;
                        // Save original CRC32
                        Crc32 = Function.GetChecksum(FieldManager);
                    }
                }
            }
        }

        /// <summary>
        /// Delete a PlannedIndirectLabor.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("Planned IndirectLabor DataPortal_DeleteSelf");

            // ReadProperty reads the id without authorization checks, because the deletion itself
            // is controlled by Save.
            DataPortal_Delete(ReadProperty<int>(PlannedIndirectLaborIDProperty));
        }

        /// <summary>
        /// Deletes the specified specified criteria.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The row is compared with the checksum of this instance before it is deleted, so
                // an entry edited elsewhere since loading is not silently removed.
                CheckConcurrency(criteria);

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PlannedIndirectLaborDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PlannedIndirectLaborID", criteria));

                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.PlannedIndirectLaborDelete, this);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the value exist the in data portal when inserting a new planned indirect labor.
        /// </summary>
        /// <param name="indirectRepairID"></param>
        /// <param name="technicianID"></param>
        /// <param name="transactionStartDate"></param>
        /// <param name="transactionEndDate"></param>
        private void CheckInsert(int indirectRepairID, int technicianID, DateTime transactionStartDate, DateTime transactionEndDate)
        {
            bool isExists = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PlannedIndirectLaborIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectRepairID", indirectRepairID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", technicianID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionStartDate", transactionStartDate.ToUtc()));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionEndDate", transactionEndDate.ToUtc()));

                    // Any non-null scalar counts as a match, so the procedure only needs to return
                    // something when a matching row exists.
                    isExists = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (isExists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Checks if the value exist the in data portal when updating a planned indirect labor.
        /// </summary>
        /// <param name="indirectRepairID"></param>
        /// <param name="technicianID"></param>
        /// <param name="transactionStartDate"></param>
        /// <param name="transactionEndDate"></param>
        private void CheckUpdate(int indirectRepairID, int technicianID, DateTime transactionStartDate, DateTime transactionEndDate)
        {
            // Check if changes were made in the identifiers that CheckInsert is based off of, technicianID, indirectRepairID, transactionStartDate, transactionEndDate.
            var repairIDChange = Function.GetChangeState(this.ReadProperty(OriginalIndirectRepairIDProperty), indirectRepairID, this.ReadProperty(OriginalTechnicianIDProperty), technicianID);
            // Start and end dates are compared separately, so a change to either date alone is
            // enough to trigger the duplicate lookup.
            var startDateChange = Function.GetChangeState(this.ReadProperty(OriginalTransactionStartDateProperty), transactionStartDate);
            var endDateChange = Function.GetChangeState(this.ReadProperty(OriginalTransactionEndDateProperty), transactionEndDate);

            // no need to check for identifiers of PlannedIndirectLabor that weren't changed
            if (repairIDChange.Equals(ChangeState.NoChange) && startDateChange.Equals(ChangeState.NoChange) && endDateChange.Equals(ChangeState.NoChange))
                return;

            // A changed key is checked the same way as a new entry, so moving an entry onto the
            // technician, repair and dates of another entry is refused.
            this.CheckInsert(indirectRepairID, technicianID, transactionStartDate, this.TransactionEndDate);
        }

        /// <summary>
        /// Inserts the child.
        /// </summary>
        private void Child_Insert()
        {
            // A child insert uses the same duplicate check and stored procedure as a root insert.
            DataPortal_Insert();
        }

        /// <summary>
        /// Checks the concurrency of the object.
        /// </summary>
        /// <param name="plannedIndirectLaborID">The planned indirect labor id.</param>
        private void CheckConcurrency(int plannedIndirectLaborID)
        {
            PlannedIndirectLabor dbOptions = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PlannedIndirectLaborGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PlannedIndirectLaborID", plannedIndirectLaborID));

                    // in the situation where this already exist this would have to be an edit and we wouldn't want to exclude it.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianIsObsolete", true));

                    using (var rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            // This instance is built through the reader constructor, so it runs
                            // the same Fetch and computes its checksum from the same fields in the
                            // same order as the object being saved. Any property added to Fetch
                            // changes both sides alike.
                            dbOptions = new PlannedIndirectLabor(rdr);
                        }
                    }
                }
            }

            // No row came back, so the entry was deleted by someone else after it was loaded, and
            // the save or delete stops here instead of affecting nothing.
            if (object.Equals(dbOptions, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, StringResources.PlannedIndirectLabor), this);
            
            // Concurrency check: the checksum taken when this object was fetched or last saved
            // must equal a checksum computed from a fresh read of the same row, otherwise another
            // user changed the row in between and the save is refused.
            if (this.ReadProperty(Crc32Property).Equals(dbOptions.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, StringResources.PlannedIndirectLabor), this);
        }

        #endregion Data access methods
    }
}
