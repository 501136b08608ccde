/*
 * Holds one asset's billing template settings as a read-only CSLA object: base and custom rates,
 * insurance figures, one flag per calendar month, flags for each billable charge category, and
 * optional override rates. GetInfo sends the asset ID through the CSLA data portal to
 * DataPortal_Fetch, which runs the stored procedure and reads only its first row; the internal
 * constructor instead takes a reader that the caller has already positioned. Both paths end in
 * Fetch, which copies each column into a registered property and then derives two values that are
 * not read from the database. These are BillCodeDescEx, built from the bill code and its
 * description, and Applied, a comma-separated list of the months whose flags are set. Every public
 * property has only a getter, so values are set once during Fetch and never change afterwards.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;
using Csla;
using Csla.Data;


namespace FASTER.BusinessInfo.Asset
{
	/// <summary>
	/// AssetTemplateBillInfo (read only object).
	/// </summary>
	 [Serializable]
	public class AssetTemplateBillInfo : ReadOnlyBase<AssetTemplateBillInfo>
	{
		#region Business Methods

		/// <summary>
		/// Each property is registered once, statically, against this type; the second argument is
		/// its display name. AssetID is also the identity value returned by GetIdValue.
		/// </summary>
		private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateBillInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
		public int AssetID
		{
			get
			{
				return GetProperty(AssetIDProperty);
			}
		}

		/// <summary>
		/// Read with GetDecimal, so unlike the override rates further down it is a plain decimal
		/// and never null.
		/// </summary>
		private static readonly PropertyInfo<decimal> BaseRateProperty = RegisterProperty<decimal>(typeof(AssetTemplateBillInfo), new PropertyInfo<decimal>("BaseRate", "Base Rate"));
		public decimal BaseRate
		{
			get
			{
				return GetProperty(BaseRateProperty);
			}
		}

		/// <summary>
		/// Read with GetNullableString, unlike BillCode, so a database null in this column is
		/// accepted.
		/// </summary>
		private static readonly PropertyInfo<string> BaseRateDetailsProperty = RegisterProperty<string>(typeof(AssetTemplateBillInfo), new PropertyInfo<string>("BaseRateDetails", "Base Rate Details"));
		public string BaseRateDetails
		{
			get
			{
				return GetProperty(BaseRateDetailsProperty);
			}
		}

		/// <summary>
		/// Read with GetString and used as the first part of BillCodeDescEx, so it must be loaded
		/// before that derived value.
		/// </summary>
		private static readonly PropertyInfo<string> BillCodeProperty = RegisterProperty<string>(typeof(AssetTemplateBillInfo), new PropertyInfo<string>("BillCode", "Bill Code"));
		public string BillCode
		{
			get
			{
				return GetProperty(BillCodeProperty);
			}
		}

		/// <summary>
		/// Read with GetDecimal as a plain decimal. Its type and the type's description are loaded
		/// as separate columns, CustomRateType and CustomRateTypeDesc.
		/// </summary>
		private static readonly PropertyInfo<decimal> CustomRateProperty = RegisterProperty<decimal>(typeof(AssetTemplateBillInfo), new PropertyInfo<decimal>("CustomRate", "Custom Rate"));
		public decimal CustomRate
		{
			get
			{
				return GetProperty(CustomRateProperty);
			}
		}

		/// <summary>
		/// Read with GetNullableString. The matching text comes from the CustomRateTypeDesc column,
		/// not from this value.
		/// </summary>
		private static readonly PropertyInfo<string> CustomRateTypeProperty = RegisterProperty<string>(typeof(AssetTemplateBillInfo), new PropertyInfo<string>("CustomRateType", "Custom Rate Type"));
		public string CustomRateType
		{
			get
			{
				return GetProperty(CustomRateTypeProperty);
			}
		}

		/// <summary>
		/// Plain decimal read straight from the InsurCoverAmount column, with no derivation.
		/// </summary>
		private static readonly PropertyInfo<decimal> InsurCoverAmountProperty = RegisterProperty<decimal>(typeof(AssetTemplateBillInfo), new PropertyInfo<decimal>("InsurCoverAmount", "Insur Cover Amount"));
		public decimal InsurCoverAmount
		{
			get
			{
				return GetProperty(InsurCoverAmountProperty);
			}
		}

		/// <summary>
		/// Plain decimal read straight from the InsurPremiumRate column, with no derivation.
		/// </summary>
		private static readonly PropertyInfo<decimal> InsurPremiumRateProperty = RegisterProperty<decimal>(typeof(AssetTemplateBillInfo), new PropertyInfo<decimal>("InsurPremiumRate", "Insur Premium Rate"));
		public decimal InsurPremiumRate
		{
			get
			{
				return GetProperty(InsurPremiumRateProperty);
			}
		}

		/// <summary>
		/// This is the first of twelve month flags, January through December. Fetch loads them and
		/// then reads them back in calendar order to build Applied.
		/// </summary>
		private static readonly PropertyInfo<bool> IsBillJanProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillJan", "Is Bill January"));
		public bool IsBillJan
		{
			get
			{
				return GetProperty(IsBillJanProperty);
			}
		}

		/// <summary>
		/// Month flag read from IsBillFeb; when set, Fetch adds "February" to Applied.
		/// </summary>
		private static readonly PropertyInfo<bool> IsBillFebProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillFeb", "Is Bill February"));
		public bool IsBillFeb
		{
			get
			{
				return GetProperty(IsBillFebProperty);
			}
		}

		private static readonly PropertyInfo<bool> IsBillMarProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillMar", "Is Bill March"));
		public bool IsBillMar
		{
			get
			{
				return GetProperty(IsBillMarProperty);
			}
		}

		private static readonly PropertyInfo<bool> IsBillAprProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillApr", "Is Bill April"));
		public bool IsBillApr
		{
			get
			{
				return GetProperty(IsBillAprProperty);
			}
		}

		private static readonly PropertyInfo<bool> IsBillMayProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillMay", "Is Bill May"));
		public bool IsBillMay
		{
			get
			{
				return GetProperty(IsBillMayProperty);
			}
		}

		private static readonly PropertyInfo<bool> IsBillJunProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillJun", "Is Bill June"));
		public bool IsBillJun
		{
			get
			{
				return GetProperty(IsBillJunProperty);
			}
		}

		private static readonly PropertyInfo<bool> IsBillJulProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillJul", "Is Bill July"));
		public bool IsBillJul
		{
			get
			{
				return GetProperty(IsBillJulProperty);
			}
		}

		private static readonly PropertyInfo<bool> IsBillAugProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillAug", "Is Bill August"));
		public bool IsBillAug
		{
			get
			{
				return GetProperty(IsBillAugProperty);
			}
		}

		/// <summary>
		/// Month flag read from IsBillSep; when set, Fetch adds "September" to Applied.
		/// </summary>
		private static readonly PropertyInfo<bool> IsBillSepProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillSep", "Is Bill September"));
		public bool IsBillSep
		{
			get
			{
				return GetProperty(IsBillSepProperty);
			}
		}

		private static readonly PropertyInfo<bool> IsBillOctProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillOct", "Is Bill October"));
		public bool IsBillOct
		{
			get
			{
				return GetProperty(IsBillOctProperty);
			}
		}

		private static readonly PropertyInfo<bool> IsBillNovProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillNov", "Is Bill November"));
		public bool IsBillNov
		{
			get
			{
				return GetProperty(IsBillNovProperty);
			}
		}

		/// <summary>
		/// This is the last month flag, so "December" is always the final name in Applied whenever
		/// it is set.
		/// </summary>
		private static readonly PropertyInfo<bool> IsBillDecProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillDec", "Is Bill December"));
		public bool IsBillDec
		{
			get
			{
				return GetProperty(IsBillDecProperty);
			}
		}

		/// <summary>
		/// Boolean read straight from its column. It plays no part in building Applied.
		/// </summary>
		private static readonly PropertyInfo<bool> IsAppliedPastResidualValueProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsAppliedPastResidualValue", "Is Applied Past Residual Value"));
		public bool IsAppliedPastResidualValue
		{
			get
			{
				return GetProperty(IsAppliedPastResidualValueProperty);
			}
		}

		/// <summary>
		/// Plain decimal read with GetDecimal, with no derivation.
		/// </summary>
		private static readonly PropertyInfo<decimal> LeasePenaltyRateProperty = RegisterProperty<decimal>(typeof(AssetTemplateBillInfo), new PropertyInfo<decimal>("LeasePenaltyRate", "Lease Penalty Rate"));
		public decimal LeasePenaltyRate
		{
			get
			{
				return GetProperty(LeasePenaltyRateProperty);
			}
		}


		/// <summary>
		/// Held as a string and read with GetNullableString, whereas the other override values are
		/// nullable decimals.
		/// </summary>
		private static readonly PropertyInfo<string> RepairRateOverrideProperty = RegisterProperty<string>(typeof(AssetTemplateBillInfo), new PropertyInfo<string>("RepairRateOverride", "Repair Rate Override"));
		public string RepairRateOverride
		{
			get
			{
				return GetProperty(RepairRateOverrideProperty);
			}
		}

		/// <summary>
		/// Plain decimal read with GetDecimal, with no derivation.
		/// </summary>
		private static readonly PropertyInfo<decimal> ReplaceFundRateProperty = RegisterProperty<decimal>(typeof(AssetTemplateBillInfo), new PropertyInfo<decimal>("ReplaceFundRate", "Replace Fund Rate"));
		public decimal ReplaceFundRate
		{
			get
			{
				return GetProperty(ReplaceFundRateProperty);
			}
		}

		/// <summary>
		/// Declared as decimal? and read with GetNullableDecimal, so callers must check it for a
		/// missing value before using it.
		/// </summary>
		private static readonly PropertyInfo<decimal?> MeterRateOverrideProperty = RegisterProperty<decimal?>(typeof(AssetTemplateBillInfo), new PropertyInfo<decimal?>("MeterRateOverride", "Meter Rate Override"));
		public decimal? MeterRateOverride
		{
			get
			{
				return GetProperty(MeterRateOverrideProperty);
			}
		}

        /// <summary>
        /// Read with GetString and loaded just before BillCodeDescEx, which reads this value back.
        /// </summary>
        private static readonly PropertyInfo<string> BillCodeDescProperty = RegisterProperty<string>(typeof(AssetTemplateBillInfo), new PropertyInfo<string>("BillCodeDesc", "Bill Code Description"));
        public string BillCodeDesc
        {
            get
            {
                return GetProperty(BillCodeDescProperty);
            }
        }

        /// <summary>
        /// Not a database column. Fetch builds it as "{BillCode} [{BillCodeDesc}]"; for example,
        /// code "A1" with description "Rental" gives "A1 [Rental]".
        /// </summary>
        private static readonly PropertyInfo<string> BillCodeDescExProperty = RegisterProperty<string>(typeof(AssetTemplateBillInfo), new PropertyInfo<string>("BillCodeDescEx", "Bill Code Description Extended"));
        public string BillCodeDescEx
        {
            get
            {
                return GetProperty(BillCodeDescExProperty);
            }
        }

        /// <summary>
        /// This begins the charge-category flags, IsBillCredits through IsBillSublet. Each is read
        /// directly from a column of the same name and nothing is derived from them.
        /// </summary>
        private static readonly PropertyInfo<bool> IsBillCreditsProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillCredits", "Is Bill Credits"));
        public bool IsBillCredits
        {
            get
            {
                return GetProperty(IsBillCreditsProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsBillFuelMarkupProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillFuelMarkup", "Is Bill Fuel Markup"));
        public bool IsBillFuelMarkup
        {
            get
            {
                return GetProperty(IsBillFuelMarkupProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsBillIndependentPartProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillIndependentPart", "Is Bill Independent Part"));
        public bool IsBillIndependentPart
        {
            get
            {
                return GetProperty(IsBillIndependentPartProperty);
            }
        }

        /// <summary>
        /// This name is spelled differently from IsBillIndependentPart above, and the column read
        /// in Fetch uses this same spelling.
        /// </summary>
        private static readonly PropertyInfo<bool> IsBillIndependPartMarkupProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillIndependPartMarkup", "Is Bill Independ Part Markup"));
        public bool IsBillIndependPartMarkup
        {
            get
            {
                return GetProperty(IsBillIndependPartMarkupProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsBillInsuranceProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillInsurance", "Is Bill Insurance"));
        public bool IsBillInsurance
        {
            get
            {
                return GetProperty(IsBillInsuranceProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsBillLaborProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillLabor", "Is Bill Labor"));
        public bool IsBillLabor
        {
            get
            {
                return GetProperty(IsBillLaborProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsBillMileageProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillMileage", "Is Bill Mileage"));
        public bool IsBillMileage
        {
            get
            {
                return GetProperty(IsBillMileageProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsBillMiscellaneousProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillMiscellaneous", "Is Bill Miscellaneous"));
        public bool IsBillMiscellaneous
        {
            get
            {
                return GetProperty(IsBillMiscellaneousProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsBillOperationProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillOperation", "Is Bill Operation"));
        public bool IsBillOperation
        {
            get
            {
                return GetProperty(IsBillOperationProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsBillPartIssueProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillPartIssue", "Is Bill Part Issue"));
        public bool IsBillPartIssue
        {
            get
            {
                return GetProperty(IsBillPartIssueProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsBillPartMarkupProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillPartMarkup", "Is Bill Part Markup"));
        public bool IsBillPartMarkup
        {
            get
            {
                return GetProperty(IsBillPartMarkupProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsBillPeriodProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillPeriod", "Is Bill Period"));
        public bool IsBillPeriod
        {
            get
            {
                return GetProperty(IsBillPeriodProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsBillReplacementProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillReplacement", "Is Bill Replacement"));
        public bool IsBillReplacement
        {
            get
            {
                return GetProperty(IsBillReplacementProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsBillSubletProperty = RegisterProperty<bool>(typeof(AssetTemplateBillInfo), new PropertyInfo<bool>("IsBillSublet", "Is Bill Sublet"));
        public bool IsBillSublet
        {
            get
            {
                return GetProperty(IsBillSubletProperty);
            }
        }

        /// <summary>
        /// Read with GetNullableString from its own column and loaded independently of
        /// CustomRateType.
        /// </summary>
        private static readonly PropertyInfo<string> CustomRateTypeDescProperty = RegisterProperty<string>(typeof(AssetTemplateBillInfo), new PropertyInfo<string>("CustomRateTypeDesc", "Custom Rate Type Description"));
        public string CustomRateTypeDesc
        {
            get
            {
                return GetProperty(CustomRateTypeDescProperty);
            }
        }

        /// <summary>
        /// The three RateOverride values are read with nullable getters, so any of them may be
        /// absent for a given asset.
        /// </summary>
        private static readonly PropertyInfo<decimal?> RateOverrideRateProperty = RegisterProperty<decimal?>(typeof(AssetTemplateBillInfo), new PropertyInfo<decimal?>("RateOverrideRate", "Rate Override Rate"));
        public decimal? RateOverrideRate
        {
            get
            {
                return GetProperty(RateOverrideRateProperty);
            }
        }

        private static readonly PropertyInfo<decimal?> RateOverrideIndirectRateProperty = RegisterProperty<decimal?>(typeof(AssetTemplateBillInfo), new PropertyInfo<decimal?>("RateOverrideIndirectRate", "Rate Override Indirect Rate"));
        public decimal? RateOverrideIndirectRate
        {
            get
            {
                return GetProperty(RateOverrideIndirectRateProperty);
            }
        }

        private static readonly PropertyInfo<string> RateOverrideDescProperty = RegisterProperty<string>(typeof(AssetTemplateBillInfo), new PropertyInfo<string>("RateOverrideDesc", "Rate Override Description"));
        public string RateOverrideDesc
        {
            get
            {
                return GetProperty(RateOverrideDescProperty);
            }
        }

        /// <summary>
        /// Derived in Fetch from the twelve month flags, not read from the database. It is an empty
        /// string when no month flag is set.
        /// </summary>
        private static readonly PropertyInfo<string> AppliedProperty = RegisterProperty<string>(typeof(AssetTemplateBillInfo), new PropertyInfo<string>("Applied", "Applied"));
        public string Applied
        {
            get
            {
                return GetProperty(AppliedProperty);
            }
        }

		/// <summary>
		/// Reads AssetID with ReadProperty rather than GetProperty, so the CSLA property-level
		/// authorization check is bypassed.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty(AssetIDProperty);
		}

		#endregion

		#region Factory Methods

        /// <summary>
        /// Kept private so instances come only from the data portal, through GetInfo, or from the
        /// internal reader constructor.
        /// </summary>
        private AssetTemplateBillInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Does not call Read, so the caller must already have advanced the reader to the row to
        /// load. This lets a caller holding an open reader build instances without another database
        /// round trip.
        /// </summary>
        internal AssetTemplateBillInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        
        /// <summary>
        /// Always returns true, so the security check in GetInfo never throws with the code as it
        /// stands.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

		/// <summary>
		/// Checks permission with CanGetObject and then fetches through the data portal. If the
		/// stored procedure returns no row, this ends in the exception raised by DataPortal_Fetch.
		/// </summary>
		public static AssetTemplateBillInfo GetInfo(Int32 assetID)
		{
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateBillInfo"));

            // The data portal matches the int criteria to the DataPortal_Fetch(Int32) overload and
            // calls it on a newly created instance.
            return DataPortal.Fetch<AssetTemplateBillInfo>(assetID);
		}

        #endregion
		#region Data Access

		#region Pure ADO.NET

		private void DataPortal_Fetch(Int32 criteria)
		{
            // The connection manager, command and reader are each in a using block, so all three
            // are disposed when the fetch finishes or throws.
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = connManager.CreateCommand(
                    CommandType.StoredProcedure, "faster.AssetBillGet"))
                { 
                    cmd.Parameters.Add(connManager.CreateParameter("@p_AssetID", criteria));
                    // The raw reader is wrapped in NullableDataReader so that Fetch can use its
                    // named-column and nullable getters.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read and any further rows are ignored. An empty
                        // result throws a DataPortalException carrying the
                        // ExceptionResources.AssetBillGet message.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else throw new DataPortalException(ExceptionResources.AssetBillGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Copies every column into its property and then computes the two derived values. The
        /// order matters, because BillCodeDescEx and Applied read values loaded earlier in this
        /// method.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // Columns are read by name, so the stored procedure's result must supply every column
            // named here with a type that matches its getter.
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
            // This must stay above the BillCodeDescEx line, because that line reads this value
            // back.
            LoadProperty(BillCodeDescProperty, rdr.GetString("BillCodeDesc"));
            // Uses ReadProperty to read back the values just loaded for BillCode and BillCodeDesc.
            // Moving this line above either of those loads would format a value that has not been
            // loaded yet.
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
            LoadProperty(RateOverrideRateProperty, rdr.GetNullableDecimal("RateOverrideRate"));
            LoadProperty(RateOverrideIndirectRateProperty, rdr.GetNullableDecimal("RateOverrideIndirectRate"));
            LoadProperty(RateOverrideDescProperty, rdr.GetNullableString("RateOverrideDesc"));
            // first records whether any month name has been added yet, so that a comma is placed
            // only between names and never before the first one.
            bool first = true;
            string applied = string.Empty;
            // The month getters return the flags loaded above, so this block must come after those
            // loads. For example, with only February, March and December set, applied becomes
            // "February", then "February,March", then "February,March,December".
            if (IsBillJan)
            {
                first = false;
                applied = "January";
            }
            // Each month block follows the same pattern: the first set month replaces the empty
            // string, and every later set month is appended after a comma.
            if (IsBillFeb)
            {
                if (first)
                {
                    first = false;
                    applied = "February";
                }
                else
                {
                    // Reached only when an earlier month was already added, so the comma here
                    // separates two names.
                    applied = applied + ",February";
                }
            }
            if (IsBillMar)
            {
                if (first)
                {
                    first = false;
                    applied = "March";
                }
                else
                {
                    applied = applied + ",March";
                }
            }
            if (IsBillApr)
            {
                if (first)
                {
                    first = false;
                    applied = "April";
                }
                else
                {
                    applied = applied + ",April";
                }
            }
            if (IsBillMay)
            {
                if (first)
                {
                    first = false;
                    applied = "May";
                }
                else
                {
                    applied = applied + ",May";
                }
            }
            if (IsBillJun)
            {
                if (first)
                {
                    first = false;
                    applied = "June";
                }
                else
                {
                    applied = applied + ",June";
                }
            }
            if (IsBillJul)
            {
                if (first)
                {
                    first = false;
                    applied = "July";
                }
                else
                {
                    applied = applied + ",July";
                }
            }
            if (IsBillAug)
            {
                if (first)
                {
                    first = false;
                    applied = "August";
                }
                else
                {
                    applied = applied + ",August";
                }
            }
            if (IsBillSep)
            {
                if (first)
                {
                    first = false;
                    applied = "September";
                }
                else
                {
                    applied = applied + ",September";
                }
            }
            if (IsBillOct)
            {
                if (first)
                {
                    first = false;
                    applied = "October";
                }
                else
                {
                    applied = applied + ",October";
                }
            }
            if (IsBillNov)
            {
                if (first)
                {
                    first = false;
                    applied = "November";
                }
                else
                {
                    applied = applied + ",November";
                }
            }
            // This is the last check, so a set December always ends the list. With only December
            // set, first is still true here and applied becomes just "December".
            if (IsBillDec)
            {
                if (first)
                {
                    first = false;
                    applied = "December";
                }
                else
                {
                    applied = applied + ",December";
                }
            }
            // Stores the joined month names. When no month flag is set, this stays the empty
            // string it started as.
            LoadProperty(AppliedProperty, applied);
        }

		#endregion

		#endregion
	}
}
