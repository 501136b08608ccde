using System;
using System.Security;
using System.Data;
using System.Linq;
using FASTER.Application.Common;
using Csla;
using Csla.Serialization;

namespace FASTER.BusinessInfo.Maintenance 
{
    /// <summary>
    /// A read only object which holds the costs of a repair.
    /// </summary>
    [Serializable()]
    public class RepairCostInfo : ReadOnlyBase<RepairCostInfo>
	{
        /// <summary>
        /// RepairID property. It is the underlying field for the RepairID public propery.
        /// </summary>
        public static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        /// <summary>
        /// Gets the RepairID.
        /// </summary>
        /// <value>RepairID of the RepairCost.</value>
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
            private set { LoadProperty(RepairIDProperty, value); }
        }


        /// <summary>
        /// LaborCost property. It is the underlying field for the LaborCost public propery.
        /// </summary>
        public static readonly PropertyInfo<decimal> LaborCostProperty = RegisterProperty<decimal>(c => c.LaborCost);
        /// <summary>
        /// Gets the LaborCost.
        /// </summary>
        public decimal LaborCost
        {
            get { return GetProperty(LaborCostProperty); }
            private set { LoadProperty(LaborCostProperty, value); }
        }

        /// <summary>
        /// PartsIssueCost property. It is the underlying field for the PartsIssueCost public propery.
        /// </summary>
        public static readonly PropertyInfo<decimal> PartsIssueCostProperty = RegisterProperty<decimal>(c => c.PartsIssueCost);
        /// <summary>
        /// Gets the PartsIssueCost.
        /// </summary>
        /// <value>PartsIssueCost of the RepairCost.</value>
        public decimal PartsIssueCost
        {
            get { return GetProperty(PartsIssueCostProperty); }
            private set { LoadProperty(PartsIssueCostProperty, value); }
        }

        /// <summary>
        /// SubletCost property. It is the underlying field for the SubletCost public propery.
        /// </summary>
        public static readonly PropertyInfo<decimal> SubletCostProperty = RegisterProperty<decimal>(c => c.SubletCost);
        /// <summary>
        /// Gets the SubletCost.
        /// </summary>
        /// <value>SubletCost of the RepairCost.</value>
        public decimal SubletCost
        {
            get { return GetProperty(SubletCostProperty); }
            private set { LoadProperty(SubletCostProperty, value); }
        }

        /// <summary>
        /// RepairCost property. It is the underlying field for the RepairCost public propery.
        /// </summary>
        public static readonly PropertyInfo<decimal> RepairCostProperty = RegisterProperty<decimal>(c => c.RepairCost);
        /// <summary>
        /// Gets the RepairCost.
        /// </summary>
        /// <value>RepairCost of the RepairCost.</value>
        public decimal RepairCost
        {
            get { return GetProperty(RepairCostProperty); }
            private set { LoadProperty(RepairCostProperty, value); }
        }

        /// <summary>
        /// AdjustmentCost property. It is the underlying field for the AdjustmentCost public propery.
        /// </summary>
        public static readonly PropertyInfo<decimal> AdjustmentCostProperty = RegisterProperty<decimal>(c => c.AdjustmentCost);
        /// <summary>
        /// Gets the AdjustmentCost.
        /// </summary>
        /// <value>AdjustmentCost of the RepairCost.</value>
        public decimal AdjustmentCost
        {
            get { return GetProperty(AdjustmentCostProperty); }
            private set { LoadProperty(AdjustmentCostProperty, value); }
        }

        private RepairCostInfo()
        {
            // prevent direct creation
        }

        internal RepairCostInfo(RepairInfo repairInfo)
        {
            // Used by RepairCostInfoList to build children in memory from data it already holds,
            // without a separate data portal call per repair.
            Fetch(repairInfo);
        }

        protected override object GetIdValue()
        {
            // RepairID serves as the identity for equality, so cost objects built from the same
            // repair compare as the same.
            return this.ReadProperty(RepairIDProperty);
        }

        /// <summary>
        /// Determines whether the current user can retrieve the RepairCost and its properties according to the Role-Based Authorization settings.
        /// </summary>
        /// <returns>true if allowed, false if not</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns RepairCostInfo for the given RepairInfo.
        /// </summary>
        public static RepairCostInfo GetInfo(RepairInfo repairInfo)
		{
            if (!CanGetObject())
            {
                throw new SecurityException("User is not allowed to view a RepairInfo");
            }
            return DataPortal.Fetch<RepairCostInfo>(repairInfo);
        }

