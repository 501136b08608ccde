using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// A read-write, updatable child object representing a pending repair asset to perform.
    /// </summary>
    [Serializable]
    public class PendingRepairAsset : DeadlockRetryBusinessBase<PendingRepairAsset>
    {
        private static int _forceInit = 0;


        /// <summary>
        /// Gets or sets the pending repair ID. (Primary Key of parent object)
        /// </summary>
        /// <value>The pending repair ID.</value>
        public static readonly PropertyInfo<Int32> PendingRepairIDProperty = RegisterProperty<Int32>(c => c.PendingRepairID);
        public Int32 PendingRepairID
        {
            get { return GetProperty(PendingRepairIDProperty); }
            set { SetProperty(PendingRepairIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the repair ID.
        /// </summary>
        /// <value>The repair ID.</value>
        public static readonly PropertyInfo<Int32?> RepairIDProperty = RegisterProperty<Int32?>(c => c.RepairID);
        public Int32? RepairID
        {
            get { return GetProperty(RepairIDProperty); }
            set { SetProperty(RepairIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets asset ID.
        /// </summary>
        /// <value>This field is  required.
        /// The asset ID.</value>
        public static readonly PropertyInfo<Int32> AssetIDProperty = RegisterProperty<Int32>(c => c.AssetID);
        public Int32 AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the person ID.
        /// </summary>
        /// <value>The person ID.</value>
        public static readonly PropertyInfo<Int32?> PersonIDProperty = RegisterProperty<Int32?>(c => c.PersonID);
        public Int32? PersonID
        {
            get { return GetProperty(PersonIDProperty); }
            set { SetProperty(PersonIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the estimated start time.
        /// </summary>
        /// <value>The estimated start time.</value>
        public static readonly PropertyInfo<DateTime?> EstimatedStartDateProperty = RegisterProperty<DateTime?>(c => c.EstimatedStartDate);
        public DateTime? EstimatedStartDate
        {
            // The stored value is UTC. The getter converts to local time and the setter converts
            // back, so callers always work in local time. A null stays null either way.
            get { return GetProperty(EstimatedStartDateProperty).ToLocalTime(); }
            // Values are normalised to UTC before storage, so the database parameter and the
            // checksum both see UTC.
            set { SetProperty(EstimatedStartDateProperty, value.ToUtc()); }
        }

        /// <summary>
        /// Gets or sets whether the repair is completed.
        /// </summary>
        /// <value>If the field is TRUE, the repair has been completed.</value>
        public static readonly PropertyInfo<Boolean> IsCompletedProperty = RegisterProperty<Boolean>(c => c.IsCompleted);
        public Boolean IsCompleted
        {
            get { return GetProperty(IsCompletedProperty); }
            set { SetProperty(IsCompletedProperty, value); }
        }

        /// <summary>
        /// Checksum of the instance properties.
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Gets or sets the converted to pending quantity.
        /// </summary>
        /// <value>The converted to pending quantity.</value>
        public static readonly PropertyInfo<Int32> ConvertedToPendingCountProperty = RegisterProperty<Int32>(c => c.ConvertedToPendingCount);
        public int ConvertedToPendingCount
        {
            get { return GetProperty(ConvertedToPendingCountProperty); }
            set { SetProperty(ConvertedToPendingCountProperty, value); }
        }

        /// <summary>
        /// Gets or sets the employee who is responsible for the repair.
        /// </summary>
        /// <value>The employee who is responsible for the repair.</value>
        public static readonly PropertyInfo<Int32?> TechnicianIDProperty = RegisterProperty<Int32?>(c => c.TechnicianID);
        public Int32? TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            set { SetProperty(TechnicianIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the estimated repair hours.
        /// </summary>
        /// <value>The estimated repair hours.</value>
        public static readonly PropertyInfo<decimal?> EstimatedHoursProperty = RegisterProperty<decimal?>(c => c.EstimatedHours);
        public decimal? EstimatedHours
        {
            get { return GetProperty(EstimatedHoursProperty); }
            set { SetProperty(EstimatedHoursProperty, value); }
        }

        /// <summary>
        /// Gets or sets the shift ID.
        /// </summary>
        /// <value>The shift ID.</value>
        public static readonly PropertyInfo<Int32?> ShiftIDProperty = RegisterProperty<Int32?>(c => c.ShiftID);
        public Int32? ShiftID
        {
            get { return GetProperty(ShiftIDProperty); }
            set { SetProperty(ShiftIDProperty, value); }
        }

        #region concurrency

        /// <summary>
        /// Gets or sets the created date.
        /// </summary>
        /// <value>The created date.</value>
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the modified date.
        /// </summary>
        /// <value>The modified date.</value>
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            private set { LoadProperty(ModifiedDateProperty, value); }
        }

        #endregion

        #region Entity Genarator Block
        /// <summary>
        /// Called when CSLA.NET is deserializing the object.
        /// </summary>
        /// <param name="context">Streaming context.</param>
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Resets the static field after deserialization. This field is shared by all
            // instances.
            _forceInit = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PendingRepairAsset"/> class.
        /// </summary>
        /// <remarks>
        /// Do not use to create a Csla object directly. Use factory methods instead.
        /// </remarks>
        private PendingRepairAsset()
        {
            /* require use of factory methods */
            _forceInit = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PendingRepairAsset"/> class.
        /// </summary>
        /// <param name="rdr">The <see cref="NullableDataReader"/> instance from which to retrieve the field values.</param>
        internal PendingRepairAsset(NullableDataReader rdr)
        {
            // Built from an existing row, so it is marked old before loading. CheckConcurrency
            // uses this constructor to read the current database state.
            this.MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Override of the GetIdValue function. 
        /// Returns the key value for the instance.
        /// </summary>
        protected override object GetIdValue()
        {
            // The identity combines both keys, so two assets on the same pending repair are
            // distinct. For example, PendingRepairID 12 and AssetID 34 give "12:34".
            return string.Format("{0}:{1}",
                      ReadProperty(PendingRepairIDProperty),
                      ReadProperty(AssetIDProperty));
        }

        /// <summary>
        /// Overridden. Adds authorization rules for the object's properties.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        #region Factory Methods
        /// <summary>
        /// Returns a value indicating whether the current user has permission to add an object of this type to a collection 
        /// or persist it to the database.
        /// </summary>
        /// <returns><c>True</c> if the user can add the type or persist it to the database, otherwise returns <c>false</c>.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a value indicating whether the current user has permission to fetch an object of this type or to browse it in a <c>ReadOnlyCollection</c>.
        /// </summary>
        /// <returns><c>True</c> if the user can fetch the type or browse it in a read-only collection, otherwise returns <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a value indicating whether the current user has permission to delete the object or remove it from a collection.
        /// </summary>
        /// <returns><c>True</c> if the user can delete the type or remove it from a collection, otherwise returns <c>false</c>.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a value indicating whether the current user has permission to edit the object.
        /// </summary>
        /// <returns><c>True</c> if the user can edit the object, otherwise returns <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="PendingRepairAsset"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="PendingRepairAsset"/>.</returns>
        public static PendingRepairAsset NewPendingRepairAsset()
        {
            // Permission is checked before the data portal call, so a refused caller never reaches
            // the database.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PendingRepairAsset"));
            return DataPortal.Create<PendingRepairAsset>();
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="PendingRepairAsset"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="PendingRepairAsset"/>.</returns>
        public static PendingRepairAsset NewChildPendingRepairAsset()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PendingRepairAsset"));
            return DataPortal.CreateChild<PendingRepairAsset>();
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="PendingRepairAsset" /> object, based on given parameters.
        /// </summary>
        /// <param name="rdr">The reader.</param>
        /// <returns>A <see cref="PendingRepairAsset"/> object of the loaded data.</returns>
        internal static PendingRepairAsset NewPendingRepairAsset(NullableDataReader rdr)
        {
            // Creates through the data portal from a reader that is already positioned. The caller
            // must have called Read on it first.
            return DataPortal.Create<PendingRepairAsset>(rdr);
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="PendingRepairAsset" /> object, based on given parameters.
        /// </summary>
        /// <param name="rdr">The reader.</param>
        /// <returns>A <see cref="PendingRepairAsset"/> object of the loaded data.</returns>
        internal static PendingRepairAsset NewChildPendingRepairAsset(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<PendingRepairAsset>(rdr);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="PendingRepairAsset"/> object, based on given parameters.
        /// </summary>
        /// <param name="pendingRepairID">The PendingRepairID parameter of the PendingRepairAsset to fetch.</param>
        /// <param name="assetID">The AssetID parameter of the PendingRepairAsset to fetch.</param>
        /// <returns>A reference to the fetched <see cref="PendingRepairAsset"/>.</returns>
        public static PendingRepairAsset Get(int pendingRepairID, int assetID)
        {
            return DataPortal.Fetch<PendingRepairAsset>(new Criteria(pendingRepairID, assetID));
        }

        /// <summary>
        /// Factory method. Loads a <see cref="PendingRepairAsset"/> object, based on given parameters.
        /// </summary>
        /// <param name="pendingRepairID">The PendingRepairID parameter of the PendingRepairAsset to fetch.</param>
        /// <param name="repairID">The RepairID parameter of the PendingRepairAsset to fetch.</param>
        /// <param name="assetID">The AssetID parameter of the PendingRepairAsset to fetch.</param>
        /// <returns>A reference to the fetched <see cref="PendingRepairAsset"/>.</returns>
        public static PendingRepairAsset Get(
            int? pendingRepairID, int? repairID, int assetID)
        {
            return DataPortal.Fetch<PendingRepairAsset>(new CriteriaSecond(pendingRepairID, repairID, assetID));
        }

        /// <summary>
        /// Factory method. Saves a specified <see cref="PendingRepairAsset"/> object.
        /// </summary>
        public PendingRepairAsset Save()
        {
            // Permission checks run in order: delete for deleted objects, add for new ones, then
            // edit for every save. A new object therefore needs both add and edit rights.
            if (IsDeleted && !PendingRepairAsset.CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PendingRepairAsset"));
            if (IsNew && !PendingRepairAsset.CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PendingRepairAsset"));
            if (!PendingRepairAsset.CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PendingRepairAsset"));
            return base.Save();
        }
        #endregion
        #endregion

        #region CSLA Entity Boilerplate

        /// <summary>
        /// Factory method.  Creates a new PendingRepairAsset object.
        /// </summary>
        private void DataPortal_Create(NullableDataReader rdr)
        {
            // The object is created through the data portal but filled from a row that already
            // exists, so it is marked old and a Save updates instead of inserting.
            Child_Create();
            this.MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Factory method.  Creates a new child PendingRepairAsset object.
        /// </summary>
        protected void Child_Create(NullableDataReader rdr)
        {
            base.Child_Create();
            // MarkAsChild comes before Fetch. Fetch marks the object old, so it ends up as an
            // existing child that its parent saves.
            MarkAsChild();
            Fetch(rdr);
        }

        /// <summary>
        /// Factory method.  Loads a PendingRepairAsset object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            Logger.Info("PendingRepairAsset DataPortal_Fetch");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairAssetGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", criteria.PendingRepairID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));

                using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // With no matching row the object keeps its default values, and no exception
                    // is raised.
                    if (rdr.Read())
                        Fetch(rdr);
                }
            }
        }

        /// <summary>
        /// Factory method.  Loads a PendingRepairAsset object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Criteria.</param>
        private void DataPortal_Fetch(CriteriaSecond criteria)
        {
            Logger.Info("PendingRepairAsset DataPortal_Fetch");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairAssetGet"))
            {
                // A null PendingRepairID or RepairID is passed through to the procedure as it is.
                cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", criteria.PendingRepairID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", criteria.RepairID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));

                using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (rdr.Read())
                        Fetch(rdr);
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="PendingRepairAsset" /> object from the given <see cref="NullableDataReader" />.
        /// </summary>
        /// <param name="rdr">The <see cref="NullableDataReader" /> to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            Logger.Info("PendingRepairAsset Fetch");

            LoadProperty(PendingRepairIDProperty, rdr.GetInt32("PendingRepairID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            // Loaded straight into the backing field without conversion, so the database value is
            // taken as UTC and the getter turns it into local time.
            LoadProperty(EstimatedStartDateProperty, rdr.GetNullableDateTime("EstimatedStartDate"));
            LoadProperty(IsCompletedProperty, rdr.GetBoolean("IsCompleted"));
            LoadProperty(RepairIDProperty, rdr.GetNullableInt32("RepairID"));
            LoadProperty(PersonIDProperty, rdr.GetNullableInt32("PersonID"));
            LoadProperty(ConvertedToPendingCountProperty, rdr.GetInt32("ConvertedToPendingCount"));
            // The remaining values go through the public setters. BypassPropertyChecks lets them
            // be set during a load without authorization or rule checks.
            using (BypassPropertyChecks)
            {
                TechnicianID = rdr.GetNullableInt32("TechnicianID");
                EstimatedHours = rdr.GetNullableDecimal("EstimatedHours");
                ShiftID = rdr.GetNullableInt32("ShiftID");
                // CreatedDate is stored as local time, unlike EstimatedStartDate, which is kept as
                // UTC internally.
                CreatedDate = rdr.GetDateTime("CreatedDate").ToLocalTime();
                // Loaded as a save leaves it, so the checksum after a save matches a fresh read.
                ModifiedDate = rdr.GetDateTime("ModifiedDate").ToLocalTime();
            }
            // The checksum is taken after every field is loaded, as it is after a save.
            // CheckConcurrency compares this stored value with one rebuilt by this same Fetch.
            LoadProperty(Crc32Property, this.FieldManager.GetChecksum());
            // A freshly read row is neither new nor dirty, so a later Save runs an update unless
            // the object is changed or deleted.
            this.MarkOld();
        }

        /// <summary>
        /// Inserts a new <see cref="PendingRepairAsset"/> object in the database.
        /// </summary>
        protected override void DataPortal_Insert()
        {
            // The duplicate check opens its own connection before the insert connection, so it is
            // a separate round trip. It is not atomic with the insert that follows.
            CheckInsert(ReadProperty(PendingRepairIDProperty), ReadProperty(AssetIDProperty));
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairAssetInsert"))
            {
                // Only insert returns the created date. Update leaves CreatedDate as it was
                // fetched.
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                SetParameters(ctx, cmd);

                using (BypassPropertyChecks)
                {
                    // CheckRowsAffected(true, …) raises the PendingRepairAssetNew message when the
                    // insert does not affect a row.
                    cmd.ExecuteNonQuery(EnableDeadlockRetry).CheckRowsAffected(true, ExceptionResources.PendingRepairAssetNew, this);
                    // Output dates come back from the database and are converted to local time
                    // before they are stored, matching the local values Fetch loads.
                    CreatedDate = ((DateTime)cmd.Parameters["@p_CreatedDate"].Value).ToLocalTime();
                    // ModifiedDate is available on insert only because SetParameters added its
                    // output parameter above.
                    ModifiedDate = ((DateTime)cmd.Parameters["@p_ModifiedDate"].Value).ToLocalTime();
                }
                // The checksum is recomputed after a successful save so a later delete compares
                // against the values just written, not against the values first fetched.
                LoadProperty(Crc32Property, this.FieldManager.GetChecksum());
            }
            this.MarkOld();
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="PendingRepairAsset"/> object.
        /// </summary>
        protected override void DataPortal_Update()
        {
            Logger.Info("PendingRepairAsset DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairAssetUpdate"))
            {
                SetParameters(ctx, cmd);
                // ConvertedToPendingCount is sent only on update. The insert procedure never
                // receives it.
                cmd.Parameters.Add(ctx.CreateParameter("@p_ConvertedToPendingCount", ReadProperty(ConvertedToPendingCountProperty)));

                using (BypassPropertyChecks)
                {
                    // Unlike insert and delete, the affected row count is not checked here, so an
                    // update that matches no row still returns normally.
                    cmd.ExecuteNonQuery(EnableDeadlockRetry);
                    ModifiedDate = ((DateTime)cmd.Parameters["@p_ModifiedDate"].Value).ToLocalTime();
                }
                LoadProperty(Crc32Property, this.FieldManager.GetChecksum());
            }
            this.MarkOld();
        }

        /// <summary>
        /// Inserts a new child <see cref="PendingRepairAsset"/> object in the database for the given parent.
        /// </summary>
        private void Child_Insert(PendingRepair parent)
        {
            Logger.Info("PendingRepairAsset Child_Insert");

            // A child always takes the key of the parent being saved, whatever value was set on it
            // before.
            LoadProperty(PendingRepairIDProperty, parent.PendingRepairID);

            // The parent key must be copied in first. The duplicate check and SetParameters both
            // read PendingRepairID from this instance, and a new child still holds its default
            // value until this point.
            CheckInsert(ReadProperty(PendingRepairIDProperty), ReadProperty(AssetIDProperty));
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairAssetInsert"))
            {
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                SetParameters(ctx, cmd);

                using (BypassPropertyChecks)
                {
                    // The child insert always passes true to ExecuteNonQuery, while the root
                    // insert passes the EnableDeadlockRetry setting.
                    cmd.ExecuteNonQuery(true).CheckRowsAffected(true, ExceptionResources.PendingRepairAssetNew, this);
                    CreatedDate = ((DateTime)cmd.Parameters["@p_CreatedDate"].Value).ToLocalTime();
                    ModifiedDate = ((DateTime)cmd.Parameters["@p_ModifiedDate"].Value).ToLocalTime();
                }
                LoadProperty(Crc32Property, this.FieldManager.GetChecksum());
            }
            this.MarkOld();
        }

        /// <summary>
        /// Set the parameters.
        /// </summary>
        /// <param name="ctx">The connection object.</param>
        /// <param name="cmd">The command object.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", ReadProperty(PendingRepairIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsCompleted", ReadProperty(IsCompletedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EstimatedStartDate", ReadProperty(EstimatedStartDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", ReadProperty(RepairIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", ReadProperty(PersonIDProperty)));
            // Every caller of SetParameters gets the @p_ModifiedDate output parameter added here.
            // Insert and update both read it back after execution and cast it to DateTime, so the
            // procedures must always fill it; a DBNull value would make that cast throw.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));

            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", TechnicianID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_EstimatedHours", EstimatedHours));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ShiftID", ShiftID));
            }
        }

        /// <summary>
        /// Self deletes the <see cref="PendingRepairAsset"/> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("PendingRepairAsset DataPortal_DeleteSelf");

            // Deletion is keyed only on the pending repair and asset pair read from this instance.
            // RepairID plays no part.
            DataPortal_Delete(new Criteria(ReadProperty(PendingRepairIDProperty), ReadProperty(AssetIDProperty)));
        }
        /// <summary>
        /// Self deletes the <see cref="PendingRepairAsset"/> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
            Logger.Info("PendingRepairAsset DataPortal_DeleteSelf");

            // Child removal goes through the same checked delete as a root delete, including the
            // concurrency test.
            DataPortal_Delete(new Criteria(ReadProperty(PendingRepairIDProperty), ReadProperty(AssetIDProperty)));
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="PendingRepairAsset"/> object, based on given parameters.
        /// </summary>
        /// <param name="criteria">The FKC_PendingRepairAsset_PendingRepair criteria.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before the delete command is built. A missing or
                // changed row throws here, so no delete is attempted.
                CheckConcurrency(criteria.AssetID, criteria.PendingRepairID);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairAssetDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", criteria.PendingRepairID));

                    using (BypassPropertyChecks)
                    {
                        // Raises the PendingRepairAssetDelete message when no row is removed, for
                        // example when the row vanished between the check and the delete.
                        cmd.ExecuteNonQuery(EnableDeadlockRetry).CheckRowsAffected(true, ExceptionResources.PendingRepairAssetDelete, this);
                    }
                }
            }
        }

        /// <summary>
        /// Check concurrency exception for insert method.
        /// </summary>
        /// <param name="pendingRepairID">The Pending Repair ID</param>
        /// <param name="assetID">Asset ID</param>
        private void CheckInsert(int pendingRepairID, int assetID)
        {
            bool success = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairAssetGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", pendingRepairID));

                // Any non-null first column from the Get procedure means a row for this pending
                // repair and asset already exists. A DBNull value also counts as existing here,
                // because only a C# null is treated as absent.
                success = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
            }

            if (success)
            {
                // Raised before the insert procedure runs, so a duplicate key surfaces as this
                // message and not as a database key violation.
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Checks if the <see cref="PendingRepairAsset"/> object is cuncurrent to data in database.
        /// </summary>
        /// <param name="assetID">Asset ID</param>
        /// <param name="pendingRepairID">The Pending Repair ID</param>
        private void CheckConcurrency(int assetID, int pendingRepairID)
        {
            // Builds a throwaway instance from the current database row through the reader
            // constructor, so its Crc32 is computed the same way as this instance's.
            PendingRepairAsset tmp = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairAssetGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", pendingRepairID));
                using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (rdr.Read())
                        tmp = new PendingRepairAsset(rdr);
                }
            }
            // No row for the key means another user already removed it. The delete stops here
            // rather than letting the delete procedure report zero rows.
            if (object.Equals(tmp, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "PendingRepairAsset"), this);
            }
            // A differing checksum means the stored row no longer matches what this instance
            // loaded or last saved, and the delete is refused. Both sides come from this class's
            // own Fetch, so the comparison only holds while Fetch loads fields in the same order
            // each time.
            if (!this.ReadProperty(Crc32Property).Equals(tmp.Crc32))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "PendingRepairAsset"), this);
            }
        }
        #endregion

        #region Command Methods

        /// <summary>
        /// Determines if asset work order is active.
        /// </summary>
        /// <param name="assetID">Asset ID</param>
        /// <returns>The status int</returns>
        public static int IsAssetWorkOrderActive(int assetID)
        {
            var cmd = DataPortal.Execute(new IsAssetWorkOrderActiveCommand(assetID));
            // Returns the DocumentID of the first row, or 0 when the procedure returns no row, so
            // 0 means no active work order was found.
            return cmd.DocumentID;
        }

        [Serializable]
        private class IsAssetWorkOrderActiveCommand : CommandBase<IsAssetWorkOrderActiveCommand>
        {
            private int _DocumentID;
            private readonly int _AssetID;

            public int DocumentID
            {
                get { return this._DocumentID; }
            }

            public IsAssetWorkOrderActiveCommand(int assetID)
            {
                this._AssetID = assetID;
                this._DocumentID = 0;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AssetWorkOrderIsActive"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", this._AssetID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            // Only the first row is read. Any further rows are ignored.
                            this._DocumentID = rdr.GetInt32("DocumentID");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines if repair group component actionID is exists for given asset ID.
        /// </summary>
        /// <param name="assetID">Asset ID</param>
        /// <returns>True if exists, false is not exists.</returns>
        public static bool IsRepairGroupComponentActionIDExists(int assetID)
        {
            var cmd = DataPortal.Execute(new IsRepairGroupComponentActionIDExistsCommand(assetID));
            return cmd.Exists;
        }

        [Serializable]
        private class IsRepairGroupComponentActionIDExistsCommand : CommandBase<IsRepairGroupComponentActionIDExistsCommand>
        {
            private bool _Exists;
            private readonly int _AssetID;

            public bool Exists
            {
                get { return this._Exists; }
            }

            public IsRepairGroupComponentActionIDExistsCommand(int assetID)
            {
                this._AssetID = assetID;
                this._Exists = false;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AssetRepairGroupComponentAcionIDIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", this._AssetID));

                    // Only whether the first column of the first row is non-null is tested. Its
                    // value is ignored, and an empty result counts as false.
                    this._Exists = object.Equals(null, cmd.ExecuteScalar()).Equals(false);
                }
            }
        }

        /// <summary>
        /// Determines if group component action ID datetime is exists for given asset ID.
        /// </summary>
        /// <param name="assetID">Asset ID</param>
        /// <returns>True if exists, false is not exists.</returns>
        public static bool IsGroupComponentActionIDDateExists(int assetID)
        {
            var cmd = DataPortal.Execute(new IsGroupComponentActionIDDateExistsCommand(assetID));
            return cmd.Exists;
        }

        [Serializable]
        private class IsGroupComponentActionIDDateExistsCommand : CommandBase<IsGroupComponentActionIDDateExistsCommand>
        {
            private bool _Exists;
            private readonly int _AssetID;

            public bool Exists
            {
                get { return this._Exists; }
            }

            public IsGroupComponentActionIDDateExistsCommand(int assetID)
            {
                this._AssetID = assetID;
                this._Exists = false;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.GroupComponentActionIDDateIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", this._AssetID));

                    this._Exists = object.Equals(null, cmd.ExecuteScalar()).Equals(false);
                }
            }
        }

        /// <summary>
        /// Determines if asset warranty is exists for given asset ID.
        /// </summary>
        /// <param name="assetID">Asset ID</param>
        /// <returns>True if exists, false is not exists.</returns>
        public static bool IsAssetWarrantyExists(int assetID)
        {
            var cmd = DataPortal.Execute(new IsAssetWarrantyExistsCommand(assetID));
            return cmd.Exists;
        }

        [Serializable]
        private class IsAssetWarrantyExistsCommand : CommandBase<IsAssetWarrantyExistsCommand>
        {
            private bool _Exists;
            private readonly int _AssetID;

            public bool Exists
            {
                get { return this._Exists; }
            }

            public IsAssetWarrantyExistsCommand(int assetID)
            {
                this._AssetID = assetID;
                this._Exists = false;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AssetWarrantyIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", this._AssetID));

                    this._Exists = object.Equals(null, cmd.ExecuteScalar()).Equals(false);
                }
            }
        }

        /// <summary>
        /// Determines if asset replacemant is exists for given asset ID.
        /// </summary>
        /// <param name="assetID">Asset ID</param>
        /// <returns>True if exists, false is not exists.</returns>
        public static bool IsAssetReplacemantsExists(int assetID)
        {
            var cmd = DataPortal.Execute(new IsAssetReplacemantsExistsCommand(assetID));
            return cmd.Exists;
        }

        [Serializable]
        private class IsAssetReplacemantsExistsCommand : CommandBase<IsAssetReplacemantsExistsCommand>
        {
            private bool _Exists;
            private readonly int _AssetID;

            public bool Exists
            {
                get { return this._Exists; }
            }

            public IsAssetReplacemantsExistsCommand(int assetID)
            {
                this._AssetID = assetID;
                this._Exists = false;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AssetReplacemantsIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", this._AssetID));

                    this._Exists = object.Equals(null, cmd.ExecuteScalar()).Equals(false);
                }
            }
        }

        /// <summary>
        /// Determines if asset number is exists for given asset ID.
        /// </summary>
        /// <param name="pendingRepairID">Pending repair ID</param>
        /// <param name="assetID">Asset ID</param>
        /// <returns>True if is exists, false if not exists.</returns>
        public static bool IsAssetNumberExists(
            int? pendingRepairID, int assetID)
        {
            var cmd = DataPortal.Execute(new IsAssetNumberExistsCommand(pendingRepairID, assetID));
            return cmd.Exists;
        }

        [Serializable]
        private class IsAssetNumberExistsCommand : CommandBase<IsAssetNumberExistsCommand>
        {
            private bool _Exists;
            private readonly int? _PendingRepairID;
            private readonly int _AssetID;

            public bool Exists
            {
                get { return this._Exists; }
            }

            public IsAssetNumberExistsCommand(int? pendingRepairID, int assetID)
            {
                this._PendingRepairID = pendingRepairID;
                this._AssetID = assetID;
                this._Exists = false;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AssetNumberIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", this._AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", this._PendingRepairID));

                    // A null pending repair ID is sent through as it is, so the procedure decides
                    // how a new, unsaved pending repair is handled.
                    this._Exists = object.Equals(null, cmd.ExecuteScalar()).Equals(false);
                }
            }
        }

        /// <summary>
        /// Determines if pending repaire is associate with asset work order.
        /// </summary>
        /// <param name="repairID">The pending repairs ID.</param>
        /// <param name="assetID">Asset ID</param>
        /// <returns>True if associate, false is not.</returns>
        public static bool IsPendingRepairAssociatesWithAssetWorkOrder(int repairID, int assetID)
        {
            var cmd = DataPortal.Execute(new IsPendingRepairAssociatesWithAssetWorkOrderCommand(repairID, assetID));
            return cmd.IsAssociate;
        }

        [Serializable]
        private class IsPendingRepairAssociatesWithAssetWorkOrderCommand : CommandBase<IsPendingRepairAssociatesWithAssetWorkOrderCommand>
        {
            private bool _IsAssociate;
            private readonly int _RepairID;
            private readonly int _AssetID;

            public bool IsAssociate
            {
                get { return this._IsAssociate; }
            }

            public IsPendingRepairAssociatesWithAssetWorkOrderCommand(int repairID, int assetID)
            {
                this._RepairID = repairID;
                this._AssetID = assetID;
                this._IsAssociate = false;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairIsAssociatesWithAssetWorkOrder"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", this._AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", this._RepairID));

                    // The association is true whenever the procedure returns any non-null scalar.
                    this._IsAssociate = object.Equals(null, cmd.ExecuteScalar()).Equals(false);
                }
            }
        }

        /// <summary>
        /// Criteria for PendingRepairAsset.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _pendingRepairID;

            /// <summary>
            /// Gets or sets the PendingRepairID.
            /// </summary>
            /// <value>A <see cref="System.Int32"/> value which represents a PendingRepairID with which the component
            /// should fetch the asset.</value>
            public int PendingRepairID
            {
                get { return this._pendingRepairID; }
            }

            private readonly int _assetID;

            /// <summary>
            /// Gets or sets the AssetID.
            /// </summary>
            /// <value>A <see cref="System.Int32"/> value which represents a AssetID with which the component
            /// should fetch the asset.</value>
            public int AssetID
            {
                get { return this._assetID; }
            }

            /// <summary>
            /// Initialize a new instance of the Criteria.
            /// </summary>
            public Criteria(int pendingRepairID, int assetID)
            {
                this._pendingRepairID = pendingRepairID;
                this._assetID = assetID;
            }
        }

        /// <summary>
        /// Criteria for PendingRepairAsset.
        /// </summary>
        [Serializable]
        private class CriteriaSecond
        {
            private readonly int? _pendingRepairID;

            /// <summary>
            /// Gets or sets the PendingRepairID.
            /// </summary>
            /// <value>A <see cref="System.Int32"/> value which represents a PendingRepairID with which the component
            /// should fetch the asset.</value>
            public int? PendingRepairID
            {
                get { return this._pendingRepairID; }
            }

            private readonly int? _repairID;

            /// <summary>
            /// Gets or sets the RepairID.
            /// </summary>
            /// <value>A <see cref="System.Int32"/> value which represents a RepairID with which the component
            /// should fetch the asset.</value>
            public int? RepairID
            {
                get { return this._repairID; }
            }

            private readonly int _assetID;

            /// <summary>
            /// Gets or sets the AssetID.
            /// </summary>
            /// <value>A <see cref="System.Int32"/> value which represents a AssetID with which the component
            /// should fetch the asset.</value>
            public int AssetID
            {
                get { return this._assetID; }
            }

            /// <summary>
            /// Initialize a new instance of the Criteria.
            /// </summary>
            public CriteriaSecond(int? pendingRepairID,
                int? repairID, int assetID)
            {
                // Nullable so that a lookup can be made before the pending repair has been given
                // an ID.
                this._pendingRepairID = pendingRepairID; // for add new asset.
                this._assetID = assetID;
                this._repairID = repairID;
            }
        }

        #endregion
    }
}
