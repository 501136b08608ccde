/*
 * Holds the Veu analysis settings as a CSLA editable object, together with a child
 * VeuEmailNotificationList of email recipients. Get runs accounting.VeuAnalysisSettingsGet with no
 * criteria and loads the settings row, then loads the recipients from the next result set. Save
 * checks the static permission methods before CSLA routes to DataPortal_Insert, DataPortal_Update
 * or DataPortal_DeleteSelf. Insert and update send the four editable fields through SetValues and
 * write the settings row, then have the child list write its own deletions and inserts, and
 * finally recompute Crc32. PerformAnalysis is a separate static entry point that only runs the
 * analysis procedure.
 */
using FASTER.Application.Common;
using FASTER.Application.Security;
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Security;
using Csla;
using Csla.Data;

namespace FASTER.Business.Accounting
{
    [Serializable]
    public class VeuAnalysisSchedule : BusinessBase<VeuAnalysisSchedule>
    {
        /// <summary>
        /// Key of the settings row, filled only by Fetch or by the insert's output parameter,
        /// because the private setter uses LoadProperty.
        /// </summary>
        public static readonly PropertyInfo<int> VeuAnalysisSettingsIDProperty = RegisterProperty<int>(c => c.VeuAnalysisSettingsID);

        public int VeuAnalysisSettingsID
        {
            get { return GetProperty(VeuAnalysisSettingsIDProperty); }
            private set { LoadProperty(VeuAnalysisSettingsIDProperty, value); }
        }

        public static readonly PropertyInfo<string> VeuBasedOnProperty = RegisterProperty<string>(c => c.VeuBasedOn);

        /// <summary>
        /// Editable fields like this one go through SetProperty, which marks the object dirty and
        /// runs any rules; VeuBasedOn, IncludeClosedDisposedAssets, NextRunDateTime and EmailFrom
        /// are the only values SetValues sends to the database.
        /// </summary>
        public string VeuBasedOn
        {
            get { return GetProperty(VeuBasedOnProperty); }
            set { SetProperty(VeuBasedOnProperty, value); }
        }

        public static readonly PropertyInfo<bool> IncludeClosedDisposedAssetsProperty = RegisterProperty<bool>(c => c.IncludeClosedDisposedAssets);

        public bool IncludeClosedDisposedAssets
        {
            get { return GetProperty(IncludeClosedDisposedAssetsProperty); }
            set { SetProperty(IncludeClosedDisposedAssetsProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> NextRunDateTimeProperty = RegisterProperty<DateTime>(c => c.NextRunDateTime);

        public DateTime NextRunDateTime
        {
            get { return GetProperty(NextRunDateTimeProperty); }
            set { SetProperty(NextRunDateTimeProperty, value); }
        }

        public static readonly PropertyInfo<string> EmailFromProperty = RegisterProperty<string>(c => c.EmailFrom);

        public string EmailFrom
        {
            get { return GetProperty(EmailFromProperty); }
            set { SetProperty(EmailFromProperty, value); }
        }

        /// <summary>
        /// The audit fields have public setters but are never sent by SetValues; the user ids
        /// written on save come from CreatedUserId on insert and from the current identity on
        /// update.
        /// </summary>
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            set { SetProperty(CreatedDateProperty, value); }
        }

        public static readonly PropertyInfo<int> CreatedUserIdProperty = RegisterProperty<int>(c => c.CreatedUserId);

        public int CreatedUserId
        {
            get { return GetProperty(CreatedUserIdProperty); }
            set { SetProperty(CreatedUserIdProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            set { SetProperty(ModifiedDateProperty, value); }
        }

        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            set { SetProperty(ModifiedUserIDProperty, value); }
        }

        public static readonly PropertyInfo<string> UserNameProperty = RegisterProperty<string>(c => c.UserName);

        public string UserName
        {
            get { return GetProperty(UserNameProperty); }
            // LoadProperty here means assigning UserName neither marks the object dirty nor runs
            // rules; the value only comes from the fetched row.
            set { LoadProperty(UserNameProperty, value); }
        }

        public static readonly PropertyInfo<VeuEmailNotificationList> VeuEmailNotificationListProperty = RegisterProperty<VeuEmailNotificationList>(c => c.VeuEmailNotificationList);

        /// <summary>
        /// Set at create or fetch and never replaced from outside; the parent writes it through the
        /// list's internal Update rather than through a Save of its own.
        /// </summary>
        public VeuEmailNotificationList VeuEmailNotificationList
        {
            get { return GetProperty(VeuEmailNotificationListProperty); }
            private set { LoadProperty(VeuEmailNotificationListProperty, value); }
        }

        /// <summary>
        /// NotUndoable keeps the checksum out of CSLA undo snapshots, so cancelling an edit does
        /// not roll it back.
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
            private set { LoadProperty(Crc32Property, value); }
        }

        private VeuAnalysisSchedule()
        { }

        //Fetch
        internal VeuAnalysisSchedule(SafeDataReader rdr)
        {
            // MarkOld runs before the values are loaded so the object counts as existing, and a
            // later Save goes to DataPortal_Update.
            MarkOld();
            Fetch(rdr);
        }

        protected override object GetIdValue()
        {
            // The settings id is the value CSLA uses as this object's identity.
            return ReadProperty(VeuAnalysisSettingsIDProperty);
        }

        /// <summary>
        /// Each of the four permission checks returns true unconditionally; the factories and Save
        /// consult them before any data access.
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

        public static VeuAnalysisSchedule NewVeuAnalysisSchedule()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VehicleEquivalencyAnalysisSchedule"));

            return DataPortal.Create<VeuAnalysisSchedule>();
        }

        public static VeuAnalysisSchedule Get()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VehicleEquivalencyAnalysisSchedule"));

            // Takes no criteria, so DataPortal_Fetch below reads whatever row the get procedure
            // returns first.
            return DataPortal.Fetch<VeuAnalysisSchedule>();
        }

