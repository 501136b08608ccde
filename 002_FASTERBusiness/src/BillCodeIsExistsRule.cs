/*
 * Validates the bill code and its description on an AssetBill against the bill code lookup table,
 * completing one from the other. Execute reports a single failed length check before trying the
 * lookups, so a length error can stand beside a successful lookup. The target is held in an
 * instance field, and Execute runs under a per-instance lock so the helpers read the same target
 * Execute assigned.
 */
using Csla.Rules;
using FASTER.Business.Asset;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.WebApi.Models.Common;
using System;

namespace FASTER.Business
{
    [Serializable]
    public class BillCodeIsExistsRule : BusinessRule
    {
        #region Business Rule Properties 

        /// <summary>
        /// Limits for Function.CheckLength and the messages: 4 for the bill code, 60 for its
        /// description.
        /// </summary>
        private const int _codeMaxLength = 4;
        private const int _descriptionMaxLength = 60;

        #endregion

        #region Constructors

        public BillCodeIsExistsRule(Csla.Core.IPropertyInfo billCodeProperty, int priority) : base(billCodeProperty)
        {
            InputProperties = new System.Collections.Generic.List<Csla.Core.IPropertyInfo> { billCodeProperty };
            Priority = priority;
            RuleUri.AddQueryParameter("DisplayMessage", ExceptionResources.TLBillCodeInfoGet);
        }

        #endregion

        #region Business Rule

        protected override void Execute(IRuleContext context)
        {
            // The lock keeps a concurrent Execute on the same rule instance from replacing
            // _assetBill between its assignment and the helpers' reads.
            lock (_executeLock)
            {
            _assetBill = context.Target as AssetBill;

            bool? IsCodeValid = null;
            bool? IsDescValid = null;
            bool isCodeExceedsMaxLength = Function.CheckLength(_assetBill.BillCode, _codeMaxLength);
            bool isDescExceedsMaxLength = Function.CheckLength(_assetBill.BillCodeDesc, _descriptionMaxLength);

            if (!string.IsNullOrWhiteSpace(_assetBill.BillCode) || !string.IsNullOrWhiteSpace(_assetBill.BillCodeDesc))
            {
                // Both values failed the length check, so both are reported and the lookups are
                // skipped.
                if (!isCodeExceedsMaxLength && !isDescExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "BillCode", _codeMaxLength));
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "BillCodeDesc", _descriptionMaxLength));
                    return;
                }

                else if (!isCodeExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "BillCode", _codeMaxLength));
                }
                else if (!isDescExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "BillCodeDesc", _descriptionMaxLength));
                }

                // Lookups still run after a single length error. Example: a code failing the
                // length check with a known description adds the code length error. The
                // description lookup then writes BillCode from the table and returns, leaving that
                // error in the results.
                if (!string.IsNullOrWhiteSpace(_assetBill.BillCode) & isCodeExceedsMaxLength)
                {
                    IsCodeValid = ValidateBillCodeCode(context);
                    if ((bool)IsCodeValid) { return; }
                }
                if (!string.IsNullOrWhiteSpace(_assetBill.BillCodeDesc) & isDescExceedsMaxLength)
                {
                    IsDescValid = ValidateBillCodeDesc();
                    if ((bool)IsDescValid) { return; }
                }
                // The lookup error needs both length checks to have passed and at least one lookup
                // to have failed.
                if (isCodeExceedsMaxLength && isDescExceedsMaxLength && (IsCodeValid == false || IsDescValid == false))
                {
                    context.AddErrorResult(ExceptionResources.TLBillCodeInfoGet);
                }
            }
            }
        }

        /// <summary>
        /// Any exception means false. An obsolete code adds its error and still returns true.
        /// </summary>
        private bool ValidateBillCodeCode(IRuleContext context)
        {
            try
            {
                TLBillCodeInfo billcode = TLBillCodeInfo.GetInfo(_assetBill.BillCode);
                _assetBill.BillCodeDesc = billcode.BillCodeDesc;
                if (billcode.IsObsolete)
                {
                    context.AddErrorResult(FASTER.WebApi.Models.Common.StringResource.BillCodeObsolete);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the code found for the description onto the target; false on any exception.
        /// </summary>
        private bool ValidateBillCodeDesc()
        {
            try
            {
                TLBillCodeInfo billcode = TLBillCodeInfo.GetInfoByDesc(_assetBill.BillCodeDesc, false);
                _assetBill.BillCode = billcode.BillCode;
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Business Rule Properties 

        /// <summary>
        /// Set at the start of each Execute and read by both helpers.
        /// </summary>
        private AssetBill _assetBill;
        private readonly object _executeLock = new object();

        #endregion
    }

}
