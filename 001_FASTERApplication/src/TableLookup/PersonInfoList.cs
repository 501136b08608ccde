using System;
using System.DirectoryServices;
using System.Security.Principal;
using System.Data;
using System.Linq;
using System.Web;
using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// PersonInfoList (read only list) of <see cref="PersonInfo"/> objects.
    /// </summary>
    [Serializable]
    public class PersonInfoList : ReadOnlyListBase<PersonInfoList, PersonInfo>
    {
        #region Criteria

        /// <summary>
        /// Criteria used to retrieve data for <see cref="PersonInfoList"/>.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            #region Fields

            private string _technicianName = string.Empty;

            #endregion

            #region Properties

            /// <summary>
            /// Gets or sets the technician name criteria.
            /// </summary>
            public string TechnicianName
            {
                get
                {
                    return _technicianName;
                }
                set
                {
                    _technicianName = value;
                }
            }


            #endregion

            #region Constructors

            /// <summary>
            /// Creates empty criteria.
            /// </summary>
            public Criteria()
            { }

            /// <summary>
            /// Creates criteria for the given technician name.
            /// </summary>
            /// <param name="technicianName">Technician description determines the list of people returned.</param>
            public Criteria(string technicianName)
            {
                _technicianName = technicianName;
            }

            #endregion
        }

        /// <summary>
        /// Criteria for faster.PersonGet. The fetch always sends all four values as parameters,
        /// null included, so a null flag is passed through rather than turned into false.
        /// </summary>
        [Serializable]
        public class PersonCriteria
        {
            private string _personName = string.Empty;
            /// <summary>
            /// Gets or sets the person description.
            /// </summary>
            public string PersonName
            {
                get { return _personName; }
                set { _personName = value; }
            }

            private bool? _isActiveDirectoryPerson;
            /// <summary>
            /// Gets or sets the active directory person description.
            /// </summary>
            public bool? IsActiveDirectoryPerson
            {
                get { return _isActiveDirectoryPerson; }
                set { _isActiveDirectoryPerson = value; }
            }

            private bool? _fetchNonMappedPerson;
            /// <summary>
            /// Gets or sets the non motor pool person description.
            /// </summary>
            public bool? FetchNonMappedPerson
            {
                get { return _fetchNonMappedPerson; }
                set { _fetchNonMappedPerson = value; }
            }

            private string _email;
            /// <summary>
            /// gets or sets the active directory person email address.
            /// </summary>
            public string Email
            {
                get { return _email; }
                set { _email = value; }
            }

            private int? _personID;
            /// <summary>
            /// Gets or sets the person id, for lookups of one person's user.
            /// </summary>
            public int? PersonID
            {
                get { return _personID; }
                set { _personID = value; }
            }

            /// <summary>
            /// Creates criteria for a call to the <see cref="PersonInfoList.GetInfoList(PersonCriteria)"/> method.
            /// </summary>
            public PersonCriteria()
            {
            }
            /// <summary>
            /// Creates criteria for a call to the <see cref="PersonInfoList.GetInfoList(PersonCriteria)"/> method.
            /// </summary>
            /// <param name="personName">Person description determines the
            /// list of people returned.</param>
            /// <param name="isActiveDirectoryPerson">IsActiveDirectoryPerson description determines the named selected people will also return.</param>
            /// <param name="fetchNonMappedPerson">FetchNonMotorPoolPerson description determines the named selected people will also return.</param>
            /// <param name="email">Email description determines the list of people returned.</param>
            public PersonCriteria(string personName, bool? isActiveDirectoryPerson, bool? fetchNonMappedPerson, string email = null)
            {
                _personName = personName;
                _isActiveDirectoryPerson = isActiveDirectoryPerson;
                _fetchNonMappedPerson = fetchNonMappedPerson;
                _email = email;
            }
        }

        /// <summary>
        /// Criteria used to retrieve data for <see cref="PersonInfoList"/>.
        /// </summary>
        [Serializable]
        private class PersonInfoCriteria
        {
            #region Fields

            /// <summary>
            /// Empty string means "no filter". The fetch adds a parameter only when the value
            /// differs from string.Empty, so a null value is still sent.
            /// </summary>
            private string _personName = string.Empty;
            private string _employeeNumber = string.Empty;
            private string _city = string.Empty;
            private string _vendorEmployeeNumber = string.Empty;
            private string _title = string.Empty;
            private string _state = string.Empty;
            private bool _exactMatch = false;
            /// <summary>
            /// With NoValidations the fetch skips Validate, so EmployeeNumber and
            /// VendorEmployeeNumber go to the query at any length.
            /// </summary>
            private PersonApiValidations _personValidations = PersonApiValidations.NoValidations;
            
            #endregion

            #region Properties

            /// <summary>
            /// Gets or sets the person description.
            /// </summary>
            public string PersonName
            {
                get { return _personName; }
                set { _personName = value; }
            }

            /// <summary>
            /// Gets or sets the Employee Number.
            /// </summary>
            public string EmployeeNumber
            {
                get
                {
                    return _employeeNumber;
                }
                set
                {
                    _employeeNumber = value;
                }
            }

            /// <summary>
            /// Gets or sets the city.
            /// </summary>
            public string City
            {
                get
                {
                    return _city;
                }
                set
                {
                    _city = value;
                }
            }

            /// <summary>
            /// Gets or sets the Vendor Employee Number.
            /// </summary>
            public string VendorEmployeeNumber
            {
                get
                {
                    return _vendorEmployeeNumber;
                }
                set
                {
                    _vendorEmployeeNumber = value;
                }
            }

            /// <summary>
            /// Gets or sets the title.
            /// </summary>
            public string Title
            {
                get
                {
                    return _title;
                }
                set
                {
                    _title = value;
                }
            }

            /// <summary>
            /// Gets or sets the state.
            /// </summary>
            public string State
            {
                get
                {
                    return _state;
                }
                set
                {
                    _state = value;
                }
            }

            /// <summary>
            /// Gets or sets the exac matching criteria.
            /// </summary>
            public bool ExactMatch
            {
                get
                {
                    return _exactMatch;
                }
                set
                {
                    _exactMatch = value;
                }
            }

            /// <summary>
            /// Gets or sets the person validation property.
            /// </summary>
            public PersonApiValidations PersonValidations
            {
                get { return _personValidations; }
                set { _personValidations = value; }
            }
            #endregion

            #region Constructors

            /// <summary>
            /// Creates empty criteria.
            /// </summary>
            public PersonInfoCriteria()
            { }

            /// <summary>
            /// Creates criteria for a call to the <see cref="PersonInfoList.GetInfoList(string, string, string, string, string, string, bool, bool, PersonApiValidations)"/> method.
            /// </summary>
            /// <param name="personName">Person description determines the 
            /// list of people returned.</param>
            /// <param name="employeeNumber">Employee Number determines the 
            /// list of people returned.</param>
            /// <param name="city">City determines the 
            /// list of people returned.</param>
            /// <param name="vendorEmployeeNumber">Vendor Employee number determines the 
            /// list of people returned.</param>
            /// <param name="title">Title determines the 
            /// list of people returned.</param>
            /// <param name="state">State determines the 
            /// list of people returned.</param>
            /// <param name="exactMatch">Exact Matching Criteria.</param>
            /// <param name="personValidations">Filter criteria for employee and vendor employee numbers.</param>
            public PersonInfoCriteria(string personName, string employeeNumber, string city, string vendorEmployeeNumber, string title, string state, bool exactMatch, PersonApiValidations personValidations = PersonApiValidations.NoValidations)
            {
                _personName = personName;
                _employeeNumber = employeeNumber;
                _city = city;
                _vendorEmployeeNumber = vendorEmployeeNumber;
                _title = title;
                _state = state;
                _exactMatch = exactMatch;
                _personValidations = personValidations;
            }
            #endregion
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Private so lists are built only through the factory methods and the data portal.
        /// </summary>
        private PersonInfoList()
        {
            
        } 

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a Person list, based on the criteria.
        /// </summary>
        /// <param name="personCriteria">Criteria determining the people returned.</param>
        /// <returns>A list of <see cref="PersonInfo"/> objects.</returns>
        public static PersonInfoList GetInfoList(PersonCriteria personCriteria)
        {
            // CanGetObject always returns true, so this check never throws while that stays so;
            // the same holds for every factory method below.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonInfoList"));

            // DataPortal picks the DataPortal_Fetch overload by criteria type, so this call
            // reaches DataPortal_Fetch(PersonCriteria).
            return DataPortal.Fetch<PersonInfoList>(personCriteria);
        }

        /// <summary>
        /// Returns a Person list, based on the name for acknowledge requisition form.
        /// </summary>
        /// <returns>A list of <see cref="PersonInfo"/> objects.</returns>
        public static PersonInfoList GetInfoList(bool fetchDataFromCache = true)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonInfoList"));

            // By default the list is read through DataPortalCache under one fixed key, so every
            // caller shares the same list. Pass false to run faster.PersonGet through the
            // parameterless fetch instead.
            if (fetchDataFromCache)
            {
                return DataPortalCache.DataPortalFetch<PersonInfoList>(CacheKeyResources.PersonInfoList);
            }

            return DataPortal.Fetch<PersonInfoList>();
        }

        /// <summary>
        /// Returns a Person list, based on the criteria.
        /// </summary>
        public static PersonInfoList GetInfoList(string personName, string employeeNumber, string city, string vendorEmployeeNumber, string title, string state, bool exactMatch, bool includeMotorPool = false, PersonApiValidations personValidations = PersonApiValidations.NoValidations)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonInfoList"));

            // includeMotorPool becomes a short, 1 or 0, and is passed as the load type to every
            // PersonInfo. The pair is wrapped in DoubleCriteria so the portal routes to the
            // DoubleCriteria fetch.
            return DataPortal.Fetch<PersonInfoList>(new DoubleCriteria<PersonInfoCriteria, short>(new PersonInfoCriteria(personName, employeeNumber, city, vendorEmployeeNumber, title, state, exactMatch, personValidations), (short)(includeMotorPool ? 1 : 0)));
        }

        /// <summary>
        /// Returns a Person list, based on the name and the person kind.
        /// </summary>
        /// <returns>A list of <see cref="PersonInfo"/> objects.</returns>
        public static PersonInfoList GetInfoList(string personName, bool? fetchActiveDirectoryPerson, bool? fetchNonMappedPerson = null)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonInfoList"));

            // Email is left null in this overload but is still sent as @p_Email.
            return DataPortal.Fetch<PersonInfoList>(new PersonCriteria(personName, fetchActiveDirectoryPerson, fetchNonMappedPerson));
        }

        /// <summary>
        /// Returns a Person list, based on the name for acknowledge requisition form.
        /// </summary>
        /// <returns>A list of <see cref="PersonInfo"/> objects.</returns>
        public static PersonInfoList GetPersonRoleInfoList(bool isRoleInfoRequired)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonInfoList"));

            // A bool criterion routes to DataPortal_Fetch(bool). With false, the list comes from
            // faster.PersonGet with @p_IsNonMappedPerson set to true.
            return DataPortal.Fetch<PersonInfoList>(isRoleInfoRequired);
        }

        /// <summary>
        /// Retrieves a cached lookup list of people for the given asset.
        /// </summary>
        /// <param name="assetID">Asset ID; zero returns the lookup for all assets.</param>
        /// <returns>A list of <see cref="PersonInfo"/> objects.</returns>
        public static PersonInfoList GetPersonInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonInfoList"));

            // The cache key includes the asset ID, so each asset is cached on its own; asset 42
            // and asset 0 are separate entries. Zero sends no @p_AssetID.
            return DataPortalCache.DataPortalFetch<PersonInfoList, int>(string.Format(CacheKeyResources.PersonInfoList_AssetID, assetID), assetID);
        }

        /// <summary>
        /// Retrieves a list of FASTER people for PersonSetup.
        /// </summary>
        /// <param name="domainID">Domain ID</param>
        /// <returns>A list of <see cref="PersonInfo"/> objects.</returns>
        public static PersonInfoList GetDomainPersonInfoList(int domainID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonInfoList"));

            // The ID is wrapped rather than passed as a plain int, because a plain int would route
            // to the asset lookup fetch.
            return DataPortal.Fetch<PersonInfoList>(new DomainPersonCriteria(domainID));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="PersonInfoList"/> collection for acknowledge requisition form.
        /// </summary>
        private void DataPortal_Fetch(bool isRoleInfoRequired)
        {
            // Change events are suppressed and the list is unlocked only while rows are added.
            // Both are restored after the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            string procName = "faster.PersonGet";            
            bool isMotorPoolIntegrated = false;

            // The role query leaves isMotorPoolIntegrated false. The application setting is read
            // only for the plain person query.
            if (isRoleInfoRequired)
                procName = "faster.PersonGetRole";
            else
                isMotorPoolIntegrated = Convert.ToBoolean(Function.ApplicationSettings(ApplicationSetting.MotorPoolIntegrated));

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, procName))
                {
                    // Only faster.PersonGet receives @p_IsNonMappedPerson, always as true.
                    // faster.PersonGetRole gets no parameters.
                    if (!isRoleInfoRequired)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsNonMappedPerson", true));
                    }

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new PersonInfo(isMotorPoolIntegrated, dr, isRoleInfoRequired));
                        }
                    }
                }
            }
            // The list is locked again after the last row, in the reverse order of the unlock.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads faster.PersonGet with no parameters; every row uses load type 0.
        /// </summary>
        private void DataPortal_Fetch()
        {
            var isMotorPoolIntegrated = Convert.ToBoolean(Function.ApplicationSettings(ApplicationSetting.MotorPoolIntegrated));

            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PersonGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // The short cast selects the PersonInfo constructor that takes a load
                            // type. Zero is the same value the criteria fetch uses when
                            // includeMotorPool is false.
                            Add(new PersonInfo(isMotorPoolIntegrated, dr, 0));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="PersonInfoList"/> collection.
        /// </summary>
        private void DataPortal_Fetch(PersonCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            var isMotorPoolIntegrated = Convert.ToBoolean(Function.ApplicationSettings(ApplicationSetting.MotorPoolIntegrated));

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PersonGet"))
                {
                    // All four parameters are always added, so null criteria values reach the
                    // procedure as parameters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonName", criteria.PersonName));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsActiveDirectoryPerson", criteria.IsActiveDirectoryPerson));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsNonMappedPerson", criteria.FetchNonMappedPerson));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Email", criteria.Email));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new PersonInfo(isMotorPoolIntegrated, dr, 0));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="PersonInfoList"/> collection.
        /// </summary>
        private void DataPortal_Fetch(DoubleCriteria<PersonInfoCriteria, short> criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            var personCriteria = criteria.Value1;
            var loadType = criteria.Value2;

            // Validation runs before the connection is opened, so an over-long number throws
            // without querying.
            if (personCriteria.PersonValidations != PersonApiValidations.NoValidations)
                Validate(personCriteria);

            var isMotorPoolIntegrated = Convert.ToBoolean(Function.ApplicationSettings(ApplicationSetting.MotorPoolIntegrated));

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PersonGet"))
                {
                    // Each filter is added only when it is not string.Empty. A null value is not
                    // equal to string.Empty, so it is still sent.
                    if (personCriteria.PersonName != string.Empty)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PersonName", personCriteria.PersonName));
                    }
                    if (personCriteria.EmployeeNumber != string.Empty)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_EmployeeNumber", personCriteria.EmployeeNumber));
                    }
                    if (personCriteria.VendorEmployeeNumber != string.Empty)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorEmployeeNumber", personCriteria.VendorEmployeeNumber));
                    }
                    if (personCriteria.City != string.Empty)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_City", personCriteria.City));
                    }
                    if (personCriteria.State != string.Empty)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_State", personCriteria.State));
                    }
                    if (personCriteria.Title != string.Empty)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_EmployeeTitle", personCriteria.Title));
                    }
                    // @p_isExact is always sent, false included.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_isExact", personCriteria.ExactMatch));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // loadType is 1 when includeMotorPool was true and 0 otherwise.
                            Add(new PersonInfo(isMotorPoolIntegrated, dr, loadType));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Only the field chosen by PersonValidations is checked, against a 15-character limit. For
        /// example, a 16-character employee number throws DataPortalException, while the vendor
        /// number is not looked at.
        /// </summary>
        private void Validate(PersonInfoCriteria personInfoCriteria)
        {
            switch (personInfoCriteria.PersonValidations)
            {
                case PersonApiValidations.EmployeeNumber:
                    if (personInfoCriteria.EmployeeNumber.Length > 15)
                    {
                        throw new DataPortalException(string.Format(StringResources.MaxLengthValidationMessage, "Employee Number", 15), this);
                    }
                    break;
                case PersonApiValidations.VendorEmployeeNumber:
                    if (personInfoCriteria.VendorEmployeeNumber.Length > 15)
                    {
                        throw new DataPortalException(string.Format(StringResources.MaxLengthValidationMessage, "Vendor Employee Number", 15), this);
                    }
                    break;
            }
        }

        private void DataPortal_Fetch(int assetID)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PersonLookupGet"))
                {
                    // Zero omits @p_AssetID, which gives the lookup for all assets.
                    if (assetID != default(int))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    }

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new PersonInfo(dr, PersonInfo.FetchType.Lookup, false));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(DomainPersonCriteria domainPerson)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PersonGetAllByDomainID"))
                {
                    if (domainPerson.DomainID != default(int))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DomainID", domainPerson.DomainID));
                    }

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new PersonInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Kept as its own type so the data portal can tell the domain fetch apart from the int
        /// asset fetch.
        /// </summary>
        [Serializable]
        public class DomainPersonCriteria
        {
            private readonly int? _domainID;
            public int? DomainID { get { return _domainID; } }

            public DomainPersonCriteria(int? domainID)
            {
                _domainID = domainID;
            }
        }

        #endregion

        #region Other

        /// <summary>
        /// Returns the first value of a multi-valued directory property, or string.Empty when the
        /// entry lacks it.
        /// </summary>
        private string GetProperty(DirectoryEntry deUser, string propertyName)
        {
            if (deUser.Properties.Contains(propertyName))
            {
                return deUser.Properties[propertyName][0].ToString();
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion   

        /// <summary>
        /// Checks and shows if Person/User exits or multiple people exist or no person exists
        /// </summary>
        /// <param name="firstName">Given first name, to be checked</param>
        /// <param name="lastName">Last name, to be checked</param>
        /// <param name="personID">output parameter, returns suggested ID, corresponding matched person.</param>
        /// <param name="isFasterPerson">output parameter, returns identifier of matching person, whether FASTER or Active Directory person</param>
        /// <returns>status of matched person</returns>
        public static int SearchForMatchingPerson(string firstName, string lastName, out int personID, out bool isFasterPerson)
        {
            // The outputs stay 0 and false unless exactly one person matches on both names.
            isFasterPerson = false;
            personID = 0;
            // Loads the full non-role list from the database on every call, without the cache.
            var personsList = PersonInfoList.GetPersonRoleInfoList(false);
            // Ordinal, case-insensitive match on both names: "ann"/"SMITH" matches "Ann"/"Smith",
            // but names with extra spaces do not.
            var exactlyMatchedPersons = personsList.Where(person =>
                                                     String.Equals(firstName, person.FirstName, StringComparison.OrdinalIgnoreCase) &&
                                                     String.Equals(lastName, person.LastName, StringComparison.OrdinalIgnoreCase)
                                                     ).ToList();
            if (exactlyMatchedPersons != null && exactlyMatchedPersons.Count > 1)
            {
                // multiple persons are matching with the given criteria
                return Convert.ToInt32(PersonMatchType.ExactMultipleMatch);
            }
            else if (exactlyMatchedPersons != null && exactlyMatchedPersons.Count == 1)
            {
                // only one exact person is matching with the given criteria, return the suggestion and identifier whether its ad or faster person
                var matchedPerson = exactlyMatchedPersons[0];
                // isFasterPerson is the inverse of IsActiveDirectoryPerson on the single matched
                // row.
                isFasterPerson = !matchedPerson.IsActiveDirectoryPerson;
                personID = matchedPerson.PersonID;
                return Convert.ToInt32(PersonMatchType.ExactMatch);
            }
            else
            {
                // Reached with zero exact matches. A last-name-only hit returns PartialMatch and
                // leaves personID at 0.
                var partiallyMatchedPersons = personsList.Where(person => person.LastName.Equals(lastName, StringComparison.OrdinalIgnoreCase)).ToList();
                if (partiallyMatchedPersons.Count > 0)
                {
                    // only last name is matched
                    return Convert.ToInt32(PersonMatchType.PartialMatch);
                }
                else
                {
                    // no person found with the given criteria
                    return Convert.ToInt32(PersonMatchType.NoMatch);
                }
            }
        }
    }
}
