/*
 * Represents one asset's billing template as an editable CSLA business object keyed by AssetID,
 * read and written through stored procedures. The static factories check permissions and then call
 * the data portal, which runs the DataPortal_ methods. Fetch is the one place that copies a reader
 * row into properties. It also derives the BillCodeDescEx label, the Applied month list and the
 * Crc32 checksum. Update and delete first re-read the stored row through CheckConcurrency and
 * compare its checksum with the one this instance loaded, so a row changed elsewhere raises an
 * exception instead of being overwritten. After each insert or update, RefreshFromStore reloads
 * the row so the checksum reflects what was just written.
 */
namespace FASTER.Business.Asset
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Security;
    using Csla;
    using Csla.Rules;
    using Csla.Rules.CommonRules;
    using FASTER.Application.Common;
    using FASTER.Application.Security;

    /// <summary>
    /// Serializable because the CSLA data portal may carry the object between client and server.
    /// </summary>
    [Serializable]
    public class AssetTemplateBill : BusinessBase<AssetTemplateBill>
    {
        #region ---------- Property Info ----------

        /// <summary>
        /// AssetID is the only key: GetIdValue returns it, and every stored procedure call in this
        /// class is parameterized by it alone, so one instance corresponds to one asset's row.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateBill), new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// BaseRate, CustomRate, InsurCoverAmount and ReplaceFundRate have upper limits in
        /// AddBusinessRules; the other decimals here have none.
        /// </summary>
        private static readonly PropertyInfo<decimal> BaseRateProperty = RegisterProperty<decimal>(typeof(AssetTemplateBill), new PropertyInfo<decimal>("BaseRate", "Base Rate"));
        private static readonly PropertyInfo<string> BaseRateDetailsProperty = RegisterProperty<string>(typeof(AssetTemplateBill), new PropertyInfo<string>("BaseRateDetails", "Base Rate Details"));
        /// <summary>
        /// BillCode is the one required field and is capped at 3 characters; Fetch also combines it
        /// with BillCodeDesc into BillCodeDescEx.
        /// </summary>
        private static readonly PropertyInfo<string> BillCodeProperty = RegisterProperty<string>(typeof(AssetTemplateBill), new PropertyInfo<string>("BillCode", "Bill Code"));
        private static readonly PropertyInfo<decimal> CustomRateProperty = RegisterProperty<decimal>(typeof(AssetTemplateBill), new PropertyInfo<decimal>("CustomRate", "Custom Rate"));
        private static readonly PropertyInfo<string> CustomRateTypeProperty = RegisterProperty<string>(typeof(AssetTemplateBill), new PropertyInfo<string>("CustomRateType", "Custom Rate Type"));
        private static readonly PropertyInfo<decimal> InsurCoverAmountProperty = RegisterProperty<decimal>(typeof(AssetTemplateBill), new PropertyInfo<decimal>("InsurCoverAmount", "Insur Cover Amount"));
        private static readonly PropertyInfo<decimal> InsurPremiumRateProperty = RegisterProperty<decimal>(typeof(AssetTemplateBill), new PropertyInfo<decimal>("InsurPremiumRate", "Insur Premium Rate"));
        /// <summary>
        /// The twelve month flags are sent individually by SetValues and, after each load, folded
        /// into the Applied string in calendar order.
        /// </summary>
        private static readonly PropertyInfo<bool> IsBillJanProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillJan", "Is Bill January"));
        private static readonly PropertyInfo<bool> IsBillFebProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillFeb", "Is Bill February"));
        private static readonly PropertyInfo<bool> IsBillMarProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillMar", "Is Bill March"));
        private static readonly PropertyInfo<bool> IsBillAprProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillApr", "Is Bill April"));
        private static readonly PropertyInfo<bool> IsBillMayProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillMay", "Is Bill May"));
        private static readonly PropertyInfo<bool> IsBillJunProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillJun", "Is Bill June"));
        private static readonly PropertyInfo<bool> IsBillJulProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillJul", "Is Bill July"));
        private static readonly PropertyInfo<bool> IsBillAugProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillAug", "Is Bill August"));
        private static readonly PropertyInfo<bool> IsBillSepProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillSep", "Is Bill September"));
        private static readonly PropertyInfo<bool> IsBillOctProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillOct", "Is Bill October"));
        private static readonly PropertyInfo<bool> IsBillNovProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillNov", "Is Bill November"));
        private static readonly PropertyInfo<bool> IsBillDecProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillDec", "Is Bill December"));
        /// <summary>
        /// IsAppliedPastResidualValue is loaded and written like the month flags but takes no part
        /// in the Applied list.
        /// </summary>
        private static readonly PropertyInfo<bool> IsAppliedPastResidualValueProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsAppliedPastResidualValue", "Is Applied Past Residual Value"));
        private static readonly PropertyInfo<decimal> LeasePenaltyRateProperty = RegisterProperty<decimal>(typeof(AssetTemplateBill), new PropertyInfo<decimal>("LeasePenaltyRate", "Lease Penalty Rate"));
        private static readonly PropertyInfo<string> RepairRateOverrideProperty = RegisterProperty<string>(typeof(AssetTemplateBill), new PropertyInfo<string>("RepairRateOverride", "Repair Rate Override"));
        private static readonly PropertyInfo<decimal> ReplaceFundRateProperty = RegisterProperty<decimal>(typeof(AssetTemplateBill), new PropertyInfo<decimal>("ReplaceFundRate", "Replace Fund Rate"));
        /// <summary>
        /// Nullable, so a null column stays null rather than becoming zero, and SetValues sends it
        /// back unchanged.
        /// </summary>
        private static readonly PropertyInfo<Decimal?> MeterRateOverrideProperty = RegisterProperty<Decimal?>(typeof(AssetTemplateBill), new PropertyInfo<Decimal?>("MeterRateOverride", "Meter Rate Override"));
        /// <summary>
        /// From BillCodeDesc through RateOverrideDesc, the properties are filled by Fetch but never
        /// sent by SetValues. Assigning one changes only this object, and the reload after a
        /// successful insert or update overwrites it.
        /// </summary>
        private static readonly PropertyInfo<string> BillCodeDescProperty = RegisterProperty<string>(typeof(AssetTemplateBill), new PropertyInfo<string>("BillCodeDesc", "Bill Code Description"));
        private static readonly PropertyInfo<string> BillCodeDescExProperty = RegisterProperty<string>(typeof(AssetTemplateBill), new PropertyInfo<string>("BillCodeDescEx", "Bill Code Description Extended"));
        private static readonly PropertyInfo<bool> IsBillCreditsProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillCredits", "Is Bill Credits"));
        private static readonly PropertyInfo<bool> IsBillFuelMarkupProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillFuelMarkup", "Is Bill Fuel Markup"));
        private static readonly PropertyInfo<bool> IsBillIndependentPartProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillIndependentPart", "Is Bill Independent Part"));
        private static readonly PropertyInfo<bool> IsBillIndependPartMarkupProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillIndependPartMarkup", "Is Bill Independ Part Markup"));
        private static readonly PropertyInfo<bool> IsBillInsuranceProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillInsurance", "Is Bill Insurance"));
        private static readonly PropertyInfo<bool> IsBillLaborProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillLabor", "Is Bill Labor"));
        private static readonly PropertyInfo<bool> IsBillMileageProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillMileage", "Is Bill Mileage"));
        private static readonly PropertyInfo<bool> IsBillMiscellaneousProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillMiscellaneous", "Is Bill Miscellaneous"));
        private static readonly PropertyInfo<bool> IsBillOperationProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillOperation", "Is Bill Operation"));
        private static readonly PropertyInfo<bool> IsBillPartIssueProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillPartIssue", "Is Bill Part Issue"));
        private static readonly PropertyInfo<bool> IsBillPartMarkupProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillPartMarkup", "Is Bill Part Markup"));
        private static readonly PropertyInfo<bool> IsBillPeriodProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillPeriod", "Is Bill Period"));
        private static readonly PropertyInfo<bool> IsBillReplacementProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillReplacement", "Is Bill Replacement"));
        private static readonly PropertyInfo<bool> IsBillSubletProperty = RegisterProperty<bool>(typeof(AssetTemplateBill), new PropertyInfo<bool>("IsBillSublet", "Is Bill Sublet"));
        private static readonly PropertyInfo<string> CustomRateTypeDescProperty = RegisterProperty<string>(typeof(AssetTemplateBill), new PropertyInfo<string>("CustomRateTypeDesc", "Custom Rate Type Description"));
        private static readonly PropertyInfo<Decimal?> RateOverrideRateProperty = RegisterProperty<Decimal?>(typeof(AssetTemplateBill), new PropertyInfo<Decimal?>("RateOverrideRate", "Rate Override Rate"));
        private static readonly PropertyInfo<Decimal?> RateOverrideIndirectRateProperty = RegisterProperty<Decimal?>(typeof(AssetTemplateBill), new PropertyInfo<Decimal?>("RateOverrideIndirectRate", "Rate Override Indirect Rate"));
        private static readonly PropertyInfo<string> RateOverrideDescProperty = RegisterProperty<string>(typeof(AssetTemplateBill), new PropertyInfo<string>("RateOverrideDesc", "Rate Override Description"));
        /// <summary>
        /// Applied is built by Fetch from the month flags as loaded, so editing a flag does not
        /// change it until the next load.
        /// </summary>
        private static readonly PropertyInfo<string> AppliedProperty = RegisterProperty<string>(typeof(AssetTemplateBill), new PropertyInfo<string>("Applied", "Applied"));
        /// <summary>
        /// Crc32 holds a checksum computed at the end of Fetch. CheckConcurrency compares it with a
        /// fresh read of the same row before an update or delete.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(AssetTemplateBill), new PropertyInfo<UInt32>("Crc32", "Checksum"));

        #endregion

        /// <summary>
        /// Every public property goes through GetProperty and SetProperty, so setting one marks the
        /// object dirty and reruns its rules; Fetch uses LoadProperty instead, which does neither.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty<int>(AssetIDProperty); }
            set { SetProperty<int>(AssetIDProperty, value); }
        }

        public decimal BaseRate
        {
            get { return GetProperty<decimal>(BaseRateProperty); }
            set { SetProperty<decimal>(BaseRateProperty, value); }
        }

        public string BaseRateDetails
        {
            get { return GetProperty<string>(BaseRateDetailsProperty); }
            set { SetProperty<string>(BaseRateDetailsProperty, value); }
        }

        public string BillCode
        {
            get { return GetProperty<string>(BillCodeProperty); }
            set { SetProperty<string>(BillCodeProperty, value); }
        }

        public decimal CustomRate
        {
            get { return GetProperty<decimal>(CustomRateProperty); }
            set { SetProperty<decimal>(CustomRateProperty, value); }
        }

        public string CustomRateType
        {
            get { return GetProperty<string>(CustomRateTypeProperty); }
            set { SetProperty<string>(CustomRateTypeProperty, value); }
        }

        public decimal InsurCoverAmount
        {
            get { return GetProperty<decimal>(InsurCoverAmountProperty); }
            set { SetProperty<decimal>(InsurCoverAmountProperty, value); }
        }

        public decimal InsurPremiumRate
        {
            get { return GetProperty<decimal>(InsurPremiumRateProperty); }
            set { SetProperty<decimal>(InsurPremiumRateProperty, value); }
        }

        public bool IsBillJan
        {
            get { return GetProperty<bool>(IsBillJanProperty); }
            set { SetProperty<bool>(IsBillJanProperty, value); }
        }

        public bool IsBillFeb
        {
            get { return GetProperty<bool>(IsBillFebProperty); }
            set { SetProperty<bool>(IsBillFebProperty, value); }
        }

        public bool IsBillMar
        {
            get { return GetProperty<bool>(IsBillMarProperty); }
            set { SetProperty<bool>(IsBillMarProperty, value); }
        }

        public bool IsBillApr
        {
            get { return GetProperty<bool>(IsBillAprProperty); }
            set { SetProperty<bool>(IsBillAprProperty, value); }
        }

        public bool IsBillMay
        {
            get { return GetProperty<bool>(IsBillMayProperty); }
            set { SetProperty<bool>(IsBillMayProperty, value); }
        }

        public bool IsBillJun
        {
            get { return GetProperty<bool>(IsBillJunProperty); }
            set { SetProperty<bool>(IsBillJunProperty, value); }
        }

        public bool IsBillJul
        {
            get { return GetProperty<bool>(IsBillJulProperty); }
            set { SetProperty<bool>(IsBillJulProperty, value); }
        }

        public bool IsBillAug
        {
            get { return GetProperty<bool>(IsBillAugProperty); }
            set { SetProperty<bool>(IsBillAugProperty, value); }
        }

        public bool IsBillSep
        {
            get { return GetProperty<bool>(IsBillSepProperty); }
            set { SetProperty<bool>(IsBillSepProperty, value); }
        }

        public bool IsBillOct
        {
            get { return GetProperty<bool>(IsBillOctProperty); }
            set { SetProperty<bool>(IsBillOctProperty, value); }
        }

        public bool IsBillNov
        {
            get { return GetProperty<bool>(IsBillNovProperty); }
            set { SetProperty<bool>(IsBillNovProperty, value); }
        }

        public bool IsBillDec
        {
            get { return GetProperty<bool>(IsBillDecProperty); }
            set { SetProperty<bool>(IsBillDecProperty, value); }
        }

        public bool IsAppliedPastResidualValue
        {
            get { return GetProperty<bool>(IsAppliedPastResidualValueProperty); }
            set { SetProperty<bool>(IsAppliedPastResidualValueProperty, value); }
        }

        public decimal LeasePenaltyRate
        {
            get { return GetProperty<decimal>(LeasePenaltyRateProperty); }
            set { SetProperty<decimal>(LeasePenaltyRateProperty, value); }
        }

        public string RepairRateOverride
        {
            get { return GetProperty<string>(RepairRateOverrideProperty); }
            set { SetProperty<string>(RepairRateOverrideProperty, value); }
        }

        public decimal ReplaceFundRate
        {
            get { return GetProperty<decimal>(ReplaceFundRateProperty); }
            set { SetProperty<decimal>(ReplaceFundRateProperty, value); }
        }

        public Decimal? MeterRateOverride
        {
            get { return GetProperty<Decimal?>(MeterRateOverrideProperty); }
            set { SetProperty<Decimal?>(MeterRateOverrideProperty, value); }
        }

        public string BillCodeDesc
        {
            get { return GetProperty<string>(BillCodeDescProperty); }
            set { SetProperty<string>(BillCodeDescProperty, value); }
        }

        public string BillCodeDescEx
        {
            get { return GetProperty<string>(BillCodeDescExProperty); }
            set { SetProperty<string>(BillCodeDescExProperty, value); }
        }

        public bool IsBillCredits
        {
            get { return GetProperty<bool>(IsBillCreditsProperty); }
            set { SetProperty<bool>(IsBillCreditsProperty, value); }
        }

        public bool IsBillFuelMarkup
        {
            get { return GetProperty<bool>(IsBillFuelMarkupProperty); }
            set { SetProperty<bool>(IsBillFuelMarkupProperty, value); }
        }

        public bool IsBillIndependentPart
        {
            get { return GetProperty<bool>(IsBillIndependentPartProperty); }
            set { SetProperty<bool>(IsBillIndependentPartProperty, value); }
        }

        public bool IsBillIndependPartMarkup
        {
            get { return GetProperty<bool>(IsBillIndependPartMarkupProperty); }
            set { SetProperty<bool>(IsBillIndependPartMarkupProperty, value); }
        }

        public bool IsBillInsurance
        {
            get { return GetProperty<bool>(IsBillInsuranceProperty); }
            set { SetProperty<bool>(IsBillInsuranceProperty, value); }
        }

        public bool IsBillLabor
        {
            get { return GetProperty<bool>(IsBillLaborProperty); }
            set { SetProperty<bool>(IsBillLaborProperty, value); }
        }

        public bool IsBillMileage
        {
            get { return GetProperty<bool>(IsBillMileageProperty); }
            set { SetProperty<bool>(IsBillMileageProperty, value); }
        }

        public bool IsBillMiscellaneous
        {
            get { return GetProperty<bool>(IsBillMiscellaneousProperty); }
            set { SetProperty<bool>(IsBillMiscellaneousProperty, value); }
        }

        public bool IsBillOperation
        {
            get { return GetProperty<bool>(IsBillOperationProperty); }
            set { SetProperty<bool>(IsBillOperationProperty, value); }
        }

        public bool IsBillPartIssue
        {
            get { return GetProperty<bool>(IsBillPartIssueProperty); }
            set { SetProperty<bool>(IsBillPartIssueProperty, value); }
        }

        public bool IsBillPartMarkup
        {
            get { return GetProperty<bool>(IsBillPartMarkupProperty); }
            set { SetProperty<bool>(IsBillPartMarkupProperty, value); }
        }

        public bool IsBillPeriod
        {
            get { return GetProperty<bool>(IsBillPeriodProperty); }
            set { SetProperty<bool>(IsBillPeriodProperty, value); }
        }

        public bool IsBillReplacement
        {
            get { return GetProperty<bool>(IsBillReplacementProperty); }
            set { SetProperty<bool>(IsBillReplacementProperty, value); }
        }

        public bool IsBillSublet
        {
            get { return GetProperty<bool>(IsBillSubletProperty); }
            set { SetProperty<bool>(IsBillSubletProperty, value); }
        }

        public string CustomRateTypeDesc
        {
            get { return GetProperty<string>(CustomRateTypeDescProperty); }
            set { SetProperty<string>(CustomRateTypeDescProperty, value); }
        }

        public Decimal? RateOverrideRate
        {
            get { return GetProperty<Decimal?>(RateOverrideRateProperty); }
            set { SetProperty<Decimal?>(RateOverrideRateProperty, value); }
        }

        public Decimal? RateOverrideIndirectRate
        {
            get { return GetProperty<Decimal?>(RateOverrideIndirectRateProperty); }
            set { SetProperty<Decimal?>(RateOverrideIndirectRateProperty, value); }
        }

        public string RateOverrideDesc
        {
            get { return GetProperty<string>(RateOverrideDescProperty); }
            set { SetProperty<string>(RateOverrideDescProperty, value); }
        }

        public string Applied
        {
            get { return GetProperty<string>(AppliedProperty); }
        }

        /// <summary>
        /// No setter, so the baseline used by CheckConcurrency can only change through Fetch or
        /// RefreshFromStore.
        /// </summary>
        public UInt32 Crc32
        {
            get { return GetProperty<UInt32>(Crc32Property); }
        }

        /// <summary>
        /// Only upper bounds are enforced, so negative values pass these rules. For example, a
        /// BaseRate of 100000.00 breaks the 99999.99 cap, while -5 or exactly 99999.99 does not.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Because DataPortal_Create runs CheckObjectRules, a new object reports this rule as
            // broken until BillCode is given a value.
            BusinessRules.AddRule(new Required(BillCodeProperty));
            BusinessRules.AddRule(new MaxLength(BillCodeProperty, 3));

            BusinessRules.AddRule(new MaxValue<decimal>(BaseRateProperty, 99999.99m));
            BusinessRules.AddRule(new MaxLength(BaseRateDetailsProperty, 256));
            BusinessRules.AddRule(new MaxValue<decimal>(CustomRateProperty, 999999.99m));
            BusinessRules.AddRule(new MaxLength(CustomRateTypeProperty, 3));
            BusinessRules.AddRule(new MaxValue<decimal>(InsurCoverAmountProperty, 9999999.99m));
            BusinessRules.AddRule(new MaxValue<decimal>(ReplaceFundRateProperty, 999999.99m));
            BusinessRules.AddRule(new MaxLength(RepairRateOverrideProperty, 3));

            // This cap allows three decimal places, unlike the two used by the other limits.
            BusinessRules.AddRule(new MaxValue<decimal>(MeterRateOverrideProperty, 999.999m));
        }

        /// <summary>
        /// Private, so instances come only from the factories through the data portal or from the
        /// internal reader constructor.
        /// </summary>
        private AssetTemplateBill() { }
        /// <summary>
        /// Builds an instance from a reader already positioned on a row; CheckConcurrency uses it
        /// to obtain the stored checksum. MarkOld runs first so the instance counts as existing
        /// rather than new, and Fetch then computes Crc32 while the field still holds its default
        /// zero.
        /// </summary>
        internal AssetTemplateBill(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #region ---------- Override Methods ----------

        /// <summary>
        /// CSLA uses this value as the object's identity, so two instances with the same AssetID
        /// are the same entity to it.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(AssetIDProperty);
        }

        #endregion

        #region ---------- Authorization Rules ----------

        /// <summary>
        /// The permission checks are static, so they can be called before any object is created or
        /// loaded.
        /// </summary>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AssetBill_Add);
        }

        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetBill_View);
        }

        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetBill_Delete);
        }

        /// <summary>
        /// Edit rights are checked against the same AssetBill_Add permission that CanAddObject
        /// uses, so holding add also passes this check.
        /// </summary>
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.AssetBill_Add);
        }

        #endregion

        #region ---------- Factory Methods ----------

        /// <summary>
        /// Permission is checked before the data portal is reached, so a caller without rights gets
        /// a SecurityException and DataPortal_Create never runs.
        /// </summary>
        public static AssetTemplateBill NewAssetTemplateBill()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateBill"));

            return DataPortal.Create<AssetTemplateBill>();
        }

        /// <summary>
        /// The fetch ends in DataPortal_Fetch, which throws when no row exists for assetID, so the
        /// call fails rather than returning an unfilled object.
        /// </summary>
        public static AssetTemplateBill Get(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateBill"));

            return DataPortal.Fetch<AssetTemplateBill>(new object[] { assetID });
        }

        /// <summary>
        /// Marked obsolete with the error flag set, so any call to it fails to compile; deletion
        /// goes through the instance path that ends in DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateBill"));

            DataPortal.Delete<AssetTemplateBill>(new SingleCriteria<AssetTire, int>(assetID));
        }

        /// <summary>
        /// The checks run in order. A deleted object needs delete permission; a new object needs
        /// add permission. Otherwise, the else-if requires edit permission for any object that is
        /// not deleted, including a new one that passed the add check. A new object whose caller
        /// holds add permission passes both checks, since CanEditObject tests that same permission.
        /// </summary>
        public AssetTemplateBill Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateBill"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateBill"));
            else if (!IsDeleted && !CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateBill"));

            // base.Save chooses DataPortal_Insert, DataPortal_Update or DataPortal_DeleteSelf from
            // IsNew and IsDeleted, and returns the object that comes back from the portal; callers
            // should continue with that returned object.
            return base.Save();
        }

        #endregion

        #region ---------- Factory Methods (RunLocal) ----------

        /// <summary>
        /// RunLocal keeps creation on the calling side with no database work. CheckObjectRules
        /// evaluates every rule at once, so the new object starts out showing its broken rules.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        #endregion

        #region ---------- Fetch Methods ----------

        /// <summary>
        /// Called by the data portal for Get. Only the first row of the result is read, and an
        /// empty result raises a DataPortalException instead of leaving default values.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Each data method opens its own manager through GetMultiTennantManager, and the using
            // blocks dispose it together with the command and reader.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillGet"))
            {
                command.Parameters
                    .Add(ctx.CreateParameter("@p_AssetID", criteria));

                using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader()))
                {
                    if (rdr.Read())
                        Fetch(rdr);
                    else
                        throw new DataPortalException(ExceptionResources.AssetBillGet, this);
                }
            }
        }

        /// <summary>
        /// Shared by DataPortal_Fetch, RefreshFromStore and the reader constructor, so all three
        /// paths derive BillCodeDescEx, Applied and Crc32 the same way. The order matters: derived
        /// values read back properties loaded earlier in this method.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(BaseRateProperty, rdr.GetDecimal("BaseRate"));
            // BaseRateDetails, CustomRateType and RepairRateOverride are read as nullable strings,
            // so these properties can hold null; SetValues later maps empty values of the last two
            // back to null.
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
            // Must follow the BillCode and BillCodeDesc loads because it reads them back; for
            // BillCode "A1" and BillCodeDesc "Lease" it yields "A1 [Lease]".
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
            LoadProperty(CustomRateTypeDescProperty, rdr.GetNullableString("CustomRateTypeDesc"));
            // The rate-override decimals stay null when their columns are null, which keeps a
            // missing override distinct from a zero one.
            LoadProperty(RateOverrideRateProperty, rdr.GetNullableDecimal("RateOverrideRate"));
            LoadProperty(RateOverrideIndirectRateProperty, rdr.GetNullableDecimal("RateOverrideIndirectRate"));
            LoadProperty(RateOverrideDescProperty, rdr.GetNullableString("RateOverrideDesc"));

            // Applied lists the selected months in calendar order, separated by commas without
            // spaces; isFirstMonth decides whether a name starts the string or is appended after a
            // comma. With January, March and December set it becomes "January,March,December";
            // with no month set it stays empty.
            bool isFirstMonth = true;
            string appliedMonth = string.Empty;
            // The flags are read through the public getters, which return the values just loaded
            // above, so this block must stay after the month LoadProperty calls.
            if (IsBillJan)
            {
                isFirstMonth = false;
                appliedMonth = "January";
            }
            if (IsBillFeb)
            {
                if (isFirstMonth)
                {
                    isFirstMonth = false;
                    appliedMonth = "February";
                }
                else
                    appliedMonth += ",February";
            }
            if (IsBillMar)
            {
                if (isFirstMonth)
                {
                    isFirstMonth = false;
                    appliedMonth = "March";
                }
                else
                    appliedMonth += ",March";
            }
            if (IsBillApr)
            {
                if (isFirstMonth)
                {
                    isFirstMonth = false;
                    appliedMonth = "April";
                }
                else
                    appliedMonth += ",April";
            }
            if (IsBillMay)
            {
                if (isFirstMonth)
                {
                    isFirstMonth = false;
                    appliedMonth = "May";
                }
                else
                    appliedMonth += ",May";
            }
            if (IsBillJun)
            {
                if (isFirstMonth)
                {
                    isFirstMonth = false;
                    appliedMonth = "June";
                }
                else
                    appliedMonth += ",June";
            }
            if (IsBillJul)
            {
                if (isFirstMonth)
                {
                    isFirstMonth = false;
                    appliedMonth = "July";
                }
                else
                    appliedMonth += ",July";
            }
            if (IsBillAug)
            {
                if (isFirstMonth)
                {
                    isFirstMonth = false;
                    appliedMonth = "August";
                }
                else
                    appliedMonth += ",August";
            }
            if (IsBillSep)
            {
                if (isFirstMonth)
                {
                    isFirstMonth = false;
                    appliedMonth = "September";
                }
                else
                    appliedMonth += ",September";
            }
            if (IsBillOct)
            {
                if (isFirstMonth)
                {
                    isFirstMonth = false;
                    appliedMonth = "October";
                }
                else
                    appliedMonth += ",October";
            }
            if (IsBillNov)
            {
                if (isFirstMonth)
                {
                    isFirstMonth = false;
                    appliedMonth = "November";
                }
                else
                    appliedMonth += ",November";
            }
            if (IsBillDec)
            {
                if (isFirstMonth)
                {
                    isFirstMonth = false;
                    appliedMonth = "December";
                }
                else
                    appliedMonth += ",December";
            }
            LoadProperty(AppliedProperty, appliedMonth);
            // The checksum is taken last, after every other property including Applied and
            // BillCodeDescEx is loaded, so anything loaded after this line could not affect it.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        #endregion

        #region ---------- Insert Methods ----------

        /// <summary>
        /// There is no concurrency check here because no stored row exists yet; the insert and the
        /// reload that follows both run within the ambient transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillInsert"))
            {
                // SetValues includes @p_AssetID, so the new row is keyed by the AssetID already
                // set on this object.
                SetValues(ctx, command);

                Function.CheckRowsAffected(command.ExecuteNonQuery(),
                    true,
                    ExceptionResources.AssetBillNew,
                    this);

                // Reloaded from the stored row after the insert so that the first update of this
                // instance has a baseline for CheckConcurrency.
                RefreshFromStore();
            }
        }

        #endregion

        #region ---------- Update Methods ----------

        /// <summary>
        /// The concurrency check runs before any write, so a row that was changed or removed since
        /// this instance loaded it aborts the save with nothing written.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Compares this instance's Crc32 with a fresh read of the row; CheckConcurrency
                // obtains its own manager inside the same transaction scope.
                this.CheckConcurrency(ReadProperty(AssetIDProperty));

                using (CommandWrapper command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillUpdate"))
                {
                    SetValues(ctx, command);

                    Function.CheckRowsAffected(command.ExecuteNonQuery(),
                        true,
                        ExceptionResources.AssetBillUpdate,
                        this);

                    // Reloaded after a successful write so that a later save of this same instance
                    // is compared against what it has just stored.
                    RefreshFromStore();
                }
            }
        }

        /// <summary>
        /// Re-reads the row by AssetID through the same AssetBillGet procedure and runs Fetch over
        /// it. Crc32 is reset to zero first, so whatever GetChecksum reads from that field matches
        /// a freshly constructed instance in CheckConcurrency. If no row comes back, nothing is
        /// reloaded and the previous checksum remains.
        /// </summary>
        private void RefreshFromStore()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillGet"))
            {
                command.Parameters
                    .Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));

                using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader()))
                    if (rdr.Read())
                    {
                        LoadProperty(Crc32Property, 0u);
                        Fetch(rdr);
                    }
            }
        }

        /// <summary>
        /// Builds the parameter list shared by insert and update, so both procedures receive the
        /// same names. Only the stored editable fields are sent; the properties Fetch loads from
        /// BillCodeDesc onward, plus Applied and Crc32, are not.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BaseRate", ReadProperty(BaseRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BaseRateDetails", ReadProperty(BaseRateDetailsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BillCode", ReadProperty(BillCodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRate", ReadProperty(CustomRateProperty)));
            // An empty CustomRateType reaches CreateParameter as null, the same as an unset one;
            // BaseRateDetails has no such mapping and is passed as read.
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateType",
                string.IsNullOrEmpty(ReadProperty(CustomRateTypeProperty)) ? null : ReadProperty(CustomRateTypeProperty)));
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
            // RepairRateOverride gets the same empty-to-null mapping as CustomRateType.
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRateOverride",
                string.IsNullOrEmpty(ReadProperty(RepairRateOverrideProperty)) ? null : ReadProperty(RepairRateOverrideProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundRate", ReadProperty(ReplaceFundRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterRateOverride", ReadProperty(MeterRateOverrideProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAppliedPastResidualValue", ReadProperty(IsAppliedPastResidualValueProperty)));
            // @p_ContextInfo carries the name of the current CSLA user identity, taken at save
            // time rather than from any property.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
        }

        #endregion

        #region ---------- Delete Methods ----------

        /// <summary>
        /// Reached through Save on an object marked deleted. It passes the object's own AssetID, so
        /// the concurrency check and the delete both target the row this instance loaded.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(AssetIDProperty));
        }

        /// <summary>
        /// Concurrency is checked first, so deletion requires the stored row to still exist and to
        /// still match this instance's Crc32; a missing or changed row throws before the delete
        /// procedure runs.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                using (CommandWrapper command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillDelete"))
                {
                    command.Parameters
                        .Add(ctx.CreateParameter("@p_AssetID", criteria));

                    Function.CheckRowsAffected(command.ExecuteNonQuery(),
                        true,
                        ExceptionResources.AssetBillDelete,
                        this);
                }
            }
        }

        #endregion

        #region ---------- Validation Methods ----------

        /// <summary>
        /// Loads the current row into a separate instance through the reader constructor, which
        /// computes its checksum from a zero Crc32 as RefreshFromStore does, then compares the two.
        /// For example, this instance loads with checksum X, the stored BaseRate is then changed so
        /// the row now gives Y, and the next update here throws instead of overwriting.
        /// </summary>
        private void CheckConcurrency(int assetID)
        {
            AssetTemplateBill cur = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillGet"))
            {
                command.Parameters
                    .Add(ctx.CreateParameter("@p_AssetID", assetID));

                using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader()))
                    if (rdr.Read())
                        cur = new AssetTemplateBill(rdr);
            }

            // No row produces the EntityNotExist message; a row whose checksum differs from this
            // instance's produces the ConcurrencyException message.
            if (object.Equals(cur, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetTemplateBill"), this);
            else if (!this.ReadProperty(Crc32Property).Equals(cur.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetTemplateBill"), this);
        }

        #endregion
    }
}
