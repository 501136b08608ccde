/*
 * Holds one read-only row of an accounting statement. The row combines statement header fields,
 * the source document, transaction and line amounts, asset and repair details, labor, parts,
 * sublet, other-cost, fuel, billing-rate, per-mile charge and account codes. Code in the same
 * assembly builds an instance by passing a NullableDataReader positioned on a row to the internal
 * constructor, which calls Fetch to copy each named column into a CSLA-managed property with
 * LoadProperty. After that, values are exposed only through getters backed by GetProperty, and
 * there are no setters, so a loaded row never changes. The only change made on read is that the
 * statement start and end dates pass through Function.ToLocalTime.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Marking the type serializable lets instances be copied by value, for example across the CSLA
    /// data portal. The static PropertyInfo fields are per type and are not part of an instance's
    /// serialized state; only the loaded values are.
    /// </summary>
    [Serializable()]
    public class AccountingStatementInfo : ReadOnlyBase<AccountingStatementInfo>
    {
        #region Properties

        /// <summary>
        /// Each property follows the same three-part pattern: a static PropertyInfo registered
        /// through a lambda that names the property, a get-only wrapper calling GetProperty, and a
        /// LoadProperty line in Fetch. When adding a column, all three are needed. Without the
        /// Fetch line the getter returns the type's default, such as 0 for int or null for string
        /// and nullable types.
        /// </summary>
        private static PropertyInfo<int> StatementIDProperty = RegisterProperty<int>(c => c.StatementID);
        public int StatementID
        {
            // GetProperty reads the value that LoadProperty stored and applies any read
            // authorization CSLA has for the type. This class registers no rules of its own.
            get { return GetProperty(StatementIDProperty); }
        }

        /// <summary>
        /// Kept as the raw string from the reader; nothing in this class branches on its value, so
        /// its meaning is left to callers.
        /// </summary>
        private static PropertyInfo<string> StatementTypeProperty = RegisterProperty<string>(c => c.StatementType);
        public string StatementType
        {
            get { return GetProperty(StatementTypeProperty); }
        }

        private static PropertyInfo<System.DateTime> StatementStartDateProperty = RegisterProperty<System.DateTime>(c => c.StatementStartDate);
        public System.DateTime StatementStartDate
        {
            // The stored value is exactly what GetDateTime returned in Fetch. The conversion runs
            // on every read, so the field is never overwritten with a converted value.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(StatementStartDateProperty)); }
        }

        private static PropertyInfo<System.DateTime> StatementEndDateProperty = RegisterProperty<System.DateTime>(c => c.StatementEndDate);
        public System.DateTime StatementEndDate
        {
            // Converted the same way as StatementStartDate. A caller comparing this value with
            // TransactionModifiedDate or the nullable dates compares a converted value with
            // unconverted ones, because only these two getters call ToLocalTime.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(StatementEndDateProperty)); }
        }

        /// <summary>
        /// Returned as read; the class does not use it to decide which of the optional groups below
        /// are filled.
        /// </summary>
        private static PropertyInfo<string> RecordTypeProperty = RegisterProperty<string>(c => c.RecordType);
        public string RecordType
        {
            get { return GetProperty(RecordTypeProperty); }
        }

        /// <summary>
        /// Non-nullable and read with GetInt32, like the other statement and document keys. An
        /// instance built through the private constructor, rather than Fetch, reports 0 here.
        /// </summary>
        private static PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }

        private static PropertyInfo<int> DocumentDepartmentIDProperty = RegisterProperty<int>(c => c.DocumentDepartmentID);
        public int DocumentDepartmentID
        {
            get { return GetProperty(DocumentDepartmentIDProperty); }
        }

        private static PropertyInfo<string> DocumentDepartmentProperty = RegisterProperty<string>(c => c.DocumentDepartment);
        public string DocumentDepartment
        {
            get { return GetProperty(DocumentDepartmentProperty); }
        }

        private static PropertyInfo<string> DocumentDepartmentDescProperty = RegisterProperty<string>(c => c.DocumentDepartmentDesc);
        public string DocumentDepartmentDesc
        {
            get { return GetProperty(DocumentDepartmentDescProperty); }
        }

        /// <summary>
        /// Held as an int, not a bool, and returned without interpretation. The same applies to
        /// TransactionRepairBillable, TransactionBillCodeBillable and TransactionNotObsolete, so
        /// any test against 0 or 1 is the caller's job.
        /// </summary>
        private static PropertyInfo<int> DocumentNotObsoleteProperty = RegisterProperty<int>(c => c.DocumentNotObsolete);
        public int DocumentNotObsolete
        {
            get { return GetProperty(DocumentNotObsoleteProperty); }
        }

        private static PropertyInfo<int> TransactionRepairBillableProperty = RegisterProperty<int>(c => c.TransactionRepairBillable);
        public int TransactionRepairBillable
        {
            get { return GetProperty(TransactionRepairBillableProperty); }
        }

        private static PropertyInfo<int> TransactionBillCodeBillableProperty = RegisterProperty<int>(c => c.TransactionBillCodeBillable);
        public int TransactionBillCodeBillable
        {
            get { return GetProperty(TransactionBillCodeBillableProperty); }
        }

        private static PropertyInfo<int> TransactionNotObsoleteProperty = RegisterProperty<int>(c => c.TransactionNotObsolete);
        public int TransactionNotObsolete
        {
            get { return GetProperty(TransactionNotObsoleteProperty); }
        }

        /// <summary>
        /// Loaded from its own column, not computed here from LineQuantity, LineUnitCost,
        /// LineMarkup or the cost fields. Changing those getters does not change this total.
        /// </summary>
        private static PropertyInfo<decimal> LineTotalChargeProperty = RegisterProperty<decimal>(c => c.LineTotalCharge);
        public decimal LineTotalCharge
        {
            get { return GetProperty(LineTotalChargeProperty); }
        }

        private static PropertyInfo<decimal> LineQuantityProperty = RegisterProperty<decimal>(c => c.LineQuantity);
        public decimal LineQuantity
        {
            get { return GetProperty(LineQuantityProperty); }
        }

        private static PropertyInfo<decimal> LineUnitCostProperty = RegisterProperty<decimal>(c => c.LineUnitCost);
        public decimal LineUnitCost
        {
            get { return GetProperty(LineUnitCostProperty); }
        }

        private static PropertyInfo<decimal> LineMarkupProperty = RegisterProperty<decimal>(c => c.LineMarkup);
        public decimal LineMarkup
        {
            get { return GetProperty(LineMarkupProperty); }
        }

        private static PropertyInfo<decimal> LineShippingCostProperty = RegisterProperty<decimal>(c => c.LineShippingCost);
        public decimal LineShippingCost
        {
            get { return GetProperty(LineShippingCostProperty); }
        }

        private static PropertyInfo<decimal> LineTaxCostProperty = RegisterProperty<decimal>(c => c.LineTaxCost);
        public decimal LineTaxCost
        {
            get { return GetProperty(LineTaxCostProperty); }
        }

        private static PropertyInfo<decimal> LineOtherCostProperty = RegisterProperty<decimal>(c => c.LineOtherCost);
        public decimal LineOtherCost
        {
            get { return GetProperty(LineOtherCostProperty); }
        }

        /// <summary>
        /// Typed as string, unlike the decimal line amounts around it. Any arithmetic with it needs
        /// the caller to parse it first.
        /// </summary>
        private static PropertyInfo<string> LineFuelMarkupValueProperty = RegisterProperty<string>(c => c.LineFuelMarkupValue);
        public string LineFuelMarkupValue
        {
            get { return GetProperty(LineFuelMarkupValueProperty); }
        }

        private static PropertyInfo<System.DateTime> TransactionModifiedDateProperty = RegisterProperty<System.DateTime>(c => c.TransactionModifiedDate);
        public System.DateTime TransactionModifiedDate
        {
            // Returned exactly as read, with no ToLocalTime call, unlike the statement start and
            // end dates.
            get { return GetProperty(TransactionModifiedDateProperty); }
        }

        private static PropertyInfo<string> TransactionModifiedUserProperty = RegisterProperty<string>(c => c.TransactionModifiedUser);
        public string TransactionModifiedUser
        {
            get { return GetProperty(TransactionModifiedUserProperty); }
        }

        /// <summary>
        /// From here on, the asset, repair, labor, parts, sublet, other-cost, fuel, billing and
        /// per-mile fields are read in Fetch with the GetNullable readers. Their string getters can
        /// return null, and the value-typed ones are declared Nullable.
        /// </summary>
        private static PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization);
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
        }

        private static PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        private static PropertyInfo<string> AssetClassProperty = RegisterProperty<string>(c => c.AssetClass);
        public string AssetClass
        {
            get { return GetProperty(AssetClassProperty); }
        }

        private static PropertyInfo<string> AssetShopProperty = RegisterProperty<string>(c => c.AssetShop);
        public string AssetShop
        {
            get { return GetProperty(AssetShopProperty); }
        }

        /// <summary>
        /// A Nullable DateTime that is returned unconverted. Reading .Value when it is null throws
        /// InvalidOperationException, so check HasValue or use GetValueOrDefault.
        /// </summary>
        private static PropertyInfo<Nullable<System.DateTime>> AssetInServiceDateProperty = RegisterProperty<Nullable<System.DateTime>>(c => c.AssetInServiceDate);
        public Nullable<System.DateTime> AssetInServiceDate
        {
            get { return GetProperty(AssetInServiceDateProperty); }
        }

        private static PropertyInfo<string> AssetLicenseProperty = RegisterProperty<string>(c => c.AssetLicense);
        public string AssetLicense
        {
            get { return GetProperty(AssetLicenseProperty); }
        }

        private static PropertyInfo<string> AssetSiteProperty = RegisterProperty<string>(c => c.AssetSite);
        public string AssetSite
        {
            get { return GetProperty(AssetSiteProperty); }
        }

        private static PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
        }

        private static PropertyInfo<Nullable<System.DateTime>> DocumentInDateProperty = RegisterProperty<Nullable<System.DateTime>>(c => c.DocumentInDate);
        public Nullable<System.DateTime> DocumentInDate
        {
            get { return GetProperty(DocumentInDateProperty); }
        }

        private static PropertyInfo<string> DocumentDescriptionProperty = RegisterProperty<string>(c => c.DocumentDescription);
        public string DocumentDescription
        {
            get { return GetProperty(DocumentDescriptionProperty); }
        }

        /// <summary>
        /// Nullable because Fetch reads it with GetNullableInt32. The same null check applies to
        /// RepairGroupComponentActionID, LaborID, PartsIssuePartID, OtherCostID and the other
        /// optional IDs before using .Value.
        /// </summary>
        private static PropertyInfo<Nullable<int>> RepairIDProperty = RegisterProperty<Nullable<int>>(c => c.RepairID);
        public Nullable<int> RepairID
        {
            get { return GetProperty(RepairIDProperty); }
        }

        private static PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        public string Status
        {
            get { return GetProperty(StatusProperty); }
        }

        private static PropertyInfo<string> RepairTechnicianProperty = RegisterProperty<string>(c => c.RepairTechnician);
        public string RepairTechnician
        {
            get { return GetProperty(RepairTechnicianProperty); }
        }

        private static PropertyInfo<string> ReasonProperty = RegisterProperty<string>(c => c.Reason);
        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
        }

        private static PropertyInfo<string> ScheduleProperty = RegisterProperty<string>(c => c.Schedule);
        public string Schedule
        {
            get { return GetProperty(ScheduleProperty); }
        }

        private static PropertyInfo<Nullable<int>> RepairGroupComponentActionIDProperty = RegisterProperty<Nullable<int>>(c => c.RepairGroupComponentActionID);
        public Nullable<int> RepairGroupComponentActionID
        {
            get { return GetProperty(RepairGroupComponentActionIDProperty); }
        }

        /// <summary>
        /// Unlike TransactionModifiedDate, this modified date is nullable and, like it, is not
        /// passed through ToLocalTime.
        /// </summary>
        private static PropertyInfo<Nullable<DateTime>> RepairModifiedDateProperty = RegisterProperty<Nullable<DateTime>>(c => c.RepairModifiedDate);
        public Nullable<DateTime> RepairModifiedDate
        {
            get { return GetProperty(RepairModifiedDateProperty); }
        }

        private static PropertyInfo<string> RepairModifiedUserProperty = RegisterProperty<string>(c => c.RepairModifiedUser);
        public string RepairModifiedUser
        {
            get { return GetProperty(RepairModifiedUserProperty); }
        }

        /// <summary>
        /// Start of the labor fields. Each is nullable, and the class only stores them; no labor
        /// charge is computed here.
        /// </summary>
        private static PropertyInfo<Nullable<int>> LaborIDProperty = RegisterProperty<Nullable<int>>(c => c.LaborID);
        public Nullable<int> LaborID
        {
            get { return GetProperty(LaborIDProperty); }
        }

        private static PropertyInfo<Nullable<System.DateTime>> LaborTransactionDateProperty = RegisterProperty<Nullable<System.DateTime>>(c => c.LaborTransactionDate);
        public Nullable<System.DateTime> LaborTransactionDate
        {
            get { return GetProperty(LaborTransactionDateProperty); }
        }

        private static PropertyInfo<Nullable<decimal>> LaborHoursProperty = RegisterProperty<Nullable<decimal>>(c => c.LaborHours);
        /// <summary>
        /// The labor amounts use C# lifted operators in arithmetic. For example, LaborHours 2.5
        /// times LaborHourlyRate 40 gives 100, but if either is null the product is null rather
        /// than 0.
        /// </summary>
        public Nullable<decimal> LaborHours
        {
            get { return GetProperty(LaborHoursProperty); }
        }

        private static PropertyInfo<Nullable<decimal>> LaborOvertimeHoursProperty = RegisterProperty<Nullable<decimal>>(c => c.LaborOvertimeHours);
        public Nullable<decimal> LaborOvertimeHours
        {
            get { return GetProperty(LaborOvertimeHoursProperty); }
        }

        private static PropertyInfo<string> LaborRateDescProperty = RegisterProperty<string>(c => c.LaborRateDesc);
        public string LaborRateDesc
        {
            get { return GetProperty(LaborRateDescProperty); }
        }

        private static PropertyInfo<Nullable<decimal>> LaborHourlyRateProperty = RegisterProperty<Nullable<decimal>>(c => c.LaborHourlyRate);
        public Nullable<decimal> LaborHourlyRate
        {
            get { return GetProperty(LaborHourlyRateProperty); }
        }

        private static PropertyInfo<Nullable<decimal>> LaborOvertimeMultiplierProperty = RegisterProperty<Nullable<decimal>>(c => c.LaborOvertimeMultiplier);
        /// <summary>
        /// Stored as read. The class never combines it with LaborOvertimeHours or LaborHourlyRate,
        /// so any overtime charge is derived elsewhere.
        /// </summary>
        public Nullable<decimal> LaborOvertimeMultiplier
        {
            get { return GetProperty(LaborOvertimeMultiplierProperty); }
        }

        private static PropertyInfo<Nullable<int>> LaborChargeOvertimeProperty = RegisterProperty<Nullable<int>>(c => c.LaborChargeOvertime);
        /// <summary>
        /// A nullable int, not a bool, and left uninterpreted like the int flags above.
        /// </summary>
        public Nullable<int> LaborChargeOvertime
        {
            get { return GetProperty(LaborChargeOvertimeProperty); }
        }

        /// <summary>
        /// Start of the parts-issue fields; all of them come from GetNullable readers.
        /// </summary>
        private static PropertyInfo<Nullable<int>> PartsIssuePartIDProperty = RegisterProperty<Nullable<int>>(c => c.PartsIssuePartID);
        public Nullable<int> PartsIssuePartID
        {
            get { return GetProperty(PartsIssuePartIDProperty); }
        }

        private static PropertyInfo<string> PartsIssueStoreroomProperty = RegisterProperty<string>(c => c.PartsIssueStoreroom);
        public string PartsIssueStoreroom
        {
            get { return GetProperty(PartsIssueStoreroomProperty); }
        }

        private static PropertyInfo<string> PartsIssuePartNumberProperty = RegisterProperty<string>(c => c.PartsIssuePartNumber);
        public string PartsIssuePartNumber
        {
            get { return GetProperty(PartsIssuePartNumberProperty); }
        }

        private static PropertyInfo<string> PartsIssuePartNameProperty = RegisterProperty<string>(c => c.PartsIssuePartName);
        public string PartsIssuePartName
        {
            get { return GetProperty(PartsIssuePartNameProperty); }
        }

        private static PropertyInfo<string> PartsIssuePartDescProperty = RegisterProperty<string>(c => c.PartsIssuePartDesc);
        public string PartsIssuePartDesc
        {
            get { return GetProperty(PartsIssuePartDescProperty); }
        }

        private static PropertyInfo<string> PartTypeDescProperty = RegisterProperty<string>(c => c.PartTypeDesc);
        public string PartTypeDesc
        {
            get { return GetProperty(PartTypeDescProperty); }
        }

        private static PropertyInfo<string> PartStockTypeDescProperty = RegisterProperty<string>(c => c.PartStockTypeDesc);
        public string PartStockTypeDesc
        {
            get { return GetProperty(PartStockTypeDescProperty); }
        }

        private static PropertyInfo<string> PartsIssuePartCategoryProperty = RegisterProperty<string>(c => c.PartsIssuePartCategory);
        public string PartsIssuePartCategory
        {
            get { return GetProperty(PartsIssuePartCategoryProperty); }
        }

        private static PropertyInfo<Nullable<decimal>> SubletLaborHoursProperty = RegisterProperty<Nullable<decimal>>(c => c.SubletLaborHours);
        /// <summary>
        /// Start of the nullable sublet amounts. Summing them with + yields null if any term is
        /// null, so SubletLaborCost 10 plus a null SubletPartCost gives null. Use
        /// GetValueOrDefault() on each term to get 10 instead.
        /// </summary>
        public Nullable<decimal> SubletLaborHours
        {
            get { return GetProperty(SubletLaborHoursProperty); }
        }

        private static PropertyInfo<Nullable<decimal>> SubletLaborCostProperty = RegisterProperty<Nullable<decimal>>(c => c.SubletLaborCost);
        public Nullable<decimal> SubletLaborCost
        {
            get { return GetProperty(SubletLaborCostProperty); }
        }

        private static PropertyInfo<Nullable<decimal>> SubletPartCostProperty = RegisterProperty<Nullable<decimal>>(c => c.SubletPartCost);
        public Nullable<decimal> SubletPartCost
        {
            get { return GetProperty(SubletPartCostProperty); }
        }

        private static PropertyInfo<Nullable<decimal>> SubletOtherCostProperty = RegisterProperty<Nullable<decimal>>(c => c.SubletOtherCost);
        public Nullable<decimal> SubletOtherCost
        {
            get { return GetProperty(SubletOtherCostProperty); }
        }

        private static PropertyInfo<Nullable<decimal>> SubletTaxCostProperty = RegisterProperty<Nullable<decimal>>(c => c.SubletTaxCost);
        public Nullable<decimal> SubletTaxCost
        {
            get { return GetProperty(SubletTaxCostProperty); }
        }

        private static PropertyInfo<string> SubletInvoiceNumberProperty = RegisterProperty<string>(c => c.SubletInvoiceNumber);
        /// <summary>
        /// Read as a nullable string alongside VendorName; both may be null on rows without sublet
        /// data.
        /// </summary>
        public string SubletInvoiceNumber
        {
            get { return GetProperty(SubletInvoiceNumberProperty); }
        }

        private static PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        private static PropertyInfo<Nullable<int>> OtherCostIDProperty = RegisterProperty<Nullable<int>>(c => c.OtherCostID);
        public Nullable<int> OtherCostID
        {
            get { return GetProperty(OtherCostIDProperty); }
        }

        private static PropertyInfo<string> OtherCostProperty = RegisterProperty<string>(c => c.OtherCost);
        /// <summary>
        /// Despite its name, OtherCost is a string rather than an amount. The numeric per-line
        /// other cost is LineOtherCost.
        /// </summary>
        public string OtherCost
        {
            get { return GetProperty(OtherCostProperty); }
        }

        private static PropertyInfo<string> OtherCostCategoryDescProperty = RegisterProperty<string>(c => c.OtherCostCategoryDesc);
        public string OtherCostCategoryDesc
        {
            get { return GetProperty(OtherCostCategoryDescProperty); }
        }

        private static PropertyInfo<string> OtherDescProperty = RegisterProperty<string>(c => c.OtherDesc);
        public string OtherDesc
        {
            get { return GetProperty(OtherDescProperty); }
        }

        private static PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(c => c.FuelDesc);
        public string FuelDesc
        {
            get { return GetProperty(FuelDescProperty); }
        }

        private static PropertyInfo<string> FuelMarkUpTypeDescProperty = RegisterProperty<string>(c => c.FuelMarkUpTypeDesc);
        public string FuelMarkUpTypeDesc
        {
            get { return GetProperty(FuelMarkUpTypeDescProperty); }
        }

        private static PropertyInfo<string> TransactionTypeDescProperty = RegisterProperty<string>(c => c.TransactionTypeDesc);
        public string TransactionTypeDesc
        {
            get { return GetProperty(TransactionTypeDescProperty); }
        }

        private static PropertyInfo<int?> FuelDisbursementIDProperty = RegisterProperty<int?>(c => c.FuelDisbursementID);
        /// <summary>
        /// int? is the same type as Nullable&lt;int&gt; used above; the two spellings in this class
        /// behave identically.
        /// </summary>
        public int? FuelDisbursementID
        {
            get { return GetProperty(FuelDisbursementIDProperty); }
        }

        private static PropertyInfo<string> BillBaseRateDetailsProperty = RegisterProperty<string>(c => c.BillBaseRateDetails);
        public string BillBaseRateDetails
        {
            get { return GetProperty(BillBaseRateDetailsProperty); }
        }

        private static PropertyInfo<string> BillCustomRateTypeProperty = RegisterProperty<string>(c => c.BillCustomRateType);
        public string BillCustomRateType
        {
            get { return GetProperty(BillCustomRateTypeProperty); }
        }

        private static PropertyInfo<string> BillRepairRateOverrideProperty = RegisterProperty<string>(c => c.BillRepairRateOverride);
        /// <summary>
        /// BillRepairRateOverride is held as a string, while BillMeterRateOverride is a nullable
        /// decimal. The two overrides need different handling by callers.
        /// </summary>
        public string BillRepairRateOverride
        {
            get { return GetProperty(BillRepairRateOverrideProperty); }
        }

        private static PropertyInfo<decimal?> BillMeterRateOverrideProperty = RegisterProperty<decimal?>(c => c.BillMeterRateOverride);
        public decimal? BillMeterRateOverride
        {
            get { return GetProperty(BillMeterRateOverrideProperty); }
        }

        private static PropertyInfo<int?> BillIsAppliedPastResidualValueProperty = RegisterProperty<int?>(c => c.BillIsAppliedPastResidualValue);
        /// <summary>
        /// A nullable int rather than a bool, so it has three states: null, 0 and any other value.
        /// The class treats none of them specially.
        /// </summary>
        public int? BillIsAppliedPastResidualValue
        {
            get { return GetProperty(BillIsAppliedPastResidualValueProperty); }
        }

        private static PropertyInfo<int?> AdjustmentDocumentIDProperty = RegisterProperty<int?>(c => c.AdjustmentDocumentID);
        /// <summary>
        /// Both adjustment fields come from GetNullable readers and can be null together on rows
        /// that carry no adjustment.
        /// </summary>
        public int? AdjustmentDocumentID
        {
            get { return GetProperty(AdjustmentDocumentIDProperty); }
        }

        private static PropertyInfo<string> AdjustmentReasonProperty = RegisterProperty<string>(c => c.AdjustmentReason);
        public string AdjustmentReason
        {
            get { return GetProperty(AdjustmentReasonProperty); }
        }

        private static PropertyInfo<decimal?> ChargePerMileProperty = RegisterProperty<decimal?>(c => c.ChargePerMile);
        /// <summary>
        /// The per-mile rate, minimum miles and free miles are stored side by side, but no mileage
        /// charge is calculated in this class; the values are passed through as read.
        /// </summary>
        public decimal? ChargePerMile
        {
            get { return GetProperty(ChargePerMileProperty); }
        }

        private static PropertyInfo<int?> ChargePerMileMinimumMilesProperty = RegisterProperty<int?>(c => c.ChargePerMileMinimumMiles);
        public int? ChargePerMileMinimumMiles
        {
            get { return GetProperty(ChargePerMileMinimumMilesProperty); }
        }

        private static PropertyInfo<int?> ChargePerMileFreeMilesProperty = RegisterProperty<int?>(c => c.ChargePerMileFreeMiles);
        public int? ChargePerMileFreeMiles
        {
            get { return GetProperty(ChargePerMileFreeMilesProperty); }
        }

        private static PropertyInfo<string> ChargePerMileDescriptionProperty = RegisterProperty<string>(c => c.ChargePerMileDescription);
        public string ChargePerMileDescription
        {
            get { return GetProperty(ChargePerMileDescriptionProperty); }
        }

        #endregion

        #region Custom Properties & Methods

        /// <summary>
        /// These extra columns are loaded at the end of Fetch, after the base columns. The account
        /// and activity strings use GetNullableString, so they may be null.
        /// </summary>
        private static PropertyInfo<string> AccountExpenseProperty = RegisterProperty<string>(c => c.AccountExpense);
        public string AccountExpense
        {
            get { return GetProperty(AccountExpenseProperty); }
        }

        private static PropertyInfo<string> AccountExpenseCashProperty = RegisterProperty<string>(c => c.AccountExpenseCash);
        public string AccountExpenseCash
        {
            get { return GetProperty(AccountExpenseCashProperty); }
        }

        private static PropertyInfo<string> AccountRevenueCashProperty = RegisterProperty<string>(c => c.AccountRevenueCash);
        public string AccountRevenueCash
        {
            get { return GetProperty(AccountRevenueCashProperty); }
        }

        private static PropertyInfo<string> AccountRevenueProperty = RegisterProperty<string>(c => c.AccountRevenue);
        public string AccountRevenue
        {
            get { return GetProperty(AccountRevenueProperty); }
        }

        private static PropertyInfo<string> ActivityTypeProperty = RegisterProperty<string>(c => c.ActivityType);
        public string ActivityType
        {
            get { return GetProperty(ActivityTypeProperty); }
        }

        private static PropertyInfo<string> DocumentBillCodeProperty = RegisterProperty<string>(c => c.DocumentBillCode);
        public string DocumentBillCode
        {
            get { return GetProperty(DocumentBillCodeProperty); }
        }

        private static PropertyInfo<decimal> PercentOfChargeProperty = RegisterProperty<decimal>(c => c.PercentOfCharge);
        /// <summary>
        /// A non-nullable decimal read with GetDecimal, unlike most of the optional fields. It is
        /// stored without scaling, so whether it holds a fraction or a whole percentage depends on
        /// the query.
        /// </summary>
        public decimal PercentOfCharge
        {
            get { return GetProperty(PercentOfChargeProperty); }
        }

        private static PropertyInfo<int> TransactionBillCodeMarkupProperty = RegisterProperty<int>(c => c.TransactionBillCodeMarkup);
        /// <summary>
        /// An int, not a bool, read with GetInt32; it is returned unchanged and kept separate from
        /// the decimal LineMarkup.
        /// </summary>
        public int TransactionBillCodeMarkup
        {
            get { return GetProperty(TransactionBillCodeMarkupProperty); }
        }

        private static PropertyInfo<string> FuelSiteDescProperty = RegisterProperty<string>(c => c.FuelSiteDesc);
        public string FuelSiteDesc
        {
            get { return GetProperty(FuelSiteDescProperty); }
        }


        private static PropertyInfo<int> TransactionModifiedUserIDProperty = RegisterProperty<int>(c => c.TransactionModifiedUserID);
        /// <summary>
        /// Both user-ID fields are non-nullable ints read with GetInt32, while the matching
        /// RepairModifiedUser name is a nullable string.
        /// </summary>
        public int TransactionModifiedUserID
        {
            get { return GetProperty(TransactionModifiedUserIDProperty); }
        }

        private static PropertyInfo<int> RepairModifiedUserIDProperty = RegisterProperty<int>(c => c.RepairModifiedUserID);
        public int RepairModifiedUserID
        {
            get { return GetProperty(RepairModifiedUserIDProperty); }
        }
        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            // Returns true with no role or permission check, so callers asking whether they may
            // fetch this type are never refused here.
            return true;
        }

        /// <summary>
        /// Leaves every property at its default, so a deserialized or directly created instance has
        /// 0 and null values until its state is restored.
        /// </summary>
        private AccountingStatementInfo() 
        { 
            /* required by MobileFormatter */
        }

        /// <summary>
        /// Internal, so only code in this assembly can build an instance. The reader must already
        /// be positioned on a row, because Fetch reads the current row without moving the reader.
        /// </summary>
        internal AccountingStatementInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Copies each column into its property by name, so the query's column order does not
        /// matter. Every name used here must exist in the result set. LoadProperty stores values
        /// without running property-level checks, which is how a read-only object with no setters
        /// gets its state.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // The leading columns, through TransactionModifiedUser, use the non-nullable readers
            // GetInt32, GetString, GetDateTime and GetDecimal, matching their non-nullable
            // property types.
            LoadProperty(StatementIDProperty, dr.GetInt32("StatementID"));
            LoadProperty(StatementTypeProperty, dr.GetString("StatementType"));
            // Dates are stored as read; the local-time conversion for the statement dates happens
            // later, in their getters.
            LoadProperty(StatementStartDateProperty, dr.GetDateTime("StatementStartDate"));
            LoadProperty(StatementEndDateProperty, dr.GetDateTime("StatementEndDate"));
            LoadProperty(RecordTypeProperty, dr.GetString("RecordType"));
            LoadProperty(DocumentIDProperty, dr.GetInt32("DocumentID"));
            LoadProperty(DocumentDepartmentIDProperty, dr.GetInt32("DocumentDepartmentID"));
            LoadProperty(DocumentDepartmentProperty, dr.GetString("DocumentDepartment"));
            LoadProperty(DocumentDepartmentDescProperty, dr.GetString("DocumentDepartmentDesc"));
            LoadProperty(DocumentNotObsoleteProperty, dr.GetInt32("DocumentNotObsolete"));
            LoadProperty(TransactionRepairBillableProperty, dr.GetInt32("TransactionRepairBillable"));
            LoadProperty(TransactionBillCodeBillableProperty, dr.GetInt32("TransactionBillCodeBillable"));
            LoadProperty(TransactionNotObsoleteProperty, dr.GetInt32("TransactionNotObsolete"));
            LoadProperty(LineTotalChargeProperty, dr.GetDecimal("LineTotalCharge"));
            LoadProperty(LineQuantityProperty, dr.GetDecimal("LineQuantity"));
            LoadProperty(LineUnitCostProperty, dr.GetDecimal("LineUnitCost"));
            LoadProperty(LineMarkupProperty, dr.GetDecimal("LineMarkup"));
            LoadProperty(LineShippingCostProperty, dr.GetDecimal("LineShippingCost"));
            LoadProperty(LineTaxCostProperty, dr.GetDecimal("LineTaxCost"));
            LoadProperty(LineOtherCostProperty, dr.GetDecimal("LineOtherCost"));
            LoadProperty(LineFuelMarkupValueProperty, dr.GetString("LineFuelMarkupValue"));
            LoadProperty(TransactionModifiedDateProperty, dr.GetDateTime("TransactionModifiedDate"));
            LoadProperty(TransactionModifiedUserProperty, dr.GetString("TransactionModifiedUser"));
            // From here, the GetNullable readers feed string and Nullable properties, so a missing
            // asset, repair, labor, part, sublet, fuel or billing value arrives as null rather
            // than as a default.
            LoadProperty(AssetOrganizationProperty, dr.GetNullableString("AssetOrganization"));
            LoadProperty(AssetNumberProperty, dr.GetNullableString("AssetNumber"));
            LoadProperty(AssetClassProperty, dr.GetNullableString("AssetClass"));
            LoadProperty(AssetShopProperty, dr.GetNullableString("AssetShop"));
            LoadProperty(AssetInServiceDateProperty, dr.GetNullableDateTime("AssetInServiceDate"));
            LoadProperty(AssetLicenseProperty, dr.GetNullableString("AssetLicense"));
            LoadProperty(AssetSiteProperty, dr.GetNullableString("AssetSite"));
            LoadProperty(MaintShopDescProperty, dr.GetNullableString("MaintShopDesc"));
            LoadProperty(DocumentInDateProperty, dr.GetNullableDateTime("DocumentInDate"));
            LoadProperty(DocumentDescriptionProperty, dr.GetNullableString("DocumentDescription"));
            LoadProperty(RepairIDProperty, dr.GetNullableInt32("RepairID"));
            LoadProperty(StatusProperty, dr.GetNullableString("Status"));
            LoadProperty(RepairTechnicianProperty, dr.GetNullableString("RepairTechnician"));
            LoadProperty(ReasonProperty, dr.GetNullableString("Reason"));
            LoadProperty(ScheduleProperty, dr.GetNullableString("Schedule"));
            LoadProperty(RepairGroupComponentActionIDProperty, dr.GetNullableInt32("RepairGroupComponentActionID"));
            LoadProperty(RepairModifiedDateProperty, dr.GetNullableDateTime("RepairModifiedDate"));
            LoadProperty(RepairModifiedUserProperty, dr.GetNullableString("RepairModifiedUser"));
            LoadProperty(LaborIDProperty, dr.GetNullableInt32("LaborID"));
            LoadProperty(LaborTransactionDateProperty, dr.GetNullableDateTime("LaborTransactionDate"));
            LoadProperty(LaborHoursProperty, dr.GetNullableDecimal("LaborHours"));
            LoadProperty(LaborOvertimeHoursProperty, dr.GetNullableDecimal("LaborOvertimeHours"));
            LoadProperty(LaborRateDescProperty, dr.GetNullableString("LaborRateDesc"));
            LoadProperty(LaborHourlyRateProperty, dr.GetNullableDecimal("LaborHourlyRate"));
            LoadProperty(LaborOvertimeMultiplierProperty, dr.GetNullableDecimal("LaborOvertimeMultiplier"));
            LoadProperty(LaborChargeOvertimeProperty, dr.GetNullableInt32("LaborChargeOvertime"));
            LoadProperty(PartsIssuePartIDProperty, dr.GetNullableInt32("PartsIssuePartID"));
            LoadProperty(PartsIssueStoreroomProperty, dr.GetNullableString("PartsIssueStoreroom"));
            LoadProperty(PartsIssuePartNumberProperty, dr.GetNullableString("PartsIssuePartNumber"));
            LoadProperty(PartsIssuePartNameProperty, dr.GetNullableString("PartsIssuePartName"));
            LoadProperty(PartsIssuePartDescProperty, dr.GetNullableString("PartsIssuePartDesc"));
            LoadProperty(PartTypeDescProperty, dr.GetNullableString("PartTypeDesc"));
            LoadProperty(PartStockTypeDescProperty, dr.GetNullableString("PartStockTypeDesc"));
            LoadProperty(PartsIssuePartCategoryProperty, dr.GetNullableString("PartsIssuePartCategory"));
            LoadProperty(SubletLaborHoursProperty, dr.GetNullableDecimal("SubletLaborHours"));
            LoadProperty(SubletLaborCostProperty, dr.GetNullableDecimal("SubletLaborCost"));
            LoadProperty(SubletPartCostProperty, dr.GetNullableDecimal("SubletPartCost"));
            LoadProperty(SubletOtherCostProperty, dr.GetNullableDecimal("SubletOtherCost"));
            LoadProperty(SubletTaxCostProperty, dr.GetNullableDecimal("SubletTaxCost"));
            LoadProperty(SubletInvoiceNumberProperty, dr.GetNullableString("SubletInvoiceNumber"));
            LoadProperty(VendorNameProperty, dr.GetNullableString("VendorName"));
            LoadProperty(OtherCostIDProperty, dr.GetNullableInt32("OtherCostID"));
            LoadProperty(OtherCostProperty, dr.GetNullableString("OtherCost"));
            LoadProperty(OtherCostCategoryDescProperty, dr.GetNullableString("OtherCostCategoryDesc"));
            LoadProperty(OtherDescProperty, dr.GetNullableString("OtherDesc"));
            LoadProperty(FuelDescProperty, dr.GetNullableString("FuelDesc"));
            LoadProperty(FuelMarkUpTypeDescProperty, dr.GetNullableString("FuelMarkUpTypeDesc"));
            LoadProperty(TransactionTypeDescProperty, dr.GetNullableString("TransactionTypeDesc"));
            LoadProperty(FuelDisbursementIDProperty, dr.GetNullableInt32("FuelDisbursementID"));
            LoadProperty(BillBaseRateDetailsProperty, dr.GetNullableString("BillBaseRateDetails"));
            LoadProperty(BillCustomRateTypeProperty, dr.GetNullableString("BillCustomRateType"));
            LoadProperty(BillRepairRateOverrideProperty, dr.GetNullableString("BillRepairRateOverride"));
            LoadProperty(BillMeterRateOverrideProperty, dr.GetNullableDecimal("BillMeterRateOverride"));
            LoadProperty(BillIsAppliedPastResidualValueProperty, dr.GetNullableInt32("BillIsAppliedPastResidualValue"));
            LoadProperty(AdjustmentDocumentIDProperty, dr.GetNullableInt32("AdjustmentDocumentID"));
            LoadProperty(AdjustmentReasonProperty, dr.GetNullableString("AdjustmentReason"));
            LoadProperty(ChargePerMileProperty, dr.GetNullableDecimal("ChargePerMile"));
            LoadProperty(ChargePerMileMinimumMilesProperty, dr.GetNullableInt32("ChargePerMileMinimumMiles"));
            LoadProperty(ChargePerMileFreeMilesProperty, dr.GetNullableInt32("ChargePerMileFreeMiles"));
            LoadProperty(ChargePerMileDescriptionProperty, dr.GetNullableString("ChargePerMileDescription"));
            LoadProperty(AccountExpenseProperty, dr.GetNullableString("AccountExpense"));
            LoadProperty(AccountExpenseCashProperty, dr.GetNullableString("AccountExpenseCash"));
            LoadProperty(AccountRevenueCashProperty, dr.GetNullableString("AccountRevenueCash"));
            LoadProperty(AccountRevenueProperty, dr.GetNullableString("AccountRevenue"));
            LoadProperty(ActivityTypeProperty, dr.GetNullableString("ActivityType"));
            LoadProperty(DocumentBillCodeProperty, dr.GetNullableString("DocumentBillCode"));
            // PercentOfCharge and TransactionBillCodeMarkup are read with the non-nullable
            // GetDecimal and GetInt32, even though they sit among nullable columns; their property
            // types match those readers.
            LoadProperty(PercentOfChargeProperty, dr.GetDecimal("PercentOfCharge"));
            LoadProperty(TransactionBillCodeMarkupProperty, dr.GetInt32("TransactionBillCodeMarkup"));
            LoadProperty(FuelSiteDescProperty, dr.GetNullableString("FuelSiteDesc"));
            // Both user-ID columns are read with GetInt32 into non-nullable ints, in line with
            // their property types.
            LoadProperty(TransactionModifiedUserIDProperty, dr.GetInt32("TransactionModifiedUserID"));
            LoadProperty(RepairModifiedUserIDProperty, dr.GetInt32("RepairModifiedUserID"));

        }

        #endregion
    }
}
