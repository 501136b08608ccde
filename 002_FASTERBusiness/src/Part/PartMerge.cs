/*
 * Holds one part-merge record (source part, merged detail, target storeroom and part number,
 * reason, comment, audit fields) and reads and writes it through the Inventory.PartMerge stored
 * procedures. The static factories check permissions and go through the CSLA data portal to
 * DataPortal_Create or DataPortal_Fetch. Save checks permissions and lets CSLA route to
 * DataPortal_Insert or DataPortal_Update; a PartMergeList reaches the update through Child_Update.
 * Loading and saving store Function.GetChecksum's result for the field manager in Crc32, and
 * CheckConcurrency rereads the row before each update and refuses to write when that checksum
 * differs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Part
{
    /// <summary>
    /// PartMerge (editable root object).<br/>
    /// </summary>
    [Serializable]
    public class PartMerge : BusinessBase<PartMerge>
    {
        #region Static Fields

        /// <summary>
        /// Registered CSLA properties keep their values in the field manager, which Fetch, insert
        /// and update pass as a whole to Function.GetChecksum.
        /// </summary>
        private static readonly PropertyInfo<int> PartMergeIDProperty = RegisterProperty<int>(c => c.PartMergeID);
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        private static readonly PropertyInfo<int> MergedPartDetailIDProperty = RegisterProperty<int>(c => c.MergedPartDetailID);
        private static readonly PropertyInfo<int?> MergeReasonIDProperty = RegisterProperty<int?>(c => c.MergeReasonID);
        private static readonly PropertyInfo<string> MergeCommentProperty = RegisterProperty<string>(c => c.MergeComment);
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        private static readonly PropertyInfo<string> MergedIntoStoreroomProperty = RegisterProperty<string>(c => c.MergedIntoStoreroom);
        private static readonly PropertyInfo<string> MergedIntoPartNumberProperty = RegisterProperty<string>(c => c.MergedIntoPartNumber);

        /// <summary>
        /// Crc32 is set only by LoadProperty in Fetch, DataPortal_Insert and DataPortal_Update.
        /// Editing properties leaves it unchanged, so it keeps describing the row as last read or
        /// written.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        #endregion

        #region Properties

        /// <summary>
        /// Primary Key
        /// </summary>
        public int PartMergeID
        {
            // Read-only here; set only from a fetched row or from the insert's @p_PartMergeID
            // output.
            get { return GetProperty(PartMergeIDProperty); }
        }

        /// <summary>
        /// (Required)
        /// </summary>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        /// <summary>
        /// (Required)
        /// </summary>
        public int MergedPartDetailID
        {
            get { return GetProperty(MergedPartDetailIDProperty); }
            set { SetProperty(MergedPartDetailIDProperty, value); }
        }

        public int? MergeReasonID
        {
            get { return GetProperty(MergeReasonIDProperty); }
            set { SetProperty(MergeReasonIDProperty, value); }
        }

        public string MergeComment
        {
            get { return GetProperty(MergeCommentProperty); }
            set { SetProperty(MergeCommentProperty, value); }
        }

        /// <summary>
        /// Set in DataPortal_Create from the current identity and sent only on insert; the update
        /// parameters leave it out.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public DateTime CreatedDate
        {
            // The field holds the value as read from the database or insert output. Only this
            // getter passes it through Function.ToLocalTime, so the field manager and the checksum
            // see the unconverted value.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// Overwritten with the current identity's user ID in SetParameters before every insert and
        /// update.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Gets or sets the storeroom the part was merged into.
        /// </summary>
        /// <value>The storeroom.</value>
        public string MergedIntoStoreroom
        {
            get { return GetProperty(MergedIntoStoreroomProperty); }
            set { SetProperty(MergedIntoStoreroomProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Part Number.
        /// </summary>
        /// <value>The part number.</value>
        public string MergedIntoPartNumber
        {
            get { return GetProperty(MergedIntoPartNumberProperty); }
            set { SetProperty(MergedIntoPartNumberProperty, value); }
        }

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Business Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // A new object starts with PartID and MergedPartDetailID at 0, so it breaks the
            // MinValue 1 rules until both are set; MergeComment is limited to 120 characters.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(MergeCommentProperty, 120));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(MergedPartDetailIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(PartIDProperty, 1));
        }

        #endregion

        #region Private Constructors

        private PartMerge()
        {
        }

        /// <summary>
        /// Builds an existing object from the current reader row. MarkOld makes a later save go to
        /// DataPortal_Update, not insert, and CheckConcurrency uses this constructor to get a fresh
        /// copy of the stored row.
        /// </summary>
        internal PartMerge(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Same as the constructor above, but when isChild is true it marks the object as a child,
        /// which is saved through its parent list; PartMergeList passes true.
        /// </summary>
        internal PartMerge(NullableDataReader rdr, bool isChild)
        {
            MarkOld();
            if (isChild.Equals(true))
                MarkAsChild();

            Fetch(rdr);
        }

        protected override object GetIdValue()
        {
            // The primary key serves as the identity CSLA uses for this object.
            return ReadProperty(PartMergeIDProperty);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Can the current user retrieve objects of this type?
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Can the current user create new objects of this type?
        /// </summary>
        public static bool CanAddObject()
        {
            return PartPermission.Check(PartPerm.PartMergeEdit);
        }

        /// <summary>
        /// Can the current user edit objects of this type?
        /// </summary>
        public static bool CanEditObject()
        {
            return PartPermission.Check(PartPerm.PartMergeEdit);
        }

        /// <summary>
        /// Create PartMerge.
        /// </summary>
        public static PartMerge NewPartMerge()
        {
            // The PartMergeEdit permission is checked before the data portal is called, so an
            // unauthorized caller gets a SecurityException and no object.
            if (!CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "PartMerge"));
            return DataPortal.Create<PartMerge>();
        }

        /// <summary>
        /// Gets a PartMerge by its ID.
        /// </summary>
        /// <param name="partMergeID"></param>
        /// <returns></returns>
        public static PartMerge Get(int partMergeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "PartMerge"));
            return DataPortal.Fetch<PartMerge>(partMergeID);
        }

        /// <summary>
        /// Saves a PartMerge.
        /// </summary>
        public PartMerge Save()
        {
            // CanAddObject and CanEditObject both check PartMergeEdit, so that one permission
            // gates saving both new and existing objects; base.Save then picks insert or update
            // from the object's state.
            if (!CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "PartMerge"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PartMerge"));

            return base.Save();
        }

        #endregion

        #region CSLA Data Access

        /// <summary>
        /// RunLocal keeps creation on the calling side, since creation only reads the current
        /// identity and runs rules.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The creator is the current identity; the cast fails if the principal's identity is
            // not a ZENNOTIAIdentity.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity) Csla.ApplicationContext.User.Identity).UserId);
            // LoadProperty does not run rules, so they are checked here; with PartID and
            // MergedPartDetailID still at 0, a new object comes back invalid.
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartMergeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartMergeID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used. An empty result throws a DataPortalException
                        // with the PartMergeGet message instead of returning a blank object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PartMergeGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies each column into its property with LoadProperty, which skips rules and dirty
        /// tracking. MergeReasonID and MergeComment are read as nullable; the other columns use
        /// non-nullable getters.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PartMergeIDProperty, rdr.GetInt32("PartMergeID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(MergedPartDetailIDProperty, rdr.GetInt32("MergedPartDetailID"));
            LoadProperty(MergeReasonIDProperty, rdr.GetNullableInt32("MergeReasonID"));
            LoadProperty(MergeCommentProperty, rdr.GetNullableString("MergeComment"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(MergedIntoStoreroomProperty, rdr.GetString("MergedIntoStoreroom"));
            LoadProperty(MergedIntoPartNumberProperty, rdr.GetString("MergedIntoPartNumber"));
            // The checksum is computed last so it covers every field just loaded; CheckConcurrency
            // compares this value between two reads of the same row.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }


        /// <summary>
        /// Runs inside a TransactionScope, so the insert is rolled back if anything here throws,
        /// including CheckRowsAffected after the procedure has run.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartMergeInsert"))
                {
                    // Shared parameters come first, then the insert-only ones; the new key and the
                    // created date come back as output parameters.
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartMergeID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // The returned row count goes to Function.CheckRowsAffected, with the
                    // PartMergeNew message for failures; the update passes true where the insert
                    // passes false.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.PartMergeNew,
                        this);

                    // Output values are copied into the object after the call, giving it the new
                    // key and the server-set dates; @p_ModifiedDate was added in SetParameters.
                    LoadProperty(PartMergeIDProperty, (int) cmd.Parameters["@p_PartMergeID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime) cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime) cmd.Parameters["@p_ModifiedDate"].Value);
                    // Recomputed after the saved values are in place, so the next update's
                    // CheckConcurrency compares against this state.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity) Csla.ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MergedPartDetailID", ReadProperty(MergedPartDetailIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MergeReasonID", ReadProperty(MergeReasonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MergeComment", ReadProperty(MergeCommentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }


        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("PartMerge DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before any parameter is built or anything is written,
                // so a row that changed or vanished since this object was loaded stops the update
                // with an exception.
                CheckConcurrency(ReadProperty(PartMergeIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartMergeUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // The key is the only update-only parameter; the created user and date are not
                    // sent, so they stay as inserted.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartMergeID", ReadProperty(PartMergeIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartMergeUpdate,
                        this);
                    // Only the modified date comes back from the update; the checksum is then
                    // refreshed to match the newly stored state.
                    LoadProperty(ModifiedDateProperty, (DateTime) cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Reached when a PartMergeList is saved and this child has changes, so children go through
        /// the same concurrency check and update as a root object.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        /// <summary>
        /// Rereads the row by key and builds a fresh PartMerge from it, so its Crc32 is computed
        /// exactly as in Fetch. That value is compared with this object's Crc32, which reflects the
        /// last load or save rather than pending edits.
        /// </summary>
        private void CheckConcurrency(int partMergeID)
        {
            PartMerge old = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartMergeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartMergeID", partMergeID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            old = new PartMerge(rdr);
                        }
                    }
                }
            }

            // No row for the key means the record no longer exists, and the EntityNotExist message
            // is used.
            if (Object.Equals(old, null))
                throw new DataPortalException(
                    string.Format(StringResources.EntityNotExist, "PartMerge"),
                    this);

            // Equal checksums let the update go ahead. If another save has changed the stored row
            // so that GetChecksum gives a different result, the ConcurrencyException message is
            // thrown and nothing is written.
            if (ReadProperty(Crc32Property).Equals(old.Crc32).Equals(false))
                throw new DataPortalException(
                    string.Format(StringResources.ConcurrencyException, "PartMerge"),
                    this);
        }


        #endregion
    }
}
