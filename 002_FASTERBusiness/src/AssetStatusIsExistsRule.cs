/*
 * Validates the status code and status description of an AssetIdentification against the status
 * lookup table, copying the missing half from whichever value resolves. Execute counts a false
 * Function.CheckLength result as a length failure. It then looks up by code and, failing that, by
 * description, returning at the first hit. A thread-static field set at the top of Execute is how
 * the two helpers reach the target.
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
    public class AssetStatusIsExistsRule : BusinessRule
    {
        #region Business Rule Properties 

        /// <summary>
        /// Limits given to Function.CheckLength and printed in the length messages: 1 for the
        /// status code, 60 for its description.
        /// </summary>
        private const int _codeMaxLength = 1;
        private const int _descriptionMaxLength = 60;

        #endregion

        #region Constructors

        public AssetStatusIsExistsRule(Csla.Core.IPropertyInfo assetStatusProperty, int priority) : base(assetStatusProperty)
        {
            InputProperties = new System.Collections.Generic.List<Csla.Core.IPropertyInfo> { assetStatusProperty };
            Priority = priority;
            // Putting the failure message into the rule URI makes it part of the rule name CSLA
            // derives from that URI.
            RuleUri.AddQueryParameter("DisplayMessage", ExceptionResources.TLAssetStatusInfoGet);
        }

        #endregion

        #region Business Rule

        protected override void Execute(IRuleContext context)
        {
            _assetIdentification = context.Target as AssetIdentification;

            bool? IsCodeValid = null;
            bool? IsDescValid = null;
            bool isCodeExceedsMaxLength = Function.CheckLength(_assetIdentification.AssetStatus, _codeMaxLength);
            bool isDescExceedsMaxLength = Function.CheckLength(_assetIdentification.AssetStatusDesc, _descriptionMaxLength);

            // With both fields blank the rule leaves no result.
            if (!string.IsNullOrWhiteSpace(_assetIdentification.AssetStatus) || !string.IsNullOrWhiteSpace(_assetIdentification.AssetStatusDesc))
            {
                // Neither value passed the length check, so both limits are reported and no lookup
                // runs.
                if (!isCodeExceedsMaxLength && !isDescExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "Status", _codeMaxLength));
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "StatusDesc", _descriptionMaxLength));
                    return;
                }

                // A code found in the table overwrites AssetStatusDesc with the table's text and
                // ends the rule; the description branch below does not run then.
                if (!string.IsNullOrWhiteSpace(_assetIdentification.AssetStatus) & isCodeExceedsMaxLength)
                {
                    IsCodeValid = ValidateAssetStatusCode(context);
                    if ((bool)IsCodeValid) { return; }
                }
                if (!string.IsNullOrWhiteSpace(_assetIdentification.AssetStatusDesc) & isDescExceedsMaxLength)
                {
                    IsDescValid = ValidateAssetStatusDesc();
                    if ((bool)IsDescValid) { return; }
                }

                // Reached only after the tried lookups failed. Example: an unknown code and an
                // unknown description, both passing the length check, leave both results false and
                // produce the lookup error.
                if (!isCodeExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "Status", _codeMaxLength));
                }
                else if (!isDescExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "StatusDesc", _descriptionMaxLength));
                }
                else if (IsCodeValid != false && IsDescValid != false) { }
                else { context.AddErrorResult(ExceptionResources.TLAssetStatusInfoGet); }

            }
        }

        /// <summary>
        /// A lookup exception gives false. An obsolete status still gives true after adding its
        /// error, so Execute returns with that error in place.
        /// </summary>
        private bool ValidateAssetStatusCode(IRuleContext context)
        {
            try
            {
                TLAssetStatusInfo assetStatus = TLAssetStatusInfo.GetInfo(_assetIdentification.AssetStatus);
                _assetIdentification.AssetStatusDesc = assetStatus.AssetStatusDesc;
                if (assetStatus.IsObsolete)
                {
                    context.AddErrorResult(FASTER.WebApi.Models.Common.StringResource.AssetStatusObsolete);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the code found for the description back onto the target; false on any exception.
        /// </summary>
        private bool ValidateAssetStatusDesc()
        {
            try
            {
                TLAssetStatusInfo assetStatus = TLAssetStatusInfo.GetInfoByDesc(_assetIdentification.AssetStatusDesc, false);
                _assetIdentification.AssetStatus = assetStatus.AssetStatus;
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
