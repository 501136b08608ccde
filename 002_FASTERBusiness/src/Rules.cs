/*
 * Validates imported maintenance values as CSLA business rules. Most rules take a text code or
 * name from an import column, look it up in a table-lookup source, reject it when missing or
 * obsolete, and on success write the matching numeric ID into a second property through
 * AddOutValue. Other rules check values against each other: sublet markup against the shop
 * default, meter readings against the asset meter's digit count and life expectancy, and out or
 * promised dates against the in date. Each rule reads values only through
 * context.InputPropertyValues, so its constructor must list every needed property in
 * InputProperties, in the order Execute indexes them. Exceptions are caught inside Execute and
 * become an error on the rule's first input, and most rules also log them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Csla;
using Csla.Core;
using Csla.Rules;

using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Application.TableLookup;
using FASTER.Business.Maintenance;
using FASTER.BusinessInfo.Vendor;

namespace FASTER.Business
{
	#region Maintenance :: WMIS-Functions-Agent

	/// <summary>
	/// Resolves a technician's text to a TechnicianID, trying the employee number before the full
	/// name.
	/// </summary>
	public class TechnicianValidRule : BusinessRule
	{
		/// <summary>
		/// When true, an unmatched technician is an error in every import mode. When false, only
		/// ImportMode.Add reports it, and other modes leave the ID untouched.
		/// </summary>
		public Boolean ValidateTechnicianNotFound { get; set; }

		public TechnicianValidRule(IPropertyInfo technicianProperty, IPropertyInfo employeeNumberProperty, IPropertyInfo technicianIDProperty, IPropertyInfo importBehaviourProperty, bool validateTechnicianNotFound) : base(technicianProperty)
		{
			this.ValidateTechnicianNotFound = validateTechnicianNotFound;
			// Order matters: Execute reads index 0 as the technician name, 1 as the employee
			// number and 2 as the import mode.
			InputProperties = new List<IPropertyInfo> { technicianProperty, employeeNumberProperty, importBehaviourProperty };
			// AffectedProperties already holds the primary property from the base constructor, so
			// the ID property lands at index 1, which Execute writes through
			// AffectedProperties[1].
			AffectedProperties.Add(technicianIDProperty);
		}

		protected override void Execute(IRuleContext context)
		{
			try
			{
				var technician = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);
				var employeeNumber = Convert.ToString(context.InputPropertyValues[this.InputProperties[1]]);
				var importBehaviour = (ImportMode)context.InputPropertyValues[this.InputProperties[2]];

				// A row with neither value skips the lookup, so it produces no error and no ID.
				if (!string.IsNullOrEmpty(employeeNumber) || !string.IsNullOrEmpty(technician))
				{
					TLTechnicianInfoList technicianinfolist = TLTechnicianInfoList.GetInfoList();
					TLTechnicianInfo techinfo = null;

					// Employee number wins: given "e100" and a technician whose employee number is
					// "E100", the case-insensitive match succeeds even if the name column differs.
					if (!string.IsNullOrEmpty(employeeNumber))
					{
						techinfo = technicianinfolist
							.FirstOrDefault(x => string.Equals(x.EmployeeNumber, employeeNumber, StringComparison.OrdinalIgnoreCase));
					}

					// Falls back to the full name when no employee number was given or it matched
					// nothing.
					if (techinfo == null)
					{
						techinfo = technicianinfolist
							.FirstOrDefault(x => x.PersonFullName.Equals(technician, StringComparison.OrdinalIgnoreCase));
					}

					// A match with TechnicianID 0 or less is treated the same as no match.
					if (techinfo != null && techinfo.TechnicianID > 0)
					{
						// An obsolete technician is flagged on the name column, and the ID is not
						// written.
						if (techinfo.IsObsolete)
						{
							context.AddErrorResult(this.InputProperties[0],
							string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.TechnicianColumnName));

						}
						else
						{
							context.AddOutValue(AffectedProperties[1], techinfo.TechnicianID);
						}
					}
					else
					{
						// For example, with ValidateTechnicianNotFound false and a mode other than
						// Add, an unknown name passes silently and the ID keeps its prior value.
						if (this.ValidateTechnicianNotFound || importBehaviour == ImportMode.Add)
						{
							context.AddErrorResult(this.InputProperties[0],
							string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.TechnicianColumnName));
						}
					}

				}
			}
			catch (Exception ex)
			{
				// Any failure during the lookup or the casts above is reported as not found rather
				// than with the exception text; the exception itself goes to the log.
				context.AddErrorResult(this.InputProperties[0],
					string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.TechnicianColumnName));
				Logger.Error(ex);
			}
		}
	}

	/// <summary>
	/// Resolves a storeroom code through TLStoreroom.Get to a StoreroomID. Empty input is skipped,
	/// a missing record or an ID of 0 or less is not found, and an obsolete record is an error.
	/// </summary>
	public class StoreroomValidRule : BusinessRule
	{
		public StoreroomValidRule(IPropertyInfo storeroomProperty, IPropertyInfo storeroomIDProperty) : base(storeroomProperty)
		{
			InputProperties = new List<IPropertyInfo> { storeroomProperty };
			AffectedProperties.Add(storeroomIDProperty);
		}

		protected override void Execute(IRuleContext context)
		{
			try
			{
				var storeRoom = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);

				if (!string.IsNullOrEmpty(storeRoom))
				{
					var info = TLStoreroom.Get(storeRoom);

					if (info != null && info.StoreroomID > 0)
					{
						if (info.IsObsolete)
						{
							context.AddErrorResult(this.InputProperties[0],
							string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.StoreroomColumnName));
						}
						else
						{
							context.AddOutValue(AffectedProperties[1], info.StoreroomID);
						}
					}
					else
					{
						context.AddErrorResult(this.InputProperties[0],
							string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.StoreroomColumnName));
					}
				}
			}
			catch (Exception ex)
			{
				context.AddErrorResult(this.InputProperties[0],
					string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.StoreroomColumnName));
				Logger.Error(ex);
			}
		}
	}

	/// <summary>
	/// Follows the storeroom rule's pattern for maintenance shops, looked up through
	/// TLMaintShop.Get.
	/// </summary>
	public class MaintShopValidRule : BusinessRule
	{
		public MaintShopValidRule(IPropertyInfo maintShopProperty, IPropertyInfo maintShopIDProperty) : base(maintShopProperty)
		{
			InputProperties = new List<IPropertyInfo> { maintShopProperty };
			AffectedProperties.Add(maintShopIDProperty);
		}

		protected override void Execute(IRuleContext context)
		{
			try
			{
				var maintShop = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);

				if (!string.IsNullOrEmpty(maintShop))
				{
					TLMaintShop info = TLMaintShop.Get(maintShop);

					if (info != null && info.MaintShopID > 0)
					{
						if (info.IsObsolete)
						{
							context.AddErrorResult(this.InputProperties[0],
							string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.MaintenanceShopColumnName));
						}
						else
						{
							context.AddOutValue(AffectedProperties[1], info.MaintShopID);
						}
					}
					else
					{
						context.AddErrorResult(this.InputProperties[0],
							string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.MaintenanceShopColumnName));
					}
				}
			}
			catch (Exception ex)
			{
				context.AddErrorResult(this.InputProperties[0],
					string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.MaintenanceShopColumnName));
				Logger.Error(ex);
			}
		}
	}

	/// <summary>
	/// Checks that the sublet markup equals the default markup of the work order's maintenance
	/// shop; it writes no output.
	/// </summary>
	public class MarkupValidRule : BusinessRule
	{
		public MarkupValidRule(IPropertyInfo workOrderProperty, IPropertyInfo markupProperty) : base(workOrderProperty)
		{
			InputProperties = new List<IPropertyInfo> { workOrderProperty, markupProperty };
		}

		protected override void Execute(IRuleContext context)
		{
			try
			{
				// Direct casts: a null or non-int value throws, and the catch below turns the
				// exception's base message into the error.
				var workOrderID = (int)context.InputPropertyValues[this.InputProperties[0]];
				var markup = (decimal)context.InputPropertyValues[this.InputProperties[1]];

				// A work order ID of 0 or less skips the check.
				if (workOrderID > 0)
				{
					var workOrder = WorkOrder.GetWorkOrder(workOrderID, false);

					if (workOrder != null && workOrder.MaintShopID > 0)
					{
						var maintInfo = TLMaintShopInfo.GetInfo(workOrder.MaintShopID);

						// A shop default of 0 or less disables the check. For example, with a
						// default of 15, a markup of 10 gives an error and a markup of 15 gives
						// none.
						if (maintInfo != null && maintInfo.ShopDefaultSubletMarkup > 0 && markup != maintInfo.ShopDefaultSubletMarkup)
						{
							// The error is attached to the work order property, the rule's primary
							// property, not to the markup.
							context.AddErrorResult(this.InputProperties[0],
							"...");
						}
					}
				}


			}
			catch (Exception ex)
			{
				// Unlike most rules here, this one does not log the exception.
				context.AddErrorResult(this.InputProperties[0], ex.GetBaseException().Message);
			}
		}
	}

	/// <summary>
	/// Validates old and new meter readings for a repair that is a replacement while the meter
	/// itself is not replaced.
	/// </summary>
	public class MeterValidRule : BusinessRule
	{
		public MeterValidRule(IPropertyInfo isRepairIsReplacementProperty, IPropertyInfo isMeterIsReplacedProperty,
			IPropertyInfo defaultOldReadingProperty, IPropertyInfo oldReadingProperty, IPropertyInfo newReadingProperty, IPropertyInfo repairIDProperty) : base(isRepairIsReplacementProperty)
		{
			// Execute reads the six values by position, so this order must match its indexes 0 to
			// 5.
			InputProperties = new List<IPropertyInfo> { isRepairIsReplacementProperty, isMeterIsReplacedProperty, defaultOldReadingProperty,
				oldReadingProperty, newReadingProperty, repairIDProperty };
		}

		protected override void Execute(IRuleContext context)
		{
			try
			{
				var isRepairIsReplacement = (bool)context.InputPropertyValues[this.InputProperties[0]];
				var isMeterIsReplaced = (bool)context.InputPropertyValues[this.InputProperties[1]];
				var defaultOldReading = (int?)context.InputPropertyValues[this.InputProperties[2]];
				var oldReading = (int?)context.InputPropertyValues[this.InputProperties[3]];
				var newReading = (int?)context.InputPropertyValues[this.InputProperties[4]];
				var repairID = (int)context.InputPropertyValues[this.InputProperties[5]];

				// Both readings are required in this case, and each missing one gets its own error
				// on its own property.
				if (isRepairIsReplacement && !isMeterIsReplaced)
				{
					if (!oldReading.HasValue)
					{
						context.AddErrorResult(this.InputProperties[3],
						string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.OldReadingColumnName));
					}

					if (!newReading.HasValue)
					{
						context.AddErrorResult(this.InputProperties[4],
						string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.NewReadingColumnName));
					}
				}


				//new RepairInfo BusinessRule for AssetMeterInfo validation on importing SMR OldReading and NewReading values

				if (isRepairIsReplacement && !isMeterIsReplaced && repairID > 0)
				{
					// Lifted comparisons on int? are false for null, so a missing reading skips
					// the range checks; only the required checks above report it.
					if (oldReading >= 0 && newReading >= 0)
					{
						// Walks from the repair to its work order to find the asset, then to the
						// meter configured for that asset and the repair's component action.
						// Without a meter record, no range check is made.
						var repairInfo = FASTER.BusinessInfo.Maintenance.RepairInfo.GetInfo(repairID);
						var repaiWoInfo = FASTER.BusinessInfo.Maintenance.WorkOrderInfo.GetInfo(repairInfo.DocumentID);
						var assetMeterInfo = FASTER.BusinessInfo.Asset.AssetMeterInfo.GetAssetMeterInfo(repaiWoInfo.AssetID, repairInfo.RepairGroupComponentActionID);

						if ((assetMeterInfo != null))
						{
							// The else-if chain reports at most one problem, in this order, so the
							// new-reading checks run only when the old reading passes. A null
							// defaultOldReading makes this comparison false.
							if (defaultOldReading > oldReading)
							{
								context.AddErrorResult(this.InputProperties[3],
								string.Format(ImportStringResources.InvalidOldReading));
							}
							else if (assetMeterInfo.Digit < oldReading.ToString().Length)
							{

								// Digit is compared with the decimal length of the reading. With
								// Digit 5, a reading of 123456 has 6 characters and is rejected;
								// readings here are non-negative, so no minus sign is counted.
								context.AddErrorResult(this.InputProperties[3],
										string.Format(ImportStringResources.MeterExceedsRangeByDigit, ImportStringResources.OldReadingColumnName));

							}
							else if (assetMeterInfo.Digit == oldReading.ToString().Length && assetMeterInfo.LifeExpectancy < oldReading)
							{
								// Only a reading that uses every digit is compared with
								// LifeExpectancy. With Digit 5 and LifeExpectancy 50000, 99999 is
								// rejected, while 9999 is not checked against the limit.
								context.AddErrorResult(this.InputProperties[3],
									   string.Format(ImportStringResources.MeterExceedsMaxLimit, ImportStringResources.OldReadingColumnName));
							}
							else if (assetMeterInfo.Digit < newReading.ToString().Length)
							{

								// The same two checks are applied to the new reading and reported
								// on the new reading property.
								context.AddErrorResult(this.InputProperties[4],
										string.Format(ImportStringResources.MeterExceedsRangeByDigit, ImportStringResources.NewReadingColumnName));

							}
							else if (assetMeterInfo.Digit == newReading.ToString().Length && assetMeterInfo.LifeExpectancy < newReading)
							{
								context.AddErrorResult(this.InputProperties[4],
									   string.Format(ImportStringResources.MeterExceedsMaxLimit, ImportStringResources.NewReadingColumnName));
							}
						}
					}
				}

			}
			catch (Exception ex)
			{
				// Any failure, such as a repair or work order lookup throwing, is reported with
				// its base message on the first input and logged.
				context.AddErrorResult(this.InputProperties[0],
					string.Format(ex.GetBaseException().Message));
				Logger.Error(ex);
			}
		}
	}

	/// <summary>
	/// Only checks that an organization code exists and is not obsolete; unlike the other lookup
	/// rules, it writes no ID.
	/// </summary>
	public class OrganizationValidRule : BusinessRule
	{
		public OrganizationValidRule(IPropertyInfo organizationProperty) : base(organizationProperty)
		{
			InputProperties = new List<IPropertyInfo> { organizationProperty };
		}

		protected override void Execute(IRuleContext context)
		{
			try
			{
				var organization = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);

				if (!string.IsNullOrEmpty(organization))
				{
					// Any non-null info counts as found here; there is no test that an ID is
					// greater than 0.
					var info = TLOrganization.Get(organization);

					if (info != null)
					{
						if (info.IsObsolete)
						{
							context.AddErrorResult(this.InputProperties[0],
							string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.OrganizationColumnName));
						}
					}
					else
					{
						context.AddErrorResult(this.InputProperties[0],
							string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.OrganizationColumnName));
					}
				}
			}
			catch (Exception ex)
			{
				context.AddErrorResult(this.InputProperties[0],
					string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.OrganizationColumnName));
				Logger.Error(ex);
			}
		}
	}

	/// <summary>
	/// Maps a cost category description to an OtherCostCategoryID by scanning the info list
	/// case-insensitively. The first match wins, and there is no obsolete check.
	/// </summary>
	public class OtherCostCategoryValidRule : BusinessRule
	{
		public OtherCostCategoryValidRule(IPropertyInfo costCategoryProperty, IPropertyInfo otherCostCategoryIDProperty) : base(costCategoryProperty)
		{
			InputProperties = new List<IPropertyInfo> { costCategoryProperty };
			AffectedProperties.Add(otherCostCategoryIDProperty);
		}

		protected override void Execute(IRuleContext context)
		{
			try
			{
				var costCategory = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);

				if (!string.IsNullOrEmpty(costCategory))
				{
					// The full list is fetched on every execution of the rule.
					var info = IXLATOOtherCostCategoryInfoList.GetInfoList()
						.FirstOrDefault(x => x.OtherCostCategoryDesc.Equals(costCategory, StringComparison.OrdinalIgnoreCase));

					if (info != null && info.OtherCostCategoryID > 0)
					{
						context.AddOutValue(AffectedProperties[1], info.OtherCostCategoryID);
					}
					else
					{
						context.AddErrorResult(this.InputProperties[0],
						string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.CostCategoryColumnName));
					}
				}
			}
			catch (Exception ex)
			{
				context.AddErrorResult(this.InputProperties[0],
					string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.CostCategoryColumnName));
				Logger.Error(ex);
			}
		}
	}

	/// <summary>
	/// Maps an other-cost type name to its ID through TLOtherCostTypeInfo.GetInfo, with the same
	/// handling of empty, not-found and obsolete values as the storeroom rule.
	/// </summary>
	public class OtherCostValidRule : BusinessRule
	{
		public OtherCostValidRule(IPropertyInfo otherCostTypeProperty, IPropertyInfo otherCostTypeIDProperty) : base(otherCostTypeProperty)
		{
			InputProperties = new List<IPropertyInfo> { otherCostTypeProperty };
			AffectedProperties.Add(otherCostTypeIDProperty);
		}

		protected override void Execute(IRuleContext context)
		{
			try
			{
				var otherCost = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);

				if (!string.IsNullOrEmpty(otherCost))
				{
					var info = TLOtherCostTypeInfo.GetInfo(otherCost);

					if (info != null && info.OtherCostTypeID > 0)
					{
						if (info.IsObsolete)
						{
							context.AddErrorResult(this.InputProperties[0],
							string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.OtherCostColumnName));
						}
						else
						{
							context.AddOutValue(AffectedProperties[1], info.OtherCostTypeID);
						}
					}
					else
					{
						context.AddErrorResult(this.InputProperties[0],
							string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.OtherCostColumnName));
					}
				}
			}
			catch (Exception ex)
			{
				context.AddErrorResult(this.InputProperties[0],
					string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.OtherCostColumnName));
				Logger.Error(ex);
			}
		}
	}

	/// <summary>
	/// Uses the same lookup pattern for priority codes through TLPriority.Get and writes the
	/// PriorityID.
	/// </summary>
	public class PriorityValidRule : BusinessRule
	{
		public PriorityValidRule(IPropertyInfo priorityProperty, IPropertyInfo priorityIDProperty) : base(priorityProperty)
		{
			InputProperties = new List<IPropertyInfo> { priorityProperty };
			AffectedProperties.Add(priorityIDProperty);
		}

		protected override void Execute(IRuleContext context)
		{
			try
			{
				var priority = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);

				if (!string.IsNullOrEmpty(priority))
				{
					var info = TLPriority.Get(priority);

					if (info != null && info.PriorityID > 0)
					{
						if (info.IsObsolete)
						{
							context.AddErrorResult(this.InputProperties[0],
							string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.PriorityCodeColumnName));
						}
						else
						{
							context.AddOutValue(AffectedProperties[1], info.PriorityID);
						}
					}
					else
					{
						context.AddErrorResult(this.InputProperties[0],
							string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.PriorityCodeColumnName));
					}
				}
			}
			catch (Exception ex)
			{
				context.AddErrorResult(this.InputProperties[0],
					string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.PriorityCodeColumnName));
				Logger.Error(ex);
			}
		}
	}

	/// <summary>
	/// Rejects an out date earlier than the in date.
	/// </summary>
	public class OutDateValidRule : BusinessRule
	{
		public OutDateValidRule(IPropertyInfo dateTimeOutProperty, IPropertyInfo dateTimeInProperty) : base(dateTimeOutProperty)
		{
			InputProperties = new List<IPropertyInfo> { dateTimeOutProperty, dateTimeInProperty };
		}

		protected override void Execute(IRuleContext context)
		{
			try
			{

				// Convert.ToDateTime turns a null value into DateTime.MinValue, which the check
				// below treats as no out date.
				var dateTimeOut = Convert.ToDateTime(context.InputPropertyValues[this.InputProperties[0]]);
				var dateTimeIn = Convert.ToDateTime(context.InputPropertyValues[this.InputProperties[1]]);

				if (dateTimeOut != DateTime.MinValue)
				{
					// A null in date becomes MinValue, so any out date passes. Equal dates also
					// pass, because only a strictly earlier out date is rejected.
					if (dateTimeOut < dateTimeIn)
					{
						context.AddErrorResult(this.InputProperties[0], ImportStringResources.DatetimeOutRule1Message);
					}
				}
			}
			catch (Exception ex)
			{
				context.AddErrorResult(this.InputProperties[0], ex.GetBaseException().Message);
			}
		}
	}

	/// <summary>
	/// Applies the out-date rule's check to the promised date against the in date.
	/// </summary>
	public class PromisedDateValidRule : BusinessRule
	{
		public PromisedDateValidRule(IPropertyInfo dateTimePromisedProperty, IPropertyInfo dateTimeInProperty) : base(dateTimePromisedProperty)
		{
			InputProperties = new List<IPropertyInfo> { dateTimePromisedProperty, dateTimeInProperty };
		}

		protected override void Execute(IRuleContext context)
		{
			try
			{

				var dateTimePromised = Convert.ToDateTime(context.InputPropertyValues[this.InputProperties[0]]);
				var dateTimeIn = Convert.ToDateTime(context.InputPropertyValues[this.InputProperties[1]]);

				if (dateTimePromised != DateTime.MinValue)
				{
					if (dateTimePromised < dateTimeIn)
					{
						context.AddErrorResult(this.InputProperties[0], ImportStringResources.DatetimePromisedRule1Message);
					}
				}
			}
			catch (Exception ex)
			{
				context.AddErrorResult(this.InputProperties[0], ex.GetBaseException().Message);
			}
		}
	}

	/// <summary>
	/// Resolves a purchase order account to its PurchaseOrderAccountID from the PO ID, account
	/// number and budget year.
	/// </summary>
	public class PurchaseOrderAccountValidRule : BusinessRule
	{
		public PurchaseOrderAccountValidRule(IPropertyInfo purchaseOrderIDProperty, IPropertyInfo accountNumberProperty, IPropertyInfo budgetYearProperty, IPropertyInfo purchaseOrderAccountIDProperty) : base(purchaseOrderIDProperty)
		{
			InputProperties = new List<IPropertyInfo> { purchaseOrderIDProperty, accountNumberProperty, budgetYearProperty };
			AffectedProperties.Add(purchaseOrderAccountIDProperty);
		}

		protected override void Execute(IRuleContext context)
		{
			try
			{
				var purchaseOrderID = (int)context.InputPropertyValues[this.InputProperties[0]];
				var accountNumber = Convert.ToString(context.InputPropertyValues[this.InputProperties[1]]);
				var budgetYear = (int)context.InputPropertyValues[this.InputProperties[2]];

				bool found = false;

				// All three inputs must be set; otherwise nothing is checked and no error is
				// raised.
				if (purchaseOrderID > 0 && !string.IsNullOrEmpty(accountNumber) && budgetYear > 0)
				{
					// The list is filtered only by PO ID, and the account and year are matched in
					// memory below. A null or empty list raises no not-found error.
					var purchaseOrderAccountList = PurchaseOrderAccountInfoList.GetInfoList(purchaseOrderID, null, null, string.Empty);

					if (purchaseOrderAccountList != null && purchaseOrderAccountList.Count() > 0)
					{
						foreach (var purchaseOrderAccountInfo in purchaseOrderAccountList)
						{
							// Account numbers compare case-sensitively here, unlike the migration
							// check below. The first match is used and the loop stops.
							if (purchaseOrderAccountInfo.AccountNumber == accountNumber && purchaseOrderAccountInfo.BudgetYear == budgetYear)
							{
								// The migration account skips the status and obsolete checks, and
								// its ID is written directly.
								if (!purchaseOrderAccountInfo.AccountNumber.Equals(ImportStringResources.MigrationAccountNumber, StringComparison.OrdinalIgnoreCase))
								{
									// The account status is compared with the name of
									// AccountStatus.Active. If either status is not active, the
									// match still counts as found, so neither an ID nor an error
									// results.
									if (purchaseOrderAccountInfo.AccountStatus.Equals(AccountStatus.Active.ToString(), StringComparison.OrdinalIgnoreCase)
										&& purchaseOrderAccountInfo.BudgetStatus.Equals(StringResources.Active, StringComparison.OrdinalIgnoreCase))
									{
										if (!purchaseOrderAccountInfo.IsObsolete)
										{
											context.AddOutValue(AffectedProperties[1], purchaseOrderAccountInfo.PurchaseOrderAccountID);
										}
										else
										{
											context.AddErrorResult(this.InputProperties[0],
											string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.PurchaseOrderAccountColumnName));
										}
									}
								}
								else
								{
									context.AddOutValue(AffectedProperties[1], purchaseOrderAccountInfo.PurchaseOrderAccountID);
								}

								found = true;
								break;
							}
						}

						if (!found)
						{
							context.AddErrorResult(this.InputProperties[0],
						   string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.PurchaseOrderAccountColumnName));
						}

					}
				}


			}
			catch (Exception ex)
			{
				// Failures are reported as not found and logged.
				context.AddErrorResult(this.InputProperties[0],
				string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.PurchaseOrderAccountColumnName));
				Logger.Error(ex);
			}
		}
	}

	#endregion Maintenance :: WMIS-Functions-Agent
}