        /// <summary>
        /// Returns RepairCostInfo for the given costs.
        /// </summary>
        public static RepairCostInfo GetInfo(decimal subletCost, decimal laborCost, decimal partsIssueCost, decimal repairCost, decimal adjustmentCost)
        {
            if (!CanGetObject())
            {
                throw new SecurityException("User is not allowed to view a RepairInfo");
            }
            // The given amounts are copied as they stand; nothing is recalculated, so RepairCost
            // need not equal the sum of the other costs.
            return DataPortal.Fetch<RepairCostInfo>(new CostCriteria{SubletCost = subletCost, LaborCost = laborCost, PartsIssueCost = partsIssueCost, RepairCost = repairCost, AdjustmentCost = adjustmentCost});
        }

        private void DataPortal_Fetch(RepairInfo repairInfo)
        {
            Fetch(repairInfo);
        }

        private void DataPortal_Fetch(CostCriteria costCriteria)
        {
            Fetch(costCriteria);
        }

        private void Fetch(RepairInfo repairInfo)
        {
            // Every cost property starts at zero on a new object, and the loops below rely on that
            // because they accumulate with +=.
            RepairID = repairInfo.RepairID;

            // get labor data
            foreach (var item in repairInfo.LaborInfoList)
            {
                // A flat-rate type takes precedence, so overtime on a flat-rate line is never
                // priced.
                if (item.LaborFlatRateTypeID != null)
                {
                    decimal flatRateLabor = Convert.ToDecimal(item.Rate);

                    // Flat-rate labor ignores hours and overtime. Type 1 treats Rate as the
                    // finished amount; any other type multiplies Rate by HourlyRate. Either way
                    // the result is rounded to 3 places, e.g. Rate 2.5 at HourlyRate 80 gives
                    // 200.000.
                    LaborCost += item.LaborFlatRateTypeID == (int)LaborFlatRateType.RateInAmount ? Math.Round(flatRateLabor, 3) : Math.Round(item.HourlyRate * flatRateLabor, 3);
                    continue;
                }
                else if (item.OvertimeHours > 0)
                {
                    if (item.OvertimeMultiplier > 0)
                    {
                        // Overtime hours are charged at HourlyRate times the multiplier, on top of
                        // regular hours. For example, 8 h plus 2 OT h at 50 with multiplier 1.5
                        // gives 400 + 150 = 550.
                        LaborCost += (item.Hours * item.HourlyRate) + (item.OvertimeHours * item.HourlyRate * (item.OvertimeMultiplier));
                        continue;
                    }
                    // With no positive multiplier, overtime is charged at the plain rate, e.g. (8
                    // + 2) × 50 = 500.
                    LaborCost += (item.Hours + item.OvertimeHours) * item.HourlyRate;
                    continue;
                }
                LaborCost += (item.Hours * item.HourlyRate);
            }

            // get parts issue data
            foreach (var item in repairInfo.PartsIssueInfoList)
            {
                // Only issues with a positive net quantity count. A fully returned or zero issue
                // adds nothing, not even its other charges.
                if (item.NetIssuedQty > 0)
                {
                    // The other charges for each issue are summed as UnitCost × Qty + TaxCost. An
                    // empty charge list sums to 0.
                    decimal partsIssueCharges = PartIssueOtherChargeInfoList.GetAvgPartIssueOtherChargeInfoList(item.PartsIssueID).Sum(partIssueOtherChargeInfo => (partIssueOtherChargeInfo.UnitCost * partIssueOtherChargeInfo.Qty) + partIssueOtherChargeInfo.TaxCost);
                    // Markup is a fraction: 0.10 scales the charges by 1.10.
                    partsIssueCharges *= 1 + item.Markup;
                    // Unit, shipping and tax are rounded to 5 places before quantity and markup
                    // are applied. For example, unit 12.345678 becomes 12.34568; × 2 = 24.69136; +
                    // shipping 5 + tax 2 = 31.69136; × 1.10 = 34.860496; then the marked-up other
                    // charges are added.
                    PartsIssueCost += (Math.Round(item.UnitCost, 5) * item.NetIssuedQty +
                                       Math.Round(item.ShippingCost, 5) + Math.Round(item.TaxCost, 5)) * (1 + item.Markup) +
                                      partsIssueCharges;
                }
            }

            // get sublet issue data
            foreach (var item in repairInfo.SubletInfoList)
            {
                // Markup is added only when positive, so a zero or negative markup never lowers
                // the sublet below subtotal plus tax. For example, subtotal 100 and tax 8 with
                // markup 0.2 gives 21.6 + 108 = 129.6.
                if (item.Markup > 0)
                {
                    SubletCost += ((item.SubTotalCost + item.TaxCost) * item.Markup) + (item.SubTotalCost + item.TaxCost);
                    continue;
                }
                SubletCost += item.SubTotalCost + item.TaxCost;
            }

            // This must run after all three loops. RepairCost is the sum of labor, parts and
            // sublet only; AdjustmentCost is left at its default of 0 on this path.
            RepairCost = LaborCost + PartsIssueCost + SubletCost;
        }

