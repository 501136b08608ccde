#nullable disable

using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// Active <seealso cref="Active"/> Element.
    /// </summary>
    [Serializable()]
    public class ActiveElement : BusinessBase<ActiveElement>
    {
        #region Properties

        #region Current Values

        /// <summary>
        /// Primary key assigned by the database; it is zero until Child_Insert reads the output
        /// parameter back, and GetIdValue returns it as the object identity.
        /// </summary>
        private static readonly PropertyInfo<int> ActiveElementIDProperty = RegisterProperty<int>(new PropertyInfo<int>(nameof(ActiveElementID), "Active Element ID"));

        /// <summary>
        /// Gets Element ID.
        /// </summary>
        /// <value> Active Element ID <seealso cref="ActiveElement.ActiveElementIDProperty"/> Property.</value>
        public int ActiveElementID => GetProperty(ActiveElementIDProperty);

        /// <summary>
        /// Must be at least 1 (see AddBusinessRules); together with ActiveID and Position it forms
        /// the key checked for duplicates before insert and on key changes during update.
        /// </summary>
        private static readonly PropertyInfo<int> AccountElementTypeIDProperty = RegisterProperty<int>(new PropertyInfo<int>(nameof(AccountElementTypeID), "Account Element Type ID"));

        /// <summary>
        /// Gets and sets Account Element Type ID.
        /// </summary>
        /// <value> Account Element Type ID <seealso cref="ActiveElement.AccountElementTypeIDProperty"/> Property.</value>
        public int AccountElementTypeID
        {
            get => GetProperty(AccountElementTypeIDProperty);
            set => SetProperty(AccountElementTypeIDProperty, value);
        }

        /// <summary>
        /// Never set by the caller before saving: Child_Insert overwrites it with the parent
        /// Active's ID, so a value assigned to an unsaved child is discarded.
        /// </summary>
        private static readonly PropertyInfo<int> ActiveIDProperty = RegisterProperty<int>(new PropertyInfo<int>(nameof(ActiveID), "Active ID"));

        /// <summary>
        /// Gets and sets Active ID.
        /// </summary>
        /// <value> <seealso cref="Active"/> ID <seealso cref="ActiveElement.ActiveIDProperty"/> Property.</value>
        public int ActiveID
        {
            get => GetProperty(ActiveIDProperty);
            set => SetProperty(ActiveIDProperty, value);
        }

        /// <summary>
        /// Kept in the range 1 to 50 inclusive by the MinValue and MaxValue rules; a value of 0 or
        /// 51 leaves the object invalid.
        /// </summary>
        private static readonly  PropertyInfo<int> PositionProperty = RegisterProperty<int>(new PropertyInfo<int>(nameof(Position), "Position"));

        /// <summary>
        /// Gets and sets Position.
        /// </summary>
        /// <value> Position <seealso cref="ActiveElement.PositionProperty"/> Property.</value>
        public int Position
        {
            get => GetProperty(PositionProperty);
            set => SetProperty(PositionProperty, value);
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>(nameof(IsObsolete), "Is Obsolete"));

        /// <summary>
        /// Gets and sets value to indicate that Account Element is obsolete (has no balance).
        /// </summary>
        /// <remarks>
        /// Cannot delete Accounting element can only set isObsolete to true.
        /// If one or more <seealso cref="Account"/> has been created referring to Element it is temporarily set to obsolete.
        /// </remarks>
        /// <value> Is Obsolete <seealso cref="ActiveElement.IsObsoleteProperty"/> Property.</value>
        public bool IsObsolete
        {
            get => GetProperty(IsObsoleteProperty);
            set => SetProperty(IsObsoleteProperty, value);
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(new PropertyInfo<int>(nameof(CreatedUserID), "Created User ID"));

        /// <summary>
        /// Gets Created User ID (Read Only).
        /// </summary>
        /// <value> Created User ID <seealso cref="ActiveElement.CreatedUserIDProperty"/> Property.</value>
        public int CreatedUserID => GetProperty(CreatedUserIDProperty);

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(new PropertyInfo<int>(nameof(ModifiedUserID), "Modified User ID"));

        /// <summary>
        /// Gets Modified User ID (Read Only).
        /// </summary>
        /// <value> Modified User ID <seealso cref="ActiveElement.ModifiedUserIDProperty"/> Property.</value>
        public int ModifiedUserID => GetProperty(ModifiedUserIDProperty);

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>(nameof(CreatedDate), "Created Date"));

        /// <summary>
        /// Gets Created Date (Read Only).
        /// </summary>
        /// <value> Created Date <seealso cref="ActiveElement.CreatedDateProperty"/> Property.</value>
        public DateTime CreatedDate => Function.ToLocalTime(GetProperty(CreatedDateProperty));

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>(nameof(ModifiedDate), "Modified Date"));

        /// <summary>
        /// Gets Modified Date (Read Only).
        /// </summary>
        /// <value> Modified Date <seealso cref="ActiveElement.ModifiedDateProperty"/> Property.</value>
        public DateTime ModifiedDate => Function.ToLocalTime(GetProperty(ModifiedDateProperty));

        /// <summary>
        /// Excluded from undo so that cancelling an edit never restores an older checksum; the
        /// value must always reflect the last fetched or saved state for CheckConcurrency to
        /// compare against.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>(nameof(Crc32), "Checksum"));

        /// <summary>
        /// Gets Crc32 checksum of properties for concurrency checking (Read Only).
        /// </summary>
        /// <value> Checksum <seealso cref="ActiveElement.Crc32Property"/> Property.</value>
        public uint Crc32 => GetProperty(Crc32Property);

        #endregion

        #region Original Values

        /// <summary>
        /// Loaded from the same column as AccountElementTypeID at fetch time, so CheckUpdate can
        /// tell whether the key changed since the row was read.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalAccountElementTypeIDProperty = RegisterProperty<int>(new PropertyInfo<int>(nameof(OriginalAccountElementTypeID), "Original Account Element Type ID"));

        /// <summary>
        /// Gets and sets used to track original Account Element Type ID.
        /// </summary>
        /// <remarks>
        /// Needed because if Key (Account Element ID, <seealso cref="Active"/> ID) is modified Property(ies)
        /// <seealso cref="ActiveElement.AccountElementTypeID"/>, <seealso cref="Active"/> ID may not uniquely identify Active Element to Update.
        /// </remarks>
        /// <value> Original Account Element Type ID <seealso cref="ActiveElement.OriginalAccountElementTypeIDProperty"/> Property.</value>
        public int OriginalAccountElementTypeID
        {
            get => GetProperty(OriginalAccountElementTypeIDProperty);
            set => SetProperty(OriginalAccountElementTypeIDProperty, value);
        }

        private static readonly PropertyInfo<int> OriginalActiveIDProperty = RegisterProperty<int>(new PropertyInfo<int>(nameof(OriginalActiveID), "Original Active ID"));

        /// <summary>
        /// Gets and sets used to track original <seealso cref="Active"/> ID.
        /// </summary>
        /// <remarks>
        /// Needed because if Key (Account Element ID, <seealso cref="Active"/> ID) is modified Property(ies)
        /// <seealso cref="ActiveElement.AccountElementTypeID"/>, <seealso cref="Active"/> ID may not uniquely identify Active Element to Update.
        /// </remarks>
        /// <value> Original <seealso cref="Active"/> ID <seealso cref="ActiveElement.OriginalActiveIDProperty"/> Property.</value>
        public int OriginalActiveID
        {
            get => GetProperty(OriginalActiveIDProperty);
            set => SetProperty(OriginalActiveIDProperty, value);
        }

        private static readonly PropertyInfo<int> OriginalPositionProperty = RegisterProperty<int>(new PropertyInfo<int>(nameof(OriginalPosition), "Original Position"));

        /// <summary>
        /// Gets and sets used to track original Position.
        /// </summary>
        /// <remarks>
        /// Needed because if Key (Account Element ID, <seealso cref="Active"/> ID) is modified Property(ies)
        /// <seealso cref="ActiveElement.PositionProperty"/>, <seealso cref="Active"/> ID may not uniquely identify Active Element to Update.
        /// </remarks>
        /// <value> Original Position <seealso cref="ActiveElement.OriginalPositionProperty"/> Property.</value>
        public int OriginalPosition
        {
            get => GetProperty(OriginalPositionProperty);
            set => SetProperty(OriginalPositionProperty, value);
        }

        #endregion

        #endregion

        #region Business Rules

        /// <summary>
        /// Add business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Zero, the default for a new child, fails this rule, so a child created without an
            // element type stays invalid until one is assigned.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(AccountElementTypeIDProperty, 1));

            // Position 1 through 50 inclusive; for example 1 and 50 pass, while 0 and 51 break the
            // rule.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(PositionProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<int>(PositionProperty, 50));
        }

        #endregion

        #region Constructors

        private ActiveElement() { }

        internal ActiveElement(NullableDataReader dr)
        {
            // Rows read from the data reader already exist in the database, so they are marked old
            // before loading to make the next save an update and not an insert.
            MarkOld();

            Fetch(dr);
        }

        internal ActiveElement(NullableDataReader dr, bool isChild)
        {
            MarkOld();

            Fetch(dr);

            // Only list members are marked as child; the single-argument constructor, used in
            // CheckConcurrency, builds a stand-alone copy used just for its checksum.
            if (isChild) MarkAsChild();
        }

        #endregion

        #region Common

        /// <summary>
        /// Gets PK property value.
        /// </summary>
        /// <returns> PK property value.</returns>
        protected override object GetIdValue()
        {
            return ReadProperty(ActiveElementIDProperty);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Indicates if a New <seealso cref="ActiveElement"/> Object can be created.
        /// </summary>
        /// <returns> True if New <seealso cref="ActiveElement"/> Object can be created else false.</returns>
        public static bool CanAddObject()
        {
            return AccountingPermission.Check(AccountingPerm.GeneralLedger);
        }

        /// <summary>
        /// Indicates if <seealso cref="ActiveElement"/> Object can be Fetched.
        /// </summary>
        /// <returns> True if <seealso cref="ActiveElement"/> Object can be Fetched else false.</returns>
        public static bool CanGetObject()
        {
            return AccountingPermission.Check(AccountingPerm.GeneralLedger);
        }

        /// <summary>
        /// Indicates if <seealso cref="ActiveElement"/> Object can be Edited.
        /// </summary>
        /// <returns> True if <seealso cref="ActiveElement"/> Object can be Edited else false.</returns>
        public static bool CanEditObject()
        {
            return AccountingPermission.Check(AccountingPerm.GeneralLedger);
        }

        #endregion

        /// <summary>
        /// Creates new empty <seealso cref="ActiveElement"/> Child Object.
        /// </summary>
        /// <returns>New <seealso cref="ActiveElement"/> Child Object.</returns>
        internal static ActiveElement NewActiveElement()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, nameof(ActiveElement)));

            return DataPortal.CreateChild<ActiveElement>();
        }

        #region DataPortal Overrides

        /// <summary>
        /// Called by CSLA .NET when creating child <seealso cref="ActiveElement"/> Object.
        /// </summary>
        /// <remarks> Run in the client-side context.</remarks>
        [RunLocal]
        protected override void Child_Create()
        {
            // The creator is taken from the current CSLA identity, which must be a
            // ZENNOTIAIdentity, or else the cast throws.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);

            // Runs the rules at once so a fresh child with type 0 and position 0 is flagged
            // invalid from the start.
            CheckObjectRules();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads <seealso cref="ActiveElement"/> Child Object properties from Datasource and marks as Old.
        /// </summary>
        /// <param name="dr"> <seealso cref="NullableDataReader"/> Object.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(ActiveElementIDProperty, dr.GetInt32(nameof(ActiveElementID)));
            LoadProperty(AccountElementTypeIDProperty, dr.GetInt32(nameof(AccountElementTypeID)));
            LoadProperty(ActiveIDProperty, dr.GetInt32(nameof(ActiveID)));
            LoadProperty(PositionProperty, dr.GetInt32(nameof(Position)));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean(nameof(IsObsolete)));

            LoadProperty(CreatedDateProperty, dr.GetDateTime(nameof(CreatedDate)));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime(nameof(ModifiedDate)));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32(nameof(CreatedUserID)));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32(nameof(ModifiedUserID)));

            // Original values are copied from the same columns as the current ones, so right after
            // a fetch CheckUpdate sees no change.
            LoadProperty(OriginalAccountElementTypeIDProperty, dr.GetInt32(nameof(AccountElementTypeID)));
            LoadProperty(OriginalActiveIDProperty, dr.GetInt32(nameof(ActiveID)));

            LoadProperty(OriginalPositionProperty, dr.GetInt32(nameof(Position)));

            // The checksum is taken over every field after loading; CheckConcurrency rebuilds a
            // fresh copy through this same method, so the two only match when every stored column
            // is unchanged.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Inserts a new <seealso cref="ActiveElement"/> Child Object to Datasource.
        /// </summary>
        /// <param name="parent"> <seealso cref="Active"/> instance.</param>
        [TransactionalAttribute(Csla.TransactionalTypes.TransactionScope)]
        private void Child_Insert(Active parent)
        {
            // The parent's ID is known only once the parent has been saved, so it is copied here
            // and not when the child is created.
            LoadProperty(ActiveIDProperty, parent.ActiveID);

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check runs first, so a position already taken by the same type and
                // Active raises an error before any insert is tried.
                CheckInsert(ReadProperty(AccountElementTypeIDProperty), ReadProperty(ActiveIDProperty), ReadProperty(PositionProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveElementInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ActiveElementID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    // SetParameters also adds the @p_ModifiedDate output parameter and stamps
                    // ModifiedUserID; the read of @p_ModifiedDate below depends on it.
                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ActiveElementNew, this);

                    LoadProperty(ActiveElementIDProperty, (int)cmd.Parameters["@p_ActiveElementID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    LoadProperty(OriginalAccountElementTypeIDProperty, ReadProperty(AccountElementTypeIDProperty));
                    LoadProperty(OriginalActiveIDProperty, ReadProperty(ActiveIDProperty));
                    LoadProperty(OriginalPositionProperty, ReadProperty(PositionProperty));
                    // The checksum is recomputed after the new ID and dates are loaded, so a later
                    // update compares against the saved state.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        
        /// <summary>
        /// Updates Datasource with changed <seealso cref="ActiveElement"/> Child Object.
        /// </summary>
        [TransactionalAttribute(Csla.TransactionalTypes.TransactionScope)]
        private void Child_Update()
        {
            LoadProperty(ActiveElementIDProperty, ActiveElementID);

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before the uniqueness check, so an edit against a row
                // that has changed or been removed fails with the concurrency or not-found error.
                CheckConcurrency(ReadProperty(ActiveElementIDProperty));
                CheckUpdate(ReadProperty(AccountElementTypeIDProperty), ReadProperty(ActiveIDProperty), ReadProperty(PositionProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveElementUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveElementID", ReadProperty(ActiveElementIDProperty)));
                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ActiveElementUpdate, this);

                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    LoadProperty(OriginalAccountElementTypeIDProperty, ReadProperty(AccountElementTypeIDProperty));
                    LoadProperty(OriginalActiveIDProperty, ReadProperty(ActiveIDProperty));
                    LoadProperty(OriginalPositionProperty, ReadProperty(PositionProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Sets Datasource parameters for execution.
        /// </summary>
        /// <param name="ctx"> <seealso cref="ZennotiaConnectionManager"/> context instance.</param>
        /// <param name="cmd"> <seealso cref="CommandWrapper"/> Instance.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The modifier is the current identity on every save, insert included; the cast to
            // ZENNOTIAIdentity must hold.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountElementTypeID", ReadProperty(AccountElementTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveID", ReadProperty(ActiveIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Position", ReadProperty(PositionProperty)));

            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));

            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

        /// <summary>
        /// Checks for Optimistic Concurrency conflict before updating changes to Datasource.
        /// </summary>
        /// <remarks> 
        /// Compares current <seealso cref="ActiveElement"/> Child Object Checksum with last Checksum to ensure updating has
        /// not been changed since property let to edit. Throws <see cref="Csla.DataPortalException"/> if Object not found
        /// or checksums not equal.
        /// </remarks>
        /// <param name="activeElementID">Active Element ID.</param>
        private void CheckConcurrency(int activeElementID)
        {
            ActiveElement current = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveElementGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveElementID", activeElementID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read()) current = new ActiveElement(dr);
                    }
                }
            }

            // No row for this ID means the record was removed after it was loaded.
            if (object.Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, nameof(ActiveElement)), this);
            // The checksum only tracks fields the stored procedure returns; any change by another
            // user to those fields since the load makes them differ.
            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, nameof(ActiveElement)), this);
        }
        
        /// <summary>
        /// Checks if a <seealso cref="ActiveElement"/> instance to be added already exists.
        /// </summary>
        /// <param name="accountElementTypeID"> Account Element Type ID.</param>
        /// <param name="activeID"> Active ID.</param>
        /// <param name="position"> <seealso cref="ActiveElement.PositionProperty"/></param>
        /// <exception cref="DataPortalException"> DataPortalException Object.</exception>
        private void CheckInsert(int accountElementTypeID, int activeID, int position)
        {
            bool exists = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveElementGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AccountElementTypeID", accountElementTypeID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveID", activeID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Position", position));

                    // Any non-null first cell counts as a duplicate; the procedure's result is not
                    // checked further.
                    exists = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (exists) throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Checks if a <seealso cref="ActiveElement"/> instance to be updated violates a unique constraint.
        /// </summary>
        /// <param name="accountElementTypeID"> Account Element Type ID.</param>
        /// <param name="activeID"> Active ID.</param>
        /// <param name="position">Position.</param>
        private void CheckUpdate(int accountElementTypeID, int activeID, int position)
        {
            ChangeState changeStateA = Function.GetChangeState(ReadProperty(OriginalAccountElementTypeIDProperty), accountElementTypeID, ReadProperty(OriginalActiveIDProperty), activeID);
            ChangeState changeStateB = Function.GetChangeState(ReadProperty(OriginalPositionProperty), position);

            // With key fields unchanged since the load, such as an edit that only toggles
            // IsObsolete, the row cannot collide with itself, so the duplicate lookup is skipped.
            if (changeStateA.Equals(ChangeState.NoChange) && changeStateB.Equals(ChangeState.NoChange)) return;

            // A changed key is checked like a new row; a match on another row with the same type,
            // Active and position rejects the update.
            CheckInsert(accountElementTypeID, activeID, position);
        }

        #endregion
    }
}
