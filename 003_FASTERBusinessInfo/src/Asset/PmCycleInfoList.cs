/*
 * Loads read-only lists of preventive maintenance cycle rows from stored procedures through the
 * CSLA data portal. Each list has static factories that pack their arguments into a private
 * criteria object and call DataPortal.Fetch. The data portal then runs the DataPortal_Fetch
 * overload whose parameter type matches that criteria. Each fetch opens a tenant connection
 * context, sends the criteria values as procedure parameters, wraps every returned row in an item
 * object and then locks the list again. PmCycleInfo fills a different set of properties depending
 * on which constructor a fetch path calls, so properties that path does not load keep their
 * defaults.
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Data;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Read-only list of PmDateCycleInfo rows from faster.AssetPmDateCycleGet, loaded either by
    /// date range with a calendar flag or by a pm value within a date range.
    /// </summary>
    [Serializable]
    public class PmDateCycleInfoList : ReadOnlyListBase<PmDateCycleInfoList, PmDateCycleInfo>
    {
        #region Factory Methods

        private PmDateCycleInfoList()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Permission gate checked by both factories before fetching: they throw SecurityException
        /// naming the list when it returns false, and as written it returns true.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Date-range factory; passing a StartDateAndEndDateCriteria instance is what makes the
        /// data portal choose the first DataPortal_Fetch overload below.
        /// </summary>
        public static PmDateCycleInfoList GetInfoList(DateTime startDate, DateTime endDate, bool isCalendar)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PmDateCycleInfoList"));
            StartDateAndEndDateCriteria criteria = new StartDateAndEndDateCriteria(startDate, endDate, isCalendar);
            return DataPortal.Fetch<PmDateCycleInfoList>(criteria);
        }

        /// <summary>
        /// Same procedure filtered by pm; passing a Criteria instance selects the second fetch
        /// overload instead.
        /// </summary>
        public static PmDateCycleInfoList GetInfoList(string pm, DateTime startDate, DateTime endDate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PmDateCycleInfoList"));
            Criteria criteria = new Criteria(pm, startDate, endDate);
            return DataPortal.Fetch<PmDateCycleInfoList>(criteria);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(StartDateAndEndDateCriteria criteria)
        {
            // The list is normally read-only, so Add would be rejected. Fetching unlocks it and
            // mutes per-item change notifications while rows load, then restores both in reverse
            // order at the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDateCycleGet"))
                {
                    // Both dates pass through Function.ToUtc before they are sent, while
                    // PmCycleInfo.PmNextDueDate goes back through Function.ToLocalTime when read.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_StartDate", Function.ToUtc(criteria.StartDate)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_EndDate", Function.ToUtc(criteria.EndDate)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsCalendar", criteria.IsCalendar));
                    // This list reads through NullableDataReader, where PmCycleInfoList uses
                    // SafeDataReader. The reader, command and context are all disposed before the
                    // list is relocked.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Rows from this path pass true as the second constructor argument,
                            // whereas the pm-filtered path below passes false.
                            Add(new PmDateCycleInfo(dr, true));
                        }
                    }
                }
            }
            // Relocking here means callers get a list that rejects Add and other changes once the
            // fetch returns.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDateCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", criteria.Pm));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_StartDate", Function.ToUtc(criteria.StartDate)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_EndDate", Function.ToUtc(criteria.EndDate)));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new PmDateCycleInfo(dr, false));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

        #region Criteria
        /// <summary>
        /// Criteria for the pm-filtered fetch; it is serializable because the data portal may carry
        /// criteria across a process boundary.
        /// </summary>
        [Serializable]
        class Criteria
        {
            readonly string _pm = string.Empty;
            readonly DateTime _startDate = DateTime.MinValue;
            readonly DateTime _endDate = DateTime.MinValue;

            public string Pm
            {
                get { return _pm; }
            }

            public DateTime StartDate
            {
                get { return _startDate; }
            }

            public DateTime EndDate
            {
                get { return _endDate; }
            }

            public Criteria(string pm, DateTime startDate, DateTime endDate)
            {
                _pm = pm;
                _startDate = startDate;
                _endDate = endDate;
            }
        }

        [Serializable]
        class StartDateAndEndDateCriteria
        {
            readonly DateTime _startDate = DateTime.MinValue;
            readonly DateTime _endDate = DateTime.MinValue;
            readonly bool _isCalendar;

            public DateTime StartDate
            {
                get { return _startDate; }
            }

            public DateTime EndDate
            {
                get { return _endDate; }
            }

            public bool IsCalendar
            {
                get { return _isCalendar; }
            }

            public StartDateAndEndDateCriteria(DateTime startDate, DateTime endDate, bool isCalendar)
            {
                _startDate = startDate;
                _endDate = endDate;
                _isCalendar = isCalendar;
            }
        }
        #endregion
    }
    
    /// <summary>
    /// Read-only row of a PM cycle. Each internal constructor runs a different Fetch overload, so
    /// which properties hold data depends on the list path that created the row.
    /// </summary>
    [Serializable]
    public class PmCycleInfo : ReadOnlyBase<PmCycleInfo>
    {
        #region Constructors
        private PmCycleInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Used by the pm-filtered list path; it loads due date, pm and description, plus asset,
        /// department and organization.
        /// </summary>
        internal PmCycleInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Used by the date-range path; it loads only due date, pm and description.
        /// </summary>
        internal PmCycleInfo(SafeDataReader dr, bool isCalendar)
        {
            Fetch(dr, isCalendar);
        }

        /// <summary>
        /// Used by the variance path; it loads asset, department, organization, pm and the due-in
        /// text, leaving due date and description at their defaults.
        /// </summary>
        internal PmCycleInfo(SafeDataReader dr, int fetchByVariance)
        {
            Fetch(dr, fetchByVariance);
        }
        #endregion

        #region Business Methods
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Properties
        private static readonly PropertyInfo<DateTime> PmNextDueDateProperty =
            RegisterProperty<DateTime>(c => c.PmNextDueDate);

        public DateTime PmNextDueDate
        {
            // The stored value is exactly what the reader returned; it is converted with
            // Function.ToLocalTime on every read, not at load time.
            get { return Function.ToLocalTime(GetProperty(PmNextDueDateProperty)); }
        }

        private static readonly PropertyInfo<string> PmProperty =
            RegisterProperty<string>(c => c.Pm);

        public string Pm
        {
            get { return GetProperty(PmProperty); }
        }

        private static readonly PropertyInfo<string> PmDescProperty =
            RegisterProperty<string>(c => c.PmDesc);

        public string PmDesc
        {
            get { return GetProperty(PmDescProperty); }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty =
            RegisterProperty<string>(c => c.AssetNumber);

        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationExProperty =
            RegisterProperty<string>(c => c.OrganizationEx);

        public string OrganizationEx
        {
            get { return GetProperty(OrganizationExProperty); }
        }

        private static readonly PropertyInfo<string> DepartmentExProperty =
            RegisterProperty<string>(c => c.DepartmentEx);

        public string DepartmentEx
        {
            get { return GetProperty(DepartmentExProperty); }
        }

        /// <summary>
        /// Holds composed display text, not a date or a number, and only the variance fetch fills
        /// it.
        /// </summary>
        private static readonly PropertyInfo<string> DueInProperty =
          RegisterProperty<string>(c => c.DueIn);
        public string DueIn
        {
            get { return GetProperty(DueInProperty); }
        }
        #endregion
        #region Data Access
        private void Fetch(SafeDataReader dr)
        {
            // Reuses the three-field overload for due date, pm and description, then adds the
            // location and asset fields on top.
            Fetch(dr, true);
            LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
            // Display form is the description followed by the code in brackets. For example,
            // DepartmentDesc "Boiler Room" and Department "D12" give "Boiler Room [D12]".
            LoadProperty(DepartmentExProperty, string.Format("{0} [{1}]", dr.GetString("DepartmentDesc"), dr.GetString("Department")));
            LoadProperty(OrganizationExProperty, string.Format("{0} [{1}]", dr.GetString("OrganizationDesc"), dr.GetString("Organization")));
        }

        /// <summary>
        /// Reads the PmNextDueDate, Pm and PmDesc columns, so any procedure whose rows reach this
        /// overload must return all three.
        /// </summary>
        private void Fetch(SafeDataReader dr, bool isCalendar)
        {
            LoadProperty(PmNextDueDateProperty, dr.GetDateTime("PmNextDueDate"));
            LoadProperty(PmProperty, dr.GetString("Pm"));
            LoadProperty(PmDescProperty, dr.GetString("PmDesc"));
        }

        /// <summary>
        /// Reads asset, location and pm columns like the pm-filtered path, then builds DueIn from
        /// the OverDue and DueIn text columns.
        /// </summary>
        private void Fetch(SafeDataReader dr, int fetchByVariance)
        {            
            LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
            LoadProperty(DepartmentExProperty, string.Format("{0} [{1}]", dr.GetString("DepartmentDesc"), dr.GetString("Department")));
            LoadProperty(OrganizationExProperty, string.Format("{0} [{1}]", dr.GetString("OrganizationDesc"), dr.GetString("Organization")));
            LoadProperty(PmProperty, dr.GetString("Pm"));
            // There are three cases. With both columns non-empty, OverDue "5" and DueIn "2" give
            // "Overdue by: 5, Due in: 2". With OverDue empty the result is "Due in: 2", or just
            // "Due in: " when DueIn is also empty. With OverDue "5" and DueIn empty the result is
            // "Overdue by: 5". The outer string.Format only passes the chosen text through.
            LoadProperty(DueInProperty, string.Format("{0}", !string.IsNullOrEmpty(dr.GetString("OverDue")) && !string.IsNullOrEmpty(dr.GetString("DueIn")) ? "Overdue by: " + dr.GetString("OverDue") + ", Due in: " + dr.GetString("DueIn") : string.IsNullOrEmpty(dr.GetString("OverDue")) ? "Due in: " + dr.GetString("DueIn") : "Overdue by: "+dr.GetString("OverDue")));            
        }
        #endregion
    }
    [Serializable]
    public class PmCycleInfoList : ReadOnlyListBase<PmCycleInfoList, PmCycleInfo>
    {
        #region Factory Methods

        private PmCycleInfoList()
        {
            /* require use of factory methods */
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Date-range factory; rows built by this path carry only due date, pm and description.
        /// </summary>
        public static PmCycleInfoList GetInfoList(DateTime startDate, DateTime endDate, bool isCalendar)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PmCycleInfoList"));
            StartDateAndEndDateCriteria criteria = new StartDateAndEndDateCriteria(startDate, endDate, isCalendar);
            return DataPortal.Fetch<PmCycleInfoList>(criteria);
        }

        public static PmCycleInfoList GetInfoList(string pm, DateTime startDate, DateTime endDate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PmCycleInfoList"));
            // The Criteria type routes to the fetch that builds rows with asset, department and
            // organization filled in.
            Criteria criteria = new Criteria(pm, startDate, endDate);
            return DataPortal.Fetch<PmCycleInfoList>(criteria);
        }

        /// <summary>
        /// Fills a VarianceCriteria through its public setters rather than a constructor, then
        /// fetches through the data portal.
        /// </summary>
        public static PmCycleInfoList GetInfoListByVariance(int DateCycleVariance, decimal NonDateCycleVariance)
        {            
            VarianceCriteria criteria = new VarianceCriteria();
            criteria.DateCycleVariance = DateCycleVariance;
            criteria.NonDateCycleVariance = NonDateCycleVariance;
            return DataPortal.Fetch<PmCycleInfoList>(criteria);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Date-range load from faster.AssetPmCycleGet, with the same start, end and calendar
        /// parameters as the date-cycle list.
        /// </summary>
        private void DataPortal_Fetch(StartDateAndEndDateCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_StartDate", Function.ToUtc(criteria.StartDate)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_EndDate", Function.ToUtc(criteria.EndDate)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsCalendar", criteria.IsCalendar));
                    // Rows are limited to the current user only when the identity is a
                    // ZENNOTIAIdentity; otherwise @p_UserID is not sent and the procedure is called
                    // without it.
                    ZENNOTIAIdentity user = ApplicationContext.User.Identity as ZENNOTIAIdentity;
                    if (user != null)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", user.UserId));
                    }
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // The criteria's IsCalendar flag goes to the bool constructor, which
                            // runs the three-field Fetch overload.
                            Add(new PmCycleInfo(dr, criteria.IsCalendar));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Pm-filtered load from faster.AssetPmCycleGet; the user filter follows the same rule as
        /// the date-range path.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", criteria.Pm));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_StartDate", Function.ToUtc(criteria.StartDate)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_EndDate", Function.ToUtc(criteria.EndDate)));
                    ZENNOTIAIdentity user = ApplicationContext.User.Identity as ZENNOTIAIdentity;
                    if (user != null)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", user.UserId));
                    }
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // The single-argument constructor loads due date, pm and description,
                            // and also asset, department and organization.
                            Add(new PmCycleInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// The variance load calls its own procedure, faster.AssetPmCycleGetByVariance, with an int
        /// date-cycle variance and a decimal non-date-cycle variance.
        /// </summary>
        private void DataPortal_Fetch(VarianceCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmCycleGetByVariance"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleVariance", criteria.DateCycleVariance));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_NonDateCycleVariance", criteria.NonDateCycleVariance));
                    ZENNOTIAIdentity user = ApplicationContext.User.Identity as ZENNOTIAIdentity;
                    if (user != null)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", user.UserId));
                    }
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // The int argument picks the overload that reads the location columns
                            // and builds the DueIn text.
                            Add(new PmCycleInfo(dr, 1));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

        #region Criteria
        /// <summary>
        /// Shares its name with the criteria in PmDateCycleInfoList, but as a separate nested class
        /// it is a distinct type, so each list's data portal only accepts its own instances.
        /// </summary>
        [Serializable]
        class Criteria
        {
            readonly string _pm = string.Empty;
            readonly DateTime _startDate = DateTime.MinValue;
            readonly DateTime _endDate = DateTime.MinValue;

            public string Pm
            {
                get { return _pm; }
            }

            public DateTime StartDate
            {
                get { return _startDate; }
            }

            public DateTime EndDate
            {
                get { return _endDate; }
            }

            public Criteria(string pm, DateTime startDate, DateTime endDate)
            {
                _pm = pm;
                _startDate = startDate;
                _endDate = endDate;
            }
        }

        [Serializable]
        class StartDateAndEndDateCriteria
        {
            readonly DateTime _startDate = DateTime.MinValue;
            readonly DateTime _endDate = DateTime.MinValue;
            readonly bool _isCalendar;

            public DateTime StartDate
            {
                get { return _startDate; }
            }

            public DateTime EndDate
            {
                get { return _endDate; }
            }

            public bool IsCalendar
            {
                get { return _isCalendar; }
            }

            public StartDateAndEndDateCriteria(DateTime startDate, DateTime endDate, bool isCalendar)
            {
                _startDate = startDate;
                _endDate = endDate;
                _isCalendar = isCalendar;
            }
        }

        /// <summary>
        /// Unlike the other criteria it derives from CriteriaBase and uses registered properties.
        /// Its values live in the managed property store and are set after construction through
        /// public setters.
        /// </summary>
        [Serializable]
        class VarianceCriteria : CriteriaBase<PmCycleInfoList.VarianceCriteria>
        {
            public static readonly PropertyInfo<int> DateCycleVarianceProperty =
            RegisterProperty<int>(c => c.DateCycleVariance);

            public int DateCycleVariance
            {
                get { return ReadProperty(DateCycleVarianceProperty); }
                // The setter uses LoadProperty, which stores the value directly without running
                // rules; the factory depends on this setter to fill the criteria before fetching.
                set { LoadProperty(DateCycleVarianceProperty, value); }
            }

            public static readonly PropertyInfo<decimal> NonDateCycleVarianceProperty =
            RegisterProperty<decimal>(c => c.NonDateCycleVariance);

            public decimal NonDateCycleVariance
            {
                get { return ReadProperty(NonDateCycleVarianceProperty); }
                set { LoadProperty(NonDateCycleVarianceProperty, value); }
            }

        }
        #endregion
    }
}
