/*
 * Reads and writes maintenance-shop unavailability periods through CSLA: a read-only list and
 * read-only item for display, and an editable object for create, fetch, update and delete. Every
 * path calls stored procedures through ZennotiaConnectionManager, and TLMaintShopUnavailabilityGet
 * serves both the list (by shop and an upcoming-only flag) and single-record reads (by ID). Start
 * and end times are written after Function.ToUtc and read back through Function.ToLocalTime, both
 * using the shop's time zone from Function.GetMaintShopTimeZone. The editable object keeps a Crc32
 * checksum taken at each fetch, insert and update. Before an update or delete it rereads the
 * stored row and throws if that row's checksum differs. Before an insert or update it throws if
 * TLMaintShop.GetAppointmentCount reports more than zero appointments for the period.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    #region TLMaintShopUnavailabilityInfoList - ReadOnlyListBase

    /// <summary>
    /// Read-only list filled by one stored-procedure call. The constructor is private, so the only
    /// way to obtain a list is GetInfoList, which lets DataPortal create and fill the instance.
    /// </summary>
    [Serializable]
    public class TLMaintShopUnavailabilityInfoList
        : ReadOnlyListBase<TLMaintShopUnavailabilityInfoList, TLMaintShopUnavailabilityInfo>
    {
        #region Constructors

        private TLMaintShopUnavailabilityInfoList()
        {
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns true unconditionally, so the SecurityException branch in GetInfoList is not
        /// reached as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static TLMaintShopUnavailabilityInfoList GetInfoList(int maintShopID, bool onlyShowUpcoming = true)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMaintShopUnavailabilityInfoList"));
            }

            return
                DataPortal.Fetch<TLMaintShopUnavailabilityInfoList>(new DoubleCriteria<int, bool>(maintShopID, onlyShowUpcoming));
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(DoubleCriteria<int, bool> doubleCriteria)
        {
            // List-changed events are suppressed and the read-only flag is lifted only while rows
            // are added. Both are restored at the end, so callers receive a read-only list without
            // an event per added row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopUnavailabilityGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_maintShopID", doubleCriteria.Value1));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OnlyShowUpcoming", doubleCriteria.Value2));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Each row becomes one item through the internal reader constructor; zero
                        // rows leave the list empty.
                        while (dr.Read())
                        {
                            Add(new TLMaintShopUnavailabilityInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

    }

    #endregion

    #region TLMaintShopUnavailabilityInfo - ReadOnlyBase

    /// <summary>
    /// Read-only snapshot of one unavailability period. It is loaded either as a row of the list or
    /// on its own through GetInfo.
    /// </summary>
    [Serializable]
    public class TLMaintShopUnavailabilityInfo
        : ReadOnlyBase<TLMaintShopUnavailabilityInfo>
    {
        #region Properties

        /// <summary>
        /// Each PropertyInfo registers its property with CSLA's field manager. The private setters
        /// use LoadProperty, so values are set only by Fetch and callers cannot change them.
        /// </summary>
        public static readonly PropertyInfo<int> MaintShopUnavailabilityIDProperty =
            RegisterProperty<int>((C => C.MaintShopUnavailabilityID));

        public int MaintShopUnavailabilityID
        {
            get { return GetProperty(MaintShopUnavailabilityIDProperty); }
            private set { LoadProperty(MaintShopUnavailabilityIDProperty, value); }
        }

        public static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>((c => c.MaintShopID));

        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            private set { LoadProperty(MaintShopIDProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> StartDateTimeProperty =
            RegisterProperty<DateTime>((c => c.StartDateTime));

        public DateTime StartDateTime
        {
            get { return GetProperty(StartDateTimeProperty); }
            private set { LoadProperty(StartDateTimeProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> EndDateTimeProperty =
            RegisterProperty<DateTime>((c => c.EndDateTime));

        public DateTime EndDateTime
        {
            get { return GetProperty(EndDateTimeProperty); }
            private set { LoadProperty(EndDateTimeProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>((c => c.CreatedDate));

        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        public static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>((c => c.CreatedUserID));

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>((c => c.ModifiedDate));

        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            private set { LoadProperty(ModifiedDateProperty, value); }
        }

        public static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>((c => c.ModifiedUserID));

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { LoadProperty(ModifiedUserIDProperty, value); }
        }

        #endregion

        #region Constructors

        private TLMaintShopUnavailabilityInfo()
        {
            //must be private in order to avoid code analysis error
        }

        /// <summary>
        /// Used by the list fetch to build an item from the reader's current row without a second
        /// database call.
        /// </summary>
        internal TLMaintShopUnavailabilityInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Follows the same check-then-fetch pattern as the list; DataPortal routes the int
        /// criteria to DataPortal_Fetch(int).
        /// </summary>
        public static TLMaintShopUnavailabilityInfo GetInfo(int maintShopUnavailabilityID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMaintShopUnavailabilityInfo"));
            }
            return DataPortal.Fetch<TLMaintShopUnavailabilityInfo>(maintShopUnavailabilityID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Only the first row is read. If no row matches the ID, Fetch is never called and the
        /// returned object keeps its default values (0 IDs and DateTime.MinValue dates) instead of
        /// failing.
        /// </summary>
        private void DataPortal_Fetch(int maintShopUnavailabilityID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopUnavailabilityGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopUnavailabilityID", maintShopUnavailabilityID));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /* "set" used rather than ReadProperty to eliminate potential of physically updating read-only object
         */

        private void Fetch(SafeDataReader dr)
        {
            MaintShopUnavailabilityID = dr.GetInt32("MaintShopUnavailabilityID");
            MaintShopID = dr.GetInt32("MaintShopID");
            // Audit dates are converted with the one-argument Function.ToLocalTime, while start
            // and end below use the shop's own time zone.
            CreatedDate = Function.ToLocalTime(dr.GetDateTime("CreatedDate"));
            CreatedUserID = dr.GetInt32("CreatedUserID");
            ModifiedDate = Function.ToLocalTime(dr.GetDateTime("ModifiedDate"));
            ModifiedUserID = dr.GetInt32("ModifiedUserID");

            // MaintShopID must be loaded above this line because the time zone is looked up from
            // it; loaded later, the lookup would receive the default 0.
            var timeZone = Function.GetMaintShopTimeZone(MaintShopID);
            StartDateTime = Function.ToLocalTime(dr.GetDateTime("StartDateTime"), timeZone);
            EndDateTime = Function.ToLocalTime(dr.GetDateTime("EndDateTime"), timeZone);
        }

        #endregion
    }

    #endregion

    #region TLMaintShopUnavailability - BusinessBase

    /// <summary>
    /// Editable period. New instances come from NewTLMaintShopUnavailability and existing ones from
    /// Get. Every change goes through Save, which DataPortal routes to DataPortal_Insert,
    /// DataPortal_Update or DataPortal_DeleteSelf according to IsNew and IsDeleted.
    /// </summary>
    [Serializable]
    public class TLMaintShopUnavailability
        : BusinessBase<TLMaintShopUnavailability>
    {
        #region Properties

        public static readonly PropertyInfo<int> MaintShopUnavailabilityIDProperty =
            RegisterProperty<int>((c => c.MaintShopUnavailabilityID));

        public int MaintShopUnavailabilityID
        {
            get { return GetProperty(MaintShopUnavailabilityIDProperty); }
            private set { LoadProperty(MaintShopUnavailabilityIDProperty, value); }
        }

        public static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>((c => c.MaintShopID));

        /// <summary>
        /// Unlike in the read-only type, MaintShopID, StartDateTime and EndDateTime have public
        /// SetProperty setters, so assigning them marks the object dirty and runs its rules. The
        /// remaining properties are load-only.
        /// </summary>
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> StartDateTimeProperty =
            RegisterProperty<DateTime>((c => c.StartDateTime));

        public DateTime StartDateTime
        {
            get { return GetProperty(StartDateTimeProperty); }
            set { SetProperty(StartDateTimeProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> EndDateTimeProperty =
            RegisterProperty<DateTime>((c => c.EndDateTime));

        public DateTime EndDateTime
        {
            get { return GetProperty(EndDateTimeProperty); }
            set { SetProperty(EndDateTimeProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>((c => c.CreatedDate));

        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        public static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>((c => c.CreatedUserID));

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>((c => c.ModifiedDate));

        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            private set { LoadProperty(ModifiedDateProperty, value); }
        }

        public static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>((c => c.ModifiedUserID));

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { LoadProperty(ModifiedUserIDProperty, value); }
        }

        /// <summary>
        /// Holds the checksum of the field values as last fetched or saved. It is only loaded,
        /// never derived from user edits, so CheckConcurrency compares the database state this
        /// instance started from with the row stored now.
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(c => c.Crc32);

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
            private set { LoadProperty(Crc32Property, value); }
        }

        #endregion

        #region Constructors

        private TLMaintShopUnavailability()
        {
            /* Require use of factory methods */
        }

        /// <summary>
        /// Used by CheckConcurrency to load the stored record.
        /// </summary>
        /// <param name="rdr"></param>
        internal TLMaintShopUnavailability(SafeDataReader rdr)
        {
            // MarkOld clears the new and dirty flags, so the reference copy built by
            // CheckConcurrency behaves as an existing record before Fetch fills it.
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// All four permission checks return true unconditionally, so the SecurityException
        /// branches in the factory methods and in Save are not reached as written.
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
        /// DataPortal.Create runs DataPortal_Create, which carries RunLocal and so executes in the
        /// calling process without a server round trip.
        /// </summary>
        public static TLMaintShopUnavailability NewTLMaintShopUnavailability()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLMaintShopUnavailability"));
            }
            return DataPortal.Create<TLMaintShopUnavailability>();
        }

        public static TLMaintShopUnavailability Get(int maintShopUnavailabilityID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMaintShopUnavailability"));
            }
            return DataPortal.Fetch<TLMaintShopUnavailability>(maintShopUnavailabilityID);
        }

        /// <summary>
        /// The checks run in the order delete, add, edit, and the edit check applies to every save,
        /// including new and deleted objects. base.Save returns the saved instance, and callers
        /// must keep using that returned object instead of this one.
        /// </summary>
        public TLMaintShopUnavailability Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLMaintShopUnavailability"));
            }
            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLMaintShopUnavailability"));
            }
            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLMaintShopUnavailability"));
            }
            return base.Save();
        }

        #endregion

        #region Data Access

        [Csla.RunLocal]
        protected override void DataPortal_Create()
        {
            // Rules run first, so a new object reports its broken rules at once. CreatedUserID is
            // then loaded directly, which does not mark the object dirty.
            CheckObjectRules();
            // Assumes the current principal's identity is a ZENNOTIAIdentity; any other identity
            // makes this cast throw.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
        }

        /// <summary>
        /// Inserts a new <see cref="TLMaintShopUnavailability" /> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The TransactionScope attribute puts the appointment check, the insert and the
            // output-parameter reads in one transaction. BypassPropertyChecks lets the private
            // setters below run without authorization or rule checks.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (BypassPropertyChecks)
                {
                    // Runs before the command is built, so a conflicting appointment throws before
                    // anything is written.
                    CheckAppointmentExists();

                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopUnavailabilityInsert"))
                    {
                        SetParameters(ctx, cmd);

                        // The new ID and the created date come back as output parameters.
                        // @p_ModifiedDate is also read afterwards because SetParameters added it
                        // as an output parameter.
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_MaintShopUnavailabilityID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", CreatedUserID));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLMaintShopUnavailabilityNew, this);

                        //retrieve identity values
                        MaintShopUnavailabilityID = (int)cmd.Parameters["@p_MaintShopUnavailabilityID"].Value;
                        CreatedDate = (DateTime)cmd.Parameters["@p_CreatedDate"].Value;
                        ModifiedDate = (DateTime)cmd.Parameters["@p_ModifiedDate"].Value;

                        // Recomputed after the generated ID and dates are loaded, so a later
                        // update or delete from this same instance has a checksum to compare with
                        // the stored row.
                        Crc32 = Function.GetChecksum(FieldManager);
                    }
                }
            }
        }

        /// <summary>
        /// Performs the same single-row read as the read-only type. With no matching row Fetch is
        /// never called, so Crc32 stays 0 and the dates stay DateTime.MinValue.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopUnavailabilityGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopUnavailabilityID", criteria));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="TLMaintShopUnavailability" /> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("TLMaintShopUnavailabilityUpdate DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (BypassPropertyChecks)
                {
                    // Both checks run inside the transaction before the update command, so a
                    // conflicting appointment or a changed or missing stored row aborts the save
                    // with nothing written.
                    CheckAppointmentExists();
                    CheckConcurrency(MaintShopUnavailabilityID);

                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopUnavailabilityUpdate"))
                    {
                        SetParameters(ctx, cmd);
                        // Unlike on insert, the ID is an input parameter here and selects the row
                        // to update.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopUnavailabilityID", MaintShopUnavailabilityID));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, string.Format(ExceptionResources.TLMaintShopUnavailabilityUpdate, MaintShopUnavailabilityID), this);

                        // ModifiedDate is the only value the update returns. The checksum is then
                        // recomputed so that a further save from this instance is compared against
                        // the newly stored row.
                        LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
            }
        }

        /// <summary>
        /// Self deletes the <see cref="TLMaintShopUnavailability" /> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by this object's own ID. CheckConcurrency inside DataPortal_Delete compares
            // this instance's Crc32 with the stored row.
            using (BypassPropertyChecks)
            {
                DataPortal_Delete(MaintShopUnavailabilityID);
            }
        }

        /// <summary>
        /// Deletes the <see cref="TLMaintShopUnavailability" /> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the delete, so a missing row throws EntityNotExist and a changed row
                // throws ConcurrencyException, leaving the record untouched in both cases.
                CheckConcurrency(criteria);

                using (var cmd =
                    ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopUnavailabilityDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopUnavailabilityID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, string.Format(ExceptionResources.TLMaintShopUnavailabilityDelete, MaintShopUnavailabilityID), this);
                }
            }
        }

        /* "set" used rather than ReadProperty to eliminate potential of physically updating read-only object == NOT! */

        private void Fetch(SafeDataReader dr)
        {
            // Bypassing property checks lets the public SetProperty setters below load values
            // without running rules or authorization.
            using (BypassPropertyChecks)
            {
                MaintShopUnavailabilityID = dr.GetInt32("MaintShopUnavailabilityID");
                MaintShopID = dr.GetInt32("MaintShopID");
                CreatedDate = dr.GetDateTime("CreatedDate");
                CreatedUserID = dr.GetInt32("CreatedUserID");
                ModifiedDate = dr.GetDateTime("ModifiedDate");
                ModifiedUserID = dr.GetInt32("ModifiedUserID");

                // MaintShopID is loaded above, so the time zone lookup uses the row's shop. Unlike
                // in the read-only type, the audit dates are kept exactly as read, without
                // conversion.
                var timeZone = Function.GetMaintShopTimeZone(MaintShopID);
                StartDateTime = Function.ToLocalTime(dr.GetDateTime("StartDateTime"), timeZone);
                EndDateTime = Function.ToLocalTime(dr.GetDateTime("EndDateTime"), timeZone);

                // The checksum is taken after the period's times are loaded, so it covers the
                // same fields as the checksum recomputed after an insert or update.
                Crc32 = Function.GetChecksum(FieldManager);
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                // The current user is recorded as the modifier on every insert and update before
                // the value is bound below; the cast requires a ZENNOTIAIdentity.
                ModifiedUserID = ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId;

                // Start and end are converted with the time zone of the MaintShopID being saved,
                // so changing MaintShopID changes how the same local times are stored.
                var timeZone = Function.GetMaintShopTimeZone(MaintShopID);

                cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", MaintShopID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_StartDateTime", Function.ToUtc(StartDateTime, timeZone)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_EndDateTime", Function.ToUtc(EndDateTime, timeZone)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ModifiedUserID));
                // This output parameter is shared by insert and update, and each of them reads it
                // back after executing.
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            }
        }

        private void CheckAppointmentExists()
        {
            // Passes the local StartDateTime and EndDateTime with the shop ID; it is called from
            // both insert and update before any write.
            var numberOfAppointments = TLMaintShop.GetAppointmentCount(StartDateTime, EndDateTime, MaintShopID, null, true);

            if (numberOfAppointments > 0)
            {
                throw new DataPortalException(StringResources.AppointmentAlreadyExistsForUnavailableDateRange, this);
            }
        }

        /// <summary>
        /// Rereads the stored row into a separate instance whose Fetch computes its checksum in the
        /// same way, then compares that checksum with this instance's Crc32. For example, if this
        /// object was fetched with EndDateTime 17:00 and a later save stored 18:00, the reread
        /// checksum no longer matches and the save throws ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int maintShopUnavailabilityID)
        {
            TLMaintShopUnavailability original = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (BypassPropertyChecks)
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopUnavailabilityGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopUnavailabilityID", maintShopUnavailabilityID));

                        using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                        {
                            if (dr.Read())
                            {
                                original = new TLMaintShopUnavailability(dr);
                            }
                        }
                    }
                }
            }

            // When no stored row exists for the ID, this throws EntityNotExist before any checksum
            // comparison.
            if (object.Equals(original, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLMaintShopUnavailability"), this);
            }

            // ReadProperty reads the value without authorization checks; when the two checksums
            // are equal, the save continues.
            var currentCrc32 = ReadProperty(Crc32Property);

            if (currentCrc32.Equals(original.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLMaintShopUnavailability"), this);
            }
        }
        #endregion
    }

    #endregion

}
