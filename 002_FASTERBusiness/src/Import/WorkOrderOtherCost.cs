/*
 * Represents one imported row that records an "other cost" against a work order. The fields are
 * checked by a named rule set of required, length, range and lookup rules. On insert, the row's
 * values are copied into a Maintenance.OtherCost object, which is then saved; its new OtherCostID
 * and this row's created and modified dates go to BusinessHelper.UpdateAuthorship. The constructor
 * marks every row as a work-order other cost and not a part issue, and
 * TransactionDateForWorkOrderRule receives both flags. Save(ruleSet) picks which rule set to check
 * before saving, so the rule set chosen controls which rules run.
 */
using System;




using Csla;

using Csla.Data;



using System.Net.Security;

using System.Net.Http;

using FASTER.Application.Common;


using FASTER.Business.Helper;

namespace FASTER.Business.Import

{
	[Serializable]

	public class WorkOrderOtherCost : BusinessBase<WorkOrderOtherCost>

	{



		#region Business Properties



		/// <summary>
		/// Work order number; the insert copies it into the saved cost's DocumentID.
		/// </summary>
		private static readonly PropertyInfo<Int32> WorkOrderProperty = RegisterProperty<Int32>(c => c.WorkOrder);

		public Int32 WorkOrder

		{

			get { return GetProperty(WorkOrderProperty); }

			set { SetProperty(WorkOrderProperty, value); }

		}



		private static readonly PropertyInfo<System.DateTime> WorkOrderInDateProperty = RegisterProperty<System.DateTime>(c => c.WorkOrderInDate);

		public System.DateTime WorkOrderInDate

		{

			get { return GetProperty(WorkOrderInDateProperty); }

			set { SetProperty(WorkOrderInDateProperty, value); }

		}



		/// <summary>
		/// Nullable, unlike the in-date, so a work order with no out-date can still be validated.
		/// </summary>
		private static readonly PropertyInfo<System.DateTime?> WorkOrderOutDateProperty = RegisterProperty<System.DateTime?>(c => c.WorkOrderOutDate);

		public System.DateTime? WorkOrderOutDate

		{

			get { return GetProperty(WorkOrderOutDateProperty); }

			set { SetProperty(WorkOrderOutDateProperty, value); }

		}



		private static readonly PropertyInfo<Int32> AssetIDProperty = RegisterProperty<Int32>(c => c.AssetID);

		public Int32 AssetID

		{

			get { return GetProperty(AssetIDProperty); }

			set { SetProperty(AssetIDProperty, value); }

		}



		/// <summary>
		/// Name of the cost type as imported. The insert saves OtherCostTypeID, not this text.
		/// </summary>
		private static readonly PropertyInfo<String> OtherCostTypeProperty = RegisterProperty<String>(c => c.OtherCostType);

		public String OtherCostType

		{

			get { return GetProperty(OtherCostTypeProperty); }

			set { SetProperty(OtherCostTypeProperty, value); }

		}



		private static readonly PropertyInfo<Int32> OtherCostTypeIDProperty = RegisterProperty<Int32>(c => c.OtherCostTypeID);

		public Int32 OtherCostTypeID

		{

			get { return GetProperty(OtherCostTypeIDProperty); }

			set { SetProperty(OtherCostTypeIDProperty, value); }

		}



		private static readonly PropertyInfo<String> CostDescriptionProperty = RegisterProperty<String>(c => c.CostDescription);

		public String CostDescription

		{

			get { return GetProperty(CostDescriptionProperty); }

			set { SetProperty(CostDescriptionProperty, value); }

		}



		private static readonly PropertyInfo<String> CostCategoryProperty = RegisterProperty<String>(c => c.CostCategory);

		public String CostCategory

		{

			get { return GetProperty(CostCategoryProperty); }

			set { SetProperty(CostCategoryProperty, value); }

		}



		/// <summary>
		/// The insert saves this ID, not the CostCategory text.
		/// </summary>
		private static readonly PropertyInfo<Int32> OtherCostCategoryIDProperty = RegisterProperty<Int32>(c => c.OtherCostCategoryID);

		public Int32 OtherCostCategoryID

		{

			get { return GetProperty(OtherCostCategoryIDProperty); }

			set { SetProperty(OtherCostCategoryIDProperty, value); }

		}



