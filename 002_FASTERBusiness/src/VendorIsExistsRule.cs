/*
 * Validates a vendor name and vendor code pair and, when they resolve to a vendor, writes the
 * vendor's ID into the vendor ID property. Execute first requires both values, then enforces the
 * maximum lengths of the code and the name. Only when both checks pass does it look the vendor up
 * by code and name. An optional flag adds an obsolete-status check. A lookup failure whose message
 * contains the vendor-get resource text becomes a user error; any other exception is logged and
 * rethrown.
 */
using System;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Vendor;

namespace FASTER.Business
{
    /// <summary>
    /// Vendor is exists rule
    /// </summary>
    [Serializable]
    public class VendorIsExistsRule : BusinessRule
    {
        /// <summary>
        /// These limits are passed to Function.CheckLength and also appear in the error messages.
        /// </summary>
        private const int _codeMaxLength = 25;
        private const int _nameMaxLength = 40;

        /// <summary>
        /// Set at construction. When true, an obsolete vendor is rejected, and a not-found lookup
        /// reports the obsolete message instead of "not exist".
        /// </summary>
        private bool _checkObsolete;

        /// <summary>
        /// Initializes a new instance of the <see cref="VendorIsExistsRule"/> class.
        /// </summary>
        /// <param name="vendorNameProperty">The vendor name property.</param>
        /// <param name="vendorCodeProperty">The vendor code property.</param>
        /// <param name="vendorIDProperty">The vendor ID property.</param>
        /// <param name="priority"></param>
        public VendorIsExistsRule(IPropertyInfo vendorNameProperty, IPropertyInfo vendorCodeProperty, IPropertyInfo vendorIDProperty, int priority, bool checkObsolete = false)
            : base(vendorNameProperty)
        {
            this.InputProperties = new System.Collections.Generic.List<IPropertyInfo>() { vendorNameProperty, vendorCodeProperty, vendorIDProperty };
            // The vendor ID becomes AffectedProperties[1], after the vendor name that CSLA holds
            // at index 0.
            this.AffectedProperties.Add(vendorIDProperty);
            this.Priority = priority;
            // This puts the vendor-not-exist text on the rule URI as its DisplayMessage query
            // parameter.
            this.RuleUri.AddQueryParameter("DisplayMessage", StringResources.VendorNotExist);
            _checkObsolete = checkObsolete;
        }

        /// <summary>
        /// Ensure the rule method has correct signature.
        /// </summary>
        /// <param name="context">Rule context parameter.</param>
        protected override void Execute(IRuleContext context)
        {
            string prop1ValueObj = string.Empty;
            string prop2ValueObj = string.Empty;
            bool isVendorNameExists = true;
            bool isVendorCodeExists = true;
            if (context.InputPropertyValues.Count > 1)
            {
                prop1ValueObj = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);
                prop2ValueObj = Convert.ToString(context.InputPropertyValues[this.InputProperties[1]]);
                // The two required-field checks are independent, so a blank name and a blank code
                // produce two errors.
                if (string.IsNullOrWhiteSpace(prop1ValueObj))
                {
                    context.AddErrorResult(String.Format(StringResources.RequiredFieldValidationMessage, "VendorName"));
                    isVendorNameExists = false;
                }
                if (string.IsNullOrWhiteSpace(prop2ValueObj))
                {
                    context.AddErrorResult(String.Format(StringResources.RequiredFieldValidationMessage, "VendorCode"));
                    isVendorCodeExists = false;
                }

                // Length checks and the lookup run only when both values are present.
                if (isVendorNameExists && isVendorCodeExists)
                {
                    // Check maximum lengths of code and name
                    bool chkMaxLength = Function.CheckLength(prop2ValueObj, _codeMaxLength);
                    bool chkDescMaxLength = Function.CheckLength(prop1ValueObj, _nameMaxLength);
                    // A false CheckLength result is reported as over-length. If both values fail,
                    // both messages are added; otherwise only the failing field's message is. For
                    // example, a 30-character code with a 10-character name yields only the
                    // VendorCode message citing 25.
                    if (!chkMaxLength && !chkDescMaxLength)
                    {
                        context.AddErrorResult(String.Format(StringResources.MaxLengthValidationMessage, "VendorName", _nameMaxLength));
                        context.AddErrorResult(String.Format(StringResources.MaxLengthValidationMessage, "VendorCode", _codeMaxLength));
                    }
                    else if (!chkMaxLength)
                    {
                        context.AddErrorResult(String.Format(StringResources.MaxLengthValidationMessage, "VendorCode", _codeMaxLength));
                    }
                    else if (!chkDescMaxLength)
                    {
                        context.AddErrorResult(String.Format(StringResources.MaxLengthValidationMessage, "VendorName", _nameMaxLength));
                    }
                    else
                    {
                        try
                        {
                            // The arguments are passed code first and name second, the reverse of
                            // the InputProperties order.
                            var result = VendorInfo.GetInfo(prop2ValueObj, prop1ValueObj);
                            // The status string is parsed case-sensitively. A status that does not
                            // parse is not treated as obsolete, so the vendor ID is still written.
                            if (_checkObsolete && Enum.TryParse(result.VendorStatus, out VendorStatus vendorStatus) && vendorStatus == VendorStatus.Obsolete)
                            {
                                // An obsolete vendor gets the error, and its ID is not written.
                                context.AddErrorResult(StringResources.VendorIsObsolete);
                            }
                            else
                            {
                                context.AddOutValue(this.AffectedProperties[1], result.VendorID);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A not-found lookup is detected by its message containing the
                            // resource text.
                            if (ex.Message.Contains(ExceptionResources.VendorInfoGet))
                            {
                                if (_checkObsolete)
                                {
                                    context.AddErrorResult(StringResources.VendorIsObsolete);
                                }
                                else
                                {
                                    context.AddErrorResult(StringResources.VendorNotExist);
                                }
                            }
                            else
                            {
                                // Unrecognised failures are logged before they propagate to the
                                // caller.
                                Logger.Error(ex);
                                throw ex;
                            }
                        }
                    }
                }
            }
        }
    }
}
