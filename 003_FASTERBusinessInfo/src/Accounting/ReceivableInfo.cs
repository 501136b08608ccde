/*
 * Holds one read-only receivable line: its statement and period, its department, five account
 * strings, the amount, a paid-in-full flag and audit fields. GetInfo checks CanGetObject and sends
 * the receivable id through the CSLA data portal to DataPortal_Fetch, which runs
 * Accounting.ReceivableGet and throws if no row comes back. ReceivableInfoList and any other
 * holder of a positioned reader use the internal constructor instead. Both paths end in Fetch,
 * which loads every property from the row and builds two display strings from values it has just
 * loaded. The date getters pass the stored values through Function.ToLocalTime on every read.
 */
using System;
using System.Text;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable()]
    public class ReceivableInfo : ReadOnlyBase<ReceivableInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> ReceivableIDProperty = RegisterProperty<int>(c => c.ReceivableID);

        public int ReceivableID
        {
            get { return GetProperty(ReceivableIDProperty); }
        }

        private static readonly PropertyInfo<int> StatementIDProperty = RegisterProperty<int>(c => c.StatementID);

        public int StatementID
        {
            get { return GetProperty(StatementIDProperty); }

        }

        /// <summary>
        /// Not a column: Fetch composes it from the statement id and the raw start and end dates,
        /// so it depends on those three loads having run first.
        /// </summary>
        private static readonly PropertyInfo<string> StatementIDExProperty = RegisterProperty<string>(c => c.StatementIDEx);

        public string StatementIDEx
        {
            get { return GetProperty(StatementIDExProperty); }

        }

        private static readonly PropertyInfo<DateTime> StartDateProperty = RegisterProperty<DateTime>(c => c.StartDate);

        /// <summary>
        /// Returns the stored value converted by Function.ToLocalTime, whereas StatementIDEx was
        /// built from the unconverted value.
        /// </summary>
        public DateTime StartDate
        {
            get { return Function.ToLocalTime(GetProperty(StartDateProperty)); }

        }

        private static readonly PropertyInfo<DateTime> EndDateProperty = RegisterProperty<DateTime>(c => c.EndDate);

        public DateTime EndDate
        {
            get { return Function.ToLocalTime(GetProperty(EndDateProperty)); }

        }

        private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(c => c.DepartmentID);

        public int DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }

        }

        private static readonly PropertyInfo<string> DepartmentProperty = RegisterProperty<string>(c => c.Department);

        public string Department
        {
            get { return GetProperty(DepartmentProperty); }
        }

        private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(c => c.DepartmentDesc);

        public string DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
        }

        /// <summary>
        /// Composed in Fetch as the description followed by the department code in square brackets.
        /// </summary>
        private static readonly PropertyInfo<string> DepartmentDescExProperty = RegisterProperty<string>(c => c.DepartmentDescEx);

        public string DepartmentDescEx
        {
            get { return GetProperty(DepartmentDescExProperty); }
        }

        private static readonly PropertyInfo<string> AccountDescProperty = RegisterProperty<string>(c => c.AccountDesc);

        /// <summary>
        /// This and the four account strings below are read with GetNullableString, so callers
        /// should allow for null.
        /// </summary>
        public string AccountDesc
        {
            get { return GetProperty(AccountDescProperty); }

        }

        private static readonly PropertyInfo<string> AccountExpenseProperty = RegisterProperty<string>(c => c.AccountExpense);

        public string AccountExpense
        {
            get { return GetProperty(AccountExpenseProperty); }

        }

        private static readonly PropertyInfo<string> AccountExpenseCashProperty = RegisterProperty<string>(c => c.AccountExpenseCash);

        public string AccountExpenseCash
        {
            get { return GetProperty(AccountExpenseCashProperty); }

        }

        private static readonly PropertyInfo<string> AccountRevenueCashProperty = RegisterProperty<string>(c => c.AccountRevenueCash);

        public string AccountRevenueCash
        {
            get { return GetProperty(AccountRevenueCashProperty); }

        }

        private static readonly PropertyInfo<string> AccountRevenueProperty = RegisterProperty<string>(c => c.AccountRevenue);

        public string AccountRevenue
        {
            get { return GetProperty(AccountRevenueProperty); }

        }

        /// <summary>
        /// Loaded with GetDecimal, so the value stays exact and never passes through floating
        /// point.
        /// </summary>
        private static readonly PropertyInfo<decimal> AmountProperty = RegisterProperty<decimal>(c => c.Amount);

        public decimal Amount
        {
            get { return GetProperty(AmountProperty); }

        }

        private static readonly PropertyInfo<bool> IsPaidInFullProperty = RegisterProperty<bool>(c => c.IsPaidInFull);

        public bool IsPaidInFull
        {
            get { return GetProperty(IsPaidInFullProperty); }

        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }

        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }

        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }

        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); ; }

        }

        #endregion

        #region Constructors

        /// <summary>
        /// Private so that instances come only through GetInfo or the internal constructor; the
        /// CSLA data portal can still create it.
        /// </summary>
        private ReceivableInfo()
        {
        }

        /// <summary>
        /// Used by ReceivableInfoList for each row of its reader. The reader must already be
        /// positioned on a row, because Fetch reads columns without advancing.
        /// </summary>
        internal ReceivableInfo(NullableDataReader dr)
        { Fetch(dr); }

        #endregion

        /// <summary>
        /// Gives CSLA the ReceivableID as the object's identity, so two instances with the same id
        /// count as equal wherever CSLA compares by id.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ReceivableIDProperty);
        }

        #region Authorization Rules

        /// <summary>
        /// Always true here, so the SecurityException branch in GetInfo is never taken while this
        /// stays as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static ReceivableInfo GetInfo(int receivableID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReceivableInfo"));

            // The int receivableID is itself the criteria, and that routes the portal to
            // DataPortal_Fetch(int).
            return DataPortal.Fetch<ReceivableInfo>(receivableID);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper com = conn.CreateCommand(CommandType.StoredProcedure, "Accounting.ReceivableGet"))
            {
                com.Parameters.Add(conn.CreateParameter("@p_ReceivableID", criteria));

                // Only one row is used and any extra rows are ignored; an empty result throws
                // DataPortalException with the ReceivableInfoGet message.
                using (NullableDataReader dr = new NullableDataReader(com.ExecuteReader(true)))
                    if (dr.Read())
                    { Fetch(dr); }
                    else
                    { throw new DataPortalException(ExceptionResources.ReceivableInfoGet, this); }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(ReceivableIDProperty, dr.GetInt32("ReceivableID"));
            LoadProperty(StatementIDProperty, dr.GetInt32("StatementID"));
            LoadProperty(StartDateProperty, dr.GetDateTime("StartDate"));
            LoadProperty(EndDateProperty, dr.GetDateTime("EndDate"));
            // Must come after the three loads above, because it reads them back. With StatementID
            // 42 it yields "42  <start> TO <end>", with two spaces after the id; the dates use the
            // current culture's short date format and are not converted to local time.
            LoadProperty(StatementIDExProperty, string.Format("{0}  {1} TO {2}",
                ReadProperty(StatementIDProperty), ReadProperty(StartDateProperty).ToShortDateString(), ReadProperty(EndDateProperty).ToShortDateString()));
            LoadProperty(DepartmentIDProperty, dr.GetInt32("DepartmentID"));
            LoadProperty(DepartmentProperty, dr.GetString("Department"));
            LoadProperty(DepartmentDescProperty, dr.GetString("DepartmentDesc"));
            // Must come after the Department and DepartmentDesc loads. With DepartmentDesc
            // "Facilities" and Department "FAC" it yields "Facilities [FAC]".
            LoadProperty(DepartmentDescExProperty, string.Format("{0} [{1}]",
                ReadProperty(DepartmentDescProperty), ReadProperty(DepartmentProperty)));
            LoadProperty(AccountDescProperty, dr.GetNullableString("AccountDesc"));
            LoadProperty(AccountExpenseProperty, dr.GetNullableString("AccountExpense"));
            LoadProperty(AccountExpenseCashProperty, dr.GetNullableString("AccountExpenseCash"));
            LoadProperty(AccountRevenueCashProperty, dr.GetNullableString("AccountRevenueCash"));
            LoadProperty(AccountRevenueProperty, dr.GetNullableString("AccountRevenue"));
            LoadProperty(AmountProperty, dr.GetDecimal("Amount"));
            LoadProperty(IsPaidInFullProperty, dr.GetBoolean("IsPaidInFull"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            // The audit dates are stored raw here; CreatedDate and ModifiedDate convert them on
            // read, as the period dates do.
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
        }
        #endregion
    }
}
