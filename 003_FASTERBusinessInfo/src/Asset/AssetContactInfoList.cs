/*
 * Loads read-only lists of asset contacts through the CSLA data portal, choosing one of four fetch
 * routines by the type of criteria object passed. Public static factory methods build a Criteria,
 * a DriverCriteria, an AssetContactCriteria or a bare int and hand it to DataPortal.Fetch, which
 * calls the private DataPortal_Fetch overload whose parameter type matches. Three routes run
 * stored procedures. The filter search route instead builds SQL text from parallel lists of field
 * IDs, operators, values and conditions, binds the values as indexed command parameters, and reads
 * a row count before the contact rows. Each fetch unlocks the list, adds one AssetContactInfo per
 * data row, then locks it again.
 */
namespace FASTER.BusinessInfo.Asset
{
    #region Using Directive
    using System;
    using System.Data;
    using System.Security;
    using System.Collections.Generic;
    using FASTER.Application.Common;
    using Csla;
    #endregion

    /// <summary>
    /// List of Asset Contact Info.
    /// </summary>
    [Serializable]
    public class AssetContactInfoList : ReadOnlyListBase<AssetContactInfoList, AssetContactInfo>
    {
        #region Private Class

        /// <summary>
        /// A list of Criteri that is used to get information.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            #region Private Members

            private readonly int _assetID;
            private readonly bool _distinct = false;
            private readonly bool _checkEndDate = false;

            /// <summary>
            /// gets AssetID
            /// </summary>
            public int AssetID
            {
                get
                {
                    return this._assetID;
                }
            }

            /// <summary>
            /// gets Distinct.
            /// </summary>
            public bool Distinct
            {
                get
                {
                    return this._distinct;
                }
            }

            /// <summary>
            /// gets CheckendDate.
            /// </summary>
            public bool CheckendDate
            {
                get
                {
                    return this._checkEndDate;
                }
            }
            #endregion

            #region Constructor

            /// <summary>
            /// Initializes a new instance of the class Criteria.
            /// </summary>
            public Criteria()
            {
            }

            /// <summary>
            /// Initializes a new instance of the class Criteria.
            /// </summary>
            /// <param name="assetID">Indicates asset id</param>
            /// <param name="distinct">Indicates about the value is distinct or not.</param>
            /// <param name="checkEndDate">Indicates end date is applicable or not.</param>
            public Criteria(int assetID, bool distinct, bool checkEndDate)
            {
                // The fields are readonly, so a criteria object cannot change after it is handed
                // to the data portal.
                this._assetID = assetID;
                this._distinct = distinct;
                this._checkEndDate = checkEndDate;
            }
            #endregion
        }

        /// <summary>
        /// A list of DriverCreateria that is used to get information
        /// </summary>
        [Serializable]
        private class DriverCriteria : CriteriaBase<DriverCriteria>
        {
            #region Private Members

            private readonly int _assetID;
            private string _driverRole = string.Empty;

            /// <summary>
            /// gets the AssetID.
            /// </summary>
            public int AssetID
            {
                get { return this._assetID; }
            }

            /// <summary>
            /// Gets the Driver Role.
            /// </summary>
            public string DriverRole
            {
                get { return this._driverRole; }
            }
            #endregion

            #region Constructor

            /// <summary>
            /// Initializes a new instance of the class DriverCriteria.
            /// </summary>
            public DriverCriteria()
            {
            }

            /// <summary>
            /// Initializes a new instance of the class DriverCriteria.
            /// </summary>
            /// <param name="assetID">Indicates asset id.</param>
            /// <param name="driverRole">Indicates driver roles.</param>
            public DriverCriteria(int assetID, string driverRole)
            {
                this._assetID = assetID;
                this._driverRole = driverRole;
            }
            #endregion
        }

        /// <summary>
        /// A list of Asset Contact criteria.
        /// </summary>
        [Serializable]
        private class AssetContactCriteria : CriteriaBase<AssetContactCriteria>
        {
            #region Properties

            /// <summary>
            /// Gets and sets the Contact Role Id.
            /// </summary>
            public int? ContactRoleID
            {
                // Kept in a CSLA managed property field. A null here is what routes the fetch to
                // the filter search instead of the role lookup.
                get { return this.ReadProperty<int?>(ContactRoleIDProperty); }
                set { this.LoadProperty(ContactRoleIDProperty, value); }
            }

            /// <summary>
            /// Gets and sets the Asset Id.
            /// </summary>
            public int AssetID
            {
                // Written into the WHERE clause of the search query as a formatted integer
                // literal, not as a parameter.
                get { return this.ReadProperty<int>(AssetIDProperty); }
                set { this.LoadProperty(AssetIDProperty, value); }
            }

            /// <summary>
            /// Gets and sets the Asset Contact Fields Filters ConditionList.
            /// </summary>
            public List<string> AssetContactFieldsFiltersConditionList
            {
                // Conditions that join consecutive filters. With n filters the loop reads entries
                // 0 to n-2, so this list is expected to hold one entry fewer than the field ID
                // list.
                get { return this.ReadProperty<List<string>>(AssetContactFieldsFiltersConditionListProperty); }
                set { this.LoadProperty(AssetContactFieldsFiltersConditionListProperty, value); }
            }

