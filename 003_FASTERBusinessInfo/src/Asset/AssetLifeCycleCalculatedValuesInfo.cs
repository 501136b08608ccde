/*
 * Loads one asset's life-cycle figures from a stored-procedure row into a read-only CSLA object,
 * then works out a point score and a replacement schedule from them. GetInfo goes through the data
 * portal to DataPortal_Fetch, which runs the query for the asset ID and passes the first row to
 * Fetch. The internal constructor lets other code call Fetch on a reader it already holds. Fetch
 * scores meter use, maintenance spending, age and condition, and caps the total at a 10- or
 * 15-point scale. It turns that total into an adjusted remaining life, then projects inflated
 * replacement costs, balances and monthly reserves for both the original and the adjusted life.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Read-only result keyed by asset ID; every property is set through LoadProperty inside Fetch
    /// and has no setter.
    /// </summary>
    [Serializable]
    public class AssetLifeCycleCalculatedValuesInfo : ReadOnlyBase<AssetLifeCycleCalculatedValuesInfo>
    {
        #region Business Methods

        #region properties
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty(typeof(AssetLifeCycleCalculatedValuesInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }
        /// <summary>
        /// Holds 15 when the row reports meter readings and 10 otherwise; TotalPoints is capped at
        /// this value, and AdjustedRemainingLife is scaled against it.
        /// </summary>
        private static readonly PropertyInfo<int> PointScaleProperty = RegisterProperty(typeof(AssetLifeCycleCalculatedValuesInfo), new PropertyInfo<int>("PointScale", "Point Scale"));
        public int PointScale
        {
            get { return GetProperty(PointScaleProperty); }
        }
        /// <summary>
        /// Meter, age, maintenance and condition points added together, rounded to one decimal and
        /// capped at PointScale.
        /// </summary>
        private static readonly PropertyInfo<decimal?> TotalPointsProperty = RegisterProperty(typeof(AssetLifeCycleCalculatedValuesInfo), new PropertyInfo<decimal?>("TotalPoints", "Total Points"));
        public decimal? TotalPoints
        {
            get { return GetProperty(TotalPointsProperty); }
        }
        /// <summary>
        /// Meter points: reading plus offset as a share of life expectancy, times 5, capped at 5.
        /// </summary>
        private static readonly PropertyInfo<decimal?> ReplacementMeterProperty = RegisterProperty(typeof(AssetLifeCycleCalculatedValuesInfo), new PropertyInfo<decimal?>("ReplacementMeter", "Replacement Meter"));
        public decimal? ReplacementMeter
        {
            get { return GetProperty(ReplacementMeterProperty); }
        }
        /// <summary>
        /// Maintenance points: lifetime maintenance spending as a share of acquire cost, times 10,
        /// capped at 10.
        /// </summary>
        private static readonly PropertyInfo<decimal?> MaintenanceProperty = RegisterProperty(typeof(AssetLifeCycleCalculatedValuesInfo), new PropertyInfo<decimal?>("Maintenance", "Maintenance"));
        public decimal? Maintenance
        {
            get { return GetProperty(MaintenanceProperty); }
        }
        /// <summary>
        /// Age points: months in service over useful life, times 5, capped at 5.
        /// </summary>
        private static readonly PropertyInfo<decimal?> AgeProperty = RegisterProperty(typeof(AssetLifeCycleCalculatedValuesInfo), new PropertyInfo<decimal?>("Age", "Age"));
        public decimal? Age
        {
            get { return GetProperty(AgeProperty); }
        }
        private static readonly PropertyInfo<decimal> ConditionFactorProperty = RegisterProperty(typeof(AssetLifeCycleCalculatedValuesInfo), new PropertyInfo<decimal>("ConditionFactor", "Condition Factor"));
        public decimal ConditionFactor
        {
            get { return GetProperty(ConditionFactorProperty); }
        }
        /// <summary>
        /// Useful life minus months in service, in months; it goes negative once the asset has
        /// outlived its useful life.
        /// </summary>
        private static readonly PropertyInfo<int?> OriginalRemainingLifeProperty = RegisterProperty(typeof(AssetLifeCycleCalculatedValuesInfo), new PropertyInfo<int?>("OriginalRemainingLife", "Original Remaining Life"));
        public int? OriginalRemainingLife
        {
            get { return GetProperty(OriginalRemainingLifeProperty); }
        }
        /// <summary>
        /// Useful life in months, scaled by the unused share of the point scale and rounded to
        /// whole months.
        /// </summary>
        private static readonly PropertyInfo<decimal?> AdjustedRemainingLifeProperty = RegisterProperty<decimal?>(c => c.AdjustedRemainingLife);
        public decimal? AdjustedRemainingLife
        {
            get { return GetProperty(AdjustedRemainingLifeProperty); }
        }
        private static readonly PropertyInfo<DateTime?> OriginalReplaceDateProperty = RegisterProperty(typeof(AssetLifeCycleCalculatedValuesInfo), new PropertyInfo<DateTime?>("OriginalReplaceDate", "Original Replace Date"));
        public DateTime? OriginalReplaceDate
        {
            // The stored value passes through Function.ToLocalTime on every read.
            get { return Function.ToLocalTime(GetProperty(OriginalReplaceDateProperty)); }
        }
        private static readonly PropertyInfo<DateTime?> AdjustedReplaceDateProperty = RegisterProperty(typeof(AssetLifeCycleCalculatedValuesInfo), new PropertyInfo<DateTime?>("AdjustedReplaceDate", "Adjusted Replace Date"));
        public DateTime? AdjustedReplaceDate
        {
            get { return Function.ToLocalTime(GetProperty(AdjustedReplaceDateProperty)); }
        }
        /// <summary>
        /// Acquire cost compounded monthly at the inflation rate over the full useful life.
        /// </summary>
        private static readonly PropertyInfo<double?> OriginalReplacementCostProperty = RegisterProperty<double?>(c => c.OriginalReplacementCost);
        public double? OriginalReplacementCost
        {
            get { return GetProperty(OriginalReplacementCostProperty); }
        }
        /// <summary>
        /// Acquire cost compounded over the months in service plus the adjusted remaining life.
        /// </summary>
        private static readonly PropertyInfo<double?> AdjustedReplacementCostProperty = RegisterProperty<double?>(c => c.AdjustedReplacementCost);
        public double? AdjustedReplacementCost
        {
            get { return GetProperty(AdjustedReplacementCostProperty); }
        }
        /// <summary>
        /// This and AdjustedReplacementCollected are both loaded from the same ReplaceCollected
        /// column.
        /// </summary>
        private static readonly PropertyInfo<decimal?> OriginalReplacementCollectedProperty = RegisterProperty(typeof(AssetLifeCycleCalculatedValuesInfo), new PropertyInfo<decimal?>("OriginalReplacementCollected", "Original Replacement Collected"));
        public decimal? OriginalReplacementCollected
        {
            get { return GetProperty(OriginalReplacementCollectedProperty); }
        }
        private static readonly PropertyInfo<decimal?> AdjustedReplacementCollectedProperty = RegisterProperty(typeof(AssetLifeCycleCalculatedValuesInfo), new PropertyInfo<decimal?>("AdjustedReplacementCollected", "Adjusted Replacement Collected"));
        public decimal? AdjustedReplacementCollected
        {
            get { return GetProperty(AdjustedReplacementCollectedProperty); }
        }
        /// <summary>
        /// Inflated cost minus the salvage share of acquire cost minus the amount already
        /// collected.
        /// </summary>
        private static readonly PropertyInfo<double?> OriginalReplacementBalanceProperty = RegisterProperty<double?>(c => c.OriginalReplacementBalance);
        public double? OriginalReplacementBalance
        {
            get { return GetProperty(OriginalReplacementBalanceProperty); }
        }
        private static readonly PropertyInfo<double?> AdjustedReplacementBalanceProperty = RegisterProperty<double?>(c => c.AdjustedReplacementBalance);
        public double? AdjustedReplacementBalance
        {
            get { return GetProperty(AdjustedReplacementBalanceProperty); }
        }
        /// <summary>
        /// Balance spread over the remaining months, or the whole balance once no months remain.
        /// </summary>
        private static readonly PropertyInfo<double?> OriginalMonthlyReplacementProperty = RegisterProperty<double?>(c => c.OriginalMonthlyReplacement);
        public double? OriginalMonthlyReplacement
        {
            get { return GetProperty(OriginalMonthlyReplacementProperty); }
        }
        private static readonly PropertyInfo<double?> AdjustedMonthlyReplacementProperty = RegisterProperty<double?>(c => c.AdjustedMonthlyReplacement);
        public double? AdjustedMonthlyReplacement
        {
            get { return GetProperty(AdjustedMonthlyReplacementProperty); }
        }
        #endregion

        /// <summary>
        /// Gives CSLA the asset ID as the object's identity.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetIDProperty);
        }

        private AssetLifeCycleCalculatedValuesInfo()
        {
            /* require use of factory method */
        }

        /// <summary>
        /// Loads from the row the caller's reader is already positioned on; Read is not called
        /// here.
        /// </summary>
        internal AssetLifeCycleCalculatedValuesInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion
        #region Factory Methods

        /// <summary>
        /// Returns true if the user can get an object.
        /// </summary>
        /// <returns>True if the user can get an object.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// CanGetObject always returns true, so this check never throws; an asset with no matching
        /// row fails later in DataPortal_Fetch instead.
        /// </summary>
        public static AssetLifeCycleCalculatedValuesInfo GetInfo(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetLifeCycleCalculatedValuesInfo"));
            return DataPortal.Fetch<AssetLifeCycleCalculatedValuesInfo>(assetID);
        }

        #endregion

        #region Data Access
        /// <summary>
        /// Runs the stored procedure for the asset ID and loads only the first row; an empty result
        /// raises DataPortalException with the criteria-did-not-match message.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cmt = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = cmt.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetLifeCycleCalculatedValuesGet"))
                {
                    cm.Parameters.Add(cmt.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.CriteriaDidNotMatch, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            // Fixed limits: 5 points for meter and for age, 10 for maintenance and for the scale
            // without a meter, and 15 for the scale with one.
            int replaceRollMin = 5;
            int maintenanceMin = 10;
            int maintenanceMax = 15;

            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            // Uses the default to-even midpoint rounding, unlike the away-from-zero rounding used
            // for the other scores.
            LoadProperty(ConditionFactorProperty, decimal.Round(dr.GetDecimal("ConditionFactor"), 1));

            if (dr.GetInt32("CountMeter") > 0)
                LoadProperty(PointScaleProperty, maintenanceMax);
            else
                LoadProperty(PointScaleProperty, maintenanceMin);

            int? tempAssetID;

            tempAssetID = dr.GetNullableInt32("LifeExpectancy");
            // For example, a reading of 12000 plus an offset of 0 against a life expectancy of
            // 100000 gives 0.12 × 5 = 0.6 points. With no life expectancy, the raw reading is
            // stored and then capped below.
            if (tempAssetID.HasValue && tempAssetID != 0)
                LoadProperty(ReplacementMeterProperty, decimal.Round(Convert.ToDecimal(dr.GetNullableInt32("ActualReading") + dr.GetNullableInt32("Offset")) / Convert.ToDecimal(tempAssetID) * Convert.ToDecimal(replaceRollMin), 1, MidpointRounding.AwayFromZero));
            else
                LoadProperty(ReplacementMeterProperty, dr.GetNullableInt32("ActualReading") + dr.GetNullableInt32("Offset"));
            decimal returnvalue = ReadProperty(ReplacementMeterProperty) != null ? ReadProperty(ReplacementMeterProperty).Value : 0;
            // A life expectancy of exactly 0 forces the full 5 points, and anything above 5 is cut
            // to 5. A null reading or offset leaves the value null, and this step then stores 0.
            if (returnvalue > replaceRollMin || tempAssetID == 0) LoadProperty(ReplacementMeterProperty, replaceRollMin);
            else if (returnvalue == 0) LoadProperty(ReplacementMeterProperty, 0);

            // A missing acquire cost counts as 0, both for the maintenance ratio and for all the
            // cost projections below.
            decimal? aquireCost = dr.GetNullableDecimal("AcquireCapitalizedCost");
            if (aquireCost == null) aquireCost = 0;
            bool maintNotEntered = false;
            try
            {
                var returnValue = AssetHistoryInfo.GetMaintenanceLTD(ReadProperty(AssetIDProperty));
                // Zero lifetime maintenance marks maintenance as not entered, whatever the cost.
                // Otherwise, with cost 20000 and maintenance 3000, the score is 3000 / 20000 × 10
                // = 1.5.
                if ((aquireCost == 0) && returnValue == 0)
                    maintNotEntered = true;
                else if (returnValue == 0)
                    maintNotEntered = true;
                else if (aquireCost != 0)
                    LoadProperty(MaintenanceProperty, decimal.Round(returnValue / (decimal)aquireCost * 10, 1, MidpointRounding.AwayFromZero));
            }
            catch (SecurityException sx)
            {
                // Security and data-portal failures end Fetch here, so age, points, dates and
                // costs stay at their unloaded values.
                new ExceptionHandler().HandleException(sx);
                return;
            }
            catch (DataPortalException dx)
            {
                new ExceptionHandler().HandleException(dx);
                return;
            }
            catch (Exception ex)
            {
                // Other failures are logged with the asset ID and Fetch carries on. Maintenance
                // then stays unset unless the acquire cost is zero, and it counts as 0 in the
                // total.
                new ExceptionHandler().HandleException(ex, ExceptionResources.AssetHistoryMaintenanceLTD, new object[] { "AssetID:" + ReadProperty(AssetIDProperty) });
            }
            decimal maintenancevalue = ReadProperty(MaintenanceProperty) != null ? ReadProperty(MaintenanceProperty).Value : 0;
            // Spending above ten times the cost, for example 30000 against 20000 giving 15, is cut
            // to 10. A zero acquire cost with nonzero spending also scores the full 10.
            if (maintNotEntered) LoadProperty(MaintenanceProperty, 0);
            else if (maintenancevalue > 10 || aquireCost == 0) LoadProperty(MaintenanceProperty, maintenanceMin);
            // Read again so that the total below uses the adjusted score.
            maintenancevalue = ReadProperty(MaintenanceProperty) != null ? ReadProperty(MaintenanceProperty).Value : 0;

            // The start date falls back from the in-service date to the acquire date, then to noon
            // on 1 January of the model year.
            DateTime? assetDate = dr.GetNullableDateTime("InServiceDate");

            if (!assetDate.HasValue)
            {
                var date = dr.GetNullableDateTime("AcquireDate");
                if (!date.HasValue)
                {
                    var year = dr.GetInt16("Year");
                    assetDate = new DateTime(year, 1, 1, 12, 0, 0);
                }
                else
                    assetDate = date;
            }

            DateTime today = Function.GetCurrentUtcDate();
            int currentLife = 0;
            DateTime? disposeDate = dr.GetNullableDateTime("DisposeDate");
            // Months are counted by calendar month index, ignoring the day. For example, March
            // 2018 to January 2024 gives (1 + 2024×12) − (3 + 2018×12) = 70. A dispose date stops
            // the count; otherwise today's UTC date is used.
            if (disposeDate.HasValue)
                currentLife = (disposeDate.Value.Month + (disposeDate.Value.Year * 12)) - (assetDate.Value.Month + (assetDate.Value.Year * 12));
            else
                currentLife = (today.Month + (today.Year * 12)) - (assetDate.Value.Month + (assetDate.Value.Year * 12));

            Logger.Info(string.Format("currentLife Months:{0}", currentLife));

            int usefulLife = Convert.ToInt32(dr.GetNullableInt32("UsefulLife"));
            // A missing or zero useful life becomes 1 month, which keeps the divisions below from
            // failing.
            if (usefulLife == 0)
                usefulLife = 1;

            // For example, 70 months against a 120-month useful life gives 70 / 120 × 5 = 2.9166,
            // rounded to 2.9. Only the upper bound of 5 is enforced.
            LoadProperty(AgeProperty, (decimal.Round(Convert.ToDecimal(currentLife) / Convert.ToDecimal(usefulLife) * Convert.ToDecimal(replaceRollMin), 1, MidpointRounding.AwayFromZero)));
            decimal ageValue = ReadProperty(AgeProperty) != null ? ReadProperty(AgeProperty).Value : 0;
            if (ageValue > replaceRollMin) LoadProperty(AgeProperty, replaceRollMin);

            //Calculated Life and Monthly Reserve
            decimal meterValue = ReadProperty(ReplacementMeterProperty) != null ? ReadProperty(ReplacementMeterProperty).Value : 0;
            ageValue = ReadProperty(AgeProperty) != null ? ReadProperty(AgeProperty).Value : 0;

            // Uses the meter and age values after their caps, so TotalPoints is built only from
            // bounded scores before its own cap is applied.
            LoadProperty(TotalPointsProperty, (decimal.Round(meterValue + ageValue + maintenancevalue + ReadProperty(ConditionFactorProperty), 1)));
            if (ReadProperty(PointScaleProperty) == maintenanceMax)
            {
                if (ReadProperty(TotalPointsProperty) > maintenanceMax)
                    LoadProperty(TotalPointsProperty, maintenanceMax);
            }
            else if (ReadProperty(PointScaleProperty) == maintenanceMin)
            {
                if (ReadProperty(TotalPointsProperty) > maintenanceMin)
                    LoadProperty(TotalPointsProperty, maintenanceMin);
            }

            LoadProperty(OriginalRemainingLifeProperty, (usefulLife - currentLife));
            // For example, on the 10-point scale with 7.4 total points and a 120-month useful
            // life: (10 − 7.4) / 10 × 120 = 31.2, rounded to 31 months.
            if ((ReadProperty(PointScaleProperty)).Equals(maintenanceMax))
                LoadProperty(AdjustedRemainingLifeProperty, decimal.Round((maintenanceMax - ReadProperty(TotalPointsProperty).Value) / maintenanceMax * usefulLife, 0, MidpointRounding.AwayFromZero));
            else
                LoadProperty(AdjustedRemainingLifeProperty, decimal.Round((maintenanceMin - ReadProperty(TotalPointsProperty).Value) / maintenanceMin * usefulLife, 0, MidpointRounding.AwayFromZero));

            // The original date adds the whole useful life to the start date, while the adjusted
            // date counts the adjusted remaining months forward from today.
            LoadProperty(OriginalReplaceDateProperty, (Convert.ToDateTime(assetDate)).AddMonths(usefulLife));
            double roundValue = (double)ReadProperty(AdjustedRemainingLifeProperty).Value;
            try
            {
                // If the month count would move past the DateTime range, the date is clamped to
                // MinValue or MaxValue, depending on its sign.
                today = today.AddMonths((int)roundValue);
            }
            catch (ArgumentOutOfRangeException)
            {
                if (roundValue < 0)
                    today = DateTime.MinValue;
                else
                    today = DateTime.MaxValue;
            }
            LoadProperty(AdjustedReplaceDateProperty, today);

            int? lifeexpectancy = dr.GetNullableInt32("DeprecLifeExpect");
            if (lifeexpectancy.Equals(null))
                lifeexpectancy = 0;

            // Monthly growth factor from the yearly inflation rate; for example, a rate of 0.03
            // gives 1.0025. Over 120 months that factor grows to about 1.349, so a cost of 20000
            // projects to about 26,987.
            double monthlyFactor = (double)(1 + (dr.GetDecimal("InflationRate") / 12));
            double revMonthly = monthlyFactor;
            revMonthly = (Math.Pow(monthlyFactor, usefulLife));
            LoadProperty(OriginalReplacementCostProperty, Math.Round((double)aquireCost * revMonthly, 2));
            revMonthly = monthlyFactor;
            // Total months for the adjusted cost; in the examples above this is 70 + 31 = 101.
            decimal adjLife = currentLife + ReadProperty(AdjustedRemainingLifeProperty).Value;
            for (int yr = 1; yr < adjLife; yr++)
                revMonthly = revMonthly * monthlyFactor;

            decimal? salvageRate = dr.GetNullableDecimal("SalvageRate");
            // A missing salvage rate counts as 0, so nothing is deducted for salvage.
            if (salvageRate.Equals(null))
                salvageRate = 0.00M;
            double aquirecost = Math.Pow(monthlyFactor, (double)adjLife);

            LoadProperty(AdjustedReplacementCostProperty, Math.Round((double)aquireCost * aquirecost, 3));

            LoadProperty(AdjustedReplacementCollectedProperty, dr.GetNullableDecimal("ReplaceCollected"));
            LoadProperty(OriginalReplacementCollectedProperty, dr.GetNullableDecimal("ReplaceCollected"));
            // For example, an original cost of 26,987 with no salvage and 5000 collected leaves a
            // balance of 21,987.
            LoadProperty(OriginalReplacementBalanceProperty, Math.Round((double)ReadProperty(OriginalReplacementCostProperty) - ((double)aquireCost * (double)salvageRate) - (double)ReadProperty(OriginalReplacementCollectedProperty), 2));
            LoadProperty(AdjustedReplacementBalanceProperty, Math.Round((double)ReadProperty(AdjustedReplacementCostProperty) - ((double)aquireCost * (double)salvageRate) - (double)ReadProperty(AdjustedReplacementCollectedProperty), 2));

            // With 50 months left, that balance gives 21,987 / 50 = 439.74 a month. At zero or
            // negative remaining life, the whole balance is due at once.
            if (ReadProperty(OriginalRemainingLifeProperty) > 0)
                LoadProperty(OriginalMonthlyReplacementProperty, Math.Round((double)ReadProperty(OriginalReplacementBalanceProperty) / ReadProperty(OriginalRemainingLifeProperty).Value, 2));
            else
                LoadProperty(OriginalMonthlyReplacementProperty, Math.Round((double)ReadProperty(OriginalReplacementBalanceProperty), 2));

            // The adjusted reserve follows the same rule, using the adjusted balance and the
            // adjusted remaining life.
            if (ReadProperty(AdjustedRemainingLifeProperty) > 0)
                LoadProperty(AdjustedMonthlyReplacementProperty, Math.Round((double)ReadProperty(AdjustedReplacementBalanceProperty) / (double)ReadProperty(AdjustedRemainingLifeProperty).Value, 2));
            else
                LoadProperty(AdjustedMonthlyReplacementProperty, Math.Round((double)ReadProperty(AdjustedReplacementBalanceProperty), 2));
        }
        #endregion
    }
}
