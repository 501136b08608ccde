/*
 * Holds the billing setup of one asset as a CSLA editable object: rates, insurance amounts, the
 * months it is billed in, the cost categories billed, and meter overrides. Static factory methods
 * check the user's asset permissions and then call the CSLA data portal, which runs the
 * DataPortal_ methods against the faster.AssetBill stored procedures. Fetch loads every column,
 * derives the Applied and BillCodeDescEx display fields, and ends by taking a checksum over all
 * field values. Update and delete first re-read the row and compare its checksum with the one this
 * object holds, so a row changed elsewhere since it was loaded is refused. Validation rules are
 * split into a Default set and a WebApi set, and callers pick one by name at run time.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using CSLA = Csla;
using Application = FASTER.Application;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Serializable so the data portal can copy the object between client and server. Every value
    /// lives in the CSLA field manager through the registered properties below, not in plain
    /// fields, which is what lets the checksum cover them all.
    /// </summary>
    [Serializable]
    public class AssetBill : CSLA.BusinessBase<AssetBill>
    {
        #region Map Properties
        /// <summary>
        /// Each property pairs a static PropertyInfo registration with accessors. GetProperty and
        /// SetProperty go through CSLA authorization, rule checking and change tracking. The
        /// data-access code below uses LoadProperty and ReadProperty, which bypass those checks.
        /// AssetID is the only key this class ever passes to a stored procedure.
        /// </summary>
        private static readonly CSLA.PropertyInfo<int> AssetIDProperty = RegisterProperty<int>("AssetID", "Asset ID");
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<decimal> BaseRateProperty = RegisterProperty<decimal>("BaseRate", "Base Rate");
        public decimal BaseRate
        {
            get { return GetProperty(BaseRateProperty); }
            set { SetProperty(BaseRateProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<string> BaseRateDetailsProperty = RegisterProperty<string>("BaseRateDetails", "Base Rate Details");
        public string BaseRateDetails
        {
            get { return GetProperty(BaseRateDetailsProperty); }
            set { SetProperty(BaseRateDetailsProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<string> BillCodeProperty = RegisterProperty<string>(c => c.BillCode);
        public string BillCode
        {
            get { return GetProperty(BillCodeProperty); }
            set { SetProperty(BillCodeProperty, value);  }
        }

        private static readonly CSLA.PropertyInfo<decimal> CustomRateProperty = RegisterProperty<decimal>("CustomRate", "Custom Rate");
        public decimal CustomRate
        {
            get { return GetProperty(CustomRateProperty); }
            set { SetProperty(CustomRateProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<string> CustomRateTypeProperty = RegisterProperty<string>("CustomRateType", "Custom Rate Type");
        public string CustomRateType
        {
            get { return GetProperty(CustomRateTypeProperty); }
            set { SetProperty(CustomRateTypeProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<decimal> InsurCoverAmountProperty = RegisterProperty<decimal>("InsurCoverAmount", "Insur Cover Amount");
        public decimal InsurCoverAmount
        {
            get { return GetProperty(InsurCoverAmountProperty); }
            set { SetProperty(InsurCoverAmountProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<decimal> InsurPremiumRateProperty = RegisterProperty<decimal>("InsurPremiumRate", "Insur Premium Rate");
        public decimal InsurPremiumRate
        {
            get { return GetProperty(InsurPremiumRateProperty); }
            set { SetProperty(InsurPremiumRateProperty, value); }
        }

        /// <summary>
        /// One of twelve month flags, January to December. Fetch joins the set flags, in calendar
        /// order, into the read-only Applied text. SetValues writes each flag back as its own
        /// procedure parameter.
        /// </summary>
        private static readonly CSLA.PropertyInfo<bool> IsBillJanProperty = RegisterProperty<bool>("IsBillJan", "Is Bill January");
        public bool IsBillJan
        {
            get { return GetProperty(IsBillJanProperty); }
            set { SetProperty(IsBillJanProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillFebProperty = RegisterProperty<bool>("IsBillFeb", "Is Bill February");
        public bool IsBillFeb
        {
            get { return GetProperty(IsBillFebProperty); }
            set { SetProperty(IsBillFebProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillMarProperty = RegisterProperty<bool>("IsBillMar", "Is Bill March");
        public bool IsBillMar
        {
            get { return GetProperty(IsBillMarProperty); }
            set { SetProperty(IsBillMarProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillAprProperty = RegisterProperty<bool>("IsBillApr", "Is Bill April");
        public bool IsBillApr
        {
            get { return GetProperty(IsBillAprProperty); }
            set { SetProperty(IsBillAprProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillMayProperty = RegisterProperty<bool>("IsBillMay", "Is Bill May");
        public bool IsBillMay
        {
            get { return GetProperty(IsBillMayProperty); }
            set { SetProperty(IsBillMayProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillJunProperty = RegisterProperty<bool>("IsBillJun", "Is Bill June");
        public bool IsBillJun
        {
            get { return GetProperty(IsBillJunProperty); }
            set { SetProperty(IsBillJunProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillJulProperty = RegisterProperty<bool>("IsBillJul", "Is Bill July");
        public bool IsBillJul
        {
            get { return GetProperty(IsBillJulProperty); }
            set { SetProperty(IsBillJulProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillAugProperty = RegisterProperty<bool>("IsBillAug", "Is Bill August");
        public bool IsBillAug
        {
            get { return GetProperty(IsBillAugProperty); }
            set { SetProperty(IsBillAugProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillSepProperty = RegisterProperty<bool>("IsBillSep", "Is Bill September");
        public bool IsBillSep
        {
            get { return GetProperty(IsBillSepProperty); }
            set { SetProperty(IsBillSepProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillOctProperty = RegisterProperty<bool>("IsBillOct", "Is Bill October");
        public bool IsBillOct
        {
            get { return GetProperty(IsBillOctProperty); }
            set { SetProperty(IsBillOctProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillNovProperty = RegisterProperty<bool>("IsBillNov", "Is Bill November");
        public bool IsBillNov
        {
            get { return GetProperty(IsBillNovProperty); }
            set { SetProperty(IsBillNovProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillDecProperty = RegisterProperty<bool>("IsBillDec", "Is Bill December");
        public bool IsBillDec
        {
            get { return GetProperty(IsBillDecProperty); }
            set { SetProperty(IsBillDecProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsAppliedPastResidualValueProperty = RegisterProperty<bool>("IsAppliedPastResidualValue", "Is Applied Past Residual Value");
        public bool IsAppliedPastResidualValue
        {
            get { return GetProperty(IsAppliedPastResidualValueProperty); }
            set { SetProperty(IsAppliedPastResidualValueProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<decimal> LeasePenaltyRateProperty = RegisterProperty<decimal>("LeasePenaltyRate", "Lease Penalty Rate");
        public decimal LeasePenaltyRate
        {
            get { return GetProperty(LeasePenaltyRateProperty); }
            set { SetProperty(LeasePenaltyRateProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<string> RepairRateOverrideProperty = RegisterProperty<string>("RepairRateOverride", "Repair Rate Override");
        public string RepairRateOverride
        {
            get { return GetProperty(RepairRateOverrideProperty); }
            set { SetProperty(RepairRateOverrideProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<decimal> ReplaceFundRateProperty = RegisterProperty<decimal>("ReplaceFundRate", "Replace Fund Rate");
        public decimal ReplaceFundRate
        {
            get { return GetProperty(ReplaceFundRateProperty); }
            set { SetProperty(ReplaceFundRateProperty, value); }
        }

        /// <summary>
        /// Nullable, unlike the other rates. A database null loads as null through
        /// GetNullableDecimal and is passed back unchanged by SetValues.
        /// </summary>
        private static readonly CSLA.PropertyInfo<decimal?> MeterRateOverrideProperty = RegisterProperty<decimal?>("MeterRateOverride", "Meter Rate Override");
        public decimal? MeterRateOverride
        {
            get { return GetProperty(MeterRateOverrideProperty); }
            set { SetProperty(MeterRateOverrideProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<string> BillCodeDescProperty = RegisterProperty<string>(c => c.BillCodeDesc);
        public string BillCodeDesc
        {
            get { return GetProperty(BillCodeDescProperty); }
            set { SetProperty(BillCodeDescProperty, value); }
        }

        /// <summary>
        /// Derived in Fetch from BillCode and BillCodeDesc. It is not rebuilt when either of those
        /// properties is changed later in memory.
        /// </summary>
        private static readonly CSLA.PropertyInfo<string> BillCodeDescExProperty = RegisterProperty<string>("BillCodeDescEx", "Bill Code Description Extended");
        public string BillCodeDescEx
        {
            get { return GetProperty(BillCodeDescExProperty); }
            set { SetProperty(BillCodeDescExProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillCreditsProperty = RegisterProperty<bool>("IsBillCredits", "Is Bill Credits");
        public bool IsBillCredits
        {
            get { return GetProperty(IsBillCreditsProperty); }
            set { SetProperty(IsBillCreditsProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillFuelMarkupProperty = RegisterProperty<bool>("IsBillFuelMarkup", "Is Bill Fuel Markup");
        public bool IsBillFuelMarkup
        {
            get { return GetProperty(IsBillFuelMarkupProperty); }
            set { SetProperty(IsBillFuelMarkupProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillIndependentPartProperty = RegisterProperty<bool>("IsBillIndependentPart", "Is Bill Independent Part");
        public bool IsBillIndependentPart
        {
            get { return GetProperty(IsBillIndependentPartProperty); }
            set { SetProperty(IsBillIndependentPartProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillIndependPartMarkupProperty = RegisterProperty<bool>("IsBillIndependPartMarkup", "Is Bill Independ Part Markup");
        public bool IsBillIndependPartMarkup
        {
            get { return GetProperty(IsBillIndependPartMarkupProperty); }
            set { SetProperty(IsBillIndependPartMarkupProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillInsuranceProperty = RegisterProperty<bool>("IsBillInsurance", "Is Bill Insurance");
        public bool IsBillInsurance
        {
            get { return GetProperty(IsBillInsuranceProperty); }
            set { SetProperty(IsBillInsuranceProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillLaborProperty = RegisterProperty<bool>("IsBillLabor", "Is Bill Labor");
        public bool IsBillLabor
        {
            get { return GetProperty(IsBillLaborProperty); }
            set { SetProperty(IsBillLaborProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillMileageProperty = RegisterProperty<bool>("IsBillMileage", "Is Bill Mileage");
        public bool IsBillMileage
        {
            get { return GetProperty(IsBillMileageProperty); }
            set { SetProperty(IsBillMileageProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillMiscellaneousProperty = RegisterProperty<bool>("IsBillMiscellaneous", "Is Bill Miscellaneous");
        public bool IsBillMiscellaneous
        {
            get { return GetProperty(IsBillMiscellaneousProperty); }
            set { SetProperty(IsBillMiscellaneousProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillOperationProperty = RegisterProperty<bool>("IsBillOperation", "Is Bill Operation");
        public bool IsBillOperation
        {
            get { return GetProperty(IsBillOperationProperty); }
            set { SetProperty(IsBillOperationProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillPartIssueProperty = RegisterProperty<bool>("IsBillPartIssue", "Is Bill Part Issue");
        public bool IsBillPartIssue
        {
            get { return GetProperty(IsBillPartIssueProperty); }
            set { SetProperty(IsBillPartIssueProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillPartMarkupProperty = RegisterProperty<bool>("IsBillPartMarkup", "Is Bill Part Markup");
        public bool IsBillPartMarkup
        {
            get { return GetProperty(IsBillPartMarkupProperty); }
            set { SetProperty(IsBillPartMarkupProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillPeriodProperty = RegisterProperty<bool>("IsBillPeriod", "Is Bill Period");
        public bool IsBillPeriod
        {
            get { return GetProperty(IsBillPeriodProperty); }
            set { SetProperty(IsBillPeriodProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillReplacementProperty = RegisterProperty<bool>("IsBillReplacement", "Is Bill Replacement");
        public bool IsBillReplacement
        {
            get { return GetProperty(IsBillReplacementProperty); }
            set { SetProperty(IsBillReplacementProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<bool> IsBillSubletProperty = RegisterProperty<bool>("IsBillSublet", "Is Bill Sublet");
        public bool IsBillSublet
        {
            get { return GetProperty(IsBillSubletProperty); }
            set { SetProperty(IsBillSubletProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<string> CustomRateTypeDescProperty = RegisterProperty<string>("CustomRateTypeDesc", "Custom Rate Type Description");
        public string CustomRateTypeDesc
        {
            get { return GetProperty(CustomRateTypeDescProperty); }
            set { SetProperty(CustomRateTypeDescProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<decimal?> RateOverrideRateProperty = RegisterProperty<decimal?>("RateOverrideRate", "Rate Override Rate");
        public decimal? RateOverrideRate
        {
            get { return GetProperty(RateOverrideRateProperty); }
            set { SetProperty(RateOverrideRateProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<decimal?> RateOverrideIndirectRateProperty = RegisterProperty<decimal?>("RateOverrideIndirectRate", "Rate Override Indirect Rate");
        public decimal? RateOverrideIndirectRate
        {
            get { return GetProperty(RateOverrideIndirectRateProperty); }
            set { SetProperty(RateOverrideIndirectRateProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<string> RateOverrideDescProperty = RegisterProperty<string>("RateOverrideDesc", "Rate Override Description");
        public string RateOverrideDesc
        {
            get { return GetProperty(RateOverrideDescProperty); }
            set { SetProperty(RateOverrideDescProperty, value); }
        }

        /// <summary>
        /// Has no setter, so its value only ever comes from Fetch. It holds the comma-joined names
        /// of the billed months.
        /// </summary>
        private static readonly CSLA.PropertyInfo<string> AppliedProperty = RegisterProperty<string>("Applied", "Applied");
        public string Applied
        {
            get { return GetProperty(AppliedProperty); }
        }

        /// <summary>
        /// NotUndoable, so CancelEdit leaves this value alone. It therefore keeps describing the
        /// row as last read or written, not an undone state. No setter exists; Fetch, insert and
        /// update assign it through LoadProperty.
        /// </summary>
        [CSLA.NotUndoable()]
        private static readonly CSLA.PropertyInfo<uint> Crc32Property = RegisterProperty<uint>("Crc32", "Checksum");
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        private static readonly CSLA.PropertyInfo<int?> CostPerMeterTypeIDProperty = RegisterProperty<int?>(c => c.CostPerMeterTypeID);
        public int? CostPerMeterTypeID
        {
            get { return GetProperty(CostPerMeterTypeIDProperty); }
            set { SetProperty(CostPerMeterTypeIDProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc);
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
            set { SetProperty(MeterDescProperty, value); }
        }

        private static readonly CSLA.PropertyInfo<int?> MeterIDProperty = RegisterProperty<int?>(c => c.MeterID);
        public int? MeterID
        {
            get { return GetProperty(MeterIDProperty); }
            set { SetProperty(MeterIDProperty, value); }
        }
        #endregion

        #region Validation Rules
        /// <summary>
        /// CSLA calls this to register the rules for the type. Assigning RuleSet before each group
        /// files the rules that follow under that name. Default gets the required and limit rules
        /// plus the 3-character BillCode cap, and WebApi gets only the bill-code existence rule.
        /// Moving an AddRule call across a RuleSet assignment moves it into the other set.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            //Default Rules
            BusinessRules.RuleSet = "Default";
            RulesForAsset();
            CommonRulesForAsset();

            //API Rules
            BusinessRules.RuleSet = "WebApi";
            RulesForAssetAPI();
        }
        /// <summary>
        /// Only switches which named rule set is active on this object; it validates nothing by
        /// itself. For example, CheckBusinessRules("WebApi") followed by CheckAllRules() evaluates
        /// the bill-code existence rule alone, while "Default" evaluates the required and limit
        /// rules.
        /// </summary>
        public void CheckBusinessRules(string ruleSetValue)
        {
            BusinessRules.RuleSet = ruleSetValue;
        }

        /// <summary>
        /// Re-runs the rules of whichever set is active against all properties. This refreshes the
        /// broken-rules list that IsValid and Save depend on.
        /// </summary>
        public void CheckAllRules()
        {
            BusinessRules.CheckRules();
        }

        /// <summary>
        /// Limits for the Default set. MaxValue bounds values only from above, so a negative rate
        /// or amount passes these rules. For example, a BaseRate of 100000 breaks the first cap,
        /// while 99999.999 passes.
        /// </summary>
        private void RulesForAsset()
        {
            BusinessRules.AddRule(new CSLA.Rules.CommonRules.Required(BillCodeProperty));
            BusinessRules.AddRule(new CSLA.Rules.CommonRules.MaxValue<decimal>(BaseRateProperty, 99999.999m));
            BusinessRules.AddRule(new CSLA.Rules.CommonRules.MaxLength(BaseRateDetailsProperty, 256));
            BusinessRules.AddRule(new CSLA.Rules.CommonRules.MaxValue<decimal>(CustomRateProperty, 999999.99m));
            BusinessRules.AddRule(new CSLA.Rules.CommonRules.MaxLength(CustomRateTypeProperty, 3));  
            BusinessRules.AddRule(new CSLA.Rules.CommonRules.MaxValue<decimal>(InsurCoverAmountProperty, 9999999.99m));
            BusinessRules.AddRule(new CSLA.Rules.CommonRules.MaxValue<decimal>(ReplaceFundRateProperty, 999999.99m));
            BusinessRules.AddRule(new CSLA.Rules.CommonRules.MaxLength(RepairRateOverrideProperty, 3));

            BusinessRules.AddRule(new CSLA.Rules.CommonRules.MaxValue<decimal>(MeterRateOverrideProperty, 999.999m));
        }
        /// <summary>
        /// Kept separate from RulesForAsset but called while Default is still the active set. So
        /// the 3-character BillCode limit does not apply when WebApi is active.
        /// </summary>
        private void CommonRulesForAsset()
        {
            BusinessRules.AddRule(new CSLA.Rules.CommonRules.MaxLength(BillCodeProperty, 3));            
        }

        #region API Rules
        /// <summary>
        /// The only rule in the WebApi set. An object validated under WebApi is therefore not
        /// checked for a required or length-limited BillCode, or against the rate caps.
        /// </summary>
        private void RulesForAssetAPI()
        {
            BusinessRules.AddRule(new BillCodeIsExistsRule(BillCodeProperty, 1));
        }
        #endregion

        #endregion

        #region Factory Methods

        /// <summary>
        /// The data portal builds instances through this non-public constructor; outside code goes
        /// through NewAssetBill or Get.
        /// </summary>
        private AssetBill()
        { /* require use of factory methods */ }

        /// <summary>
        /// Builds an already-persisted object straight from a reader that is positioned on a row,
        /// without a data-portal call. MarkOld runs first so the object counts as not new and not
        /// dirty, and a later Save on it updates rather than inserts. CheckConcurrency relies on
        /// this to materialise the current database row.
        /// </summary>
        internal AssetBill(Application.Common.NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        //Return the ID value
        protected override object GetIdValue()
        {
            // The asset ID is this object's identity and also the key for the fetch, update and
            // delete procedures, so a bill is addressed by its asset alone.
            return ReadProperty(AssetIDProperty);
        }

        /// <summary>
        /// Determines whether this instance can add object.
        /// </summary>
        /// <returns><c>true</c> if this instance can add object; otherwise, <c>false</c>.</returns>
        public static bool CanAddObject()
        {
            ///Verify if the user have soft permission to add new Asset
            return Application.Security.AssetPermission.Check(Application.Security.AssetPerm.AssetUpdate);
        }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can get object]; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            ///Verify if the user have soft permission to get Asset
            return Application.Security.AssetPermission.Check(Application.Security.AssetPerm.AssetSummaryView);
        }

        /// <summary>
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.</returns>
        public static bool CanDeleteObject()
        {
            // Makes no permission check, so the delete branch in Save never throws on its own.
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            ///Verify if the user have soft permission to update Asset
            return Application.Security.AssetPermission.Check(Application.Security.AssetPerm.AssetUpdate);
        }

        /// <summary>
        /// Returns a new AssetBill.
        /// </summary>
        public static AssetBill NewAssetBill()
        {
            // The permission check comes first, so a caller without AssetUpdate gets a
            // SecurityException before any data-portal work starts.
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectAddNotAllowed, "AssetBill"));

            // Leads to DataPortal_Create below, which reads no database row.
            return CSLA.DataPortal.Create<AssetBill>();
        }

        /// <summary>
        /// Returns the AssetBill with the specified assetID.
        /// </summary>
        /// <param name="assetID">Specifies the assetID to find.</param>
        /// <returns>The AssetBill requested.</returns>
        public static AssetBill Get(int assetID)
        {
            // Requires the AssetSummaryView permission. Reading a bill does not need the update
            // permission.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "AssetBill"));

            // The asset ID becomes the criteria for DataPortal_Fetch(int). When no row exists for
            // it, that method throws a DataPortalException.
            return CSLA.DataPortal.Fetch<AssetBill>(assetID);
        }

        /// <summary>
        /// Deletes the AssetBill with the specified assetID.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetID)
        {
            // The Obsolete attribute is marked as an error, so any code calling this method fails
            // to compile. Deletion instead goes through marking the instance deleted and calling
            // Save, which reaches DataPortal_DeleteSelf.
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectDeleteNotAllowed, "AssetBill"));

            CSLA.DataPortal.Delete<AssetBill>(new CSLA.SingleCriteria<AssetTire, int>(assetID));
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns></returns>
        public new AssetBill Save()
        {
            // These checks form one else-if chain, so a save that passes an earlier check still
            // reaches the later ones. A new object needs AssetUpdate both as add and as edit
            // permission. A deleted object also falls through to the edit check, because the
            // delete check never refuses. Only the first check that fails raises its message.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectDeleteNotAllowed, "AssetBill"));

            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectAddNotAllowed, "AssetBill"));

            else if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectUpdateNotAllowed, "AssetBill"));

            // This method hides rather than overrides the base Save, so the checks above run only
            // when Save is called through an AssetBill reference. The base call may return a
            // different instance after a remote data-portal trip, so callers must keep the
            // returned object.
            return base.Save();
        }

        /// <summary>
        /// New objects have default values.
        /// </summary>
        [CSLA.RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps creation on the client with no database read. Numeric fields start at
            // zero, flags at false and nullable fields at null, and only rule evaluation happens
            // here.
            CheckObjectRules();
        }

        /// <summary>
        /// Loads a AssetBill object from the database, based on the given asset ID.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Each data-portal method opens its own multi-tenant connection manager. The nested
            // using blocks dispose the reader, then the command, then the connection, even when an
            // exception is thrown.
            using (Application.Common.ZennotiaConnectionManager ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (Application.Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));
                    using (Application.Common.NullableDataReader rdr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first returned row is used. An empty result means the asset has
                        // no bill row, and this is reported as a DataPortalException with the
                        // AssetBillGet message.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new CSLA.DataPortalException(Application.Common.ExceptionResources.AssetBillGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Fetch the data with column name 
        /// </summary>
        private void Fetch(Application.Common.NullableDataReader rdr)
        {
            // Column names must match what faster.AssetBillGet returns. Plain getters are used for
            // columns expected to be filled, and the Nullable getters for columns that may hold
            // database nulls. LoadProperty bypasses rules and dirty tracking, so a freshly fetched
            // object starts clean.
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(BaseRateProperty, rdr.GetDecimal("BaseRate"));
            LoadProperty(BaseRateDetailsProperty, rdr.GetNullableString("BaseRateDetails"));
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
            LoadProperty(MeterRateOverrideProperty, rdr.GetNullableDecimal("MeterRateOverride"));
            LoadProperty(BillCodeDescProperty, rdr.GetString("BillCodeDesc"));
            // Must follow the loads of BillCode and BillCodeDesc, because it reads both back. With
            // BillCode "A1" and description "Fleet" the result is "A1 [Fleet]".
            LoadProperty(BillCodeDescExProperty, string.Format("{0} [{1}]", ReadProperty(BillCodeProperty), ReadProperty(BillCodeDescProperty)));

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

            // Nullable, like the rate-override and meter columns that follow. A missing lookup row
            // or an unset override loads as null rather than throwing.
            LoadProperty(CustomRateTypeDescProperty, rdr.GetNullableString("CustomRateTypeDesc"));


            LoadProperty(RateOverrideRateProperty, rdr.GetNullableDecimal("RateOverrideRate"));
            LoadProperty(RateOverrideIndirectRateProperty, rdr.GetNullableDecimal("RateOverrideIndirectRate"));
            LoadProperty(RateOverrideDescProperty, rdr.GetNullableString("RateOverrideDesc"));

            LoadProperty(CostPerMeterTypeIDProperty, rdr.GetNullableInt32("CostPerMeterTypeID"));
            LoadProperty(MeterDescProperty, rdr.GetNullableString("MeterDesc"));
            LoadProperty(MeterIDProperty, rdr.GetNullableInt32("MeterID"));
         
            // Builds Applied from the month flags, which are read back through their getters after
            // the loads above. The flag first records whether any month name has been written yet,
            // so commas go only between names.
            bool first = true;
            string resultString = string.Empty;

            if (IsBillJan)
            {
                first = false;
                resultString = "January";
            }
            // Every later month repeats this pattern: the first set month replaces the empty
            // string, and each later one appends with a leading comma and no space. With January,
            // March and December set, the result is "January,March,December". With no month set,
            // Applied stays empty.
            if (IsBillFeb)
            {
                if (first)
                {
                    first = false;
                    resultString = "February";
                }
                else
                {
                    resultString += ",February";
                }
            }

            if (IsBillMar)
            {
                if (first)
                {
                    first = false;
                    resultString = "March";
                }
                else
                {
                    resultString += ",March";
                }
            }

            if (IsBillApr)
            {
                if (first)
                {
                    first = false;
                    resultString = "April";
                }
                else
                {
                    resultString += ",April";
                }
            }

            if (IsBillMay)
            {
                if (first)
                {
                    first = false;
                    resultString = "May";
                }
                else
                {
                    resultString += ",May";
                }
            }

            if (IsBillJun)
            {
                if (first)
                {
                    first = false;
                    resultString = "June";
                }
                else
                {
                    resultString += ",June";
                }
            }

            if (IsBillJul)
            {
                if (first)
                {
                    first = false;
                    resultString = "July";
                }
                else
                {
                    resultString += ",July";
                }
            }

            if (IsBillAug)
            {
                if (first)
                {
                    first = false;
                    resultString = "August";
                }
                else
                {
                    resultString += ",August";
                }
            }

            if (IsBillSep)
            {
                if (first)
                {
                    first = false;
                    resultString = "September";
                }
                else
                {
                    resultString += ",September";
                }
            }

            if (IsBillOct)
            {
                if (first)
                {
                    first = false;
                    resultString = "October";
                }
                else
                {
                    resultString += ",October";
                }
            }

            if (IsBillNov)
            {
                if (first)
                {
                    first = false;
                    resultString = "November";
                }
                else
                {
                    resultString += ",November";
                }
            }

            // December is checked last, so the list always ends with the latest billed month in
            // the year.
            if (IsBillDec)
            {
                if (first)
                {
                    first = false;
                    resultString = "December";
                }
                else
                {
                    resultString += ",December";
                }
            }

            // Applied has no setter, so this is the only place its value is assigned.
            LoadProperty(AppliedProperty, resultString);

            // The checksum is taken last so it covers every value loaded above, including the
            // derived Applied and BillCodeDescEx. CheckConcurrency compares this number with one
            // computed the same way from a fresh read.
            LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Inserts a new AssetBill object in the database.
        /// </summary>
        [CSLA.Transactional(CSLA.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The TransactionScope attribute runs this insert inside a System.Transactions scope,
            // so an exception thrown here rolls the write back.
            using (Application.Common.ZennotiaConnectionManager ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (Application.Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillInsert"))
                {
                    // Uses the same parameter list as the update, so both procedures must accept
                    // exactly this set of parameters.
                    SetValues(ctx, cmd);
                    // Passes the affected-row count from ExecuteNonQuery, together with the insert
                    // error message and this object, to CheckRowsAffected to verify that the write
                    // happened.
                    Application.Common.Function.CheckRowsAffected(
                        cmd.ExecuteNonQuery(), true,
                        Application.Common.ExceptionResources.AssetBillNew, this);

                    // Refreshes the checksum from the values just written. The next update or
                    // delete then compares against this saved state rather than the state at fetch
                    // time.
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Update the AssetBill object in the database.
        /// </summary>
        [CSLA.Transactional(CSLA.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (Application.Common.ZennotiaConnectionManager ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the update command, so a row that was deleted or changed since this
                // object last read or wrote it stops the save before anything is written. The
                // check opens its own connection through a second manager.
                CheckConcurrency(ReadProperty(AssetIDProperty));
                using (Application.Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillUpdate"))
                {
                    SetValues(ctx, cmd);
                    Application.Common.Function.CheckRowsAffected(
                        cmd.ExecuteNonQuery(), true,
                        Application.Common.ExceptionResources.AssetBillUpdate, this);

                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetValues(Application.Common.ZennotiaConnectionManager ctx, Application.Common.CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BaseRate", ReadProperty(BaseRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BaseRateDetails", ReadProperty(BaseRateDetailsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BillCode", ReadProperty(BillCodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRate", ReadProperty(CustomRateProperty)));
            // Null and empty CustomRateType values are both sent as a database null, so an empty
            // string is never stored. RepairRateOverride below follows the same rule.
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateType", string.IsNullOrEmpty(ReadProperty(CustomRateTypeProperty)) ? null : ReadProperty(CustomRateTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InsurCoverAmount", ReadProperty(InsurCoverAmountProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InsurPremiumRate", ReadProperty(InsurPremiumRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillJan", ReadProperty(IsBillJanProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillFeb", ReadProperty(IsBillFebProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillMar", ReadProperty(IsBillMarProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillApr", ReadProperty(IsBillAprProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillMay", ReadProperty(IsBillMayProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillJun", ReadProperty(IsBillJunProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillJul", ReadProperty(IsBillJulProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillAug", ReadProperty(IsBillAugProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillSep", ReadProperty(IsBillSepProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillOct", ReadProperty(IsBillOctProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillNov", ReadProperty(IsBillNovProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillDec", ReadProperty(IsBillDecProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LeasePenaltyRate", ReadProperty(LeasePenaltyRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRateOverride", string.IsNullOrEmpty(ReadProperty(RepairRateOverrideProperty)) ? null : ReadProperty(RepairRateOverrideProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundRate", ReadProperty(ReplaceFundRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterRateOverride", ReadProperty(MeterRateOverrideProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAppliedPastResidualValue", ReadProperty(IsAppliedPastResidualValueProperty)));
            // The current CSLA user's name goes with every insert, update and delete as
            // @p_ContextInfo.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", CSLA.ApplicationContext.User.Identity.Name));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CostPerMeterTypeID", ReadProperty(CostPerMeterTypeIDProperty)));
        }

        /// <summary>
        /// Self deletes the AssetBill object from database.
        /// </summary>
        [CSLA.Transactional(CSLA.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Sends instance deletion into the criteria-based delete, using this object's AssetID.
            // The concurrency check and delete procedure are therefore the same whichever way a
            // delete arrives.
            DataPortal_Delete(ReadProperty(AssetIDProperty));
        }

        /// <summary>
        /// Deletes the AssetBill object from database based on assetID.
        /// </summary>
        [CSLA.Transactional(CSLA.TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (Application.Common.ZennotiaConnectionManager ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Compares the database row against this object's stored checksum. Only a fetch,
                // insert or update sets that value, so a newly created, never-saved object cannot
                // pass this check.
                CheckConcurrency(criteria);
                using (Application.Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", CSLA.ApplicationContext.User.Identity.Name));

                    // As with insert and update, the affected-row count and the delete error
                    // message go to CheckRowsAffected.
                    Application.Common.Function.CheckRowsAffected(
                        cmd.ExecuteNonQuery(), true,
                        Application.Common.ExceptionResources.AssetBillDelete, this);
                }
            }
        }

        /// <summary>
        /// Checks the concurrency.
        /// </summary>
        private void CheckConcurrency(int assetID)
        {
            // Re-reads the row with the same procedure that DataPortal_Fetch uses. A second
            // AssetBill is built through the reader constructor, which computes its checksum in
            // exactly the way this object's was computed.
            AssetBill current = null;
            using (Application.Common.ZennotiaConnectionManager ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (Application.Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    using (Application.Common.NullableDataReader rdr = new Application.Common.NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            current = new AssetBill(rdr);
                    }
                }
            }

            // No row comes back when the bill has been removed since this object loaded it, or
            // never existed. This raises the EntityNotExist message, not the concurrency one.
            if (object.Equals(current, null))
                throw new CSLA.DataPortalException(
                  string.Format(Application.Common.StringResources.EntityNotExist, "AssetBill"), this);

            // A change to any stored field normally changes the checksum. For example, if another
            // user changes BaseRate from 10 to 12 after this object was fetched, the two numbers
            // differ and the save fails with the concurrency message.
            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
                throw new CSLA.DataPortalException(
                  string.Format(Application.Common.StringResources.ConcurrencyException, "AssetBill"), this);
        }
        #endregion

    }
}