            /// <summary>
            /// Gets and sets the Asset Contact Fields Filters FieldIDList.
            /// </summary>
            public List<int> AssetContactFieldsFiltersFieldIDList
            {
                // Drives the filter loop. Its count decides how many filters are read, and each
                // entry is cast to Fields to pick the column and the parameter name.
                get { return this.ReadProperty<List<int>>(AssetContactFieldsFiltersFieldIDListProperty); }
                set { this.LoadProperty(AssetContactFieldsFiltersFieldIDListProperty, value); }
            }

            /// <summary>
            /// Gets and sets the Asset Contact Fields Filters OperatorList.
            /// </summary>
            public List<string> AssetContactFieldsFiltersOperatorList
            {
                // Operator for the filter at the same index. It reaches the query text only
                // through GetSafeOperator or through an exact match against "=" or "<>".
                get { return this.ReadProperty<List<string>>(AssetContactFieldsFiltersOperatorListProperty); }
                set { this.LoadProperty(AssetContactFieldsFiltersOperatorListProperty, value); }
            }

            /// <summary>
            /// Gets and sets the Asset Contact Fields Filters FieldValueList.
            /// </summary>
            public List<string> AssetContactFieldsFiltersFieldValueList
            {
                // Value for the filter at the same index. Non-blank values are bound as
                // parameters, except ContactStatus values, which are matched against fixed words
                // and never bound.
                get { return this.ReadProperty<List<string>>(AssetContactFieldsFiltersFieldValueListProperty); }
                set { this.LoadProperty(AssetContactFieldsFiltersFieldValueListProperty, value); }
            }
            #endregion

            #region Constructor

            /// <summary>
            /// Initializes a new instance of the class AssetContactCriteria.
            /// </summary>
            public AssetContactCriteria()
            {
            }

            /// <summary>
            /// Initializes a new instance of the class AssetContactCriteria.
            /// </summary>
            /// <param name="contactRoleID">Indicates Contact Role Id.</param>
            public AssetContactCriteria(int contactRoleID)
            {
                // Only this constructor sets ContactRoleID, so criteria built here take the role
                // route. The five-argument constructor leaves it null.
                this.ContactRoleID = contactRoleID;
            }

            /// <summary>
            /// Initializes a new instance of the class AssetContactCriteria.
            /// </summary>
            /// <param name="assetID">Indicates Asset Id.</param>
            /// <param name="assetContactFieldsFiltersConditionList">Indicates Asset Contact Fields Filters ConditionList.</param>
            /// <param name="assetContactFieldsFiltersFieldIDList">Indicates Asset Contact Fields Filters FieldIDList.</param>
            /// <param name="assetContactFieldsFiltersOperatorList">Indicates Asset Contact Fields Filters OperatorList.</param>
            /// <param name="assetContactFieldsFiltersFieldValueList">Indicates Asset Contact Fields Filters FieldValueList.</param>
            public AssetContactCriteria(int assetID, List<string> assetContactFieldsFiltersConditionList, List<int> assetContactFieldsFiltersFieldIDList, List<string> assetContactFieldsFiltersOperatorList, List<string> assetContactFieldsFiltersFieldValueList)
            {
                // All four lists are read later by the same index, so entry i of each describes
                // one filter. The value and operator lists must be at least as long as the field
                // ID list.
                this.AssetID = assetID;
                this.AssetContactFieldsFiltersConditionList = assetContactFieldsFiltersConditionList;
                this.AssetContactFieldsFiltersFieldIDList = assetContactFieldsFiltersFieldIDList;
                this.AssetContactFieldsFiltersOperatorList = assetContactFieldsFiltersOperatorList;
                this.AssetContactFieldsFiltersFieldValueList = assetContactFieldsFiltersFieldValueList;
            }
            #endregion

            #region PropertyInfo

            /// <summary>
            /// Contact Role Id property
            /// </summary>
            public static readonly PropertyInfo<int?> ContactRoleIDProperty = RegisterProperty<int?>(c => c.ContactRoleID);

            /// <summary>
            /// Asset Id property
            /// </summary>
            public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);

            /// <summary>
            /// Asset Contact Fields Filters ConditionList property
            /// </summary>
            public static readonly PropertyInfo<List<string>> AssetContactFieldsFiltersConditionListProperty = RegisterProperty<List<string>>(c => c.AssetContactFieldsFiltersConditionList);

            /// <summary>
            /// Asset Contact Fields Filters FieldIDList property
            /// </summary>
            public static readonly PropertyInfo<List<int>> AssetContactFieldsFiltersFieldIDListProperty = RegisterProperty<List<int>>(c => c.AssetContactFieldsFiltersFieldIDList);

            /// <summary>
            /// Asset Contact Fields Filters OperatorList property
            /// </summary>
            public static readonly PropertyInfo<List<string>> AssetContactFieldsFiltersOperatorListProperty = RegisterProperty<List<string>>(c => c.AssetContactFieldsFiltersOperatorList);

