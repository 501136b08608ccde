/*
 * Read-only CSLA business object holding one person's contact, employment, location and account
 * details. Public static methods call the CSLA DataPortal, which picks the DataPortal_Fetch
 * overload matching the key type (person id, full name or Criteria). Each overload runs the same
 * stored procedure with different parameters and passes the first row to the private Fetch loader.
 * Internal constructors let other code in the assembly build instances from a reader row it
 * already holds, choosing among loaders that fill different subsets of properties; properties a
 * loader skips keep their defaults. Values are set only through LoadProperty or private setters
 * while loading.
 */
using System;
using System.Security;
using System.Data.SqlClient;
using Csla;
using System.Data;

using FASTER.Application.Common;

using FASTER.Host.View;

using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Marked serializable because CSLA's data portal can move the object, once loaded, between
    /// tiers.
    /// </summary>
    [Serializable]
    public class PersonInfo : ReadOnlyBase<PersonInfo>
    {
        #region Properties

        /// <summary>
        /// Each property is backed by a PropertyInfo registered in a static initializer;
        /// GetProperty and LoadProperty read and write through it. Public registrations can be used
        /// by outside code, while private ones are reachable only inside this class.
        /// </summary>
        private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);
        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
            private set { LoadProperty(PersonIDProperty, value); }
        }

        public static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);
        public int UserID
        {
            get { return GetProperty(UserIDProperty); }
            private set { LoadProperty(UserIDProperty, value); }
        }

        public static readonly PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(c => c.FirstName);
        public string FirstName
        {
            get { return GetProperty(FirstNameProperty); }
            private set { LoadProperty(FirstNameProperty, value); }
        }

        public static readonly PropertyInfo<string> MiddleInitialProperty = RegisterProperty<string>(c => c.MiddleInitial);
        public string MiddleInitial
        {
            get { return GetProperty(MiddleInitialProperty); }
            private set { LoadProperty(MiddleInitialProperty, value); }
        }

        public static readonly PropertyInfo<string> LastNameProperty = RegisterProperty<string>(c => c.LastName);
        public string LastName
        {
            get { return GetProperty(LastNameProperty); }
            private set { LoadProperty(LastNameProperty, value); }
        }

        /// <summary>
        /// Has no setter at all, so only LoadProperty calls inside the loaders can give it a value.
        /// </summary>
        private static readonly PropertyInfo<string> PrimaryPhoneProperty = RegisterProperty<string>(c => c.PrimaryPhone);
        public string PrimaryPhone
        {
            get { return GetProperty(PrimaryPhoneProperty); }
        }

        private static readonly PropertyInfo<string> AlternatePhoneProperty = RegisterProperty<string>(c => c.AlternatePhone);
        public string AlternatePhone
        {
            get { return GetProperty(AlternatePhoneProperty); }
        }

        private static readonly PropertyInfo<string> FaxProperty = RegisterProperty<string>(c => c.Fax);
        public string Fax
        {
            get { return GetProperty(FaxProperty); }
        }

        private static readonly PropertyInfo<string> EmailProperty = RegisterProperty<string>(c => c.Email);
        public string Email
        {
            get { return GetProperty(EmailProperty); }
        }

        private static readonly PropertyInfo<string> EmployerNameProperty = RegisterProperty<string>(c => c.EmployerName);
        public string EmployerName
        {
            get { return GetProperty(EmployerNameProperty); }
        }

        private static readonly PropertyInfo<string> EmployeeNumberProperty = RegisterProperty<string>(c => c.EmployeeNumber);
        public string EmployeeNumber
        {
            get { return GetProperty(EmployeeNumberProperty); }
            private set { LoadProperty(EmployeeNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> EmployeeTitleProperty = RegisterProperty<string>(c => c.EmployeeTitle);
        public string EmployeeTitle
        {
            get { return GetProperty(EmployeeTitleProperty); }
        }

        /// <summary>
        /// Built differently by each loader. Fetch and FetchLookup include the middle initial
        /// unless it is null or whitespace: "Ann", "B", "Lee" gives "Ann B Lee", and "Ann", null,
        /// "Lee" gives "Ann Lee". FetchPersonRole, FetchDomainPerson and the list constructor
        /// always use first and last name only.
        /// </summary>
        public static readonly PropertyInfo<string> FullNameProperty = RegisterProperty<string>(c => c.FullName);
        public string FullName
        {
            get { return GetProperty(FullNameProperty); }
            private set { LoadProperty(FullNameProperty, value); }
        }

        /// <summary>
        /// Only FetchPersonRole loads RoleID and RoleName, so on every other path they stay null.
        /// </summary>
        private static readonly PropertyInfo<int?> RoleIDProperty = RegisterProperty<int?>(c => c.RoleID);
        public int? RoleID
        {
            get { return GetProperty(RoleIDProperty); }
        }

        private static readonly PropertyInfo<string> RoleNameProperty = RegisterProperty<string>(c => c.RoleName);
        public string RoleName
        {
            get { return GetProperty(RoleNameProperty); }
        }

        private static readonly PropertyInfo<int> TimeZoneIDProperty = RegisterProperty<int>(c => c.TimeZoneID);
        public int TimeZoneID
        {
            get { return GetProperty(TimeZoneIDProperty); }
        }

        private static readonly PropertyInfo<string> PersonAddressProperty = RegisterProperty<string>(c => c.PersonAddress);
        public string PersonAddress
        {
            get { return GetProperty(PersonAddressProperty); }
        }

        private static readonly PropertyInfo<int?> CountryIDProperty = RegisterProperty<int?>(c => c.CountryID);
        public int? CountryID
        {
            get { return GetProperty(CountryIDProperty); }
        }

        private static readonly PropertyInfo<int?> StateIDProperty = RegisterProperty<int?>(c => c.StateID);
        public int? StateID
        {
            get { return GetProperty(StateIDProperty); }
        }

        private static readonly PropertyInfo<string> PersonCityProperty = RegisterProperty<string>(c => c.PersonCity);
        public string PersonCity
        {
            get { return GetProperty(PersonCityProperty); }
        }

        private static readonly PropertyInfo<string> PersonZipProperty = RegisterProperty<string>(c => c.PersonZip);
        public string PersonZip
        {
            get { return GetProperty(PersonZipProperty); }
        }

        /// <summary>
        /// Only the main Fetch loader fills this property, by resolving the KeyName column with
        /// TimeZoneInfo.FindSystemTimeZoneById.
        /// </summary>
        private static readonly PropertyInfo<TimeZoneInfo> TimeZoneProperty = RegisterProperty<TimeZoneInfo>(c => c.TimeZone);
        public TimeZoneInfo TimeZone
        {
            get { return GetProperty(TimeZoneProperty); }
        }

        private static readonly PropertyInfo<string> VendorEmployeeNumberProperty = RegisterProperty<string>(c => c.VendorEmployeeNumber);
        public string VendorEmployeeNumber
        {
            get { return GetProperty(VendorEmployeeNumberProperty); }
        }

        private static readonly PropertyInfo<bool> IsSystemUserProperty = RegisterProperty<bool>(c => c.IsSystemUser);
        public bool IsSystemUser
        {
            get { return GetProperty(IsSystemUserProperty); }
        }

        private static readonly PropertyInfo<bool> IsActiveDirectoryPersonProperty = RegisterProperty<bool>(c => c.IsActiveDirectoryPerson);
        public bool IsActiveDirectoryPerson
        {
            get { return GetProperty(IsActiveDirectoryPersonProperty); }
        }

        private static readonly PropertyInfo<string> MobilePhoneProperty = RegisterProperty<string>(c => c.MobilePhone);
        public string MobilePhone
        {
            get { return GetProperty(MobilePhoneProperty); }
        }

        /// <summary>
        /// Stays 0 when the column is DBNull, because Fetch skips the load in that case.
        /// MobilePhoneIsExist treats 0 as no carrier.
        /// </summary>
        private static readonly PropertyInfo<int> MobilePhoneCarrierIDProperty = RegisterProperty<int>(c => c.MobilePhoneCarrierID);
        public int MobilePhoneCarrierID
        {
            get { return GetProperty(MobilePhoneCarrierIDProperty); }
        }

        public static readonly PropertyInfo<string> UserNameProperty = RegisterProperty<string>(c => c.UserName);
        public string UserName
        {
            get { return GetProperty(UserNameProperty); }
        }


        /// <summary>
        /// Set only when Fetch runs with isMotorpoolIntegrated true and includeMotorPool equal to
        /// 1; otherwise it is null.
        /// </summary>
        public static readonly PropertyInfo<string> MotorPoolUserNameProperty = RegisterProperty<string>(c => c.MotorPoolUserName);
        public string MotorPoolUserName
        {
            get { return GetProperty(MotorPoolUserNameProperty); }
        }

        /// <summary>
        /// Loaded by the callers of Fetch, not inside it. Instances built through FetchType or the
        /// role path leave it null.
        /// </summary>
        public static readonly PropertyInfo<bool?> IsWebApiUserProperty = RegisterProperty<bool?>(c => c.IsWebApiUser);
        public bool? IsWebApiUser
        {
            get { return GetProperty(IsWebApiUserProperty); }
        }

        /// <summary>
        /// Only the (bool, reader, short) constructor loads this value; every other path leaves it
        /// null.
        /// </summary>
        public static readonly PropertyInfo<bool?> IsAuthProviderUserJustCreatedProperty = RegisterProperty<bool?>(c => c.IsAuthProviderUserJustCreated);
        public bool? IsAuthProviderUserJustCreated
        {
            get { return GetProperty(IsAuthProviderUserJustCreatedProperty); }
        }
        #endregion

        #region Constructors
        
        /// <summary>
        /// CSLA's data portal creates the instance through this non-public constructor before
        /// calling the matching DataPortal_Fetch overload.
        /// </summary>
        private PersonInfo() { }

        /// <summary>
        /// Builds a person from a list rather than a database row. The list holds, in order, first
        /// name, last name, title, email and a numeric time zone id. A null list leaves every
        /// property at its default. A list with fewer than five entries throws, and so does a
        /// non-numeric fifth entry when Convert.ToInt32 runs.
        /// </summary>
        internal PersonInfo(List<string> userInfo)
        {
            Fetch(userInfo);
        }

        /// <summary>
        /// When role info is required, FetchPersonRole loads role columns but not IsWebApiUser.
        /// Otherwise Fetch runs with includeMotorPool 0, so the motor pool name is never loaded
        /// here even when isMotorpoolIntegrated is true.
        /// </summary>
        internal PersonInfo(bool isMotorpoolIntegrated, NullableDataReader rdr, bool isRoleInfoRequired)
        {
            if (isRoleInfoRequired)
            {
                FetchPersonRole(rdr);
            }
            else
            {
                this.LoadProperty(IsWebApiUserProperty, rdr.GetNullableBoolean("IsWebApiUser"));
                this.Fetch(isMotorpoolIntegrated, rdr, 0);
            }
        }

        /// <summary>
        /// The reader must expose IsWebApiUser and IsAuthProviderUserJustCreated plus every column
        /// Fetch reads. Passing includeMotorPool 1 with integration on adds a lookup for the motor
        /// pool user name.
        /// </summary>
        internal PersonInfo(bool isMotorpoolIntegrated, NullableDataReader rdr, short includeMotorPool = 0)
        {
            this.LoadProperty(IsWebApiUserProperty, rdr.GetNullableBoolean("IsWebApiUser"));
            this.LoadProperty(IsAuthProviderUserJustCreatedProperty, rdr.GetNullableBoolean("IsAuthProviderUserJustCreated"));
            Fetch(isMotorpoolIntegrated, rdr, includeMotorPool);
        }
        /// <summary>
        /// Default and IncludeMotorPool both call Fetch and differ only in the third argument (0 or
        /// 1). None of these branches loads IsWebApiUser. An enum value outside the listed cases
        /// leaves the object with all defaults.
        /// </summary>
        internal PersonInfo(NullableDataReader rdr, FetchType fetchType, bool isMotorpoolIntegrated)
        {
            switch (fetchType)
            {
                case FetchType.Default:
                    Fetch(isMotorpoolIntegrated, rdr, 0);
                    break;
                case FetchType.RoleRequired:
                    FetchPersonRole(rdr);
                    break;
                case FetchType.IncludeMotorPool:
                    Fetch(isMotorpoolIntegrated, rdr, 1);
                    break;
                case FetchType.Lookup:
                    FetchLookup(rdr);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Loads only ids and names via FetchDomainPerson; every other property keeps its default.
        /// </summary>
        internal PersonInfo(NullableDataReader rdr)
        {
            FetchDomainPerson(rdr);
        }

        #endregion

        #region Synchronous Root Data Access

        /// <summary>
        /// The GetInfo overloads consult this before fetching; if it returned false, they would
        /// throw SecurityException instead of reaching the data portal.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// An int argument routes to DataPortal_Fetch(int), which throws DataPortalException when
        /// no row comes back.
        /// </summary>
        public static PersonInfo GetInfo(int personID)
        {
            if (!CanGetObject())
                throw new SecurityException("Not allowed to view PersonInfo");
            return DataPortal.Fetch<PersonInfo>(personID);
        }

        /// <summary>
        /// Returns null when CacheManager.Instance is null. Otherwise it delegates to the sliding
        /// cache, passing the "PersonID" label, the id and the name "GetInfo".
        /// </summary>
        public static PersonInfo GetInfoFromCache(int personID)
        {
            var cache = CacheManager.Instance;
            if (cache != null)
            {
                return cache.GetFromSlidingCache<PersonInfo>("PersonID", personID, "GetInfo");
            }

            return null;
        }

        /// <summary>
        /// The Criteria built here leaves UserID null, so the procedure receives both employee
        /// numbers and a null user id.
        /// </summary>
        public static PersonInfo GetInfo(string employeeNumber, string vendorEmployeeNumber)
        {
            if (!CanGetObject())
                throw new SecurityException("Not allowed to view PersonInfo");
            return DataPortal.Fetch<PersonInfo>(new Criteria(employeeNumber, vendorEmployeeNumber));
        }

        /// <summary>
        /// Routes to the string overload, which asks for an exact name match. If no row matches, no
        /// exception is raised and the returned object keeps its defaults, with PersonID 0.
        /// </summary>
        public static PersonInfo GetInfo(string fullName)
        {
            if (!CanGetObject())
                throw new SecurityException("Not allowed to view PersonInfo");
            return DataPortal.Fetch<PersonInfo>(fullName);
        }

        /// <summary>
        /// Logs the call before the permission check. A null userID is still fetched, and the
        /// procedure then receives nulls for all three criteria parameters.
        /// </summary>
        public static PersonInfo GetInfoByUserID(int? userID)
        {
            Logger.RegressionTest(string.Format("PersonInfo GetInfoByUserID Called with ID {0}", userID.ToString()));
            if (!CanGetObject())
                throw new SecurityException("Not allowed to view PersonInfo");
            return DataPortal.Fetch<PersonInfo>(new Criteria(userID));
        }

        /// <summary>
        /// Returns null for a missing id without touching the cache. Otherwise it uses the
        /// "PersonInfoByUserID" label with "GetInfoByUserID", separate from the person-id cache
        /// entry.
        /// </summary>
        public static PersonInfo GetInfoByUserIDFromCache(int? userID)
        {
            if (!userID.HasValue)
            {
                return null;
            }
            var cache = CacheManager.Instance;
            if (cache != null)
            {
                Logger.RegressionTest(string.Format("PersonInfo GetInfoByUserIDFromCache Called with ID {0}", userID.ToString()));
                return cache.GetFromSlidingCache<PersonInfo>("PersonInfoByUserID", userID.Value, "GetInfoByUserID");
            }

            return null;
        }

        #endregion

        #region Data Access Portal

        /// <summary>
        /// Reads only the first row. IsWebApiUser is loaded before Fetch because Fetch does not
        /// read that column. Fetch gets isMotorpoolIntegrated false, so MotorPoolUserName is never
        /// filled on this path.
        /// </summary>
        private void DataPortal_Fetch(int personID)
        {
            // The nested using blocks dispose the reader, then the command, then the connection
            // manager, even when a column read throws.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.PersonGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_PersonID", personID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            this.LoadProperty(IsWebApiUserProperty, rdr.GetNullableBoolean("IsWebApiUser"));
                            Fetch(false, rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PersonInfoGet, this);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(string fullName)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.PersonGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_PersonName", fullName));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsExact", true));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            this.LoadProperty(IsWebApiUserProperty, rdr.GetNullableBoolean("IsWebApiUser"));
                            Fetch(false, rdr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always sends all three parameters; whichever ones the chosen Criteria constructor left
        /// unset go to the procedure as null.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.PersonGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_EmployeeNumber", criteria.EmployeeNumber));
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorEmployeeNumber", criteria.VendorEmployeeNumber));
                    cmd.Parameters.Add(cm.CreateParameter("@p_UserID", criteria.UserID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            this.LoadProperty(IsWebApiUserProperty, rdr.GetNullableBoolean("IsWebApiUser"));
                            Fetch(false, rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PersonInfoGet, this);
                        }
                    }
                }
            }
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Expects the reader already positioned on a row. Nullable columns are read with
        /// GetNullable accessors, while FirstName, LastName, EmployeeTitle, TimeZoneID, KeyName and
        /// the two flags use plain accessors. Names are assigned before FullName because FullName
        /// is composed from the values just set.
        /// </summary>
        private void Fetch(bool isMotorpoolIntegrated, NullableDataReader rdr, short includeMotorPool = 0)
        {
            var personID = rdr.GetInt32("PersonID");
            LoadProperty(PersonIDProperty, personID);

            FirstName = rdr.GetString("FirstName");
            MiddleInitial = rdr.GetNullableString("MiddleInitial");
            LastName = rdr.GetString("LastName");
            // Blank or whitespace middle initials are dropped to avoid a double space: "Ann", " ",
            // "Lee" gives "Ann Lee".
            FullName = string.IsNullOrWhiteSpace(MiddleInitial) ? FirstName + " " + LastName : FirstName + " " + MiddleInitial + " " + LastName;
            LoadProperty(PrimaryPhoneProperty, rdr.GetNullableString("PrimaryPhone"));
            LoadProperty(AlternatePhoneProperty, rdr.GetNullableString("AlternatePhone"));
            LoadProperty(FaxProperty, rdr.GetNullableString("Fax"));
            LoadProperty(EmailProperty, rdr.GetNullableString("Email"));
            LoadProperty(EmployerNameProperty, rdr.GetNullableString("EmployerName"));
            LoadProperty(EmployeeNumberProperty, rdr.GetNullableString("EmployeeNumber"));
            LoadProperty(EmployeeTitleProperty, rdr.GetString("EmployeeTitle"));
            LoadProperty(TimeZoneIDProperty, rdr.GetInt32("TimeZoneID"));
            // FindSystemTimeZoneById throws TimeZoneNotFoundException when KeyName does not match
            // a time zone id known to the host, which fails the whole load.
            LoadProperty(TimeZoneProperty, TimeZoneInfo.FindSystemTimeZoneById(rdr.GetString("KeyName")));
            LoadProperty(PersonAddressProperty, rdr.GetNullableString("PersonAddress"));
            LoadProperty(CountryIDProperty, rdr.GetNullableInt32("CountryID"));
            LoadProperty(StateIDProperty, rdr.GetNullableInt32("StateID"));
            LoadProperty(PersonCityProperty, rdr.GetNullableString("PersonCity"));
            LoadProperty(PersonZipProperty, rdr.GetNullableString("PersonZip"));
            this.LoadProperty(VendorEmployeeNumberProperty, rdr.GetNullableString("VendorEmployeeNumber"));
            this.LoadProperty(IsSystemUserProperty, rdr.GetBoolean("IsSystemUser"));
            this.LoadProperty(IsActiveDirectoryPersonProperty, rdr.GetBoolean("IsActiveDirectoryPerson"));
            this.LoadProperty(MobilePhoneProperty, rdr.GetNullableString("MobilePhone"));
            // The DBNull check comes before GetInt32 so a missing carrier leaves the property at 0
            // instead of reading a null as an int.
            if (rdr["MobilePhoneCarrierID"] != DBNull.Value)
            {
                this.LoadProperty(MobilePhoneCarrierIDProperty, rdr.GetInt32("MobilePhoneCarrierID"));
            }

            this.LoadProperty(UserNameProperty, rdr.GetNullableString("UserName"));

            // Both conditions must hold before the extra lookup runs: integration switched on and
            // the caller asking for motor pool data with value 1.
            if (isMotorpoolIntegrated && includeMotorPool == 1)
            {

                LoadProperty(MotorPoolUserNameProperty, GetMotorPoolUserName(personID));

            }
        }
        /// <summary>
        /// Lightweight loader for lookups: it fills only the id, the names, the composed full name
        /// and the employee number.
        /// </summary>
        private void FetchLookup(NullableDataReader rdr)
        {
            PersonID = rdr.GetInt32("PersonID");
            FirstName = rdr.GetString("FirstName");
            MiddleInitial = rdr.GetNullableString("MiddleInitial");
            LastName = rdr.GetString("LastName");
            FullName = string.IsNullOrWhiteSpace(MiddleInitial) ? FirstName + " " + LastName : FirstName + " " + MiddleInitial + " " + LastName;
            EmployeeNumber =   rdr.GetNullableString("EmployeeNumber");

        }
        /// <summary>
        /// Fetches the user record through Security.UserInfo.GetUserInfo, using a
        /// PersonInfoList.PersonCriteria carrying only the person id, and returns its UserName. Any
        /// exception from the lookup is rethrown, so a failure aborts the surrounding Fetch.
        /// </summary>
        private string GetMotorPoolUserName(int personID)
        {
            string retVal = string.Empty;

            

            try

            {

                Security.UserInfo user = Security.UserInfo.GetUserInfo(new PersonInfoList.PersonCriteria() { PersonID = personID });

                retVal = user.UserName;

                    

            }

            catch (Exception ex)

            {

                throw ex;

            }

            

            return retVal;
        }
        /// <summary>
        /// Builds a person from list data rather than a database row; with a null list nothing is
        /// loaded.
        /// </summary>
        private void Fetch(List<string> userInfo)
        {
            if (userInfo != null)
            {
                // Set explicitly to 0 because this person was not read from the database and so
                // has no stored id.
                LoadProperty(PersonIDProperty, 0);
                LoadProperty(FirstNameProperty, userInfo[0]);
                LoadProperty(LastNameProperty, userInfo[1]);
                LoadProperty(FullNameProperty, string.Format("{0} {1}", userInfo[0], userInfo[1]));
                LoadProperty(EmployeeTitleProperty, userInfo[2]);
                LoadProperty(EmailProperty, userInfo[3]);
                // Convert.ToInt32 parses the fifth entry, so "5" becomes 5, while a non-numeric
                // string throws FormatException.
                LoadProperty(TimeZoneIDProperty, Convert.ToInt32(userInfo[4]));
                this.LoadProperty(IsActiveDirectoryPersonProperty, true);
            }
        }

        /// <summary>
        /// Loads contact and address columns plus role data. It does not load TimeZone, the boolean
        /// flags, mobile details, UserName or IsWebApiUser, so those keep their defaults.
        /// </summary>
        private void FetchPersonRole(NullableDataReader rdr)
        {
            LoadProperty(PersonIDProperty, rdr.GetInt32("PersonID"));
            LoadProperty(FirstNameProperty, rdr.GetString("FirstName"));
            LoadProperty(MiddleInitialProperty, rdr.GetNullableString("MiddleInitial"));
            LoadProperty(LastNameProperty, rdr.GetString("LastName"));
            LoadProperty(PrimaryPhoneProperty, rdr.GetNullableString("PrimaryPhone"));
            LoadProperty(AlternatePhoneProperty, rdr.GetNullableString("AlternatePhone"));
            LoadProperty(FaxProperty, rdr.GetNullableString("Fax"));
            LoadProperty(EmailProperty, rdr.GetNullableString("Email"));
            // ReadProperty returns the values loaded just above, so this line must stay after the
            // first and last name loads. The middle initial is never included here.
            LoadProperty(FullNameProperty, string.Format("{0} {1}", ReadProperty(FirstNameProperty), ReadProperty(LastNameProperty)));
            LoadProperty(EmployerNameProperty, rdr.GetNullableString("EmployerName"));
            LoadProperty(EmployeeNumberProperty, rdr.GetNullableString("EmployeeNumber"));
            LoadProperty(EmployeeTitleProperty, rdr.GetString("EmployeeTitle"));
            LoadProperty(TimeZoneIDProperty, rdr.GetInt32("TimeZoneID"));
            LoadProperty(PersonAddressProperty, rdr.GetNullableString("PersonAddress"));
            LoadProperty(CountryIDProperty, rdr.GetNullableInt32("CountryID"));
            LoadProperty(StateIDProperty, rdr.GetNullableInt32("StateID"));
            LoadProperty(PersonCityProperty, rdr.GetNullableString("PersonCity"));
            LoadProperty(PersonZipProperty, rdr.GetNullableString("PersonZip"));

            LoadProperty(RoleIDProperty, rdr.GetNullableInt32("RoleID"));
            LoadProperty(RoleNameProperty, rdr.GetNullableString("RoleName"));
            this.LoadProperty(VendorEmployeeNumberProperty, rdr.GetNullableString("VendorEmployeeNumber"));
        }
        /// <summary>
        /// Minimal loader that fills only PersonID, UserID, the names and a first-plus-last
        /// FullName.
        /// </summary>
        private void FetchDomainPerson(NullableDataReader rdr)
        {
            PersonID = rdr.GetInt32("PersonID");
            UserID = rdr.GetInt32("UserID");
            FirstName = rdr.GetString("FirstName");
            MiddleInitial = rdr.GetNullableString("MiddleInitial");
            LastName = rdr.GetString("LastName");
            FullName = string.Format("{0} {1}", ReadProperty(FirstNameProperty), ReadProperty(LastNameProperty));
        }

        #endregion

        #region Static Functions

        /// <summary>
        /// Runs the nested command through the data portal and returns its IsExist flag.
        /// </summary>
        public static bool EmployeeNumberIsExists(string employeeNumber)
        {
            return DataPortal.Execute(new EmployeeNumberIsExistsCommand(employeeNumber)).IsExist;
        }

        #endregion

        #region Criteria

        /// <summary>
        /// Serializable so the data portal can carry it to DataPortal_Fetch(Criteria). The two
        /// constructors fill separate fields: either both employee numbers or only the user id,
        /// leaving the rest null.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly string _employeeNumber;

            private readonly string _vendorEmployeeNumber;

            private readonly int? _userID;

            public string EmployeeNumber
            {
                get { return _employeeNumber; }
            }

            public string VendorEmployeeNumber
            {
                get { return _vendorEmployeeNumber; }
            }

            public int? UserID
            {
                get { return _userID; }
            }

            public Criteria(string employeeNumber, string vendorEmployeeNumber)
            {
                _employeeNumber = employeeNumber;
                _vendorEmployeeNumber = vendorEmployeeNumber;
            }

            public Criteria(int? userID)
            {
                _userID = userID;
                _vendorEmployeeNumber = null;
                _employeeNumber = null;
            }
        }

        #endregion
                
        #region Commands

        /// <summary>
        /// Serializable command object that the data portal executes; it holds the employee number
        /// going in and the existence flag coming out.
        /// </summary>
        [Serializable]
        private class EmployeeNumberIsExistsCommand : CommandBase<EmployeeNumberIsExistsCommand>
        {
            private readonly string _employeeNumber;

            private bool _isExist;

            public bool IsExist
            {
                get { return _isExist; }
            }

            public EmployeeNumberIsExistsCommand(string employeeNumber)
            {
                _employeeNumber = employeeNumber;
            }

            protected override void DataPortal_Execute()
            {
                using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.EmployeeNumberIsExists"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_EmployeeNumber", _employeeNumber));
                        // ExecuteScalar returns null when the procedure produces no rows, so any
                        // returned row counts as existing.
                        object result = cmd.ExecuteScalar();
                        _isExist = result != null;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Loads the person by id through DataPortal_Fetch(int) and returns true when Email is
        /// non-empty. A whitespace-only address still counts, because the test is IsNullOrEmpty.
        /// </summary>
        public static bool EmailIsExist(int personID)
        {
            var personInfo = DataPortal.Fetch<PersonInfo>(personID);
            if(personInfo != null)
            {
                if (!string.IsNullOrEmpty(personInfo.ReadProperty(EmailProperty)))
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Both parts must hold: a non-empty MobilePhone and a carrier id above 0. A phone with a
        /// DBNull carrier leaves the carrier at 0, so the result is false.
        /// </summary>
        public static bool MobilePhoneIsExist(int personID)
        {
            var personInfo = DataPortal.Fetch<PersonInfo>(personID);
            if (personInfo != null)
            {
                if (!string.IsNullOrEmpty(personInfo.ReadProperty(MobilePhoneProperty)) && personInfo.ReadProperty(MobilePhoneCarrierIDProperty) > 0)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Selects the loader used by the (reader, FetchType, bool) constructor; IncludeMotorPool
        /// maps to an includeMotorPool value of 1.
        /// </summary>
        public enum FetchType
        {
            Default = 0,
            RoleRequired = 1,
            IncludeMotorPool = 2,
            Lookup = 3
        }
    }
}
