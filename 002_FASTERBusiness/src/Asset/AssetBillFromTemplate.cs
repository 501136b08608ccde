/*
 * Holds one asset's billing settings as a CSLA business object: base and custom rates, insurance
 * and fund amounts, twelve per-month billing flags, a set of billing-category flags and several
 * rate overrides. Each value lives in a statically registered property that the validation rules
 * also refer to. Objects are either created empty through the data portal and checked against the
 * rules at once, or filled from a data reader row, either inside a parent's load or through the
 * stored-procedure lookup by asset ID. Loading also builds the read-only Applied text from the
 * month flags. Insert writes the editable fields back through a second stored procedure for a
 * given asset ID.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;
using System.Security;
using System.Transactions;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// The class is serializable so the CSLA data portal can move instances between client and
    /// server. The constructor that takes a reader marks instances as child objects, so they are
    /// then saved by their parent through the internal Insert method rather than saved on their
    /// own.
    /// </summary>
    [Serializable]
    public class AssetBillFromTemplate : BusinessBase<AssetBillFromTemplate>
    {
        #region " Properities "

        /// <summary>
        /// AssetID doubles as the object's identity, because GetIdValue returns it. Fetch loads it
        /// from the row, but Insert sends the asset ID passed in by the caller, not this value.
        /// </summary>
        private static PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            // GetProperty reads the managed field that CSLA keeps for this registered property;
            // the same pattern applies to every getter below.
            get { return GetProperty(AssetIDProperty); }
            // SetProperty, unlike LoadProperty in Fetch, runs the rules attached to the property
            // and marks the object dirty; each setter below behaves the same way.
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Capped at 99999.99 by the rules, with no lower bound, so negative rates still pass
        /// validation.
        /// </summary>
        private static PropertyInfo<decimal> BaseRateProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("BaseRate", "Base Rate"));
        public decimal BaseRate
        {
            get { return GetProperty(BaseRateProperty); }
            set { SetProperty(BaseRateProperty, value); }
        }

        /// <summary>
        /// May be null after a fetch, since the column is read as nullable; the rules allow at most
        /// 256 characters.
        /// </summary>
        private static PropertyInfo<string> BaseRateDetailsProperty = RegisterProperty<string>(new PropertyInfo<string>("BaseRateDetails", "Base Rate Details"));
        public string BaseRateDetails
        {
            get { return GetProperty(BaseRateDetailsProperty); }
            set { SetProperty(BaseRateDetailsProperty, value); }
        }

        /// <summary>
        /// The only required field and limited to 3 characters; a new object is invalid until it is
        /// set, because DataPortal_Create checks the rules straight away.
        /// </summary>
        private static PropertyInfo<string> BillCodeProperty = RegisterProperty<string>(new PropertyInfo<string>("BillCode", "Bill Code"));
        public string BillCode
        {
            get { return GetProperty(BillCodeProperty); }
            set { SetProperty(BillCodeProperty, value); }
        }

        /// <summary>
        /// Allowed up to 999999.99, ten times the BaseRate ceiling.
        /// </summary>
        private static PropertyInfo<decimal> CustomRateProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("CustomRate", "Custom Rate"));
        public decimal CustomRate
        {
            get { return GetProperty(CustomRateProperty); }
            set { SetProperty(CustomRateProperty, value); }
        }

        /// <summary>
        /// A code of at most 3 characters; an empty value is sent to the database as null on
        /// insert.
        /// </summary>
        private static PropertyInfo<string> CustomRateTypeProperty = RegisterProperty<string>(new PropertyInfo<string>("CustomRateType", "Custom Rate Type"));
        public string CustomRateType
        {
            get { return GetProperty(CustomRateTypeProperty); }
            set { SetProperty(CustomRateTypeProperty, value); }
        }

        /// <summary>
        /// Capped at 9999999.99; InsurPremiumRate below has no rule at all.
        /// </summary>
        private static PropertyInfo<decimal> InsurCoverAmountProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("InsurCoverAmount", "Insur Cover Amount"));
        public decimal InsurCoverAmount
        {
            get { return GetProperty(InsurCoverAmountProperty); }
            set { SetProperty(InsurCoverAmountProperty, value); }
        }

        private static PropertyInfo<decimal> InsurPremiumRateProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("InsurPremiumRate", "Insur Premium Rate"));
        public decimal InsurPremiumRate
        {
            get { return GetProperty(InsurPremiumRateProperty); }
            set { SetProperty(InsurPremiumRateProperty, value); }
        }

        /// <summary>
        /// The twelve month flags that follow are written on insert and, after a fetch, turned into
        /// the comma-separated Applied text; changing a flag through its setter does not rebuild
        /// Applied.
        /// </summary>
        private static PropertyInfo<bool> IsBillJanProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillJan", "Is Bill January"));
        public bool IsBillJan
        {
            get { return GetProperty(IsBillJanProperty); }
            set { SetProperty(IsBillJanProperty, value); }
        }

        private static PropertyInfo<bool> IsBillFebProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillFeb", "Is Bill February"));
        public bool IsBillFeb
        {
            get { return GetProperty(IsBillFebProperty); }
            set { SetProperty(IsBillFebProperty, value); }
        }

        private static PropertyInfo<bool> IsBillMarProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillMar", "Is Bill March"));
        public bool IsBillMar
        {
            get { return GetProperty(IsBillMarProperty); }
            set { SetProperty(IsBillMarProperty, value); }
        }

        private static PropertyInfo<bool> IsBillAprProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillApr", "Is Bill April"));
        public bool IsBillApr
        {
            get { return GetProperty(IsBillAprProperty); }
            set { SetProperty(IsBillAprProperty, value); }
        }

        private static PropertyInfo<bool> IsBillMayProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillMay", "Is Bill May"));
        public bool IsBillMay
        {
            get { return GetProperty(IsBillMayProperty); }
            set { SetProperty(IsBillMayProperty, value); }
        }

        private static PropertyInfo<bool> IsBillJunProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillJun", "Is Bill June"));
        public bool IsBillJun
        {
            get { return GetProperty(IsBillJunProperty); }
            set { SetProperty(IsBillJunProperty, value); }
        }

        private static PropertyInfo<bool> IsBillJulProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillJul", "Is Bill July"));
        public bool IsBillJul
        {
            get { return GetProperty(IsBillJulProperty); }
            set { SetProperty(IsBillJulProperty, value); }
        }

        private static PropertyInfo<bool> IsBillAugProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillAug", "Is Bill August"));
        public bool IsBillAug
        {
            get { return GetProperty(IsBillAugProperty); }
            set { SetProperty(IsBillAugProperty, value); }
        }

        private static PropertyInfo<bool> IsBillSepProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillSep", "Is Bill September"));
        public bool IsBillSep
        {
            get { return GetProperty(IsBillSepProperty); }
            set { SetProperty(IsBillSepProperty, value); }
        }

        private static PropertyInfo<bool> IsBillOctProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillOct", "Is Bill October"));
        public bool IsBillOct
        {
            get { return GetProperty(IsBillOctProperty); }
            set { SetProperty(IsBillOctProperty, value); }
        }

        private static PropertyInfo<bool> IsBillNovProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillNov", "Is Bill November"));
        public bool IsBillNov
        {
            get { return GetProperty(IsBillNovProperty); }
            set { SetProperty(IsBillNovProperty, value); }
        }

        private static PropertyInfo<bool> IsBillDecProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillDec", "Is Bill December"));
        public bool IsBillDec
        {
            get { return GetProperty(IsBillDecProperty); }
            set { SetProperty(IsBillDecProperty, value); }
        }

        /// <summary>
        /// Loaded and inserted like the other flags, but not part of the Applied month text.
        /// </summary>
        private static PropertyInfo<bool> IsAppliedPastResidualValueProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsAppliedPastResidualValue", "Is Applied Past Residual Value"));
        public bool IsAppliedPastResidualValue
        {
            get { return GetProperty(IsAppliedPastResidualValueProperty); }
            set { SetProperty(IsAppliedPastResidualValueProperty, value); }
        }

        /// <summary>
        /// Has no validation rule and is passed unchanged to the insert procedure.
        /// </summary>
        private static PropertyInfo<decimal> LeasePenaltyRateProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("LeasePenaltyRate", "Lease Penalty Rate"));
        public decimal LeasePenaltyRate
        {
            get { return GetProperty(LeasePenaltyRateProperty); }
            set { SetProperty(LeasePenaltyRateProperty, value); }
        }

        /// <summary>
        /// A code of at most 3 characters; empty is stored as null on insert, like CustomRateType.
        /// </summary>
        private static PropertyInfo<string> RepairRateOverrideProperty = RegisterProperty<string>(new PropertyInfo<string>("RepairRateOverride", "Repair Rate Override"));
        public string RepairRateOverride
        {
            get { return GetProperty(RepairRateOverrideProperty); }
            set { SetProperty(RepairRateOverrideProperty, value); }
        }

        /// <summary>
        /// Capped at 999999.99, matching CustomRate.
        /// </summary>
        private static PropertyInfo<decimal> ReplaceFundRateProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("ReplaceFundRate", "Replace Fund Rate"));
        public decimal ReplaceFundRate
        {
            get { return GetProperty(ReplaceFundRateProperty); }
            set { SetProperty(ReplaceFundRateProperty, value); }
        }

        /// <summary>
        /// Nullable, so null is distinct from zero; a null value is loaded from a null column and
        /// handed as null to the insert parameter.
        /// </summary>
        private static PropertyInfo<decimal?> MeterRateOverrideProperty = RegisterProperty<decimal?>(new PropertyInfo<decimal?>("MeterRateOverride", "Meter Rate Override"));
        public decimal? MeterRateOverride
        {
            get { return GetProperty(MeterRateOverrideProperty); }
            set { SetProperty(MeterRateOverrideProperty, value); }
        }

        /// <summary>
        /// Loaded from the row with GetString, but not written by Insert.
        /// </summary>
        private static PropertyInfo<string> BillCodeDescProperty = RegisterProperty<string>(new PropertyInfo<string>("BillCodeDesc", "Bill Code Description"));
        public string BillCodeDesc
        {
            get { return GetProperty(BillCodeDescProperty); }
            set { SetProperty(BillCodeDescProperty, value); }
        }

        /// <summary>
        /// The billing-category flags from here through IsBillSublet are filled by Fetch only;
        /// Insert passes none of them.
        /// </summary>
        private static PropertyInfo<bool> IsBillCreditsProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillCredits", "Is Bill Credits"));
        public bool IsBillCredits
        {
            get { return GetProperty(IsBillCreditsProperty); }
            set { SetProperty(IsBillCreditsProperty, value); }
        }

        private static PropertyInfo<bool> IsBillFuelMarkupProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillFuelMarkup", "Is Bill Fuel Markup"));
        public bool IsBillFuelMarkup
        {
            get { return GetProperty(IsBillFuelMarkupProperty); }
            set { SetProperty(IsBillFuelMarkupProperty, value); }
        }

        private static PropertyInfo<bool> IsBillIndependentPartProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillIndependentPart", "Is Bill Independent Part"));
        public bool IsBillIndependentPart
        {
            get { return GetProperty(IsBillIndependentPartProperty); }
            set { SetProperty(IsBillIndependentPartProperty, value); }
        }

        private static PropertyInfo<bool> IsBillIndependPartMarkupProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillIndependPartMarkup", "Is Bill Independ Part Markup"));
        public bool IsBillIndependPartMarkup
        {
            get { return GetProperty(IsBillIndependPartMarkupProperty); }
            set { SetProperty(IsBillIndependPartMarkupProperty, value); }
        }

        private static PropertyInfo<bool> IsBillInsuranceProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillInsurance", "Is Bill Insurance"));
        public bool IsBillInsurance
        {
            get { return GetProperty(IsBillInsuranceProperty); }
            set { SetProperty(IsBillInsuranceProperty, value); }
        }

        private static PropertyInfo<bool> IsBillLaborProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillLabor", "Is Bill Labor"));
        public bool IsBillLabor
        {
            get { return GetProperty(IsBillLaborProperty); }
            set { SetProperty(IsBillLaborProperty, value); }
        }

        private static PropertyInfo<bool> IsBillMileageProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillMileage", "Is Bill Mileage"));
        public bool IsBillMileage
        {
            get { return GetProperty(IsBillMileageProperty); }
            set { SetProperty(IsBillMileageProperty, value); }
        }

        private static PropertyInfo<bool> IsBillMiscellaneousProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillMiscellaneous", "Is Bill Miscellaneous"));
        public bool IsBillMiscellaneous
        {
            get { return GetProperty(IsBillMiscellaneousProperty); }
            set { SetProperty(IsBillMiscellaneousProperty, value); }
        }

        private static PropertyInfo<bool> IsBillOperationProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillOperation", "Is Bill Operation"));
        public bool IsBillOperation
        {
            get { return GetProperty(IsBillOperationProperty); }
            set { SetProperty(IsBillOperationProperty, value); }
        }

        private static PropertyInfo<bool> IsBillPartIssueProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillPartIssue", "Is Bill Part Issue"));
        public bool IsBillPartIssue
        {
            get { return GetProperty(IsBillPartIssueProperty); }
            set { SetProperty(IsBillPartIssueProperty, value); }
        }

        private static PropertyInfo<bool> IsBillPartMarkupProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillPartMarkup", "Is Bill Part Markup"));
        public bool IsBillPartMarkup
        {
            get { return GetProperty(IsBillPartMarkupProperty); }
            set { SetProperty(IsBillPartMarkupProperty, value); }
        }

        private static PropertyInfo<bool> IsBillPeriodProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillPeriod", "Is Bill Period"));
        public bool IsBillPeriod
        {
            get { return GetProperty(IsBillPeriodProperty); }
            set { SetProperty(IsBillPeriodProperty, value); }
        }

        private static PropertyInfo<bool> IsBillReplacementProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillReplacement", "Is Bill Replacement"));
        public bool IsBillReplacement
        {
            get { return GetProperty(IsBillReplacementProperty); }
            set { SetProperty(IsBillReplacementProperty, value); }
        }

        private static PropertyInfo<bool> IsBillSubletProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillSublet", "Is Bill Sublet"));
        public bool IsBillSublet
        {
            get { return GetProperty(IsBillSubletProperty); }
            set { SetProperty(IsBillSubletProperty, value); }
        }


        /// <summary>
        /// Read as a nullable string alongside the code in CustomRateType; it is not part of the
        /// insert.
        /// </summary>
        private static PropertyInfo<string> CustomRateTypeDescProperty = RegisterProperty<string>(new PropertyInfo<string>("CustomRateTypeDesc", "Custom Rate Type Description"));
        public string CustomRateTypeDesc
        {
            get { return GetProperty(CustomRateTypeDescProperty); }
            set { SetProperty(CustomRateTypeDescProperty, value); }
        }

        /// <summary>
        /// This and the next two rate-override fields are nullable and filled only by Fetch.
        /// </summary>
        private static PropertyInfo<decimal?> RateOverrideRateProperty = RegisterProperty<decimal?>(new PropertyInfo<decimal?>("RateOverrideRate", "Rate Override Rate"));
        public decimal? RateOverrideRate
        {
            get { return GetProperty(RateOverrideRateProperty); }
            set { SetProperty(RateOverrideRateProperty, value); }
        }

        private static PropertyInfo<decimal?> RateOverrideIndirectRateProperty = RegisterProperty<decimal?>(new PropertyInfo<decimal?>("RateOverrideIndirectRate", "Rate Override Indirect Rate"));
        public decimal? RateOverrideIndirectRate
        {
            get { return GetProperty(RateOverrideIndirectRateProperty); }
            set { SetProperty(RateOverrideIndirectRateProperty, value); }
        }

        private static PropertyInfo<string> RateOverrideDescProperty = RegisterProperty<string>(new PropertyInfo<string>("RateOverrideDesc", "Rate Override Description"));
        public string RateOverrideDesc
        {
            get { return GetProperty(RateOverrideDescProperty); }
            set { SetProperty(RateOverrideDescProperty, value); }
        }


        /// <summary>
        /// Has no setter, so callers can only read it; Fetch is the sole place it gets a value. An
        /// object made by NewAssetBill therefore has no Applied text until it is loaded from a row.
        /// </summary>
        private static PropertyInfo<string> AppliedProperty = RegisterProperty<string>(new PropertyInfo<string>("Applied", "Applied"));
        public string Applied
        {
            get {return GetProperty(AppliedProperty);}
        }

        #endregion

        #region " Validation Rules "

        /// <summary>
        /// The rules are attached to the registered property objects, so they run whenever the
        /// matching setter is used, and again when CheckObjectRules is called.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // The base call is kept first so any rules the CSLA base class registers are added
            // before this object's own.
            base.AddBusinessRules();

            // Required makes an empty or null BillCode a broken rule, which keeps the object
            // invalid.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(BillCodeProperty));
            // MaxLength counts characters: "ABC" passes, while "ABCD" breaks the rule.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(BillCodeProperty, 3));
            // MaxValue compares with the given limit inclusively: 99999.99 passes, while 100000.00
            // is broken.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(BaseRateProperty, 99999.99m));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(BaseRateDetailsProperty, 256));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(CustomRateProperty, 999999.99m));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(CustomRateTypeProperty, 3));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(InsurCoverAmountProperty, 9999999.99m));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(ReplaceFundRateProperty, 999999.99m));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(RepairRateOverrideProperty, 3));
            // An empty override is not range-checked.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(MeterRateOverrideProperty, 999.999m));
        }

        #endregion

        #region " Construction "

        /// <summary>
        /// The private parameterless constructor is what DataPortal.Create needs to build a new
        /// instance, so outside code has to go through NewAssetBill.
        /// </summary>
        private AssetBillFromTemplate()
        { /* require use of factory methods */
        }

        /// <summary>
        /// Used by code in the same assembly that already has a reader positioned on a row.
        /// MarkAsChild comes first so the object is a child from the start. MarkOld comes last so
        /// that, after loading, the object counts as existing and unchanged rather than new.
        /// </summary>
        internal AssetBillFromTemplate(NullableDataReader rdr)
        {
            MarkAsChild();
            Fetch(rdr);
            MarkOld();
        }

        #endregion

        #region "Overrides"

        /// <summary>
        /// Returns the asset ID, so two instances with the same AssetID share one identity value
        /// for CSLA's equality and lookup purposes.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetIDProperty);
        }

        #endregion

        #region " Authorization Rules "

        /// <summary>
        /// These three checks always return true, so the SecurityException branch in NewAssetBill
        /// is not taken as the code stands.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region " Factory Methods "

        /// <summary>
        /// Creates a new, empty object through the data portal, which ends in DataPortal_Create
        /// below.
        /// </summary>
        public static AssetBillFromTemplate NewAssetBill()
        {
            // The add permission is checked before the data portal is called, so a refusal would
            // throw before any object exists.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetBillFromTemplate"));

            return DataPortal.Create<AssetBillFromTemplate>();
        }
        /// <summary>
        /// RunLocal keeps creation on the calling side, since nothing here needs the database.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Evaluating all rules now makes a fresh object report its broken rules at once, for
            // example the empty BillCode, instead of waiting for the first property change.
            CheckObjectRules();
        }
        /// <summary>
        /// Fills this existing instance from the first row the asset bill procedure returns for the
        /// given asset ID, and returns the same instance so the call can be chained. It does not
        /// call MarkOld itself, unlike the reader constructor.
        /// </summary>
        internal AssetBillFromTemplate Fetch(int incomingAssetID)
        {
            // The using blocks dispose of the reader, the command and the manager in reverse
            // order, even when the no-row exception is thrown.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cm = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillGet"))
                {
                    // The asset ID is the lookup's only parameter.
                    cm.Parameters.Add(mgr.CreateParameter("@p_AssetID", incomingAssetID));

                    using (var reader = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows the procedure returns are
                        // ignored.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                        else
                        {
                            // An empty result is reported as a DataPortalException carrying this
                            // object, rather than leaving the fields at their defaults.
                            throw new DataPortalException(ExceptionResources.AssetBillGet, this);
                        }
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Copies one reader row into the managed fields with LoadProperty, which, unlike the
        /// setters, neither runs rules nor marks the object dirty. Columns that may be null are
        /// read with the nullable getters, so null comes through as null instead of failing. It
        /// then derives the Applied text from the loaded month flags, which is why the month loads
        /// must come first.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(BaseRateProperty, rdr.GetDecimal("BaseRate"));
            LoadProperty(BaseRateDetailsProperty, rdr.GetNullableString("BaseRateDetails"));
            // Read with the plain string getter, unlike the nullable text columns around it.
            LoadProperty(BillCodeProperty, rdr.GetString("BillCode"));
            LoadProperty(CustomRateProperty, rdr.GetDecimal("CustomRate"));
            LoadProperty(CustomRateTypeProperty, rdr.GetNullableString("CustomRateType"));
            LoadProperty(InsurCoverAmountProperty, rdr.GetDecimal("InsurCoverAmount"));
            LoadProperty(InsurPremiumRateProperty, rdr.GetDecimal("InsurPremiumRate"));
            LoadProperty(IsBillJanProperty, rdr.GetBoolean("IsBillJan"));
            LoadProperty(IsBillFebProperty, rdr.GetBoolean("IsBillFeb"));
            LoadProperty(IsBillMarProperty, rdr.GetBoolean("IsBillMar"));
            LoadProperty(IsBillAprProperty, rdr.GetBoolean("IsBillApr"));
            LoadProperty(IsBillMayProperty, rdr.GetBoolean("IsBillMay"));
            LoadProperty(IsBillJunProperty, rdr.GetBoolean("IsBillJun"));
            LoadProperty(IsBillJulProperty, rdr.GetBoolean("IsBillJul"));
            LoadProperty(IsBillAugProperty, rdr.GetBoolean("IsBillAug"));
            LoadProperty(IsBillSepProperty, rdr.GetBoolean("IsBillSep"));
            LoadProperty(IsBillOctProperty, rdr.GetBoolean("IsBillOct"));
            LoadProperty(IsBillNovProperty, rdr.GetBoolean("IsBillNov"));
            LoadProperty(IsBillDecProperty, rdr.GetBoolean("IsBillDec"));
            LoadProperty(IsAppliedPastResidualValueProperty, rdr.GetBoolean("IsAppliedPastResidualValue"));
            LoadProperty(LeasePenaltyRateProperty, rdr.GetDecimal("LeasePenaltyRate"));
            LoadProperty(RepairRateOverrideProperty, rdr.GetNullableString("RepairRateOverride"));
            LoadProperty(ReplaceFundRateProperty, rdr.GetDecimal("ReplaceFundRate"));
            // Read as a nullable decimal so a missing override stays null instead of becoming
            // zero.
            LoadProperty(MeterRateOverrideProperty, rdr.GetNullableDecimal("MeterRateOverride"));


            // The description, the category flags and the rate-override fields loaded from here
            // down are read-only as far as Insert is concerned; they come only from the fetch.
            LoadProperty(BillCodeDescProperty, rdr.GetString("BillCodeDesc"));
            LoadProperty(IsBillCreditsProperty, rdr.GetBoolean("IsBillCredits"));
            LoadProperty(IsBillFuelMarkupProperty, rdr.GetBoolean("IsBillFuelMarkup"));
            LoadProperty(IsBillIndependentPartProperty, rdr.GetBoolean("IsBillIndependentPart"));
            LoadProperty(IsBillIndependPartMarkupProperty, rdr.GetBoolean("IsBillIndependPartMarkup"));
            LoadProperty(IsBillInsuranceProperty, rdr.GetBoolean("IsBillInsurance"));
            LoadProperty(IsBillLaborProperty, rdr.GetBoolean("IsBillLabor"));
            LoadProperty(IsBillMileageProperty, rdr.GetBoolean("IsBillMileage"));
            LoadProperty(IsBillMiscellaneousProperty, rdr.GetBoolean("IsBillMiscellaneous"));
            LoadProperty(IsBillOperationProperty, rdr.GetBoolean("IsBillOperation"));
            LoadProperty(IsBillPartIssueProperty, rdr.GetBoolean("IsBillPartIssue"));
            LoadProperty(IsBillPartMarkupProperty, rdr.GetBoolean("IsBillPartMarkup"));
            LoadProperty(IsBillPeriodProperty, rdr.GetBoolean("IsBillPeriod"));
            LoadProperty(IsBillReplacementProperty, rdr.GetBoolean("IsBillReplacement"));
            LoadProperty(IsBillSubletProperty, rdr.GetBoolean("IsBillSublet"));
            LoadProperty(CustomRateTypeDescProperty, rdr.GetNullableString("CustomRateTypeDesc"));
            LoadProperty(RateOverrideRateProperty, rdr.GetNullableDecimal("RateOverrideRate"));
            LoadProperty(RateOverrideIndirectRateProperty, rdr.GetNullableDecimal("RateOverrideIndirectRate"));
            LoadProperty(RateOverrideDescProperty, rdr.GetNullableString("RateOverrideDesc"));

            // The flag records whether anything has been written yet, so the first selected month
            // is assigned bare and every later one is appended after a comma. The months are
            // tested in calendar order, so the text is ordered too, with no spaces. Example:
            // January and February off, March and June on: at March the flag is still true, so the
            // text becomes "March" and the flag turns false; at June the flag is false, so ",June"
            // is appended, giving "March,June".
            bool isCommaNotInserted = true;
            // Starts empty, so an asset with no month flag set gets an empty Applied string, not
            // null.
            string strAppliedMonth ="";

            // January is tested first, when the text is still empty, so it never needs a comma
            // check and is assigned directly.
            if (ReadProperty(IsBillJanProperty))
            {
                isCommaNotInserted = false;
                strAppliedMonth = "January";
            }
            // Each later month repeats the same two cases: assign when nothing has been written
            // yet, otherwise append with a leading comma.
            if (ReadProperty(IsBillFebProperty))
            {
                if (isCommaNotInserted)
                {
                    isCommaNotInserted = false;
                    strAppliedMonth = "February";
                }
                else
                {
                    strAppliedMonth += ",February";
                }
            }
            if (ReadProperty(IsBillMarProperty))
            {
                if (isCommaNotInserted)
                {
                    isCommaNotInserted = false;
                    strAppliedMonth = "March";
                }
                else
                {
                    strAppliedMonth += ",March";
                }
            }
            if (ReadProperty(IsBillAprProperty))
            {
                if (isCommaNotInserted)
                {
                    isCommaNotInserted = false;
                    strAppliedMonth = "April";
                }
                else
                {
                    strAppliedMonth += ",April";
                }
            }
            if (ReadProperty(IsBillMayProperty))
            {
                if (isCommaNotInserted)
                {
                    isCommaNotInserted = false;
                    strAppliedMonth = "May";
                }
                else
                {
                    strAppliedMonth += ",May";
                }
            }
            if (ReadProperty(IsBillJunProperty))
            {
                if (isCommaNotInserted)
                {
                    isCommaNotInserted = false;
                    strAppliedMonth = "June";
                }
                else
                {
                    strAppliedMonth += ",June";
                }
            }
            if (ReadProperty(IsBillJulProperty))
            {
                if (isCommaNotInserted)
                {
                    isCommaNotInserted = false;
                    strAppliedMonth = "July";
                }
                else
                {
                    strAppliedMonth += ",July";
                }
            }
            if (ReadProperty(IsBillAugProperty))
            {
                if (isCommaNotInserted)
                {
                    isCommaNotInserted = false;
                    strAppliedMonth = "August";
                }
                else
                {
                    strAppliedMonth += ",August";
                }
            }
            if (ReadProperty(IsBillSepProperty))
            {
                if (isCommaNotInserted)
                {
                    isCommaNotInserted = false;
                    strAppliedMonth = "September";
                }
                else
                {
                    strAppliedMonth += ",September";
                }
            }
            if (ReadProperty(IsBillOctProperty))
            {
                if (isCommaNotInserted)
                {
                    isCommaNotInserted = false;
                    strAppliedMonth = "October";
                }
                else
                {
                    strAppliedMonth += ",October";
                }
            }
            if (ReadProperty(IsBillNovProperty))
            {
                if (isCommaNotInserted)
                {
                    isCommaNotInserted = false;
                    strAppliedMonth = "November";
                }
                else
                {
                    strAppliedMonth += ",November";
                }
            }
            // December is the last month tested, so if all twelve flags are set the text lists all
            // twelve names, from January to December.
            if (ReadProperty(IsBillDecProperty))
            {
                if (isCommaNotInserted)
                {
                    isCommaNotInserted = false;
                    strAppliedMonth = "December";
                }
                else
                {
                    strAppliedMonth += ",December";
                }
            }
            // LoadProperty is needed here because Applied has no setter, and it sets the value
            // without marking the object dirty.
            LoadProperty(AppliedProperty, strAppliedMonth );
        }

        #endregion

        #region " Data Access - Insert, Update, Delete "

        /// <summary>
        /// Writes the editable fields through the asset bill insert procedure for the asset ID the
        /// caller supplies. The category flags, the description fields, the rate-override fields
        /// and Applied are not sent. The current user's name goes along as context information.
        /// </summary>
        internal void Insert(int incomingAssetID)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cm = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillInsert"))
                {
                    // The key comes from the argument, so the row is stored under whatever ID the
                    // caller passes, even if it differs from the AssetID property.
                    cm.Parameters.Add(mgr.CreateParameter("@p_AssetID", incomingAssetID));
                    cm.Parameters.Add(mgr.CreateParameter("@p_BaseRate", ReadProperty(BaseRateProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_BaseRateDetails", ReadProperty(BaseRateDetailsProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_BillCode", ReadProperty(BillCodeProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_CustomRate", ReadProperty(CustomRateProperty)));
                    // An empty CustomRateType is turned into null, so the database gets a null
                    // rather than an empty string; "ABC" is passed as is.
                    cm.Parameters.Add(mgr.CreateParameter("@p_CustomRateType", (!string.IsNullOrEmpty(ReadProperty(CustomRateTypeProperty)) ? ReadProperty(CustomRateTypeProperty) : null)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_InsurCoverAmount", ReadProperty(InsurCoverAmountProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_InsurPremiumRate", ReadProperty(InsurPremiumRateProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_IsBillJan", ReadProperty(IsBillJanProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_IsBillFeb", ReadProperty(IsBillFebProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_IsBillMar", ReadProperty(IsBillMarProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_IsBillApr", ReadProperty(IsBillAprProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_IsBillMay", ReadProperty(IsBillMayProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_IsBillJun", ReadProperty(IsBillJunProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_IsBillJul", ReadProperty(IsBillJulProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_IsBillAug", ReadProperty(IsBillAugProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_IsBillSep", ReadProperty(IsBillSepProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_IsBillOct", ReadProperty(IsBillOctProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_IsBillNov", ReadProperty(IsBillNovProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_IsBillDec", ReadProperty(IsBillDecProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_LeasePenaltyRate", ReadProperty(LeasePenaltyRateProperty)));
                    // RepairRateOverride uses the same empty-to-null conversion as CustomRateType.
                    cm.Parameters.Add(mgr.CreateParameter("@p_RepairRateOverride", (!string.IsNullOrEmpty(ReadProperty(RepairRateOverrideProperty)) ? ReadProperty(RepairRateOverrideProperty) : null)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_ReplaceFundRate", ReadProperty(ReplaceFundRateProperty)));
                    // The nullable override is passed as it is, so a null value goes to the
                    // procedure unchanged.
                    cm.Parameters.Add(mgr.CreateParameter("@p_MeterRateOverride", ReadProperty(MeterRateOverrideProperty)));
                    cm.Parameters.Add(mgr.CreateParameter("@p_IsAppliedPastResidualValue", ReadProperty(IsAppliedPastResidualValueProperty)));
                    // The identity name is read from CSLA's ApplicationContext.User, so a user
                    // must be set in that context when Insert runs.
                    cm.Parameters.Add(mgr.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    // The affected-row count from the insert is handed to
                    // Function.CheckRowsAffected, together with the AssetBillNew message and this
                    // object.
                    Function.CheckRowsAffected(cm.ExecuteNonQuery(true), true, ExceptionResources.AssetBillNew, this);
                }
            }
        }

        #endregion

    }
}
