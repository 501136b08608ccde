using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Encapsulates a single Account.
    /// </summary>
    /// <remarks>
    /// See ZENNOTIA_Solution\Reference Documentation\FASTER Service SDK Guide.docx\
    /// Section:\Business By Example\Business Framework\Editable Root
    /// for info regarding the following implementation methods
    /// <list type="number">
    /// <item><description>
    ///     <see cref="AccountInfo()">AccountInfo()</see>
    /// </description></item>
    /// <item><description>
    ///     <see cref="AccountInfo(NullableDataReader)">AccountInfo(NullableDataReader)</see>
    /// </description></item>
    /// <item><description>
    ///     <see cref="CanGetObject()">CanGet, CanAdd, CanEdit, CanDelete etc.</see>
    /// </description></item>
    /// <item><description>
    ///     <see cref="GetInfo(int)">Get()</see>
    /// </description></item>
    /// <item><description>
    ///     <see cref="DataPortal_Fetch(AccountInfo.WebServiceCriteria)">Fetch(AccountInfo.WebServiceCriteria)</see>
    /// </description></item>
    /// <item><description>
    ///     <see cref="DataPortal_Fetch(DoubleCriteria{string, bool})">Fetch(DoubleCriteria{string, bool})</see>
    /// </description></item>
    /// <item><description>
    ///     <see cref="DataPortal_Fetch(int)">Fetch(int)</see>
    /// </description></item>
    /// </list>
    /// </remarks>
    [Serializable()]
    public class AccountInfo : ReadOnlyBase<AccountInfo>
    {
        /// <summary>
        /// The list below names the members that the CSLA data portal and the factory methods rely
        /// on. Rows are loaded either fully or, for the web service, with only AccountID,
        /// AccountStatus and Number; every other property keeps its default in the reduced form.
        /// </summary>
        private static readonly PropertyInfo<int> AccountIDProperty = RegisterProperty<int>(typeof(AccountInfo), new PropertyInfo<int>("AccountID", "Account ID"));
        /// <summary>
        /// Stores the AccountID property of the object.
        /// </summary>
        public int AccountID
        {
            get { return GetProperty<int>(AccountIDProperty); }
        }
        /// <summary>
        /// The registered name is "Number", not "AccountNumber". Anything that looks this property
        /// up by its registered name must use "Number".
        /// </summary>
        private static readonly PropertyInfo<string> AccountNumberProperty = RegisterProperty<string>(typeof(AccountInfo), new PropertyInfo<string>("Number", "Account Number"));
        /// <summary>
        /// Stores the AccountNumber property of the object.
        /// </summary>
        public string AccountNumber
        {
            get { return GetProperty<string>(AccountNumberProperty); }
        }
        private static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(typeof(AccountInfo), new PropertyInfo<string>("Name", "Account Name"));
        /// <summary>
        /// Stores the Account-assigned Name property of the object.
        /// </summary>
        public string Name
        {
            get { return GetProperty<string>(NameProperty); }
        }
        private static readonly PropertyInfo<int> AccountTypeIDProperty = RegisterProperty<int>(typeof(AccountInfo), new PropertyInfo<int>("AccountTypeID", "Account Type ID"));
        /// <summary>
        /// Stores the AccountTypeID property of the object.
        /// </summary>
        public int AccountTypeID
        {
            get { return GetProperty<int>(AccountTypeIDProperty); }
        }
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(typeof(AccountInfo), new PropertyInfo<string>("Organization", "Organization Name"));
        /// <summary>
        /// Stores the Organization property of the object.
        /// </summary>
        public string Organization
        {
            get { return GetProperty<string>(OrganizationProperty); }
        }
        private static readonly PropertyInfo<int> AccountStatusIDProperty = RegisterProperty<int>(typeof(AccountInfo), new PropertyInfo<int>("AccountStatusID", "Account Status ID"));
        /// <summary>
        /// Stores the AccountStatusID property of the object.
        /// </summary>
        public int AccountStatusID
        {
            get { return GetProperty<int>(AccountStatusIDProperty); }
        }
        private static readonly PropertyInfo<int?> SubAccountIDProperty = RegisterProperty<int?>(typeof(AccountInfo), new PropertyInfo<int?>("SubAccountID", "Sub Account ID"));
        /// <summary>
        /// Stores the SubAccountID property of the object.
        /// </summary>
        public int? SubAccountID
        {
            get { return GetProperty<int?>(SubAccountIDProperty); }
        }
        private static readonly PropertyInfo<int?> TaxLineIDProperty = RegisterProperty<int?>(typeof(AccountInfo), new PropertyInfo<int?>("TaxLineID", "Tax Line ID"));
        /// <summary>
        /// Stores the TaxLineID property of the object.
        /// </summary>
        public int? TaxLineID
        {
            get { return GetProperty<int?>(TaxLineIDProperty); }
        }
        private static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(typeof(AccountInfo), new PropertyInfo<string>("Comment", "Comment"));
        /// <summary>
        /// Stores the Comment property of the object.
        /// </summary>
        public string Comment
        {
            get { return GetProperty<string>(CommentProperty); }
        }
        private static readonly PropertyInfo<int?> ExternalGroupIDProperty = RegisterProperty<int?>(typeof(AccountInfo), new PropertyInfo<int?>("ExternalGroupID", "External Group ID"));
        /// <summary>
        /// Stores the ExternalGroupID property of the object.
        /// </summary>
        public int? ExternalGroupID
        {
            get { return GetProperty<int?>(ExternalGroupIDProperty); }
        }
        private static readonly PropertyInfo<string> ExternalAccountProperty = RegisterProperty<string>(typeof(AccountInfo), new PropertyInfo<string>("ExternalAccount", "External Account"));
        /// <summary>
        /// Stores the ExternalAccount property of the object.
        /// </summary>
        public string ExternalAccount
        {
            get { return GetProperty<string>(ExternalAccountProperty); }
        }
        private static readonly PropertyInfo<string> AccountNumberExProperty = RegisterProperty<string>(typeof(AccountInfo), new PropertyInfo<string>("AccountNumberEx", "Account Number Description Extended"));
        /// <summary>
        /// Stores the AccountNumberEx property of the object.
        /// </summary>
        public string AccountNumberEx
        {
            get { return GetProperty<string>(AccountNumberExProperty); }
        }
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(AccountInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// Stores the CreatedDate property of the object.
        /// </summary>
        public DateTime CreatedDate
        {
            // Converted on every read, so the stored value stays exactly as the reader returned
            // it. Code inside the class that uses ReadProperty gets the unconverted value.
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(AccountInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// Stores the CreatedUserID property of the object.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(AccountInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        /// <summary>
        /// Stores the ModifiedDate property of the object.
        /// </summary>
        public DateTime ModifiedDate
        {
            // Converted on every read in the same way as CreatedDate, leaving the stored value
            // untouched.
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(AccountInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Stores the ModifiedUserID property of the object.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }
        /// <summary>
        /// Registered by lambda, unlike the properties above. It is loaded by FetchWebService,
        /// which Fetch also calls, so both load paths fill it.
        /// </summary>
        private static readonly PropertyInfo<string> AccountStatusProperty = RegisterProperty<string>(c => c.AccountStatus);
        public string AccountStatus
        {
            get { return GetProperty<string>(AccountStatusProperty); }
        }

        /// <summary>
        /// Initialize a new instance (needed for webmethod use).
        /// </summary>
        private AccountInfo()
        {
            //Do Nothing
        }
        /// <summary>
        ///     Initialize a new instance from a source NullableDataReader.
        /// </summary>
        /// <param name="dr">Source NullableDataReader</param>
        internal AccountInfo(NullableDataReader dr)
        {
            // Used by the list classes, which pass a reader already positioned on a row. This
            // constructor must not call Read itself.
            Fetch(dr);
        }
        /// <summary>
        /// Determines whether the caller can execute the methods of the business object.
        /// </summary>
        public static bool CanGetObject()
        {
            // This always returns true, so the permission checks in the factory methods never
            // throw as written.
            return true;
        }
            /// <summary>
        /// Gets an AccountInfo object based on the specified Account Number.
        /// </summary>
        /// <param name="accountNumber">Account Number to match.</param>
        /// <param name="isLegacy">Flag to verify legacy financial data</param>
        /// <returns>An AccountInfo object.</returns>
        public static AccountInfo GetInfo(string accountNumber, bool isLegacy = true)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountInfo"));

            // The criteria type decides which DataPortal_Fetch overload runs. A DoubleCriteria of
            // string and bool routes to the overload that may return an empty object when no
            // account matches.
            DoubleCriteria<string, bool> c = new DoubleCriteria<string, bool>(accountNumber, isLegacy);

            // When isLegacy is false and no row matches, this returns an object with every
            // property left at its default instead of throwing. Callers must check the result, for
            // example that AccountID is 0, before using it.
            return DataPortal.Fetch<AccountInfo>(c);

        }
        /// <summary>
        /// Gets an AccountInfo object based on the specified AccountID.
        /// </summary>
        /// <param name="accountID">The AccountInfo ID value.</param>
        public static AccountInfo GetInfo(int accountID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountInfo"));

            // A bare int routes to DataPortal_Fetch(int). That overload always throws when the id
            // is not found.
            return DataPortal.Fetch<AccountInfo>(accountID);
        }

        /// <summary>
        /// Gets an AccountInfo object based on the specified Account Number.
        /// </summary>
        /// <param name="accountNumber">Account Number to match.</param>
        public static AccountInfo GetInfoForWebService(string accountNumber)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountInfo"));

            // WebServiceCriteria exists so this call reaches its own fetch overload, which loads
            // only the reduced field set. Passing a plain string or a DoubleCriteria would load
            // the full record instead.
            WebServiceCriteria criteria = new WebServiceCriteria(accountNumber);

            return DataPortal.Fetch<AccountInfo>(criteria);
        }

        /// <summary>
        /// Loads an AccountInfo object from the database, based on the given AccountID.
        /// </summary>
        /// <param name="criteria">The AccountInfo ID to fetch.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.AccountGet"))
                {
                    // Only @p_AccountID is supplied. The same procedure is called with @p_Number
                    // elsewhere and with no parameters by AccountInfoList, so the procedure is
                    // expected to treat missing parameters as unfiltered.
                    command.Parameters.Add(cm.CreateParameter("@p_AccountID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is read. If the procedure returns several rows, the
                        // rest are ignored.
                        if (dr.Read())
                            this.Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.AccountInfoGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Loads an AccountInfo object from the database, based on the given Account Number.
        /// </summary>
        /// <param name="criteria">The Account Number to fetch and whether a missing account is an error.</param>
        private void DataPortal_Fetch(DoubleCriteria<string, bool> criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.AccountGet"))
                {
                    // Value1 is the account number, and Value2 controls whether a missing row
                    // throws.
                    command.Parameters.Add(cm.CreateParameter("@p_Number", criteria.Value1));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            this.Fetch(dr);
                        else if (criteria.Value2)
                            throw new DataPortalException(ExceptionResources.AccountInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads an AccountInfo object from the database, based on the given Account Number.
        /// </summary>
        /// <param name="criteria">The Account Number to fetch.</param>
        private void DataPortal_Fetch(WebServiceCriteria criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.AccountGet"))
                {
                    // This is the same procedure and parameter as the account-number lookup, but
                    // the row is loaded with FetchWebService. Only AccountID, AccountStatus and
                    // Number get values.
                    command.Parameters.Add(cm.CreateParameter("@p_Number", criteria.AccountNumber));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Unlike the DoubleCriteria overload, a missing account here always
                        // throws.
                        if (dr.Read())
                            this.FetchWebService(dr);
                        else
                            throw new DataPortalException(ExceptionResources.AccountInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the minimal field set. Fetch calls this first, so any column added here is also
        /// required by every full load and every list load.
        /// </summary>
        private void FetchWebService(NullableDataReader dr)
        {
            this.LoadProperty<int>(AccountIDProperty, dr.GetInt32("AccountID"));
            this.LoadProperty<string>(AccountStatusProperty, dr.GetString("AccountStatus"));
            this.LoadProperty<string>(AccountNumberProperty, dr.GetString("Number"));
        }

        /// <summary>
        /// Loads an AccountInfo object from a NullableDataReader.
        /// </summary>
        /// <param name="dr">NullableDataReader which provides the fields for the AccountInfo object.</param>
        private void Fetch(NullableDataReader dr)
        {
            // This must run before AccountNumberEx is built below, because that line reads the
            // Number loaded here.
            FetchWebService(dr);

            this.LoadProperty<string>(NameProperty, dr.GetString("Name"));
            // Built from Number and Name after both are loaded, for example Number "4000" and Name
            // "Sales" give "4000-Sales". Moving this line above the Name load would leave the name
            // part out.
            this.LoadProperty<string>(AccountNumberExProperty, string.Format("{0}-{1}", this.ReadProperty<string>(AccountNumberProperty), this.ReadProperty<string>(NameProperty)));
            // The column names differ from the property names here: AccountType, Status,
            // SubaccountOf, TaxLineMapping and ExternalGroup. They must match the procedure's
            // result set.
            this.LoadProperty<int>(AccountTypeIDProperty, dr.GetInt32("AccountType"));
            this.LoadProperty<string>(OrganizationProperty, dr.GetString("Organization"));
            this.LoadProperty<int>(AccountStatusIDProperty, dr.GetInt32("Status"));
            // SubaccountOf, TaxLineMapping and ExternalGroup are read as nullable, so a database
            // null becomes a null int. The non-nullable Int32 reads expect a value.
            this.LoadProperty<int?>(SubAccountIDProperty, dr.GetNullableInt32("SubaccountOf"));
            this.LoadProperty<int?>(TaxLineIDProperty, dr.GetNullableInt32("TaxLineMapping"));
            this.LoadProperty<string>(CommentProperty, dr.GetString("Comment"));
            this.LoadProperty<int?>(ExternalGroupIDProperty, dr.GetNullableInt32("ExternalGroup"));
            this.LoadProperty<string>(ExternalAccountProperty, dr.GetString("ExternalAccount"));
            this.LoadProperty<DateTime>(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            this.LoadProperty<int>(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            this.LoadProperty<DateTime>(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            this.LoadProperty<int>(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
        }

        /// <summary>
        /// Must be serializable because criteria objects cross the data portal.
        /// </summary>
        [Serializable]
        private class WebServiceCriteria
        {
            public string AccountNumber { get { return _accountNumber; } }

            /// <summary>
            /// The initializer is always replaced by the constructor argument, so a null passed in
            /// stays null.
            /// </summary>
            private readonly string _accountNumber = string.Empty;

            public WebServiceCriteria(string accountNumber)
            {
                _accountNumber = accountNumber;
            }
        }
    }
}