		private static readonly PropertyInfo<decimal> CostAmountProperty = RegisterProperty<decimal>(c => c.CostAmount);

		public decimal CostAmount

		{

			get { return GetProperty(CostAmountProperty); }

			set { SetProperty(CostAmountProperty, value); }

		}



		/// <summary>
		/// Markup is held as a percentage here; the insert divides it by 100 before saving.
		/// </summary>
		private static readonly PropertyInfo<decimal> CostMarkupProperty = RegisterProperty<decimal>(c => c.CostMarkup);

		public decimal CostMarkup

		{

			get { return GetProperty(CostMarkupProperty); }

			set { SetProperty(CostMarkupProperty, value); }

		}



		private static readonly PropertyInfo<System.DateTime> TransactionDateProperty = RegisterProperty<System.DateTime>(c => c.TransactionDate);

		public System.DateTime TransactionDate

		{

			get { return GetProperty(TransactionDateProperty); }

			set { SetProperty(TransactionDateProperty, value); }

		}



		private static readonly PropertyInfo<bool> IsWorkOrderOtherCostProperty = RegisterProperty<bool>(c => c.IsWorkOrderOtherCost);

		public bool IsWorkOrderOtherCost

		{

			get { return GetProperty(IsWorkOrderOtherCostProperty); }

			set { SetProperty(IsWorkOrderOtherCostProperty, value); }

		}



		private static readonly PropertyInfo<bool> IsWorkOrderPartIssueProperty = RegisterProperty<bool>(c => c.IsWorkOrderPartIssue);

		public bool IsWorkOrderPartIssue

		{

			get { return GetProperty(IsWorkOrderPartIssueProperty); }

			set { SetProperty(IsWorkOrderPartIssueProperty, value); }

		}



		private static readonly PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<System.DateTime>(c => c.CreatedDate);

		public System.DateTime CreatedDate

		{

			get { return GetProperty(CreatedDateProperty); }

			set { SetProperty(CreatedDateProperty, value); }

		}



		private static readonly PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<System.DateTime>(c => c.ModifiedDate);

		public System.DateTime ModifiedDate

		{

			get { return GetProperty(ModifiedDateProperty); }

			set { SetProperty(ModifiedDateProperty, value); }

		}



		#endregion



		#region Initialize

		/// <summary>
		/// Sets the fixed flags that TransactionDateForWorkOrderRule reads. A maintainer who
		/// changes them changes how the transaction date is validated.
		/// </summary>
		public WorkOrderOtherCost()

		{

			this.IsWorkOrderOtherCost = true;

			this.IsWorkOrderPartIssue = false;

		}



		#endregion





		#region Validation



		#region Business Rules

		/// <summary>
		/// The rule set is named before the rules are added, so the rules below belong to
		/// "WorkOrderOtherCostImportRuleSet" rather than the default set. Checking any other rule
		/// set will not run them.
		/// </summary>
		protected override void AddBusinessRules()

		{

			base.AddBusinessRules();

			base.BusinessRules.RuleSet = "WorkOrderOtherCostImportRuleSet";

			WorkOrderOtherCostImportRuleSet();

		}



		private void WorkOrderOtherCostImportRuleSet()

		{

			#region WorkOrder


			BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(WorkOrderProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.WorkOrderColumnName)));

