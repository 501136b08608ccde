/*
 * Validates the availability code and description of an AssetIdentification against the
 * availability lookup table, completing one from the other when it resolves. Execute reads a false
 * Function.CheckLength result as a length failure. It then tries the code lookup before the
 * description lookup and returns on the first hit. Execute stores the target in a thread-static
 * field, which the two helpers then read and write.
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
    public class AvailabilityIsExistsRule : BusinessRule
    {
        #region Business Rule Properties 

        /// <summary>
        /// Limits for Function.CheckLength and the length messages: 4 for the availability code, 60
        /// for its description.
        /// </summary>
        private const int _codeMaxLength = 4;
        private const int _descriptionMaxLength = 60;

        #endregion

        #region Constructors

        public AvailabilityIsExistsRule(Csla.Core.IPropertyInfo availabilityProperty, int priority) : base(availabilityProperty)
        {
            InputProperties = new System.Collections.Generic.List<Csla.Core.IPropertyInfo> { availabilityProperty };
            Priority = priority;
            // The failure message joins the rule URI as a query parameter, so it shows in the CSLA
            // rule name.
            RuleUri.AddQueryParameter("DisplayMessage", ExceptionResources.TLAvailabilityInfoGet);
        }

        #endregion

        #region Business Rule

        protected override void Execute(IRuleContext context)
        {
            _assetIdentification = context.Target as AssetIdentification;

            bool? IsCodeValid = null;
            bool? IsDescValid = null;
            bool isCodeExceedsMaxLength = Function.CheckLength(_assetIdentification.Availability, _codeMaxLength);
            bool isDescExceedsMaxLength = Function.CheckLength(_assetIdentification.AvailabilityDesc, _descriptionMaxLength);

            // A pair that is entirely blank is accepted with no result.
            if (!string.IsNullOrWhiteSpace(_assetIdentification.Availability) || !string.IsNullOrWhiteSpace(_assetIdentification.AvailabilityDesc))
            {
                // Both values failed the length check, so the two limits are reported and the
                // lookups are skipped.
                if (!isCodeExceedsMaxLength && !isDescExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "AvailabilityCode", _codeMaxLength));
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "AvailabilityDesc", _descriptionMaxLength));
                    return;
                }
                // Only a non-blank code that passed the length check is looked up. A hit copies
                // its description onto the target and returns.
                if (!string.IsNullOrWhiteSpace(_assetIdentification.Availability) & isCodeExceedsMaxLength)
                {
                    IsCodeValid = ValidateAvailabilityCode(context);
                    if ((bool)IsCodeValid) { return; }
                }
                if (!string.IsNullOrWhiteSpace(_assetIdentification.AvailabilityDesc) & isDescExceedsMaxLength)
                {
                    IsDescValid = ValidateAvailabilityDesc();
                    if ((bool)IsDescValid) { return; }
                }
                // Here no lookup succeeded. Example: a code that fails the length check, plus an
                // unknown description, reports only the code length error and not the lookup
                // error.
                if (!isCodeExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "AvailabilityCode", _codeMaxLength));
                }
                else if (!isDescExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "AvailabilityDesc", _descriptionMaxLength));
                }
                else if (IsCodeValid != false && IsDescValid != false) { }
                else { context.AddErrorResult(ExceptionResources.TLAvailabilityInfoGet); }

            }
        }

        /// <summary>
        /// False on any exception from GetInfo. True for a found code even when it is obsolete, in
        /// which case the obsolete error is added first.
        /// </summary>
        private bool ValidateAvailabilityCode(IRuleContext context)
        {
            try
            {
                TLAvailabilityInfo availability = TLAvailabilityInfo.GetInfo(_assetIdentification.Availability);
                _assetIdentification.AvailabilityDesc = availability.AvailabilityDesc;
                if (availability.IsObsolete)
                {
                    context.AddErrorResult(FASTER.WebApi.Models.Common.StringResource.AvailabilityObsolete);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the code matched by description onto the target; false on any exception.
        /// </summary>
        private bool ValidateAvailabilityDesc()
        {
            try
            {
                TLAvailabilityInfo availability = TLAvailabilityInfo.GetInfoByDesc(_assetIdentification.AvailabilityDesc, false);
                _assetIdentification.Availability = availability.Availability;
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Business Rule Properties 

        [ThreadStatic]
        private static AssetIdentification _assetIdentification;

        #endregion
    }
}
