/*
 * Holds one fuel import configuration as a CSLA editable business object and saves it through
 * stored procedures, together with its layout and organization child lists. Static factories check
 * the fuel permission and then go through the data portal, which calls the DataPortal_ methods
 * below. Fetch fills the fields from a data reader and stores a checksum of them in Crc32. Before
 * an update, CheckConcurrency reads the row again and compares checksums. After an insert or
 * update, the checksum is refreshed by fetching the saved row, and then both child lists are
 * saved. A nested command object answers whether fuel cost rows exist for a vendor.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Fuel
{
    /// <summary>
    /// Because it is serializable, the data portal can move the object between client and server;
    /// the child lists and the lazily loaded organization list go with it.
    /// </summary>
    [Serializable]
    public class FuelImportConfiguration : BusinessBase<FuelImportConfiguration>
    {
        #region Properties
        /// <summary>
        /// Read-only to callers and filled only by Fetch or the insert output parameter, so a new
        /// object keeps the default 0 until DataPortal_Insert runs.
        /// </summary>
        private static readonly PropertyInfo<int> FuelImportConfigurationIDProperty = RegisterProperty<int>(typeof(FuelImportConfiguration), new PropertyInfo<int>(nameof(FuelImportConfigurationID), "Fuel Import Configuration ID"));
        /// <summary>
        /// Gets the Fuel Import Configuration ID
        /// </summary>
        public int FuelImportConfigurationID
        {
            get { return GetProperty(FuelImportConfigurationIDProperty); }
        }

        private static readonly PropertyInfo<string> FuelImportConfigurationDescProperty = RegisterProperty<string>(typeof(FuelImportConfiguration), new PropertyInfo<string>(nameof(FuelImportConfigurationDesc), "Fuel Import Configuration Description"));
        /// <summary>
        /// Gets and sets the Fuel Import Configuration
        /// </summary>
        public string FuelImportConfigurationDesc
        {
            get { return GetProperty(FuelImportConfigurationDescProperty); }
            set { SetProperty(FuelImportConfigurationDescProperty, value); }
        }

        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(FuelImportConfiguration), new PropertyInfo<int>(nameof(VendorID), "Vendor ID"));
        /// <summary>
        /// Gets or sets the Vendor ID.
        /// </summary>
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }
        
        private static readonly PropertyInfo<bool> IsColumnFixedProperty = RegisterProperty<bool>(typeof(FuelImportConfiguration), new PropertyInfo<bool>(nameof(IsColumnFixed), "Is Column Fixed"));
        /// <summary>
        /// Gets or sets the Is Column Fixed.
        /// </summary>
        public bool IsColumnFixed
        {
            get { return GetProperty(IsColumnFixedProperty); }
            set { SetProperty(IsColumnFixedProperty, value); }
        }

        /// <summary>
        /// Nullable, and read with GetNullableInt32 in Fetch, so a database NULL stays null instead
        /// of turning into 0.
        /// </summary>
        private static readonly PropertyInfo<int?> DelimeterIDProperty = RegisterProperty<int?>(typeof(FuelImportConfiguration), new PropertyInfo<int?>(nameof(DelimeterID), "Delimeter ID"));
        /// <summary>
        /// Gets or sets the Delimeter ID.
        /// </summary>
        public int? DelimeterID
        {
            get { return GetProperty(DelimeterIDProperty); }
            set { SetProperty(DelimeterIDProperty, value); }
        }
        
        private static readonly PropertyInfo<int?> DisbursementIDProperty = RegisterProperty<int?>(typeof(FuelImportConfiguration), new PropertyInfo<int?>(nameof(DisbursementID), "Disbursement ID"));
        /// <summary>
        /// Gets or sets the Disbursement ID.
        /// </summary>
        public int? DisbursementID
        {
            get { return GetProperty(DisbursementIDProperty); }
            set { SetProperty(DisbursementIDProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(FuelImportConfiguration), new PropertyInfo<bool>(nameof(IsObsolete), "Is Obsolete"));
        /// <summary>
        /// Gets or sets the Is Obsolete.
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Backing value for CreatedDate; it is written by Fetch and by the insert output
        /// parameter, never by a setter.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(FuelImportConfiguration), new PropertyInfo<DateTime>(nameof(CreatedDate), "Created Date"));
        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        public DateTime CreatedDate
        {
            // The stored value is passed through Function.ToLocalTime on each read, so the getter
            // can differ from what was loaded or sent to the database.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(FuelImportConfiguration), new PropertyInfo<DateTime>(nameof(ModifiedDate), "Modified Date"));
        /// <summary>
        /// Gets the Modified Date.
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Set from the current identity in DataPortal_Create and sent only by the insert; the
        /// update never sends it.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(FuelImportConfiguration), new PropertyInfo<int>(nameof(CreatedUserID), "Creatred User ID"));
        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Overwritten from the current identity by SetValues at every insert and update, so any
        /// earlier value is discarded.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(FuelImportConfiguration), new PropertyInfo<int>(nameof(ModifiedUserID), "Modified By User ID"));
        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }
        
        /// <summary>
        /// The child layout list is created empty in DataPortal_Create, loaded eagerly in Fetch,
        /// and saved by UpdateChildren after the parent row is written.
        /// </summary>
        private static readonly PropertyInfo<FuelImportLayoutList> FuelImportLayoutListProperty = RegisterProperty<FuelImportLayoutList>(typeof(FuelImportConfiguration), new PropertyInfo<FuelImportLayoutList>(nameof(FuelImportLayoutList), "Fuel Import Layout List"));
        /// <summary>
        /// Gets or sets the child collection of the Fuel Import Layouts.
        /// </summary>
        public FuelImportLayoutList FuelImportLayoutList
        {
            get { return GetProperty(FuelImportLayoutListProperty); }
            set { SetProperty(FuelImportLayoutListProperty, value); }
        }

        /// <summary>
        /// Written only in Fetch, and in insert and update by copying a freshly fetched instance's
        /// value; CheckConcurrency compares it with the value read back from the database.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(FuelImportConfiguration), new PropertyInfo<uint>(nameof(Crc32), "Checksum"));
        /// <summary>
        /// Gets the checksum of Fuel Import Configuration SPROC parameters for detecting concurrency conflict.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Registered as a lazy-load relationship, so nothing loads it in Fetch; the getter fills
        /// it the first time it is read.
        /// </summary>
        private static readonly PropertyInfo<FuelImportOrganizationList> FuelImportOrganizationListProperty = RegisterProperty<FuelImportOrganizationList>(c => c.FuelImportOrganizationList, RelationshipTypes.LazyLoad);
        /// <summary>
        /// Fuel Import Organization List
        /// </summary>
        public FuelImportOrganizationList FuelImportOrganizationList
        {
            get
            {
                // FieldExists is false until the first read or a set, so the list is loaded at
                // most once per instance unless the field is cleared.
                if (!FieldManager.FieldExists(FuelImportOrganizationListProperty))
                {
                    Logger.Info("FuelImportOrganizationListProperty Child Loaded");
                    // LoadProperty stores the list without going through the setter. On a new
                    // object the ID is still 0 here, so GetList(0) is called.
                    LoadProperty(FuelImportOrganizationListProperty, FuelImportOrganizationList.GetList(this.FuelImportConfigurationID));
                }
                return GetProperty(FuelImportOrganizationListProperty);
            }
            set { SetProperty(FuelImportOrganizationListProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsValidateEmployeeNumberProperty = RegisterProperty<bool>(c => c.IsValidateEmployeeNumber);
        /// <summary>
        /// Gets or sets whether employee numbers of imported transactions are validated.
        /// </summary>
        public bool IsValidateEmployeeNumber
        {
            get { return GetProperty(IsValidateEmployeeNumberProperty); }
            set { SetProperty(IsValidateEmployeeNumberProperty, value); }
        }
        
        /// <summary>
        /// Loaded by Fetch only; SetValues does not send it, so it reflects the database row at
        /// fetch time.
        /// </summary>
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);
        /// <summary>
        /// Gets the Vendor Code.
        /// </summary>
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }

        /// <summary>
        /// Unlike the other PropertyInfo fields, this one is public. Fetch and SetValues both reach
        /// it through the property inside BypassPropertyChecks instead of LoadProperty and
        /// ReadProperty.
        /// </summary>
        public static readonly PropertyInfo<bool> SupportQuotedValueProperty = RegisterProperty<bool>(c => c.SupportQuotedValue);
        public bool SupportQuotedValue
        {
            get { return GetProperty(SupportQuotedValueProperty); }
            set { SetProperty(SupportQuotedValueProperty, value); }
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="FuelImportConfiguration"/> class.
        /// </summary>
        private FuelImportConfiguration() { /* require use of factory method */ }

        /// <summary>
        /// Initializes a new instance of the <see cref="FuelImportConfiguration"/> class.
        /// </summary>
        internal FuelImportConfiguration(NullableDataReader rdr)
        {
            // MarkOld comes first, so the instance counts as existing and not new;
            // CheckConcurrency uses this constructor to build the database copy it compares
            // against.
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Override this method to return a unique identifying value for this object.
        /// <para>
        /// Normally you will override this method in concert with overriding
        /// the <see cref="BusinessBase.ToString">ToString</see> method.
        /// </para>
        /// </summary>
        /// <returns>A unique identifying value.</returns>
        protected override object GetIdValue()
        {
            // Identity comes from the configuration ID alone, so two unsaved objects both report
            // 0.
            return ReadProperty(FuelImportConfigurationIDProperty);
        }

        /// <summary>
        /// Determines whether the calling user can create an instance of this object.
        /// </summary>
        public static bool CanAddObject()
        {
            // All four Can methods check the same FuelPerm.FuelImportConfiguration permission, so
            // a user holds either all of add, view, edit and delete or none of them.
            return FuelPermission.Check(FuelPerm.FuelImportConfiguration);
        }

        /// <summary>
        /// Determines whether the calling user can retrieve an instance of this object.
        /// </summary>
        public static bool CanGetObject()
        {
            return FuelPermission.Check(FuelPerm.FuelImportConfiguration);
        }

        /// <summary>
        /// Determines whether the calling user can remove an instance of this object.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return FuelPermission.Check(FuelPerm.FuelImportConfiguration);
        }
        /// <summary>
        /// Determines whether the calling user can modify an instance of this object.
        /// </summary>
        public static bool CanEditObject()
        {
            return FuelPermission.Check(FuelPerm.FuelImportConfiguration);
        }

        /// <summary>
        ///Factory method to create a new <see cref="FuelImportConfiguration"/> object.
        /// </summary>
        /// <returns>The created <see cref="FuelImportConfiguration"/> object.</returns>
        /// <exception cref="System.Security.SecurityException">Thrown when the calling user does not have permission to add an instance of this object.</exception>
        public static FuelImportConfiguration NewFuelImportConfiguration()
        {
            // The permission is checked before the data portal call, so an unauthorised caller
            // gets a SecurityException and DataPortal_Create never runs.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "FuelImportConfiguration"));
            return DataPortal.Create<FuelImportConfiguration>();
        }

        /// <summary>
        ///Factory method to retrieve a <see cref="FuelImportConfiguration"/> filtered by <paramref name="vendorID"/>.
        /// </summary>
        /// <returns>The <see cref="FuelImportConfiguration"/> object.</returns>
        /// <exception cref="System.Security.SecurityException">Thrown when the calling user does not have permission to view an instance of this object.</exception>
        public static FuelImportConfiguration Get(int vendorID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportConfiguration"));
            // DataPortal_Fetch receives this int as its criteria and binds it to
            // @p_FuelImportConfigurationID.
            return DataPortal.Fetch<FuelImportConfiguration>(vendorID);
        }
        #endregion
        #region Business Methods
        /// <summary>
        ///Factory method to delete a <see cref="FuelImportConfiguration"/> filtered by <paramref name="fuelImportConfigurationID"/>.
        /// </summary>
        /// <exception cref="System.Security.SecurityException">Thrown when the calling user does not have permission to delete an instance of this object.</exception>
        public static void Delete(int fuelImportConfigurationID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "FuelImportConfiguration"));
            // The ID goes straight to the data portal as criteria without loading the object
            // first.
            DataPortal.Delete<FuelImportConfiguration>(fuelImportConfigurationID);
        }

        /// <summary>
        /// Saves an instance of this object.
        /// </summary>
        /// <returns>An updated instance of this object.</returns>
        /// <exception cref="System.Security.SecurityException">Thrown when the calling user has neither Write or Execute permission.</exception>
        public FuelImportConfiguration Save()
        {
            // Delete and add permissions are checked by state. The edit check below then runs on
            // every path, so an insert or a delete also needs edit permission.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "FuelImportConfiguration"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "FuelImportConfiguration"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "FuelImportConfiguration"));
            // base.Save sends the object through the data portal, which picks insert, update or
            // delete from IsNew and IsDeleted and returns the saved instance that callers should
            // keep.
            return base.Save();
        }
        #endregion
        #region Data Access
        /// <summary>
        /// Called when a DataPortal Create method is invoked.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The current identity is cast straight to ZENNOTIAIdentity, so any other identity
            // type causes an InvalidCastException here. RunLocal means this runs on the calling
            // side.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity) Csla.ApplicationContext.User.Identity).UserId);
            // A new configuration starts with an empty layout list so UpdateChildren has a list to
            // save; the organization list is left to its lazy getter.
            LoadProperty(FuelImportLayoutListProperty, FuelImportLayoutList.NewFuelImportLayoutList());
            base.DataPortal_Create();
        }

        /// <summary>
        /// Reached through Get. If no row comes back, this throws a DataPortalException rather than
        /// returning an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command=ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportConfigurationGet"))
            {
                command.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", criteria));

                using(NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                {
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.FuelImportConfigurationGet, this);
                }
            }
        }
        /// <summary>
        /// Copies one reader row into the fields with LoadProperty, which skips rules and
        /// authorization. The constructor that takes a reader uses it, and so does
        /// DataPortal_Fetch.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(FuelImportConfigurationIDProperty, dr.GetInt32("FuelImportConfigurationID"));
            LoadProperty(FuelImportConfigurationDescProperty, dr.GetString("FuelImportConfigurationDesc"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(VendorCodeProperty, dr.GetString("VendorCode"));
            LoadProperty(DelimeterIDProperty, dr.GetNullableInt32("DelimeterID"));
            LoadProperty(DisbursementIDProperty, dr.GetNullableInt32("DisbursementID"));
            LoadProperty(IsColumnFixedProperty, dr.GetBoolean("IsColumnFixed"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(IsValidateEmployeeNumberProperty, dr.GetBoolean("IsValidateEmployeeNumber"));
            // The checksum is taken from the FieldManager at this point: after the scalar columns
            // above, but before the layout list and SupportQuotedValue are loaded. Moving lines
            // across this call changes which values the checksum sees.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

            // Each fetch also loads the layout list by configuration ID. This includes the extra
            // copy that CheckConcurrency builds.
            LoadProperty(FuelImportLayoutListProperty, FuelImportLayoutList.GetList(ReadProperty(FuelImportConfigurationIDProperty)));
           
            // BypassPropertyChecks lets the public setter run without authorization and business
            // rule checks while the object is being loaded.
            using (BypassPropertyChecks)
            {
                SupportQuotedValue = dr.GetBoolean(nameof(SupportQuotedValue));
            }


        }
        
        /// <summary>
        /// Called when a DataPortal Insert method is invoked.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using(ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command=ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportConfigurationInsert"))
            {
                // SetValues adds the shared parameters, including the @p_ModifiedDate output read
                // back below, so it must run before ExecuteNonQuery.
                SetValues(ctx, command);
                // The new ID comes back as an output parameter and is only available after
                // ExecuteNonQuery.
                command.Parameters.Add(ctx.CreateOutParameter("@p_FuelImportConfigurationID", DbType.Int32)); 
                command.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty))); 
                command.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));  
             
                // The affected-row count goes to Function.CheckRowsAffected together with the
                // insert error resource. That helper decides whether the count is acceptable.
                int returendValue = command.ExecuteNonQuery();
                Function.CheckRowsAffected(returendValue, true, ExceptionResources.FuelImportConfigurationNew, this);
                
                // The ID must be loaded before the Get call and UpdateChildren below, because both
                // use it; children saved earlier would see 0.
                LoadProperty(FuelImportConfigurationIDProperty, (int) command.Parameters["@p_FuelImportConfigurationID"].Value);
                LoadProperty(CreatedDateProperty, (DateTime)command.Parameters["@p_CreatedDate"].Value);
                // The @p_ModifiedDate output was added by SetValues, not by this method.
                LoadProperty(ModifiedDateProperty, (DateTime)command.Parameters["@p_ModifiedDate"].Value);
                // Get makes a full fetch of the saved row, passes through CanGetObject, and
                // reloads the layout list, only so that the stored Crc32 matches what
                // CheckConcurrency will later compute from the database.
                LoadProperty(Crc32Property, Get(ReadProperty(FuelImportConfigurationIDProperty)).Crc32);

                // Runs inside the same TransactionScope as the insert, so a failure while saving
                // children is raised from this method as well.
                UpdateChildren();
            }
        }
        /// <summary>
        /// Saves both child lists with this object as parent. The layout list is read directly. The
        /// organization list goes through its getter, which may load it from the database first.
        /// </summary>
        private void UpdateChildren()
        {
            Logger.Info("FuelImportLayoutList UpdateChildren");
            DataPortal.UpdateChild(ReadProperty(FuelImportLayoutListProperty), this);
            // Going through the getter means that, if the organization list was never read, it is
            // loaded here by GetList(FuelImportConfigurationID) before UpdateChildChild runs.
            DataPortal.UpdateChild(this.FuelImportOrganizationList, this);
        }

        /// <summary>
        /// Called when a DataPortal Update method is invoked.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {

            Logger.Info("FuelImportConfiguration DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before any write. If the row is missing or its checksum no longer matches
                // the one stored at load time, a DataPortalException stops the update before the
                // update command is created.
                CheckConcurrency(ReadProperty(FuelImportConfigurationIDProperty));

                using (CommandWrapper command=ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportConfigurationUpdate"))
                {
                    // SetValues also sets ModifiedUserID to the current user, so the object's
                    // ModifiedUserID changes even if the update later fails.
                    SetValues(ctx, command);
                    command.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", ReadProperty(FuelImportConfigurationIDProperty)));

                    int returendValue = command.ExecuteNonQuery();
                    Function.CheckRowsAffected(returendValue, true, ExceptionResources.FuelImportConfigurationUpdate, this);
                    // Only ModifiedDate is taken back from the procedure here; the other fields
                    // keep the values that were sent.
                    LoadProperty(ModifiedDateProperty, (DateTime)command.Parameters["@p_ModifiedDate"].Value);

                    // Refreshes the checksum from a new fetch, so the next save compares against
                    // the row as written, including anything the procedure itself changed.
                    LoadProperty(Crc32Property, Get(ReadProperty(FuelImportConfigurationIDProperty)).Crc32);
                    UpdateChildren();
                }
            }
        }
        
        /// <summary>
        /// Adds the parameters shared by insert and update. It does not add the ID, CreatedUserID
        /// or CreatedDate; each caller adds the ones it needs.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // ModifiedUserID is loaded first so the @p_ModifiedUserID parameter below carries the
            // current user rather than the fetched value.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity) Csla.ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationDesc", ReadProperty(FuelImportConfigurationDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
            // A null DelimeterID or DisbursementID is passed to CreateParameter as null; how that
            // becomes a database NULL depends on CreateParameter.
            cmd.Parameters.Add(ctx.CreateParameter("@p_DelimeterID", ReadProperty(DelimeterIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DisbursementID", ReadProperty(DisbursementIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsColumnFixed", ReadProperty(IsColumnFixedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            // An output parameter; DataPortal_Insert and DataPortal_Update both read its value
            // back after ExecuteNonQuery.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsValidateEmployeeNumber", ReadProperty(IsValidateEmployeeNumberProperty)));
            // The property is read through its getter, so BypassPropertyChecks keeps the read from
            // being blocked by authorization rules.
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_SupportQuotedValue", SupportQuotedValue));
            }


        }
        /// <summary>
        /// Reads the current row with the same Get procedure and builds a second instance from it,
        /// so both checksums come from the same Fetch code.
        /// </summary>
        private void CheckConcurrency(int fuelImportConfigurationID)
        {
            FuelImportConfiguration databaseFuelImportConfiguration = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using(CommandWrapper command=ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportConfigurationGet"))
            {
                command.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", fuelImportConfigurationID));
                
                using(NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                {
                    // Only the first row is used. With no row, the copy stays null and the check
                    // below throws EntityNotExist.
                    if (dr.Read())
                        databaseFuelImportConfiguration = new FuelImportConfiguration(dr);
                }
            }
            

            if (Object.Equals(databaseFuelImportConfiguration, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "FuelImportConfiguration"), this);
            // Crc32 values are compared exactly. For example, a stored 1234 against a database
            // 1235 throws ConcurrencyException, even if only one column differs.
            if (ReadProperty(Crc32Property).Equals(databaseFuelImportConfiguration.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "FuelImportConfiguration"), this);
        }
        /// <summary>
        /// Runs fuelCostIsExistsCommand through the data portal and returns its result; this path
        /// makes no permission check.
        /// </summary>
        public static bool fuelCostIsExists(int vendorID)
        {
            var result = DataPortal.Execute<fuelCostIsExistsCommand>(new fuelCostIsExistsCommand(vendorID));
            return result.IsExist;
        }

        /// <summary>
        /// A CSLA command object: the constructor sets the input on the calling side,
        /// DataPortal_Execute runs the query, and IsExist carries the answer back in the returned
        /// instance.
        /// </summary>
        [Serializable]
        private class fuelCostIsExistsCommand : CommandBase<fuelCostIsExistsCommand>
        {
            private readonly int _vendorID;
            private bool _isExist;
            public bool IsExist
            {
                get { return _isExist; }
            }

            public fuelCostIsExistsCommand(int vendorID)
            {
                _vendorID = vendorID;
                // Starts as false, so the answer stays false unless DataPortal_Execute sets it.
                _isExist = false;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.fuelCostIsExists"))
                    {

                        command.Parameters.Add(ctx.CreateParameter("@p_VendorID", _vendorID));
                        // Only a non-null scalar gives true. No rows gives null and so false,
                        // while a DBNull value is not null and gives true.
                        _isExist = Object.Equals(command.ExecuteScalar(), null) ? false : true;
                    }
                }
            }
        }

        #endregion
    }
}
