/*
 * Holds one imported meter-reading row as raw strings, checks it, resolves it to database IDs and
 * saves it as an asset meter transaction. ValidateMeterTransactionFields checks the strings first.
 * GetMeter then converts them and looks up the asset, meter type and asset meter, leaving 0 in any
 * ID it cannot resolve. ValidateFieldsInDB turns those zeros into rejection text, and
 * InsertMeterTransaction saves the reading and maps save failures to reasons. The format check
 * must come before GetMeter, because GetMeter calls Convert on Reading and TransactionDate, and an
 * unparseable string would throw there.
 */
using Csla;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using System;
using System.Linq;
using System.Text;
using FASTER.BusinessInfo.Asset;
using FASTER.Application.TableLookup;
using FASTER.Application.Security;

namespace FASTER.Business.TMI
{
    [Serializable()]
    public class MeterImport : BusinessBase<MeterImport>
    {
        /// <summary>
        /// Gets or sets the value of Asset Number
        /// </summary>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of Asset Organization
        /// </summary>
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
            set { SetProperty(AssetOrganizationProperty, value); }
        }
        /// <summary>
        /// Gets or sets the value of Transaction Date
        /// </summary>
        public string TransactionDate
        {
            get { return GetProperty(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of Meter Type
        /// </summary>
        public string MeterType
        {
            get { return GetProperty(MeterTypeProperty); }
            set { SetProperty(MeterTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of Reading
        /// </summary>
        public string Reading
        {
            get { return GetProperty(ReadingProperty); }
            set { SetProperty(ReadingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of Error Reason
        /// </summary>
        public string ErrorReason
        {
            get { return GetProperty(ErrorReasonProperty); }
            set { SetProperty(ErrorReasonProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of Is Rejected
        /// </summary>
        public bool IsRejected
        {
            get { return GetProperty(IsRejectedProperty); }
            set { SetProperty(IsRejectedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of Vinserial Number
        /// </summary>
        public string VinSerial
        {
            get { return GetProperty(VinSerialProperty); }
            set { SetProperty(VinSerialProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);

        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization);

        /// <summary>
        /// Transaction date and reading are registered as strings, so unparseable input can still
        /// be stored and reported by ValidateMeterTransactionFields instead of failing when it is
        /// assigned.
        /// </summary>
        private static readonly PropertyInfo<string> TransactionDateProperty = RegisterProperty<string>(c => c.TransactionDate);

        private static readonly PropertyInfo<string> MeterTypeProperty = RegisterProperty<string>(c => c.MeterType);

        private static readonly PropertyInfo<string> ReadingProperty = RegisterProperty<string>(c => c.Reading);

        private static readonly PropertyInfo<string> ErrorReasonProperty = RegisterProperty<string>(c => c.ErrorReason);

        private static readonly PropertyInfo<bool> IsRejectedProperty = RegisterProperty<bool>(c => c.IsRejected);


        private static readonly PropertyInfo<string> VinSerialProperty = RegisterProperty<string>(c => c.VinSerial);
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Every rule added below belongs to the "WebApi" rule set. CSLA applies them only
            // while that rule set is active.
            BusinessRules.RuleSet = "WebApi";
            BusinessRules.AddRule(new Required(VinSerialProperty)); // Mandatory
            BusinessRules.AddRule(new MaxLength(VinSerialProperty, 25));  // MaxLength 25
            BusinessRules.AddRule(new Required(MeterTypeProperty)); // Mandatory
            BusinessRules.AddRule(new MaxLength(MeterTypeProperty, 60)); // MaxLength 60
            BusinessRules.AddRule(new Required(ReadingProperty)); // Mandatory
            BusinessRules.AddRule(new MeterImportVinSerialExistsRule(VinSerialProperty, 1));
            // Restoring "Default" keeps the WebApi rules from applying to ordinary rule checks on
            // this object.
            BusinessRules.RuleSet = "Default";
        }

        /// <summary>
        ///  to call business rules for webapi call
        /// </summary>
        public void CheckBusinessRules(string ruleSetValue)
        {
            // Only switches the active rule set and runs nothing. Call CheckAllRules afterwards,
            // for example with "WebApi", to evaluate the rules registered for that set.
            BusinessRules.RuleSet = ruleSetValue;
        }

        /// <summary>
        /// to call all rules(like required, maxlength) for webapi call
        /// </summary>
        public void CheckAllRules()
        {
            // Runs the rules of whatever rule set is currently active, so its result depends on a
            // previous CheckBusinessRules call.
            BusinessRules.CheckRules();
        }

        private MeterImport()
        { /* Require use of factory methods */
            // Marks the object as a CSLA child, so it is treated as part of a parent rather than
            // as a root object saved on its own.
            MarkAsChild();
        }

        public static MeterImport NewMeterImport()
        {
            // Creation goes through the CSLA data portal, which can reach the private constructor.
            return Csla.DataPortal.Create<MeterImport>();
        }


        /// <summary>
        /// Returns the meter type ID only when the code is found and not obsolete. A missing code,
        /// an obsolete type or any exception from the lookup all give 0, which ValidateFieldsInDB
        /// reports as MeterTypeNotExist.
        /// </summary>
        private int GetMeterTypeID(string odoCode)
        {
            int meterID = 0;
            try
            {
                TLMeterTypeInfo meterTypeInfo = TLMeterTypeInfo.GetInfo(odoCode);
                if (meterTypeInfo != null && !meterTypeInfo.IsObsolete)
                {
                    return meterTypeInfo.MeterTypeID;
                }
            }
            catch
            {
                meterID = 0;
            }
            return meterID;
        }
        /// <summary>
        /// Returns null both when no asset meter exists for the pair and when the lookup throws.
        /// GetMeter treats both cases as "no active meter".
        /// </summary>
        private AssetMeterInfo GetMeterInfo(int assetID, int meterTypeID)
        {
            AssetMeterInfo assetMeterInfo = null;
            try
            {
                assetMeterInfo = AssetMeterInfo.GetInfo(assetID, meterTypeID);
            }
            catch
            {
                return assetMeterInfo;
            }
            return assetMeterInfo;
        }
        /// <summary>
        /// Resolves the asset by number and organization, or by VIN/serial. Only the exact value
        /// false selects the number path, so a null useVinSerial follows the serial path. The
        /// result is 0 when no usable asset is found or when anything throws.
        /// </summary>
        private int GetAssetID(string organization, string assetNumber, string vinSerial, bool? useVinSerial,UserOrganizationList userOrganizationList = null)
        {
            try
            {
                if (useVinSerial == false)
                {
                    //Asset ID returns back only if the asset is not closed or void
                    AssetInfo info = AssetInfo.Get(assetNumber, organization);
                    // Closed and void assets are rejected by comparing the status text with the
                    // enum names.
                    if (info != null && !info.AssetStatus.Equals(AssetStatus.Closed.ToString()) && !info.AssetStatus.Equals(AssetStatus.Void.ToString()))
                    {
                        return info.AssetID;
                    }
                }
                else
                {
                    // Keeps only non-closed, non-void assets whose organization is in the user's
                    // list. If userOrganizationList is null, the Any call throws and the catch
                    // returns 0.
                    var srialNumberAssetInfoList = AssetInfoList.GetInfoListBySerialNumber(vinSerial).Where(asset => !asset.AssetStatus.Equals(AssetStatus.Closed.ToString()) && !asset.AssetStatus.Equals(AssetStatus.Void.ToString())).Where(nonClosedAsset => userOrganizationList.Any(userOrg => userOrg.Organization == nonClosedAsset.AssetOrganization)).ToList();
                    // An ID is returned only for exactly one match. For example, three serial
                    // matches with one closed and two open in the user's organizations leave a
                    // count of 2, so the method returns 0.
                    if (srialNumberAssetInfoList.Count == 1)
                    {
                        return srialNumberAssetInfoList[0].AssetID;
                    }
                }
            }
            catch (Exception)
            {
                return 0;
            }
            return 0;
        }
        /// <summary>
        /// Saves the reading as a valid transaction and returns an empty string on success. Any
        /// other return value is a reason for the caller. Known validation failures are recognised
        /// by searching the exception message for resource strings.
        /// </summary>
        public string InsertMeterTransaction(Meter meterDetails, int meterSourceID)
        {
            string rejectedReason = string.Empty;
            Business.Asset.AssetMeterTransaction assetMeterTransaction = Business.Asset.AssetMeterTransaction.NewAssetMeterTransaction();
            try
            {
                assetMeterTransaction.Reading = meterDetails.Reading;
                assetMeterTransaction.TransactionDate = meterDetails.TransactionDate;
                assetMeterTransaction.MeterID = meterDetails.MeterID;
                assetMeterTransaction.MeterSourceID = meterSourceID;
                assetMeterTransaction.DepartmentID = meterDetails.DepartmentID;
                assetMeterTransaction.Offset = 0;
                assetMeterTransaction.IsValidMeterTransaction = true;
                assetMeterTransaction.IsOverride = false;
                assetMeterTransaction.Save();
                return rejectedReason;
            }
            catch (Exception ex)
            {
                // These messages reject the row outright. The row is flagged through
                // meterDetails.IsRejected and nothing is stored.
                if (ex.Message.Contains(StringResources.MeterReadingGreaterThanDigits) || ex.Message.Contains(StringResources.MeterReadingPlusOffset) 
                    || ex.Message.Contains(StringResources.TransactionDateBeforeAcquireReadingTransaction) 
                    || ex.Message.Contains(StringResources.ReadingAlreadyExistForDateAndTime) || ex.Message.Contains(StringResources.FuelTransactionDateTimeGreaterThanCurrentDateTime))
                {
                    // To reject the current record
                    meterDetails.IsRejected = true;
                    // The checks run in a fixed order, and the first resource found in the message
                    // decides the reason. The final else is reached only for the future-date
                    // message, because the enclosing condition guarantees one of the five matched.
                    if (ex.Message.Contains(StringResources.MeterReadingGreaterThanDigits))
                    {
                        rejectedReason = StringResources.MeterReadingGreaterThanDigits;
                    }
                    else if (ex.Message.Contains(StringResources.MeterReadingPlusOffset))
                    {
                        rejectedReason = StringResources.MeterReadingPlusOffset;
                    }
                    else if (ex.Message.Contains(StringResources.TransactionDateBeforeAcquireReadingTransaction))
                    {
                        rejectedReason = StringResources.TransactionDateBeforeAcquireReadingTransaction;
                    }
                    else if (ex.Message.Contains(StringResources.ReadingAlreadyExistForDateAndTime))
                    {
                        rejectedReason = StringResources.ReadingAlreadyExistForDateAndTime;
                    }
                    else
                    {
                        rejectedReason = StringResources.FuelTransactionDateTimeGreaterThanCurrentDateTime;
                    }
                    return rejectedReason;
                }
                else if (ex.Message.Contains(StringResources.InvalidReadingBasedOnPrevOrNextTransaction) || ex.Message.Contains(StringResources.CorrectInvalidReadingBasedOnPrevOrNextTransaction)
                    || ex.Message.Contains(StringResources.ReadingExceedMaxMeterLimit) || ex.Message.Contains(StringResources.CorrectInvalidReadingExceedMaxMeterLimit))
                {
                    // To save the meter transaction as validated but not valid
                    assetMeterTransaction.IsValidated = true;
                    // For these messages the same transaction is saved again as validated but
                    // invalid, so the reading is kept and the row is not marked rejected. An
                    // exception from this second Save is not caught here and propagates to the
                    // caller.
                    assetMeterTransaction.IsValidMeterTransaction = false;
                    assetMeterTransaction.Save();
                    // Both the plain and the "Correct" variants of each message map to one reason
                    // text.
                    if (ex.Message.Contains(StringResources.InvalidReadingBasedOnPrevOrNextTransaction) || ex.Message.Contains(StringResources.CorrectInvalidReadingBasedOnPrevOrNextTransaction))
                    {
                        rejectedReason = StringResources.InvalidReadingBasedOnPrevOrNextTransactionMessage;
                    }
                    else
                    {
                        rejectedReason = StringResources.ReadingExceedMaxMeterLimit;
                    }
                    return rejectedReason;
                }
                // To reject the current record
                meterDetails.IsRejected = true;
                // Any other failure rejects the row with a generic reason and logs both that
                // reason and the full exception.
                rejectedReason = StringResources.UnHandledErrorReason;
                Logger.Error(StringResources.UnHandledErrorReason);
                Logger.Error(ex);
                return rejectedReason;
            }
        }
        /// <summary>
        /// Checks only the raw string formats, appending every failure to one space-separated
        /// string. An empty result means the row passed. The ternary prefixes are there so the
        /// first message has no leading space.
        /// </summary>
        public string ValidateMeterTransactionFields(MeterImport meterImportDetails, bool isFromTmi = false, bool? useVinSerial = false)
        {
            StringBuilder rejectedReason = new StringBuilder();
            //Reading validation
            if (!string.IsNullOrWhiteSpace(meterImportDetails.Reading))
            {
                int reading = 0;
                // Reading must parse as an int and must not be negative. For example, "12.5" fails
                // TryParse and gets the invalid-field message plus the range text.
                if (!(int.TryParse(meterImportDetails.Reading, out reading)))
                {
                    rejectedReason.Append((string.IsNullOrWhiteSpace(rejectedReason.ToString()) ? "" : " ") + string.Format(StringResources.InValidFieldMessage, StringResources.MeterReadingFieldName));
                    rejectedReason.Append(" " + StringResources.MeterReadingRange);
                }
                else if (reading < 0)
                {
                    rejectedReason.Append(" " + string.Format(StringResources.NegativeMeterReading, 60));
                }
            }
            else
            {
                rejectedReason.Append((string.IsNullOrWhiteSpace(rejectedReason.ToString()) ? "" : " ") + string.Format(StringResources.InValidFieldMessage, StringResources.MeterReadingFieldName));
                rejectedReason.Append(" " + StringResources.MandatoryField); 
            }
            //TransactionDate validation
            if (!string.IsNullOrWhiteSpace(meterImportDetails.TransactionDate))
            {
                DateTime dt = new DateTime();
                // DateTime.TryParse uses the current culture, so the date formats that are
                // accepted depend on it.
                if (!(DateTime.TryParse(meterImportDetails.TransactionDate, out dt)))
                {
                    rejectedReason.Append((string.IsNullOrWhiteSpace(rejectedReason.ToString()) ? "" : " ") + StringResources.TransactionDateNotValid);
                }
            }
            else
                rejectedReason.Append((string.IsNullOrWhiteSpace(rejectedReason.ToString()) ? "" : " ") + StringResources.TransactionDateNotValid);

            //MeterType validation
            if (string.IsNullOrWhiteSpace(meterImportDetails.MeterType) || meterImportDetails.MeterType.Length > 60)
            {
                rejectedReason.Append((string.IsNullOrWhiteSpace(rejectedReason.ToString()) ? "" : " ") + string.Format(StringResources.InValidFieldMessage, StringResources.MeterTypeFieldName));
                rejectedReason.Append(" " + string.Format(StringResources.MaximumLengthMessage, 60));
            }
            //assetNumber validation
            if (!isFromTmi || useVinSerial == false)
            {
                if (string.IsNullOrWhiteSpace(meterImportDetails.AssetNumber) || meterImportDetails.AssetNumber.Length > 20)
                {
                    rejectedReason.Append((string.IsNullOrWhiteSpace(rejectedReason.ToString()) ? "" : " ") + string.Format(StringResources.InValidFieldMessage, StringResources.AssetNumberFieldName));
                    rejectedReason.Append(" " + string.Format(StringResources.MaximumLengthMessage, 20));
                }
                //Organization validation
                if (string.IsNullOrWhiteSpace(meterImportDetails.AssetOrganization) || meterImportDetails.AssetOrganization.Length > 3)
                {
                    rejectedReason.Append((string.IsNullOrWhiteSpace(rejectedReason.ToString()) ? "" : " ") + string.Format(StringResources.InValidFieldMessage, StringResources.AssetOrganizationFieldName));
                    rejectedReason.Append(" " + string.Format(StringResources.MaximumLengthMessage, 3));
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(meterImportDetails.VinSerial) || meterImportDetails.VinSerial.Length > 25)
                {
                    rejectedReason.Append((string.IsNullOrWhiteSpace(rejectedReason.ToString()) ? "" : " ") + string.Format(StringResources.InValidFieldMessage, StringResources.VinSerialFieldName));
                    rejectedReason.Append(" " + string.Format(StringResources.MaximumLengthMessage, 25));
                }
            }
            return rejectedReason.ToString();

        }
        /// <summary>
        /// Returns true only if the organization exists, is not obsolete and appears in the user's
        /// list, compared with case-sensitive Equals. A lookup exception or a null list, which
        /// makes the foreach throw, gives false.
        /// </summary>
        public bool CheckOrganization(string organization, UserOrganizationList userOrganizationList)
        {
            bool isValidOrg = false;
            try
            {
                TLOrganizationInfo orgInfo = TLOrganizationInfo.GetInfo(organization);
                if (orgInfo != null && !orgInfo.IsObsolete)
                {
                    foreach (UserOrganization userOrgInfo in userOrganizationList)
                    {
                        if (userOrgInfo.Organization.Equals(organization))
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
                return isValidOrg;
            }
            return isValidOrg;
        }
        /// <summary>
        /// Builds a Meter from the import row. If the organization check fails and the serial path
        /// is not used, the Meter keeps its defaults. Its Organization is then empty and its IDs
        /// are 0, so ValidateFieldsInDB reports OrganizationError.
        /// </summary>
        public Meter GetMeter(MeterImport meterImportDetails, FASTER.Application.Security.UserOrganizationList userOrganizationList, bool? useVinSerial = false)
        {
            Meter meter = Meter.NewMeter();
            // A null user list skips CheckOrganization through short-circuit evaluation, and
            // useVinSerial == true bypasses it, leaving organization filtering to GetAssetID.
            if (userOrganizationList == null || CheckOrganization(meterImportDetails.AssetOrganization, userOrganizationList) || useVinSerial == true)
            {
                meter.Organization = meterImportDetails.AssetOrganization;
                meter.AssetID = GetAssetID(meterImportDetails.AssetOrganization, meterImportDetails.AssetNumber, meterImportDetails.VinSerial, useVinSerial, userOrganizationList);
                meter.AssetNumber = meterImportDetails.AssetNumber;
                meter.MeterTypeID = GetMeterTypeID(meterImportDetails.MeterType);
                // Convert throws on text that is not numeric or not a date, so this relies on
                // ValidateMeterTransactionFields having passed first.
                meter.Reading = Convert.ToInt32(meterImportDetails.Reading);
                meter.TransactionDate = Convert.ToDateTime(meterImportDetails.TransactionDate);
                // MeterID and DepartmentID stay 0 unless an active asset meter is found.
                // ValidateFieldsInDB reads those zeros as inactive-meter or department errors.
                meter.MeterID = 0;
                meter.DepartmentID = 0;
                AssetMeterInfo assetMeterInfo = GetMeterInfo(meter.AssetID, meter.MeterTypeID);
                if (assetMeterInfo != null && assetMeterInfo.IsActive)
                {
                    meter.MeterID = assetMeterInfo.MeterID;
                    meter.DepartmentID = assetMeterInfo.DepartmentID;
                }
            }
            return meter;
        }
        /// <summary>
        /// Turns the zero IDs left by GetMeter into reason text, and an empty result means the row
        /// resolved.
        /// </summary>
        public string ValidateFieldsInDB(Meter meterDetails, bool? useVinSerial = false)
        {
            StringBuilder rejectedReason = new StringBuilder();
            // The organization is required only on the non-serial path, with useVinSerial == true
            // exempt from this check.
            if (!string.IsNullOrWhiteSpace(meterDetails.Organization) || useVinSerial == true)
            {
                if (meterDetails.AssetID == 0)
                {
                    // Nothing has been appended yet, so no separator is needed. A null
                    // useVinSerial gets the VIN/serial message here.
                    if (useVinSerial == false)
                        rejectedReason.Append(StringResources.BlankAssetID);
                    else
                        rejectedReason.Append(StringResources.VinSerialAssetNotFound);
                }
                if (meterDetails.MeterTypeID == 0)
                {
                    rejectedReason.Append((string.IsNullOrWhiteSpace(rejectedReason.ToString()) ? "" : " ") + StringResources.MeterTypeNotExist);
                }
                // Meter and department checks run only when both the asset and the meter type
                // resolved. For example, AssetID 10, MeterTypeID 5 and MeterID 0 give
                // MeterTypeInactive, while a set MeterID with DepartmentID 0 gives
                // DepartmentError.
                if (meterDetails.AssetID != 0 && meterDetails.MeterTypeID != 0)
                {
                    if (meterDetails.MeterID == 0)
                    {
                        rejectedReason.Append((string.IsNullOrWhiteSpace(rejectedReason.ToString()) ? "" : " ") + StringResources.MeterTypeInactive);
                    }
                    else if(meterDetails.DepartmentID == 0)
                    {
                        // No separator is added, because reaching this branch means neither
                        // earlier check appended anything.
                        rejectedReason.Append(StringResources.DepartmentError);
                    }
                }
            }
            else
            {
                rejectedReason.Append(StringResources.OrganizationError);
            }
            return rejectedReason.ToString();
        }
    }
}