        public VeuAnalysisSchedule Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "VehicleEquivalencyAnalysisSchedule"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VehicleEquivalencyAnalysisSchedule"));

            // The edit check applies to every save, including deletes and inserts, after the more
            // specific delete and add checks.
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "VehicleEquivalencyAnalysisSchedule"));

            // CSLA's Save picks DataPortal_Insert, DataPortal_Update or DataPortal_DeleteSelf from
            // IsNew and IsDeleted.
            return base.Save();
        }

        /// <summary>
        /// RunLocal keeps creation in the calling process instead of sending it through a remote
        /// data portal; nothing here touches the database.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Inside BypassPropertyChecks the setter calls act like LoadProperty, so
            // CheckObjectRules at the end runs the object's rules once over the finished state.
            using (BypassPropertyChecks)
            {
                // Requires the current principal to carry a ZENNOTIAIdentity; any other identity
                // type makes this cast throw.
                CreatedUserId = ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId;
                // Starts with an empty child list so DataPortal_Insert can call Update on it.
                VeuEmailNotificationList = VeuEmailNotificationList.NewVeuEmaiNotificationList();
                CheckObjectRules();
            }
        }

        private void DataPortal_Fetch()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "accounting.VeuAnalysisSettingsGet"))
                {
                    using (var reader = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // When the first result set has a row, Fetch loads it and moves on to the
                        // recipients itself, and the method returns. The NextResult branch runs
                        // only when that first result set is empty, and the settings fields then
                        // keep their defaults.
                        if (reader.Read())
                        {
                            Fetch(reader); //first result set should always exist
                            return;
                        }
                        if (reader.NextResult())
                            LoadProperty(VeuEmailNotificationListProperty, VeuEmailNotificationList.GetVeuEmailNotificationList(reader)); //second result set
                    }
                }
            }
        }

        /// <summary>
        /// Reads the settings row by column name and then advances the reader to the recipient
        /// result set, so the procedure must return the settings row before the recipients. The
        /// checksum comes last, after every field and the list are loaded.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            using (BypassPropertyChecks)
            {
                VeuAnalysisSettingsID = rdr.GetInt32("VeuAnalysisSettingsID");
                VeuBasedOn = rdr.GetString("VeuBasedOn");
                IncludeClosedDisposedAssets = rdr.GetBoolean("IncludeClosedDisposedAssets");
                NextRunDateTime = rdr.GetDateTime("NextRunDateTime");
                EmailFrom = rdr.GetString("EmailFrom");
                CreatedDate = rdr.GetDateTime("CreatedDate");
                CreatedUserId = rdr.GetInt32("CreatedUserId");
                ModifiedDate = rdr.GetDateTime("ModifiedDate");
                ModifiedUserID = rdr.GetInt32("ModifiedUserID");
                UserName = rdr.GetString("UserName");

                rdr.NextResult();
                VeuEmailNotificationList = VeuEmailNotificationList.GetVeuEmailNotificationList(rdr);

                Crc32 = Function.GetChecksum(FieldManager);
            }
        }

        /// <summary>
        /// The TransactionScope wraps the settings insert and the child list's writes, so they
        /// commit or roll back together.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "accounting.VeuAnalysisSettingsInsert"))
                {
                    SetValues(ctx, cmd);

                    // Output parameter the procedure fills with the new row's key.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_VeuAnalysisSettingsID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserId", ReadProperty(CreatedUserIdProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VehicleEquivalencyAnalysisScheduleNew, this);

                    // Output values can only be read after ExecuteNonQuery has run, so the new key
                    // is loaded here, before the children are written.
                    LoadProperty(VeuAnalysisSettingsIDProperty, (int)cmd.Parameters["@p_VeuAnalysisSettingsID"].Value);
                    // The list writes only its deleted and new items; Insert passes nothing but
                    // the person id.
                    ReadProperty(VeuEmailNotificationListProperty).Update();
                    // Recomputed after the write so the checksum matches the values just saved.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "accounting.VeuAnalysisSettingsUpdate"))
                {
                    SetValues(ctx, cmd);

                    cmd.Parameters.Add(ctx.CreateParameter("@p_VeuAnalysisSettingsID", ReadProperty(VeuAnalysisSettingsIDProperty)));
                    // The modifying user is taken from the current identity, not from the
                    // ModifiedUserID property; a principal without a ZENNOTIAIdentity makes this
                    // cast throw.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VehicleEquivalencyAnalysisScheduleUpdate, this);

                    ReadProperty(VeuEmailNotificationListProperty).Update();
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update; each caller then adds its own key or user parameter after
        /// these four.
        /// </summary>
        void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_VeuBasedOn", ReadProperty(VeuBasedOnProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IncludeClosedDisposedAssets", ReadProperty(IncludeClosedDisposedAssetsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_NextRunDateTime", ReadProperty(NextRunDateTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EmailFrom", ReadProperty(EmailFromProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Runs the delete with property checks bypassed; the TransactionScope spans the delete
            // procedure call.
            using (BypassPropertyChecks)
            {
                DataPortal_Delete();
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "accounting.VeuAnalysisSettingsDelete"))
                {
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VehicleEquivalencyAnalysisScheduleDelete, this);
                }
            }
        }

        #region Efficiency Analysis


        /// <summary>
        /// Static and independent of any loaded settings: it runs the analysis procedure inside a
        /// TransactionScope and discards the affected-row count.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        public static void PerformAnalysis()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "accounting.VeuAnalysisProcess"))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        #endregion
    }
}
