/*
 * Reads one budget row from the Accounting.BudgetGet stored procedure into a read-only CSLA
 * object, and separately reads a budget's spent total from Accounting.BudgetSpentGet. Each factory
 * method checks CanGetObject and hands a criteria value to DataPortal.Fetch. CSLA routes that
 * value to the DataPortal_Fetch overload whose parameter type matches: an int budget ID, a
 * WebServiceCriteria or a Criteria. Each overload sends a different parameter set to the same
 * procedure and passes the first reader row to Fetch, which fills the registered properties.
 * BudgetInfoList builds instances from its own readers through the internal constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Data.Caching;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class BudgetInfo : ReadOnlyBase<BudgetInfo>
    {
        #region Static fields

        /// <summary>
        /// The registered PropertyInfo fields are the only storage for these values. The getters
        /// read them with GetProperty and Fetch writes them with LoadProperty, so a new value needs
        /// a field here, a getter and a load in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> AccountIDProperty =
            RegisterProperty<int>(typeof(BudgetInfo), new PropertyInfo<int>("AccountID", "Account ID"));

        private static readonly PropertyInfo<string> AccountNumberProperty =
            RegisterProperty<string>(typeof(BudgetInfo), new PropertyInfo<string>("AccountNumber", "Account Number"));

        private static readonly PropertyInfo<string> AccountNameProperty =
            RegisterProperty<string>(typeof(BudgetInfo), new PropertyInfo<string>("AccountName", "Account Name"));

        private static readonly PropertyInfo<int> BudgetYearIDProperty =
            RegisterProperty<int>(typeof(BudgetInfo),
                                  new PropertyInfo<int>("BudgetYearID", "Budget Year ID"));

        private static readonly PropertyInfo<Int16> BudgetYearProperty =
            RegisterProperty<Int16>(typeof(BudgetInfo),
                                    new PropertyInfo<Int16>("BudgetYear", "Budget Year"));

        private static readonly PropertyInfo<int> BudgetIDProperty =
            RegisterProperty<int>(typeof(BudgetInfo),
                                  new PropertyInfo<int>("BudgetID", "Budget ID"));

        private static readonly PropertyInfo<string> BudgetStatusProperty =
            RegisterProperty<string>(typeof(BudgetInfo),
                                     new PropertyInfo<string>("BudgetStatus", "Budget Status"));

        /// <summary>
        /// Registered through a lambda, so the property name comes from AccountStatus itself rather
        /// than from a string, as in the neighbouring fields.
        /// </summary>
        private static readonly PropertyInfo<string> AccountStatusProperty =
            RegisterProperty<string>(c => c.AccountStatus);

        private static readonly PropertyInfo<string> BudgetStatusDescProperty =
            RegisterProperty<string>(typeof(BudgetInfo),
                                     new PropertyInfo<string>("BudgetStatusDesc", "Budget Status Description"));
        private static readonly PropertyInfo<decimal> BudgetAmountProperty =
            RegisterProperty<decimal>(typeof(BudgetInfo),
                                      new PropertyInfo<decimal>("BudgetAmount", "Budget Amount"));

        private static readonly PropertyInfo<decimal> AmendedAmountProperty =
            RegisterProperty<decimal>(typeof(BudgetInfo),
                                      new PropertyInfo<decimal>("AmendedAmount", "Amended Amount"));

        private static readonly PropertyInfo<decimal> EncumbrancesAmountProperty =
            RegisterProperty<decimal>(typeof(BudgetInfo),
                                      new PropertyInfo<decimal>("Encumbrances", "Encumbrances Amount"));

        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof(BudgetInfo),
                                       new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(BudgetInfo),
                                  new PropertyInfo<int>("CreatedUserID", "Created User ID"));

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(typeof(BudgetInfo),
                                       new PropertyInfo<DateTime>("ModifiedDate", "Mdified Date"));

        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(typeof(BudgetInfo),
                                  new PropertyInfo<int>("ModifiedUserID", "Modified By User ID"));

        private static readonly PropertyInfo<DateTime> ExpirationDateProperty =
            RegisterProperty<DateTime>(typeof(BudgetInfo),
                                       new PropertyInfo<DateTime>("ExpirationDate",
                                                                  "Expiration Date"));        
        private static readonly PropertyInfo<BudgetAmendmentInfoList> BudgetAmendmentInfoListProperty =
            RegisterProperty<BudgetAmendmentInfoList>(typeof(BudgetInfo),
                                                      new PropertyInfo<BudgetAmendmentInfoList>(
                                                          "BudgetAmendmentInfoList", "Budget Amendment Info List"));

        private static readonly PropertyInfo<EncumbranceAdjustmentsInfoList> EncumbranceAdjustmentsInfoListProperty =
            RegisterProperty<EncumbranceAdjustmentsInfoList>(typeof(BudgetInfo),
                                                             new PropertyInfo<EncumbranceAdjustmentsInfoList>(
                                                                 "EncumbranceAdjustmentsInfoList",
                                                                 "Encumbrance Adjustments Info List"));
        #endregion


        #region Properties

        public int AccountID
        {
            get { return GetProperty(AccountIDProperty); }
        }

        public string AccountNumber
        {
            get { return GetProperty(AccountNumberProperty); }
        }

        public string AccountName
        {
            get { return GetProperty(AccountNameProperty); }
        }

        public int BudgetYearID
        {
            get { return GetProperty(BudgetYearIDProperty); }
        }

        public Int16 BudgetYear
        {
            get { return GetProperty(BudgetYearProperty); }
        }

        public int BudgetID
        {
            get { return GetProperty(BudgetIDProperty); }
        }

        public string BudgetStatus
        {
            get { return GetProperty(BudgetStatusProperty); }
        }

        public string AccountStatus
        {
            get { return GetProperty(AccountStatusProperty); }
        }

        public string BudgetStatusDesc
        {
            get { return GetProperty(BudgetStatusDescProperty); }
        }

        public decimal BudgetAmount
        {
            get { return GetProperty(BudgetAmountProperty); }
        }

        public decimal AmendedAmount
        {
            get { return GetProperty(AmendedAmountProperty); }
        }

        public decimal EncumbrancesAmount
        {
            get { return GetProperty(EncumbrancesAmountProperty); }
        }

        public DateTime CreatedDate
        {
            // The loaded value goes through Function.ToLocalTime on every read, so callers never
            // see the raw reader value. ModifiedDate and ExpirationDate work the same way.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public DateTime ExpirationDate
        {
            get { return Function.ToLocalTime(GetProperty(ExpirationDateProperty)); }
        }

        public BudgetAmendmentInfoList BudgetAmendmentInfoList
        {
            get { return GetProperty(BudgetAmendmentInfoListProperty); }
        }

        public EncumbranceAdjustmentsInfoList EncumbranceAdjustmentsInfoList
        {
            get { return GetProperty(EncumbranceAdjustmentsInfoListProperty); }
        }
        #endregion

        #region Private constructor

        /// <summary>
        /// Private, so the data portal creates the instance that the DataPortal_Fetch overloads
        /// then fill.
        /// </summary>
        private BudgetInfo()
        {
        }

        /// <summary>
        /// List classes call this once per reader row. The caller must already have moved the
        /// reader onto a row, because Fetch reads columns from the current row without calling
        /// Read.
        /// </summary>
        internal BudgetInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion


        #region Factory methods

        /// <summary>
        /// Returns true unconditionally, so the SecurityException branch in each factory method
        /// below is not taken as written. Every factory method calls it before fetching.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        } 

        public static BudgetInfo GetInfo(int budgetID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "BudgetInfo"));

            return DataPortal.Fetch<BudgetInfo>(budgetID);
        }

        /// <summary>
        /// The budget ID is left at zero, so at most the account and year parameters are sent.
        /// Either of those is also dropped if it is passed as zero.
        /// </summary>
        public static BudgetInfo GetInfoForWebService(int accountID, int budgetYear)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "BudgetInfo"));

            return DataPortal.Fetch<BudgetInfo>(new WebServiceCriteria(accountID, budgetYear));
        }

        public static BudgetInfo GetInfoForWebService(int budgetID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "BudgetInfo"));

            return DataPortal.Fetch<BudgetInfo>(new WebServiceCriteria(budgetID));
        }
        public static BudgetInfo GetInfo(int accountID, int budgetYearID, bool isLegacy = true)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "BudgetInfo"));

            return DataPortal.Fetch<BudgetInfo>(new Criteria(accountID, budgetYearID, isLegacy));
        }
        #endregion

        #region Data access

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetGet"))
                {
                    cw.Parameters.Add(cm.CreateParameter("@p_BudgetID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader()))
                    {
                        // Only the first row is read, and any further rows are ignored. An empty
                        // result raises DataPortalException with the BudgetInfoGet message.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.BudgetInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(WebServiceCriteria criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetGet"))
                {
                    // Zero means "not given", so each value is sent only when it is nonzero. For
                    // example, GetInfoForWebService(7) leaves AccountID and BudgetYear at 0, so
                    // the command carries just @p_BudgetID = 7.
                    if (criteria.AccountID != 0)
                        cw.Parameters.Add(cm.CreateParameter("@p_AccountID", criteria.AccountID));
                    if (criteria.BudgetYear != 0)
                        cw.Parameters.Add(cm.CreateParameter("@p_BudgetYear", criteria.BudgetYear));
                    if (criteria.BudgetID != 0)
                        cw.Parameters.Add(cm.CreateParameter("@p_BudgetID", criteria.BudgetID));

                    using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.BudgetInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetGet"))
                {
                    // Both values are sent every time, including when they are zero.
                    cw.Parameters.Add(cm.CreateParameter("@p_AccountID", criteria.AccountID));
                    cw.Parameters.Add(cm.CreateParameter("@p_BudgetYearID", criteria.BudgetYearID));

                    using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
						{
							// On a non-legacy call, returning here skips Fetch, so every property
							// keeps its registered default and no exception reaches the caller.
							if (criteria.IsLegacy)
								throw new DataPortalException(ExceptionResources.BudgetInfoGet, this);
							
							return;
						}
                    }
                }
            }
        }


        // Simple fill for WS. No amendment/encumbrance info required
        private void FetchWebService(NullableDataReader dr)
        {
            // Loads the budget ID, expiration date and account number. In this code it is called
            // only from Fetch, so every fetch path loads these three first.
            LoadProperty(BudgetIDProperty, dr.GetInt32("BudgetID"));
            LoadProperty(ExpirationDateProperty, dr.GetDateTime("ExpirationDate"));
            // The account number comes from the "Number" column, not a column named after the
            // property.
            LoadProperty(AccountNumberProperty, dr.GetString("Number"));

        }

        private void Fetch(NullableDataReader dr)
        {
            FetchWebService(dr);
            LoadProperty(AccountIDProperty, dr.GetInt32("AccountID"));
            // AccountName is read from the "Name" column.
            LoadProperty(AccountNameProperty, dr.GetString("Name"));
            
            LoadProperty(BudgetYearIDProperty, dr.GetInt32("BudgetYearID"));
            LoadProperty(BudgetYearProperty, dr.GetInt16("BudgetYear"));

            LoadProperty(BudgetStatusProperty, dr.GetString("BudgetStatus"));
            LoadProperty(AccountStatusProperty, dr.GetString("AccountStatus"));
            LoadProperty(BudgetStatusDescProperty, dr.GetString("BudgetStatusDesc"));
            // BudgetAmount is read from "Amount" and EncumbrancesAmount from "Encumbrances".
            // Property and column names differ here, so renaming either side must keep this
            // mapping.
            LoadProperty(BudgetAmountProperty, dr.GetDecimal("Amount"));            
            LoadProperty(AmendedAmountProperty, dr.GetDecimal("AmendedAmount"));
            LoadProperty(EncumbrancesAmountProperty, dr.GetDecimal("Encumbrances"));
            

            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
        }

        #endregion

        #region Helper Method

        /// <summary>
        /// Runs GetTotalExpendedCommand through DataPortal.Execute and reads the total from the
        /// instance that Execute returns, not from the one passed in. It does not depend on any
        /// loaded BudgetInfo.
        /// </summary>
        public static decimal GetTotalExpended(int budegtID)
        {
            GetTotalExpendedCommand cmd = DataPortal.Execute(new GetTotalExpendedCommand(budegtID)); 
            return cmd.ExpendedTotal;
        }
        #endregion

        #region WebServiceCriteria

        /// <summary>
        /// Each constructor sets only its own fields and leaves the rest at 0, which
        /// DataPortal_Fetch(WebServiceCriteria) treats as absent.
        /// </summary>
        [Serializable]
        private class WebServiceCriteria
        {
            private readonly int _accountID;
            private readonly int _budgetYear;
            private readonly int _budgetID;

            public int AccountID { get { return _accountID; } }
            public int BudgetYear { get { return _budgetYear; } }
            public int BudgetID { get { return _budgetID; } }

            public WebServiceCriteria(int accountID, int budgetYear)
            {
                _accountID = accountID;
                _budgetYear = budgetYear;
            }

            public WebServiceCriteria(int budgetID)
            {
                _budgetID = budgetID;
            }
        }
        #endregion

        #region Criteria

        /// <summary>
        /// Values live in registered properties of CriteriaBase, so they travel through the data
        /// portal with CSLA's field manager. The setters store them directly with LoadProperty.
        /// </summary>
        [Serializable]
        private class Criteria : CriteriaBase<Criteria>
        {
            public static readonly PropertyInfo<int> AccountIDProperty =
                RegisterProperty<int>(c => c.AccountID);

            public static readonly PropertyInfo<int> BudgetYearIDProperty =
                RegisterProperty<int>(c => c.BudgetYearID);

            public static readonly PropertyInfo<bool> IsLegacyProperty =
                RegisterProperty<bool>(c => c.IsLegacy);

            public int AccountID
            {
                get { return ReadProperty(AccountIDProperty); }
                set { LoadProperty(AccountIDProperty, value); }
            }

            public int BudgetYearID
            {
                get { return ReadProperty(BudgetYearIDProperty); }
                set { LoadProperty(BudgetYearIDProperty, value); }
            }

            public bool IsLegacy
            {
                get { return ReadProperty(IsLegacyProperty); }
                set { LoadProperty(IsLegacyProperty, value); }
            }

            public Criteria(int accountID, int budgetYearID, bool isLegacy)
            {
                AccountID = accountID;
                BudgetYearID = budgetYearID;
                IsLegacy = isLegacy;
            }
        }
        #endregion

        #region GetTotalExpendedCommand

        /// <summary>
        /// Carries the budget ID in and the spent total out. It travels through the data portal,
        /// runs DataPortal_Execute, and comes back with _expendedTotal set.
        /// </summary>
        [Serializable]
        private class GetTotalExpendedCommand : CommandBase<GetTotalExpendedCommand>
        {
            private readonly int _budgetID;
            private decimal _expendedTotal;

            public decimal ExpendedTotal { get { return _expendedTotal; } }

            public GetTotalExpendedCommand(int budgetID)
            {
                _budgetID = budgetID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetSpentGet"))
                    {
                        cw.Parameters.Add(cm.CreateParameter("@p_BudgetID", _budgetID));

                        // ExecuteScalar returns the first column of the first row. A null result
                        // leaves the total at 0; otherwise the value is cast to decimal.
                        object result = cw.ExecuteScalar();
                        if (result != null)
                            _expendedTotal = (decimal)result;
                    }
                }
            }
        }
        #endregion
    }
}
