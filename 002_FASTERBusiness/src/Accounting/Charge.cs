/*
 * Models one charge row from the Accounting tables as a CSLA editable object and moves it to and
 * from the database through the Accounting.ChargeGet, ChargeInsert and ChargeUpdate stored
 * procedures. The public factory methods check an accounting permission and then go through the
 * data portal, which calls the DataPortal_ methods. Charges read by ChargeList are built by the
 * internal constructors instead and are saved through Child_Insert and Child_Update, which reuse
 * the same insert and update code. Each load and each save ends by recomputing Crc32 from the
 * field manager, and an update first re-reads the stored row and compares checksums to detect a
 * concurrent change. An insert first queries for an existing charge with the same keys and throws
 * a message chosen by which keys are set. The per-element percentages sit in a child
 * ChargePercentList that only the four-argument constructor loads and that updates save after the
 * charge row.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// Class that represents the charge entity. 
    /// A Charge represents a list of percentage distributions according to the Active ID passed as a parameter
    /// </summary>
    [Serializable()]
    public class Charge : BusinessBase<Charge>
    {
        private static readonly PropertyInfo<int> ChargeIDProperty = RegisterProperty<int>(typeof(Charge), new PropertyInfo<int>("ChargeID", "Charge ID"));
        /// <summary>
        /// Returns the charge id
        /// </summary>
        public int ChargeID
        {
            get { return GetProperty(ChargeIDProperty); }
        }

        /// <summary>
        /// The rule in AddBusinessRules requires a value of at least 1, so a new charge is invalid
        /// until this is set. ChargeList also uses this value as the key when it fetches its
        /// charges.
        /// </summary>
        private static readonly PropertyInfo<int> ActiveIDProperty = RegisterProperty<int>(typeof(Charge), new PropertyInfo<int>("ActiveID", "Active ID"));
        /// <summary>
        /// Gets or sets the Active ID value
        /// </summary>
        public int ActiveID
        {
            get { return GetProperty(ActiveIDProperty); }
            set { SetProperty(ActiveIDProperty, value);}
        }

        private static readonly PropertyInfo<int?> AccountChargeTypeIDProperty = RegisterProperty<int?>(c => c.AccountChargeTypeID);
        /// <summary>
        /// Gets or sets the Account Charge Type ID value
        /// </summary>
        public int? AccountChargeTypeID
        {
            get { return GetProperty(AccountChargeTypeIDProperty); }
            set { SetProperty(AccountChargeTypeIDProperty, value);}
        }

        /// <summary>
        /// The MinValue and MaxValue rules limit this to 0 through 2. A value such as 3 breaks a
        /// rule and leaves the object invalid, and CSLA's Save refuses an invalid object.
        /// </summary>
        private static readonly PropertyInfo<int> LevelIDProperty = RegisterProperty<int>(typeof(Charge), new PropertyInfo<int>("LevelID", "Level ID"));
        /// <summary>
        /// Gets or sets the Level ID value. 
        /// It is an id based on the following values:
        /// 0=Default, 1=Department, 2=Asset
        /// </summary>
        public int LevelID
        {
            get { return GetProperty(LevelIDProperty); }
            set { SetProperty(LevelIDProperty, value); }
        }

        /// <summary>
        /// When this has a value, DataPortal_Insert runs the duplicate check at asset level and
        /// passes no department, even if DepartmentID is also set.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(typeof(Charge), new PropertyInfo<int?>("AssetID", "Asset ID"));
        /// <summary>
        /// Gets or sets the Asset ID value. This should be null in case the LevelID was not Asset
        /// </summary>
        public int? AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }

        }

        /// <summary>
        /// The insert duplicate check uses this only when AssetID is null. In that case
        /// Organization, when it is not empty, also narrows the lookup.
        /// </summary>
        private static readonly PropertyInfo<int?> DepartmentIDProperty = RegisterProperty<int?>(typeof(Charge), new PropertyInfo<int?>("DepartmentID", "Department ID"));
        /// <summary>
        /// Gets or sets the Department ID value. This should be null in case the LevelID was not Department
        /// </summary>
        public int? DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }
            set { SetProperty(DepartmentIDProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(Charge), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets or sets a value indicating whether the charge is obsolete
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// DataPortal_Create stamps this from the current user, and the insert procedure receives
        /// it. Fetch replaces it with the stored value.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(Charge), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// Returns the ID of the user that created the charge
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// SetParameters overwrites this with the caller's user ID on every insert and every row
        /// update. A value read by Fetch therefore lasts only until the next save.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(Charge), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Returns the id of the user that modified the charge
        /// </summary>

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }
        /// <summary>
        /// Holds the value as the database returns it. The public getter passes it through
        /// Function.ToLocalTime on every read.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(Charge), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// Returns the creation date and time for the charge
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(Charge), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        /// <summary>
        /// Returns the date and time that the charge was modified
        /// </summary>

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }
        /// <summary>
        /// Checksum over the loaded fields, recomputed after every fetch and every save.
        /// CheckConcurrency compares it with the checksum of a freshly read copy of the stored row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(Charge), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// A checksum used for concurrency control
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Only the four-argument Fetch loads this list. UpdateChildren and AddChargePercent both
        /// read it, so they depend on a charge built through that path.
        /// </summary>
        private static readonly PropertyInfo<ChargePercentList> ChargePercentListProperty = RegisterProperty<ChargePercentList>(c => c.ChargePercentList);
        /// <summary>
        /// Gets a list of ChargePercentage objects that belong to the current charge object
        /// </summary>
        public ChargePercentList ChargePercentList
        {
            get { return GetProperty(ChargePercentListProperty); }
        }

        /// <summary>
        /// Chooses the update path. When true, DataPortal_Update skips the ChargeUpdate procedure
        /// and saves only the percent list. The value is also loaded into the copy that
        /// CheckConcurrency builds, so both objects carry the same flag.
        /// </summary>
        private static readonly PropertyInfo<bool> IsUpdateOnlyChargeElementProperty = RegisterProperty<bool>(typeof(Charge), new PropertyInfo<bool>("IsUpdateOnlyChargeElement", "IsUpdateOnlyChargeElement"));
        /// <summary>
        /// Gets or sets a value that indicates if only the charge elements are being updated
        /// </summary>
        public bool IsUpdateOnlyChargeElement
        {
            get { return GetProperty(IsUpdateOnlyChargeElementProperty); }
            set { SetProperty(IsUpdateOnlyChargeElementProperty, value); }
        }

        /// <summary>
        /// Fetch never loads this and SetParameters never sends it. Only the insert duplicate check
        /// reads it, and only for department-level charges.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        /// <summary>
        /// Gets or sets the organization value
        /// </summary>
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
        }

        #region Private Constructor

        private Charge()
        {
            // require use of factory method
        }

        #endregion

        #region Internal Constructor

        /// <summary>
        /// Builds a child charge from the current reader row, without the update-only flag or the
        /// percent list. MarkOld marks it as existing so a later save updates rather than inserts,
        /// and MarkAsChild lets the owning list drive the save.
        /// </summary>
        internal Charge(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
            MarkAsChild();
        }

        /// <summary>
        /// Works like the one-argument constructor but also records the update-only flag.
        /// CheckConcurrency uses it when the flag is true, so the comparison copy matches the
        /// object being saved.
        /// </summary>
        internal Charge(NullableDataReader dr, bool isUpdateOnlyChargeElement)
        {
            MarkOld();
            Fetch(dr, isUpdateOnlyChargeElement);
            MarkAsChild();
        }

        /// <summary>
        /// ChargeList calls this with its criteria values. It also loads the percent list while the
        /// reader is still positioned on this charge's row.
        /// </summary>
        internal Charge(NullableDataReader dr, int maxPositionNo, bool isMissingElement, bool isUpdateOnlyChargeElement)
        {
            MarkOld();
            Fetch(dr, maxPositionNo, isMissingElement, isUpdateOnlyChargeElement);
            MarkAsChild();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Identity comes from ChargeID, which stays 0 for a new charge until DataPortal_Insert
        /// loads the generated ID.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ChargeIDProperty);
        }

        /// <summary>
        /// These rules run when a value is set through SetProperty and when CheckObjectRules is
        /// called. Values loaded through LoadProperty in Fetch do not trigger them.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new MinValue<int>(ActiveIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(LevelIDProperty, 0));
            BusinessRules.AddRule(new MaxValue<int>(LevelIDProperty, 2));
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// All three checks test the same ChargeFetch permission, so a user who may view charges
        /// also passes the add and edit checks.
        /// </summary>
        public static bool CanGetObject()
        {            
            return AccountingPermission.Check(AccountingPerm.ChargeFetch);
        }

        public static bool CanAddObject()
        {
            return AccountingPermission.Check(AccountingPerm.ChargeFetch);
        }

        public static bool CanEditObject()
        {
            return AccountingPermission.Check(AccountingPerm.ChargeFetch);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// The data portal runs DataPortal_Create, which stamps the creating user and runs the
        /// rules. The new charge therefore starts invalid until ActiveID is at least 1.
        /// </summary>
        public static Charge NewCharge()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Charge"));

            return DataPortal.Create<Charge>();
        }

        /// <summary>
        /// Loads one charge by ID through DataPortal_Fetch. The result has no percent list and its
        /// update-only flag is false.
        /// </summary>
        public static Charge Get(int chargeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Charge"));

            return DataPortal.Fetch<Charge>(chargeID);
        }

        /// <summary>
        /// Validates the permission inside the transaction and then save to the db
        /// </summary>
        /// <returns>a reference to this object</returns>
        public Charge Save()
        {
            // A new object must pass both the add check and the edit check. An existing object
            // only needs to pass the edit check.
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Charge"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Charge"));
            
            // CSLA routes the call to DataPortal_Insert or DataPortal_Update according to IsNew,
            // and returns the saved instance that callers should keep.
            return base.Save();
        }

        #endregion

        #region Data Portal

        // called to create a new object
        protected override void DataPortal_Create()
        {
            // Only the creating user is stamped here. The ID and both dates keep their defaults
            // until the insert returns them.
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            // Runs the rules against the default values, so ActiveID 0 is reported as broken
            // straight away.
            CheckObjectRules();
        }

        /// <summary>
        /// The duplicate check and the insert run inside one transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                #region Error Checking

                // Check to see if the charge is for an asset
                if(ReadProperty(AssetIDProperty).HasValue)
                {
                    CheckInsert(ReadProperty(ActiveIDProperty), ReadProperty(AccountChargeTypeIDProperty),
                                ReadProperty(AssetIDProperty), null, ReadProperty(LevelIDProperty));
                }
                else
                {
                    if (ReadProperty(DepartmentIDProperty).HasValue)
                    {
                        CheckInsert(ReadProperty(ActiveIDProperty), ReadProperty(AccountChargeTypeIDProperty),
                                null, ReadProperty(DepartmentIDProperty), ReadProperty(LevelIDProperty));
                    }
                    else
                    {
                        CheckInsert(ReadProperty(ActiveIDProperty), ReadProperty(AccountChargeTypeIDProperty),
                                null, null, ReadProperty(LevelIDProperty));
                    }
                }

                #endregion

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeInsert"))
                {
                    // The generated charge ID and the creation date come back as output
                    // parameters.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ChargeID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // Adds the shared fields and the @p_ModifiedDate output that the lines below
                    // read back, so it must run before ExecuteNonQuery.
                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ChargeNew, this);

                    // These unboxing casts need the procedure to fill every output. A DBNull value
                    // would throw InvalidCastException.
                    LoadProperty(ChargeIDProperty, (int)cmd.Parameters["@p_ChargeID"].Value);
                    LoadProperty(CreatedDateProperty, ((DateTime)cmd.Parameters["@p_CreatedDate"].Value));
                    LoadProperty(ModifiedDateProperty, ((DateTime)cmd.Parameters["@p_ModifiedDate"].Value));

                    // The checksum is taken last so it covers the ID and dates just loaded. The
                    // insert path does not save the percent list.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Refuses to write if the stored row no longer matches this object's checksum. Otherwise
        /// it either updates the row and then the percent list, or updates only the list.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before any write. It throws when the row is gone or its checksum differs,
                // so nothing is written in either case.
                CheckConcurrency(ReadProperty(ChargeIDProperty));

                if (!ReadProperty(IsUpdateOnlyChargeElementProperty))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeUpdate")) 
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeID", ReadProperty(ChargeIDProperty)));

                        SetParameters(ctx, cmd);

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ChargeUpdate, this);

                        // Only the modified date is read back here, because SetParameters has
                        // already set ModifiedUserID.
                        LoadProperty(ModifiedDateProperty, ((DateTime)cmd.Parameters["@p_ModifiedDate"].Value));

                        // Children are saved after the charge row, inside the same transaction
                        // scope.
                        UpdateChildren();

                        // Recomputed after the save so that the next concurrency check compares
                        // against the saved state.
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
                else
                {
                    // In update-only mode the charge row and ModifiedDate keep their previous
                    // values.
                    UpdateChildren();
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
               

        /// <summary>
        /// The data portal calls these when the owning ChargeList saves a child, so child charges
        /// go through the same duplicate check, concurrency check and procedures as a root save.
        /// </summary>
        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        private void Child_Update()
        {
            DataPortal_Update();
        }

        /// <summary>
        /// Hands the percent list to the data portal, which saves its children. The list must
        /// already be loaded by the four-argument Fetch.
        /// </summary>
        private void UpdateChildren()
        {
            DataPortal.UpdateChild(ReadProperty(ChargePercentListProperty));
        }

        /// <summary>
        /// Builds the parameter set shared by ChargeInsert and ChargeUpdate, and each caller adds
        /// its own ID or creation parameters before calling it.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The current identity must be a ZENNOTIAIdentity, or this cast throws. The modifying
            // user is always taken from the caller, never from a stored value.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveID", ReadProperty(ActiveIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountChargeTypeID", ReadProperty(AccountChargeTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LevelID", ReadProperty(LevelIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DepartmentID", ReadProperty(DepartmentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            // Both callers read this output back after ExecuteNonQuery.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

        //called to retrieve an existing object
        private void DataPortal_Fetch(int criteria)
        {
            // Called through DataPortal.Fetch with a charge ID. The same ChargeGet procedure also
            // serves lookups by activity, asset and department, depending on which parameters are
            // sent.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. If there is no row the ID does not exist,
                        // and the fetch fails with ChargeGet's message.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.ChargeGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the stored columns and finishes with the checksum, leaving the flag false and the
        /// percent list unloaded. CheckConcurrency builds its comparison copy this way when the
        /// flag is false.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(ChargeIDProperty, dr.GetInt32("ChargeID"));
            LoadProperty(ActiveIDProperty, dr.GetInt32("ActiveID"));
            LoadProperty(AccountChargeTypeIDProperty, dr.GetNullableInt32("AccountChargeTypeID"));
            LoadProperty(LevelIDProperty, dr.GetInt32("LevelID"));
            LoadProperty(AssetIDProperty, dr.GetNullableInt32("AssetID"));
            LoadProperty(DepartmentIDProperty, dr.GetNullableInt32("DepartmentID"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Loads the same columns plus the flag before taking the checksum, in the same order as
        /// the four-argument Fetch. It serves as the comparison copy when the flag is true.
        /// </summary>
        private void Fetch(NullableDataReader dr, bool isUpdateOnlyChargeElement)
        {
            LoadProperty(ChargeIDProperty, dr.GetInt32("ChargeID"));
            LoadProperty(ActiveIDProperty, dr.GetInt32("ActiveID"));
            LoadProperty(AccountChargeTypeIDProperty, dr.GetNullableInt32("AccountChargeTypeID"));
            LoadProperty(LevelIDProperty, dr.GetInt32("LevelID"));
            LoadProperty(AssetIDProperty, dr.GetNullableInt32("AssetID"));
            LoadProperty(DepartmentIDProperty, dr.GetNullableInt32("DepartmentID"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(IsUpdateOnlyChargeElementProperty, isUpdateOnlyChargeElement);
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Loads the same fields, flag and checksum as the two-argument Fetch and then adds the
        /// percent list. The checksum is taken before the list loads, over the same set of fields
        /// the comparison copy in CheckConcurrency has.
        /// </summary>
        private void Fetch(NullableDataReader dr, int maxPositionNo, bool isMissingElement, bool isUpdateOnlyChargeElement)
        {
            LoadProperty(ChargeIDProperty, dr.GetInt32("ChargeID"));
            LoadProperty(ActiveIDProperty, dr.GetInt32("ActiveID"));
            LoadProperty(AccountChargeTypeIDProperty, dr.GetNullableInt32("AccountChargeTypeID"));
            LoadProperty(LevelIDProperty, dr.GetInt32("LevelID"));
            LoadProperty(AssetIDProperty, dr.GetNullableInt32("AssetID"));
            LoadProperty(DepartmentIDProperty, dr.GetNullableInt32("DepartmentID"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(IsUpdateOnlyChargeElementProperty, isUpdateOnlyChargeElement);
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
            // Passes maxPositionNo, isMissingElement and the flag unchanged to the percent list
            // factory, keyed by this charge's ID.
            LoadProperty(ChargePercentListProperty, ChargePercentList.GetChargePercentList(ReadProperty(ChargeIDProperty), maxPositionNo, isMissingElement, isUpdateOnlyChargeElement));
        }

        #region Validation Methods

        /// <summary>
        /// Looks for an existing charge with the same keys and throws if one is found. The first
        /// parameters depend on which ID is given: asset and activity; or activity, department and,
        /// if not empty, organization; or activity alone. The level is always added, and the charge
        /// type only when it is set.
        /// </summary>
        private void CheckInsert(int activeID, int? accountChargeTypeID, int? assetID, int? departmentID, int levelID)
        {
            bool chargeExist = false;

            // Validate - make sure we are not trying to overwrite charge information
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {                
                using (CommandWrapper cmd =
                       ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeGet"))
                {
                    //if an asset id was specified
                    if (assetID != null)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveID", activeID));
                    }
                    // if a department id was specified
                    else if (departmentID != null)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveID", activeID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DepartmentID", departmentID));
                        if (!string.IsNullOrEmpty(ReadProperty(OrganizationProperty)))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));
                        }
                    }
                    else
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveID", activeID));
                    }
                    
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LevelID", levelID));
                    if (accountChargeTypeID != null)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AccountChargeTypeID", accountChargeTypeID));

                    // Only the single scalar result is examined, and any non-null value counts as
                    // an existing charge.
                    chargeExist = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            // The message is chosen from this object's properties. With a charge type the order is
            // asset, then department, then the activity-and-organization message; without one it
            // is department, then EntityExist. For example, charge type 3 with DepartmentID 8 and
            // no asset gives ChargeTypeForDepartmentAlreadyExist.
            if (chargeExist)
            {
                if (ReadProperty(AccountChargeTypeIDProperty) != null)
                {
                    if (ReadProperty(AssetIDProperty) != null)
                    {
                        throw new DataPortalException(StringResources.ChargeTypeForAssetAlreadyExist, this);
                    }

                    if (ReadProperty(DepartmentIDProperty) != null)
                    {
                        throw new DataPortalException(StringResources.ChargeTypeForDepartmentAlreadyExist, this);
                    }

                    throw new DataPortalException(StringResources.ChargeTypeForActivityTypeAndOrganizationAlreadyExist , this);
                }

                if (ReadProperty(DepartmentIDProperty) != null)
                {
                    throw new DataPortalException(StringResources.DepartmentAlreadyOnOverrideList, this);
                }

                throw new DataPortalException(StringResources.EntityExist , this);
            }
        }



        /// <summary>
        /// Re-reads the stored row into a fresh Charge built with this object's update-only flag,
        /// then compares the two Crc32 values. For example, if another save changed ModifiedDate,
        /// the checksums differ and the update throws ConcurrencyException before writing.
        /// </summary>
        private void CheckConcurrency(int chargeID)
        {
            Charge recent = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeID", chargeID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            if (ReadProperty(IsUpdateOnlyChargeElementProperty))
                                recent = new Charge(dr, ReadProperty(IsUpdateOnlyChargeElementProperty));
                            else
                                recent = new Charge(dr);
                        }
                    }
                }
            }

            // A missing row is reported with its own message, separately from a changed row.
            if (Equals(recent, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Charge"), this);

            if (ReadProperty(Crc32Property).Equals(recent.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Charge"), this);
        }
        #endregion

        #endregion

        #region Methods for Charges used by Import Assets and Import Address

        /// <summary>
        /// Adds a percent entry to the loaded list without touching the database. The entry is
        /// persisted when the charge is next updated, and the list must have been loaded by the
        /// four-argument constructor.
        /// </summary>
        public void AddChargePercent(int chargePercentID, int chargeID, decimal percentOfCharge, bool isObsolete)
        {
            ReadProperty(ChargePercentListProperty).Add(chargePercentID, chargeID, percentOfCharge, isObsolete);
        }

        #endregion
    }
}
