/*
 * Defines ChargeElement, a CSLA child business object that holds one charge element's settings and
 * saves them through stored procedures under "Accounting". A parent ChargePercent creates new
 * elements through NewChargeElement, or they are built from a data reader row; Get fetches a
 * single one through the data portal. Insert first rejects a duplicate ActiveElementID and
 * ChargePercentID pair. Update first rebuilds a copy from the database and compares checksums for
 * optimistic concurrency. Every load and every save ends by recomputing Crc32 from the field
 * manager, so a later CheckConcurrency compares like with like.
 */
using System;
using System.Data;
using System.Linq;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// Serializable so the object can cross the CSLA data portal; BusinessBase supplies dirty
    /// tracking, rules and the Child_/DataPortal_ call routing used below.
    /// </summary>
    [Serializable]
    public class ChargeElement : BusinessBase<ChargeElement>
    {
        #region Business methods

        private static readonly PropertyInfo<int> ChargeElementIDProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<int>("ChargeElementID", "Charge Element ID"));
        public int ChargeElementID
        {
            get
            {
                // ReadProperty skips CSLA's per-property read authorization, unlike the
                // GetProperty calls used by IsObsolete and the audit properties.
                return base.ReadProperty(ChargeElementIDProperty);
            }
        }

        /// <summary>
        /// Together with ChargePercentID this forms the pair that CheckInsert requires to be unique
        /// before a row is inserted; AddBusinessRules also requires it to be at least 1.
        /// </summary>
        private static readonly PropertyInfo<int> ActiveElementIDProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<int>("ActiveElementID", "Active Element ID"));
        public int ActiveElementID
        {
            get
            {
                return base.ReadProperty(ActiveElementIDProperty);
            }
            set
            {
                // SetProperty marks the object dirty and reruns the rules for this property, so a
                // value of 0 breaks the MinValue rule at once.
                base.SetProperty(ActiveElementIDProperty, value);
            }
        }

        /// <summary>
        /// Sent to both the insert and update procedures and part of the uniqueness check in
        /// CheckInsert.
        /// </summary>
        private static readonly PropertyInfo<int> ChargePercentIDProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<int>("ChargePercentID", "Charge Percent ID"));
        public int ChargePercentID
        {
            get
            {
                return base.ReadProperty(ChargePercentIDProperty);
            }
            set
            {
                base.SetProperty(ChargePercentIDProperty, value);
            }
        }

        private static readonly PropertyInfo<bool?> StaticRBProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<bool?>("StaticRB", "Static RB"));
        public bool? StaticRB
        {
            get
            {
                return base.ReadProperty(StaticRBProperty);
            }
            set
            {
                base.SetProperty(StaticRBProperty, value);
            }
        }

        /// <summary>
        /// Limited to 60 characters by a MaxLength rule; longer text leaves the object invalid
        /// rather than being cut short.
        /// </summary>
        private static readonly PropertyInfo<string> StaticTextProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<string>("StaticText", "Static Text"));
        public string StaticText
        {
            get
            {
                return base.ReadProperty(StaticTextProperty);
            }
            set
            {
                base.SetProperty(StaticTextProperty, value);
            }
        }

        private static readonly PropertyInfo<bool?> AccountRBProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<bool?>("AccountRB", "Account RB"));
        public bool? AccountRB
        {
            get
            {
                return base.ReadProperty(AccountRBProperty);
            }
            set
            {
                base.SetProperty(AccountRBProperty, value);
            }
        }

        private static readonly PropertyInfo<int?> AccountIDProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<int?>("AccountID", "Account ID"));
        public int? AccountID
        {
            get
            {
                return base.ReadProperty(AccountIDProperty);
            }
            set
            {
                base.SetProperty(AccountIDProperty, value);
            }
        }

        private static readonly PropertyInfo<bool?> ColumnRBProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<bool?>("ColumnRB", "Column RB"));
        public bool? ColumnRB
        {
            get
            {
                return base.ReadProperty(ColumnRBProperty);
            }
            set
            {
                base.SetProperty(ColumnRBProperty, value);
            }
        }

        private static readonly PropertyInfo<int?> ColumnTableIDProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<int?>("ColumnTableID", "Column Table ID"));
        public int? ColumnTableID
        {
            get
            {
                return base.ReadProperty(ColumnTableIDProperty);
            }
            set
            {
                base.SetProperty(ColumnTableIDProperty, value);
            }
        }

        /// <summary>
        /// Limited to 100 characters by a MaxLength rule.
        /// </summary>
        private static readonly PropertyInfo<string> ColumnProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<string>("Column", "Column"));
        public string Column
        {
            get
            {
                return base.ReadProperty(ColumnProperty);
            }
            set
            {
                base.SetProperty(ColumnProperty, value);
            }
        }

        /// <summary>
        /// StartingPosition and Length are nullable integers with no range rule, so any int value,
        /// including negatives, passes validation here.
        /// </summary>
        private static readonly PropertyInfo<int?> StartingPositionProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<int?>("StartingPosition", "Starting Position"));
        public int? StartingPosition
        {
            get
            {
                return base.ReadProperty(StartingPositionProperty);
            }
            set
            {
                base.SetProperty(StartingPositionProperty, value);
            }
        }

        private static readonly PropertyInfo<int?> LengthProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<int?>("Length", "Length"));
        public int? Length
        {
            get
            {
                return base.ReadProperty(LengthProperty);
            }
            set
            {
                base.SetProperty(LengthProperty, value);
            }
        }

        /// <summary>
        /// Limited to 100 characters by a MaxLength rule.
        /// </summary>
        private static readonly PropertyInfo<string> EqualsWhereProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<string>("EqualsWhere", "Equals Where"));
        public string EqualsWhere
        {
            get
            {
                return base.ReadProperty(EqualsWhereProperty);
            }
            set
            {
                base.SetProperty(EqualsWhereProperty, value);
            }
        }

        private static readonly PropertyInfo<bool?> EqualsStaticRBProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<bool?>("EqualsStaticRB", "Equals Static RB"));
        public bool? EqualsStaticRB
        {
            get
            {
                return base.ReadProperty(EqualsStaticRBProperty);
            }
            set
            {
                base.SetProperty(EqualsStaticRBProperty, value);
            }
        }

        /// <summary>
        /// Limited to 60 characters, the same limit as StaticText.
        /// </summary>
        private static readonly PropertyInfo<string> EqualsStaticTextProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<string>("EqualsStaticText", "Equals Static Text"));
        public string EqualsStaticText
        {
            get
            {
                return base.ReadProperty(EqualsStaticTextProperty);
            }
            set
            {
                base.SetProperty(EqualsStaticTextProperty, value);
            }
        }

        private static readonly PropertyInfo<bool?> EqualsColumnRBProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<bool?>("EqualsColumnRB", "Equals Column RB"));
        public bool? EqualsColumnRB
        {
            get
            {
                return base.ReadProperty(EqualsColumnRBProperty);
            }
            set
            {
                base.SetProperty(EqualsColumnRBProperty, value);
            }
        }

        private static readonly PropertyInfo<int?> EqualsTableIDProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<int?>("EqualsTableID", "Equals Table ID"));
        public int? EqualsTableID
        {
            get
            {
                return base.ReadProperty(EqualsTableIDProperty);
            }
            set
            {
                base.SetProperty(EqualsTableIDProperty, value);
            }
        }

        /// <summary>
        /// Limited to 100 characters by a MaxLength rule.
        /// </summary>
        private static readonly PropertyInfo<string> EqualsJoinOnProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<string>("EqualsJoinOn", "Equals Join On"));
        public string EqualsJoinOn
        {
            get
            {
                return base.ReadProperty(EqualsJoinOnProperty);
            }
            set
            {
                base.SetProperty(EqualsJoinOnProperty, value);
            }
        }

        /// <summary>
        /// Unlike most properties, the getter uses GetProperty, so CSLA's read authorization
        /// applies to it.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get
            {
                return base.GetProperty(IsObsoleteProperty);
            }
            set
            {
                base.SetProperty(IsObsoleteProperty, value);
            }
        }

        /// <summary>
        /// Read-only; set by Child_Create from the current identity for new objects and by Fetch
        /// for loaded ones, then sent only to the insert procedure.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get
            {
                return base.GetProperty(CreatedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            get
            {
                // The stored value is passed through Function.ToLocalTime on every read, while
                // Fetch and DataPortal_Insert load it unconverted.
                return Function.ToLocalTime(base.GetProperty(CreatedDateProperty));
            }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Read-only; SetParameters overwrites it with the current user's id just before each
        /// insert or update.
        /// </summary>
        public int ModifiedUserID
        {
            get
            {
                return base.GetProperty(ModifiedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime(base.GetProperty(ModifiedDateProperty));
            }
        }

        /// <summary>
        /// Position is read-only and is loaded from fetched rows and after an insert. It is never
        /// sent to the insert or update procedures.
        /// </summary>
        private static readonly PropertyInfo<int> PositionProperty = RegisterProperty(typeof(ChargeElement), new PropertyInfo<int>("Position", "Position"));
        public int Position
        {
            get
            {
                return base.ReadProperty(PositionProperty);
            }
        }

        /// <summary>
        /// Checksum over the field values; DataPortal_Update compares it with a freshly fetched
        /// copy to detect changes made by others since this object was loaded or saved.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty(typeof(ChargeElement), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get
            {
                return base.GetProperty(Crc32Property);
            }
        }

        #endregion

        #region Validation Rules

        /// <summary>
        /// Registers validation rules; CSLA runs them when properties change and through
        /// CheckObjectRules, and an object with broken rules cannot be saved.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Laver min maxializering...
            BusinessRules.AddRule(new MinValue<int>(ActiveElementIDProperty, 1));
            BusinessRules.AddRule(new MaxLength(StaticTextProperty, 60));
            BusinessRules.AddRule(new MaxLength(ColumnProperty, 100));
            BusinessRules.AddRule(new MaxLength(EqualsWhereProperty, 100));
            BusinessRules.AddRule(new MaxLength(EqualsStaticTextProperty, 60));
            BusinessRules.AddRule(new MaxLength(EqualsJoinOnProperty, 100));
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Private so instances come only from the factory methods, the data portal or the reader
        /// constructor.
        /// </summary>
        private ChargeElement() { }

        /// <summary>
        /// Builds an already-persisted child from the reader's current row; MarkOld makes it not
        /// new and not dirty, so saving it would run an update, and MarkAsChild means it is saved
        /// through its parent.
        /// </summary>
        internal ChargeElement(NullableDataReader dr)
        {
            MarkOld();
            MarkAsChild();
            // The reader must already be positioned on a row; this constructor does not call Read
            // itself.
            Fetch(dr);
        }

        #endregion

        #region Object Overrides

        /// <summary>
        /// Supplies the primary key as CSLA's identity value for this object.
        /// </summary>
        protected override object GetIdValue()
        {
            return base.ReadProperty(ChargeElementIDProperty);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// All three checks test the same Account permission, so a user who may view may also add
        /// and edit.
        /// </summary>
        public static bool CanGetObject()
        {
            return AccountingPermission.Check(AccountingPerm.Account);
        }

        public static bool CanAddObject()
        {
            return AccountingPermission.Check(AccountingPerm.Account);
        }

        public static bool CanEditObject()
        {
            return AccountingPermission.Check(AccountingPerm.Account);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Internal, so only code in this assembly, such as the parent collection, can create new
        /// elements; the permission check runs before any object is built.
        /// </summary>
        internal static ChargeElement NewChargeElement()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ChargeElement"));
            }

            // CreateChild routes to Child_Create, which stamps the creating user and runs all
            // rules.
            return DataPortal.CreateChild<ChargeElement>();
        }

        /// <summary>
        /// Public fetch by both keys; it throws a SecurityException before any database call when
        /// the user lacks the Account permission.
        /// </summary>
        public static ChargeElement Get(int chargePercentID, int chargeElementID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Budget"));
            }

            // The Criteria object carries both ids through the data portal to DataPortal_Fetch.
            return DataPortal.Fetch<ChargeElement>(new Criteria(chargePercentID, chargeElementID));
        }

        #endregion

        #region Server-side code

        /// <summary>
        /// RunLocal keeps Child_Create on the calling side, so no data portal round trip is made to
        /// create an empty object.
        /// </summary>
        [Csla.RunLocal()]
        protected override void Child_Create()
        {
            // The cast requires the current identity to be a ZENNOTIAIdentity; any other identity
            // type throws InvalidCastException.
            base.LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            // Runs every rule once so the object starts with its broken rules already known, for
            // example the MinValue on ActiveElementID.
            CheckObjectRules();
        }

        /// <summary>
        /// Serializable because the data portal may send it to a server process; it is immutable
        /// once built.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _chargePercentID;
            private readonly int _chargeElementID;
            public int ChargePercentID
            {
                get
                {
                    return this._chargePercentID;
                }
            }
            public int ChargeElementID
            {
                get
                {
                    return this._chargeElementID;
                }
            }

            public Criteria(int chargePercentID, int chargeElementID)
            {
                this._chargePercentID = chargePercentID;
                this._chargeElementID = chargeElementID;
            }
        }

        /// <summary>
        /// Called by the data portal for Get; it loads the first row returned by ChargeElementGet
        /// for the two ids.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Gets the SP.
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.ChargeElementGet"))
                {
                    // Setting parameters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ChargePercentID", criteria.ChargePercentID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeElementID", criteria.ChargeElementID));

                    // Using a reader that can handle NULLable fields.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; if the procedure returns none, the fetch
                        // fails with the ChargeElementGet message rather than returning an empty
                        // object.
                        if (dr.Read())
                        {
                            // Calls the fetch method with the read.
                            Fetch(dr);
                        }
                        else
                        {
                            // Throws an exception if something went wrong.
                            throw new DataPortalException(ExceptionResources.ChargeElementGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies one reader row into every property with LoadProperty, which neither marks the
        /// object dirty nor runs rules or authorization.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // Value types must use the LoadProperty because, if we don't, the primary key will become dirty and the object will be inserted multiple times in the database.
            LoadProperty(ChargeElementIDProperty, dr.GetInt32("ChargeElementID"));
            LoadProperty(ActiveElementIDProperty, dr.GetInt32("ActiveElementID"));
            LoadProperty(ChargePercentIDProperty, dr.GetInt32("ChargePercentID"));
            // The nullable getters turn database NULLs into null, so the nullable properties
            // round-trip without a default being substituted.
            LoadProperty(StaticRBProperty, dr.GetNullableBoolean("StaticRB"));
            LoadProperty(StaticTextProperty, dr.GetNullableString("StaticText"));
            LoadProperty(AccountRBProperty, dr.GetNullableBoolean("AccountRB"));
            LoadProperty(AccountIDProperty, dr.GetNullableInt32("AccountID"));
            LoadProperty(ColumnRBProperty, dr.GetNullableBoolean("ColumnRB"));
            LoadProperty(ColumnTableIDProperty, dr.GetNullableInt32("ColumnTableID"));
            LoadProperty(ColumnProperty, dr.GetNullableString("Column"));
            LoadProperty(StartingPositionProperty, dr.GetNullableInt32("StartingPosition"));
            LoadProperty(LengthProperty, dr.GetNullableInt32("Length"));
            LoadProperty(EqualsWhereProperty, dr.GetNullableString("EqualsWhere"));
            LoadProperty(EqualsStaticRBProperty, dr.GetNullableBoolean("EqualsStaticRB"));
            LoadProperty(EqualsStaticTextProperty, dr.GetNullableString("EqualsStaticText"));
            LoadProperty(EqualsColumnRBProperty, dr.GetNullableBoolean("EqualsColumnRB"));
            LoadProperty(EqualsTableIDProperty, dr.GetNullableInt32("EqualsTableID"));
            LoadProperty(EqualsJoinOnProperty, dr.GetNullableString("EqualsJoinOn"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            // Position must be loaded before the checksum below so that it is included in Crc32.
            LoadProperty(PositionProperty, dr.GetInt32("Position"));
            // Must stay the last step: the checksum is taken over the loaded field values, and any
            // field loaded after it would be missing from the value CheckConcurrency compares.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Runs inside a TransactionScope, so the duplicate check and the insert share one
        /// transaction, and a throw anywhere rolls back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Validates that the entry does not already exist. Otherwise throws an error.
                this.CheckInsert(this.ReadProperty(ActiveElementIDProperty), this.ReadProperty(ChargePercentIDProperty));

                // Gets the SP.
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.ChargeElementInsert"))
                {
                    // Sets the out parameter.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ChargeElementID", DbType.Int32));
                    // Only the insert sends the creator; CreatedUserID was set in Child_Create.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", this.ReadProperty(CreatedUserIDProperty)));
                    // The database supplies the creation time through this output parameter, read
                    // back after the call.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // Calls the SetParameters method that sets the rest of the parameters.
                    SetParameters(ctx, cmd);

                    // Checks if the amount of rows affected is correct.
                    cmd.ExecuteNonQuery(true).CheckRowsAffected(true, ExceptionResources.ChargeElementNew, this);

                    // Value types must use the LoadProperty because, if we don't, the primary key will become dirty and the object will be inserted multiple times in the database.
                    LoadProperty(ChargeElementIDProperty, (int)cmd.Parameters["@p_ChargeElementID"].Value);
                    // The casts assume non-null output values; a DBNull here would throw
                    // InvalidCastException.
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    // @p_ModifiedDate exists only because SetParameters added it as an output
                    // parameter, so SetParameters must run before this line.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Position is the active element's position, as a fresh read returns it.
                    LoadProperty(PositionProperty, FASTER.BusinessInfo.Accounting.ActiveElementInfo.GetInfo(this.ReadProperty(ActiveElementIDProperty)).Position);
                    // Taken after ChargeElementID, the dates, ModifiedUserID and Position are all
                    // loaded, so it matches the checksum a later fetch of this row computes and
                    // the first update does not fail its concurrency check.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Runs inside a TransactionScope, so the concurrency check and the update share one
        /// transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Checking if the there is a concurency problem.
                this.CheckConcurrency(this.ReadProperty(ChargeElementIDProperty));

                // Gets the SP.
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.ChargeElementUpdate"))
                {
                    // Setting parameters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeElementID", this.ReadProperty(ChargeElementIDProperty)));

                    // Calls the SetParameters method that sets the rest of the parameters.
                    SetParameters(ctx, cmd);

                    // Checks if the amount of rows affected is correct.
                    cmd.ExecuteNonQuery(true).CheckRowsAffected(true, ExceptionResources.ChargeElementUpdate, this);

                    // Value types must use the LoadProperty because, if we don't, the primary key will become dirty and the object will be inserted multiple times in the database.
                    base.LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Recomputed after ModifiedDate and ModifiedUserID are updated, so the next
                    // save compares against the row as it now stands.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Called by CSLA when the parent ChargePercent saves a new child; the parent argument only
        /// selects this overload and is not used.
        /// </summary>
        private void Child_Insert(ChargePercent parent)
        {
            DataPortal_Insert();
        }

        /// <summary>
        /// Called by CSLA for a dirty, existing child of a ChargePercent; it delegates to the same
        /// update path as a root save.
        /// </summary>
        private void Child_Update(ChargePercent parent)
        {
            DataPortal_Update();
        }

        /// <summary>
        /// Parameterless overload for updates started without a parent argument; it behaves the
        /// same as the overload above.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }
        
        /// <summary>
        /// Adds the parameters shared by insert and update; callers add the key and creation
        /// parameters first, then call this before executing the command.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // ModifiedUserID is loaded before the parameter list is built, so @p_ModifiedUserID
            // carries the current user on both insert and update. The cast expects the identity to
            // be a ZENNOTIAIdentity; any other identity type throws InvalidCastException here.
            base.LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            // Parameter names must match the procedures' names exactly, since they are bound by
            // name.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveElementID", this.ReadProperty(ActiveElementIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ChargePercentID", this.ReadProperty(ChargePercentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StaticRB", this.ReadProperty(StaticRBProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StaticText", this.ReadProperty(StaticTextProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountRB", this.ReadProperty(AccountRBProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountID", this.ReadProperty(AccountIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ColumnRB", this.ReadProperty(ColumnRBProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ColumnTableID", this.ReadProperty(ColumnTableIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Column", this.ReadProperty(ColumnProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StartingPosition", this.ReadProperty(StartingPositionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Length", this.ReadProperty(LengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EqualsWhere", this.ReadProperty(EqualsWhereProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EqualsStaticRB", this.ReadProperty(EqualsStaticRBProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EqualsStaticText", this.ReadProperty(EqualsStaticTextProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EqualsColumnRB", this.ReadProperty(EqualsColumnRBProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EqualsTableID", this.ReadProperty(EqualsTableIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EqualsJoinOn", this.ReadProperty(EqualsJoinOnProperty)));
            // IsObsolete is sent on both insert and update, so an element can be created or saved
            // already marked obsolete.
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", this.ReadProperty(ModifiedUserIDProperty)));
            // Output parameter filled by both procedures; insert and update read it back after
            // executing.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

        #endregion

        #region Support methods

        /// <summary>
        /// Asks ChargeElementGet for any row with this ActiveElementID and ChargePercentID and
        /// throws if one comes back, keeping the pair unique.
        /// </summary>
        private void CheckInsert(int activeElementID, int chargePercentID)
        {
            bool exist = false;

            // Opens its own connection manager; when called from DataPortal_Insert it runs inside
            // that method's TransactionScope.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Gets the SP.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeElementGet"))
                {
                    // Setting parameters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveElementID", activeElementID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ChargePercentID", chargePercentID));

                    // ExecuteScalar returns null only when there is no row, so any row counts as a
                    // match, even one whose first column is DBNull.Value.
                    exist = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            // Throws data portal exception if the object exist (The object must be unique).
            if (exist)
            {
                // The EntityExist message is thrown before anything is written, so the insert
                // leaves the database unchanged.
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        // Checks if the there is a concurency problem.
        private void CheckConcurrency(int chargeElementID)
        {
            // Stays null when the procedure returns no row for this ChargeElementID.
            ChargeElement fromDB = null;

            // Fetches the object from the database.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Gets the SP.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeElementGet"))
                {
                    // Setting parameter.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeElementID", chargeElementID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // The reader constructor runs the same Fetch as a normal load, so
                            // fromDB gets a Crc32 computed exactly as this object's was.
                            fromDB = new ChargeElement(dr);
                        }
                    }
                }
            }

            // Checks if the object is valid (It must exists).
            if (Equals(fromDB, null))
            {
                // The row was deleted or never existed, so the update stops rather than writing to
                // nothing.
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "ChargeElement"), this);
            }

            // Checks if the object in the database is changen compared to object on the server.
            if (this.ReadProperty(Crc32Property).Equals(fromDB.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "ChargeElement"), this);
            }
        }
        
        #endregion
    }
}
