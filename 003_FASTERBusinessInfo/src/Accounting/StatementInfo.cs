/*
 * Holds one accounting statement as a read-only CSLA object: its type, period, totals, billing
 * settings, and who created and removed it and when it was processed. GetInfo fetches a single
 * statement by id through the data portal and the statement stored procedure, while
 * StatementInfoList builds many through the internal reader constructor. Both routes share Fetch,
 * which also derives FullName from the loaded name columns, so FullName is never read from the
 * database. Every date property, nullable ones included, is kept as loaded and converted to local
 * time inside its getter.
 */
using System;
using System.Security;
using Csla;
using System.Linq.Expressions;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class StatementInfo : ReadOnlyBase<StatementInfo>
    {
        /// <summary>
        /// Lambda registration takes each property's name from the expression, so metadata and
        /// property names stay matched.
        /// </summary>
        private static readonly PropertyInfo<int> StatementIDProperty = RegisterProperty<int>(c => c.StatementID);
        public int StatementID
        {
            get { return GetProperty<int>(StatementIDProperty); }
        }

        private static readonly PropertyInfo<string> StatementTypeProperty = RegisterProperty<string>(c => c.StatementType);
        public string StatementType
        {
            get { return GetProperty<string>(StatementTypeProperty); }
        }

        private static readonly PropertyInfo<DateTime> StartDateProperty = RegisterProperty<DateTime>(c => c.StartDate);
        public DateTime StartDate
        {
            get { return Application.Common.Function.ToLocalTime(GetProperty<DateTime>(StartDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> EndDateProperty = RegisterProperty<DateTime>(c => c.EndDate);
        public DateTime EndDate
        {
            get { return Application.Common.Function.ToLocalTime(GetProperty<DateTime>(EndDateProperty)); }
        }

        private static readonly PropertyInfo<int> TotalLineItemsProperty = RegisterProperty<int>(c => c.TotalLineItems);
        public int TotalLineItems
        {
            get { return GetProperty<int>(TotalLineItemsProperty); }
        }

        private static readonly PropertyInfo<decimal> TotalAmountProperty = RegisterProperty<decimal>(c => c.TotalAmount);
        public decimal TotalAmount
        {
            get { return GetProperty<decimal>(TotalAmountProperty); }
        }

        private static readonly PropertyInfo<decimal> BillableAmountProperty = RegisterProperty<decimal>(c => c.BillableAmount);
        public decimal BillableAmount
        {
            get { return GetProperty<decimal>(BillableAmountProperty); }
        }

        private static readonly PropertyInfo<bool> UseExpenseAccountNumbersProperty = RegisterProperty<bool>(c => c.UseExpenseAccountNumbers);
        public bool UseExpenseAccountNumbers
        {
            get { return GetProperty<bool>(UseExpenseAccountNumbersProperty); }
        }

        private static readonly PropertyInfo<string> MaintenanceBilledByProperty = RegisterProperty<string>(c => c.MaintenanceBilledBy);
        public string MaintenanceBilledBy
        {
            get { return GetProperty<string>(MaintenanceBilledByProperty); }
        }

        private static readonly PropertyInfo<string> FuelBilledByProperty = RegisterProperty<string>(c => c.FuelBilledBy);
        public string FuelBilledBy
        {
            get { return GetProperty<string>(FuelBilledByProperty); }
        }

        private static readonly PropertyInfo<bool> PostReceivablesProperty = RegisterProperty<bool>(c => c.PostReceivables);
        public bool PostReceivables
        {
            get { return GetProperty<bool>(PostReceivablesProperty); }
        }

        /// <summary>
        /// The creator, removal and processing fields use nullable types and are read with the
        /// nullable getters in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int?> CreatedUserIDProperty = RegisterProperty<int?>(c => c.CreatedUserID);
        public int? CreatedUserID
        {
            get { return GetProperty<int?>(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(c => c.FirstName);
        public string FirstName
        {
            get { return GetProperty<string>(FirstNameProperty); }
        }

        private static readonly PropertyInfo<string> LastNameProperty = RegisterProperty<string>(c => c.LastName);
        public string LastName
        {
            get { return GetProperty<string>(LastNameProperty); }
        }

        /// <summary>
        /// No column backs FullName; Fetch composes it from FirstName and LastName.
        /// </summary>
        private static readonly PropertyInfo<string> FullNameProperty = RegisterProperty<string>(c => c.FullName);
        public string FullName
        {
            get { return GetProperty<string>(FullNameProperty); }
        }

        private static readonly PropertyInfo<DateTime?> CreatedDateProperty = RegisterProperty<DateTime?>(c => c.CreatedDate);
        public DateTime? CreatedDate
        {
            // Nullable dates go through the same local-time conversion as StartDate and EndDate.
            get { return Application.Common.Function.ToLocalTime(GetProperty<DateTime?>(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<int?> RemovedUserIDProperty = RegisterProperty<int?>(c => c.RemovedUserID);
        public int? RemovedUserID
        {
            get { return GetProperty<int?>(RemovedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime?> RemovedDateProperty = RegisterProperty<DateTime?>(c => c.RemovedDate);
        public DateTime? RemovedDate
        {
            get { return Application.Common.Function.ToLocalTime(GetProperty<DateTime?>(RemovedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime?> ProcessStartDateProperty = RegisterProperty<DateTime?>(c => c.ProcessStartDate);
        public DateTime? ProcessStartDate
        {
            get { return Application.Common.Function.ToLocalTime(GetProperty<DateTime?>(ProcessStartDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime?> ProcessEndDateProperty = RegisterProperty<DateTime?>(c => c.ProcessEndDate);
        public DateTime? ProcessEndDate
        {
            get { return Application.Common.Function.ToLocalTime(GetProperty<DateTime?>(ProcessEndDateProperty)); }
        }

        /// <summary>
        /// Lets the data portal create a blank instance for DataPortal_Fetch; callers use GetInfo
        /// or the list.
        /// </summary>
        private StatementInfo() {}

		/// <summary>
		/// StatementInfoList calls this for each row; it maps the row the reader is on and does not
		/// advance it.
		/// </summary>
		internal StatementInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

		/// <summary>
		/// Gives CSLA the statement id as the identity value of this object.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty<int>(StatementIDProperty);
		}

		/// <summary>
		/// Always true here, while StatementInfoList checks the statement view permission, so
		/// fetching a single statement does not require that permission.
		/// </summary>
		public static bool CanGetObject()
		{
            return true;
        }

        public static StatementInfo GetInfo(int StatementID)
		{
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "StatementInfo"));
            // The int criteria routes to DataPortal_Fetch(int).
            return DataPortal.Fetch<StatementInfo>(StatementID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The list calls this same procedure with a statement type or with no parameter;
                // here it is narrowed by @p_StatementID.
                using (var cmdWrapper = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.StatementGet"))
                {
                    cmdWrapper.Parameters.Add(ctx.CreateParameter("@p_StatementID", criteria));
                    using (var rdr = new NullableDataReader(cmdWrapper.ExecuteReader(true)))
                    {
                        // Only the first row is used; no row means the id was not found, reported
                        // as a DataPortalException.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.StatementInfoGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(StatementIDProperty, dr.GetInt32("StatementID"));
            // The type, total, flag and billed-by columns use non-nullable getters, while the
            // creator, name, removal and process columns use the nullable ones.
            LoadProperty<string>(StatementTypeProperty, dr.GetString("StatementType"));
            LoadProperty<DateTime>(StartDateProperty, dr.GetDateTime("StartDate"));
            LoadProperty<DateTime>(EndDateProperty, dr.GetDateTime("EndDate"));
            LoadProperty<int>(TotalLineItemsProperty, dr.GetInt32("TotalLineItems"));
            LoadProperty<decimal>(TotalAmountProperty, dr.GetDecimal("TotalAmount"));
            LoadProperty<decimal>(BillableAmountProperty, dr.GetDecimal("BillableAmount"));
            LoadProperty<bool>(UseExpenseAccountNumbersProperty, dr.GetBoolean("UseExpenseAccountNumbers"));
            LoadProperty<string>(MaintenanceBilledByProperty, dr.GetString("MaintenanceBilledBy"));
            LoadProperty<string>(FuelBilledByProperty, dr.GetString("FuelBilledBy"));
            LoadProperty<bool>(PostReceivablesProperty, dr.GetBoolean("PostReceivables"));
            LoadProperty<int?>(CreatedUserIDProperty, dr.GetNullableInt32("CreatedUserID"));
            LoadProperty<string>(FirstNameProperty, dr.GetNullableString("FirstName"));
            LoadProperty<string>(LastNameProperty, dr.GetNullableString("LastName"));
            // Must follow the two name loads, because ReadProperty returns only what has already
            // been loaded. String.Format writes null as empty text: first name X and last name Y
            // give "X Y", a null last name gives "X " and two nulls give a single space.
            LoadProperty<string>(FullNameProperty, String.Format("{0} {1}", ReadProperty<string>(FirstNameProperty), ReadProperty<string>(LastNameProperty)));
            LoadProperty<DateTime?>(CreatedDateProperty, dr.GetNullableDateTime("CreatedDate"));
            LoadProperty<int?>(RemovedUserIDProperty, dr.GetNullableInt32("RemovedUserID"));
            LoadProperty<DateTime?>(RemovedDateProperty, dr.GetNullableDateTime("RemovedDate"));
            LoadProperty<DateTime?>(ProcessStartDateProperty, dr.GetNullableDateTime("ProcessStartDate"));
            LoadProperty<DateTime?>(ProcessEndDateProperty, dr.GetNullableDateTime("ProcessEndDate"));
        }
    }
}
