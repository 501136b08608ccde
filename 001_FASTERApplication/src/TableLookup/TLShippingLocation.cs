/*
 * Represents one editable shipping-location lookup row as a CSLA business object, and loads,
 * inserts, updates and deletes it through stored procedures. The factory methods and Save go
 * through the CSLA DataPortal, which calls the DataPortal_ methods below; the data access methods
 * open their own connection managers and commands. Fetch fills the fields from a reader row, then
 * records the loaded name and a checksum over the fields. CheckConcurrency compares that checksum
 * with a fresh read before any update or delete. Inserts and renames are refused when the name
 * already exists, and deletes are refused while foreign-key references remain.
 */
using FASTER.Application.Common;
using System;
using System.Security;
using Csla;
using System.Data;
using FASTER.Application.Security;
using Csla.Rules;
using Csla.Rules.CommonRules;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// Fields live in CSLA managed properties registered below, so the FieldManager holds all the
	/// state that Fetch loads and the checksum covers.
	/// </summary>
	[Serializable()]
	public class TLShippingLocation : BusinessBase<TLShippingLocation>
	{
		#region Attributes

		/// <summary>
		/// The second PropertyInfo argument is the friendly name CSLA uses in rule messages. The ID
		/// has no public setter; it is loaded by Fetch or from the insert procedure's output
		/// parameter.
		/// </summary>
		private static readonly PropertyInfo<int> ShippingLocationIDProperty = RegisterProperty<int>(typeof(TLShippingLocation), new PropertyInfo<int>("ShippingLocationID", "ShippingLocationID"));
		private static readonly PropertyInfo<string> ShippingLocationNameProperty = RegisterProperty<string>(typeof(TLShippingLocation), new PropertyInfo<string>("ShippingLocationName", "ShippingLocationName"));
		private static readonly PropertyInfo<int?> TaxCodeIDProperty = RegisterProperty<int?>(typeof(TLShippingLocation), new PropertyInfo<int?>("TaxCodeID", "TaxCodeID"));
		/// <summary>
		/// TaxCode, TaxCodeDesc, TaxRate, IntraStateTaxPolicy and CountryName are read-only and
		/// come only from the fetch procedure's columns. Changing TaxCodeID, IntraStateTaxPolicyID
		/// or CountryID leaves them stale until Insert or Update reloads the row.
		/// </summary>
		private static readonly PropertyInfo<string> TaxCodeProperty = RegisterProperty<string>(typeof(TLShippingLocation), new PropertyInfo<string>("TaxCode", "TaxCode"));
		private static readonly PropertyInfo<string> TaxCodeDescProperty = RegisterProperty<string>(typeof(TLShippingLocation), new PropertyInfo<string>("TaxCodeDesc", "Tax Code Description"));
		private static readonly PropertyInfo<decimal?> TaxRateProperty = RegisterProperty<decimal?>(typeof(TLShippingLocation), new PropertyInfo<decimal?>("TaxRate", "TaxRate"));
		private static readonly PropertyInfo<string> BusinessNameProperty = RegisterProperty<string>(typeof(TLShippingLocation), new PropertyInfo<string>("BusinessName", "BusinessName"));
		private static readonly PropertyInfo<int?> IntraStateTaxPolicyIDProperty = RegisterProperty<int?>(typeof(TLShippingLocation), new PropertyInfo<int?>("IntraStateTaxPolicyID", "IntraStateTaxPolicyID"));
		private static readonly PropertyInfo<string> IntraStateTaxPolicyProperty = RegisterProperty<string>(typeof(TLShippingLocation), new PropertyInfo<string>("IntraStateTaxPolicy", "IntraStateTaxPolicy"));
		private static readonly PropertyInfo<string> ShippingLocationPhoneProperty = RegisterProperty<string>(typeof(TLShippingLocation), new PropertyInfo<string>("ShippingLocationPhone", "ShippingLocationPhone"));
		private static readonly PropertyInfo<string> ShippingLocationFaxProperty = RegisterProperty<string>(typeof(TLShippingLocation), new PropertyInfo<string>("ShippingLocationFax", "ShippingLocationFax"));
		private static readonly PropertyInfo<string> AddressProperty = RegisterProperty<string>(typeof(TLShippingLocation), new PropertyInfo<string>("Address", "Address"));
		private static readonly PropertyInfo<int> CountryIDProperty = RegisterProperty<int>(typeof(TLShippingLocation), new PropertyInfo<int>("CountryID", "CountryID"));
		private static readonly PropertyInfo<string> CountryNameProperty = RegisterProperty<string>(typeof(TLShippingLocation), new PropertyInfo<string>("CountryName", "CountryName"));
		private static readonly PropertyInfo<string> StateProperty = RegisterProperty<string>(typeof(TLShippingLocation), new PropertyInfo<string>("State", "State"));
		private static readonly PropertyInfo<string> CityProperty = RegisterProperty<string>(typeof(TLShippingLocation), new PropertyInfo<string>("City", "City"));
		private static readonly PropertyInfo<string> ZipProperty = RegisterProperty<string>(typeof(TLShippingLocation), new PropertyInfo<string>("Zip", "Zip"));
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLShippingLocation), new PropertyInfo<bool>("IsObsolete", "IsObsolete"));
		/// <summary>
		/// Holds the name as it was last loaded from the database. CheckUpdate uses it to tell a
		/// rename from an unchanged name.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalShippingLocationNameProperty = RegisterProperty<string>(typeof(TLShippingLocation), new PropertyInfo<string>("OriginalShippingLocationName", "Original ShippingLocationName"));
		
		/// <summary>
		/// The checksum is written only by Fetch, DataPortal_Insert and DataPortal_Update. Property
		/// setters never refresh it, so it keeps describing the row as last read or written.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLShippingLocation), new PropertyInfo<uint>("Crc32", "Checksum"));

		#endregion
		#region Properties

        /// <summary>
        /// Unique ID of the shipping location in the shipping location table
        /// </summary>
        public int ShippingLocationID
        {
            get
            { return GetProperty(ShippingLocationIDProperty); }
        }

        /// <summary>
        /// Name of a shipping location
        /// </summary>
        public string ShippingLocationName
        {
            get
            { return GetProperty(ShippingLocationNameProperty); }
            set
            { SetProperty(ShippingLocationNameProperty, value); }
        }

        /// <summary>
        /// Unique identifier of the tax code in the tax code table
        /// </summary>
        public int? TaxCodeID
        {
            get
            { return GetProperty(TaxCodeIDProperty); }
            set
            { SetProperty(TaxCodeIDProperty, value); }
        }

        /// <summary>
        /// Unique identifier of the tax code in the tax code table
        /// </summary>
        public string TaxCode
        {
            get
            { return GetProperty(TaxCodeProperty); }
        }

        /// <summary>
        /// Description of a tax code
        /// </summary>
        public string TaxCodeDesc
        {
            get
            { return GetProperty(TaxCodeDescProperty); }
        }

        /// <summary>
        /// Percentage rate of a given tax
        /// </summary>
        public decimal? TaxRate
        {
            get
            { return GetProperty(TaxRateProperty); }
        }

        /// <summary>
        /// Legal name of the business for which tax is remitted to the tax commission.
        /// </summary>
        public string BusinessName
        {
            get
            { return GetProperty(BusinessNameProperty); }
            set
            { SetProperty(BusinessNameProperty, value); }
        }

        /// <summary>
        /// Unique ID of the intraStateTaxPolicy in the intraStateTaxPolicy table
        /// </summary>
        public int? IntraStateTaxPolicyID
        {
            get
            { return GetProperty(IntraStateTaxPolicyIDProperty); }
            set
            { SetProperty(IntraStateTaxPolicyIDProperty, value); }
        }

        /// <summary>
        /// Description of the intra-state tax policy.
        /// </summary>
        public string IntraStateTaxPolicy
        {
            get
            { return GetProperty(IntraStateTaxPolicyProperty); }
        }

        /// <summary>
        /// Phone number of the shipping locatin
        /// </summary>
        public string ShippingLocationPhone
        {
            get
            { return GetProperty(ShippingLocationPhoneProperty); }
            set
            { SetProperty(ShippingLocationPhoneProperty, value); }
        }

        /// <summary>
        /// Fax number of the shipping locatin
        /// </summary>
        public string ShippingLocationFax
        {
            get
            { return GetProperty(ShippingLocationFaxProperty); }
            set
            { SetProperty(ShippingLocationFaxProperty, value); }
        }

        /// <summary>
        /// Street address of the shipping locatin
        /// </summary>
        public string Address
        {
            get
            { return GetProperty(AddressProperty); }
            set
            { SetProperty(AddressProperty, value); }
        }

        /// <summary>
        /// Unique ID of the country in the country table
        /// </summary>
        public int CountryID
        {
            get
            { return GetProperty(CountryIDProperty); }
            set
            { SetProperty(CountryIDProperty, value); }
        }

        /// <summary>
        /// Name of the country
        /// </summary>
        public string CountryName
        {
            get
            { return GetProperty(CountryNameProperty); }
        }

        /// <summary>
        /// Name of the state
        /// </summary>
        public string State
        {
            get
            { return GetProperty(StateProperty); }
            set
            { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// Name of the city
        /// </summary>
        public string City
        {
            get
            { return GetProperty(CityProperty); }
            set
            { SetProperty(CityProperty, value); }
        }

        /// <summary>
        /// Zip code of the city
        /// </summary>
        public string Zip
        {
            get
            { return GetProperty(ZipProperty); }
            set
            { SetProperty(ZipProperty, value); }
        }

        /// <summary>
        /// Flag indicating that the shipping location is obsolete or not
        /// </summary>
        public bool IsObsolete
        {
            get
            { return GetProperty(IsObsoleteProperty); }
            set
            { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// The original ShippingLocation name
        /// </summary>
        public string OriginalShippingLocationName
        {
            get
            { return GetProperty(OriginalShippingLocationNameProperty); }
        }

        /// <summary>
        /// The checksum of this. Used to verify that the user is working from the latest copy of the object.
        /// </summary>
        public uint Crc32
        {
            // No setter, so callers cannot change the value compared in CheckConcurrency.
            get
            { return GetProperty(Crc32Property); }
        }

        #endregion

		#region Business Rules

		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			
			// The name must be present and at most 60 characters; a 61-character name breaks the
			// MaxLength rule.
			BusinessRules.AddRule(new Required(ShippingLocationNameProperty));
			BusinessRules.AddRule(new MaxLength(ShippingLocationNameProperty, 60));
		}

		#endregion

		#region Authorization Rules

		private static void AddObjectAuthorizationRules()
		{
		}

        /// <summary>
        /// Determines whether the current user can create a new TLShippingLocation
        /// </summary>
        /// <returns><c>true</c> if the user can create a new TLShippingLocation; otherwise, <c>false</c></returns>
		public static bool CanAddObject()
		{
			// These permission checks and the three below return true unconditionally, so the
			// SecurityException branches in the factory methods and in Save cannot fire as
			// written.
			return true;
		}

        /// <summary>
        /// Determines whether the current user can retrieve the requested TLShippingLocation
        /// </summary>
        /// <returns><c>true</c> if the user can get the specified TLShippingLocation; otherwise, <c>false</c></returns>
		public static bool CanGetObject()
		{
			return true;
		}

        /// <summary>
        /// Determines whether the current user can delete the specified TLShippingLocation
        /// </summary>
        /// <returns><c>true</c> if the user can delete the specified TLShippingLocation; otherwise, <c>false</c></returns>
		public static bool CanDeleteObject()
		{
			return true;
		}

        /// <summary>
        /// Determines whether the current user can edit the specified TLShippingLocation
        /// </summary>
        /// <returns><c>true</c> if the user can edit the specified TLShippingLocation; otherwise, <c>false</c></returns>
		public static bool CanEditObject()
		{
			return true;
		}
		#endregion
		
		#region Factory Methods

		private TLShippingLocation()
		{ /* Require use of factory method */ }
	
		/// <summary>
		/// Builds a snapshot straight from a reader row for CheckConcurrency. MarkOld flags it as
		/// an existing row rather than a new one, and Fetch gives it its own freshly computed
		/// checksum.
		/// </summary>
		private TLShippingLocation(NullableDataReader dr)
		{
			MarkOld();
			Fetch(dr);
		}

		/// <summary>
		/// The created object is new, so a later Save routes to DataPortal_Insert.
		/// </summary>
		public static TLShippingLocation NewTLShippingLocation()
		{
			if (!CanAddObject())
				throw new SecurityException(string.Format( ExceptionResources.ObjectAddNotAllowed, "TLShippingLocation"));

			return DataPortal.Create<TLShippingLocation>();
		}

		/// <summary>
		/// Used to lookup the specific TLShippingLocation object from the shippinglocation table given its unique id
		/// </summary>
		/// <param name="shippingLocationID">unique id of the shipping location</param>
		/// <returns>TLShippingLocation object</returns>
		public static TLShippingLocation Get(int shippingLocationID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLShippingLocation"));

			// The DataPortal passes the int criterion to DataPortal_Fetch(int), which throws if no
			// row matches.
			return DataPortal.Fetch<TLShippingLocation>(shippingLocationID);
		}

		/// <summary>
		/// Marked obsolete with the error flag set, so any call to this method fails to compile.
		/// Deletion goes through a deleted object's Save, which reaches DataPortal_DeleteSelf.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int shippingLocationID)
		{
			if (!CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLShippingLocation"));

			SingleCriteria<TLShippingLocation, int> criteria = new SingleCriteria<TLShippingLocation, int>(shippingLocationID);
			DataPortal.Delete<TLShippingLocation>(criteria);
		}

		/// <summary>
		/// Persist any updates of this TLShippingLocation to the db.
		/// </summary>
		/// <returns></returns>
		public TLShippingLocation Save()
		{
			// Permission is checked per state before base.Save. The edit check runs for every
			// save, including new and deleted objects; base.Save then dispatches to Insert, Update
			// or DeleteSelf.
			if (IsDeleted && !CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLShippingLocation"));
			if (IsNew && !CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLShippingLocation"));
			if (!CanEditObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLShippingLocation"));
			return base.Save();
		}

		#endregion

		#region Data Access

        /// <summary>
        /// Serves Get and also reloads this object after Insert and Update, so read-only lookup
        /// columns and the checksum match what the database now holds.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLShippingLocationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ShippingLocationID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; an empty result raises a DataPortalException
                        // instead of leaving default values.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLShippingLocationGet, this);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Maps the reader's named columns onto the managed fields. ShippingLocationID,
		/// ShippingLocationName, CountryID, CountryName, State and IsObsolete use the non-nullable
		/// getters; every other column is read as nullable.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty(ShippingLocationIDProperty, rdr.GetInt32("ShippingLocationID"));
			LoadProperty(ShippingLocationNameProperty, rdr.GetString("ShippingLocationName"));
			LoadProperty(TaxCodeIDProperty, rdr.GetNullableInt32("TaxCodeID"));
			LoadProperty(TaxCodeProperty, rdr.GetNullableString("TaxCode"));
			LoadProperty(TaxCodeDescProperty, rdr.GetNullableString("TaxCodeDesc"));
			LoadProperty(TaxRateProperty, rdr.GetNullableDecimal("TaxRate"));
			LoadProperty(BusinessNameProperty, rdr.GetNullableString("BusinessName"));
			LoadProperty(IntraStateTaxPolicyIDProperty, rdr.GetNullableInt32("IntraStateTaxPolicyID"));
			LoadProperty(IntraStateTaxPolicyProperty, rdr.GetNullableString("IntraStateTaxPolicy"));
			LoadProperty(ShippingLocationPhoneProperty, rdr.GetNullableString("ShippingLocationPhone"));
			LoadProperty(ShippingLocationFaxProperty, rdr.GetNullableString("ShippingLocationFax"));
			LoadProperty(AddressProperty, rdr.GetNullableString("Address"));
			LoadProperty(CountryIDProperty, rdr.GetInt32("CountryID"));
			LoadProperty(CountryNameProperty, rdr.GetString("CountryName"));
			LoadProperty(StateProperty, rdr.GetString("State"));
			LoadProperty(CityProperty, rdr.GetNullableString("City"));
			LoadProperty(ZipProperty, rdr.GetNullableString("Zip"));
			LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
			// Copied from the name just loaded, so it matches the database until the next
			// successful save reloads it.
			LoadProperty(OriginalShippingLocationNameProperty, ReadProperty(ShippingLocationNameProperty));
			// Computed last, after every other field is loaded, so the checksum covers the full
			// loaded state, including OriginalShippingLocationName.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

        /// <summary>
        /// Runs inside a TransactionScope, so the duplicate check, the insert and the reload share
        /// one transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Refuses the insert before any write if another row already uses this name.
                CheckInsert(ReadProperty(ShippingLocationNameProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLShippingLocationInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The insert procedure returns the generated key through this output
                    // parameter; it is read back once ExecuteNonQuery completes.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ShippingLocationID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLShippingLocationNew, this);
                    LoadProperty(ShippingLocationIDProperty, (int)cmd.Parameters["@p_ShippingLocationID"].Value);
                    // Reloading fills the read-only lookup fields, such as TaxCode and
                    // CountryName, that the insert parameters do not carry.
                    DataPortal_Fetch(ReadProperty(ShippingLocationIDProperty));
                    // Stores the checksum over the reloaded fields, which later concurrency checks
                    // compare against.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update, and passes only the editable fields. Update adds the ID
        /// parameter afterwards; insert adds it as an output parameter.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_ShippingLocationName", ReadProperty(ShippingLocationNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCodeID", ReadProperty(TaxCodeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BusinessName", ReadProperty(BusinessNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IntraStateTaxPolicyID", ReadProperty(IntraStateTaxPolicyIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ShippingLocationPhone", ReadProperty(ShippingLocationPhoneProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ShippingLocationFax", ReadProperty(ShippingLocationFaxProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Address", ReadProperty(AddressProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CountryID", ReadProperty(CountryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_State", ReadProperty(StateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_City", ReadProperty(CityProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Zip", ReadProperty(ZipProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("TLShippingLocation DataPortal_Update");


            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency runs before the duplicate-name check, so a stale copy is rejected
                // first. Both checks must pass before the update command executes.
                CheckConcurrency(ReadProperty(ShippingLocationIDProperty));
                // Skips the name lookup when the name is unchanged; otherwise any existing row
                // with the new name blocks the update.
                CheckUpdate(ReadProperty(ShippingLocationNameProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLShippingLocationUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ShippingLocationID", ReadProperty(ShippingLocationIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLShippingLocationUpdate, this);
                    // Reloads the row so lookup text and OriginalShippingLocationName reflect the
                    // saved values. A later rename is then compared against the new name.
                    DataPortal_Fetch(ReadProperty(ShippingLocationIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
            Logger.Info("TLShippingLocation DataPortal_Delete");
            // Deletes by this object's own ID, so the concurrency check inside compares this
            // object's checksum with the current row.
            DataPortal_Delete(GetProperty(ShippingLocationIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{				
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                // Refuses to delete a row that changed or disappeared since this copy was loaded.
                CheckConcurrency(criteria);

                // Any positive count of references to this ID in the foreign-key list blocks the
                // delete with a foreign-key error, and the delete procedure is not run.
                if (ForeignKeyInfoList.GetForeignKeyCount("ShippingLocationID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                else
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLShippingLocationDelete"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ShippingLocationID", criteria));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLShippingLocationDelete, this);
                    }
                }
			}
		}
		#endregion
			#region private methods

        /// <summary>
        /// Runs the fetch procedure with a name parameter instead of an ID. Any non-null scalar
        /// counts as an existing match and raises EntityExist; with no match the method returns
        /// quietly.
        /// </summary>
        private void CheckInsert(string shippingLocationName)
        {
            bool result = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLShippingLocationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ShippingLocationName", shippingLocationName));
                    result = !Object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (result)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// The comparison is exact and case-sensitive. For example, with "North" loaded, saving
        /// "North" returns at once, while "north" or "South" goes to the duplicate lookup. A null
        /// name would throw here, because Equals is called on the argument.
        /// </summary>
        private void CheckUpdate(string shippingLocationName)
        {
            if (shippingLocationName.Equals(ReadProperty(OriginalShippingLocationNameProperty)))
            {
                return;
            }
            CheckInsert(shippingLocationName);
        }

        /// <summary>
        /// Reads the current row by ID into a separate snapshot object and compares its fresh
        /// checksum with this object's stored one. For example, two users load the same row with
        /// checksum X; the first saves, and the row's checksum becomes Y. When the second saves,
        /// the fresh read gives Y, which is not equal to X, so a ConcurrencyException is thrown.
        /// </summary>
        private void CheckConcurrency(int shippingLocationID)
        {
            TLShippingLocation location = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLShippingLocationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ShippingLocationID", shippingLocationID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            location = new TLShippingLocation(dr);
                        }
                    }
                }
            }
            // No row for this ID means it was deleted since loading, which is reported as
            // EntityNotExist rather than as a concurrency conflict.
            if (Object.Equals(location, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLShippingLocation"), this);
            }

            // Any difference in the loaded fields changes the snapshot's checksum and rejects the
            // save or delete.
            if (!ReadProperty(Crc32Property).Equals(location.Crc32))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLShippingLocation"), this);
            }
        }

        #endregion
    }
}