			// Work order numbers below 1 are rejected, so the default of 0 fails.
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<Int32>(WorkOrderProperty, 1, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.WorkOrderColumnName, Convert.ToString(1))));
			// Checks the work order together with the asset and the in- and out-dates.
			BusinessRules.AddRule(new WorkOrderValidRule(WorkOrderProperty, AssetIDProperty, WorkOrderInDateProperty, WorkOrderOutDateProperty, false));
			#endregion



			#region OtherCost



			BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(OtherCostTypeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.OtherCostColumnName)));

			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(OtherCostTypeProperty, 60, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.OtherCostColumnName)));



			// Gets both the type name and its ID property, which the insert relies on.
			BusinessRules.AddRule(new OtherCostValidRule(OtherCostTypeProperty, OtherCostTypeIDProperty));



			#endregion



			#region CostDescription

			BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(CostDescriptionProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.CostDescriptionColumnName)));

			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(CostDescriptionProperty, 60, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.CostDescriptionColumnName)));

			#endregion



			#region CostCategory



			BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(CostCategoryProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.CostCategoryColumnName)));

			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(CostCategoryProperty, 60, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.CostCategoryColumnName)));

			// Pairs the category name with OtherCostCategoryIDProperty, which the insert relies
			// on.
			BusinessRules.AddRule(new OtherCostCategoryValidRule(CostCategoryProperty, OtherCostCategoryIDProperty));



			#endregion



			#region CostAmount



			BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(CostAmountProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.CostAmountColumnName)));

			BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(CostAmountProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.CostAmountColumnName, Convert.ToString(0))));

			// Costs from 0 to 999999999.999 pass. Three decimal places match the rounding done on
			// insert.
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(CostAmountProperty, 999999999.999m, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.CostAmountColumnName, Convert.ToString(999999999.999))));

			#endregion



			#region CostMarkup



			BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(CostMarkupProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.CostMarkupColumnName)));

			BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(CostMarkupProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.CostMarkupColumnName, Convert.ToString(0))));

			// Markup may run from 0 to 999.999 percent. After the division by 100 on insert, the
			// top of that range is stored as 9.99999.
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(CostMarkupProperty, 999.999m, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.CostMarkupColumnName, Convert.ToString(999.999))));

			#endregion



			#region TransactionDate



			BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(TransactionDateProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.TransactionDateColumnName)));

			// Gets both flags so the date check can depend on the kind of cost.
			BusinessRules.AddRule(new TransactionDateForWorkOrderRule(WorkOrderProperty, TransactionDateProperty, IsWorkOrderOtherCostProperty, IsWorkOrderPartIssueProperty));



			#endregion

		}
		#endregion



		#endregion



		#region Factory Methods

		/// <summary>
		/// Creates a new row through the data portal.
		/// </summary>
		public static WorkOrderOtherCost NewWorkOrderOtherCost()

		{

			return DataPortal.Create<WorkOrderOtherCost>();

		}

		#endregion



		#region " Data Access "



		#region " Insert "

		/// <summary>
		/// The nested OtherCost save and the authorship update both run while this transaction
		/// scope is active.
		/// </summary>
		[Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]

		protected override void DataPortal_Insert()

		{

			try

			{

				Maintenance.OtherCost objOtherCost = Maintenance.OtherCost.NewOtherCost();

				objOtherCost.OtherCostTypeID = this.OtherCostTypeID;

				objOtherCost.OtherCostCategoryID = this.OtherCostCategoryID;

				objOtherCost.Desc = this.CostDescription;

				// Rounds to three decimals, e.g. 12.34567 becomes 12.346.
				objOtherCost.Cost = Math.Round(this.CostAmount, 3);

				// Rounds first, then turns the percentage into a fraction: 12.3456 becomes 12.346,
				// then 0.12346.
				objOtherCost.Markup = Math.Round(this.CostMarkup, 3) / 100;

				objOtherCost.TransactionDate = this.TransactionDate;

				objOtherCost.DocumentID = this.WorkOrder;

				objOtherCost.AssetID = this.AssetID;

				// Save returns the saved instance, so the result is assigned back to read its new
				// OtherCostID.
				objOtherCost = objOtherCost.Save();

				     

                // Runs only after the cost is saved, because it needs the OtherCostID that save
                // assigns.
                Helper.BusinessHelper.UpdateAuthorship("WorkOrderOtherCost", objOtherCost.OtherCostID, CreatedDate, ModifiedDate);

                 

			}

			catch (Exception ex)

			{

				// A ValidationException from the inner save is rethrown without logging, so the
				// row's insert fails rather than returning normally; every other exception is
				// logged and rethrown.
				if (!(ex is Csla.Rules.ValidationException))

				{

					Application.Common.Logger.Error(ex);

					throw;

				}

				throw;

			}

		}

		#endregion " Insert "





		/// <summary>
		/// Sets the rule set, rechecks it, then saves. Rules from the chosen set decide whether
		/// base.Save proceeds.
		/// </summary>
		public WorkOrderOtherCost Save(string ruleSet)

		{

			this.BusinessRules.RuleSet = ruleSet;

			this.BusinessRules.CheckRules();

			return base.Save();

		}

		#endregion



	}



}
