/*
 * Person is a CSLA editable root business object for one person record. Its registered properties
 * carry names, phones, address, employer data and login flags, business rules bound their values,
 * and static factory methods create, fetch, cache or save it through the data portal. Fetching
 * runs the faster.PersonGet stored procedure and copies each column into the properties, building
 * FullName and a Crc32 checksum along the way. Insert, update and delete call stored procedures
 * that share SetParameters; update and delete first reload the row and compare checksums, failing
 * if the stored row changed since this copy was loaded. After each write that succeeds, a cache
 * entry is invalidated, and a nested command checks for a person by first and last name.
 */
using System; 
using System.Data;
using System.Linq.Expressions;
using System.Security;
using Csla;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FasterException =FASTER.Host.View;

using System.Linq;


namespace FASTER.Application.TableLookup
{

		/// <summary>
		/// Person (editable root object).
		/// </summary>
    [Serializable()]
    public class Person : BusinessBase<Person>
       {

		#region Attributes

        /// <summary>
        /// PersonID has only a getter. Its value comes from LoadProperty in Fetch, or from the
        /// output parameter after an insert, so callers never set it directly.
        /// </summary>
        private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);
        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
        }

        /// <summary>
        /// FirstName and LastName are Required and capped at 50 characters in AddBusinessRules, and
        /// both feed the FullName that Fetch builds.
        /// </summary>
        private static readonly PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(c => c.FirstName);
        public string FirstName
        {
            get { return GetProperty(FirstNameProperty); }
            set { SetProperty(FirstNameProperty, value); }
        }

        /// <summary>
        /// MiddleInitial is limited to one character. An empty value is sent to the database as
        /// null and is left out of FullName.
        /// </summary>
        private static readonly PropertyInfo<string> MiddleInitialProperty = RegisterProperty<string>(c => c.MiddleInitial);
        public string MiddleInitial
        {
            get { return GetProperty(MiddleInitialProperty); }
            set { SetProperty(MiddleInitialProperty, value); }
        }

        private static readonly PropertyInfo<string> LastNameProperty = RegisterProperty<string>(c => c.LastName);
        public string LastName
        {
            get { return GetProperty(LastNameProperty); }
            set { SetProperty(LastNameProperty, value); }
        }

        private static readonly PropertyInfo<string> PrimaryPhoneProperty = RegisterProperty<string>(c => c.PrimaryPhone);
        public string PrimaryPhone
        {
            get { return GetProperty(PrimaryPhoneProperty); }
            set { SetProperty(PrimaryPhoneProperty, value); }
        }

        private static readonly PropertyInfo<string> AlternatePhoneProperty = RegisterProperty<string>(c => c.AlternatePhone);
        public string AlternatePhone
        {
            get { return GetProperty(AlternatePhoneProperty); }
            set { SetProperty(AlternatePhoneProperty, value); }
        }

        private static readonly PropertyInfo<string> FaxProperty = RegisterProperty<string>(c => c.Fax);
        public string Fax
        {
            get { return GetProperty(FaxProperty); }
            set { SetProperty(FaxProperty, value); }
        }

        private static readonly PropertyInfo<string> EmailProperty = RegisterProperty<string>(c => c.Email);
        public string Email
        {
            get { return GetProperty(EmailProperty); }
            set { SetProperty(EmailProperty, value); }
        }

        /// <summary>
        /// FullName is read-only and is only computed in Fetch. A new Person, or one whose names
        /// were just edited, keeps an empty or stale FullName until the row is fetched again.
        /// </summary>
        private static readonly PropertyInfo<string> FullNameProperty = RegisterProperty<string>(c => c.FullName);
        public string FullName
        {
            get { return GetProperty(FullNameProperty); }
        }

        private static readonly PropertyInfo<string> EmployerNameProperty = RegisterProperty<string>(c => c.EmployerName);
        public string EmployerName
        {
            get { return GetProperty(EmployerNameProperty); }
            set { SetProperty(EmployerNameProperty, value); }
        }

        private static readonly PropertyInfo<string> EmployeeNumberProperty = RegisterProperty<string>(c => c.EmployeeNumber);
        public string EmployeeNumber
        {
            get { return GetProperty(EmployeeNumberProperty); }
            set { SetProperty(EmployeeNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> EmployeeTitleProperty = RegisterProperty<string>(c => c.EmployeeTitle);
        public string EmployeeTitle
        {
            get { return GetProperty(EmployeeTitleProperty); }
            set { SetProperty(EmployeeTitleProperty, value); }
        }

        /// <summary>
        /// TimeZoneID must be at least 1, so a new Person still holding the int default of 0 fails
        /// validation until a zone is set.
        /// </summary>
        private static readonly PropertyInfo<int> TimeZoneIDProperty = RegisterProperty<int>(c => c.TimeZoneID);
        public int TimeZoneID
        {
            get { return GetProperty(TimeZoneIDProperty); }
            set { SetProperty(TimeZoneIDProperty, value); }
        }

        private static readonly PropertyInfo<string> PersonAddressProperty = RegisterProperty<string>(c => c.PersonAddress);
        public string PersonAddress
        {
            get { return GetProperty(PersonAddressProperty); }
            set { SetProperty(PersonAddressProperty, value); }
        }

        /// <summary>
        /// CountryID and StateID are nullable and go to the stored procedure as they stand, null
        /// included, without the empty-to-null handling used for strings.
        /// </summary>
        private static readonly PropertyInfo<int?> CountryIDProperty = RegisterProperty<int?>(c => c.CountryID);
        public int? CountryID
        {
            get { return GetProperty(CountryIDProperty); }
            set { SetProperty(CountryIDProperty, value); }
        }

        private static readonly PropertyInfo<int?> StateIDProperty = RegisterProperty<int?>(c => c.StateID);
        public int? StateID
        {
            get { return GetProperty(StateIDProperty); }
            set { SetProperty(StateIDProperty, value); }
        }

        private static readonly PropertyInfo<string> PersonCityProperty = RegisterProperty<string>(c => c.PersonCity);
        public string PersonCity
        {
            get { return GetProperty(PersonCityProperty); }
            set { SetProperty(PersonCityProperty, value); }
        }

        private static readonly PropertyInfo<string> PersonZipProperty = RegisterProperty<string>(c => c.PersonZip);
        public string PersonZip
        {
            get { return GetProperty(PersonZipProperty); }
            set { SetProperty(PersonZipProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorEmployeeNumberProperty = RegisterProperty<string>(c => c.VendorEmployeeNumber);
        public string VendorEmployeeNumber
        {
            get { return GetProperty(VendorEmployeeNumberProperty); }
            set { SetProperty(VendorEmployeeNumberProperty, value); }
        }

        /// <summary>
        /// Crc32 is the checksum taken while the row is loaded. It has no public setter. It is
        /// compared with a freshly loaded copy of the row before an update or delete, and read back
        /// from the stored row after each insert or update.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        private static readonly PropertyInfo<bool> IsActiveDirectoryPersonProperty = RegisterProperty<bool>(c => c.IsActiveDirectoryPerson);
        /// <summary>
        /// Is this person using a network login?
        /// </summary>
        public bool IsActiveDirectoryPerson
        {
            get { return GetProperty(IsActiveDirectoryPersonProperty); }
            set { SetProperty(IsActiveDirectoryPersonProperty, value); }
        }

        private static readonly PropertyInfo<string> MobilePhoneProperty = RegisterProperty<string>(c => c.MobilePhone);
        public string MobilePhone
        {
            get { return GetProperty(MobilePhoneProperty); }
            set { SetProperty(MobilePhoneProperty, value); }
        }

        /// <summary>
        /// If the column is null at fetch, the carrier ID is not loaded. SetParameters only sends
        /// it when it is above 0, so 0 stands for no carrier.
        /// </summary>
        private static readonly PropertyInfo<int> MobilePhoneCarrierIDProperty = RegisterProperty<int>(c => c.MobilePhoneCarrierID);
        /// <summary>
        /// Mobile Phone Carrier ID
        /// </summary>
        public int MobilePhoneCarrierID
        {
            get { return GetProperty(MobilePhoneCarrierIDProperty); }
            set { SetProperty(MobilePhoneCarrierIDProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsUsingAuthenticationProviderProperty = RegisterProperty<bool>(c => c.IsUsingAuthenticationProvider);
        /// <summary>
        /// Is this person using an authentications provider's login (eg. Microsoft Azure AD.)?
        /// </summary>
        public bool IsUsingAuthenticationProvider
        {
            get { return GetProperty(IsUsingAuthenticationProviderProperty); }
            set { SetProperty(IsUsingAuthenticationProviderProperty, value); }
        }

        /// <summary>
        /// Unlike the other property fields, this one is public. As a nullable bool, it keeps a
        /// null column apart from false.
        /// </summary>
        public static readonly PropertyInfo<bool?> IsWebApiUserProperty = RegisterProperty<bool?>((Expression<Func<Person, object>>)(c => c.IsWebApiUser));
        /// <summary>
        /// INTERNAL USE ONLY - Is the user a WebApi User?
        /// </summary>
        public bool? IsWebApiUser
        {
            get { return this.GetProperty<bool?>(Person.IsWebApiUserProperty); }
            set { this.SetProperty<bool?>(Person.IsWebApiUserProperty, value); }
        }

		#endregion

		#region Constructor 

		/// <summary>
		/// Constructor.
		/// </summary>
        private Person()
        {
            // force use of factory methods
        }

        /// <summary>
        /// Private constructor to load an object with data from internal data source.
        /// </summary>
        /// <param name="dr">The NullableDataReader.</param>
        private Person(NullableDataReader dr)
        {
            // MarkOld flags the instance as already stored. CheckConcurrency uses this constructor
            // to build a comparison copy straight from a reader, without another data portal call.
            MarkOld();
            Fetch(dr);
        }

		#endregion

		#region Factory Methods

		/// <summary>
        /// Indicates the identifier for the person entity
        /// </summary>
        /// <returns>Int 32 PersonID</returns>
        protected override object GetIdValue()
            {
               // The database ID serves as the object's identity value.
               return ReadProperty<int>(PersonIDProperty);
            }
        
        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
            {
                // The base rules are added first, then the rules for this type. Each rule is
                // checked against the property's value when that property is set.
                base.AddBusinessRules();

				// FirstName, LastName and EmployeeTitle must have a value. Together with the
				// length caps below, a MiddleInitial of "AB", for example, breaks the
				// one-character limit and makes the object invalid.
				BusinessRules.AddRule(new Required(FirstNameProperty));
				BusinessRules.AddRule(new Required(LastNameProperty));

                BusinessRules.AddRule(new MaxLength(MiddleInitialProperty, 1));
                BusinessRules.AddRule(new MaxLength(FirstNameProperty, 50));
                BusinessRules.AddRule(new MaxLength(LastNameProperty, 50));
                BusinessRules.AddRule(new MaxLength(PrimaryPhoneProperty, 30));
                BusinessRules.AddRule(new MaxLength(AlternatePhoneProperty, 30));
                BusinessRules.AddRule(new MaxLength(FaxProperty, 30));
                BusinessRules.AddRule(new MaxLength(EmailProperty, 512));
                BusinessRules.AddRule(new MaxLength(EmployerNameProperty, 50));
                BusinessRules.AddRule(new MaxLength(EmployeeNumberProperty, 15));
				BusinessRules.AddRule(new Required(EmployeeTitleProperty));
                BusinessRules.AddRule(new MaxLength(EmployeeTitleProperty, 50));
                // MinValue on TimeZoneID is the only numeric rule. The other rules here are
                // Required or MaxLength checks on string properties.
                BusinessRules.AddRule(new MinValue<int>(TimeZoneIDProperty, 1));
                BusinessRules.AddRule(new MaxLength(PersonAddressProperty, 256));
                BusinessRules.AddRule(new MaxLength(PersonCityProperty, 40));
                BusinessRules.AddRule(new MaxLength(PersonZipProperty, 15));
                BusinessRules.AddRule(new MaxLength(VendorEmployeeNumberProperty, 15));
            }

         
        /// <summary>
        /// Can the user to add the object?
        /// </summary>
        /// <returns>Boolean since permission cannot be set for person</returns>
        public static bool CanAddObject()
        {
            // Each of the four Can methods returns true unconditionally, so the permission guards
            // in the factory methods and in Save never throw as written.
            return true;
        }

        /// <summary>
        /// Can the user to retrieve the object?
        /// </summary>
        /// <returns>Boolean since permission cannot be set for person</returns>        
        public static bool CanGetObject()
        {
            return true;
        }


        /// <summary>
        /// Can the user to delete the object?
        /// </summary>
        /// <returns>Boolean since permission cannot be set for person</returns>        
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Can the user to edit the object?
        /// </summary>
        /// <returns>Boolean since permission cannot be set for person</returns>        
        public static bool CanEditObject()
        {
            return true;
        }


        /// <summary>
        /// Factory method. Creates a new <see cref="Person"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="Person"/> object.</returns>
        public static Person NewPerson()
        {
            // The add guard runs before any data portal call, so a refusal would leave no partly
            // built object.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Person"));

            return DataPortal.Create<Person>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="Person"/> object, based on given parameters.
        /// </summary>
        /// <param name="PersonID">The PersonID parameter of the Person to fetch.</param>
        /// <returns>A reference to the fetched <see cref="Person"/> object.</returns>
        public static Person Get(int PersonID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Person"));

            // The int criterion routes to DataPortal_Fetch(int), which throws a
            // DataPortalException when no row matches the ID.
            return DataPortal.Fetch<Person>(PersonID);
        }

        /// <summary>
        /// Retrieves a person object through the sliding cache.
        /// </summary>    
        public static Person GetFromCache(int PersonID)
        {
            // When the cache manager has no instance, GetFromCache returns null instead of falling
            // back to Get, so callers must handle a null result.
            FasterException.FasterCache cache = CacheManager.Instance;

            // The sliding cache receives the key name, the ID and the name of the factory method
            // Get.
            return cache == null ? null : cache.GetFromSlidingCache<Person>("PersonID", PersonID, "Get");
        }


        /// <summary>
        /// Factory method. Deletes a <see cref="Person"/> object, based on given parameters.
        /// </summary>
        /// <param name="PersonID">The PersonID parameter of the Person to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int PersonID)
        {
            // Because the Obsolete attribute is marked as an error, any call to this method fails
            // to compile. Deletion goes through DeleteSelf and DataPortal_DeleteSelf instead.
            if (!CanDeleteObject())
              throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Person"));

            DataPortal.Delete<Person>(new SingleCriteria<Person, int>(PersonID));
        }

        /// <summary>
        /// Factory method. Saves a <see cref="Person"/> object.
        /// </summary>
        public new Person Save()
        {
            // The guards run in order: delete permission for a deleted object, add permission for
            // a new one, then edit permission for every save, before the base Save dispatches to
            // insert, update or delete.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Person"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Person"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Person"));

            return base.Save();
        }



		#endregion

		#region Data Access Methods

		/// <summary>
        /// Loads a <see cref="Person"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Person ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Each data access method opens its own manager from GetMultiTennantManager(null) and
            // disposes it through using.
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.PersonGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_PersonID", criteria));

                    // Only the first row is read. If there is none, the fetch throws instead of
                    // returning an empty Person.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PersonGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="Person"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The IDataReader with the person data that has been fetched.</param>
        private void Fetch(NullableDataReader dr)
        {
          // Columns read with GetString or GetInt32 are expected to be non-null, while the
          // GetNullable calls accept database nulls.
          LoadProperty(PersonIDProperty, dr.GetInt32("PersonID"));
          LoadProperty(FirstNameProperty, dr.GetString("FirstName"));
          LoadProperty(MiddleInitialProperty, dr.GetNullableString("MiddleInitial"));
          LoadProperty(LastNameProperty, dr.GetString("LastName"));
          LoadProperty(PrimaryPhoneProperty, dr.GetNullableString("PrimaryPhone"));
          LoadProperty(AlternatePhoneProperty, dr.GetNullableString("AlternatePhone"));
          LoadProperty(FaxProperty, dr.GetNullableString("Fax"));
          LoadProperty(EmailProperty, dr.GetNullableString("Email"));

          // FullName joins the names with single spaces. For example, "Ann", "" and "Lee" give
          // "Ann Lee", while "Ann", "B" and "Lee" give "Ann B Lee". A null middle initial takes
          // the first branch too.
          if (String.IsNullOrEmpty(ReadProperty(MiddleInitialProperty)))
            LoadProperty(FullNameProperty, String.Format("{0} {1}", ReadProperty(FirstNameProperty), ReadProperty(LastNameProperty)));
          else
            LoadProperty(FullNameProperty, String.Format("{0} {1} {2}", ReadProperty(FirstNameProperty), ReadProperty(MiddleInitialProperty), ReadProperty(LastNameProperty)));

          LoadProperty(EmployerNameProperty, dr.GetNullableString("EmployerName"));
          LoadProperty(EmployeeNumberProperty, dr.GetNullableString("EmployeeNumber"));
          LoadProperty(EmployeeTitleProperty, dr.GetString("EmployeeTitle"));
          LoadProperty(TimeZoneIDProperty, dr.GetInt32("TimeZoneID"));
          LoadProperty(PersonAddressProperty, dr.GetNullableString("PersonAddress"));
          LoadProperty(CountryIDProperty, dr.GetNullableInt32("CountryID"));
          LoadProperty(StateIDProperty, dr.GetNullableInt32("StateID"));
          LoadProperty(PersonCityProperty, dr.GetNullableString("PersonCity"));
          LoadProperty(PersonZipProperty, dr.GetNullableString("PersonZip"));
          LoadProperty(VendorEmployeeNumberProperty, dr.GetNullableString("VendorEmployeeNumber"));
          // The checksum is taken from the FieldManager at this exact step: after the fields above
          // are loaded, and before the login flags, mobile phone fields and IsWebApiUser below.
          // The copy built in CheckConcurrency runs this same Fetch, so both checksums come from
          // the same point in the same load order.
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
          LoadProperty(IsActiveDirectoryPersonProperty, dr.GetBoolean("IsActiveDirectoryPerson"));
          LoadProperty(IsUsingAuthenticationProviderProperty, dr.GetBoolean("IsUsingAuthenticationProvider"));

          LoadProperty(MobilePhoneProperty, dr.GetNullableString("MobilePhone"));
          // The carrier ID is only loaded when the column holds a value. Otherwise the property
          // keeps whatever value it already had.
          if (dr["MobilePhoneCarrierID"] != DBNull.Value)
          {
            LoadProperty(MobilePhoneCarrierIDProperty, dr.GetInt32("MobilePhoneCarrierID"));
          }

          // IsWebApiUser is loaded as a nullable bool, so a null column stays null.
          LoadProperty<bool?>(IsWebApiUserProperty, dr.GetNullableBoolean("IsWebApiUser"));
        }

        /// <summary>
        /// Look if a person are exists based on First and Last Name.
        /// </summary>
        [Serializable()]
        private class PersonIsExistsCommand : CommandBase<PersonIsExistsCommand>
        {
            /// <summary>
            /// The names are set once in the constructor. _isExist is filled in by
            /// DataPortal_Execute and read back through IsExist once the data portal returns the
            /// command.
            /// </summary>
            private readonly string _FirstName;
            private readonly string _LastName;
            private bool _isExist;

            public bool IsExist
            {
                get { return _isExist; }
            }

            public PersonIsExistsCommand(string FirstName, string LastName)
            {
                _FirstName = FirstName;
                _LastName = LastName;
            }

            /// <summary>
            /// The command runs the stored procedure with only the two name parameters and reads a
            /// single scalar.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.PersonGet"))
                    {
                        cmd.Parameters.Add(manager.CreateParameter("@p_FirstName", _FirstName));
                        cmd.Parameters.Add(manager.CreateParameter("@p_LastName", _LastName));
                        // _isExist is true whenever the scalar is not null. With ADO.NET, a query
                        // that returns no rows gives null, while a first column holding a database
                        // null gives DBNull.Value, which counts as existing here.
                        _isExist = !Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
        }

   

        /// <summary>
        /// Inserts a new <see cref="Person"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Insert runs under a TransactionScope, so the checksum re-fetch through Get below
            // happens inside the same transaction.
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.PersonInsert"))
                {
                      SetParameters(manager, cmd);
                      // The ID is added after the shared parameters as an output parameter, and it
                      // is read back once the command has run.
                      cmd.Parameters.Add(manager.CreateOutParameter("@p_PersonID", DbType.Int32));
                      Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PersonNew, this);
      
                      // get back new Person ID
                      LoadProperty(PersonIDProperty, (int)cmd.Parameters["@p_PersonID"].Value);
                      // The new ID must be loaded before the checksum is taken, so the checksum
                      // is read back from the stored row. The next update's concurrency check depends
                      // on this value.
                      LoadProperty(Crc32Property, Get(ReadProperty(PersonIDProperty)).Crc32);
                }
            }
            // InvalidateCache runs only after the connection is disposed and only if no step above
            // threw, so a failed insert leaves the cache entry as it was.
            InvalidateCache();
        }

        /// <summary>
        /// Mets les paramètres pour <see cref="Person"/>.
        /// </summary>
        /// <param name="ctx">The context.</param>
        /// <param name="cmd">The cmd.</param>
        private void SetParameters(FASTER.Application.Common.ZennotiaConnectionManager ctx, FASTER.Application.Common.CommandWrapper cmd)
        {

           // SetParameters is shared by insert and update. Optional strings are sent as null when
           // empty: for example, a PrimaryPhone of "" is stored as NULL, not as an empty string.
           // FirstName, LastName and EmployeeTitle are sent as they stand.
           cmd.Parameters.Add(ctx.CreateParameter("@p_FirstName", ReadProperty(FirstNameProperty)));
           // MiddleInitial is only compared with string.Empty, but a null value is passed through
           // as null anyway, so both end up as null.
           cmd.Parameters.Add(ctx.CreateParameter("@p_MiddleInitial", ReadProperty(MiddleInitialProperty) == string.Empty ? null : ReadProperty(MiddleInitialProperty)));
           cmd.Parameters.Add(ctx.CreateParameter("@p_LastName", ReadProperty(LastNameProperty)));
           cmd.Parameters.Add(ctx.CreateParameter("@p_PrimaryPhone", !string.IsNullOrEmpty(ReadProperty(PrimaryPhoneProperty)) ? ReadProperty(PrimaryPhoneProperty) : null));
           cmd.Parameters.Add(ctx.CreateParameter("@p_AlternatePhone", !string.IsNullOrEmpty(ReadProperty(AlternatePhoneProperty)) ? ReadProperty(AlternatePhoneProperty) : null));
           cmd.Parameters.Add(ctx.CreateParameter("@p_MobilePhone", !string.IsNullOrEmpty(ReadProperty(MobilePhoneProperty)) ? ReadProperty(MobilePhoneProperty) : null));
           cmd.Parameters.Add(ctx.CreateParameter("@p_Fax", !string.IsNullOrEmpty(ReadProperty(FaxProperty)) ? ReadProperty(FaxProperty) : null));
           cmd.Parameters.Add(ctx.CreateParameter("@p_Email", !string.IsNullOrEmpty(ReadProperty(EmailProperty)) ? ReadProperty(EmailProperty) : null));
           cmd.Parameters.Add(ctx.CreateParameter("@p_EmployerName", !string.IsNullOrEmpty(ReadProperty(EmployerNameProperty)) ? ReadProperty(EmployerNameProperty) : null));
           cmd.Parameters.Add(ctx.CreateParameter("@p_EmployeeNumber", !string.IsNullOrEmpty(ReadProperty(EmployeeNumberProperty)) ? ReadProperty(EmployeeNumberProperty) : null));
           cmd.Parameters.Add(ctx.CreateParameter("@p_EmployeeTitle", ReadProperty(EmployeeTitleProperty)));
           cmd.Parameters.Add(ctx.CreateParameter("@p_TimeZoneID", ReadProperty(TimeZoneIDProperty)));
           cmd.Parameters.Add(ctx.CreateParameter("@p_PersonAddress", !string.IsNullOrEmpty(ReadProperty(PersonAddressProperty)) ? ReadProperty(PersonAddressProperty) : null));
           cmd.Parameters.Add(ctx.CreateParameter("@p_CountryID", ReadProperty(CountryIDProperty)));
           cmd.Parameters.Add(ctx.CreateParameter("@p_StateID", ReadProperty(StateIDProperty)));
           cmd.Parameters.Add(ctx.CreateParameter("@p_PersonCity", !string.IsNullOrEmpty(ReadProperty(PersonCityProperty)) ? ReadProperty(PersonCityProperty) : null));
           cmd.Parameters.Add(ctx.CreateParameter("@p_PersonZip", !string.IsNullOrEmpty(ReadProperty(PersonZipProperty)) ? ReadProperty(PersonZipProperty) : null));
           cmd.Parameters.Add(ctx.CreateParameter("@p_VendorEmployeeNumber", !string.IsNullOrEmpty(ReadProperty(VendorEmployeeNumberProperty)) ? ReadProperty(VendorEmployeeNumberProperty) : null));
           // The authentication flag goes through Convert.ToBoolean, while the Active Directory
           // flag is passed straight through. Both parameters are always added.
           cmd.Parameters.Add(ctx.CreateParameter("@p_IsUsingAuthenticationProvider", Convert.ToBoolean(ReadProperty(IsUsingAuthenticationProviderProperty))));
           cmd.Parameters.Add(ctx.CreateParameter("@p_IsActiveDirectoryPerson", ReadProperty(IsActiveDirectoryPersonProperty)));
            // The carrier parameter is left off entirely when the ID is 0 or below, so the command
            // then runs without @p_MobilePhoneCarrierID.
            if (ReadProperty(MobilePhoneCarrierIDProperty) > 0)
            {
              cmd.Parameters.Add(ctx.CreateParameter("@p_MobilePhoneCarrierID", ReadProperty(MobilePhoneCarrierIDProperty)));
            }
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="Person"/>.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Update runs under a TransactionScope. The concurrency check, the update and the
            // checksum re-read all happen inside that scope.
            Logger.Info("Person DataPortal_Update");
     
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The stored row is checked before any command is built. If its checksum no longer
                // matches this object's Crc32, the update stops before anything is written.
                CheckConcurrency(ReadProperty(PersonIDProperty));
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.PersonUpdate"))
                {
                      SetParameters(manager, cmd);
                      // The update needs PersonID as an input to pick the row. It is added after
                      // the shared parameters, where insert adds it as an output instead.
                      cmd.Parameters.Add(manager.CreateParameter("@p_PersonID", ReadProperty(PersonIDProperty)));
                      Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PersonUpdate, this);
                      // The checksum is read back from the row just written. A further save of
                      // this same instance then compares against the new row state, not the one
                      // first loaded.
                      LoadProperty(Crc32Property, Get(ReadProperty(PersonIDProperty)).Crc32);
                }
                
            }
            InvalidateCache();
        }

        /// <summary>
        /// Deletes the self.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("Contact DataPortal_Delete");
            // DeleteSelf passes the object's own ID to DataPortal_Delete, so it gets the same
            // concurrency check, notification cleanup and foreign-key check.
            DataPortal_Delete(ReadProperty(PersonIDProperty));
        }

        /// <summary>
        /// Deletes in the database a <see cref="Person"/> object.
        /// </summary>
        /// <param name="criteria">The Person ID.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The concurrency check comes first, so a row missing or changed since it was
                // loaded raises an exception before any related rows are removed.
                CheckConcurrency(criteria);

                // The notification settings for this person are listed first, so their assignments
                // can be removed before the settings themselves.
                PersonNotificationSettingsInfoList notificationSettingsList =
                    PersonNotificationSettingsInfoList.GetInfoList(new NotificationCriteria { PersonID = criteria });

                if (notificationSettingsList != null)
                {
                    foreach (PersonNotificationSettingsInfo notificationSetting in notificationSettingsList)
                    {
                        // Each assignment is removed through a new assignment object that carries
                        // only the settings ID. That ID is all DeleteSelf is given for the delete.
                        PersonNotificationAssignment notificationAssignment =
                            PersonNotificationAssignment.NewPersonNotificationAssignment();
                        notificationAssignment.PersonNotificationSettingsID = notificationSetting.PersonNotificationSettingsID;
                        notificationAssignment.DeleteSelf();
                    }
                }

                //Is a Person Notification Setting

                PersonNotificationSettings notificationSetting2 = PersonNotificationSettings.NewPersonNotificationSettings();
                // A new settings object carrying only the PersonID is deleted, which removes the
                // person's notification settings after their assignments.
                notificationSetting2.PersonID = criteria;
                notificationSetting2.DeleteSelf();

                // Check for foreign key violation
                if (ForeignKeyInfoList.GetForeignKeyCount("PersonID", criteria) > 0)
				{
					// The foreign-key count is taken after the notification rows are removed, so
					// those rows do not block the delete. Throwing here leaves the
					// TransactionScope uncompleted.
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
				}

                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.PersonDelete"))
                {
                    // The person row is deleted last, once the dependent rows are gone and no
                    // foreign key refers to the ID.
                    cmd.Parameters.Add(manager.CreateParameter("@p_PersonID", criteria));
                      Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PersonDelete, this);
                }
                
            }
            // As with insert and update, the cache is only invalidated when the whole delete
            // finished without an exception.
            InvalidateCache();
        }

        /// <summary>
        /// Checks the concurrency.
        /// </summary>
        /// <param name="PersonID">The person ID.</param>
        private void CheckConcurrency(int PersonID)
        {
            // obj stays null if the stored procedure returns no row for the ID.
            Person obj = null;

            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.PersonGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_PersonID", PersonID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // The private reader constructor builds the comparison copy, and its
                            // Fetch computes a fresh Crc32 from the stored row.
                            obj = new Person(dr);
                        }
                    }
                }
            }

            // There are two failures: a missing row raises EntityNotExist, and a checksum mismatch
            // raises ConcurrencyException.
            if (Equals(obj, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "Person"), this);
            else
                if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false))
                    throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "Person"), this);

        }

        #endregion

        #region Methods

        /// <summary>
        /// An empty or null raw text clears Fax to null. Otherwise the formatted text is stored:
        /// for example, raw "123" with formatted "1-23" stores "1-23". Both paths go through the
        /// Fax setter, so the 30-character rule applies.
        /// </summary>
        public void SetFax(string text, string textWithLiterals)
        {
            if (string.IsNullOrEmpty(text))
            {
                Fax = null;
                return;
            }

            Fax = textWithLiterals;
        }

        /// <summary>
        /// Check if a person is exists based on First and Last Name.
        /// </summary>
        /// <param name="FirstName">The First Name.</param>
        /// <param name="LastName">The Last Name.</param>
        /// <returns>A bool indicating person are exists.</returns>
        public static bool IsExists(string FirstName, string LastName)
        {
            // The command runs through the data portal, and its IsExist result comes back on the
            // returned command instance.
            return DataPortal.Execute(new PersonIsExistsCommand(FirstName, LastName)).IsExist;
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Invalidates cache.
        /// </summary>
        private static void InvalidateCache()
        {
				    // A single cache key is invalidated, built from the PersonInfoList_AssetID
				    // format with an empty string as its argument. Insert, update and delete each
				    // call this only after they succeed.
				    DataPortalCache.InvalidateAny(String.Format(CacheKeyResources.PersonInfoList_AssetID, string.Empty));
        }

        #endregion

    }
}
