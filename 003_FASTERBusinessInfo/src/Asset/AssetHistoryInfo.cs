/*
 * Loads one read-only record of per-asset cost and fluid-quantity figures through the CSLA data
 * portal, either for a given month and year or as life-to-date totals. It also offers static
 * helpers that run scalar stored procedures for the year range and a maintenance total. The
 * GetInfo factories build a criteria object whose type picks the matching DataPortal_Fetch
 * overload. Each overload sets IsLifeToDate first, runs a stored procedure and passes the first
 * row to Fetch. Fetch reads the shared columns and derives three sums, and the list class reuses
 * it through the internal constructor.
 */
using System;
using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Business Object.  This is a ReadOnly object that contains the reader for each asset history record.  
    /// </summary>
    [Serializable]
    public class AssetHistoryInfo : ReadOnlyBase<AssetHistoryInfo>
    {
        #region Business Methods
        /// <summary>
        /// Registered property metadata backs every public getter; values are set only through
        /// LoadProperty in the fetch code, so no setter exists that could change a loaded record.
        /// </summary>
        private static readonly PropertyInfo<Int32> HistoryIDProperty = RegisterProperty<Int32>(c => c.HistoryID);
        private static readonly PropertyInfo<Int32> AssetIDProperty = RegisterProperty<Int32>(c => c.AssetID);
        private static readonly PropertyInfo<string> AssetDepartmentProperty = RegisterProperty<string>(c => c.AssetDepartment);
        private static readonly PropertyInfo<Int32> YearProperty = RegisterProperty<Int32>(c => c.Year);
        private static readonly PropertyInfo<Int32> MonthProperty = RegisterProperty<Int32>(c => c.Month);
        private static readonly PropertyInfo<decimal?> AccidentCostProperty = RegisterProperty<decimal?>(c => c.AccidentCost);
        private static readonly PropertyInfo<decimal?> CapitalCostProperty = RegisterProperty<decimal?>(c => c.CapitalCost);
        private static readonly PropertyInfo<decimal?> FuelCostProperty = RegisterProperty<decimal?>(c => c.FuelCost);
        /// <summary>
        /// QtyFuel1, QtyFuel2 and QtyFuel3 are read from columns and also feed the derived
        /// QtyFuelEx total.
        /// </summary>
        private static readonly PropertyInfo<decimal?> QtyFuel1Property = RegisterProperty<decimal?>(c => c.QtyFuel1);
        private static readonly PropertyInfo<decimal?> QtyFuel2Property = RegisterProperty<decimal?>(c => c.QtyFuel2);
        private static readonly PropertyInfo<decimal?> QtyFuel3Property = RegisterProperty<decimal?>(c => c.QtyFuel3);
        /// <summary>
        /// QtyFuelEx, MaintenanceWithRepairCost and RepairWithWarrantyCost have no column of their
        /// own; Fetch computes them from other fields after those fields are loaded.
        /// </summary>
        private static readonly PropertyInfo<decimal?> QtyFuelExProperty = RegisterProperty<decimal?>(c => c.QtyFuelEx);
        private static readonly PropertyInfo<decimal?> QtyOilProperty = RegisterProperty<decimal?>(c => c.QtyOil);
        private static readonly PropertyInfo<decimal?> QtyOtherFluidProperty = RegisterProperty<decimal?>(c => c.QtyOtherFluid);
        private static readonly PropertyInfo<decimal?> MaintenanceCostProperty = RegisterProperty<decimal?>(c => c.MaintenanceCost);
        private static readonly PropertyInfo<decimal?> RepairCostProperty = RegisterProperty<decimal?>(c => c.RepairCost);
        private static readonly PropertyInfo<decimal?> MaintenanceWithRepairCostProperty = RegisterProperty<decimal?>(c => c.MaintenanceWithRepairCost);
        private static readonly PropertyInfo<decimal?> LaborCostProperty = RegisterProperty<decimal?>(c => c.LaborCost);
        private static readonly PropertyInfo<decimal?> OtherCostProperty = RegisterProperty<decimal?>(c => c.OtherCost);
        private static readonly PropertyInfo<decimal?> PartCostProperty = RegisterProperty<decimal?>(c => c.PartCost);
        private static readonly PropertyInfo<decimal?> SubletCostProperty = RegisterProperty<decimal?>(c => c.SubletCost);
        private static readonly PropertyInfo<decimal?> CreditCostProperty = RegisterProperty<decimal?>(c => c.CreditCost);
        private static readonly PropertyInfo<decimal?> WarrantyCostProperty = RegisterProperty<decimal?>(c => c.WarrantyCost);
        private static readonly PropertyInfo<decimal?> RepairWithWarrantyCostProperty = RegisterProperty<decimal?>(c => c.RepairWithWarrantyCost);
        /// <summary>
        /// Not read from any column: the fetch path sets it, and Fetch checks it to decide whether
        /// the identity and period columns are loaded.
        /// </summary>
        private static readonly PropertyInfo<bool> IsLifeToDateProperty = RegisterProperty<bool>(c => c.IsLifeToDate);

        /// <summary>
        /// Get Asset History Info.
        /// </summary>
        public Int32 HistoryID
        {
            // HistoryID, AssetID, AssetDepartment, Year and Month are loaded only for monthly
            // rows; on a life-to-date record they stay unloaded.
            get { return GetProperty<Int32>(HistoryIDProperty); }
        }
        public Int32 AssetID
        {
            get { return GetProperty<Int32>(AssetIDProperty); }
        }
        public string AssetDepartment
        {
            get { return GetProperty<string>(AssetDepartmentProperty); }
        }
        public Int32 Year
        {
            get { return GetProperty<Int32>(YearProperty); }
        }
        public Int32 Month
        {
            get { return GetProperty<Int32>(MonthProperty); }
        }
        public decimal? AccidentCost
        {
            get { return GetProperty<decimal?>(AccidentCostProperty); }
        }
        public decimal? CapitalCost
        {
            get { return GetProperty<decimal?>(CapitalCostProperty); }
        }
        public decimal? FuelCost
        {
            get { return GetProperty<decimal?>(FuelCostProperty); }
        }
        public decimal? QtyFuel1
        {
            get { return GetProperty<decimal?>(QtyFuel1Property); }
        }
        public decimal? QtyFuel2
        {
            get { return GetProperty<decimal?>(QtyFuel2Property); }
        }
        public decimal? QtyFuel3
        {
            get { return GetProperty<decimal?>(QtyFuel3Property); }
        }
        public decimal? QtyFuelEx
        {
            get { return GetProperty<decimal?>(QtyFuelExProperty); }
        }
        public decimal? QtyOil
        {
            get { return GetProperty<decimal?>(QtyOilProperty); }
        }
        public decimal? QtyOtherFluid
        {
            get { return GetProperty<decimal?>(QtyOtherFluidProperty); }
        }
        public decimal? MaintenanceCost
        {
            get { return GetProperty<decimal?>(MaintenanceCostProperty); }
        }
        public decimal? RepairCost
        {
            get { return GetProperty<decimal?>(RepairCostProperty); }
        }
        public decimal? MaintenanceWithRepairCost
        {
            get{return GetProperty<decimal?>(MaintenanceWithRepairCostProperty);}
        }
        public decimal? LaborCost
        {
            get { return GetProperty<decimal?>(LaborCostProperty); }
        }
        public decimal? OtherCost
        {
            get { return GetProperty<decimal?>(OtherCostProperty); }
        }
        public decimal? PartCost
        {
            get { return GetProperty<decimal?>(PartCostProperty); }
        }
        public decimal? SubletCost
        {
            get { return GetProperty<decimal?>(SubletCostProperty); }
        }
        public decimal? CreditCost
        {
            get { return GetProperty<decimal?>(CreditCostProperty); }
        }
        public decimal? WarrantyCost
        {
            get { return GetProperty<decimal?>(WarrantyCostProperty); }
        }
        public decimal? RepairWithWarrantyCost
        {
            get { return GetProperty<decimal?>(RepairWithWarrantyCostProperty); }
        }
        public bool IsLifeToDate
        {
            get { return GetProperty<bool>(IsLifeToDateProperty); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for AssetHistoryInfo object.  This will prevent the direct object instantiation of this object.
        /// </summary>
        private AssetHistoryInfo() { /* Require use of factory method */ }
        /// <summary>
        /// Used by the list class to wrap each reader row, and the reader must already be
        /// positioned on a row. IsLifeToDate has not been loaded here, so it reads as false and
        /// Fetch also reads the identity and period columns.
        /// </summary>
        internal AssetHistoryInfo(NullableDataReader dr)
        { Fetch(dr); } 
        #endregion

        #region Factory Methods
        /// <summary>
        /// Returns true, so the permission checks in the factories do not throw as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Month and year select one monthly record unless isForLifeToDate is true, in which case
        /// the life-to-date procedure is used. The Criteria type routes the call to
        /// DataPortal_Fetch(Criteria), which throws a DataPortalException when no row comes back.
        /// </summary>
        public static AssetHistoryInfo GetInfo(int assetID, int month, int year, bool isForLifeToDate, bool isIncludeMarkup)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetHistoryInfo"));

            // Argument order here is asset, month, year, which differs from the list class's
            // Criteria (asset, year, month).
            Criteria criteria = new Criteria(assetID, month, year, isForLifeToDate, isIncludeMarkup);
            AssetHistoryInfo returnObject = DataPortal.Fetch<AssetHistoryInfo>(criteria);
            
            return returnObject;
        }

        /// <summary>
        /// Life-to-date lookup with no period: the DoubleCriteria&lt;int, bool&gt; type makes the
        /// data portal call the second DataPortal_Fetch overload, which sets IsLifeToDate to true.
        /// </summary>
        public static AssetHistoryInfo GetInfo(int assetID, bool isIncludeMarkup)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetHistoryInfo"));

            DoubleCriteria<int, bool> criteria = new DoubleCriteria<int, bool>(assetID, isIncludeMarkup);
            AssetHistoryInfo returnObject = DataPortal.Fetch<AssetHistoryInfo>(criteria);

            return returnObject;
        }

        /// <summary>
        /// Runs MaxYearCommand on the data portal and wraps any failure, including a failed
        /// conversion of the scalar, in a DataPortalException that keeps the original as inner
        /// exception.
        /// </summary>
        public static int GetMaxYear()
        {
            try
            {
                MaxYearCommand command = DataPortal.Execute<MaxYearCommand>(new MaxYearCommand());
                return command.MaxYear;
            }
            catch (Exception ex)
            {
                throw new DataPortalException
                    (ExceptionResources.AssetHistoryMaxYearGet, ex, null);
            }
        }

        /// <summary>
        /// Same pattern as GetMaxYear, using MinYearCommand and its own error message.
        /// </summary>
        public static int GetMinYear()
        {
            try
            {
                MinYearCommand command = DataPortal.Execute<MinYearCommand>(new MinYearCommand());
                return command.MinYear;
            }
            catch (Exception ex)
            {
                throw new DataPortalException
                    (ExceptionResources.AssetHistoryMinYearGet, ex, null);
            }
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Chooses the procedure from IsForLifeToDate and sends all four criteria values as
        /// parameters. Only the first row returned is loaded; any further rows are ignored.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // The using blocks dispose the reader, the command and the connection manager in
            // reverse order once the row has been read.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                string sql = "";
                if (criteria.IsForLifeToDate)
                    sql = "faster.AssetHistoryLifeToDateGet";
                else
                    sql = "faster.AssetHistoryGet";

                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, sql))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Year", criteria.Year));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Month", criteria.Month));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsIncludeMarkup", criteria.IsIncludeMarkup));
                    // Must be loaded before Fetch runs, because Fetch reads this flag to decide
                    // whether to load the identity and period columns. Loading it afterwards would
                    // make a life-to-date row be read as a monthly row.
                    LoadProperty<bool>(IsLifeToDateProperty, criteria.IsForLifeToDate);
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // An empty result set raises a DataPortalException instead of returning an
                        // object with empty fields.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException
                                (ExceptionResources.AssetHistoryInfoGet, this);
                    }
                }
            }
        }
        
        /// <summary>
        /// Uses the life-to-date procedure with only the asset and markup parameters; no year or
        /// month is sent.
        /// </summary>
        private void DataPortal_Fetch(DoubleCriteria<int,bool> criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                string sql = "";
                sql = "faster.AssetHistoryLifeToDateGet";
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, sql))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria.Value1));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsIncludeMarkup", criteria.Value2));
                    // Loaded before Fetch so the monthly identity and period columns are skipped
                    // for this row.
                    LoadProperty<bool>(IsLifeToDateProperty, true);
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException
                                (ExceptionResources.AssetHistoryInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the current reader row into the properties. Identity and period columns are read
        /// only when IsLifeToDate is false, while the cost and quantity columns are read in both
        /// cases. The derived totals come last because their source fields must already be loaded.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            if (!ReadProperty<bool>(IsLifeToDateProperty))
            {
                LoadProperty<Int32>(HistoryIDProperty, dr.GetInt32("HistoryID"));
                LoadProperty<Int32>(AssetIDProperty, dr.GetInt32("AssetID"));
                LoadProperty<string>(AssetDepartmentProperty, dr.GetNullableString("AssetDepartment"));
                LoadProperty<Int32>(YearProperty, dr.GetInt32("Year"));
                LoadProperty<Int32>(MonthProperty, dr.GetInt32("Month"));
            }

            LoadProperty<decimal?>(AccidentCostProperty, dr.GetNullableDecimal("AccidentCost"));
            LoadProperty<decimal?>(CapitalCostProperty, dr.GetNullableDecimal("CapitalCost"));
            LoadProperty<decimal?>(FuelCostProperty, dr.GetNullableDecimal("FuelCost"));
            LoadProperty<decimal?>(QtyFuel1Property, dr.GetNullableDecimal("QtyFuel1"));
            LoadProperty<decimal?>(QtyFuel2Property, dr.GetNullableDecimal("QtyFuel2"));
            LoadProperty<decimal?>(QtyFuel3Property, dr.GetNullableDecimal("QtyFuel3"));
            // Lifted decimal addition: 10 + 5 + 2 gives 17, but if any of the three quantities is
            // null the whole sum is null rather than a partial total.
            LoadProperty<decimal?>(QtyFuelExProperty, ReadProperty<decimal?>(QtyFuel1Property) + ReadProperty<decimal?>(QtyFuel2Property) + ReadProperty<decimal?>(QtyFuel3Property));
            LoadProperty<decimal?>(QtyOilProperty, dr.GetNullableDecimal("QtyOil"));
            LoadProperty<decimal?>(QtyOtherFluidProperty, dr.GetNullableDecimal("QtyOtherFluid"));
            LoadProperty<decimal?>(MaintenanceCostProperty, dr.GetNullableDecimal("MaintenanceCost"));
            LoadProperty<decimal?>(RepairCostProperty, dr.GetNullableDecimal("RepairCost"));
            // Repair 200 plus maintenance 50 gives 250; a null in either field makes the result
            // null.
            LoadProperty<decimal?>(MaintenanceWithRepairCostProperty, ReadProperty<decimal?>(RepairCostProperty) + ReadProperty<decimal?>(MaintenanceCostProperty));
            LoadProperty<decimal?>(LaborCostProperty, dr.GetNullableDecimal("LaborCost"));
            LoadProperty<decimal?>(OtherCostProperty, dr.GetNullableDecimal("OtherCost"));
            LoadProperty<decimal?>(PartCostProperty, dr.GetNullableDecimal("PartCost"));
            LoadProperty<decimal?>(SubletCostProperty, dr.GetNullableDecimal("SubletCost"));
            LoadProperty<decimal?>(CreditCostProperty, dr.GetNullableDecimal("CreditCost"));
            LoadProperty<decimal?>(WarrantyCostProperty, dr.GetNullableDecimal("WarrantyCost"));
            // Repair plus warranty follows the same null rule: 200 + 30 gives 230, while 200 +
            // null gives null.
            LoadProperty<decimal?>(RepairWithWarrantyCostProperty, ReadProperty<decimal?>(RepairCostProperty) + ReadProperty<decimal?>(WarrantyCostProperty));
        }
        /// <summary>
        /// Executes MaintenanceLTDCommand for one asset and returns its scalar as a decimal. Any
        /// failure is wrapped in a DataPortalException that keeps the original as inner exception.
        /// </summary>
        public static decimal GetMaintenanceLTD(int assetID)
        {
            try
            {
                MaintenanceLTDCommand command =
                    DataPortal.Execute<MaintenanceLTDCommand>(new MaintenanceLTDCommand(assetID));
                return command.MaintLTD;
            }
            catch (Exception ex)
            {
                throw new DataPortalException
                    (ExceptionResources.AssetHistoryMaintenanceLTD, ex, null);
            }
        }
        #endregion

        #region Criteria
        /// <summary>
        /// Carries the period lookup values to DataPortal_Fetch(Criteria). It is serializable so
        /// the data portal can pass it across its boundary, and its readonly fields keep the values
        /// fixed after construction.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            readonly int _assetID;
            readonly int _month;
            readonly int _year;
            readonly bool _isForLifeToDate;
            readonly bool _isIncludeMarkup;
            public bool IsForLifeToDate { get { return _isForLifeToDate; }}
            
            public int AssetID
            {
                get { return _assetID; }
            }

            public int Year
            {
                get { return _year; }
            }

            public int Month 
            {
                get { return _month; }
            }
            
            public bool IsIncludeMarkup
            {
                get { return _isIncludeMarkup; }
            }

            public Criteria(int assetID, int month, int year, bool isForLifeToDate, bool isIncludeMarkup)
            {
                _assetID = assetID;
                _month = month;
                _year = year;
                _isForLifeToDate = isForLifeToDate;
                _isIncludeMarkup = isIncludeMarkup;
            }
        }
        #endregion

        #region MaintenanceLTDCommand

        /// <summary>
        /// Command object run through the data portal: the asset ID is set by the constructor,
        /// DataPortal_Execute fills _maintenanceLTD, and the caller reads MaintLTD from the
        /// returned instance.
        /// </summary>
        [Serializable()]
        private class MaintenanceLTDCommand : CommandBase<MaintenanceLTDCommand>
        {
            private decimal _maintenanceLTD;
            private readonly int _assetID;

            public decimal MaintLTD { get { return _maintenanceLTD; } }

            public MaintenanceLTDCommand(int assetID)
            {
                _assetID = assetID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Asset.HistoryMaintenanceLTDGet"))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", _assetID));
                        object obj = cmd.ExecuteScalar();
                        // Convert.ToDecimal turns a null reference into 0 but throws
                        // InvalidCastException for DBNull.Value, and GetMaintenanceLTD then wraps
                        // that exception.
                        _maintenanceLTD = Convert.ToDecimal(obj);
                    }
                }
            }
        }

        #endregion

        #region MaxYearCommand
        /// <summary>
        /// Takes no input; the stored procedure returns a single scalar that becomes MaxYear.
        /// </summary>
        [Serializable]
        private class MaxYearCommand : CommandBase<MaxYearCommand>
        {
            private int _maxYear;
            public int MaxYear { get { return _maxYear; }}

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, 
                        "faster.AssetHistoryMaxYearGet"))
                    {
                        object obj = cmd.ExecuteScalar();
                        // A null reference converts to 0, while DBNull.Value throws and reaches
                        // the caller of GetMaxYear as a DataPortalException.
                        _maxYear = Convert.ToInt32(obj);
                    }
                }
            }
        }
        #endregion

        #region MinYearCommand

        /// <summary>
        /// Same shape as MaxYearCommand but reads the lowest year, and the same conversion rules
        /// apply to its scalar.
        /// </summary>
        [Serializable]
        private class MinYearCommand : CommandBase<MinYearCommand>
        {
            private int _minYear;
            public int MinYear { get { return _minYear; } }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure,
                        "faster.AssetHistoryMinYearGet"))
                    {
                        object obj = cmd.ExecuteScalar();
                        _minYear = Convert.ToInt32(obj);
                    }
                }
            }
        }

        #endregion
    }
}
