/*
 * Represents one vendor web-service login as a CSLA business object: its user name and password, a
 * validity window, permission flags and two child objects (parts settings and an organization
 * account charge list). The static factory methods check the VendorSecurity setup permission
 * before going through the DataPortal. Create runs locally and builds empty children. Fetch loads
 * one row by ID and then loads the children by that ID. Insert and update call stored procedures,
 * save the children, then record the original user name and a checksum of the field values. A
 * later update re-reads the stored row and compares checksums to detect a concurrent change. Both
 * insert and a changed user name first check that the name is not already taken.
 */
using Csla;
using FASTER.Application.Security;
using System;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;
namespace FASTER.Business.Services
{
    [Serializable()]
    public class VendorSecurity : BusinessBase<VendorSecurity>
    {
        #region Business Methods

        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            set { SetProperty(VendorNameProperty, value); }
        }

        private static readonly PropertyInfo<string> UserNameProperty = RegisterProperty<string>(c => c.UserName);
        public string UserName
        {
            get { return GetProperty(UserNameProperty); }
            set { SetProperty(UserNameProperty, value); }
        }

        /// <summary>
        /// Has no setter; the value comes only from the insert's output parameter or from a fetched
        /// row, and it is the key passed to every stored procedure and child Get.
        /// </summary>
        private static readonly PropertyInfo<int> VendorSecurityIDProperty = RegisterProperty<int>(c => c.VendorSecurityID);
        public int VendorSecurityID
        {
            get { return GetProperty(VendorSecurityIDProperty); }
        }

        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorUserNameProperty = RegisterProperty<string>(c => c.VendorUserName);
        public string VendorUserName
        {
            get { return GetProperty(VendorUserNameProperty); }
            set { SetProperty(VendorUserNameProperty, value); }
        }

        /// <summary>
        /// Snapshot of VendorUserName taken after each fetch, insert and update; CheckUpdate
        /// compares against it to decide whether a uniqueness check is needed.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalVendorUserNameProperty = RegisterProperty<string>(c => c.OriginalVendorUserName);
        public string OriginalVendorUserName
        {
            get { return GetProperty(OriginalVendorUserNameProperty); }
        }

        /// <summary>
        /// Loaded and sent to the database exactly as held; AddBusinessRules requires at least 14
        /// characters.
        /// </summary>
        private static readonly PropertyInfo<string> VendorPasswordProperty = RegisterProperty<string>(c => c.VendorPassword);
        public string VendorPassword
        {
            get { return GetProperty(VendorPasswordProperty); }
            set { SetProperty(VendorPasswordProperty, value); }
        }

