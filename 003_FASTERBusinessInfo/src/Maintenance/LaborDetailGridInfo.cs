namespace FASTER.BusinessInfo.Maintenance
{
    using System;
    using System.Security;
    using Csla;
    using FASTER.Application.Common;

    /// <summary>
    /// Maint.LaborDetailGridInfo (read only object).<br/>
    /// This is a generated base class of <see cref="LaborDetailGridInfo"/> business object.
    /// This class is a root object.
    /// </summary>

    [Serializable]
    public class LaborDetailGridInfo : ReadOnlyBase<LaborDetailGridInfo>
    {

        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="RepairID"/> property.
        /// </summary>
        internal static PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);

        /// <summary>
        /// Gets the Repair Id value.
        /// </summary>
        /// <value>The Repair Id value.</value>
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="LaborID"/> property.
        /// </summary>
        internal static PropertyInfo<int> LaborIDProperty = RegisterProperty<int>(c => c.LaborID);

        /// <summary>
        /// Gets the Labor Id value.
        /// </summary>
        /// <value>The Labor Id value</value>
        public int LaborID
        {
            get { return GetProperty(LaborIDProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="TechnicianID"/> property.
        /// </summary>
        internal static PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(c => c.TechnicianID);

        /// <summary>
        /// Gets the TechnicianIDValue.
        /// </summary>
        /// <value>The Technician Id value.</value>
        public int TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="MaintShopDescEx"/> property.
        /// </summary>
        internal static PropertyInfo<string> MaintShopDescExProperty = RegisterProperty<string>(c => c.MaintShopDescEx);

        /// <summary>
        /// Gets the MaintShopDescEx value.
        /// </summary>
        /// <value>Describes the MaintShopDescExProperty value</value>
        public string MaintShopDescEx
        {
            get { return GetProperty(MaintShopDescExProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="LaborShiftDesc"/> property.
        /// </summary>
        internal static PropertyInfo<string> LaborShiftDescProperty = RegisterProperty<string>(c => c.LaborShiftDesc);

        /// <summary>
        /// Gets the Labor Shift Desc value.
        /// </summary>
        /// <value>The Labor Shift Desc value.</value>
        public string LaborShiftDesc
        {
            get { return GetProperty(LaborShiftDescProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="HoursProperty"/> property.
        /// </summary>
        internal static PropertyInfo<decimal> HoursProperty = RegisterProperty<decimal>(c => c.Hours);

        /// <summary>
        /// Gets the Hours value.
        /// </summary>
        /// <value>The Hours value.</value>
        public decimal Hours
        {
            get { return GetProperty(HoursProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="OverTimeHoursProperty"/> property.
        /// </summary>
        internal static PropertyInfo<decimal> OverTimeHoursProperty = RegisterProperty<decimal>(c => c.OverTimeHours);

        /// <summary>
        /// Gets the OverTimeHours value.
        /// </summary>
        /// <value>The OverTimeHours value.</value>
        public decimal OverTimeHours
        {
            get { return GetProperty(OverTimeHoursProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="BillableRateProperty"/> property.
        /// </summary>
        internal static PropertyInfo<decimal> BillableRateProperty = RegisterProperty<decimal>(c => c.BillableRate);

        /// <summary>
        /// Gets the BillableRateProperty value.
        /// </summary>
        /// <value>The BillableRateProperty value.</value>
        public decimal BillableRate
        {
            get { return GetProperty(BillableRateProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="RateModifierProperty"/> property.
        /// </summary>
        internal static PropertyInfo<string> RateModifierProperty = RegisterProperty<string>(c => c.RateModifier);

        /// <summary>
        /// Gets the Rate Modifier value.
        /// </summary>
        /// <value>Represents the Rate Modifier property.</value>
        public string RateModifier
        {
            get { return GetProperty(RateModifierProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="TechnicianNameProperty"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> TechnicianNameProperty = RegisterProperty<string>(c => c.TechnicianName);

        /// <summary>
        /// Gets the TechnicianName value.
        /// </summary>
        /// <value>The TechnicianName value.</value>
        public string TechnicianName
        {
            get { return GetProperty(TechnicianNameProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="StartDateTimeProperty"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> StartDateTimeProperty = RegisterProperty<DateTime>(c => c.StartDateTime);

        /// <summary>
        /// Gets the Start Date Time.
        /// </summary>
        /// <value>The  Start Date Time.</value>
        public DateTime StartDateTime
        {
            get
            {
                // The stored value is kept as read from the database and converted on every read.
                // EndDateTime is computed from the same unconverted start, so both getters apply
                // the conversion once.
                return Function.ToLocalTime(GetProperty(StartDateTimeProperty));
            }
        }
        /// <summary>
        /// Maintains metadata about <see cref="EndDateTimeProperty"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> EndDateTimeProperty = RegisterProperty<DateTime>(c => c.EndDateTime);

        /// <summary>
        /// Gets the End Date Time.
        /// </summary>
        /// <value>The End Date Time.</value>
        public DateTime EndDateTime
        {
            get
            {
                return Function.ToLocalTime(GetProperty(EndDateTimeProperty));
            }
        }
        /// <summary>
        /// Maintains metadata about <see cref="FlatRateCostProperty"/> property.
        /// </summary>
        internal static PropertyInfo<decimal> FlatRateCostProperty = RegisterProperty<decimal>(c => c.FlatRateCost);

        /// <summary>
        /// Gets the FlatRateCostProperty value.
        /// </summary>
        /// <value>The flat cost rate.</value>
        public decimal FlatRateCost
        {
            get { return GetProperty(FlatRateCostProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TotalCost"/> property.
        /// </summary>
        internal static PropertyInfo<decimal> TotalCostProperty = RegisterProperty<decimal>(c => c.TotalCost);

        /// <summary>
        /// Gets the TotalCost value.
        /// </summary>
        /// <value>Represents hourly to rate cost.</value>
        public decimal TotalCost
        {

            get { return GetProperty(TotalCostProperty); }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Prevents a default instance of the <see cref="LaborDetailGridInfo"/> class from being created.
        /// </summary>
        private LaborDetailGridInfo()
        {
            /* require use of factory method */
        }

        /// <summary>
        /// Factory method. Loads a <see cref="LaborDetailGridInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The <see cref="NullableDataReader"/> to read from.</param>
        internal LaborDetailGridInfo(NullableDataReader rdr)
        {
            this.Fetch(rdr);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// The data access to fetch all records.
        /// </summary>
        /// <param name="rdr">The record from the database.</param>
        private void Fetch(NullableDataReader rdr)
        {
            this.LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            this.LoadProperty(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
            // Combines the description and code as "desc [code]". For example, "Body Shop" and
            // "B1" give "Body Shop [B1]". A null value formats as empty, so a missing code yields
            // "Body Shop []".
            this.LoadProperty(MaintShopDescExProperty, string.Format("{0} [{1}]", rdr.GetNullableString("MaintShopDesc"), rdr.GetNullableString("MaintShop")));
            this.LoadProperty(LaborShiftDescProperty, rdr.GetNullableString("LaborShiftDesc"));
            this.LoadProperty(LaborIDProperty, rdr.GetInt32("LaborID"));
            this.LoadProperty(StartDateTimeProperty, rdr.GetDateTime("StartDateTime"));
            this.LoadProperty(HoursProperty, rdr.GetDecimal("Hours"));
            this.LoadProperty(OverTimeHoursProperty, rdr.GetDecimal("OvertimeHours"));
            // End time is derived from the raw stored start and the sum of regular and overtime
            // hours. For example, Hours 2 and OverTimeHours 1.5 pass 3.5 hours to CalcEndDate.
            // This line must stay after both hour properties and the start have been loaded,
            // because it reads them back.
            this.LoadProperty(EndDateTimeProperty, FASTER.Application.Common.Function.CalcEndDate(this.ReadProperty(StartDateTimeProperty), this.ReadProperty(HoursProperty) + this.ReadProperty(OverTimeHoursProperty)));
            this.LoadProperty(BillableRateProperty, rdr.GetDecimal("BillableRate"));
            // RateModifier is read as a non-nullable string, unlike the description fields above,
            // which use the nullable reader.
            this.LoadProperty(RateModifierProperty, rdr.GetString("RateModifier"));
            this.LoadProperty(FlatRateCostProperty, rdr.GetDecimal("FlatRateCost"));
            this.LoadProperty(TotalCostProperty, rdr.GetDecimal("TotalCost"));

       
        }
        #endregion
    }
    /// <summary>
    /// Maint.LaborDetailGridInfoList (read only list).<br/>
    /// This is a generated base class of <see cref="LaborDetailGridInfoList"/> business object.
    /// </summary>
    [Serializable]
    public class LaborDetailGridInfoList : ReadOnlyListBase<LaborDetailGridInfoList, LaborDetailGridInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="LaborDetailGridInfoList"/> class.
        /// </summary>
        private LaborDetailGridInfoList()
        {
            /* require use of factory methods */
        }
        #endregion

        #region Exists Methods

        /// <summary>
        /// Determines whether this instance can get object the specified search term.
        /// </summary>
        /// <returns><c>true</c> if this instance can get object the specified search term; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;

        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="LaborDetailGridInfoList"/> collection.
        /// </summary>
        /// <param name="repairID">The repair ID.</param>
        /// <param name="technicanID">The technican ID.</param>
        /// <param name="pageIndex">The page index.</param>
        /// <param name="pageSize">The page size.</param>
        /// <param name="sortExpression">The sort expression.</param>
        /// <returns>A reference to the fetched <see cref="LaborDetailGridInfoList"/> collection.</returns>
        public static LaborDetailGridInfoList GetInfoList(int repairID, int technicanID, int pageIndex, int pageSize, string sortExpression)
        {
            if (!LaborDetailGridInfoList.CanGetObject())
            {
                // CanGetObject always returns true here, so this branch is the single hook for any
                // future permission rule.
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "LaborGridInfoList"));
            }

            // Paging and sort values travel with the criteria to the data portal. GetTotalRecords
            // gives the matching row count for building pager controls.
            return DataPortal.Fetch<LaborDetailGridInfoList>(new CriteriaRepaircost(repairID, technicanID, pageIndex, pageSize, sortExpression)); ;


        }

        /// <summary>
        /// Gets the total number of labor detail records.
        /// </summary>
        /// <param name="repairID">The repair ID.</param>
        /// <param name="technicianID">The technician ID.</param>
        /// <returns>The total number of records.</returns>
        public static int GetTotalRecords(int repairID, int technicianID)
        {
            // Runs as a separate command, so the total and the page are read in two round trips
            // and may differ if rows change in between.
            return DataPortal.Execute<TotalRecordsCommand>(new TotalRecordsCommand(repairID, technicianID)).TotalRecords;
        }

        #endregion


        #region Data Access Portal - FETCH

        /// <summary>
        /// Loads a <see cref="LaborDetailGridInfoList"/> collection from the database.
        /// </summary>
        /// <param name="criteria">The repair, technician, paging and sort criteria.</param>
        private void DataPortal_Fetch(CriteriaRepaircost criteria)
        {
            // List change notifications are suspended and the read-only lock is lifted so Add can
            // fill the list. Both are restored after loading, in reverse order.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.LaborDetailGridGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", criteria.RepairID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", criteria.TechnicianID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PageSize", criteria.PageSize));
                    // PageIndex is sent under the name @p_PageNum. The procedure decides whether
                    // it counts from zero or one.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PageNum", criteria.PageIndex));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SortExpression", criteria.SortExpression));


                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Each row becomes one item, in the order the procedure returns them.
                        // Sorting and paging are done by the procedure, not here. An empty page
                        // simply leaves the list empty.
                        while (dr.Read())
                        {
                            this.Add(new LaborDetailGridInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;

        }
        #endregion

        #region Nested Classes
        /// <summary>
        /// Criteria for fetching a page of the Labor Detail Grid.
        /// </summary>
        [Serializable]
        private class CriteriaRepaircost
        {
            private readonly int _repairID;
            private readonly int _technicianID;
            private int _pageIndex;
            private int _pageSize;
            private string _sortExpression;

            /// <summary>
            /// Gets the reference to repairID.
            /// </summary>
            public int RepairID
            {
                get { return _repairID; }
            }

            /// <summary>
            /// Gets the reference to technicianID.
            /// </summary>
            public int TechnicianID
            {
                get { return _technicianID; }
            }

            /// <summary>
            /// Gets or sets the page index.
            /// </summary>
            public int PageIndex
            {
                get { return _pageIndex; }
                set { _pageIndex = value; }
            }

            /// <summary>
            /// Gets or sets the page size.
            /// </summary>
            public int PageSize
            {
                get { return _pageSize; }
                set { _pageSize = value; }
            }

            /// <summary>
            /// Gets or sets the sort expression.
            /// </summary>
            public string SortExpression
            {
                get { return _sortExpression; }
                set { _sortExpression = value; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="CriteriaRepaircost"/> class.
            /// </summary>
            /// <param name="repairID">The repair ID.</param>
            /// <param name="technicianID">The technician ID.</param>
            /// <param name="pageIndex">The page index.</param>
            /// <param name="pageSize">The page size.</param>
            /// <param name="sortExpression">The sort expression.</param>
            public CriteriaRepaircost(int repairID, int technicianID, int pageIndex, int pageSize, string sortExpression)
            {
                _repairID = repairID;
                _technicianID = technicianID;
                _pageIndex = pageIndex;
                _pageSize = pageSize;
                // An empty sort string is not stored, so the procedure receives null and applies
                // its own default order.
                if (sortExpression != string.Empty)
                {
                    _sortExpression = sortExpression;
                }
            }
        }

        /// <summary>
        /// Criteria for Get the total number of Labor Grid 
        /// </summary>
        [Serializable]
        private class TotalRecordsCommand : CommandBase<TotalRecordsCommand>
        {
            private readonly int _repairID;
            private readonly int _technicianID;
            /// <summary>
            /// Gets the reference to repairID.
            /// </summary>
            /// <value>Represents a reference to repairID.</value>
            public int RepairID
            {
                get { return _repairID; }
            }

            private int _totalRecords;
            /// <summary>
            /// Gets the reference to technicianID.
            /// </summary>
            /// <value>Represents a reference to technicianID.</value>
            public int TechnicianID
            {
                get { return _technicianID; }
            }

            /// <summary>
            /// Gets the total no. of records.
            /// </summary>
            /// <value>It represents the total no. of records.</value>
            public int TotalRecords
            {
                get { return _totalRecords; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="TotalRecordsCommand"/> class.
            /// </summary>
            /// <param name="repairID">The repair ID.</param>
            /// <param name="technicianID">The technician ID.</param>
            public TotalRecordsCommand(int repairID, int technicianID)
            {
                _repairID = repairID;
                _technicianID = technicianID;
            }

            /// <summary>
            /// Loads the object from database.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Uses the same procedure as the grid fetch, but sets @p_GetTotalRecords and
                    // omits the paging and sort parameters. The count is therefore taken over all
                    // rows for the repair and technician, not just one page.
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.LaborDetailGridGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", this.RepairID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", this.TechnicianID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_GetTotalRecords", true));


                        // The first column of the first row is expected to be an int. A null
                        // result, meaning no rows, leaves TotalRecords at 0.
                        object result = cmd.ExecuteScalar();
                        if (result != null)
                            _totalRecords = (int)result;
                    }
                }
            }
        }


        #endregion
    }
}
