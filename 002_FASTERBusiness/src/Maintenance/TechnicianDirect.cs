/*
 * Maintains one direct-labor record that ties a technician to a repair, using CSLA's data portal
 * with stored procedures in the Maint schema. Factory methods fetch a record by its DirectID or by
 * technician, and Save routes new, changed or deleted objects to the matching insert, update or
 * delete procedure. Each fetch or save ends by computing a checksum over the field values. Before
 * an update or delete, the current database row is fetched again and its checksum must match the
 * stored one. A nested command saves a Labor object and deletes the direct record in one
 * transaction scope, returning the overtime hours.
 */
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System;
using System.Data;
using System.Linq.Expressions;
using System.Security;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// Editable CSLA root object. Date properties are converted with Function.ToUtc on set and
    /// Function.ToLocalTime on get, so ReadProperty and the stored procedures see the converted
    /// value while callers see the other form.
    /// </summary>
    [Serializable]
    public class TechnicianDirect : DeadlockRetryBusinessBase<TechnicianDirect>
    {
        /// <summary>
        ///   Identification of the labor.
        /// </summary>
        public Int32 DirectID
        {
            // Read-only: it is filled only by Fetch or by the @p_DirectID output parameter after
            // an insert.
            get { return GetProperty(DirectIDProperty); }
        }

        /// <summary>
        ///   Identification of the repair.
        /// </summary>
        public Int32 RepairID
        {
            get { return GetProperty(RepairIDProperty); }
            set { SetProperty(RepairIDProperty, value); }
        }

        /// <summary>
        ///   Identification of the technician.
        /// </summary>
        public Int32 TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            set { SetProperty(TechnicianIDProperty, value); }
        }

        /// <summary>
        ///   Identification of the labor shift.
        /// </summary>
        public Int32 LaborShiftID
        {
            get { return GetProperty(LaborShiftIDProperty); }
            set { SetProperty(LaborShiftIDProperty, value); }
        }

        /// <summary>
        ///   Nominal time at which a labor shift begins.
        /// </summary>
        public DateTime LaborShiftStartTime
        {
            // The setter stores the result of Function.ToUtc and the getter applies
            // Function.ToLocalTime. Code inside the class that needs the stored value uses
            // ReadProperty rather than this getter.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(LaborShiftStartTimeProperty)); }
            set { SetProperty(LaborShiftStartTimeProperty, FASTER.Application.Common.Function.ToUtc(value)); }
        }

        /// <summary>
        ///   Nominal time at which a labor shift ends.
        /// </summary>
        public DateTime LaborShiftEndTime
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(LaborShiftEndTimeProperty)); }
            set { SetProperty(LaborShiftEndTimeProperty, FASTER.Application.Common.Function.ToUtc(value)); }
        }

        /// <summary>
        ///   Transaction date.
        /// </summary>
        public DateTime TransactionDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
            set { SetProperty(TransactionDateProperty, FASTER.Application.Common.Function.ToUtc(value)); }
        }

        /// <summary>
        ///   Work shift identification.
        /// </summary>
        public Int32 LaborShiftBitMask
        {
            get { return GetProperty(LaborShiftBitMaskProperty); }
            set { SetProperty(LaborShiftBitMaskProperty, value); }
        }
        /// <summary>
        ///   Identification of the maintenance shop.
        /// </summary>
        public Int32 MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }

        /// <summary>
        ///   Identification of the labor rate type. Normal, overtime, rework, etc.
        /// </summary>
        public Int32 LaborRateTypeID
        {
            get { return GetProperty(LaborRateTypeIDProperty); }
            set { SetProperty(LaborRateTypeIDProperty, value); }
        }

        /// <summary>
        ///   Labor hourly rate.
        /// </summary>
        public Decimal HourlyRate
        {
            get { return GetProperty(HourlyRateProperty); }
            set { SetProperty(HourlyRateProperty, value); }
        }

        /// <summary>
        ///   Time to apply a bonus or penalty across some people for work done outside, before, and after a normal work schedule.
        /// </summary>
        public Decimal OvertimeMultiplier
        {
            get { return GetProperty(OvertimeMultiplierProperty); }
            set { SetProperty(OvertimeMultiplierProperty, value); }
        }

        /// <summary>
        ///   Created User ID.
        /// </summary>
        public Int32 CreatedUserID
        {
            // The audit fields below have no setters. CreatedUserID is loaded in
            // DataPortal_Create, ModifiedUserID in SetParameters, and both dates come from the
            // database.
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        ///   Created Date.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        ///   Modified User ID.
        /// </summary>
        public Int32 ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        ///   Modified Date.
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        ///   Identification of the repair.
        /// </summary>
        public Int32 OriginalRepairID
        {
            // Snapshot of RepairID taken after each fetch, insert or update; CheckUpdate compares
            // it with the current RepairID to decide whether the duplicate check must run again.
            get { return GetProperty(OriginalRepairIDProperty); }
        }

        /// <summary>
        ///   Identification of the technician.
        /// </summary>
        public Int32 OriginalTechnicianID
        {
            get { return GetProperty(OriginalTechnicianIDProperty); }
        }

        /// <summary>
        ///   Checksum.
        /// </summary>
        public UInt32 Crc32
        {
            // Checksum of the field values, set by Function.GetChecksum after every load or save;
            // CheckConcurrency compares it with a freshly fetched copy.
            get { return GetProperty(Crc32Property); }
        }

        // Define static business property information.
        private static readonly PropertyInfo<Int32> DirectIDProperty = RegisterProperty<Int32>(typeof(TechnicianDirect),
            new PropertyInfo<Int32>("DirectID", "Direct ID"));

        /// <summary>
        /// Each registration pairs the property name used by GetProperty and SetProperty with a
        /// friendly name; the getters and setters above depend on these static fields being
        /// initialised.
        /// </summary>
        private static readonly PropertyInfo<Int32> RepairIDProperty = RegisterProperty<Int32>(typeof(TechnicianDirect),
            new PropertyInfo<Int32>("RepairID", "Repair ID"));

        private static readonly PropertyInfo<Int32> TechnicianIDProperty = RegisterProperty<Int32>(typeof(TechnicianDirect),
            new PropertyInfo<Int32>("TechnicianID", "Technician ID"));

        private static readonly PropertyInfo<Int32> LaborShiftIDProperty = RegisterProperty<Int32>(typeof(TechnicianDirect),
            new PropertyInfo<Int32>("LaborShiftID", "Labor Shift ID"));

        private static readonly PropertyInfo<DateTime> LaborShiftStartTimeProperty = RegisterProperty(typeof(TechnicianDirect),
            new PropertyInfo<DateTime>("LaborShiftStartTime", "Labor Shift Start Time"));

        private static readonly PropertyInfo<DateTime> LaborShiftEndTimeProperty = RegisterProperty<DateTime>(typeof(TechnicianDirect),
            new PropertyInfo<DateTime>("LaborShiftEndTime", "Labor Shift End Time"));

        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty(typeof(TechnicianDirect),
            new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));

        private static readonly PropertyInfo<Int32> LaborShiftBitMaskProperty = RegisterProperty<Int32>(typeof(TechnicianDirect),
            new PropertyInfo<Int32>("LaborShiftBitMask", "Labor Shift Bit Mask"));

        private static readonly PropertyInfo<Int32> MaintShopIDProperty = RegisterProperty<Int32>(typeof(TechnicianDirect),
            new PropertyInfo<Int32>("MaintShopID", "Maintenance Shop ID"));
 

        private static readonly PropertyInfo<Int32> LaborRateTypeIDProperty = RegisterProperty<Int32>(typeof(TechnicianDirect),
            new PropertyInfo<Int32>("LaborRateTypeID", "Labor Rate Type ID"));

        private static readonly PropertyInfo<Decimal> HourlyRateProperty = RegisterProperty<Decimal>(typeof(TechnicianDirect),
            new PropertyInfo<Decimal>("HourlyRate", "Hourly Rate"));

        private static readonly PropertyInfo<Decimal> OvertimeMultiplierProperty = RegisterProperty<Decimal>(typeof(TechnicianDirect),
            new PropertyInfo<Decimal>("OvertimeMultiplier", "Overtime Multiplier"));

        private static readonly PropertyInfo<Int32> CreatedUserIDProperty = RegisterProperty<Int32>(typeof(TechnicianDirect),
            new PropertyInfo<Int32>("CreatedUserID", "Created User ID"));

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty(typeof(TechnicianDirect),
            new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

        private static readonly PropertyInfo<Int32> ModifiedUserIDProperty = RegisterProperty<Int32>(typeof(TechnicianDirect),
            new PropertyInfo<Int32>("ModifiedUserID", "Modified User ID"));

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty(typeof(TechnicianDirect),
            new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

        private static readonly PropertyInfo<Int32> OriginalRepairIDProperty = RegisterProperty<Int32>(typeof(TechnicianDirect),
            new PropertyInfo<Int32>("OriginalRepairID", "Original Repair ID"));

        private static readonly PropertyInfo<Int32> OriginalTechnicianIDProperty = RegisterProperty<Int32>(typeof(TechnicianDirect),
            new PropertyInfo<Int32>("OriginalTechnicianID", "Original Technician ID"));

        /// <summary>
        /// Last of the explicitly typed registrations; Crc32 has no setter and changes only through
        /// LoadProperty.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TechnicianDirect),
            new PropertyInfo<UInt32>("Crc32", "Checksum"));

        /// <summary>
        /// Labor rate Id
        /// </summary>
        private static readonly PropertyInfo<int?> LaborRateIDProperty = RegisterProperty<int?>(c => c.LaborRateID);

        /// <summary>
        /// Labor rate identification of the technician labor.
        /// </summary>
        public int? LaborRateID
        {
            // Nullable, unlike the other identifiers: Fetch reads it with GetNullableInt32, so a
            // database null stays null here and is sent back as such in SetParameters.
            get { return GetProperty(LaborRateIDProperty); }
            set { SetProperty(LaborRateIDProperty, value); }
        }

        /// <summary>
        /// To force the reload of the static fields when the serialized object
        /// is received on Silverlight or another platform.
        /// </summary>
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // force reload of static fields
            _forceInit = 0;
        }

        /// <summary>
        /// To guarantee that the static fields are loaded.
        /// </summary>
        private static int _forceInit;

        #region Constructor

        /// <summary>
        /// Private so that instances come only from the factory methods through the data portal.
        /// Assigning the static field forces the class's static initialisers, which include the
        /// property registrations, to run.
        /// </summary>
        private TechnicianDirect()
        {
            // Force loading of static fields
            _forceInit = 0;
        }

        /// <summary>
        /// Used by CheckConcurrency to build a comparison copy from a reader. MarkOld runs first so
        /// the copy is treated as an existing, unchanged object before Fetch loads the row.
        /// </summary>
        internal TechnicianDirect(NullableDataReader rdr)
        {
            // set object to not dirty 
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Authorization rules

        /// <summary>
        /// Each of these four checks returns true, so the SecurityException branches in the factory
        /// methods and in Save are never taken.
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

        #endregion

        #region Factory Methods

        /// <summary>
        ///   Factory method. Creates a new <see cref="TechnicianDirect" /> object of the specified object
        ///   identification.
        /// </summary>
        /// <returns>A reference to the created <see cref="TechnicianDirect" /> object.</returns>
        public static TechnicianDirect NewTechnicianDirect()
        {
            // Create runs DataPortal_Create, which is marked RunLocal and so runs on the calling
            // side.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TechnicianDirect"));
            return DataPortal.Create<TechnicianDirect>();
        }

        /// <summary>
        ///   Factory method. Loads a <see cref="TechnicianDirect" /> object, based on given criteria.
        /// </summary>
        /// <param name="indirectID"></param>
        /// <returns>A reference to the created <see cref="TechnicianDirect" /> object.</returns>
        public static TechnicianDirect Get(int indirectID)
        {
            // The argument, named indirectID, is passed as a plain int, so the portal calls
            // DataPortal_Fetch(int), which looks the record up by @p_DirectID.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TechnicianDirect"));
            return DataPortal.Fetch<TechnicianDirect>(indirectID);
        }

        /// <summary>
        ///   Factory method. Loads a <see cref="TechnicianDirect" /> object, based on given criteria.
        /// </summary>
        /// <param name="technicianID"></param>
        /// <returns>A reference to the created <see cref="TechnicianDirect" /> object.</returns>
        public static TechnicianDirect GetByTechnicianID(int technicianID)
        {
            // Wrapping the id in Criteria makes the portal choose DataPortal_Fetch(Criteria),
            // which looks up by @p_TechnicianID. For example, Get(7) finds DirectID 7, while
            // GetByTechnicianID(7) finds a record for technician 7.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TechnicianDirect"));
            return DataPortal.Fetch<TechnicianDirect>(new Criteria(technicianID));
        }

        #endregion

        #region Save overrides.
        /// <summary>
        ///   Save changes to database.
        /// </summary>
        public new TechnicianDirect Save()
        {
            // Checks run in order: delete permission for deleted objects, add permission for new
            // ones, then edit permission for every save, including new and deleted objects.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TechnicianDirect"));
            if (IsNew)
            {
                if (!CanAddObject())
                    throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TechnicianDirect"));
            }
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TechnicianDirect"));
            return base.Save();
        }
        #endregion

        #region Data Access Portal
        /// <summary>
		///   Called by the DataPortal to create a new object.
		/// </summary>
		[RunLocal]
        protected override void DataPortal_Create()
        {
            // The creating user is recorded when the object is created, before any data is
            // entered; the cast requires the current identity to be a ZENNOTIAIdentity.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Runs the object's validation rules right after creation, so a new object reports its
            // broken rules before any data is entered.
            CheckObjectRules();
        }

        /// <summary>
        /// Looks up one record by DirectID.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianDirectGet"))
                {
                    // Only the DirectID parameter is supplied; the same procedure is called
                    // elsewhere with other parameters, such as technician or repair.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DirectID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read. An empty result throws DataPortalException
                        // with the TechnicianDirectGet resource instead of returning an empty
                        // object.
                        if (rdr.Read())
                        {
                            // load the data into the created object
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TechnicianDirectGet, this);
                        }
                    }
                } // using cmd
            } // using ctx
        }

        /// <summary>
        /// Looks up a record by technician; when several rows match, only the first one returned is
        /// loaded.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianDirectGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", criteria.TechnicianID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            // load the data into the created object
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TechnicianDirectGet, this);
                        }
                    }
                } // using cmd
            } // using ctx
        }

        /// <summary>
        /// Shared loader used by both DataPortal_Fetch overloads and by the reader constructor. It
        /// uses LoadProperty, so business rules and dirty tracking are not triggered.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(DirectIDProperty, rdr.GetInt32("DirectID"));
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(LaborShiftIDProperty, rdr.GetInt32("LaborShiftID"));
            LoadProperty(LaborShiftStartTimeProperty, rdr.GetDateTime("LaborShiftStartTime"));
            LoadProperty(LaborShiftEndTimeProperty, rdr.GetDateTime("LaborShiftEndTime"));
            LoadProperty(LaborShiftBitMaskProperty, rdr.GetInt32("LaborShiftBitMask"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(LaborRateTypeIDProperty, rdr.GetInt32("LaborRateTypeID"));
            LoadProperty(HourlyRateProperty, rdr.GetDecimal("HourlyRate"));
            LoadProperty(OvertimeMultiplierProperty, rdr.GetDecimal("OvertimeMultiplier"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            // The Original values are copied from what was just loaded, so immediately after a
            // fetch CheckUpdate sees no change.
            LoadProperty(OriginalRepairIDProperty, ReadProperty(RepairIDProperty));
            LoadProperty(OriginalTechnicianIDProperty, ReadProperty(TechnicianIDProperty));

            // LaborRateID is set through its public setter, so BypassPropertyChecks is needed to
            // skip rules and authorisation while loading.
            using (BypassPropertyChecks)
            {
                LaborRateID = rdr.GetNullableInt32("LaborRateID");
            }

            // Must stay the last step, after every field is loaded, so the checksum covers the
            // full loaded state. It is also the value a fresh fetch in CheckConcurrency will
            // compute for an unchanged row.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        #endregion

        #region DataPortal Methods

        /// <summary>
		///   Called by the DataPortal to insert a <see cref="TechnicianDirect" /> object.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The insert runs under a TransactionScope; the duplicate check, the insert and the
            // follow-up labor check below all run inside it.
            Logger.Info("TechnicianDirect DataPortal_Insert");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws before any command is built if the same repair and technician pair
                // already has a direct record.
                CheckInsert(ReadProperty(RepairIDProperty), ReadProperty(TechnicianIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianDirectInsert"))
                {
                    SetParameters(ctx, cmd);

                    // DirectID and CreatedDate come back as output parameters; the @p_ModifiedDate
                    // output parameter is added by SetParameters.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_DirectID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    using (BypassPropertyChecks)
                    {
                        // The row count from ExecuteNonQuery is passed to
                        // Function.CheckRowsAffected with the TechnicianDirectNew resource;
                        // EnableDeadlockRetry comes from the DeadlockRetryBusinessBase base class.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                            ExceptionResources.TechnicianDirectNew, this);
                    }

                    // The output values are cast directly, so a database null in any of them would
                    // make the cast throw.
                    LoadProperty(DirectIDProperty, (int) cmd.Parameters["@p_DirectID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime) cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime) cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalRepairIDProperty, ReadProperty(RepairIDProperty));
                    LoadProperty(OriginalTechnicianIDProperty, ReadProperty(TechnicianIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
                // Runs after the insert. A match from maint.LaborCheck is only logged as a warning
                // and does not stop the save.
                using (BypassPropertyChecks)
                {
                    CheckSisterTable(TechnicianID, RepairID, ReadProperty(TransactionDateProperty));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The modifying user is taken from the current identity on every insert and update, so
            // ModifiedUserID cannot be set by the caller. The cast requires the identity to be a
            // ZENNOTIAIdentity.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", ReadProperty(RepairIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", ReadProperty(TechnicianIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", ReadProperty(TransactionDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftID", ReadProperty(LaborShiftIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftStartTime", ReadProperty(LaborShiftStartTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftEndTime", ReadProperty(LaborShiftEndTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftBitMask", ReadProperty(LaborShiftBitMaskProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OvertimeMultiplier", ReadProperty(OvertimeMultiplierProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", ReadProperty(MaintShopIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborRateTypeID", ReadProperty(LaborRateTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_HourlyRate", ReadProperty(HourlyRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));

            // LaborRateID may be null here, unlike the other parameters, which are all value
            // types.
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborRateID", ReadProperty(LaborRateIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));

            using (BypassPropertyChecks)
            {
                Logger.Info("          TechnicianDirect DataPortal_Insert parameters: {0} - {1} - {2}", TechnicianID, RepairID,
                    TransactionDate);
            }
        }

        /// <summary>
        ///   Called by the DataPortal to update a <see cref="TechnicianDirect" /> object.
        /// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // CheckConcurrency runs before CheckUpdate, so a missing or changed row is reported
            // before the duplicate check.
            Logger.Info("TechnicianDirect DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws if the row for this DirectID no longer exists or its checksum differs
                // from the one held by this object.
                CheckConcurrency(ReadProperty(DirectIDProperty));
                // Re-checks for a duplicate only when RepairID or TechnicianID differ from their
                // Original snapshots.
                CheckUpdate(ReadProperty(RepairIDProperty), ReadProperty(TechnicianIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianDirectUpdate"))
                {
                    SetParameters(ctx, cmd);

                    // DirectID is added after SetParameters because it only selects the row and is
                    // not among the updated fields.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DirectID", ReadProperty(DirectIDProperty)));
                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                            ExceptionResources.TechnicianDirectUpdate, this);
                    }
                    // The Original snapshots and the checksum are refreshed so that the next
                    // update or delete compares against the state just written.
                    LoadProperty(ModifiedDateProperty, (DateTime) cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalRepairIDProperty, ReadProperty(RepairIDProperty));
                    LoadProperty(OriginalTechnicianIDProperty, ReadProperty(TechnicianIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                } // using cmd
            }
        }

        /// <summary>
        ///   Called by the DataPortal to delete a <see cref="TechnicianDirect" /> object.
        /// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("TechnicianDirect DataPortal_DeleteSelf");

            // Delegates to DataPortal_Delete with this object's DirectID; the concurrency check
            // there compares against this object's stored checksum.
            DataPortal_Delete(ReadProperty(DirectIDProperty));
        }

        /// <summary>
        ///   Called by the DataPortal to delete a <see cref="TechnicianDirect" /> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A delete also fails if another save changed the row after it was loaded here,
                // not only if the row is gone.
                CheckConcurrency(criteria);
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianDirectDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DirectID", criteria));
                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
                            ExceptionResources.TechnicianDirectDelete, this);
                    }
                } // using cmd
            } // using ctx
        }

        #endregion

        #region Private Methods.

        /// <summary>
        /// Throws EntityExist when a record already exists for this repair and technician pair.
        /// </summary>
        private void CheckInsert(Int32 repairID, Int32 technicianID)
        {
            var found = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianDirectGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", repairID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", technicianID));
                    // Any non-null first column counts as a match. For example, if repair 10
                    // already has technician 5, inserting another 10 and 5 pair throws.
                    found = !Equals(cmd.ExecuteScalar(), null);
                } // using cmd
            } // using ctx
            if (found)
            {
                // A Technician can not be put to work twice at the same time.
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Asks maint.LaborCheck whether a labor entry for the same repair and technician exists at
        /// this transaction date. It only writes a warning, so the caller's transaction continues
        /// either way.
        /// </summary>
        private void CheckSisterTable(int technicianID, int repairID, DateTime utcTransactionDate)
        {
            var found = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "maint.LaborCheck"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", repairID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", technicianID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", utcTransactionDate));
                    found = !Equals(cmd.ExecuteScalar(), null);
                } // using cmd
            } // using ctx
            if (found)
            {
                // Logs the stored TransactionDate value, which Insert reads with ReadProperty
                // rather than through the converting getter.
                Logger.Warning("*** Possible direct labor technician lock-out situation, {0} - {1} - {2} UTC ***", technicianID, repairID,
                    utcTransactionDate);
            }
        }

        /// <summary>
        /// Called on update, where the Original snapshots hold the ids as last loaded or saved.
        /// </summary>
        private void CheckUpdate(Int32 repairID, Int32 technicianID)
        {
            var addingTechnician =
                Function.GetChangeState(ReadProperty(OriginalRepairIDProperty), repairID, ReadProperty(OriginalTechnicianIDProperty),
                    technicianID);
            // Function.GetChangeState compares the original and current repair and technician ids;
            // when it reports NoChange the pair was already accepted, so the duplicate check is
            // skipped.
            if (addingTechnician.Equals(ChangeState.NoChange)) return;

            CheckInsert(repairID, technicianID);
        }

        /// <summary>
        /// Optimistic concurrency check. It rebuilds the stored row as a separate object through
        /// the reader constructor, which recomputes that row's checksum, and compares it with this
        /// object's Crc32.
        /// </summary>
        private void CheckConcurrency(Int32 directID)
        {
            TechnicianDirect other = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianDirectGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DirectID", directID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            // The reader constructor runs Fetch, so other.Crc32 is computed the
                            // same way as this object's checksum.
                            other = new TechnicianDirect(rdr);
                        }
                    }
                } // using cmd
            } // using ctx
            if (Equals(other, null))
            {
                throw new DataPortalException(
                    String.Format(StringResources.EntityNotExist, "TechnicianDirect"),
                    this);
            }
            // For example, if this object was loaded with checksum A and another user then saved
            // the row, the fresh copy yields a different value B, so the save fails with
            // ConcurrencyException instead of overwriting that change.
            if (!ReadProperty(Crc32Property).Equals(other.Crc32))
            {
                throw new DataPortalException(
                    String.Format(StringResources.ConcurrencyException, "TechnicianDirect"),
                    this);
            }
        }

        #endregion
        /// <summary>
        /// Command class to logoff the direct labor and the related technician.
        /// </summary>
        [Serializable]
        private class LogOffDirectLaborCommand : CommandBase<LogOffDirectLaborCommand>
        {
            /// <summary>
            /// Holds the Labor passed in and, after execution, the instance returned by its Save.
            /// </summary>
            private Labor _labor;
            private readonly int _directID;

            private decimal _overTimeHours;

            public decimal OverTimeHours
            {
                get { return _overTimeHours; }
            }

            public LogOffDirectLaborCommand(Labor labor, int directID)
            {
                _directID = directID;
                _labor = labor;
            }

            /// <summary>
            /// Runs on the data portal side within a TransactionScope; both saves below execute
            /// inside it.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Save returns the saved instance, so the field is reassigned to keep the
                    // version with database-generated values.
                    _labor = _labor.Save();      // Insert the labor.
                    // The direct record is reloaded by id here, so its checksum reflects the
                    // current row before the delete runs through Save.
                    var technicianDirect = TechnicianDirect.Get(_directID);
                    // Delete only marks the object as deleted; the following Save is what calls
                    // DataPortal_DeleteSelf.
                    technicianDirect.Delete();
                    technicianDirect.Save();
                    // Read from the saved Labor so the value reflects what the Labor save
                    // produced.
                    _overTimeHours = _labor.OvertimeHours;  // Description for the labor audit trail
                }
            }

        }

        /// <summary>
        /// Carries a technician id so that the data portal chooses the by-technician fetch overload
        /// rather than the DirectID one.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _technicianID;

            public int TechnicianID
            {
                get { return _technicianID; }
            }

            public Criteria(int technicianID)
            {
                _technicianID = technicianID;
            }
        }

        /// <summary>
        /// Saves the given labor and deletes the direct record with the given DirectID in one
        /// portal call, then returns the overtime hours from the saved labor.
        /// </summary>
        public static decimal LogOff(Labor labor, int directID)
        {
            // Execute returns the command instance that actually ran, so OverTimeHours must be
            // read from the returned object and not from the one passed in.
            var logOffDirectLaborCommand = DataPortal.Execute(new LogOffDirectLaborCommand(labor, directID));

            return logOffDirectLaborCommand.OverTimeHours;
        }
    }
}