        private static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);
        public int UserID
        {
            get { return GetProperty(UserIDProperty); }
            set { SetProperty(UserIDProperty, value); }
        }

        /// <summary>
        /// The getter converts the stored value to local time and the setter converts to UTC, so
        /// the backing field holds UTC; SetParameters and Fetch use ReadProperty and LoadProperty,
        /// which bypass this conversion, so the database sees and supplies the UTC value.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> VendorValidFromProperty = RegisterProperty<DateTime?>(c => c.VendorValidFrom);
        public DateTime? VendorValidFrom
        {
            get { return Function.ToLocalTime(GetProperty(VendorValidFromProperty)); }
            set { SetProperty(VendorValidFromProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Same local/UTC handling as VendorValidFrom.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> VendorValidTillProperty = RegisterProperty<DateTime?>(c => c.VendorValidTill);
        public DateTime? VendorValidTill
        {
            get { return Function.ToLocalTime(GetProperty(VendorValidTillProperty)); }
            set { SetProperty(VendorValidTillProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        private static readonly PropertyInfo<bool> MeterReadingAddProperty = RegisterProperty<bool>(c => c.MeterReadingAdd);
        public bool MeterReadingAdd
        {
            get { return GetProperty(MeterReadingAddProperty); }
            set { SetProperty(MeterReadingAddProperty, value); }
        }

        private static readonly PropertyInfo<bool> FuelTransactionAddProperty = RegisterProperty<bool>(c => c.FuelTransactionAdd);
        public bool FuelTransactionAdd
        {
            get { return GetProperty(FuelTransactionAddProperty); }
            set { SetProperty(FuelTransactionAddProperty, value); }
        }

        private static readonly PropertyInfo<bool> DiagnosticTroubleCodeAddProperty = RegisterProperty<bool>(c => c.DiagnosticTroubleCodeAdd);
        public bool DiagnosticTroubleCodeAdd
        {
            get { return GetProperty(DiagnosticTroubleCodeAddProperty); }
            set { SetProperty(DiagnosticTroubleCodeAddProperty, value); }
        }

        private static readonly PropertyInfo<bool> IdleHoursAddProperty = RegisterProperty<bool>(c => c.IdleHoursAdd);
        public bool IdleHoursAdd
        {
            get { return GetProperty(IdleHoursAddProperty); }
            set { SetProperty(IdleHoursAddProperty, value); }
        }

        private static readonly PropertyInfo<bool> PartsProperty = RegisterProperty<bool>(c => c.Parts);
        public bool Parts
        {
            get { return GetProperty(PartsProperty); }
            set { SetProperty(PartsProperty, value); }
        }

        private static readonly PropertyInfo<bool> AccountingProperty = RegisterProperty<bool>(c => c.Accounting);
        public bool Accounting
        {
            get { return GetProperty(AccountingProperty); }
            set { SetProperty(AccountingProperty, value); }
        }

        private static readonly PropertyInfo<bool> AssetProperty = RegisterProperty<bool>(c => c.Asset);
        public bool Asset
        {
            get { return GetProperty(AssetProperty); }
            set { SetProperty(AssetProperty, value); }
        }

        /// <summary>
        /// Child object created empty in DataPortal_Create, loaded by VendorSecurityID in Fetch,
        /// and saved by UpdateChildren after the parent row is written.
        /// </summary>
        private static readonly PropertyInfo<PartsSettings> PartsSettingsProperty = RegisterProperty<PartsSettings>(c => c.PartsSettings);
        public PartsSettings PartsSettings
        {
            get { return GetProperty(PartsSettingsProperty); }
            set { SetProperty(PartsSettingsProperty, value); }
        }

        private static readonly PropertyInfo<VendorOrganizationAccountChargeList> VendorOrganizationAccountChargeListProperty = RegisterProperty<VendorOrganizationAccountChargeList>(c => c.VendorOrganizationAccountChargeList);
        public VendorOrganizationAccountChargeList VendorOrganizationAccountChargeList
        {
            get { return GetProperty(VendorOrganizationAccountChargeListProperty); }
            set { SetProperty(VendorOrganizationAccountChargeListProperty, value); }
        }
		/// <summary>
		/// Checksum computed from FieldManager after each fetch, insert and update;
		/// CheckConcurrency compares it with the checksum of a freshly re-read copy of the row.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
		public UInt32 Crc32
		{
			get { return GetProperty(Crc32Property); }
		}
		#endregion

		#region Validation Rules

		/// <summary>
		/// VendorID must be at least 1, so the default 0 of a new object fails, and the password
		/// needs at least 14 characters; the object stays invalid until both hold.
		/// </summary>
		protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(VendorIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinLength(VendorPasswordProperty, 14));
		}


        #endregion

        #region Factory Methods

        /// <summary>
        /// Default constructor is not callable
        /// </summary>
        private VendorSecurity() 
        { 
            // use factory methods to create new objects
        }

        /// <summary>
        /// Internal constructor for reading
        /// </summary>
        internal VendorSecurity(NullableDataReader rdr)
        {
            // MarkOld comes before Fetch so the object counts as an existing row rather than a new
            // one; CheckConcurrency builds its comparison copy through this constructor.
            MarkOld();
            Fetch(rdr);
        }

        #region Factory Methods

        /// <summary>
        /// Reading is always allowed; adding and editing both depend on the same VendorSecurity
        /// setup permission.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanAddObject()
        {
            return SetupPermission.Check(SetupPerm.VendorSecurity);
        }

        public static bool CanEditObject()
        {
            return SetupPermission.Check(SetupPerm.VendorSecurity);
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="VendorSecurity"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="VendorSecurity"/> object.</returns>
        public static VendorSecurity NewVendorSecurity()
        {
            // The permission is checked on the caller's side before any DataPortal call is made.
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(VendorSecurity).Name));

            return DataPortal.Create<VendorSecurity>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="VendorSecurity"/> object, based on given parameters.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="VendorSecurity"/> object.</returns>
        public static VendorSecurity Get(int vendorSecurityID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(VendorSecurity).Name));

            return DataPortal.Fetch<VendorSecurity>(vendorSecurityID);
        }

		/// <summary>
		/// Saves this <see cref="VendorSecurity"/> object.
		/// </summary>
		/// <returns>A reference to the saved <see cref="VendorSecurity"/> object.</returns>
		public VendorSecurity Save()
		{
			// A new object needs add permission, and every save, new or not, also needs edit
			// permission; since both check the same permission, they pass or fail together.
			// base.Save then picks insert or update from IsNew.
			if (IsNew && !CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(VendorSecurity).Name));
			if (!CanEditObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, typeof(VendorSecurity).Name));

			return base.Save();
		}

        #endregion

		/// <summary>
		/// RunLocal makes creation run without a server round trip. CheckObjectRules runs first, so
		/// a fresh object with VendorID 0 and an empty password reports its broken rules at once.
		/// </summary>
		[RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
            LoadProperty(PartsSettingsProperty, PartsSettings.NewPartsSettings());
            LoadProperty(VendorOrganizationAccountChargeListProperty, VendorOrganizationAccountChargeList.NewVendorOrganizationAccountChargeList());
        }

        /// <summary>
        /// The transaction scope covers the name check, the parent row and both children, so an
        /// exception from any of them, such as a duplicate name, rolls back the whole insert.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The uniqueness check runs inside the same transaction, before the row is
				// written.
				CheckInsert(ReadProperty(VendorUserNameProperty));

				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.VendorSecurityInsert"))
				{
					SetParameters(ctx, cmd);
					// The new key comes back through this output parameter. It is loaded before
					// UpdateChildren because the children receive this object as their parent.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_VendorSecurityID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.VendorSecurityNew, this);
					LoadProperty(VendorSecurityIDProperty, (int)cmd.Parameters["@p_VendorSecurityID"].Value);
                    UpdateChildren();
                    // New baselines: the saved name becomes the original for later CheckUpdate
                    // calls, and the checksum is taken last so that it reflects every value loaded
                    // above.
                    LoadProperty(OriginalVendorUserNameProperty, ReadProperty(VendorUserNameProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

        /// <summary>
        /// Saves both children through DataPortal.UpdateChild with this object as parent. It is
        /// called only after the parent row has been written, in both insert and update.
        /// </summary>
        private void UpdateChildren()
        {
            Logger.Info("VendorSecurity UpdateChildren");

			DataPortal.UpdateChild(ReadProperty(PartsSettingsProperty), this);
            DataPortal.UpdateChild(ReadProperty(VendorOrganizationAccountChargeListProperty), this);
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
			cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));

			cmd.Parameters.Add(ctx.CreateParameter("@p_VendorUserName", ReadProperty(VendorUserNameProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPassword", ReadProperty(VendorPasswordProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_VendorValidFrom", ReadProperty(VendorValidFromProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_VendorValidTill", ReadProperty(VendorValidTillProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_MeterReadingAdd", ReadProperty(MeterReadingAddProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_FuelTransactionAdd", ReadProperty(FuelTransactionAddProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_DiagnosticTroubleCodeAdd", ReadProperty(DiagnosticTroubleCodeAddProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IdleHoursAdd", ReadProperty(IdleHoursAddProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Parts", ReadProperty(PartsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Accounting", ReadProperty(AccountingProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Asset", ReadProperty(AssetProperty)));
            }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the name check and before any write. A row deleted or changed since
                // it was loaded makes the update fail before anything is sent.
                CheckConcurrency(ReadProperty(VendorSecurityIDProperty));
                CheckUpdate(ReadProperty(VendorUserNameProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.VendorSecurityUpdate"))
                {
                    // Identifies the row to update; the remaining values come from SetParameters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", ReadProperty(VendorSecurityIDProperty)));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.VendorSecurityUpdate, this);
                    UpdateChildren();
                    LoadProperty(OriginalVendorUserNameProperty, ReadProperty(VendorUserNameProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// criteria is the VendorSecurityID. If there is no matching row, a DataPortalException is
        /// thrown instead of returning an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.VendorSecurityGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", criteria));

					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
							Fetch(dr);
						else
                            throw new DataPortalException(FASTER.Application.Common.ExceptionResources.VendorSecurityGet, this);
					}
				}
			}
        }

        /// <summary>
        /// Maps one result row onto the properties with LoadProperty, so no rules run and nothing
        /// is marked dirty. OriginalVendorUserName is copied only after VendorUserName is loaded.
        /// The children are loaded by separate Get calls using the ID. The checksum is computed
        /// last so that it sees every value loaded before it.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(VendorSecurityIDProperty, dr.GetInt32("VendorSecurityID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(UserIDProperty, dr.GetInt32("UserID"));
            LoadProperty(VendorUserNameProperty, dr.GetString("VendorUserName"));
            LoadProperty(VendorPasswordProperty, dr.GetString("VendorPassword"));
            LoadProperty(VendorValidFromProperty, dr.GetNullableDateTime("VendorValidFrom"));
            LoadProperty(VendorValidTillProperty, dr.GetNullableDateTime("VendorValidTill"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(MeterReadingAddProperty, dr.GetBoolean("MeterReadingAdd"));
            LoadProperty(FuelTransactionAddProperty, dr.GetBoolean("FuelTransactionAdd"));
            LoadProperty(DiagnosticTroubleCodeAddProperty, dr.GetBoolean("DiagnosticTroubleCodeAdd"));
            LoadProperty(IdleHoursAddProperty, dr.GetBoolean("IdleHoursAdd"));
            LoadProperty(AccountingProperty, dr.GetBoolean("Accounting"));
            LoadProperty(PartsProperty, dr.GetBoolean("Parts"));
			
            LoadProperty(OriginalVendorUserNameProperty, ReadProperty(VendorUserNameProperty));

            LoadProperty(PartsSettingsProperty, PartsSettings.Get(ReadProperty(VendorSecurityIDProperty)));
            LoadProperty(VendorOrganizationAccountChargeListProperty, VendorOrganizationAccountChargeList.Get(ReadProperty(VendorSecurityIDProperty)));
            LoadProperty(AssetProperty, dr.GetBoolean("Asset"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Re-reads the stored row into a second object, whose own Fetch computes a checksum, and
        /// compares that with this object's checksum. For example, users A and B both load a row
        /// with checksum X; A saves, so the stored row now yields Y; B's save then compares X with
        /// Y and throws ConcurrencyException. A missing row throws EntityNotExist instead.
        /// </summary>
        private void CheckConcurrency(int vendorSecurityID)
        {
            VendorSecurity o = null;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.VendorSecurityGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", vendorSecurityID));

					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
							o = new VendorSecurity(dr);
					}
				}
			}

			if (Object.Equals(o, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, typeof(VendorSecurity).Name), this);
			if (!ReadProperty(Crc32Property).Equals(o.Crc32))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, typeof(VendorSecurity).Name), this);
		}

		/// <summary>
		/// Calls VendorSecurityGet with only the user name. Any non-null first column from
		/// ExecuteScalar means the name is already in use, and WebServiceUserNameExist is thrown.
		/// </summary>
		private void CheckInsert(string vendorUserName)
		{
            bool hasVendorName = false;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.VendorSecurityGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_VendorUserName", vendorUserName));

					hasVendorName = !Object.Equals(cmd.ExecuteScalar(), null);
				}
			}

            if (hasVendorName)
				throw new DataPortalException(StringResources.WebServiceUserNameExist, this);
		}

		/// <summary>
		/// When GetChangeState reports Unchanged against the original name, the check is skipped,
		/// so the record's own current name is not reported as a duplicate. A renamed record gets
		/// the same check as an insert.
		/// </summary>
		private void CheckUpdate(string vendorUserName)
		{
			if (Function.GetChangeState(ReadProperty(OriginalVendorUserNameProperty), vendorUserName).Equals(Application.Common.ChangeState.Unchanged))
				return;

			CheckInsert(vendorUserName);
		}
        #endregion
    }
}
