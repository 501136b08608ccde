/*
 * Loads one read-only account snapshot through the CSLA data portal, found either by account
 * number or by account ID. Each static GetInfo overload passes its key to DataPortal.Fetch, which
 * picks the DataPortal_Fetch overload that matches the key's type. Both overloads run
 * Accounting.AccountGet, each with a differently named parameter, and copy the first returned row
 * into the registered properties through Fetch. The internal reader constructor reuses Fetch for
 * callers that already have a row positioned. An empty result raises an exception rather than
 * giving an object of defaults.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
	[Serializable()]
    public class AccountSearchInfo :  ReadOnlyBase<AccountSearchInfo>
	{
		#region Business Properties and Methods
		//declare members	
		static PropertyInfo<int> AccountIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AccountID", "Account ID"));
		/// <summary>
		/// Each PropertyInfo pairs a registered name with a display label. Fetch loads values into
		/// these slots and the getters read them back, so adding a field takes a registration, a
		/// getter and a LoadProperty call in Fetch.
		/// </summary>
		static PropertyInfo<string> AccountNumberProperty = RegisterProperty<string>(new PropertyInfo<string>("Number", "Account Number"));
		static PropertyInfo<string> NameProperty = RegisterProperty<string>(new PropertyInfo<string>("Name", "Account Name"));
		static PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(new PropertyInfo<string>("Organization", "Organization Name"));
		static PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
		static PropertyInfo<string> OrganizationDescExProperty = RegisterProperty<string>(new PropertyInfo<string>("OrganizationDescEx", "Organization Description Extended"));
		static PropertyInfo<int> AccountTypeIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AccountTypeID", "Account Type ID"));
		static PropertyInfo<int> AccountStatusIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AccountStatusID", "Account Status ID"));
		static PropertyInfo<string> AccountStatusDescProperty = RegisterProperty<string>(new PropertyInfo<string>("AccountStatusDesc", "Account Status Description"));
		static PropertyInfo<Int16> BudgetYearProperty = RegisterProperty<Int16>(new PropertyInfo<Int16>("BudgetYear", "Budget Year"));
		static PropertyInfo<decimal> BudgetEncumbranceAmountProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("EncumbranceAmount ", "Budget Encumbrance Amount"));
		/// <summary>
		/// This is the only nullable amount here, so callers reading UnEncumberedAmount must handle
		/// a null value.
		/// </summary>
		static PropertyInfo<decimal?> UnEncumberedAmountProperty = RegisterProperty<decimal?>(new PropertyInfo<decimal?>("UnEncumberdAmount ", "UnEncumberd Amount"));
		static PropertyInfo<decimal> ExpendedAmountProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("ExpendedAmount ", "Expended Amount"));

		//declare properties
		public int AccountID
		{
			get { return GetProperty<int>(AccountIDProperty); }
		}
		public string AccountNumber
		{
			get { return GetProperty<string>(AccountNumberProperty); }
		}
		public string Name
		{
			get { return GetProperty<string>(NameProperty); }
		}
		public string Organization
		{
			get { return GetProperty<string>(OrganizationProperty); }
		}
		public string OrganizationDesc
		{
			get { return GetProperty<string>(OrganizationDescProperty); }
		}
		public string OrganizationDescEx
		{
			get { return GetProperty<string>(OrganizationDescExProperty); }
		}
		public int AccountTypeID
		{
			get { return GetProperty<int>(AccountTypeIDProperty); }
		}
		public int AccountStatusID
		{
			get { return GetProperty<int>(AccountStatusIDProperty); }
		}
		public string AccountStatusDesc
		{
			get { return GetProperty<string>(AccountStatusDescProperty); }
		}
		public Int16 BudgetYear
		{
			get { return GetProperty<Int16>(BudgetYearProperty); }
		}
		public decimal BudgetEncumbranceAmount
		{
			get { return GetProperty<decimal>(BudgetEncumbranceAmountProperty); }
		}
		public decimal? UnEncumberedAmount
		{
			get { return GetProperty<decimal?>(UnEncumberedAmountProperty); }
		}
		public decimal ExpendedAmount
		{
			get { return GetProperty<decimal>(ExpendedAmountProperty); }
		}
		#endregion

		#region Factory Methods
		/// <summary>
		/// The data portal creates the object through this non-public constructor before it calls
		/// DataPortal_Fetch; outside code goes through GetInfo.
		/// </summary>
		private AccountSearchInfo()
		{ /* Require use of factory methods */ }

		/// <summary>
		/// Builds an instance from a reader the caller has already advanced to a row. It neither
		/// calls Read itself nor checks that a row exists.
		/// </summary>
		internal AccountSearchInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		/// <summary>
		/// Both GetInfo overloads check this before fetching and throw SecurityException when it is
		/// false; it returns true in every case.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}
		public static AccountSearchInfo GetInfo(string accountNumber)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountSearchInfo"));

			return DataPortal.Fetch<AccountSearchInfo>(accountNumber);
		}
		/// <summary>
		/// Looks the account up by its ID; if no row matches, the fetch throws a
		/// DataPortalException instead of returning null.
		/// </summary>
		public static AccountSearchInfo GetInfo(int accountID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountSearchInfo"));

			return DataPortal.Fetch<AccountSearchInfo>(accountID);
		}
		#endregion

        #region data access
        /// <summary>
        /// Runs Accounting.AccountGet with the account number and reads only the first row,
        /// ignoring any further rows. The using blocks dispose the connection manager, command and
        /// reader even when the exception below is thrown.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
							using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Accounting.AccountGet"))
							{
								cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_AccountNumber", criteria));
								using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
								{
									if (dr.Read())
									{
										Fetch(dr);
									}
									else
									{
										// An empty result is treated as an error, so GetInfo never
										// hands back an object holding only default property
										// values.
										throw new DataPortalException(ExceptionResources.AccountGet, this);
									}
								}
							}
        }
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Accounting.AccountGet"))
            {
                cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_AccountID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                    {
                        throw new DataPortalException(ExceptionResources.AccountGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Copies one row into the properties with LoadProperty, which stores values without the
        /// authorization and rule checks of a setter. Some column names differ from the property
        /// names: Status feeds AccountStatusID, Encumbrances feeds BudgetEncumbranceAmount,
        /// Unencumbered feeds UnEncumberedAmount and Expended feeds ExpendedAmount.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            //Load properties with values.
            LoadProperty<int>(AccountIDProperty, dr.GetInt32("AccountID"));
            LoadProperty<string>(AccountNumberProperty, dr.GetString("Number"));
            LoadProperty<string>(NameProperty, dr.GetString("Name"));
            LoadProperty<string>(OrganizationProperty, dr.GetString("Organization"));
            LoadProperty<string>(OrganizationDescProperty, dr.GetString("OrganizationDesc"));
            LoadProperty<int>(AccountStatusIDProperty, dr.GetInt32("Status"));
            LoadProperty<string>(AccountStatusDescProperty, dr.GetString("AccountStatusDesc"));
            LoadProperty<Int16>(BudgetYearProperty, dr.GetInt16("BudgetYear"));
            LoadProperty<decimal>(BudgetEncumbranceAmountProperty, dr.GetDecimal("Encumbrances"));
            LoadProperty<decimal?>(UnEncumberedAmountProperty, dr.GetDecimal("Unencumbered"));
            // This must run after OrganizationDesc and Organization are loaded, because it reads
            // them back. For example, OrganizationDesc "Public Works" and Organization "PW" give
            // "Public Works [PW]". A null part formats as empty text, so a null description gives
            // " [PW]".
            LoadProperty<string>(OrganizationDescExProperty, string.Format("{0} [{1}]", ReadProperty<string>(OrganizationDescProperty), ReadProperty<string>(OrganizationProperty)));
			LoadProperty<decimal>(ExpendedAmountProperty, dr.GetDecimal("Expended"));
        }
        #endregion

    }
}
