/*
 * Validates the class code and class description of an AssetIdentification against the class
 * lookup table, filling one from the other when it resolves. Execute first reports a single failed
 * Function.CheckLength result as a length error. It then still tries the code lookup and the
 * description lookup, returning at the first hit. The helpers reach the target through a
 * thread-static field set at the start of Execute.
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
    public class ClassIsExistsRule : BusinessRule
    {
        #region Business Rule Properties 

        /// <summary>
        /// Limits for Function.CheckLength and the messages: 10 for the class code, 256 for its
        /// description.
        /// </summary>
        private const int _codeMaxLength = 10;
        private const int _descriptionMaxLength = 256;

        #endregion

        #region Constructors

        public ClassIsExistsRule(Csla.Core.IPropertyInfo classProperty, int priority) : base(classProperty)
        {
            InputProperties = new System.Collections.Generic.List<Csla.Core.IPropertyInfo> { classProperty };
            Priority = priority;
            // The failure message is added to the rule URI, so it is part of the CSLA rule name.
            RuleUri.AddQueryParameter("DisplayMessage", ExceptionResources.TLClassInfoGet);
        }

        #endregion

        #region Business Rule

        protected override void Execute(IRuleContext context)
        {
            _assetIdentification = context.Target as AssetIdentification;

            bool? IsCodeValid = null;
            bool? IsDescValid = null;
            bool isCodeExceedsMaxLength = Function.CheckLength(_assetIdentification.Class, _codeMaxLength);
            bool isDescExceedsMaxLength = Function.CheckLength(_assetIdentification.ClassDesc, _descriptionMaxLength);

            // A pair of blank fields produces no result.
            if (!string.IsNullOrWhiteSpace(_assetIdentification.Class) || !string.IsNullOrWhiteSpace(_assetIdentification.ClassDesc))
            {
                // If both length checks failed, both errors are added and no lookups run. If only
                // one failed, its error is added and execution continues to the lookups.
                if (!isCodeExceedsMaxLength && !isDescExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "ClassCode", _codeMaxLength));
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "ClassDesc", _descriptionMaxLength));
                    return;
                }

                else if (!isCodeExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "ClassCode", _codeMaxLength));
                }
                else if (!isDescExceedsMaxLength)
                {
                    context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "ClassDesc", _descriptionMaxLength));
                }
                else if (IsCodeValid != false && IsDescValid != false) { }
                else { context.AddErrorResult(ExceptionResources.TLClassInfoGet); }

                // A found code copies the table description onto the target and returns, even
                // after a description length error was added above.
                if (!string.IsNullOrWhiteSpace(_assetIdentification.Class) & isCodeExceedsMaxLength)
                {
                    IsCodeValid = ValidateClassCode(context);
                    if ((bool)IsCodeValid) { return; }
                }
                if (!string.IsNullOrWhiteSpace(_assetIdentification.ClassDesc) & isDescExceedsMaxLength)
                {
                    IsDescValid = ValidateClassDesc();
                    if ((bool)IsDescValid) { return; }
                }
                // Example: a code and a description that both pass the length check but are not
                // found leave both results false, so the lookup error is added.
                if (isCodeExceedsMaxLength && isDescExceedsMaxLength && (IsCodeValid == false || IsDescValid == false)) { context.AddErrorResult(ExceptionResources.TLClassInfoGet); }
            }
        }

        /// <summary>
        /// Any exception gives false. An obsolete class adds its error but still returns true.
        /// </summary>
        private bool ValidateClassCode(IRuleContext context)
        {
            try
            {
                TLClassInfo assetClass = TLClassInfo.GetInfo(_assetIdentification.Class);
                _assetIdentification.ClassDesc = assetClass.ClassDesc;
                if (assetClass.IsObsolete)
                {
                    context.AddErrorResult(FASTER.WebApi.Models.Common.StringResource.ClassCodeObsolete);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the class code found for the description onto the target; false on any exception.
        /// </summary>
        private bool ValidateClassDesc()
        {
            try
            {
                TLClassInfo assetClass = TLClassInfo.GetInfoByDesc(_assetIdentification.ClassDesc, false);
                _assetIdentification.Class = assetClass.Class;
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