            /// <summary>
            /// Asset Contact Fields Filters FieldValueList property
            /// </summary>
            public static readonly PropertyInfo<List<string>> AssetContactFieldsFiltersFieldValueListProperty = RegisterProperty<List<string>>(c => c.AssetContactFieldsFiltersFieldValueList);
            #endregion
        }
        #endregion

        /// <summary>
        /// Comparison operators that may be placed in the search query.
        /// </summary>
        private static readonly string[] AllowedOperators = new string[] { "=", "<>", "!=", "<", ">", "<=", ">=", "LIKE", "NOT LIKE" };

        #region Properties 

        /// <summary>
        /// Gets and sets the ExceedMaxRecords.
        /// </summary>
        public bool ExceedMaxRecords { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the class AssetContactInfoList.
        /// </summary>
        private AssetContactInfoList()
        {
        }
        #endregion

        /// <summary>
        /// Indicates whether the AssetContactInfoList can be retrieved.
        /// </summary>
        /// <returns>true if it can be retrieved, otherwise false.</returns>
        public static bool CanGetObject()
        {
            // Returns true unconditionally. It is the one check that the guarded factory methods
            // consult before fetching.
            return true;
        }

        /// <summary>
        /// Gets the AssetContactInfoList by assetID.
        /// </summary>
        /// <param name="assetID">Indicates the Asset ID.</param>
        /// <returns>AssetContactInfoList value.</returns>
        public static AssetContactInfoList GetInfoList(int assetID)
        {
            // Defaults both flags to false and goes through the guarded overload.
            return GetInfoList(assetID, false, false);
        }

        /// <summary>
        /// Gets the AssetContactInfoList by assetID,Distinct,CheckEndDate.
        /// </summary>
        /// <param name="assetID">Indicates the Asset ID.</param>
        /// <param name="distinct">Indicates about the value is distinct or not.</param>
        /// <param name="checkEndDate">Indicates EndDate is applicable or not.</param>
        /// <returns>AssetContactInfoList value.</returns>
        public static AssetContactInfoList GetInfoList(int assetID, bool distinct, bool checkEndDate)
        {
            // A false result throws before any database call, with the class name filled into the
            // resource message.
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetContactInfoList"));
            }

            // The data portal picks the DataPortal_Fetch overload whose parameter type matches the
            // argument, here the Criteria one.
            return DataPortal.Fetch<AssetContactInfoList>(new Criteria(assetID, distinct, checkEndDate));
        }

        /// <summary>
        /// Gets the AssetContactInfoList by driver role.
        /// </summary>
        /// <param name="assetID">Indicates the Asset ID.</param>
        /// <param name="driverRole">Indicates driver role.</param>
        /// <returns>AssetContactInfoList value.</returns>
        public static AssetContactInfoList GetInfoList(int assetID, string driverRole)
        {
            //For asset contact information need not to check child object view rights
            return DataPortal.Fetch<AssetContactInfoList>(new DriverCriteria(assetID, driverRole));
        }

        /// <summary>
        /// Gets the active AssetContactInfoList values.
        /// </summary>
        /// <param name="assetID">Indicates the Asset ID.</param>
        /// <returns>AssetContactInfoList value.</returns>
        public static AssetContactInfoList GetActiveContactInfoList(int assetID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetContactInfoList"));
            }

            // A bare int selects the DataPortal_Fetch(int) overload. That overload calls the
            // active-contact procedure rather than the one the Criteria route uses.
            return DataPortal.Fetch<AssetContactInfoList>(assetID);
        }

        /// <summary>
        /// Gets the Asset Contact Info List
        /// </summary>
        /// <param name="contactRoleID">Indicates the contact role Id.</param>
        /// <returns>asset contact detail value.</returns>
        public static AssetContactInfoList GetAssetContactsInfoList(int contactRoleID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetContactInfoList"));
            }

            // The single-int constructor sets ContactRoleID, so
            // DataPortal_Fetch(AssetContactCriteria) takes the role route.
            return DataPortal.Fetch<AssetContactInfoList>(new AssetContactCriteria(contactRoleID));
        }

        /// <summary>
        /// Gets the Asset Contact Detail Info List
        /// </summary>
        /// <param name="assetID">Indicates the asset ID.</param>
        /// <param name="assetContactFieldsFiltersConditionList">Indicates the asset contact fields filters ConditionList.</param>
        /// <param name="assetContactFieldsFiltersFieldIDList">Indicates the asset contact fields filters FieldIDList.</param>
        /// <param name="assetContactFieldsFiltersOperatorList">Indicates the asset contact fields filters OperatorList.</param>
        /// <param name="assetContactFieldsFiltersFieldValueList">Indicates the asset contact fields filters FieldValueList.</param>
        /// <returns>asset contact detail value.</returns>
        public static AssetContactInfoList GetAssetContactDetailInfoList(int assetID, List<string> assetContactFieldsFiltersConditionList, List<int> assetContactFieldsFiltersFieldIDList, List<string> assetContactFieldsFiltersOperatorList, List<string> assetContactFieldsFiltersFieldValueList)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetContactInfoList"));
            }

            // This constructor leaves ContactRoleID null, so
            // DataPortal_Fetch(AssetContactCriteria) takes the filter search route.
            return DataPortal.Fetch<AssetContactInfoList>(new AssetContactCriteria(assetID, assetContactFieldsFiltersConditionList, assetContactFieldsFiltersFieldIDList, assetContactFieldsFiltersOperatorList, assetContactFieldsFiltersFieldValueList));
        }

        /// <summary>
        /// Called by CSLA.NET when returning a read-only list of AssetContactInfoList objects.
        /// </summary>
        /// <param name="criteria">Indicates the criteria.</param>
        private void DataPortal_Fetch(DriverCriteria criteria)
        {
            // List change events are muted and the read-only lock is lifted while rows are added.
            // The list refuses Add while IsReadOnly is true.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactGetAllByAssetID"))
                {
                    // Same procedure as the Criteria route, but called with a driver role instead
                    // of the distinct and end-date flags.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DriverRole", criteria.DriverRole));

                    // Each row read becomes one AssetContactInfo, built from the reader with false
                    // as its second argument.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new AssetContactInfo(dr, false));
                        }
                    }
                }
            }

            // Relocks the list and restores events only after every row is in, so listeners see
            // one finished list rather than each Add.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Called by CSLA.NET when returning a read-only list of AssetContactInfoList objects.
        /// </summary>
        /// <param name="criteria">Indicates the criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactGetAllByAssetID"))
                {
                    // The asset ID and both flags are passed from the criteria without change.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Distinct", criteria.Distinct));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CheckEndDate", criteria.CheckendDate));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new AssetContactInfo(dr, false));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Called by CSLA.NET when returning a read-only list of AssetContactInfoList objects.
        /// </summary>
        /// <param name="criteria">Indicates the criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Takes only the asset ID, which arrives directly as the criteria value.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetActiveContactGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new AssetContactInfo(dr, false));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Called by CSLA.NET when returning a read-only list of AssetContactInfoList objects.
        /// </summary>
        /// <param name="assetContactCriteria">Indicates the criteria.</param>
        private void DataPortal_Fetch(AssetContactCriteria assetContactCriteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            // The role constructor is the only one that sets ContactRoleID, so null means the
            // criteria came from the filter constructor.
            if (assetContactCriteria.ContactRoleID != null)
            {
                this.GetAssetContactDetailsByAssetRole(assetContactCriteria);
            }
            else
            {
                this.GetAssetContactDetailsBySearchFilters(assetContactCriteria);
            }

            // Relocks for both routes, since neither helper touches the lock or the event flag.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Gets the Asset Contact Info List
        /// </summary>
        /// <param name="assetContactCriteria">Indicates the criteria.</param>
        private void GetAssetContactDetailsByAssetRole(AssetContactCriteria assetContactCriteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactsGet"))
                {
                    // A role ID of zero or less is not sent at all, so the procedure runs with no
                    // parameters. A positive ID, say 4, is sent as @p_AssetRoleID.
                    if (assetContactCriteria.ContactRoleID > 0)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetRoleID", assetContactCriteria.ContactRoleID));
                    }

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Only this route passes true as the second AssetContactInfo
                            // constructor argument; the other fetches pass false.
                            this.Add(new AssetContactInfo(dr, true));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the Asset Contact Info List
        /// </summary>
        /// <param name="assetContactCriteria">Indicates the criteria.</param>
        private void GetAssetContactDetailsBySearchFilters(AssetContactCriteria assetContactCriteria)
        {
            // Upper bound on rows returned, read for the Contacts key. It is written into TOP()
            // and compared with the total count.
            int numberOfRecordsToDisplay = Function.GetSearchMaxCount(SearchMaxLimitKeys.Contacts.ToString());

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The query text already holds the filters and the row limit. The values are
                // attached afterwards by SetParameters, under names that must match the ones
                // GetParameters wrote.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.Text, GetSearchQuery(assetContactCriteria, numberOfRecordsToDisplay)))
                {
                    // Only the field IDs and values are needed here, since the operators and
                    // conditions are already in the text.
                    this.SetParameters(ctx, cmd, assetContactCriteria.AssetContactFieldsFiltersFieldIDList, assetContactCriteria.AssetContactFieldsFiltersFieldValueList);

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // The first result set has one row: the number of rows put in the temp
                        // table before the TOP limit is applied.
                        if (dr.Read())
                        {
                            // With a limit of 100 and a count of 150 this becomes true; at exactly
                            // 100 it stays false. If no count row comes back, the flag keeps its
                            // default false and no contacts are added.
                            this.ExceedMaxRecords = dr.GetInt32("NumberOfRecord") > numberOfRecordsToDisplay;

                            // Moves to the second result set, which holds the contact rows capped
                            // by TOP.
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    this.Add(new AssetContactInfo(dr, false));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the Search Query.
        /// </summary>
        /// <param name="assetContactCriteria">Indicates the criteria.</param>
        /// <param name="numberOfRecordsToDisplay">Indicates number of records to be displayed.</param>
        /// <returns>Returns search query.</returns>
        private string GetSearchQuery(AssetContactCriteria assetContactCriteria, int numberOfRecordsToDisplay)
        {
            // The batch copies every matching contact into a temp table, reports how many rows
            // were copied, returns at most the limit of distinct rows, then drops the table. STUFF
            // over FOR XML PATH joins a contact's role descriptions, sorted ascending and
            // separated by ', ', and removes the first character, the leading comma. The LEFT JOIN
            // on ContactRole lets role filters refer to that table. A contact with three roles
            // yields three identical rows, because no selected column comes from that join.
            System.Text.StringBuilder query = new System.Text.StringBuilder(" SELECT Asset.Contact.ContactID, Asset.Contact.AssetID, " +
            @"Asset.Contact.PersonID, faster.Person.FirstName, faster.Person.LastName, faster.Person.MiddleInitial, STUFF((SELECT ', ' + faster.TLAssetRole.AssetRoleDesc " +
            @"FROM faster.TLAssetRole LEFT OUTER JOIN Asset.ContactRole ON Asset.ContactRole.AssetRoleID = faster.TLAssetRole.AssetRoleID WHERE Asset.ContactRole.ContactID = " +
            @"[Asset].[Contact].[ContactID] ORDER BY faster.TLAssetRole.AssetRoleDesc ASC FOR XML PATH('')),1,1,'') AS AssetRoleDesc, Asset.Contact.ContactStartDate, " +
            @"Asset.Contact.ContactEndDate, Asset.Contact.CanEmailService, Asset.Contact.CanEmailAlerts, Asset.Contact.CanEmailPM, Asset.Contact.CanEmailAppointment, " +
            @"Asset.Contact.CanTextService, Asset.Contact.CanTextAlerts, Asset.Contact.CanTextPM, Asset.Contact.CanTextAppointment, faster.Person.TimeZoneID, " +
            @"faster.Person.PrimaryPhone, faster.Person.AlternatePhone, faster.Person.MobilePhone, faster.Person.MobilePhoneCarrierID, faster.Person.Email, faster.Person.Fax, " +
            @"faster.Person.EmployeeNumber INTO #TempAssetContactDetails FROM Asset.Contact INNER JOIN faster.Person ON Asset.Contact.PersonID = faster.Person.PersonID LEFT OUTER JOIN " +
            @"Asset.ContactRole ON [Asset].[Contact].[ContactID] = [Asset].[ContactRole].[ContactID] ");

            // The WHERE clause has to follow the FROM and joins of the SELECT INTO, so it is
            // appended before the next statement.
            query.Append(this.GetParameters(assetContactCriteria));

            // @@ROWCOUNT is read right after the SELECT INTO, so it counts the rows inserted,
            // duplicates from several roles included. DISTINCT TOP({0}) collapses those
            // duplicates, so the count can exceed the number of contacts returned. The limit is
            // formatted into the text as an integer.
            query.Append(string.Format(" SELECT @@ROWCOUNT AS NumberOfRecord SELECT DISTINCT TOP({0}) * FROM #TempAssetContactDetails DROP TABLE #TempAssetContactDetails; ", numberOfRecordsToDisplay));

            return query.ToString();
        }

        /// <summary>
        /// Gets a comparison operator that is safe to place in the query.
        /// </summary>
        /// <param name="filterOperator">Indicates the requested operator.</param>
        /// <returns>Returns the allowed operator, otherwise "=".</returns>
        private static string GetSafeOperator(string filterOperator)
        {
            if (filterOperator != null)
            {
                // The operator is trimmed and upper-cased before it is matched against
                // AllowedOperators. For example, " like " becomes "LIKE". Anything not on the
                // list, including null, is written as "=". This method runs when a value is given,
                // and for a flag filter whose value is blank.
                string normalized = filterOperator.Trim().ToUpperInvariant();
                // The match is exact after normalising, and only the ends are trimmed. "not  like"
                // with two inner spaces does not match and becomes "=".
                if (Array.IndexOf(AllowedOperators, normalized) >= 0)
                {
                    return normalized;
                }
            }

            // Fallback for null and unlisted operators; for example "BETWEEN" is written as "=".
            return "=";
        }

        /// <summary>
        /// Gets a logical condition that is safe to place in the query.
        /// </summary>
        /// <param name="condition">Indicates the requested condition.</param>
        /// <returns>Returns " OR " when requested, otherwise " AND ".</returns>
        private static string GetSafeCondition(string condition)
        {
            // Only "OR", in any case and with surrounding spaces, gives OR, so " or " gives " OR
            // ". Null, empty or "XOR" give " AND ".
            if (condition != null && condition.Trim().Equals("OR", StringComparison.OrdinalIgnoreCase))
            {
                // The spaces on both sides keep the keyword apart from the closing parenthesis
                // before it and the opening one after it.
                return " OR ";
            }

            return " AND ";
        }

        /// <summary>
        /// Gets the clause that completes a flag filter whose value is blank.
        /// </summary>
        /// <param name="filterOperator">Indicates the requested operator.</param>
        /// <returns>Returns a null check that closes the open parenthesis.</returns>
        private static string GetBlankFlagClause(string filterOperator)
        {
            // The operator passes through the same allow-list first. "!=" gives " IS NOT NULL)",
            // while "LIKE" and null give " IS NULL)". The parenthesis closes the one opened before
            // the column name.
            string safeOperator = GetSafeOperator(filterOperator);
            return (safeOperator == "<>" || safeOperator == "!=") ? " IS NOT NULL)" : " IS NULL)";
        }

        /// <summary>
        /// Get the Parameter applicable for query.
        /// </summary>
        /// <param name="assetContactCriteria">Indicates the criteria.</param>
        /// <returns>Returns parameter to add to the query.</returns>
        private string GetParameters(AssetContactCriteria assetContactCriteria)
        {
            System.Text.StringBuilder query = new System.Text.StringBuilder();
            // Starts the WHERE clause with the asset ID formatted in as an integer literal. For
            // asset 7 this is " WHERE [Asset].[Contact].[AssetID] = 7 ".
            System.Text.StringBuilder parameters = new System.Text.StringBuilder(string.Format(" WHERE [Asset].[Contact].[AssetID] = {0} ", assetContactCriteria.AssetID));

            // The filter group is added only when the value list has entries. It is wrapped in one
            // pair of parentheses, opened here and closed after the loop, and the loop itself runs
            // over the field ID list.
            if (assetContactCriteria.AssetContactFieldsFiltersFieldValueList.Count > 0)
            {
                parameters.Append(" AND ( ");
                // Each index builds one parenthesised clause. Parameter names carry the index, so
                // filter 2 on PersonID uses @p_PersonID2, and SetParameters must bind under that
                // same name.
                for (int index = 0; index < assetContactCriteria.AssetContactFieldsFiltersFieldIDList.Count; index++)
                {
                    // An ID that matches no case falls to default and adds no clause for that
                    // index.
                    switch ((Fields)assetContactCriteria.AssetContactFieldsFiltersFieldIDList[index])
                    {
                        case Fields.ContactPersonId:
                            // A value of 5 with operator "=" at index 0 gives "
                            // ([Asset].[Contact].[PersonID] = @p_PersonID0 )".
                            parameters.Append(" ([Asset].[Contact].[PersonID] ");
                            // IsNullOrWhiteSpace here matches the IsNullOrEmpty-plus-Trim test in
                            // SetParameters, so a parameter is bound exactly when the text names
                            // one.
                            if (!string.IsNullOrWhiteSpace(assetContactCriteria.AssetContactFieldsFiltersFieldValueList[index]))
                            {
                                parameters.Append(GetSafeOperator(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                                parameters.Append(string.Format(" @p_PersonID{0} )", index));
                            }
                            else if (assetContactCriteria.AssetContactFieldsFiltersOperatorList[index].Equals("="))
                            {
                                // With a blank value, an "=" operator matches empty or null. The
                                // operator is compared exactly, without trimming or a change of
                                // case.
                                parameters.Append(" = '' OR [Asset].[Contact].[PersonID] IS NULL)");
                            }
                            else if (assetContactCriteria.AssetContactFieldsFiltersOperatorList[index].Equals("<>"))
                            {
                                // With a blank value, a "<>" operator matches non-empty or not
                                // null.
                                parameters.Append(" != '' OR [Asset].[Contact].[PersonID] IS NOT NULL)");
                            }

                            break;

                        case Fields.ContactRoleID:
                            // Opens two parentheses. The value branch closes both at once, while
                            // the blank branch closes the inner one after the null check and the
                            // outer one after the PersonID test.
                            parameters.Append(" (([Asset].[ContactRole].[AssetRoleID] ");
                            if (!string.IsNullOrWhiteSpace(assetContactCriteria.AssetContactFieldsFiltersFieldValueList[index]))
                            {
                                parameters.Append(GetSafeOperator(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                                parameters.Append(string.Format(" @p_ContactRoleID{0}) )", index));
                            }
                            else
                            {
                                if (assetContactCriteria.AssetContactFieldsFiltersOperatorList[index].Equals("="))
                                {
                                    parameters.Append(" = '' OR [Asset].[ContactRole].[AssetRoleID] IS NULL)");
                                }
                                else if (assetContactCriteria.AssetContactFieldsFiltersOperatorList[index].Equals("<>"))
                                {
                                    parameters.Append(" != '' OR [Asset].[ContactRole].[AssetRoleID] IS NOT NULL)");
                                }

                                // Blank role filters are limited to rows that have a person. For
                                // "=" the clause reads " (([Asset].[ContactRole].[AssetRoleID]  =
                                // '' OR [Asset].[ContactRole].[AssetRoleID] IS NULL) AND
                                // [Asset].[Contact].[PersonID] IS NOT NULL)".
                                parameters.Append(" AND [Asset].[Contact].[PersonID] IS NOT NULL)");
                            }

                            break;

                        case Fields.ContactStartDate:
                            // The double CONVERT through style 101 (mm/dd/yyyy) drops the time
                            // part. A start date at 15:30 therefore compares as midnight of that
                            // day against the bound date.
                            parameters.Append(" ((CONVERT(DATETIME, CONVERT(VARCHAR(10),[Asset].[Contact].[ContactStartDate],101))) ");
                            if (!string.IsNullOrWhiteSpace(assetContactCriteria.AssetContactFieldsFiltersFieldValueList[index]))
                            {
                                parameters.Append(GetSafeOperator(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                                parameters.Append(string.Format(" @p_ContactStartDate{0} )", index));
                            }
                            else if (assetContactCriteria.AssetContactFieldsFiltersOperatorList[index].Equals("="))
                            {
                                parameters.Append(" = '' OR [Asset].[Contact].[ContactStartDate] IS NULL)");
                            }
                            else if (assetContactCriteria.AssetContactFieldsFiltersOperatorList[index].Equals("<>"))
                            {
                                parameters.Append(" != '' OR [Asset].[Contact].[ContactStartDate] IS NOT NULL)");
                            }

                            break;

                        case Fields.ContactEndDate:
                            // Same date-only comparison as the start date, applied to the end
                            // date.
                            parameters.Append(" ((CONVERT(DATETIME, CONVERT(VARCHAR(10),[Asset].[Contact].[ContactEndDate],101))) ");
                            if (!string.IsNullOrWhiteSpace(assetContactCriteria.AssetContactFieldsFiltersFieldValueList[index]))
                            {
                                parameters.Append(GetSafeOperator(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                                parameters.Append(string.Format(" @p_ContactEndDate{0} )", index));
                            }
                            else if (assetContactCriteria.AssetContactFieldsFiltersOperatorList[index].Equals("="))
                            {
                                parameters.Append(" = '' OR [Asset].[Contact].[ContactEndDate] IS NULL)");
                            }
                            else if (assetContactCriteria.AssetContactFieldsFiltersOperatorList[index].Equals("<>"))
                            {
                                parameters.Append(" != '' OR [Asset].[Contact].[ContactEndDate] IS NOT NULL)");
                            }

                            break;

                        case Fields.CanEmailService:
                            // Flag filters bind the value as a boolean. A blank value becomes a
                            // null check through GetBlankFlagClause; for example "<>" gives "
                            // ([Asset].[Contact].[CanEmailService]  IS NOT NULL)".
                            parameters.Append(" ([Asset].[Contact].[CanEmailService] ");
                            if (!string.IsNullOrWhiteSpace(assetContactCriteria.AssetContactFieldsFiltersFieldValueList[index]))
                            {
                                parameters.Append(GetSafeOperator(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                                parameters.Append(string.Format(" @p_CanEmailService{0} )", index));
                            }
                            else
                            {
                                parameters.Append(GetBlankFlagClause(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                            }

                            break;

                        case Fields.CanEmailAlerts:
                            // Same pattern as CanEmailService, applied to the CanEmailAlerts
                            // column.
                            parameters.Append(" ([Asset].[Contact].[CanEmailAlerts] ");
                            if (!string.IsNullOrWhiteSpace(assetContactCriteria.AssetContactFieldsFiltersFieldValueList[index]))
                            {
                                parameters.Append(GetSafeOperator(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                                parameters.Append(string.Format(" @p_CanEmailAlerts{0} )", index));
                            }
                            else
                            {
                                parameters.Append(GetBlankFlagClause(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                            }

                            break;

                        case Fields.CanEmailPM:
                            // Same flag pattern, applied to the CanEmailPM column.
                            parameters.Append(" ([Asset].[Contact].[CanEmailPM] ");
                            if (!string.IsNullOrWhiteSpace(assetContactCriteria.AssetContactFieldsFiltersFieldValueList[index]))
                            {
                                parameters.Append(GetSafeOperator(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                                parameters.Append(string.Format(" @p_CanEmailPM{0} )", index));
                            }
                            else
                            {
                                parameters.Append(GetBlankFlagClause(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                            }

                            break;

                        case Fields.CanEmailAppointment:
                            // Same flag pattern, applied to the CanEmailAppointment column.
                            parameters.Append(" ([Asset].[Contact].[CanEmailAppointment] ");
                            if (!string.IsNullOrWhiteSpace(assetContactCriteria.AssetContactFieldsFiltersFieldValueList[index]))
                            {
                                parameters.Append(GetSafeOperator(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                                parameters.Append(string.Format(" @p_CanEmailAppointment{0} )", index));
                            }
                            else
                            {
                                parameters.Append(GetBlankFlagClause(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                            }

                            break;

                        case Fields.CanTextService:
                            // Same flag pattern, applied to the CanTextService column.
                            parameters.Append(" ([Asset].[Contact].[CanTextService] ");
                            if (!string.IsNullOrWhiteSpace(assetContactCriteria.AssetContactFieldsFiltersFieldValueList[index]))
                            {
                                parameters.Append(GetSafeOperator(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                                parameters.Append(string.Format(" @p_CanTextService{0} )", index));
                            }
                            else
                            {
                                parameters.Append(GetBlankFlagClause(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                            }

                            break;

                        case Fields.CanTextAlerts:
                            // Same flag pattern, applied to the CanTextAlerts column.
                            parameters.Append(" ([Asset].[Contact].[CanTextAlerts] ");
                            if (!string.IsNullOrWhiteSpace(assetContactCriteria.AssetContactFieldsFiltersFieldValueList[index]))
                            {
                                parameters.Append(GetSafeOperator(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                                parameters.Append(string.Format(" @p_CanTextAlerts{0} )", index));
                            }
                            else
                            {
                                parameters.Append(GetBlankFlagClause(assetContactCriteria.AssetContactFieldsFiltersOperatorList[index]));
                            }

                            break;

                        case Fields.ContactStatus:
                            // A blank status adds no clause for this index. The joining condition
                            // is still applied after the switch.
                            if (!string.IsNullOrWhiteSpace(assetContactCriteria.AssetContactFieldsFiltersFieldValueList[index]))
                            {
                                // Status words are compared exactly and case-sensitively. "All"
                                // only requires the contact row to exist.
                                if (assetContactCriteria.AssetContactFieldsFiltersFieldValueList[index].ToString().Equals("All"))
                                {
                                    parameters.Append(" ([Asset].[Contact].[ContactID] IS NOT NULL )");
                                }
                                else
                                {
                                    parameters.Append(" (( [Asset].[Contact].[ContactID] IS NOT NULL ) AND ");

                                    // Current with "=" and Past with "<>" both mean an end date
                                    // that is null or falls today or later. Any other pairing,
                                    // such as Past with "=" or Current with "<>", means an end
                                    // date before today.
                                    if ((assetContactCriteria.AssetContactFieldsFiltersOperatorList[index].Equals("=") && assetContactCriteria.AssetContactFieldsFiltersFieldValueList[index].ToString().Equals("Current")) ||
                                        (assetContactCriteria.AssetContactFieldsFiltersOperatorList[index].Equals("<>") && assetContactCriteria.AssetContactFieldsFiltersFieldValueList[index].ToString().Equals("Past")))
                                    {
                                        // Today is taken from GETUTCDATE and cut to its date the
                                        // same way as the stored end date, so a contact ending
                                        // today still counts as current.
                                        parameters.Append(" ( [Asset].[Contact].[ContactEndDate] IS NULL OR (CONVERT(DATETIME, CONVERT(VARCHAR(10),[Asset].[Contact].[ContactEndDate],101))) " +
                                            ">= (CONVERT(DATETIME, CONVERT(VARCHAR(10),GETUTCDATE(),101))))) ");
                                    }
                                    else
                                    {
                                        // Requires a non-null end date strictly before today's UTC
                                        // date.
                                        parameters.Append("( [Asset].[Contact].[ContactEndDate] IS NOT NULL AND (CONVERT(DATETIME, CONVERT(VARCHAR(10),[Asset].[Contact].[ContactEndDate],101))) " +
                                            "< (CONVERT(DATETIME, CONVERT(VARCHAR(10),GETUTCDATE(),101))))) ");
                                    }
                                }
                            }

                            break;
                        default:
                            break;
                    }

                    // Joins this clause to the next one. With two filters and a condition list of
                    // one entry, index 0 appends the first condition and index 1 appends nothing,
                    // because it equals the list count. A single filter never gets a condition.
                    if (assetContactCriteria.AssetContactFieldsFiltersFieldIDList.Count > 1 && index != assetContactCriteria.AssetContactFieldsFiltersConditionList.Count)
                    {
                        parameters.Append(GetSafeCondition(assetContactCriteria.AssetContactFieldsFiltersConditionList[index]));
                    }
                }

                // Closes the group opened before the loop.
                parameters.Append(" ) ");
            }

            query.Append(parameters);

            return query.ToString();
        }

        /// <summary>
        /// Set the Parameters.
        /// </summary>
        /// <param name="ctx">Indicates the connection instance.</param>
        /// <param name="cmd">Indicates the command instance.</param>
        /// <param name="fieldIDList">Indicates the FieldIDList.</param>
        /// <param name="fieldValueList">Indicates the FieldValueList.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd, List<int> fieldIDList, List<string> fieldValueList)
        {
            // Walks the field IDs by index and reads the value list at the same index, so each
            // parameter name ends with the filter's position.
            for (int index = 0; index < fieldIDList.Count; index++)
            {
                // Null and empty values are skipped here. Whitespace-only values are skipped by
                // the Trim check in each case, matching the blank branches of GetParameters.
                if (!string.IsNullOrEmpty(fieldValueList[index]))
                {
                    // ContactStatus and unknown IDs have no case here, because their clauses use
                    // fixed text or are absent, so nothing is bound for them.
                    switch ((Fields)fieldIDList[index])
                    {
                        case Fields.ContactPersonId:
                            if (fieldValueList[index].Trim() != string.Empty)
                            {
                                // Convert.ToInt32 throws FormatException on non-numeric text such
                                // as "abc", before the query runs.
                                cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PersonID{0}", index), Convert.ToInt32(fieldValueList[index])));
                            }

                            break;

                        case Fields.ContactRoleID:
                            if (fieldValueList[index].Trim() != string.Empty)
                            {
                                // Same integer conversion, bound under the role parameter name
                                // used in the role clause.
                                cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_ContactRoleID{0}", index), Convert.ToInt32(fieldValueList[index])));
                            }

                            break;

                        case Fields.ContactStartDate:
                            if (fieldValueList[index].Trim() != string.Empty)
                            {
                                // Convert.ToDateTime parses with the current culture and throws
                                // FormatException on text it cannot read.
                                cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_ContactStartDate{0}", index), Convert.ToDateTime(fieldValueList[index])));
                            }

                            break;

                        case Fields.ContactEndDate:
                            if (fieldValueList[index].Trim() != string.Empty)
                            {
                                // Same date parsing, bound for the end-date clause.
                                cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_ContactEndDate{0}", index), Convert.ToDateTime(fieldValueList[index])));
                            }

                            break;

                        case Fields.CanEmailService:
                            if (fieldValueList[index].Trim() != string.Empty)
                            {
                                // Convert.ToBoolean accepts "True" or "false" in any case, with
                                // surrounding spaces, and throws on "1" or "yes".
                                cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_CanEmailService{0}", index), Convert.ToBoolean(fieldValueList[index])));
                            }

                            break;

                        case Fields.CanEmailAlerts:
                            if (fieldValueList[index].Trim() != string.Empty)
                            {
                                // Same boolean conversion as CanEmailService.
                                cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_CanEmailAlerts{0}", index), Convert.ToBoolean(fieldValueList[index])));
                            }

                            break;

                        case Fields.CanEmailPM:
                            if (fieldValueList[index].Trim() != string.Empty)
                            {
                                // Same boolean conversion, for CanEmailPM.
                                cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_CanEmailPM{0}", index), Convert.ToBoolean(fieldValueList[index])));
                            }

                            break;

                        case Fields.CanEmailAppointment:
                            if (fieldValueList[index].Trim() != string.Empty)
                            {
                                // Same boolean conversion, for CanEmailAppointment.
                                cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_CanEmailAppointment{0}", index), Convert.ToBoolean(fieldValueList[index])));
                            }

                            break;

                        case Fields.CanTextService:
                            if (fieldValueList[index].Trim() != string.Empty)
                            {
                                // Same boolean conversion, for CanTextService.
                                cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_CanTextService{0}", index), Convert.ToBoolean(fieldValueList[index])));
                            }

                            break;

                        case Fields.CanTextAlerts:
                            if (fieldValueList[index].Trim() != string.Empty)
                            {
                                // Same boolean conversion, for CanTextAlerts.
                                cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_CanTextAlerts{0}", index), Convert.ToBoolean(fieldValueList[index])));
                            }

                            break;
                    }
                }
            }
        }
    }
}
