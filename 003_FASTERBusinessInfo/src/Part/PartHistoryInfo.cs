/*
 * Loads monthly inventory history for parts through the CSLA data portal into read-only objects. A
 * single object holds either the row for one part, year and month, or a life-to-date row computed
 * under the configured costing method. A list holds many such rows. Every row goes through Fetch,
 * which copies the movement and cost columns from a NullableDataReader and derives the
 * end-of-period quantity from the in and out movements. Private command objects return the
 * earliest and latest history year and the most recent unit cost of a part. The list builds its
 * items with the internal reader constructor while it is temporarily writable, then locks itself
 * again.
 */
namespace FASTER.BusinessInfo.Part
{
    using System;
    using System.Data;
    using System.Security;
    
    using Csla;
    
    using FASTER.Application.Common;
    using FASTER.Application.FieldConfiguration;

    /// <summary>
    /// This class is used to provide part history data for reporting.
    /// </summary>
    [Serializable]
    public class PartHistoryInfo : ReadOnlyBase<PartHistoryInfo>
    {
        #region Business Methods

        /// <summary>
        /// Each value is a registered CSLA property whose setter is private and uses LoadProperty,
        /// so values are only set while loading from the reader and callers see them as read-only.
        /// </summary>
        public static readonly PropertyInfo<int> PartHistoryIDProperty = RegisterProperty<int>(c => c.PartHistoryID);
        public static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        public static readonly PropertyInfo<int> YearProperty = RegisterProperty<int>(c => c.Year);
        public static readonly PropertyInfo<int> MonthProperty = RegisterProperty<int>(c => c.Month);
        public static readonly PropertyInfo<decimal?> IssuedProperty = RegisterProperty<decimal?>(c => c.Issued);
        public static readonly PropertyInfo<decimal?> IssuedReturnProperty = RegisterProperty<decimal?>(c => c.IssuedReturn);
        public static readonly PropertyInfo<decimal?> ReceivedProperty = RegisterProperty<decimal?>(c => c.Received);
        public static readonly PropertyInfo<decimal?> ConvertedQtyProperty = RegisterProperty<decimal?>(c => c.ConvertedQty);
        public static readonly PropertyInfo<decimal?> ReceivedReturnProperty = RegisterProperty<decimal?>(c => c.ReceivedReturn);
        public static readonly PropertyInfo<decimal?> TransferInProperty = RegisterProperty<decimal?>(c => c.TransferIn);
        public static readonly PropertyInfo<decimal?> TransferOutProperty = RegisterProperty<decimal?>(c => c.TransferOut);
        public static readonly PropertyInfo<decimal?> AdjustUpProperty = RegisterProperty<decimal?>(c => c.AdjustUp);
        public static readonly PropertyInfo<decimal?> AdjustDownProperty = RegisterProperty<decimal?>(c => c.AdjustDown);
        /// <summary>
        /// No reader column backs this property; Fetch fills it from GetEndOfPeriodQty after the
        /// movement quantities are loaded.
        /// </summary>
        public static readonly PropertyInfo<decimal?> EndOfPeriodQtyProperty = RegisterProperty<decimal?>(c => c.EndOfPeriodQty);
        public static readonly PropertyInfo<decimal?> UnitCostProperty = RegisterProperty<decimal?>(c => c.UnitCost);
        public static readonly PropertyInfo<decimal?> TaxCostProperty = RegisterProperty<decimal?>(c => c.TaxCost);
        public static readonly PropertyInfo<decimal?> ShippingCostProperty = RegisterProperty<decimal?>(c => c.ShippingCost);
        public static readonly PropertyInfo<decimal?> ExtendedCostProperty = RegisterProperty<decimal?>(c => c.ExtendedCost);
        public static readonly PropertyInfo<decimal?> PartPriceAdjustmentQtyProperty = RegisterProperty<decimal?>(c => c.PartPriceAdjustmentQty);

        public int PartHistoryID
        {
            get { return GetProperty(PartHistoryIDProperty); }
            private set { LoadProperty(PartHistoryIDProperty, value); }
        }

        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            private set { LoadProperty(PartIDProperty, value); }
        }

        public int Year
        {
            get { return GetProperty(YearProperty); }
            private set { LoadProperty(YearProperty, value); }
        }

        public int Month
        {
            get { return GetProperty(MonthProperty); }
            private set { LoadProperty(MonthProperty, value); }
        }