        private void Fetch(CostCriteria criteria)
        {
            SubletCost = criteria.SubletCost;
            LaborCost = criteria.LaborCost;
            PartsIssueCost = criteria.PartsIssueCost;
            RepairCost = criteria.RepairCost;
            AdjustmentCost = criteria.AdjustmentCost;
        }

        /// <summary>
        /// This carries precomputed amounts through the data portal for the overload that accepts
        /// the costs directly.
        /// </summary>
        [Serializable]
        private class CostCriteria : CriteriaBase<CostCriteria>
        {
            public static readonly PropertyInfo<decimal> SubletCostProperty = RegisterProperty<decimal>(c => c.SubletCost);
            public decimal SubletCost
            {
                get { return ReadProperty(SubletCostProperty); }
                set { LoadProperty(SubletCostProperty, value); }
            }

            public static readonly PropertyInfo<decimal> LaborCostProperty = RegisterProperty<decimal>(c => c.LaborCost);
            public decimal LaborCost
            {
                get { return ReadProperty(LaborCostProperty); }
                set { LoadProperty(LaborCostProperty, value); }
            }

            public static readonly PropertyInfo<decimal> PartsIssueCostProperty = RegisterProperty<decimal>(c => c.PartsIssueCost);
            public decimal PartsIssueCost
            {
                get { return ReadProperty(PartsIssueCostProperty); }
                set { LoadProperty(PartsIssueCostProperty, value); }
            }

            public static readonly PropertyInfo<decimal> RepairCostProperty = RegisterProperty<decimal>(c => c.RepairCost);
            public decimal RepairCost
            {
                get { return ReadProperty(RepairCostProperty); }
                set { LoadProperty(RepairCostProperty, value); }
            }

