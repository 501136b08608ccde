using System;
using System.Data;
using System.Runtime.Serialization;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// TechnicianIndirect (editable root object).<br/>
    /// This is a generated <see cref="TechnicianIndirect"/> business object.
    /// </summary>
    [Serializable]
    public class TechnicianIndirect : DeadlockRetryBusinessBase<TechnicianIndirect>
    {
        #region Static Fields

        /// <summary>
        /// For The Sake Of Security, As we only have access to two SPROC from our security role we need to prevent the Csla.Silverlight.dll files from annoyingly trying to initialize our properties.
        /// </summary>
        private static int _forceInit;

        #endregion

        #region Business Methods

        /// <summary>
        /// Returns the value of the <see cref="IndirectIDProperty"/> property. 
        /// </summary>
        /// <value> Indirect ID </value>
        public Int32 IndirectID { get { return GetProperty(IndirectIDProperty); } }

        /// <summary>
        /// Gets or sets the value of the <see cref="IndirectRepairIDProperty"/> property.
        /// </summary>
        /// <value>The Indirect Repair ID.</value>
        public Int32 IndirectRepairID
        {
            get { return GetProperty(IndirectRepairIDProperty); }
            set { SetProperty(IndirectRepairIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="TechnicianIDProperty"/> property.
        /// </summary>
        /// <value>The Technician ID.</value>
        public Int32 TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            set { SetProperty(TechnicianIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="LaborShiftIDProperty"/> property.
        /// </summary>
        /// <value>The Labor Shift ID.</value>
        public Int32 LaborShiftID
        {
            get { return GetProperty(LaborShiftIDProperty); }
            set { SetProperty(LaborShiftIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="LaborShiftStartTimeProperty"/> property.
        /// </summary>
        /// <value>The Labor Shift Start Time.</value>
        public DateTime LaborShiftStartTime
        {
            get { return Function.ToLocalTime(GetProperty(LaborShiftStartTimeProperty)); }
            set { SetProperty(LaborShiftStartTimeProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="LaborShiftEndTimeProperty"/> property.
        /// </summary>
        /// <value>The Labor Shift End Time.</value>
        public DateTime LaborShiftEndTime
        {
            get { return Function.ToLocalTime(GetProperty(LaborShiftEndTimeProperty)); }
            set { SetProperty(LaborShiftEndTimeProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="TransactionDateProperty"/> property.
        /// </summary>
        /// <value>The Transaction Date.</value>
        public DateTime TransactionDate
        {
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
            set { SetProperty(TransactionDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="LaborShiftBitMaskProperty"/> property.
        /// </summary>
        /// <value>The Labor Shift Bit Mask.</value>
        public Int32 LaborShiftBitMask
        {
            get { return GetProperty(LaborShiftBitMaskProperty); }
            set { SetProperty(LaborShiftBitMaskProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="MaintShopIDProperty"/> property.
        /// </summary>
        /// <value>The Maintenance Shop ID.</value>
        public Int32 MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="LaborRateTypeIDProperty"/> property.
        /// </summary>
        /// <value>The Labor Rate Type ID.</value>
        public Int32 LaborRateTypeID
        {
            get { return GetProperty(LaborRateTypeIDProperty); }
            set { SetProperty(LaborRateTypeIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="HourlyRateProperty"/> property.
        /// </summary>
        /// <value>The Hourly Rate.</value>
        public Decimal HourlyRate
        {
            get { return GetProperty(HourlyRateProperty); }
            set { SetProperty(HourlyRateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="OvertimeMultiplierProperty"/> property.
        /// </summary>
        /// <value>The Overtime Multiplier.</value>
        public Decimal OvertimeMultiplier
        {
            get { return GetProperty(OvertimeMultiplierProperty); }
            set { SetProperty(OvertimeMultiplierProperty, value); }
        }

        /// <summary>
        /// Returns the value of the <see cref="CreatedUserIDProperty"/> property. 
        /// </summary>
        /// <value> Created User ID </value>
        public Int32 CreatedUserID { get { return GetProperty(CreatedUserIDProperty); } }

        /// <summary>
        /// Returns the value of the <see cref="CreatedDateProperty"/> property. 
        /// </summary>
        /// <value> Created Date </value>
        public DateTime CreatedDate { get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); } }

        /// <summary>
        /// Returns the value of the <see cref="ModifiedUserIDProperty"/> property. 
        /// </summary>
        /// <value> Modified User ID </value>
        public Int32 ModifiedUserID { get { return GetProperty(ModifiedUserIDProperty); } }

        /// <summary>
        /// Returns the value of the <see cref="ModifiedDateProperty"/> property. 
        /// </summary>
        /// <value> Modified Date </value>
        public DateTime ModifiedDate { get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); } }

        public Int32 OriginalIndirectRepairID { get { return GetProperty(OriginalIndirectRepairIDProperty); } }
        
        public Int32 OriginalTechnicianID { get { return GetProperty(OriginalTechnicianIDProperty); } }
        
        public UInt32 Crc32 { get { return GetProperty(Crc32Property); } }

        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        #endregion

        #region Factory Methods

        private TechnicianIndirect()
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Used when a row is already positioned on a reader, as CheckConcurrency does. The object
        /// is marked old before loading, so a later Save updates this row rather than inserting a
        /// new one.
        /// </summary>
        internal TechnicianIndirect(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Determines whether the current user can create a new <see cref="TechnicianIndirect"/> object.
        /// </summary>
        /// <returns><c>true</c> if a new object can be created; otherwise, <c>false</c>.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can retrieve the requested <see cref="TechnicianIndirect"/> object.
        /// </summary>
        /// <returns><c>true</c> if the object can be retrieved; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can delete the requested <see cref="TechnicianIndirect"/> object.
        /// </summary>
        /// <returns><c>true</c> if the object can be deleted; otherwise, <c>false</c>.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can edit the requested <see cref="TechnicianIndirect"/> object.
        /// </summary>
        /// <returns><c>true</c> if the object can be edited; otherwise, <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="TechnicianIndirect"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TechnicianIndirect"/> object.</returns>
        public static TechnicianIndirect NewTechnicianIndirect()
        {
            // The permission checks here and in the other factories come before any data portal
            // call, so a refused user never reaches the database.
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TechnicianIndirect"));
            }
            return DataPortal.Create<TechnicianIndirect>();
        }

        /// <summary>
        /// Factory method. Loads an <see cref="TechnicianIndirect"/> object, based on the given indirectID.
        /// </summary>
        /// <param name="indirectID">The indirectID parameter of the TechnicianIndirect to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TechnicianIndirect"/> object.</returns>
        public static TechnicianIndirect Get(Int32 indirectID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TechnicianIndirect"));
            }
            return DataPortal.Fetch<TechnicianIndirect>(indirectID);
        }

        /// <summary>
        /// Factory method. Loads an <see cref="TechnicianIndirect"/> object, based on the given technicianID.
        /// </summary>
        /// <param name="technicianID">The technicianID parameter of the TechnicianIndirect to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TechnicianIndirect"/> object.</returns>
        public static TechnicianIndirect GetByTechnicianID(Int32 technicianID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TechnicianIndirect"));
            }
            // Wrapping the ID in Criteria sends the call to the technician overload of
            // DataPortal_Fetch. A bare int would be routed to the IndirectID overload instead.
            return DataPortal.Fetch<TechnicianIndirect>(new Criteria(technicianID));
        }
        
        /// <summary>
        /// Factory method. Saves a specified <see cref="TechnicianIndirect"/> object.
        /// </summary>
        /// <returns>A reference to the updated <see cref="TechnicianIndirect"/> object.</returns>
        public TechnicianIndirect Save()
        {
            // Delete and add each have their own check, but the edit check below is applied to
            // every save, including deletes and inserts.
            if (IsDeleted && !CanDeleteObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TechnicianIndirect"));
            }

            if (IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TechnicianIndirect"));
            }

            if (!CanEditObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TechnicianIndirect"));
            }

            return base.Save();
        }

        #region Object Data Access

        /// <summary>
        /// RunLocal makes creation run on the client. The creator is taken from the caller's
        /// identity, and the cast fails if that identity is not a ZENNOTIAIdentity.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity) ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianIndirectGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read. If no row comes back the fetch throws rather
                        // than returning an empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TechnicianIndirectGet, this);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianIndirectGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", criteria.TechnicianID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TechnicianIndirectGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dates go in through LoadProperty, which skips the UTC conversion in the setters, so the
        /// stored values stay in UTC as the database holds them. The original key IDs are copied
        /// from the values just loaded so CheckUpdate can later see whether the key moved. The
        /// checksum is taken last so it covers every field loaded above.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(IndirectIDProperty, rdr.GetInt32("IndirectID"));
            LoadProperty(IndirectRepairIDProperty, rdr.GetInt32("IndirectRepairID"));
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
            LoadProperty(OriginalIndirectRepairIDProperty, ReadProperty(IndirectRepairIDProperty));
            LoadProperty(OriginalTechnicianIDProperty, ReadProperty(TechnicianIDProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }


        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            Logger.Info("          TechnicianIndirect DataPortal_Insert");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // The duplicate check runs inside the transaction and before the insert, so a
                // second log-on of the same technician to the same indirect repair is refused and
                // nothing is written.
                CheckInsert(ReadProperty(IndirectRepairIDProperty), ReadProperty(TechnicianIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianIndirectInsert"))
                {
                    // OUTPUT
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_IndirectID", DbType.Int32));
                    // AUDIT
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // SetParameters adds the @p_ModifiedDate output parameter, so it must run
                    // before that value is read back below.
                    SetParameters(ctx, cmd);

                    using (BypassPropertyChecks)
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.TechnicianIndirectNew, this);
                    
                    // The key and audit dates come from the database, so they are loaded only
                    // after the row is written. The checksum is recomputed afterwards so it
                    // matches the stored row for the next concurrency check.
                    LoadProperty(IndirectIDProperty, (Int32)cmd.Parameters["@p_IndirectID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalIndirectRepairIDProperty, ReadProperty(IndirectRepairIDProperty));
                    LoadProperty(OriginalTechnicianIDProperty, ReadProperty(TechnicianIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            
                // This check runs after the insert and only writes a warning to the log. It never
                // stops the save.
                using (BypassPropertyChecks)
                    CheckSisterTable(TechnicianID, IndirectRepairID, ReadProperty(TransactionDateProperty));

            }
        }

        /// <summary>
        /// Values are read with ReadProperty, so dates are sent in their stored UTC form. The log
        /// line goes through the public property, so it shows TransactionDate in local time.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // AUTH
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity) ApplicationContext.User.Identity).UserId);
            // DATA
            cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectRepairID", ReadProperty(IndirectRepairIDProperty)));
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
            // AUDIT
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            using(BypassPropertyChecks)
                Logger.Info("          TechnicianIndirect DataPortal_Insert parameters: {0} - {1} - {2}", TechnicianID, IndirectRepairID, TransactionDate);
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("TechnicianIndirect\tDataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before the duplicate check, so a row that was changed or
                // removed elsewhere fails here first.
                CheckConcurrency(ReadProperty(IndirectIDProperty));

                CheckUpdate(ReadProperty(IndirectRepairIDProperty), ReadProperty(TechnicianIDProperty));
                
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianIndirectUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectID", ReadProperty(IndirectIDProperty)));
                    using (BypassPropertyChecks)
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.TechnicianIndirectUpdate, this);
                    
                    // Only ModifiedDate comes back from an update. The checksum is refreshed
                    // afterwards so that a second save of the same object still passes
                    // CheckConcurrency.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalIndirectRepairIDProperty, ReadProperty(IndirectRepairIDProperty));
                    LoadProperty(OriginalTechnicianIDProperty, ReadProperty(TechnicianIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));            
                }

            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("TechnicianIndirect\tDataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty(IndirectIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A delete compares checksums too, so a row that another user changed since this
                // copy was loaded cannot be deleted from here.
                CheckConcurrency(criteria);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianIndirectDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectID", criteria));
                    using (BypassPropertyChecks)
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.TechnicianIndirectDelete, this);
                }
            }
        }

        private void CheckInsert(int indirectRepairID, int technicianID)
        {
            bool addInProgress;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianIndirectGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectRepairID", indirectRepairID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", technicianID));
                    // Any non-null scalar counts as an existing row. The value itself is not used.
                    addInProgress = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (addInProgress)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// The date passed in must be the raw UTC value. The log message labels it UTC.
        /// </summary>
        private void CheckSisterTable(int technicianID, int indirectRepairID, DateTime utcTransactionDate)
        {
            // This may cause a techncian lock-out situation and installer might not be able to log on to labor.
            // This method is written to just notify us via log-file of this situation for further investigation.
            // We have a "workaround" for this situation, by opening the job in back-office, assigning the invalid sister row to the intended technician and saving the indirect repair, we can release the techncian lock and then redistribute the labor as intended.
            var addInProgress = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "maint.IndirectLaborCheck"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectRepairID", indirectRepairID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", technicianID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", utcTransactionDate));
                    addInProgress = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (addInProgress)
                Logger.Warning("*** Possible indirect labor technician lock-out situation, {0} - {1} - {2} UTC ***", technicianID, indirectRepairID, utcTransactionDate);
        }

        private void CheckUpdate(int indirectRepairID, int technicianID)
        {
            // When neither the repair ID nor the technician ID changed, the existing row would
            // match itself. The duplicate check is therefore run only when the key pair moved.
            var keyChanged = Function.GetChangeState(
                        ReadProperty(OriginalIndirectRepairIDProperty)
                    , indirectRepairID
                    , ReadProperty(OriginalTechnicianIDProperty)
                    , technicianID
                );

            if (keyChanged.Equals(ChangeState.Unchanged))
                return;

            CheckInsert(indirectRepairID, technicianID);
        }

        /// <summary>
        /// The row is reloaded into a separate instance, and its checksum is compared with the one
        /// taken when this copy was loaded. A missing row and a changed row raise different errors.
        /// </summary>
        private void CheckConcurrency(int indirectID)
        {
            TechnicianIndirect temp = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianIndirectGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectID", indirectID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            temp = new TechnicianIndirect(rdr);
                        }
                    }
                }
            }

            if (Equals(temp, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TechnicianIndirect"), this);

            // Both checksums come from the same Fetch path. Any field that differs, including the
            // dates, counts as a conflict.
            if (!ReadProperty(Crc32Property).Equals(temp.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TechnicianIndirect"), this);
        }

        #endregion

        /// <summary>
        /// The names registered here must match the reader column names used in Fetch.
        /// </summary>
        private static readonly PropertyInfo<Int32> IndirectIDProperty = RegisterProperty<Int32>(typeof(TechnicianIndirect), new PropertyInfo<Int32>("IndirectID", "Indirect ID"));
        private static readonly PropertyInfo<Int32> IndirectRepairIDProperty = RegisterProperty<Int32>(typeof(TechnicianIndirect), new PropertyInfo<Int32>("IndirectRepairID", "Indirect Repair ID"));
        private static readonly PropertyInfo<Int32> TechnicianIDProperty = RegisterProperty<Int32>(typeof(TechnicianIndirect), new PropertyInfo<Int32>("TechnicianID", "Technician ID"));
        private static readonly PropertyInfo<Int32> LaborShiftIDProperty = RegisterProperty<Int32>(typeof(TechnicianIndirect), new PropertyInfo<Int32>("LaborShiftID", "Labor Shift ID"));
        private static readonly PropertyInfo<DateTime> LaborShiftStartTimeProperty = RegisterProperty<DateTime>(typeof(TechnicianIndirect), new PropertyInfo<DateTime>("LaborShiftStartTime", "Labor Shift Start Time"));
        private static readonly PropertyInfo<DateTime> LaborShiftEndTimeProperty = RegisterProperty<DateTime>(typeof(TechnicianIndirect), new PropertyInfo<DateTime>("LaborShiftEndTime", "Labor Shift End Time"));
        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(typeof(TechnicianIndirect), new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));
        private static readonly PropertyInfo<Int32> LaborShiftBitMaskProperty = RegisterProperty<Int32>(typeof(TechnicianIndirect), new PropertyInfo<Int32>("LaborShiftBitMask", "Labor Shift Bit Mask"));
        private static readonly PropertyInfo<Int32> MaintShopIDProperty = RegisterProperty<Int32>(typeof(TechnicianIndirect), new PropertyInfo<Int32>("MaintShopID", "Maintenance Shop ID"));
        private static readonly PropertyInfo<Int32> LaborRateTypeIDProperty = RegisterProperty<Int32>(typeof(TechnicianIndirect), new PropertyInfo<Int32>("LaborRateTypeID", "Labor Rate Type ID"));
        private static readonly PropertyInfo<Decimal> HourlyRateProperty = RegisterProperty<Decimal>(typeof(TechnicianIndirect), new PropertyInfo<Decimal>("HourlyRate", "Hourly Rate"));
        private static readonly PropertyInfo<Decimal> OvertimeMultiplierProperty = RegisterProperty<Decimal>(typeof(TechnicianIndirect), new PropertyInfo<Decimal>("OvertimeMultiplier", "Overtime Multiplier"));
        private static readonly PropertyInfo<Int32> CreatedUserIDProperty = RegisterProperty<Int32>(typeof(TechnicianIndirect), new PropertyInfo<Int32>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(TechnicianIndirect), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<Int32> ModifiedUserIDProperty = RegisterProperty<Int32>(typeof(TechnicianIndirect), new PropertyInfo<Int32>("ModifiedUserID", "Modified User ID"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(TechnicianIndirect), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> OriginalIndirectRepairIDProperty = RegisterProperty<int>(typeof(TechnicianIndirect), new PropertyInfo<int>("OriginalIndirectRepairID", "Original Indirect Repair ID"));
        private static readonly PropertyInfo<int> OriginalTechnicianIDProperty = RegisterProperty<int>(typeof(TechnicianIndirect), new PropertyInfo<int>("OriginalTechnicianID", "Original Technician ID"));

        // Concurrency
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TechnicianIndirect), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        #endregion

        #region Serializable Criteria Class

        /// <summary>
        /// Serializable criteria class for generated remote method calls.
        /// If this class is user-created it will be preserved.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            #region Variable Declaration

            /// <summary>
            /// Serializable, so the technician ID survives the trip across the data portal.
            /// </summary>
            private readonly int _technicianID;

            #endregion

            #region Property Declaration

            public int TechnicianID
            {
                get { return _technicianID; }
            }

            #endregion

            public Criteria(int technicianID)
            {
                _technicianID = technicianID;
            }
        }

        #endregion

        /// <summary>
        /// Returns the overtime hours from the IndirectLabor as it was after saving, not from the
        /// instance passed in.
        /// </summary>
        public static decimal LogOff(IndirectLabor indirectLabor, TechnicianIndirect technicianIndirect)
        {
            var command = DataPortal.Execute(new LogOffIndirectLaborCommand(indirectLabor, technicianIndirect));
            return command.OverTimeHours;
        }

        #region Serializable Command Class

        [Serializable]
        private class LogOffIndirectLaborCommand : CommandBase<LogOffIndirectLaborCommand>
        {

            private IndirectLabor _indirectLabor;
            private readonly TechnicianIndirect _technicianIndirect;
            private decimal _overTimeHours;

            public decimal OverTimeHours
            {
                get { return _overTimeHours; }
            }

            public LogOffIndirectLaborCommand(IndirectLabor indirectLabor, TechnicianIndirect technicianIndirect)
            {
                _indirectLabor = indirectLabor;
                _technicianIndirect = technicianIndirect;
            }

            // **** DataPortal method that is run on server
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // Both saves share one transaction. If deleting the technician row fails, the
                // labor save is rolled back as well.
                using (ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Save returns a new instance, so the field is replaced. Overtime is then read
                    // from the saved copy rather than the stale one.
                    _indirectLabor = _indirectLabor.Save();
                    // The record is marked deleted and then saved, which runs
                    // DataPortal_DeleteSelf with its concurrency check.
                    _technicianIndirect.Delete();
                    _technicianIndirect.Save();
                    _overTimeHours = _indirectLabor.OvertimeHours;
                }
            }
        }

        #endregion
    }
}
