/*
 * Checks a part-issue transaction date against the document it is charged to. A constructor flag
 * fixes whether that document is a work order or a direct charge. Execute converts the entered
 * date to local time, loads the document by its ID, and rejects a date before the document's in
 * date, after a work order's out date when one is set, or later than the current local time.
 * Lookup exceptions become error results with any " [{0}]" placeholder text removed.
 */
using System;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Maintenance;

namespace FASTER.Business
{
    /// <summary>
    /// Issue transaction date is valid rule
    /// </summary>
    [Serializable]
    public class IssueTransactionDateIsValid : BusinessRule
    {
        #region Attribute

        /// <summary>
        /// Set once in the constructor. It decides which document type the ID input refers to and
        /// whether an upper date bound applies.
        /// </summary>
        private bool _isWorkOrder;

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="IssueTransactionDateIsValid"/> class.
        /// </summary>
        /// <param name="transactionDateProperty">The transaction date property.</param>
        /// <param name="documentIDProperty">The document ID property.</param>
        /// <param name="isWorkOrder">The is work order property.</param>
        /// <param name="priority"></param>
        public IssueTransactionDateIsValid(IPropertyInfo transactionDateProperty, IPropertyInfo documentIDProperty, bool isWorkOrder, int priority)
            : base(transactionDateProperty)
        {
            // No affected properties are added, so this rule only reports errors and never writes
            // values.
            this.InputProperties = new System.Collections.Generic.List<IPropertyInfo>() { transactionDateProperty, documentIDProperty };
            this._isWorkOrder = isWorkOrder;
            this.Priority = priority;
        }

        #endregion

        #region Override Methodss

        /// <summary>
        /// Ensure the rule method has correct signature.
        /// </summary>
        /// <param name="context">Rule context parameter.</param>
        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 1)
            {
                // Convert.ToDateTime turns a null input into DateTime.MinValue before the
                // local-time conversion.
                DateTime prop1ValueDateTime = Function.ToLocalTime(Convert.ToDateTime(context.InputPropertyValues[this.InputProperties[0]]));
                // A null document ID becomes 0 and is still passed to the lookup. Any resulting
                // exception is caught below.
                int prop2ValueInt = Convert.ToInt32(context.InputPropertyValues[this.InputProperties[1]]);
                DateTime documentDate;
                DateTime? documentEndDate = null;
                try
                {
                    if (!_isWorkOrder)
                    {
                        documentDate = DirectChargeInfo.GetInfo(prop2ValueInt, false).InDate;
                    }
                    else
                    {
                        WorkOrderInfo workOrderInfo = WorkOrderInfo.GetInfo(prop2ValueInt);
                        documentDate = workOrderInfo.InDate;
                        documentEndDate = workOrderInfo.OutDate;
                    }

                    // A direct charge has only a lower bound. For example, a work order in on the
                    // 3rd and out on the 10th rejects the 12th, while a work order with no out
                    // date accepts any date from the 3rd on, subject to the future-date check.
                    if (prop1ValueDateTime < documentDate || (_isWorkOrder && documentEndDate.HasValue && prop1ValueDateTime > documentEndDate))
                    {
                        // The message placeholder is filled with the document type name, "Work
                        // Order" or "Direct Charge".
                        context.AddErrorResult(string.Format(StringResources.PartIssueInDateValidation, _isWorkOrder ? "Work Order" : "Direct Charge"));
                    }
                    else if (prop1ValueDateTime > Function.ToLocalTime(DateTime.UtcNow))
                    {
                        // This check is reached only when the date is inside the document's range,
                        // so a single date never gets both errors.
                        context.AddErrorResult(StringResources.PartIssueCurrentDateValidation);
                    }
                }
                catch (Exception ex)
                {
                    context.AddErrorResult(ex.GetBaseException().Message.Replace(" [{0}]", ""));
                }
            }
        }

        #endregion
    }
}