            public static readonly PropertyInfo<decimal> AdjustmentCostProperty = RegisterProperty<decimal>(c => c.AdjustmentCost);
            public decimal AdjustmentCost
            {
                get { return ReadProperty(AdjustmentCostProperty); }
                set { LoadProperty(AdjustmentCostProperty, value); }
            }
        }
    }

    /// <summary>
    /// A read only collection which holds a list of RepairCostInfo.
    /// </summary>
    [Serializable()]
    public class RepairCostInfoList : ReadOnlyListBase<RepairCostInfoList, RepairCostInfo>
	{
        private RepairCostInfoList()
        {
            // prevent direct creation
        }

        /// <summary>
        /// Determines whether the current user can retrieve the RepairCostInfo and its properties according to the Role-Based Authorization settings.
        /// </summary>
        /// <returns>true if allowed, false if not</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns an RepairCostInfoList.
        /// </summary>
        public static RepairCostInfoList GetInfoList(RepairInfoList repairInfoList)
		{
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RepairCostInfoList"));
            }
            return DataPortal.Fetch<RepairCostInfoList>(repairInfoList);
        }

        private void DataPortal_Fetch(RepairInfoList repairInfoList)
        {
            // List-changed events are suppressed while loading so that bound consumers are not
            // notified once per added item.
            RaiseListChangedEvents = false;
            // The list must be writable for Add to succeed, and it is locked again once loading is
            // done.
            IsReadOnly = false;

            // One cost object is created per repair, in the same order as the source list.
            foreach (RepairInfo item in repairInfoList)
            {
                Add(new RepairCostInfo(item));
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }

    /// <summary>
    /// A read only object which holds a RepairGrid row.
    /// </summary>
    [Serializable]
    public class RepairGridInfo : ReadOnlyBase<RepairGridInfo>
    {
        internal static PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        /// <summary>
        /// Gets the RepairID of the RepairGrid.
        /// </summary>
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
        }

        internal static PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        /// <summary>
        /// Gets the DocumentID of the RepairGrid.
        /// </summary>
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }

        internal static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// Gets the CreatedDate of the RepairGrid.
        /// </summary>
        public DateTime CreatedDate
        {
            // The stored value is converted to local time on every read; the raw value stays
            // unchanged.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        internal static PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        /// <summary>
        /// Gets the Status of the RepairGrid.
        /// </summary>
        public string Status
        {
            get { return GetProperty(StatusProperty); }
        }

        internal static PropertyInfo<string> PriorityDescProperty = RegisterProperty<string>(c => c.PriorityDesc);
        /// <summary>
        /// Gets the PriorityDesc of the RepairGrid.
        /// </summary>
        public string PriorityDesc
        {
            get { return GetProperty(PriorityDescProperty); }
        }

        internal static PropertyInfo<string> RepairDescProperty = RegisterProperty<string>(c => c.RepairDesc);
        /// <summary>
        /// Gets the RepairDesc of the RepairGrid.
        /// </summary>
        public string RepairDesc
        {
            get { return GetProperty(RepairDescProperty); }
        }

        private static readonly PropertyInfo<string> TechnicianNameProperty = RegisterProperty<string>(c => c.TechnicianName);
        /// <summary>
        /// Gets the TechnicianName of the RepairGrid.
        /// </summary>
        public string TechnicianName
        {
            get { return GetProperty(TechnicianNameProperty); }
        }

        private static readonly PropertyInfo<decimal> RepairCostProperty = RegisterProperty<decimal>(c => c.RepairCost);
        /// <summary>
        /// Gets the RepairCost of the RepairGrid.
        /// </summary>
        public decimal RepairCost
        {
            get { return GetProperty(RepairCostProperty); }
        }

        internal static PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(c => c.IsBillable);
        /// <summary>
        /// Gets the IsBillable of the RepairGrid.
        /// </summary>
        public bool IsBillable
        {
            get { return GetProperty(IsBillableProperty); }
        }

        private static readonly PropertyInfo<string> AlertCodeProperty = RegisterProperty<string>(c => c.AlertCode);
        /// <summary>
        /// Gets the AlertCode of the RepairGrid.
        /// </summary>
        public string AlertCode
        {
            get { return GetProperty(AlertCodeProperty); }
        }

        private static readonly PropertyInfo<string> AlertDescriptionProperty = RegisterProperty<string>(c => c.AlertDescription);
        /// <summary>
        /// Gets the AlertDescription of the RepairGrid.
        /// </summary>
        public string AlertDescription
        {
            get { return GetProperty(AlertDescriptionProperty); }
        }

        private RepairGridInfo()
        {
            // prevent direct creation
        }

        internal RepairGridInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        private void Fetch(NullableDataReader rdr)
        {
            // Nullable columns go through GetNullableString. RepairDesc and Status are read with
            // GetString and are expected to be present in every row.
            LoadProperty(TechnicianNameProperty, rdr.GetNullableString("TechnicianName"));
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(RepairDescProperty, rdr.GetString("RepairDesc"));
            LoadProperty(StatusProperty, rdr.GetString("Status"));
            LoadProperty(PriorityDescProperty, rdr.GetNullableString("PriorityDesc"));
            LoadProperty(RepairCostProperty, rdr.GetDecimal("RepairCost"));
            LoadProperty(IsBillableProperty, rdr.GetBoolean("IsBillable"));
            LoadProperty(AlertCodeProperty, rdr.GetNullableString("AlertCode"));
            LoadProperty(AlertDescriptionProperty, rdr.GetNullableString("AlertDescription"));
        }
    }

    /// <summary>
    /// A read only collection which holds a list of RepairGrid.
    /// </summary>
    [Serializable()]
    public class RepairGridInfoList : ReadOnlyListBase<RepairGridInfoList, RepairGridInfo>
	{
        /// <summary>
        /// Serializable so that the criteria can cross the data portal boundary.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _documentID;
            private int _pageIndex;
            private int _pageSize;
            /// <summary>
            /// This stays null unless a non-empty sort expression is supplied.
            /// </summary>
            private string _sortExpression;
            private bool _partIssueCostOnly;

            public int DocumentID
            {
                get { return _documentID; }
            }

            public int PageIndex
            {
                get { return _pageIndex; }
                set { _pageIndex = value; }
            }

            public int PageSize
            {
                get { return _pageSize; }
                set { _pageSize = value; }
            }

            public string SortExpression
            {
                get { return _sortExpression; }
                set { _sortExpression = value; }
            }

            public bool PartIssueCostOnly
            {
                get { return _partIssueCostOnly; }
                set { _partIssueCostOnly = value; }
            }

            public Criteria(int documentID, int pageIndex, int pageSize, string sortExpression, bool partIssueCostOnly)
            {
                _documentID = documentID;
                _pageIndex = pageIndex;
                _pageSize = pageSize;

                // An empty sort expression leaves _sortExpression null, so a null is passed to the
                // stored procedure rather than an empty string.
                if (sortExpression != string.Empty)
                {
                    _sortExpression = sortExpression;
                }
                _partIssueCostOnly = partIssueCostOnly;
            }
        }

        private RepairGridInfoList()
        {
            // prevent direct creation
        }

        /// <summary>
        /// Determines whether the current user can retrieve the RepairGridInfo and its properties according to the Role-Based Authorization settings.
        /// </summary>
        /// <returns>true if allowed, false if not</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns an RepairGridInfoList.
        /// </summary>
        public static RepairGridInfoList GetInfoListForWorkOrder(int documentID, int pageIndex, int pageSize, string sortExpression)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RepairGridInfoList"));
            }
            // Work-order grids are fetched with PartIssueCostOnly false; the direct-charge variant
            // differs only in passing true.
            return DataPortal.Fetch<RepairGridInfoList>(new Criteria(documentID, pageIndex, pageSize, sortExpression, false));
        }

        /// <summary>
        /// Returns an RepairGridInfoList.
        /// </summary>
        public static RepairGridInfoList GetInfoListForDirectCharge(int documentID, int pageIndex, int pageSize, string sortExpression)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RepairGridInfoList"));
            }
            return DataPortal.Fetch<RepairGridInfoList>(new Criteria(documentID, pageIndex, pageSize, sortExpression, true));
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            // Events stay off and the list stays writable only for the duration of the load; both
            // are restored at the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // Both the connection and the command are disposed by the using blocks, even if the
            // read throws.
            using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var commandWrapper = dalManager.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGridGet"))
                {
                    commandWrapper.Parameters.Add(dalManager.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    commandWrapper.Parameters.Add(dalManager.CreateParameter("@p_PageSize", criteria.PageSize));
                    // PageIndex is sent as @p_PageNum, so its base, whether zero or one, is
                    // whatever the procedure expects.
                    commandWrapper.Parameters.Add(dalManager.CreateParameter("@p_PageNum", criteria.PageIndex));
                    commandWrapper.Parameters.Add(dalManager.CreateParameter("@p_SortExpression", criteria.SortExpression));
                    commandWrapper.Parameters.Add(dalManager.CreateParameter("@p_PartIssueCostOnly", criteria.PartIssueCostOnly));

                    // The reader is wrapped so that nullable columns can be read through the
                    // Nullable helpers in RepairGridInfo.
                    using (var dr = new NullableDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Rows are added in the order the procedure returns them, which
                            // reflects its sort and paging.
                            Add(new RepairGridInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Returns the total number of records of an RepairGridInfoList.
        /// </summary>
        public static int GetTotalRecords(int documentID)
        {
            // Runs as a command through the data portal, so the count is computed where the data
            // access runs and only the number comes back.
            return DataPortal.Execute(new TotalRecordsCommand(documentID)).TotalRecords;
        }

        /// <summary>
        /// Get the total records for given documnet id.
        /// </summary>
        [Serializable()]
        private class TotalRecordsCommand : CommandBase<TotalRecordsCommand>
        {
            #region Properties

            /// <summary>
            /// The document whose repair rows are counted; it is set once at construction.
            /// </summary>
            private readonly int _documnetID;

            public int DocumnetID
            {
                get { return _documnetID; }
            }

            private int _totalRecords;
            public int TotalRecords
            {
                get { return _totalRecords; }
            }

            #endregion //Properties

            #region Construction

            public TotalRecordsCommand(int documnetID)
            {
                _documnetID = documnetID;
            }

            #endregion //Construction

            #region Server-Side

            protected override void DataPortal_Execute()
            {
                using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    // The same procedure as the grid fetch is used here. With @p_GetTotalRecords
                    // set it is read as a single scalar count, and no paging or sort parameters
                    // are sent.
                    using (var commandWrapper = dalManager.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGridGet"))
                    {
                        commandWrapper.Parameters.Add(dalManager.CreateParameter("@p_DocumentID", _documnetID));
                        commandWrapper.Parameters.Add(dalManager.CreateParameter("@p_GetTotalRecords", true));

                        var value = commandWrapper.ExecuteScalar();
                        // A null result leaves the count at 0.
                        if (value != null)
                        {
                            // The unboxing cast succeeds only for a boxed int. A DBNull or a value
                            // of another numeric type throws InvalidCastException.
                            _totalRecords = (int)value;
                        }
                    }
                }
            }
            #endregion //Server-Side
        }
    }
}
