/*
 * Holds one read-only row of a fuel transaction search result, loaded from a NullableDataReader
 * and exposed through CSLA registered properties that have getters only. Code in the same assembly
 * passes a reader positioned on a row to the internal constructor, which calls Fetch. Fetch copies
 * each column into its property, then derives CostWithMarkup from that row's unit cost, quantity
 * and markup settings. Nothing changes the values after construction, and the object's identity
 * value is its TransactionID.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
    [Serializable()]
    public class FuelSearchInfo : ReadOnlyBase<FuelSearchInfo>
    {
        #region PropertyInfos

        /// <summary>
        /// Each field registers a property with CSLA under a name and friendly label; the public
        /// getter reads the stored value and there is no setter, so values come only from
        /// LoadProperty calls in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(typeof(FuelSearchInfo), new PropertyInfo<int>("TransactionID", "Transaction ID"));
        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
        }
        private static readonly PropertyInfo<int?> TransactionNumberProperty = RegisterProperty<int?>(typeof(FuelSearchInfo), new PropertyInfo<int?>("TransactionNumber", "Transaction Number"));
        public int? TransactionNumber
        {
            get { return GetProperty(TransactionNumberProperty); }
        }
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(FuelSearchInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }
        private static readonly PropertyInfo<System.DateTime> TransactionDateProperty = RegisterProperty<System.DateTime>(typeof(FuelSearchInfo), new PropertyInfo<System.DateTime>("TransactionDate", "Transaction Date"));
        public System.DateTime TransactionDate
        {
            // The stored value is kept exactly as the reader returned it; every get passes it
            // through Function.ToLocalTime, so the conversion happens on each read rather than
            // once at load time.
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
        }
        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(typeof(FuelSearchInfo), new PropertyInfo<string>("MeterDesc", "Meter Desc"));
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
        }
        private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(typeof(FuelSearchInfo), new PropertyInfo<string>("FuelDesc", "Fuel Desc"));
        public string FuelDesc
        {
            get { return GetProperty(FuelDescProperty); }
        }
        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(typeof(FuelSearchInfo), new PropertyInfo<decimal>("Qty", "Qty"));
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
        }
        private static readonly PropertyInfo<decimal> CalculatedUnitCostProperty = RegisterProperty<decimal>(typeof(FuelSearchInfo), new PropertyInfo<decimal>("CalculatedUnitCost", "Calculated Unit Cost"));
        public decimal CalculatedUnitCost
        {
            get { return GetProperty(CalculatedUnitCostProperty); }
        }
        private static readonly PropertyInfo<decimal?> MarkupProperty = RegisterProperty<decimal?>(typeof(FuelSearchInfo), new PropertyInfo<decimal?>("Markup", "Markup"));
        public decimal? Markup
        {
            get { return GetProperty(MarkupProperty); }
        }
        /// <summary>
        /// Registered from a lambda, so the property name comes from the expression; unlike the
        /// other amounts it has no reader column and is computed at the end of Fetch.
        /// </summary>
        private static readonly PropertyInfo<decimal> CostWithMarkupProperty = RegisterProperty<decimal>(c => c.CostWithMarkup);
        public decimal CostWithMarkup
        {
            get { return GetProperty(CostWithMarkupProperty); }
        }
        private static readonly PropertyInfo<string> FuelSiteDescProperty = RegisterProperty<string>(typeof(FuelSearchInfo), new PropertyInfo<string>("FuelSiteDesc", "Fuel Site Desc"));
        public string FuelSiteDesc
        {
            get { return GetProperty(FuelSiteDescProperty); }
        }
        private static readonly PropertyInfo<string> FuelPumpDescProperty = RegisterProperty<string>(typeof(FuelSearchInfo), new PropertyInfo<string>("FuelPumpDesc", "Fuel Pump Desc"));
        public string FuelPumpDesc
        {
            get { return GetProperty(FuelPumpDescProperty); }
        }
        private static readonly PropertyInfo<bool> ApplyMarkupProperty = RegisterProperty<bool>(c => c.ApplyMarkup);
        public bool ApplyMarkup
        {
            get { return GetProperty(ApplyMarkupProperty); }
        }
        private static readonly PropertyInfo<string> FuelMarkupTypeDescProperty = RegisterProperty<string>(c => c.FuelMarkupTypeDesc);
        public string FuelMarkupTypeDesc
        {
            get { return GetProperty(FuelMarkupTypeDescProperty); }
        }
        private static readonly PropertyInfo<string> FuelMarkupValueDescProperty = RegisterProperty<string>(c => c.FuelMarkupValueDesc);
        public string FuelMarkupValueDesc
        {
            get { return GetProperty(FuelMarkupValueDescProperty); }
        }
        private static readonly PropertyInfo<string> DisbursementDetailProperty = RegisterProperty<string>(c => c.DisbursementDetail);
        public string DisbursementDetail
        {
            get { return GetProperty(DisbursementDetailProperty); }
        }
        private static readonly PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(c => c.FirstName);
        public string FirstName
        {
            get { return GetProperty(FirstNameProperty); }
        }
        private static readonly PropertyInfo<string> LastNameProperty = RegisterProperty<string>(c => c.LastName);
        public string LastName
        {
            get { return GetProperty(LastNameProperty); }
        }
        /// <summary>
        /// Built in Fetch from the first and last name columns rather than read from a column of
        /// its own.
        /// </summary>
        private static readonly PropertyInfo<string> FullNameProperty = RegisterProperty<string>(c => c.FullName);
        public string FullName
        {
            get { return GetProperty(FullNameProperty); }
        }
        #endregion

        #region Factory Methods
        private FuelSearchInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// The reader must already be positioned on a row that contains every column Fetch reads,
        /// or the named lookups there cannot succeed.
        /// </summary>
        internal FuelSearchInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Business Methods

        /// <summary>
        /// Gives CSLA the transaction ID as this object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(TransactionIDProperty);
        }

        #endregion

        #region Data Access

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(TransactionIDProperty, dr.GetInt32("TransactionID"));
            // TransactionNumber and Markup use nullable reader getters and nullable property
            // types, so a missing value stays null instead of being turned into zero.
            LoadProperty(TransactionNumberProperty, dr.GetNullableInt32("TransactionNumber"));
            LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
            LoadProperty(TransactionDateProperty, dr.GetDateTime("TransactionDate"));
            LoadProperty(MeterDescProperty, dr.GetNullableString("MeterDesc"));
            LoadProperty(FuelDescProperty, dr.GetString("FuelDesc"));
            LoadProperty(QtyProperty, dr.GetDecimal("Qty"));
            LoadProperty(CalculatedUnitCostProperty, dr.GetDecimal("CalculatedUnitCost"));
            LoadProperty(MarkupProperty, dr.GetNullableDecimal("Markup"));
            LoadProperty(FuelSiteDescProperty, dr.GetString("FuelSiteDesc"));
            LoadProperty(FuelPumpDescProperty, dr.GetString("FuelPumpDesc"));
            LoadProperty(ApplyMarkupProperty, dr.GetBoolean("ApplyMarkup"));
            LoadProperty(FuelMarkupTypeDescProperty, dr.GetNullableString("FuelMarkupTypeDesc"));
            LoadProperty(FuelMarkupValueDescProperty, dr.GetNullableString("FuelMarkupValueDesc"));
            LoadProperty(DisbursementDetailProperty, dr.GetNullableString("DisbursementDetail"));
            LoadProperty(FirstNameProperty, dr.GetNullableString("FirstName"));
            LoadProperty(LastNameProperty, dr.GetNullableString("LastName"));
            // string.Format treats a null argument as empty, so a missing first or last name
            // leaves a leading or trailing space, and both missing gives a single space.
            LoadProperty(FullNameProperty, string.Format("{0} {1}", dr.GetNullableString("FirstName"), dr.GetNullableString("LastName")));

            // Base cost is unit cost times quantity, rounded to three places with Math.Round's
            // default round-half-to-even rule; for example 2.5 times 10 gives 25.000.
            var tranCost = Math.Round(ReadProperty(CalculatedUnitCostProperty) * ReadProperty(QtyProperty), 3);

            // Markup is considered only when ApplyMarkup is set and both markup descriptions are
            // non-empty; otherwise, or when Markup is null, control reaches the end and
            // CostWithMarkup equals the base cost.
            if (ReadProperty(ApplyMarkupProperty) && !string.IsNullOrEmpty(ReadProperty(FuelMarkupTypeDescProperty)) && !string.IsNullOrEmpty(ReadProperty(FuelMarkupValueDescProperty)))
            {
                if (ReadProperty(MarkupProperty) != null)
                {
                    // Both sides are lower-cased and trimmed, so case and surrounding spaces in
                    // the stored description do not matter. Percentage treats Markup as a
                    // fraction: a base of 25 with Markup 0.1 gives 25 + 2.5 = 27.5, rounded again
                    // to three places.
                    if (ReadProperty(FuelMarkupValueDescProperty).ToLower().Trim().Equals(StringResources.FuelMarkupValueDescPercentage.ToLower().Trim()))
                    {
                        //this is percentage
                        LoadProperty(CostWithMarkupProperty, Math.Round(tranCost + tranCost * Convert.ToDecimal(ReadProperty(MarkupProperty)), 3));
                        // Returning here keeps the final assignment from overwriting the marked-up
                        // cost with the base cost.
                        return;
                    }
                    else if (ReadProperty(FuelMarkupValueDescProperty).ToLower().Trim().Equals(StringResources.FuelMarkupValueDescCostperGallon.ToLower().Trim()))
                    {
                        //this is cost per gallon
                        LoadProperty(CostWithMarkupProperty, Math.Round(tranCost + (ReadProperty(QtyProperty) * Convert.ToDecimal(ReadProperty(MarkupProperty))), 3));
                        // Cost per gallon adds Markup once per unit of quantity, so a base of 25
                        // with Qty 10 and Markup 0.2 gives 25 + 2 = 27.
                        return;
                    }
                    else
                    {
                        // A value description that matches neither resource returns without
                        // loading CostWithMarkup, so that property keeps its unloaded default
                        // instead of taking the base cost.
                        return;
                    }
                }
            }
            //when non of the above is satisfied
            LoadProperty(CostWithMarkupProperty, tranCost);
            return;
        }
        #endregion

    }
}
