/*
 * Holds one asset's billing settings as a CSLA business object: rates with upper limits, twelve
 * per-month billing flags, per-charge-category flags and some descriptive text read back from the
 * database. Instances come from three places. NewAssetBill goes through the data portal to
 * DataPortal_Create. The internal reader constructor builds a child from a row another object has
 * already read. Get fills an existing instance by running faster.AssetBillGet itself. Both read
 * paths end in Fetch, which copies columns into properties with LoadProperty and then builds the
 * read-only Applied month list. Insert and Update share SetValues for their stored procedure
 * parameters, so a new persisted field needs matching changes in Fetch and SetValues.
 */
using FASTER.Application.Common;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;

namespace FASTER.Business.Asset
{
	/// <summary>
	/// The business object that represents the billing settings of an asset.
	/// </summary>
	[Serializable()]
	public class IncomingAssetBill : BusinessBase<IncomingAssetBill>
	{
		#region Properties

#pragma warning disable 1591

		/// <summary>
		/// Each property is backed by a static PropertyInfo registered against this type. The
		/// second constructor argument is the friendly name CSLA uses in broken-rule messages.
		/// Setting a value through SetProperty runs any rules added for that property in
		/// AddBusinessRules. GetProperty and SetProperty go through CSLA's field manager rather
		/// than a private field.
		/// </summary>
		private static readonly PropertyInfo<System.Int32> AssetIDProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Int32>("AssetID", "Asset ID"));
		/// <summary>
		/// Also serves as the object's identity through GetIdValue. SetValues never reads it:
		/// Insert and Update take the asset ID as an argument and send that instead, so the two can
		/// differ.
		/// </summary>
		public System.Int32 AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