        public decimal? Issued
        {
            get { return GetProperty(IssuedProperty); }
            private set { LoadProperty(IssuedProperty, value); }
        }

        public decimal? IssuedReturn
        {
            get { return GetProperty(IssuedReturnProperty); }
            private set { LoadProperty(IssuedReturnProperty, value); }
        }

        public decimal? Received
        {
            get { return GetProperty(ReceivedProperty); }
            private set { LoadProperty(ReceivedProperty, value); }
        }

        public decimal? ConvertedQty
        {
            get { return GetProperty(ConvertedQtyProperty); }
            private set { LoadProperty(ConvertedQtyProperty, value); }
        }

        public decimal? ReceivedReturn
        {
            get { return GetProperty(ReceivedReturnProperty); }
            private set { LoadProperty(ReceivedReturnProperty, value); }
        }

        public decimal? TransferIn
        {
            get { return GetProperty(TransferInProperty); }
            private set { LoadProperty(TransferInProperty, value); }
        }

        public decimal? TransferOut
        {
            get { return GetProperty(TransferOutProperty); }
            private set { LoadProperty(TransferOutProperty, value); }
        }

        public decimal? AdjustUp
        {
            get { return GetProperty(AdjustUpProperty); }
            private set { LoadProperty(AdjustUpProperty, value); }
        }

        public decimal? AdjustDown
        {
            get { return GetProperty(AdjustDownProperty); }
            private set { LoadProperty(AdjustDownProperty, value); }
        }

        public decimal? EndOfPeriodQty
        {
            get { return GetProperty(EndOfPeriodQtyProperty); }
            private set { LoadProperty(EndOfPeriodQtyProperty, value); }
        }

        public decimal? UnitCost
        {
            get { return GetProperty(UnitCostProperty); }
            private set { LoadProperty(UnitCostProperty, value); }
        }

