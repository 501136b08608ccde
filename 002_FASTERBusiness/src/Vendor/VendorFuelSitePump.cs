using System;
using System.Security;
using System.Linq;
using Csla;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Vendor
{
	/// <summary>
	/// VendorFuelSitePump object.<br/>
	/// This is a generated base class of <see cref="VendorFuelSitePump"/> business object.
	/// </summary>
	/// <remarks>
	/// This class is an item of <see cref="VendorFuelSitePumpList"/> collection.
	/// </remarks>
    [Serializable]
	public class VendorFuelSitePump : BusinessBase<VendorFuelSitePump>
	{
		#region Business Properties

		/// <summary>
		/// Gets the Vendor Fuel Site Pump ID.
		/// </summary>
        public int VendorFuelSitePumpID
        {
            // Key assigned by the database on insert; it stays at its default until
            // DataPortal_Insert reads the output parameter back, and it is also the identity
            // returned by GetIdValue.
            get { return GetProperty(VendorFuelSitePumpIDProperty); }
        }
		/// <summary>
		/// Gets or sets the Vendor Fuel Site ID.
		/// </summary>
        public int VendorFuelSiteID
        {
            get { return GetProperty(VendorFuelSiteIDProperty); }
            set { SetProperty(VendorFuelSiteIDProperty, value); }
        }
		/// <summary>
		/// Gets or sets the Vendor Fuel Pump ID.
		/// </summary>
        public int VendorFuelPumpID
        {
            get { return GetProperty(VendorFuelPumpIDProperty); }
            set { SetProperty(VendorFuelPumpIDProperty, value); }
        }
		/// <summary>
		/// Gets or sets the Vendor Fuel ID.
		/// </summary>
        public int VendorFuelID
        {
            get { return GetProperty(VendorFuelIDProperty); }
            set { SetProperty(VendorFuelIDProperty, value); }
        }
		/// <summary>
		/// Gets or sets the Vendor ID.
		/// </summary>
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }
		/// <summary>
		/// Gets or sets the Is Obsolete.
		/// </summary>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }
		/// <summary>
		/// Gets the Created Date.
		/// </summary>
        public DateTime CreatedDate
        {
            // Reads the stored value through Function.ToLocalTime, so callers always see a
            // converted value rather than the raw field.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }
		/// <summary>
		/// Gets the Modified Date.
		/// </summary>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }
		/// <summary>
		/// Gets the Created User ID.
		/// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }
		/// <summary>
		/// Gets the Modified User ID.
		/// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }
		/// <summary>
		/// Gets the Original Vendor Fuel Site ID.
		/// </summary>
        public int OriginalVendorFuelSiteID
        {
            // Holds the site ID as it was last loaded, so CheckUpdate can tell whether the site or
            // pump part of the duplicate key has changed.
            get { return GetProperty(OriginalVendorFuelSiteIDProperty); }
        }
		/// <summary>
		/// Gets the Original Vendor Fuel Pump ID.
		/// </summary>
        public int OriginalVendorFuelPumpID
        {
            get { return GetProperty(OriginalVendorFuelPumpIDProperty); }
        }
		/// <summary>
		/// Gets the Original Vendor ID.
		/// </summary>
        public int OriginalVendorID
        {
            get { return GetProperty(OriginalVendorIDProperty); }
        }
		/// <summary>
		/// Gets the Checksum.
		/// </summary>
        [NotUndoable]
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
		/// <summary>
		/// Gets the Fuel Desc.
		/// </summary>
        public string FuelDesc
        {
            get { return GetProperty(FuelDescProperty); }
        }
		/// <summary>
		/// Gets or sets the Vendor Fuel object.
		/// </summary>
        public VendorFuel VendorFuel
        {
            get { return GetProperty(VendorFuelProperty); }
            set { SetProperty(VendorFuelProperty, value); }
        }
		/// <summary>
		/// Gets or sets the Vendor Fuel Site object.
		/// </summary>
        public VendorFuelSite VendorFuelSite
        {
            get { return GetProperty(VendorFuelSiteProperty); }
            set { SetProperty(VendorFuelSiteProperty, value); }
        }
		/// <summary>
		/// Gets or sets the Vendor Fuel Pump object.
		/// </summary>
        public VendorFuelPump VendorFuelPump
        {
            get { return GetProperty(VendorFuelPumpProperty); }
            set { SetProperty(VendorFuelPumpProperty, value); }
        }
        /// <summary>
        /// Registered by lambda, unlike the older string-named properties below; both forms
        /// register a managed field.
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        /// <summary>
        /// Gets or sets the Part ID value.
        /// </summary>
        public int PartID {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        /// <summary>
        /// Gets or sets the Part Number value.
        /// </summary>
        public string PartNumber {
            get { return GetProperty(PartNumberProperty); }
            set { SetProperty(PartNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        /// <summary>
        /// Gets or sets the Storeroom value.
        /// </summary>
        public string Storeroom {
            get { return GetProperty(StoreroomProperty); }
            set { SetProperty(StoreroomProperty, value); }
        }
        /// <summary>
        /// The four free fields are public so that other code can refer to their property info
        /// directly.
        /// </summary>
        public static readonly PropertyInfo<String> SpecialUse1Property = RegisterProperty<string>(c => c.SpecialUse1);
        /// <summary>
        /// Gets or sets the SpecialUse1 value.
        /// </summary>
        public String SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            set { SetProperty(SpecialUse1Property, value); }
        }

        public static readonly PropertyInfo<String> SpecialUse2Property = RegisterProperty<string>(c => c.SpecialUse2);
        /// <summary>
        /// Gets or sets the SpecialUse2 value.
        /// </summary>
        public String SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            set { SetProperty(SpecialUse2Property, value); }
        }

        public static readonly PropertyInfo<String> SpecialUse3Property = RegisterProperty<string>(c => c.SpecialUse3);
        /// <summary>
        /// Gets or sets the SpecialUse3 value.
        /// </summary>
        public String SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            set { SetProperty(SpecialUse3Property, value); }
        }

        public static readonly PropertyInfo<String> SpecialUse4Property = RegisterProperty<string>(c => c.SpecialUse4);
        /// <summary>
        /// Gets or sets the SpecialUse4 value.
        /// </summary>
        public String SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            set { SetProperty(SpecialUse4Property, value); }
        }

        /// <summary>
        /// Not loaded from or saved to the pump record; it only tells UpdateChildren whether to
        /// link the site to the current user.
        /// </summary>
        public static readonly PropertyInfo<bool> AssignSiteToCurrentUserProperty = RegisterProperty<bool>(c => c.AssignSiteToCurrentUser);
        /// <summary>
        /// Gets or sets the AssignSiteToCurrentUser value.
        /// </summary>
        public bool AssignSiteToCurrentUser
        {
            get { return GetProperty(AssignSiteToCurrentUserProperty); }
            set { SetProperty(AssignSiteToCurrentUserProperty, value); }
        }

        public static readonly PropertyInfo<UserFuelSite> UserFuelSiteProperty = RegisterProperty<UserFuelSite>(c => c.UserFuelSite);
        /// <summary>
        /// Gets or sets the UserFuelSite value.
        /// </summary>
        public UserFuelSite UserFuelSite
        {
            get { return GetProperty(UserFuelSiteProperty); }
            set { SetProperty(UserFuelSiteProperty, value); }
        }

		/// <summary>
		/// Display names registered here appear in CSLA rule and broken-rule messages.
		/// </summary>
		private static readonly PropertyInfo<int> VendorFuelSitePumpIDProperty = RegisterProperty<int>(new PropertyInfo<int>("VendorFuelSitePumpID", "Vendor Fuel Site Pump ID"));
		private static readonly PropertyInfo<int> VendorFuelSiteIDProperty = RegisterProperty<int>(new PropertyInfo<int>("VendorFuelSiteID", "Vendor Fuel Site ID"));
		private static readonly PropertyInfo<int> VendorFuelPumpIDProperty = RegisterProperty<int>(new PropertyInfo<int>("VendorFuelPumpID", "Vendor Fuel Pump ID"));
		private static readonly PropertyInfo<int> VendorFuelIDProperty = RegisterProperty<int>(new PropertyInfo<int>("VendorFuelID", "Vendor Fuel ID"));
		private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(new PropertyInfo<int>("VendorID", "Vendor ID"));
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(new PropertyInfo<int>("CreatedUserID", "Created User ID"));
		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
		private static readonly PropertyInfo<int> OriginalVendorFuelSiteIDProperty = RegisterProperty<int>(new PropertyInfo<int>("OriginalVendorFuelSiteID", "Original Vendor Fuel Site ID"));
		private static readonly PropertyInfo<int> OriginalVendorFuelPumpIDProperty = RegisterProperty<int>(new PropertyInfo<int>("OriginalVendorFuelPumpID", "Original Vendor Fuel Pump ID"));
		private static readonly PropertyInfo<int> OriginalVendorIDProperty = RegisterProperty<int>(new PropertyInfo<int>("OriginalVendorID", "Original Vendor ID"));
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));
        private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(new PropertyInfo<string>("FuelDesc", "Fuel Desc"));
        public static readonly PropertyInfo<VendorFuel> VendorFuelProperty = RegisterProperty<VendorFuel>(new PropertyInfo<VendorFuel>("VendorFuel", "Vendor Fuel"));
        public static readonly PropertyInfo<VendorFuelSite> VendorFuelSiteProperty = RegisterProperty<VendorFuelSite>(new PropertyInfo<VendorFuelSite>("VendorFuelSite", "Vendor Fuel Site"));
        public static readonly PropertyInfo<VendorFuelPump> VendorFuelPumpProperty = RegisterProperty<VendorFuelPump>(new PropertyInfo<VendorFuelPump>("VendorFuelPump", "Vendor Fuel Pump"));

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="VendorFuelSitePump"/> class.
		/// </summary>
		/// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
		private VendorFuelSitePump()
		{
			/* Require use of factory methods */		
		}

		/// <summary>
		/// Used when a list loads rows from a shared reader. MarkOld runs first so the item is
		/// treated as an existing record, not a new one.
		/// </summary>
		internal VendorFuelSitePump(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}

		#endregion

		#region Factory Methods

        /// <summary>
        /// Gets the type-specific ID property value.
        /// </summary>
        protected override object GetIdValue()
        {
            // CSLA uses this for identity and equality, so two unsaved items share ID 0.
            return ReadProperty(VendorFuelSitePumpIDProperty);
        }
		
		/// <summary>
		/// Factory method. Determines whether the current principal has permission to add the object.
		/// </summary>
		/// This method is used to determine whether the ADD button should be active or disabled
		/// <returns>true if the object can be added; otherwise, false.</returns>
		public static bool CanAddObject()
		{
            return true;
		}
		
		/// <summary>
		/// Factory method. Determines whether the current principal has permission to fetch a <see cref="VendorFuelSitePump"/> object.
		/// </summary>
		/// <returns>true if the object can be retrieved; otherwise, false.</returns>
		public static bool CanGetObject()
		{
            return true;
		}

        /// <summary>
        /// Factory method. Determines whether the current principal has permission to update the object.
        /// This method is used to determine whether the EDIT button should be active or disabled
        /// </summary>
        /// <returns>true if the object can be edited; otherwise, false.</returns>
        public static bool CanEditObject() {
            return true;
        }

		/// <summary>
		/// Factory method. Creates a new <see cref="VendorFuelSitePump"/> object, if the current user is authorized to create the object.
		/// </summary>
		/// <returns>A reference to the created <see cref="VendorFuelSitePump"/> object.</returns>
		public static VendorFuelSitePump NewVendorFuelSitePump()
		{
			if (!CanAddObject())	
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorFuelSitePump"));

			// Runs DataPortal_Create locally because of [RunLocal], creating empty child objects
			// and stamping the creating user.
			return DataPortal.Create<VendorFuelSitePump>();
		}

        /// <summary>
        /// Factory method. Creates a new child <see cref="VendorFuelSitePump" /> object, if the current user is authorized to create the object.
        /// </summary>
        /// <returns>The new <see cref="VendorFuelSitePump" /> object.</returns>
        public static VendorFuelSitePump NewVendorFuelSitePumpChild()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorFuelSitePump"));

            // Creates the object as a child, for use inside VendorFuelSitePumpList; saving then
            // goes through Child_Insert or Child_Update.
            return DataPortal.CreateChild<VendorFuelSitePump>();
        }

		/// <summary>
		/// Factory method. Loads a <see cref="VendorFuelSitePump"/> object, based on given parameters, if the current user is authorized to view the object.
		/// </summary>
		/// <param name="vendorFuelSitePumpID">The Vendor Fuel Site Pump ID.</param>
		/// <returns>A reference to the fetched <see cref="VendorFuelSitePump"/> object.</returns>
		public static VendorFuelSitePump Get(int vendorFuelSitePumpID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelSitePump"));

			return DataPortal.Fetch<VendorFuelSitePump>(vendorFuelSitePumpID);
		}

		/// <summary>
		/// Factory method. Saves a <see cref="VendorFuelSitePump"/> object, if the current user is authorized to save the object.
		/// </summary>
		public VendorFuelSitePump Save()
		{
            // Add permission is checked only for new objects; edit permission is checked on every
            // save, including inserts.
            if (IsNew && !CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorFuelSitePump"));
			
            if (!CanEditObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "VendorFuelSitePump"));

			return base.Save();
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Loads default values for the <see cref="VendorFuelSitePump"/> object properties.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// Each child object is created empty so UpdateChildren can always call UpdateChild
			// without hitting a null reference.
			LoadProperty(VendorFuelProperty, VendorFuel.NewVendorFuel());
			LoadProperty(VendorFuelSiteProperty, VendorFuelSite.NewVendorFuelSite());
			LoadProperty(VendorFuelPumpProperty, VendorFuelPump.NewVendorFuelPump());
			LoadProperty(UserFuelSiteProperty, UserFuelSite.NewUserFuelSite());
			// Assumes the principal's identity is a ZENNOTIAIdentity; any other identity type makes
			// this cast throw.
			LoadProperty<int>(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
		}

        [RunLocal]
        protected override void Child_Create()
        {
            DataPortal_Create();
        }

        private void Child_Update()
        {
            // Child saves reuse the root insert and update paths, so the duplicate checks and
            // child saves also run for list items.
            DataPortal_Update();
        }

        private void Child_Insert()
        {
            DataPortal_Insert();
        }

		/// <summary>
		/// Loads a <see cref="VendorFuelSitePump"/> object from the database, based on given criteria.
		/// </summary>
		/// <param name="criteria">The Vendor Fuel Site Pump ID.</param>
		private void DataPortal_Fetch(int criteria)
		{
			// The tenant is resolved by the connection manager; a null argument is passed here as
			// in every other call.
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSitePumpGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSitePumpID", criteria));
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
							throw new DataPortalException(ExceptionResources.VendorFuelSitePumpGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Loads a <see cref="VendorFuelSitePump"/> object from the given NullableDataReader.
		/// </summary>
		/// <param name="dr">The NullableDataReader to use.</param>
		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(VendorFuelSitePumpIDProperty, dr.GetInt32("VendorFuelSitePumpID"));
			LoadProperty(VendorFuelSiteIDProperty, dr.GetInt32("VendorFuelSiteID"));
			LoadProperty(VendorFuelPumpIDProperty, dr.GetInt32("VendorFuelPumpID"));
			LoadProperty(VendorFuelIDProperty, dr.GetInt32("VendorFuelID"));
			LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
			LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
			LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
			LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
			LoadProperty(FuelDescProperty, dr.GetString("FuelDesc"));
			// The Original* values are read from the same columns as the current values, so right
			// after a fetch they match and CheckUpdate does nothing.
			LoadProperty(OriginalVendorFuelSiteIDProperty, dr.GetInt32("VendorFuelSiteID"));
			LoadProperty(OriginalVendorFuelPumpIDProperty, dr.GetInt32("VendorFuelPumpID"));
			LoadProperty(OriginalVendorIDProperty, dr.GetInt32("VendorID"));
			// Loading a row also fetches the three related objects, which costs one more database
			// round trip each, per row in a list.
			LoadProperty(VendorFuelProperty, VendorFuel.Get(dr.GetInt32("VendorFuelID")));
			LoadProperty(VendorFuelSiteProperty, VendorFuelSite.Get(dr.GetInt32("VendorFuelSiteID")));
			LoadProperty(VendorFuelPumpProperty, VendorFuelPump.Get(dr.GetInt32("VendorFuelPumpID")));
            LoadProperty(PartNumberProperty, dr.GetString("PartNumber"));
            LoadProperty(StoreroomProperty, dr.GetString("Storeroom"));
            // The setters run inside BypassPropertyChecks so loading does not fire rules or mark
            // the object dirty.
            using (BypassPropertyChecks) {
                this.SpecialUse1 = dr.GetNullableString("SpecialUse1");
                this.SpecialUse2 = dr.GetNullableString("SpecialUse2");
                this.SpecialUse3 = dr.GetNullableString("SpecialUse3");
                this.SpecialUse4 = dr.GetNullableString("SpecialUse4");
            }
            // PartID is only loaded when it is positive; if not, it keeps its default of 0, which
            // SetParameters later writes as NULL.
            if (dr.GetInt32("PartID") > 0) {
                LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            }
            
			// The checksum is taken after every field is loaded, so it covers the whole loaded
			// state.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		/// <summary>
		/// Inserts a new <see cref="VendorFuelSitePump"/> object in the database.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
            try {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                    // The children are saved before the duplicate check and before the insert. If
                    // either of those throws, the TransactionScope rolls back the child writes
                    // too.
                    UpdateChildren();
                    // check to see if the obj already exists (unless the key is identity column)
                    CheckInsert(
                        ReadProperty(VendorFuelSiteIDProperty),
                        ReadProperty(VendorFuelPumpIDProperty),
                        ReadProperty(VendorIDProperty)
                    );

                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSitePumpInsert")) {
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_VendorFuelSitePumpID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@P_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                        SetParameters(ctx, cmd);
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.VendorFuelSitePumpNew, this);
                        // The output parameters are read back only after CheckRowsAffected, which
                        // confirms that the insert wrote a row.
                        LoadProperty(VendorFuelSitePumpIDProperty, Convert.ToInt32(cmd.Parameters["@p_VendorFuelSitePumpID"].Value));
                        LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                        // @p_ModifiedDate is not added in this method; it comes from
                        // SetParameters, so SetParameters must run before this read.
                        LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                        LoadProperty(OriginalVendorFuelSiteIDProperty, ReadProperty(VendorFuelSiteIDProperty));
                        LoadProperty(OriginalVendorFuelPumpIDProperty, ReadProperty(VendorFuelPumpIDProperty));
                        LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
            } catch (Exception) {
                throw;
            }
		}

        private void UpdateChildren() {
            Logger.Info("WorkOrder UpdateChildren");
            // Passing this as the parent gives each child the pump as context for its own save.
            DataPortal.UpdateChild(ReadProperty(VendorFuelProperty), this);
            DataPortal.UpdateChild(ReadProperty(VendorFuelSiteProperty), this);
            DataPortal.UpdateChild(ReadProperty(VendorFuelPumpProperty), this);

            using (BypassPropertyChecks) {
                // When the flag is set, the site is linked to the current user only if the user's
                // site list does not already hold it, which avoids a duplicate link.
                if (AssignSiteToCurrentUser) {
                    if (UserFuelSite == null)
                        LoadProperty(UserFuelSiteProperty, UserFuelSite.NewUserFuelSite());
                    UserFuelSite.UserID = ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId;
                    UserFuelSite.VendorFuelSiteID = VendorFuelSiteID;
                    bool record_exists = FASTER.Application.Security.UserInfo.GetUserInfo(UserFuelSite.UserID).UserFuelSiteList.Any(x => x.VendorFuelSiteID == UserFuelSite.VendorFuelSiteID);
                    if (!record_exists) {
                        // The role is copied from the user's first fuel site, so the identity must
                        // already hold at least one site or this indexer throws.
                        UserFuelSite.RoleID = ((ZENNOTIAIdentity)ApplicationContext.User.Identity).FuelSiteList[0].RoleID;
                        DataPortal.UpdateChild(ReadProperty(UserFuelSiteProperty));
                    }
                }
            }

        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd) {
            // Stamps the modifying user before the parameter is read just below, so inserts and
            // updates both record who made the change.
            LoadProperty<int>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId) ;
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", ReadProperty(VendorFuelSiteIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelPumpID", ReadProperty(VendorFuelPumpIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelID", ReadProperty(VendorFuelIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));

            // A PartID of 0 or less means no linked part and is sent as NULL. For example, PartID
            // 0 sends DBNull and PartID 17 sends 17.
            if (ReadProperty(PartIDProperty) > 0) {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            } else {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", DBNull.Value));
            }
            using (BypassPropertyChecks) {
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse1", SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse2", SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse3", SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse4", SpecialUse4));
            }

        }

		/// <summary>
		/// Updates in the database all changes made to the <see cref="VendorFuelSitePump"/> object.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
            try {
                Logger.Info("Vendor Fuel Site Pump DataPortal_Update");
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                    // On update the children are saved first, inside the same transaction, so a
                    // duplicate-key failure also undoes their changes.
                    UpdateChildren();
                    // check to see if the changed key columns match an existing record
                    CheckUpdate(
                        ReadProperty(VendorFuelSiteIDProperty), 
                        ReadProperty(VendorFuelPumpIDProperty),
                        ReadProperty(VendorIDProperty));
                    // The database query runs only when a key column has changed, so unchanged
                    // records skip that round trip.
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSitePumpUpdate"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSitePumpID", ReadProperty(VendorFuelSitePumpIDProperty)));
                        SetParameters(ctx, cmd);
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.VendorFuelSitePumpUpdate, this);
                        LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                        LoadProperty(OriginalVendorFuelSiteIDProperty, ReadProperty(VendorFuelSiteIDProperty));
                        LoadProperty(OriginalVendorFuelPumpIDProperty, ReadProperty(VendorFuelPumpIDProperty));
                        LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
            } catch (Exception) {
                throw;
            }
		}


        /// <summary>
        /// Uses the same Get procedure as the fetch, called with the three key columns; any
        /// non-null scalar result counts as an existing match.
        /// </summary>
        private void CheckInsert(int vendorFuelSiteID, int vendorFuelPumpID, int vendorID) {
            bool record_exists = false;
            using(var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSitePumpGet")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", vendorFuelSiteID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelPumpID", vendorFuelPumpID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
                    record_exists = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            
			if (record_exists) {
				throw new DataPortalException(StringResources.EntityExist, this);
			}
        }

        /// <summary>
        /// Site and pump are compared as a pair against their originals, and the vendor is compared
        /// on its own; if neither has changed, there is nothing to check.
        /// </summary>
        private void CheckUpdate(int vendorFuelSiteID, int vendorFuelPumpID, int vendorID) {
            bool record_exists = false;
            // Check to see if changes were made to any columns that need validation
            ChangeState CheckVendorFuelSiteIDPropertyChanged =
                Function.GetChangeState(
                 ReadProperty(OriginalVendorFuelSiteIDProperty),
                 vendorFuelSiteID,
                 ReadProperty(OriginalVendorFuelPumpIDProperty),
                 vendorFuelPumpID
             );
            ChangeState CheckVendorIDPropertyChanged =
                Function.GetChangeState(
                     ReadProperty(OriginalVendorIDProperty),
                    vendorID
                 );
            // Both must be unchanged to skip the lookup; if any key column changes, the new
            // combination is checked for duplicates.
            if (CheckVendorFuelSiteIDPropertyChanged.Equals(ChangeState.NotChanged) &&
                CheckVendorIDPropertyChanged.Equals(ChangeState.NotChanged))
            {
                return;
            }
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSitePumpGet")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", vendorFuelSiteID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelPumpID", vendorFuelPumpID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
                    record_exists = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (record_exists) {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
		#endregion
	}
}