		/// <summary>
		/// Limited by MaxValue to 99999.99 in AddBusinessRules. No rule sets a lower bound, so
		/// negative values pass.
		/// </summary>
		private static readonly PropertyInfo<System.Decimal> BaseRateProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Decimal>("BaseRate", "Base Rate"));
        public System.Decimal BaseRate
        {
            get { return GetProperty(BaseRateProperty); }
            set { SetProperty(BaseRateProperty, value); }
        }

		/// <summary>
		/// Limited to 256 characters. Fetch reads it with GetNullableString, and SetValues sends it
		/// unchanged, without the empty-to-null conversion applied to CustomRateType and
		/// RepairRateOverride.
		/// </summary>
		private static readonly PropertyInfo<System.String> BaseRateDetailsProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.String>("BaseRateDetails", "Base Rate Details"));
        public System.String BaseRateDetails
        {
            get { return GetProperty(BaseRateDetailsProperty); }
            set { SetProperty(BaseRateDetailsProperty, value); }
        }

		/// <summary>
		/// Required and limited to 3 characters. Fetch reads it with GetString, not the nullable
		/// variant.
		/// </summary>
		private static readonly PropertyInfo<System.String> BillCodeProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.String>("BillCode", "Bill Code"));
        public System.String BillCode
        {
            get { return GetProperty(BillCodeProperty); }
            set { SetProperty(BillCodeProperty, value); }
        }

		/// <summary>
		/// Limited by MaxValue to 999999.99, one more integer digit than BaseRate allows.
		/// </summary>
		private static readonly PropertyInfo<System.Decimal> CustomRateProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Decimal>("CustomRate", "Custom Rate"));
        public System.Decimal CustomRate
        {
            get { return GetProperty(CustomRateProperty); }
            set { SetProperty(CustomRateProperty, value); }
        }

		/// <summary>
		/// Limited to 3 characters. SetValues sends an empty string as null, so "" and null reach
		/// the procedure the same way.
		/// </summary>
		private static readonly PropertyInfo<System.String> CustomRateTypeProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.String>("CustomRateType", "Custom Rate Type"));
        public System.String CustomRateType
        {
            get { return GetProperty(CustomRateTypeProperty); }
            set { SetProperty(CustomRateTypeProperty, value); }
        }

		/// <summary>
		/// Limited by MaxValue to 9999999.99. InsurPremiumRate beside it has no rule.
		/// </summary>
		private static readonly PropertyInfo<System.Decimal> InsurCoverAmountProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Decimal>("InsurCoverAmount", "Insur Cover Amount"));
        public System.Decimal InsurCoverAmount
        {
            get { return GetProperty(InsurCoverAmountProperty); }
            set { SetProperty(InsurCoverAmountProperty, value); }
        }

		private static readonly PropertyInfo<System.Decimal> InsurPremiumRateProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Decimal>("InsurPremiumRate", "Insur Premium Rate"));
        public System.Decimal InsurPremiumRate
        {
            get { return GetProperty(InsurPremiumRateProperty); }
            set { SetProperty(InsurPremiumRateProperty, value); }
        }

		/// <summary>
		/// First of the twelve month flags. Fetch reads all twelve in calendar order to build
		/// Applied. Changing a flag afterwards does not rebuild Applied; only a new Fetch does.
		/// </summary>
		private static readonly PropertyInfo<System.Boolean> IsBillJanProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillJan", "Is Bill January"));
        public System.Boolean IsBillJan
        {
            get { return GetProperty(IsBillJanProperty); }
            set { SetProperty(IsBillJanProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillFebProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillFeb", "Is Bill February"));
        public System.Boolean IsBillFeb
        {
            get { return GetProperty(IsBillFebProperty); }
            set { SetProperty(IsBillFebProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillMarProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillMar", "Is Bill March"));
        public System.Boolean IsBillMar
        {
            get { return GetProperty(IsBillMarProperty); }
            set { SetProperty(IsBillMarProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillAprProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillApr", "Is Bill April"));
        public System.Boolean IsBillApr
        {
            get { return GetProperty(IsBillAprProperty); }
            set { SetProperty(IsBillAprProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillMayProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillMay", "Is Bill May"));
        public System.Boolean IsBillMay
        {
            get { return GetProperty(IsBillMayProperty); }
            set { SetProperty(IsBillMayProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillJunProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillJun", "Is Bill June"));
        public System.Boolean IsBillJun
        {
            get { return GetProperty(IsBillJunProperty); }
            set { SetProperty(IsBillJunProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillJulProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillJul", "Is Bill July"));
        public System.Boolean IsBillJul
        {
            get { return GetProperty(IsBillJulProperty); }
            set { SetProperty(IsBillJulProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillAugProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillAug", "Is Bill August"));
        public System.Boolean IsBillAug
        {
            get { return GetProperty(IsBillAugProperty); }
            set { SetProperty(IsBillAugProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillSepProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillSep", "Is Bill September"));
        public System.Boolean IsBillSep
        {
            get { return GetProperty(IsBillSepProperty); }
            set { SetProperty(IsBillSepProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillOctProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillOct", "Is Bill October"));
        public System.Boolean IsBillOct
        {
            get { return GetProperty(IsBillOctProperty); }
            set { SetProperty(IsBillOctProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillNovProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillNov", "Is Bill November"));
        public System.Boolean IsBillNov
        {
            get { return GetProperty(IsBillNovProperty); }
            set { SetProperty(IsBillNovProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillDecProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillDec", "Is Bill December"));
        public System.Boolean IsBillDec
        {
            get { return GetProperty(IsBillDecProperty); }
            set { SetProperty(IsBillDecProperty, value); }
        }

		/// <summary>
		/// Loaded in Fetch and sent by SetValues as the last data parameter, after
		/// MeterRateOverride.
		/// </summary>
		private static readonly PropertyInfo<System.Boolean> IsAppliedPastResidualValueProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsAppliedPastResidualValue", "Is Applied Past Residual Value"));
        public System.Boolean IsAppliedPastResidualValue
        {
            get { return GetProperty(IsAppliedPastResidualValueProperty); }
            set { SetProperty(IsAppliedPastResidualValueProperty, value); }
        }

		/// <summary>
		/// No business rule applies to this rate, but it is loaded and sent like the other
		/// decimals.
		/// </summary>
		private static readonly PropertyInfo<System.Decimal> LeasePenaltyRateProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Decimal>("LeasePenaltyRate", "Lease Penalty Rate"));
        public System.Decimal LeasePenaltyRate
        {
            get { return GetProperty(LeasePenaltyRateProperty); }
            set { SetProperty(LeasePenaltyRateProperty, value); }
        }

		/// <summary>
		/// Limited to 3 characters. SetValues sends an empty string as null, the same handling as
		/// CustomRateType.
		/// </summary>
		private static readonly PropertyInfo<System.String> RepairRateOverrideProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.String>("RepairRateOverride", "Repair Rate Override"));
        public System.String RepairRateOverride
        {
            get { return GetProperty(RepairRateOverrideProperty); }
            set { SetProperty(RepairRateOverrideProperty, value); }
        }

		private static readonly PropertyInfo<System.Decimal> ReplaceFundRateProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Decimal>("ReplaceFundRate", "Replace Fund Rate"));
        public System.Decimal ReplaceFundRate
        {
            get { return GetProperty(ReplaceFundRateProperty); }
            set { SetProperty(ReplaceFundRateProperty, value); }
        }

		/// <summary>
		/// Nullable, so null means no override. Fetch reads it with GetNullableDecimal. A MaxValue
		/// rule of 999.999 is registered against it, the only limit in this type with three decimal
		/// places.
		/// </summary>
		private static readonly PropertyInfo<System.Decimal?> MeterRateOverrideProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Decimal?>("MeterRateOverride", "Meter Rate Override"));
        public System.Decimal? MeterRateOverride
        {
            get { return GetProperty(MeterRateOverrideProperty); }
            set { SetProperty(MeterRateOverrideProperty, value); }
        }

		/// <summary>
		/// Read with GetString in Fetch but never passed by SetValues. Changes made here are not
		/// sent by Insert or Update.
		/// </summary>
		private static readonly PropertyInfo<System.String> BillCodeDescProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.String>("BillCodeDesc", "Bill Code Description"));
        public System.String BillCodeDesc
        {
            get { return GetProperty(BillCodeDescProperty); }
            set { SetProperty(BillCodeDescProperty, value); }
        }

		/// <summary>
		/// First of the charge-category flags, which run through IsBillSublet. Fetch loads all of
		/// them, but SetValues passes none, so Insert and Update do not send them.
		/// </summary>
		private static readonly PropertyInfo<System.Boolean> IsBillCreditsProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillCredits", "Is Bill Credits"));
        public System.Boolean IsBillCredits
        {
            get { return GetProperty(IsBillCreditsProperty); }
            set { SetProperty(IsBillCreditsProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillFuelMarkupProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillFuelMarkup", "Is Bill Fuel Markup"));
        public System.Boolean IsBillFuelMarkup
        {
            get { return GetProperty(IsBillFuelMarkupProperty); }
            set { SetProperty(IsBillFuelMarkupProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillIndependentPartProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillIndependentPart", "Is Bill Independent Part"));
        public System.Boolean IsBillIndependentPart
        {
            get { return GetProperty(IsBillIndependentPartProperty); }
            set { SetProperty(IsBillIndependentPartProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillIndependPartMarkupProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillIndependPartMarkup", "Is Bill Independ Part Markup"));
        public System.Boolean IsBillIndependPartMarkup
        {
            get { return GetProperty(IsBillIndependPartMarkupProperty); }
            set { SetProperty(IsBillIndependPartMarkupProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillInsuranceProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillInsurance", "Is Bill Insurance"));
        public System.Boolean IsBillInsurance
        {
            get { return GetProperty(IsBillInsuranceProperty); }
            set { SetProperty(IsBillInsuranceProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillLaborProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillLabor", "Is Bill Labor"));
        public System.Boolean IsBillLabor
        {
            get { return GetProperty(IsBillLaborProperty); }
            set { SetProperty(IsBillLaborProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillMileageProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillMileage", "Is Bill Mileage"));
        public System.Boolean IsBillMileage
        {
            get { return GetProperty(IsBillMileageProperty); }
            set { SetProperty(IsBillMileageProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillMiscellaneousProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillMiscellaneous", "Is Bill Miscellaneous"));
        public System.Boolean IsBillMiscellaneous
        {
            get { return GetProperty(IsBillMiscellaneousProperty); }
            set { SetProperty(IsBillMiscellaneousProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillOperationProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillOperation", "Is Bill Operation"));
        public System.Boolean IsBillOperation
        {
            get { return GetProperty(IsBillOperationProperty); }
            set { SetProperty(IsBillOperationProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillPartIssueProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillPartIssue", "Is Bill Part Issue"));
        public System.Boolean IsBillPartIssue
        {
            get { return GetProperty(IsBillPartIssueProperty); }
            set { SetProperty(IsBillPartIssueProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillPartMarkupProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillPartMarkup", "Is Bill Part Markup"));
        public System.Boolean IsBillPartMarkup
        {
            get { return GetProperty(IsBillPartMarkupProperty); }
            set { SetProperty(IsBillPartMarkupProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillPeriodProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillPeriod", "Is Bill Period"));
        public System.Boolean IsBillPeriod
        {
            get { return GetProperty(IsBillPeriodProperty); }
            set { SetProperty(IsBillPeriodProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillReplacementProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillReplacement", "Is Bill Replacement"));
        public System.Boolean IsBillReplacement
        {
            get { return GetProperty(IsBillReplacementProperty); }
            set { SetProperty(IsBillReplacementProperty, value); }
        }

		private static readonly PropertyInfo<System.Boolean> IsBillSubletProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Boolean>("IsBillSublet", "Is Bill Sublet"));
        public System.Boolean IsBillSublet
        {
            get { return GetProperty(IsBillSubletProperty); }
            set { SetProperty(IsBillSubletProperty, value); }
        }

		/// <summary>
		/// Loaded with GetNullableString and not sent by SetValues, like the other description
		/// fields.
		/// </summary>
		private static readonly PropertyInfo<System.String> CustomRateTypeDescProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.String>("CustomRateTypeDesc", "Custom Rate Type Description"));
        public System.String CustomRateTypeDesc
        {
            get { return GetProperty(CustomRateTypeDescProperty); }
            set { SetProperty(CustomRateTypeDescProperty, value); }
        }

		/// <summary>
		/// Nullable. Along with RateOverrideIndirectRate and RateOverrideDesc, it is only loaded in
		/// Fetch and is absent from the parameters built in SetValues.
		/// </summary>
		private static readonly PropertyInfo<System.Decimal?> RateOverrideRateProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Decimal?>("RateOverrideRate", "Rate Override Rate"));
        public System.Decimal? RateOverrideRate
        {
            get { return GetProperty(RateOverrideRateProperty); }
            set { SetProperty(RateOverrideRateProperty, value); }
        }

		private static readonly PropertyInfo<System.Decimal?> RateOverrideIndirectRateProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.Decimal?>("RateOverrideIndirectRate", "Rate Override Indirect Rate"));
        public System.Decimal? RateOverrideIndirectRate
        {
            get { return GetProperty(RateOverrideIndirectRateProperty); }
            set { SetProperty(RateOverrideIndirectRateProperty, value); }
        }

		private static readonly PropertyInfo<System.String> RateOverrideDescProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.String>("RateOverrideDesc", "Rate Override Description"));
        public System.String RateOverrideDesc
        {
            get { return GetProperty(RateOverrideDescProperty); }
            set { SetProperty(RateOverrideDescProperty, value); }
        }

		/// <summary>
		/// Has no setter, and only Fetch assigns it through LoadProperty. It holds the
		/// comma-separated names of the billed months, and it is an empty string when no month flag
		/// is set.
		/// </summary>
		private static readonly PropertyInfo<System.String> AppliedProperty = RegisterProperty(typeof(IncomingAssetBill), new PropertyInfo<System.String>("Applied", "Applied"));
        public System.String Applied
        {
            get { return GetProperty(AppliedProperty); }
        }

#pragma warning restore 1591

		#endregion

		#region Business Rules

		/// <summary>
        /// Adds the business rules.
		/// </summary>
		protected override void AddBusinessRules()
		{
			// Keeps any rules the base class registers before this type adds its own property
			// rules.
			base.AddBusinessRules();

			// Together with the next rule, BillCode must be present and at most three characters.
			// For example, "AB" passes, while "ABCD" and an empty value are each broken.
			BusinessRules.AddRule(new Required(BillCodeProperty));
			BusinessRules.AddRule(new MaxLength(BillCodeProperty, 3));
			// MaxValue compares the value against the cap, so 99999.99 passes and 99999.991 breaks
			// the rule. Decimal places below the cap are not limited by this rule.
			BusinessRules.AddRule(new MaxValue<System.Decimal>(BaseRateProperty, (decimal)99999.99));
			BusinessRules.AddRule(new MaxLength(BaseRateDetailsProperty, 256));
			BusinessRules.AddRule(new MaxValue<System.Decimal>(CustomRateProperty, (decimal)999999.99));
			BusinessRules.AddRule(new MaxLength(CustomRateTypeProperty, 3));
			BusinessRules.AddRule(new MaxValue<System.Decimal>(InsurCoverAmountProperty, (decimal)9999999.99));
			BusinessRules.AddRule(new MaxValue<System.Decimal>(ReplaceFundRateProperty, (decimal)999999.99));
			BusinessRules.AddRule(new MaxLength(RepairRateOverrideProperty, 3));
			// The property is decimal? while the rule is MaxValue<decimal>. The cap is 999.999, so
			// 999.999 passes and 1000 breaks.
			BusinessRules.AddRule(new MaxValue<System.Decimal>(MeterRateOverrideProperty, (decimal)999.999));
		}

		#endregion

		#region Constructor

		/// <summary>
		/// CSLA's data portal creates the object through this non-public parameterless constructor
		/// when NewAssetBill calls DataPortal.Create.
		/// </summary>
		private IncomingAssetBill() { /* Require use of factory methods */ }

		/// <summary>
		/// Builds an existing child row from a reader that the caller has already positioned on a
		/// row. This constructor does not call Read itself.
		/// </summary>
		internal IncomingAssetBill(NullableDataReader rdr)
		{
			// Marking the object as a child first means it is saved through its parent and not on
			// its own through the data portal.
			MarkAsChild();
			Fetch(rdr);
			// Called after Fetch so the loaded object reports itself as not new and not dirty. A
			// later save then goes to Update rather than Insert.
			MarkOld();
		}

		#endregion

		#region Csla.Core.BusinessBase<T> overrides

		/// <summary>
        /// Returns a value that identifies this object.
		/// </summary>
		/// <returns>A value that identifies this object.</returns>
		protected override object GetIdValue()
		{
			// Uses ReadProperty, which returns the stored AssetID without the property-access
			// checks that GetProperty runs.
			return ReadProperty(AssetIDProperty);
		}

		#endregion

		#region Authorization Rules

		/// <summary>
        /// Determines whether the current user can create a new IncomingAssetBill object.
		/// </summary>
        /// <returns>A value indicating whether the current user has permission to create the object.</returns>
		public static bool CanAddObject()
		{
			// Returns true with no role check, so the guard in NewAssetBill never throws as this
			// code stands.
			return true;
		}

		/// <summary>
		/// Determines whether the current user can retrieve IncomingAssetBill's properties.
		/// </summary>
		/// <returns>A value indicating whether the current user has permission to call the Get method.</returns>
		public static bool CanGetObject()
		{
			// Returns true unconditionally, like CanAddObject. Nothing shown here calls it.
			return true;
		}

		/// <summary>
		/// Determines whether the current user can change properties on IncomingAssetBill.
		/// </summary>
		/// <returns>A value indicating whether the current user has permission to save changes.</returns>
		public static bool CanEditObject()
		{
			// Returns true unconditionally. Nothing in this type consults it before Insert or
			// Update.
			return true;
		}

		#endregion

		#region Factory Methods

		/// <summary>
        /// A factory method to create a new IncomingAssetBill object.
		/// </summary>
        /// <returns>IncomingAssetBill object</returns>
		public static IncomingAssetBill NewAssetBill()
		{
			// Throws a SecurityException, with the type name formatted into a resource message,
			// when CanAddObject returns false.
			if (!CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetBill"));

			// Routes through the data portal, which constructs the object and runs
			// DataPortal_Create.
			return DataPortal.Create<IncomingAssetBill>();
		}

		/// <summary>
		/// Handles initializing a new IncomingAssetBill object.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// RunLocal keeps creation in the calling process. CheckObjectRules runs every rule at
			// once, so a new object starts with BillCode failing Required until a value is set.
			CheckObjectRules();
		}

		/// <summary>
		/// Loads into the existing instance and returns it, so it can be chained after
		/// construction. It does not call MarkOld or MarkAsChild, unlike the reader constructor.
		/// </summary>
		internal IncomingAssetBill Get(
			System.Int32	incomingAssetID
			)
		{
			// Opens a multi-tenant connection context and a stored procedure command. Both are
			// disposed when the using blocks end, even if execution throws.
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillGet"))
			{
				// The asset ID is the only parameter. Its name must match the procedure's
				// @p_AssetID.
				cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));

				using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
				{
					// Only the first row is used. If the procedure returns no rows, Fetch is
					// skipped and the object keeps whatever values it already held, which may be
					// defaults.
					if (rdr.Read())
						Fetch(rdr);
				}
			}

			// Returns this same instance whether or not a row was found, so callers cannot tell
			// from the return value whether anything loaded.
			return this;
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Loads all IncomingAssetBill properties.
		/// </summary>
		/// <param name="rdr">The NullableDataReader to read values from.</param>
		private void Fetch(NullableDataReader rdr)
		{
			// LoadProperty sets values without running business rules or marking the object dirty.
			// Column names must match the result set of faster.AssetBillGet, and the reader must
			// already be positioned on a row.
			LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
			LoadProperty(BaseRateProperty, rdr.GetDecimal("BaseRate"));
			LoadProperty(BaseRateDetailsProperty, rdr.GetNullableString("BaseRateDetails"));
			// Read with GetString, so this column is expected to be non-null, unlike the
			// GetNullableString reads around it.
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
			// The flag is true until the first set month is found. It decides whether a month name
			// starts the list or is appended with a leading comma.
			Boolean billValid = true;
			// Starts empty, so an object with no month flags set ends with Applied equal to
			// string.Empty.
			String monthList = string.Empty;
			// The twelve checks run in calendar order, so the list is always ordered January to
			// December. For example, Feb, Mar and Nov set gives "February,March,November", with no
			// spaces after the commas.
			if (ReadProperty(IsBillJanProperty))
			{
				billValid = false;
				monthList = "January";
			}
			if (ReadProperty(IsBillFebProperty))
			{
				// When a month flag is set, this branch either starts the list, if no earlier
				// month was set, or appends ",February". The same pattern repeats for each later
				// month.
				if (billValid)
				{
					billValid = false;
					monthList = "February";
				}
				else
					monthList += ",February";
			}
			if (ReadProperty(IsBillMarProperty))
			{
				if (billValid)
				{
					billValid = false;
					monthList = "March";
				}
				else
					monthList += ",March";
			}
			if (ReadProperty(IsBillAprProperty))
			{
				if (billValid)
				{
					billValid = false;
					monthList = "April";
				}
				else
					monthList += ",April";
			}
			if (ReadProperty(IsBillMayProperty))
			{
				if (billValid)
				{
					billValid = false;
					monthList = "May";
				}
				else
					monthList += ",May";
			}
			if (ReadProperty(IsBillJunProperty))
			{
				if (billValid)
				{
					billValid = false;
					monthList = "June";
				}
				else
					monthList += ",June";
			}
			if (ReadProperty(IsBillJulProperty))
			{
				if (billValid)
				{
					billValid = false;
					monthList = "July";
				}
				else
					monthList += ",July";
			}
			if (ReadProperty(IsBillAugProperty))
			{
				if (billValid)
				{
					billValid = false;
					monthList = "August";
				}
				else
					monthList += ",August";
			}
			if (ReadProperty(IsBillSepProperty))
			{
				if (billValid)
				{
					billValid = false;
					monthList = "September";
				}
				else
					monthList += ",September";
			}
			if (ReadProperty(IsBillOctProperty))
			{
				if (billValid)
				{
					billValid = false;
					monthList = "October";
				}
				else
					monthList += ",October";
			}
			if (ReadProperty(IsBillNovProperty))
			{
				if (billValid)
				{
					billValid = false;
					monthList = "November";
				}
				else
					monthList += ",November";
			}
			if (ReadProperty(IsBillDecProperty))
			{
				if (billValid)
				{
					billValid = false;
					monthList = "December";
				}
				else
					monthList += ",December";
			}
			// Applied has no setter, so this LoadProperty call is the only place its value is set.
			// It reflects the month flags as they were at load time.
			LoadProperty(AppliedProperty, monthList);
		}

		/// <summary>
		/// Writes a new billing row for the given asset. The asset ID comes from the caller and not
		/// from the AssetID property.
		/// </summary>
		internal void Insert(int incomingAssetID)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillInsert"))
			{
				SetValues(ctx, cmd, incomingAssetID);
				// The count of affected rows is passed to Function.CheckRowsAffected, together
				// with the AssetBillNew message resource and this object.
				Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetBillNew, this);
			}
		}

		/// <summary>
		/// Builds the shared parameter list for both faster.AssetBillInsert and
		/// faster.AssetBillUpdate, so both procedures must accept the same parameter names.
		/// ReadProperty is used so values are read directly, without property-access checks.
		/// </summary>
		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd, int incomingAssetID)
		{
			// Uses the incomingAssetID argument rather than the AssetID property.
			cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));
			cmd.Parameters.Add(ctx.CreateParameter("@p_BaseRate", ReadProperty(BaseRateProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_BaseRateDetails", ReadProperty(BaseRateDetailsProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_BillCode", ReadProperty(BillCodeProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRate", ReadProperty(CustomRateProperty)));
			// Converts an empty CustomRateType to null before sending it. For example, "" is sent
			// as null and "ABC" is sent as "ABC".
			cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateType", String.IsNullOrEmpty(ReadProperty(CustomRateTypeProperty)) ? null : ReadProperty(CustomRateTypeProperty)));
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
			cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRateOverride", String.IsNullOrEmpty(ReadProperty(RepairRateOverrideProperty)) ? null : ReadProperty(RepairRateOverrideProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundRate", ReadProperty(ReplaceFundRateProperty)));
			// The nullable override is passed as it stands. A null value reaches CreateParameter
			// as null.
			cmd.Parameters.Add(ctx.CreateParameter("@p_MeterRateOverride", ReadProperty(MeterRateOverrideProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsAppliedPastResidualValue", ReadProperty(IsAppliedPastResidualValueProperty)));
			// Passes the current CSLA user's identity name along with the data.
			cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
		}

		/// <summary>
		/// Same flow as Insert, except that it calls the update procedure and reports failures with
		/// the AssetBillUpdate message resource.
		/// </summary>
		internal void Update(int incomingAssetID)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetBillUpdate"))
			{
				SetValues(ctx, cmd, incomingAssetID);
				// The affected-row count goes to Function.CheckRowsAffected with the update
				// message and this object. The arguments match Insert's apart from the message
				// resource.
				Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetBillUpdate, this);
			}
		}

		#endregion
	}
}