        public decimal? TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            private set { LoadProperty(TaxCostProperty, value); }
        }

        public decimal? ShippingCost
        {
            get { return GetProperty(ShippingCostProperty); }
            private set { LoadProperty(ShippingCostProperty, value); }
        }

        public decimal? ExtendedCost
        {
            get { return GetProperty(ExtendedCostProperty); }
            private set { LoadProperty(ExtendedCostProperty, value); }
        }

        public decimal? PartPriceAdjustmentQty
        {
            get { return GetProperty(PartPriceAdjustmentQtyProperty); }
            private set { LoadProperty(PartPriceAdjustmentQtyProperty, value); }
        }
        
        #endregion
        #region Factory Methods

        /// <summary>
        /// The data portal creates instances through this constructor; callers obtain objects from
        /// GetLifeToDate or GetInfo.
        /// </summary>
        private PartHistoryInfo() {}

        /// <summary>
        /// PartHistoryInfoList builds one item per result row with this constructor, so the reader
        /// must already be positioned on a row by a successful Read.
        /// </summary>
        internal PartHistoryInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion
        #region Criteria

        /// <summary>
        /// Bundles part, year and month so that the data portal routes the fetch to the
        /// DataPortal_Fetch(Criteria) overload rather than the int overload. It is serializable
        /// because it travels through the data portal.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private int _partID;
            private int _year;
            private int _month;

            public Criteria(int partID, int year, int month)
            {
                PartID = partID;
                Year = year;
                Month = month;
            }

            internal int PartID
            {
                get { return _partID; }
                set { _partID = value; }
            }

            internal int Year
            {
                get { return _year; }
                set { _year = value; }
            }

            internal int Month
            {
                get { return _month; }
                set { _month = value; }
            }
        }
        #endregion
        #region Factory Methods

        /// <summary>
        /// Returns true unconditionally, so the permission checks in the factory methods pass for
        /// every caller.
        /// </summary>
        public static bool CanGetObjects()
        {
            return true;
        }

        /// <summary>
        /// Passing a bare int selects DataPortal_Fetch(int), which reads the life-to-date row for
        /// the part.
        /// </summary>
        public static PartHistoryInfo GetLifeToDate(int partID)
        {
            if (!CanGetObjects())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartHistoryInfo"));

            return DataPortal.Fetch<PartHistoryInfo>(partID);
        }

        /// <summary>
        /// Passing a Criteria instance selects DataPortal_Fetch(Criteria), which reads the row for
        /// that single year and month.
        /// </summary>
        public static PartHistoryInfo GetInfo(int partID, int year, int month)
        {
            if (!CanGetObjects())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartHistoryInfo"));

            return DataPortal.Fetch<PartHistoryInfo>(new Criteria(partID, year, month));
        }

        #endregion
        #region Data Access

        /// <summary>
        /// Reads one history row for the part, year and month. If the procedure returns no rows,
        /// nothing is loaded, and the returned object keeps default values: 0 for the int
        /// properties and null for the decimal ones.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartID", criteria.PartID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Year", criteria.Year));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Month", criteria.Month));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used; any further rows are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(int criteria)
        {
            // The costing method is read from application settings on every life-to-date fetch and
            // converted to an int before it is cast to the enum. A non-numeric setting value makes
            // Convert.ToInt32 throw before any database work starts.
            var costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryLifeToDateGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartID", criteria));
                    // The procedure gets the costing method together with the part, so the
                    // life-to-date figures depend on the current setting.
                    cmd.Parameters.Add(cm.CreateParameter("@p_CostingMethod", costingMethod));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // As in the other overload, a missing row leaves every property at its
                        // default, and rows after the first are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The order of the loads matters. All movement quantities are loaded before the
        /// EndOfPeriodQty line because GetEndOfPeriodQty reads them back with ReadProperty. If that
        /// line moved earlier, the total would be built from quantities that had not been loaded
        /// yet.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
          LoadProperty(PartHistoryIDProperty, dr.GetInt32("PartHistoryID"));
          LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
          LoadProperty(YearProperty, dr.GetInt32("Year"));
          LoadProperty(MonthProperty, dr.GetInt32("Month"));
          LoadProperty(IssuedProperty, dr.GetNullableDecimal("Issued"));
          LoadProperty(IssuedReturnProperty, dr.GetNullableDecimal("IssuedReturn"));
          LoadProperty(ReceivedProperty, dr.GetNullableDecimal("Received"));
          LoadProperty(ConvertedQtyProperty, dr.GetNullableDecimal("ConvertedQty"));
          LoadProperty(ReceivedReturnProperty, dr.GetNullableDecimal("ReceivedReturn"));
          LoadProperty(TransferInProperty, dr.GetNullableDecimal("TransferIn"));
          LoadProperty(TransferOutProperty, dr.GetNullableDecimal("TransferOut"));
          LoadProperty(AdjustUpProperty, dr.GetNullableDecimal("AdjustUp"));
          LoadProperty(AdjustDownProperty, dr.GetNullableDecimal("AdjustDown"));
          LoadProperty(PartPriceAdjustmentQtyProperty, dr.GetNullableDecimal("PartPriceAdjustmentQty"));
          // The stored value is computed from the properties loaded above, not read from a column.
          LoadProperty(EndOfPeriodQtyProperty, GetEndOfPeriodQty());
          LoadProperty(UnitCostProperty, dr.GetNullableDecimal("UnitCost"));
          LoadProperty(TaxCostProperty, dr.GetNullableDecimal("TaxCost"));
          LoadProperty(ShippingCostProperty, dr.GetNullableDecimal("ShippingCost"));
          LoadProperty(ExtendedCostProperty, dr.GetNullableDecimal("ExtendedCost"));
        }

        /// <summary>
        /// Adds the inbound movements and subtracts the outbound ones, counting each null as 0. For
        /// example, with Received 10, IssuedReturn 2, TransferIn 3 and the other inbound values
        /// null, the inbound total is 15. With Issued 4, TransferOut 2, ReceivedReturn 1 and
        /// AdjustDown null, the outbound total is 7, so the result is 8.
        /// </summary>
        private decimal? GetEndOfPeriodQty()
        {
            // Because the seed uses ?? 0 and each term is coalesced, neither running total can
            // become null. The result is therefore never null, although it can be negative when
            // outbound movements exceed inbound ones.
            decimal? onHandQty = ReadProperty(ReceivedProperty) ?? 0;
            onHandQty += ReadProperty(ConvertedQtyProperty) ?? 0;
            onHandQty += ReadProperty(IssuedReturnProperty) ?? 0;
            onHandQty += ReadProperty(TransferInProperty) ?? 0;
            onHandQty += ReadProperty(AdjustUpProperty) ?? 0;
            // PartPriceAdjustmentQty is counted on the inbound side, so a negative value in that
            // column lowers the end-of-period quantity.
            onHandQty += ReadProperty(PartPriceAdjustmentQtyProperty) ?? 0;

            decimal? notOnHandQty = ReadProperty(ReceivedReturnProperty) ?? 0;
            notOnHandQty += ReadProperty(IssuedProperty) ?? 0;
            notOnHandQty += ReadProperty(TransferOutProperty) ?? 0;
            notOnHandQty += ReadProperty(AdjustDownProperty) ?? 0;
            
            return onHandQty - notOnHandQty;
        }
        
        #region Commands
        /// <summary>
        /// Runs on the data portal and keeps the scalar result in _maxYear. That field is
        /// serialized back to the caller, who reads it through MaxYear.
        /// </summary>
        [Serializable]
        private class MaxYearCommand : CommandBase<MaxYearCommand>
        {
            private int _maxYear = 0;
            public int MaxYear
            {
                get { return _maxYear; }
            }
            
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryMaxYearGet"))
                    {
                        object result = cmd.ExecuteScalar();
                        // The procedure takes no parameters, so the value covers the history rows
                        // that procedure considers.
                        _maxYear = Convert.ToInt32(result);
                    }
                }
            }
        }
        
        /// <summary>
        /// Mirrors MaxYearCommand but calls the minimum-year procedure and exposes the result
        /// through MinYear.
        /// </summary>
        [Serializable]
        private class MinYearCommand : CommandBase<MinYearCommand>
        {
            private int _minYear = 0;
            public int MinYear
            {
                get { return _minYear; }
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryMinYearGet"))
                    {
                        object result = cmd.ExecuteScalar();
                        _minYear = Convert.ToInt32(result);
                    }
                }
            }
        }

        /// <summary>
        /// Any failure, such as a connection error or a result that cannot convert to an int, is
        /// rethrown as a DataPortalException. It carries the resource message and keeps the
        /// original exception as the inner exception.
        /// </summary>
        public static int GetMaxYear()
        {
            try
            {
                return DataPortal.Execute(new MaxYearCommand()).MaxYear;
            }
            catch (Exception ex)
            {
                throw new DataPortalException(ExceptionResources.PartHistoryMaxYearGet, ex, null);
            }
        }

        /// <summary>
        /// Wraps failures the same way as GetMaxYear, with its own resource message.
        /// </summary>
        public static int GetMinYear()
        {
            try
            {
                return DataPortal.Execute(new MinYearCommand()).MinYear;
            }
            catch (Exception ex)
            {
                throw new DataPortalException(ExceptionResources.PartHistoryMinYearGet, ex, null);
            }
        }

        /// <summary>
        /// The constructor stores the requested part id. After execution, PartId holds the PartID
        /// column of the returned row, or 0 when no row came back. Year and Month stay 0 and
        /// UnitPrice stays null when there is no row.
        /// </summary>
        [Serializable]
        private class GetLastUnitCostCommand : CommandBase<GetLastUnitCostCommand>
        {
            private decimal? _unitPrice;
            private int _partID;
            private int _year;
            private int _month;

            public decimal? UnitPrice
            {
                get { return _unitPrice; }
            }

            public int PartId
            {
                get { return _partID; }
            }

            public int Year
            {
                get { return _year; }
            }

            public int Month
            {
                get { return _month; }
            }

            public GetLastUnitCostCommand(int partID)
            {
                _partID = partID;
            }

            protected override void DataPortal_Execute()
            {
                using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryLastUnitCostGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_PartID", _partID));

                        using (NullableDataReader data = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            // Only the first row is read; the procedure's row order decides which
                            // cost is returned.
                            if (data.Read())
                            {
                                // UnitCost can itself be null, so a found row does not guarantee a
                                // non-null UnitPrice.
                                _unitPrice = data.GetNullableDecimal("UnitCost");
                                _year = data.GetInt32("Year");
                                _month = data.GetInt32("Month");
                                _partID = data.GetInt32("PartID");
                            }
                            else
                            {
                                // Resetting the part id to 0 is the only sign that no row was
                                // found, because the other fields just keep their defaults.
                                _partID = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The incoming values of the ref parameters are ignored and overwritten with the year,
        /// month and part id of the row the cost came from. A partId of 0 means that no row was
        /// found. Unlike GetMaxYear and GetMinYear, exceptions here pass through unwrapped.
        /// </summary>
        public static decimal? GetLastUnitCost(int partID, ref int year, ref int month, ref int partId)
        {
            var lastUnitCostCommand = DataPortal.Execute(new GetLastUnitCostCommand(partID));
            year = lastUnitCostCommand.Year;
            month = lastUnitCostCommand.Month;
            partId = lastUnitCostCommand.PartId;

            return lastUnitCostCommand.UnitPrice;
        }

        /// <summary>
        /// Returns only the cost, so a missing row and a row whose UnitCost is null both give null
        /// here; use the ref overload to tell them apart.
        /// </summary>
        public static decimal? GetLastUnitCost(int partID)
        {
            return DataPortal.Execute(new GetLastUnitCostCommand(partID)).UnitPrice;
        }
        #endregion
        #endregion
    }

  #region List
  /// <summary>
  /// This class is returned when requesting part history for a part with specific year and month.
  /// </summary>
    [Serializable]
    public class PartHistoryInfoList : ReadOnlyListBase<PartHistoryInfoList, PartHistoryInfo>
    {
        #region Criteria
        /// <summary>
        /// The list keeps its own private Criteria type, because PartHistoryInfo's is private to
        /// that class. Passing it selects DataPortal_Fetch(Criteria) below.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private int _partID;
            private int _year;
            private int _month;

            public Criteria(int partID, int year, int month)
            {
                PartID = partID;
                Year = year;
                Month = month;
            }

            internal int PartID
            {
                get { return _partID; }
                set { _partID = value; }
            }

            internal int Year
            {
                get { return _year; }
                set { _year = value; }
            }

            internal int Month
            {
                get { return _month; }
                set { _month = value; }
            }
        }
        #endregion
        #region Authorization Rules
        /// <summary>
        /// Can the user get any objects.
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so both GetInfoList overloads pass their permission
            // check for every caller.
            return true;
        }
        #endregion
        #region Factory Methods

        /// <summary>
        /// The data portal creates the list through this constructor; callers use the GetInfoList
        /// factories.
        /// </summary>
        private PartHistoryInfoList() {}

        /// <summary>
        /// Gets the part history information.
        /// </summary>
        /// <param name="partID">The part ID.</param>
        /// <returns>Part inventory history information.</returns>
        public static PartHistoryInfoList GetInfoList(int partID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartHistoryInfoList"));

            // A bare int selects DataPortal_Fetch(int), which adds every row the history procedure
            // returns for the part.
            return DataPortal.Fetch<PartHistoryInfoList>(partID);
        }

        /// <summary>
        /// Gets the part history information.
        /// </summary>
        /// <param name="partID">The part ID.</param>
        /// <param name="year">The part year.</param>
        /// <param name="month">The part month.</param>
        /// <returns>Part inventory history information.</returns>
        public static PartHistoryInfoList GetInfoList(int partID,
           int year, int month)
    {
          if (!CanGetObject())
            throw new System.Security.SecurityException(
        string.Format(ExceptionResources.ObjectViewNotAllowed, "PartHistoryInfoList"));

      // A Criteria instance selects DataPortal_Fetch(Criteria), which calls the
      // fiscal-or-calendar-year procedure with the part, year and month.
      return DataPortal.Fetch<PartHistoryInfoList>(new Criteria(partID, year, month));
    }

    #endregion
    #region Data Access

        /// <summary>
        /// Lifts the read-only lock so that Add is accepted, adds one item per row, then restores
        /// the lock. Events are suppressed during loading so the list does not raise one
        /// notification per added row.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            // A read-only CSLA list rejects Add, so this must be set before the loop.
            IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryForFiscalOrCalendarYear"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartID", criteria.PartID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Year", criteria.Year));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Month", criteria.Month));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Items keep the procedure's row order, and each one computes its own
                            // EndOfPeriodQty during construction.
                            Add(new PartHistoryInfo(dr));
                        }
                    }
                }
            }

            // Re-locks the list and turns notifications back on only after every row is added, so
            // consumers see a complete, unmodifiable list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Follows the same unlock, add and relock sequence as the Criteria overload.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // This is the same procedure PartHistoryInfo uses for a single month, but only
                // @p_PartID is supplied here, and every returned row is added.
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new PartHistoryInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
  }

  #endregion
}
