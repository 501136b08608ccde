/*
 * Holds one warranty claim row as a CSLA editable business object. Static factories check asset
 * permissions and then go through the data portal, which calls the DataPortal_ methods here to run
 * the Asset.WarrantyClaim stored procedures. Fetch fills the fields from a reader and ends by
 * storing a checksum of the loaded fields in Crc32. Before an update or delete, CheckConcurrency
 * reads the row again into a second instance and compares checksums, refusing the write when they
 * differ. Date fields hold UTC and are converted to local time only in the public getters and
 * setters.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Core;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Marked Serializable because CSLA business objects must be serializable to travel through the
    /// data portal.
    /// </summary>
    [Serializable]
    public class WarrantyClaim : BusinessBase<WarrantyClaim>
    {
        public int WarrantyClaimID
        {
            // There is no setter: the ID is loaded only by Fetch or from the insert's output
            // parameter, so it stays 0 on a new object until it is inserted.
            get { return GetProperty(WarrantyClaimIDProperty); }
        }

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        public int AssetWarrantyCategoryID
        {
            get { return GetProperty(AssetWarrantyCategoryIDProperty); }
            set { SetProperty(AssetWarrantyCategoryIDProperty, value); }
        }

        public int AssetWarrantyTypeID
        {
            get { return GetProperty(AssetWarrantyTypeIDProperty); }
            set { SetProperty(AssetWarrantyTypeIDProperty, value); }
        }

        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        public String VendorWarrantyClaimNumber
        {
            get { return GetProperty(VendorWarrantyClaimNumberProperty); }
            set { SetProperty(VendorWarrantyClaimNumberProperty, value); }
        }

        public Decimal ClaimCost
        {
            get { return GetProperty(ClaimCostProperty); }
            set { SetProperty(ClaimCostProperty, value); }
        }

        public DateTime SubmittedDate
        {
            // The field holds UTC, so SetParameters sends the UTC value while callers see and set
            // local time.
            get { return Function.ToLocalTime(GetProperty(SubmittedDateProperty)); }
            set { SetProperty(SubmittedDateProperty, Function.ToUtc(value)); }
        }

        public Decimal? RecoveredCost
        {
            get { return GetProperty(RecoveredCostProperty); }
            set { SetProperty(RecoveredCostProperty, value); }
        }

        public DateTime? RecoveredDate
        {
            // Same UTC-in-field rule as SubmittedDate, applied to a nullable value.
            get { return Function.ToLocalTime(GetProperty(RecoveredDateProperty)); }
            set { SetProperty(RecoveredDateProperty, Function.ToUtc(value)); }
        }

        public int ClaimStatusID
        {
            get { return GetProperty(ClaimStatusIDProperty); }
            set { SetProperty(ClaimStatusIDProperty, value); }
        }

        public String ClaimDesc
        {
            get { return GetProperty(ClaimDescProperty); }
            set { SetProperty(ClaimDescProperty, value); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        public String AssetWarrantyType
        {
            get { return GetProperty(AssetWarrantyTypeProperty); }
        }

        public String AssetWarrantyCategory
        {
            get { return GetProperty(AssetWarrantyCategoryProperty); }
        }

        /// <summary>
        /// Read-only: set only from Function.GetChecksum after a fetch, insert or update, and
        /// compared by CheckConcurrency with the checksum of a freshly read row.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        protected override void AddBusinessRules()
        {
            // A MinValue of 1 on each ID makes a new object invalid until that ID is set, because
            // its int fields start at 0; for example, AssetID 0 breaks the rule and 1 passes.
            BusinessRules.AddRule(new MinValue<int>(AssetIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(DocumentIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(AssetWarrantyCategoryIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(AssetWarrantyTypeIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(VendorIDProperty, 1));
            // Text limits: a 31-character claim number or a 251-character description breaks its
            // rule.
            BusinessRules.AddRule(new MaxLength(VendorWarrantyClaimNumberProperty, 30));
            BusinessRules.AddRule(new MinValue<int>(ClaimStatusIDProperty, 1));
            BusinessRules.AddRule(new MaxLength(ClaimDescProperty, 250));

            // Allows ClaimCost from 0 to 999999999999999.999, which is 15 integer digits and 3
            // decimals; 1000000000000000 fails the maximum and -0.01 fails the minimum.
            // RecoveredCost has no rules.
            BusinessRules.AddRule(new MaxValue<decimal>(ClaimCostProperty, 999999999999999.999m));
            BusinessRules.AddRule(new MinValue<decimal>(ClaimCostProperty, 0));
        }

        #region Properties

        /// <summary>
        /// These PropertyInfo fields are the keys used with GetProperty, SetProperty, LoadProperty
        /// and ReadProperty. Registering each one through a lambda ties it to the public property
        /// name.
        /// </summary>
        private static readonly PropertyInfo<int> WarrantyClaimIDProperty = RegisterProperty<int>(c => c.WarrantyClaimID);
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        private static readonly PropertyInfo<int> AssetWarrantyCategoryIDProperty = RegisterProperty<int>(c => c.AssetWarrantyCategoryID);
        private static readonly PropertyInfo<int> AssetWarrantyTypeIDProperty = RegisterProperty<int>(c => c.AssetWarrantyTypeID);
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);

        private static readonly PropertyInfo<String> VendorWarrantyClaimNumberProperty = RegisterProperty<String>(c => c.VendorWarrantyClaimNumber);
        private static readonly PropertyInfo<Decimal> ClaimCostProperty = RegisterProperty<Decimal>(c => c.ClaimCost);
        private static readonly PropertyInfo<DateTime> SubmittedDateProperty = RegisterProperty<DateTime>(c => c.SubmittedDate);

        private static readonly PropertyInfo<Decimal?> RecoveredCostProperty = RegisterProperty<Decimal?>(c => c.RecoveredCost);
        private static readonly PropertyInfo<DateTime?> RecoveredDateProperty = RegisterProperty<DateTime?>(c => c.RecoveredDate);
        private static readonly PropertyInfo<int> ClaimStatusIDProperty = RegisterProperty<int>(c => c.ClaimStatusID);
        private static readonly PropertyInfo<String> ClaimDescProperty = RegisterProperty<String>(c => c.ClaimDesc);
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);

        private static readonly PropertyInfo<String> AssetWarrantyTypeProperty = RegisterProperty<String>(c => c.AssetWarrantyType);
        private static readonly PropertyInfo<String> AssetWarrantyCategoryProperty = RegisterProperty<String>(c => c.AssetWarrantyCategory);
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Private, so outside callers must go through the static factories and the data portal.
        /// </summary>
        private WarrantyClaim()
        { /* require use of factory methods */ }

        #endregion Constructor

        #region Factory Methods

        /// <summary>
        /// Builds an instance from a reader that is already positioned on a row, as
        /// CheckConcurrency does. MarkOld runs first so the object counts as existing rather than
        /// new, and Fetch then loads it and computes its Crc32.
        /// </summary>
        internal WarrantyClaim(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        // called to manage object identity
        protected override object GetIdValue()
        {
            // A new object returns 0 here until DataPortal_Insert loads the generated ID.
            return ReadProperty(WarrantyClaimIDProperty);
        }

        /// <summary>
        /// Adding and editing both need AssetWarrantyClaimEdit, while viewing and deleting each
        /// have their own permission.
        /// </summary>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AssetWarrantyClaimEdit);
        }

        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetWarrantyClaimView);
        }

        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.AssetWarrantyClaimEdit);
        }

        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetWarrantyClaimDelete);
        }

        /// <summary>
        /// The permission check runs before the data portal, which then calls DataPortal_Create.
        /// </summary>
        public static WarrantyClaim NewWarrantyClaim()
        {
            if (CanAddObject() == false)
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "WarrantyClaim"));
            }
            return DataPortal.Create<WarrantyClaim>();
        }

        public static WarrantyClaim Get(int warrantyClaimID)
        {
            if (CanGetObject() == false)
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WarrantyClaim"));
            }
            // The int criteria reaches DataPortal_Fetch(int).
            return DataPortal.Fetch<WarrantyClaim>(warrantyClaimID);
        }

        /// <summary>
        /// Obsolete with error set to true makes any call to this method a compile error.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int warrantyClaimID)
        {
            if (CanDeleteObject() == false)
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "WarrantyClaim"));
            }
            DataPortal.Delete<WarrantyClaim>(new SingleCriteria<WarrantyClaim, int>(warrantyClaimID));
        }

        /// <summary>
        /// A deleted object needs delete permission and a new one needs add permission. Every save,
        /// including new and deleted objects, also needs edit permission, so a user with delete but
        /// no edit permission cannot save a deleted claim.
        /// </summary>
        public WarrantyClaim Save()
        {
            if (IsDeleted && CanDeleteObject() == false)
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "WarrantyClaim"));
            }
            if (IsNew && CanAddObject() == false)
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "WarrantyClaim"));
            }
            if (CanEditObject() == false)
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "WarrantyClaim"));
            }
            // The data portal picks insert, update or delete-self from IsNew and IsDeleted. It
            // returns the resulting object, so callers should keep the returned instance.
            return base.Save();
        }

        /// <summary>
        /// RunLocal makes create run on the client without a database call. CreatedUserID comes
        /// from the current identity, whose cast throws InvalidCastException for any other identity
        /// type.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
            // Runs all rules against the default values, so the object starts with broken rules
            // for every unset ID.
            CheckObjectRules();
        }

        #endregion Factory Methods

        #region Data Access

        /// <summary>
        /// Reads a single claim by ID. Only the first row is read, and a missing row raises a
        /// DataPortalException with the WarrantyClaimGet message rather than leaving an empty
        /// object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimID", criteria));
                using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.WarrantyClaimGet, this);
            }
        }

        /// <summary>
        /// Column names must match the result set of Asset.WarrantyClaimGet. Nullable getters are
        /// used for the columns that may be null.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(WarrantyClaimIDProperty, dr.GetInt32("WarrantyClaimID"));
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(DocumentIDProperty, dr.GetInt32("DocumentID"));
            LoadProperty(AssetWarrantyCategoryIDProperty, dr.GetInt32("AssetWarrantyCategoryID"));
            LoadProperty(AssetWarrantyTypeIDProperty, dr.GetInt32("AssetWarrantyTypeID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(VendorWarrantyClaimNumberProperty, dr.GetNullableString("VendorWarrantyClaimNumber"));
            LoadProperty(ClaimCostProperty, dr.GetDecimal("ClaimCost"));
            LoadProperty(SubmittedDateProperty, dr.GetDateTime("SubmittedDate"));
            LoadProperty(RecoveredCostProperty, dr.GetNullableDecimal("RecoveredCost"));
            LoadProperty(RecoveredDateProperty, dr.GetNullableDateTime("RecoveredDate"));
            LoadProperty(ClaimStatusIDProperty, dr.GetInt32("ClaimStatusID"));
            LoadProperty(ClaimDescProperty, dr.GetNullableString("ClaimDesc"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
            LoadProperty(AssetWarrantyTypeProperty, dr.GetString("AssetWarrantyType"));
            LoadProperty(AssetWarrantyCategoryProperty, dr.GetString("AssetWarrantyCategory"));
            // Computed last, so the checksum covers every value loaded above.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// Runs inside a TransactionScope, so the insert commits or rolls back as one unit.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimInsert"))
            {
                // SetParameters adds the shared inputs and the @p_ModifiedDate output. The insert
                // then adds its own outputs for the new ID and created date, plus the creating
                // user.
                SetParameters(ctx, cmd);

                cmd.Parameters.Add(ctx.CreateOutParameter("@p_WarrantyClaimID", DbType.Int32));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                // The affected-row count is checked before any output parameter is read.
                Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyClaimNew, this);
                LoadProperty(WarrantyClaimIDProperty, (int)cmd.Parameters["@p_WarrantyClaimID"].Value);
                LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                // This output parameter was added by SetParameters.
                LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                // Recomputed after the generated ID and dates are loaded, so the next concurrency
                // check matches the row as stored.
                LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Checked before the update runs, using its own connection. It throws if the row
                // is gone or has changed since this object last loaded or saved it.
                CheckConcurrency(ReadProperty(WarrantyClaimIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // Added after the shared parameters; the procedure identifies the row to
                    // update by this ID.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimID", ReadProperty(WarrantyClaimIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyClaimUpdate, this);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Recomputed so the next save compares against the state after this update.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // ModifiedUserID is loaded from the current identity before it is read into
            // @p_ModifiedUserID. Both insert and update therefore record the saving user, and the
            // object keeps that value afterward.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCategoryID", ReadProperty(AssetWarrantyCategoryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyTypeID", ReadProperty(AssetWarrantyTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorWarrantyClaimNumber", ReadProperty(VendorWarrantyClaimNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ClaimCost", ReadProperty(ClaimCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SubmittedDate", ReadProperty(SubmittedDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RecoveredCost", ReadProperty(RecoveredCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RecoveredDate", ReadProperty(RecoveredDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ClaimDesc", ReadProperty(ClaimDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ClaimStatusID", ReadProperty(ClaimStatusIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            // Read back by both DataPortal_Insert and DataPortal_Update after the command
            // executes.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("WarrantyClaim DataPortal_DeleteSelf");
            // Passes its own ID, so a delete through Save runs the same concurrency and
            // foreign-key checks as a delete by criteria.
            DataPortal_Delete(ReadProperty(WarrantyClaimIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Concurrency is checked first. Any referencing row, meaning a count above 0, then
                // stops the delete with DatabaseForeignKeyError before the procedure runs.
                CheckConcurrency(criteria);
                if (ForeignKeyInfoList.GetForeignKeyCount("WarrantyClaimID", ReadProperty(WarrantyClaimIDProperty)) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimID", criteria));

                    // A row-count check on the delete, as with insert and update.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyClaimDelete, this);
                }
            }
        }

        /// <summary>
        /// Loads the current row into a new instance, whose constructor computes its Crc32 from the
        /// stored values. That value is compared with this object's Crc32, which was set at the
        /// last fetch, insert or update and is not changed by local edits. For example, if another
        /// user changed ClaimCost after this object was loaded, the checksums differ and the write
        /// is refused.
        /// </summary>
        private void CheckConcurrency(int warrantyClaimID)
        {
            WarrantyClaim current = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyClaimID", warrantyClaimID));
                using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    if (dr.Read()) current = new WarrantyClaim(dr);
            }
            // No row for the ID means the claim was deleted elsewhere, so EntityNotExist is
            // raised.
            if (object.Equals(current, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "WarrantyClaim"), this);
            // The Equals(false) test is true when the checksums do not match.
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "WarrantyClaim"), this);
        }


        #endregion Data Access
    }
}
