/*
 * Validates the shop code and shop description of an AssetIdentification against the shop lookup
 * table, filling in whichever of the pair the other one resolves. Execute treats a false
 * Function.CheckLength result as a length failure. It then tries the code lookup, then the
 * description lookup, and stops at the first hit. The helpers reach the target through a
 * thread-static field that Execute assigns first.
 */
using Csla.Rules;
using FASTER.Business.Asset;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.WebApi.Models.Common;

namespace FASTER.Business
{
    public class AssetShopIsExistsRule : BusinessRule
    {
        #region Business Rule Properties 

        /// <summary>
        /// Limits handed to Function.CheckLength and quoted in the length messages: 3 for the code,
        /// 60 for the description.
        /// </summary>
        private const int _codeMaxLength = 3;
        private const int _descriptionMaxLength = 60;

        #endregion

        #region Constructors

        public AssetShopIsExistsRule(Csla.Core.IPropertyInfo assetShopProperty, int priority) : base(assetShopProperty)
        {
            InputProperties = new System.Collections.Generic.List<Csla.Core.IPropertyInfo> { assetShopProperty };
            Priority = priority;
            // Adds the failure message to the rule URI, which CSLA turns into the rule name.
            RuleUri.AddQueryParameter("DisplayMessage", ExceptionResources.TLAssetShopInfoGet);
        }

        #endregion

        #region Business Rule

        protected override void Execute(IRuleContext context)
        {
            _assetIdentification = context.Target as AssetIdentification;

            bool? IsCodeValid = null;
            bool? IsDescValid = null;
            bool isCodeExceedsMaxLength = Function.CheckLength(_assetIdentification.AssetShop, _codeMaxLength);
            bool isDescExceedsMaxLength = Function.CheckLength(_assetIdentification.AssetShopDesc, _descriptionMaxLength);

            // When both values are blank, no result is added.
            if (!string.IsNullOrWhiteSpace(_assetIdentification.AssetShop) || !string.IsNullOrWhiteSpace(_assetIdentification.AssetShopDesc))
            {
                // Both values failed the length check, so both limits are reported and the lookups
                // are skipped.
                if (!isCodeExceedsMaxLength && !isDescExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "AssetShopCode", _codeMaxLength));
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "AssetShopDesc", _descriptionMaxLength));
                    return;
                }
                // A code hit copies the table's description onto the target and ends the rule, so
                // the entered description is neither looked up nor reported.
                if (!string.IsNullOrWhiteSpace(_assetIdentification.AssetShop) & isCodeExceedsMaxLength)
                {
                    IsCodeValid = ValidateAssetShopCode(context);
                    if ((bool)IsCodeValid) { return; }
                }
                if (!string.IsNullOrWhiteSpace(_assetIdentification.AssetShopDesc) & isDescExceedsMaxLength)
                {
                    IsDescValid = ValidateAssetShopDesc();
                    if ((bool)IsDescValid) { return; }
                }
                // Reached only when no lookup succeeded. Example: a code that passes CheckLength
                // but is not found, with a description that fails it, gets just the description
                // length error.
                if (!isCodeExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "AssetShopCode", _codeMaxLength));
                }
                else if (!isDescExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "AssetShopDesc", _descriptionMaxLength));

                }
                else if (IsCodeValid != false && IsDescValid != false) { }
                else { context.AddErrorResult(ExceptionResources.TLAssetShopInfoGet); }
            }
        }

        /// <summary>
        /// Any exception from GetInfo yields false, which Execute reads as not found. An obsolete
        /// code adds its error but still returns true, which ends Execute.
        /// </summary>
        private bool ValidateAssetShopCode(IRuleContext context)
        {
            try
            {
                TLAssetShopInfo assetShop = TLAssetShopInfo.GetInfo(_assetIdentification.AssetShop);
                _assetIdentification.AssetShopDesc = assetShop.AssetShopDesc;
                if (assetShop.IsObsolete)
                {
                    context.AddErrorResult(FASTER.WebApi.Models.Common.StringResource.AssetShopCodeObsolete);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Looks the shop up by description and writes its code back to the target; any exception
        /// yields false.
        /// </summary>
        private bool ValidateAssetShopDesc()
        {
            try
            {
                TLAssetShopInfo assetShop = TLAssetShopInfo.GetInfoByDesc(_assetIdentification.AssetShopDesc, false);
                _assetIdentification.AssetShop = assetShop.AssetShop;
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Business Rule Properties 

        [System.ThreadStatic]
        private static AssetIdentification _assetIdentification;

        #endregion
    }
}
