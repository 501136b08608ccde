/*
 * Closes a finished rental in one call. The caller fills in customer, VIN, both locations, four
 * timestamps, both meter readings, department, account, an optional note, the status and a total,
 * then calls Execute. DataPortal_Execute validates the input, resolves the asset, customer,
 * locations, department and account, builds a CLOSED ReservationDetail, prices it, checks its
 * meter readings, and saves it with ReservationDetail.Update only if the asset is free for the
 * actual period. Problems come back as text in ErrorMessages and SuccessWithWarningMessages
 * instead of exceptions. Exceptions go to MarkMeterTransactionAsInvalid, which can still save the
 * reservation with a flagged meter reading.
 */
using Csla;
using FASTER.Application.Common;
using FASTER.Business.Common;
using FASTER.MotorPool.Business;
using FASTER.MotorPool.Business.Common;
using FASTER.MotorPool.Business.Info;
using FASTER.MotorPool.Business.NameValue;
using FASTER.MotorPool.Common;
using FASTER.WebApi.Common;
using FASTER.WebApi.Models.Common;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
namespace FASTER.Business.Reservation
{
       /// <summary>
       /// A ConcreteClosedReservation command implementatiom
       /// </summary>
    [Serializable]
    public class ClosedReservationCommand : Csla.CommandBase<ClosedReservationCommand>
    {
        /// <summary>
        /// Gets or sets the Customer User Name.
        /// </summary>
        /// <value>
        /// The Customer User Name.
        /// </value>
        public String CustomerUserName
        {
            // Required. ValidateModel rejects a blank value, a value with a leading or trailing
            // space (reported as an unknown user) and a value longer than 100 characters. The name
            // is looked up as a non-employee user and also copied to the reservation as the
            // customer name. As with every property here, ReadProperty and LoadProperty work on
            // the managed field directly, without CSLA authorization checks or rule runs.
            get
            {
                return (ReadProperty<string>(CustomerUserNameProperty));
            }
            set
            {
                LoadProperty<string>(CustomerUserNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the Pickup Location.
        /// </summary>
        /// <value>
        /// The name of the Pickup Location.
        /// </value>
        public String PickupLocationName
        {
            // ValidateModel does not check this. DataPortal_Execute rejects more than 100
            // characters. Otherwise the customer's user location with this name must resolve to a
            // location whose stored name equals it exactly, compared case-sensitively.
            get
            {
                return (ReadProperty<string>(PickupLocationNameProperty));
            }
            set
            {
                LoadProperty<string>(PickupLocationNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Pickup DateTime.
        /// </summary>
        /// <value>
        /// The Pickup DateTime.
        /// </value>
        public DateTimeOffset PickupDateTime
        {
            // Must pass IsValidDateTimeOffset. The dispatch time must not be later than it, and
            // neither the return nor the actual return may be earlier. SetReservationDetail keeps
            // only its DateTime part and drops the offset.
            get
            {
                return (ReadProperty<DateTimeOffset>(PickupDateTimeProperty));
            }
            set
            {
                LoadProperty<DateTimeOffset>(PickupDateTimeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Dispatched DateTime.
        /// </summary>
        /// <value>
        /// The Dispatched DateTime.
        /// </value>
        public DateTimeOffset DispatchedDateTime
        {
            // Must be valid and not later than PickupDateTime. It is the start used for the actual
            // duration, the meter-reading lookup and the availability and conflict checks.
            get
            {
                return (ReadProperty<DateTimeOffset>(DispatchedDateTimeProperty));
            }
            set
            {
                LoadProperty<DateTimeOffset>(DispatchedDateTimeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the Return Location.
        /// </summary>
        /// <value>
        /// The name of the Return Location.
        /// </value>
        public String ReturnLocationName
        {
            // Checked the same way as PickupLocationName: at most 100 characters, and it must
            // resolve through the customer's user locations to a location with exactly this name.
            get
            {
                return (ReadProperty<string>(ReturnLocationNameProperty));
            }
            set
            {
                LoadProperty<string>(ReturnLocationNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Return DateTime.
        /// </summary>
        /// <value>
        /// The Return DateTime.
        /// </value>
        public DateTimeOffset ReturnDateTime
        {
            // Must be valid, not earlier than PickupDateTime, earlier than the current UTC time,
            // and not later than ActualReturnDateTime. With PickupDateTime it gives the scheduled
            // duration used for pricing.
            get
            {
                return (ReadProperty<DateTimeOffset>(ReturnDateTimeProperty));
            }
            set
            {
                LoadProperty<DateTimeOffset>(ReturnDateTimeProperty, value);
            }

        }

        /// <summary>
        /// Gets or sets the Actual Return DateTime.
        /// </summary>
        /// <value>
        /// The Actual Return DateTime.
        /// </value>
        public DateTimeOffset ActualReturnDateTime
        {
            // Must be valid, not earlier than PickupDateTime and earlier than the current UTC
            // time. With DispatchedDateTime it gives the actual duration and the window for the
            // availability and conflict checks.
            get
            {
                return (ReadProperty<DateTimeOffset>(ActualReturnDateTimeProperty));
            }
            set
            {
                LoadProperty<DateTimeOffset>(ActualReturnDateTimeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Vin Serial.
        /// </summary>
        /// <value>
        /// The Vin Serial.
        /// </value>
        public String VinSerial
        {
            // Required and at most 25 characters. It must match exactly one asset, and that asset
            // supplies the rental class, organization and asset ID of the reservation.
            get
            {
                return (ReadProperty<string>(VinSerialProperty));
            }
            set
            {
                LoadProperty<string>(VinSerialProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Dispatch Meter Reading.
        /// </summary>
        /// <value>
        /// The Dispatch Meter Reading.
        /// </value>
        public int DispatchMeterReading
        {
            // Copied to the reservation and to the default meter reading.
            // SetMeterReadingErrorWarningForDispatch checks its digit count and checks that, plus
            // the meter's total offset, it is not below the acquire reading.
            get
            {
                return (ReadProperty<int>(DispatchMeterReadingProperty));
            }
            set
            {
                LoadProperty<int>(DispatchMeterReadingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Return Meter Reading.
        /// </summary>
        /// <value>
        /// The Return Meter Reading.
        /// </value>
        public int ReturnMeterReading
        {
            // Copied like DispatchMeterReading. SetMeterReadingErrorWarning also compares it with
            // the meter's FasterWebMeterReading and with that value plus MaxLimit.
            get
            {
                return (ReadProperty<int>(ReturnMeterReadingProperty));
            }
            set
            {
                LoadProperty<int>(ReturnMeterReadingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Department.
        /// </summary>
        /// <value>
        /// The Department.
        /// </value>
        public string Department
        {
            // Required, at most 10 characters after trimming. It is matched by substring. The
            // first of the customer's departments whose name contains it is used, and some
            // department in the full list must also contain it.
            get
            {
                return (ReadProperty<string>(DepartmentProperty));
            }
            set
            {
                LoadProperty<string>(DepartmentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Account Number.
        /// </summary>
        /// <value>
        /// The Account Number.
        /// </value>
        public string AccountNumber
        {
            // Required and at most 60 characters. When a department is matched, it must name an
            // existing, non-obsolete account that belongs to that department.
            get
            {
                return (ReadProperty<string>(AccountNumberProperty));
            }
            set
            {
                LoadProperty<string>(AccountNumberProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the NoteSubject.
        /// </summary>
        /// <value>
        /// The Note Subject.
        /// </value>
        public string NoteSubject
        {
            // Subject and body must be given together. ValidateModel reports whichever one is
            // missing, and a note is added only when both are non-empty.
            get
            {
                return (ReadProperty<string>(NoteSubjectProperty));
            }
            set
            {
                LoadProperty<string>(NoteSubjectProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the NoteBody.
        /// </summary>
        /// <value>
        /// The Note Body.
        /// </value>
        public string NoteBody
        {
            // Becomes the text of the single reservation note. The pairing rule described for
            // NoteSubject applies to it as well.
            get
            {
                return (ReadProperty<string>(NoteBodyProperty));
            }
            set
            {
                LoadProperty<string>(NoteBodyProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Reservation Status
        /// </summary>
        /// <value>
        /// The Reservation Status.
        /// </value>
        public string ReservationStatus
        {
            // Required. It is accepted only when it equals the name of the CLOSED status ignoring
            // case, matching the status that SetReservationDetail always writes.
            get
            {
                return (ReadProperty<string>(ReservationStatusProperty));
            }
            set
            {
                LoadProperty<string>(ReservationStatusProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Total Charge Actual.
        /// </summary>
        /// <value>
        /// The Total Charge Actual.
        /// </value>
        public string TotalChargeActual
        {
            // Held as text and parsed with decimal.TryParse in ValidateModel. It must parse,
            // survive conversion to precision 18 and scale 5, and pass the SqlDecimal IsPositive
            // check. DataPortal_Execute converts it again and stores it as the reservation's
            // actual total for the API.
            get
            {
                return (ReadProperty<string>(TotalChargeActualProperty));
            }
            set
            {
                LoadProperty<string>(TotalChargeActualProperty, value);
            }
        }


        /// <summary>
        /// Gets or sets the ReservationNumber.
        /// </summary>
        /// <value>
        /// The reservation number.
        /// </value>
        public long? ReservationNumber
        {
            // Null until a save returns a reservation. Both the normal save and the retry save in
            // MarkMeterTransactionAsInvalid can set it. Execute hands it back through its out
            // parameter.
            get
            {
                return (ReadProperty<long?>(ReservationNumberProperty));
            }
            set
            {
                LoadProperty<long?>(ReservationNumberProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the ErrorMessages.
        /// </summary>
        /// <value>
        /// The Error Messages.
        /// </value>
        public List<string> ErrorMessages
        {
            // Replaced with a new empty list at the start of each DataPortal_Execute. Validation
            // and lookup errors collect here. Some steps replace the whole list instead of adding
            // to it.
            get
            {
                return (ReadProperty<List<string>>(ErrorMessagesProperty));
            }
            set
            {
                LoadProperty<List<string>>(ErrorMessagesProperty, value);
            }
        }


        /// <summary>
        /// Gets or sets the Success With Warning Messages.
        /// </summary>
        /// <value>
        /// The Success With Warning Messages.
        /// </value>
        public List<string> SuccessWithWarningMessages
        {
            // Collects meter-reading warnings that do not block the save. It also receives the
            // matched meter message when MarkMeterTransactionAsInvalid saves after a failure.
            // Reset at the start of each DataPortal_Execute.
            get
            {
                return (ReadProperty<List<string>>(SuccessWithWarningMessagesProperty));
            }
            set
            {
                LoadProperty<List<string>>(SuccessWithWarningMessagesProperty, value);
            }
        }

        /// <summary>
        /// ClosedReservationCommand
        /// </summary>
        public ClosedReservationCommand()
        { }

        #region Factory Methods
        /// <summary>
        /// Executes the specified ClosedReservationCommand.
        /// </summary>
        /// <param name="closedReservationCommand">The command to execute.</param>
        /// <param name="reservationNumber">The number of the saved reservation.</param>
        /// <returns>ClosedReservationCommand</returns>
        public static ClosedReservationCommand Execute(ClosedReservationCommand closedReservationCommand, out long? reservationNumber)
        {
            // DataPortal.Execute runs DataPortal_Execute, on the server when the data portal is
            // remote, and returns the command in its state after execution. Results are read from
            // that returned object, which is why ReservationNumber comes from it and not from the
            // argument.
            ClosedReservationCommand dataPortal = DataPortal.Execute<ClosedReservationCommand>(closedReservationCommand);
            reservationNumber = dataPortal.ReservationNumber;
            return dataPortal;
        }

        /// <summary>
        /// Runs the close-out in a fixed order: input validation; asset, customer and location
        /// lookups; building and pricing the reservation; meter readings; department and account;
        /// business rules; note; driver; then the availability and conflict checks and the save.
        /// Most failures add a message and return. A few add a message and continue, so several
        /// problems are reported together, and the error count is checked again before the
        /// department step. Any exception is logged and passed to MarkMeterTransactionAsInvalid.
        /// </summary>
        protected override void DataPortal_Execute()
        {
            // Created before the try block so the catch handler can still inspect any meter
            // readings loaded into it before the failure.
            var reservationdetail = new ReservationDetail();
            var updatedReservationDetail = new ReservationDetail();
            // ValidateModel writes into this local list. Both result lists are then reset, so no
            // messages from an earlier run of the same object carry over.
            List<string> errors = new List<string>();
            ErrorMessages = new List<string>();
            SuccessWithWarningMessages = new List<string>();

            try
            {
                ValidateModel(errors);
                // Validation errors replace ErrorMessages and end the run before any database
                // lookup.
                if (errors.Count > 0)
                {
                    ErrorMessages = errors; return;
                }
                // The VIN must identify exactly one asset. No asset (or a null list) and several
                // assets are each reported and end the run.
                AssetMotorPoolList assetList = AssetMotorPoolList.GetAssetListByVinSerial(VinSerial);
                AssetMotorPool assetInfo = null;
                if (assetList == null || assetList.Count == 0)
                {
                    ErrorMessages.Add(StringResource.VinSerialDoesNotExist); return;
                }
                else if (assetList.Count > 1)
                {
                    ErrorMessages.Add(StringResource.MultipleAssetWithVinNumberAndLocation); return;
                }
                assetInfo = assetList[0];
                // The full asset record is loaded only for its organization, which
                // SetReservationDetail copies to the reservation.
                Asset asset = Asset.GetAssetByAssetID(new AssetRentalClassCriteria() { AssetID = assetInfo.AssetID });
                // An asset whose status is not available for reservation is reported but does not
                // end the run. Location and meter problems are therefore collected too, and the
                // error-count check after MeterReading stops the run before saving.
                if (!(AssetStatusInfo.GetAssetStatus(assetInfo.AssetStatusID).IsAvailableForReservation))
                {
                    ErrorMessages.Add(StringResource.AssetIsUnavailable);
                }
                // The customer is looked up as a non-employee. A null result and a UserID of 0
                // both mean no such user. The run ends here because the later lookups all use the
                // user ID.
                UserAuthentication userAuthentication = UserAuthentication.GetUserByUserCriteria(new UserCriteria() { UserName = CustomerUserName, IsEmployee = false });

                if (userAuthentication == null || userAuthentication.UserID == 0)
                {
                    ErrorMessages.Add(StringResource.UserNotExist); return;
                }
                // The location is resolved by name within this user's locations first. The length
                // check and the exact-name comparison below then decide whether it is accepted.
                UserLocation pickupUserLocation = UserLocation.GetUserByUserCriteria(new UserLocationCriteria() { LocationName = PickupLocationName, UserID = userAuthentication.UserID });
                if (PickupLocationName.Count() > 100)
                {
                    ErrorMessages.Add(StringResource.MaxPickupLocationName);
                }
                else
                {
                    LocationInfo pickupLocationName = LocationInfo.Get(pickupUserLocation.LocationID);
                    // Rejected when no location exists for the resolved ID, when the ID is 0, or
                    // when the stored name differs from the input in any character, including
                    // case.
                    if (pickupLocationName == null || pickupLocationName.LocationID == 0 || PickupLocationName != pickupLocationName.LocationName)
                    {
                        ErrorMessages.Add(StringResource.PickupLocationInvalid);
                    }
                }
                // Same resolution and checks as for the pickup location, using ReturnLocationName.
                UserLocation returnUserLocation = UserLocation.GetUserByUserCriteria(new UserLocationCriteria() { LocationName = ReturnLocationName, UserID = userAuthentication.UserID }); ;
                if (ReturnLocationName.Count() > 100)
                {
                    ErrorMessages.Add(StringResource.MaxReturnLocationName);
                }
                else
                {
                    LocationInfo returnLocationName = LocationInfo.Get(returnUserLocation.LocationID);
                    if (returnLocationName == null || returnLocationName.LocationID == 0 || ReturnLocationName != returnLocationName.LocationName)
                    {
                        ErrorMessages.Add(StringResource.ReturnLocationInvalid);
                    }
                }
                // The reservation is built only when both location IDs are non-zero. Otherwise the
                // run ends with whatever errors were collected above.
                if (pickupUserLocation.LocationID != 0 && returnUserLocation.LocationID != 0)
                {
                    SetReservationDetail(reservationdetail, pickupUserLocation.LocationID, returnUserLocation.LocationID, assetInfo, userAuthentication.UserID, asset.AssetOrganization);
                }
                else
                {
                    return;
                }
                // SetChargeType chooses the charge type and returns the first price entry for the
                // asset's rental class at the pickup location. Null means no pricing exists and is
                // reported as the asset not being found.
                RentalPriceInfo rentalPriceInfo = SetChargeType(reservationdetail);
                if (rentalPriceInfo == null)
                {
                    ErrorMessages.Add(StringResource.AssetNotFound);
                    return;
                }
                if (rentalPriceInfo != null)
                {
                    CalculateTotalRentalCharge(reservationdetail, rentalPriceInfo);
                }
                // Recomputes TotalCharge as base plus other, tax and extra meter amounts. A total
                // therefore exists even when CalculateTotalRentalCharge returned before computing
                // one.
                CalculateTotalCharge(reservationdetail);
                // Loads the asset's meter readings for the dispatch-to-return window and checks
                // both input readings. A digit-count failure becomes an error; the other findings
                // become warnings.
                MeterReading(reservationdetail, assetInfo.AssetID);

                // Asset, location and meter errors collected so far end the run here, before the
                // department and account checks.
                if (ErrorMessages.Count > 0)
                {
                    return;
                }
                var userDepartmentList = new UserDepartmentList();
                userDepartmentList = UserDepartmentList.GetDepartmentListByUserID(userAuthentication.UserID);
                // The customer's department is chosen by case-sensitive substring. For example,
                // input "FIN" matches a department named "FINANCE", and the first match in list
                // order wins.
                var departmentInfo = userDepartmentList.FirstOrDefault(x => x.Department.Contains(Department));
                var departmentInfoResult = new UserDepartmentList();

                // The input must also occur in some department of the complete list. If it does
                // not, it is invalid regardless of the customer's own departments.
                if (UserDepartmentList.GetDepartmentList().FirstOrDefault(x => x.Department.Contains(Department)) == null)
                {
                    ErrorMessages.Add(StringResource.InvalidDepartment);
                    return;
                }

                // A customer with departments but no match is rejected. A customer with no
                // departments passes with departmentInfo null, so the account block below is
                // skipped, no account detail is attached and accountID stays 0.
                if (userDepartmentList.Count > 0 && departmentInfo == null)
                {
                    ErrorMessages.Add(StringResource.DepartmentNotFound);
                    return;
                }
                int accountID = 0;
                Account account = new Account();

                var accountInfoList = new AccountInfoList();

                if (departmentInfo != null && departmentInfo.DepartmentID != 0)
                {

                    // Checks run in this order: the account exists, it is not obsolete, and it
                    // belongs to the matched department. The first failure is reported and ends
                    // the run.
                    account = Account.GetAccountByAccountNumber(AccountNumber);
                    if (account == null)
                    {
                        ErrorMessages.Add(StringResource.InvalidAccountNumber);
                        return;
                    }

                    // Looks for the account number, compared exactly, among the accounts of the
                    // matched department.
                    var accountInfo = AccountInfoList.GetAccountListByDepartmentID(departmentInfo.DepartmentID).FirstOrDefault(x => x.AccountNumber == AccountNumber);

                    if (account.IsObsolete)
                    {
                        ErrorMessages.Add(StringResource.AccountNumberIsObsolete);
                        return;
                    }
                    if (accountInfo == null)
                    {
                        ErrorMessages.Add(StringResource.AccoundNumberNotFound);
                        return;
                    }
                    accountID = accountInfo.AccountID;
                    // Attaches a single account line that carries the whole charge.
                    SetAccountAndDepartmentDetail(reservationdetail, AccountNumber, accountID, departmentInfo);
                }
                // This method name is passed to CheckBusinessRules, both for the reservation and,
                // below, for the note.
                string methodName = "Api";
                // Check BRs i.e. validations
                reservationdetail.CheckBusinessRules(methodName);
                // Broken rules replace ErrorMessages. Their string forms are joined with commas
                // and split again, giving one entry per comma-separated piece, so a rule text
                // containing a comma becomes several entries.
                if (reservationdetail.BrokenRulesCollection.Count > 0)
                {
                    String brokenRule = string.Join(",", reservationdetail.BrokenRulesCollection);
                    ErrorMessages = brokenRule.Split(',').ToList(); return;
                }
                // ValidateModel already rejected a subject without a body and a body without a
                // subject, so here either both are present or there is no note.
                if (!string.IsNullOrEmpty(NoteSubject) && !string.IsNullOrEmpty(NoteBody))
                {
                    SetNoteDetail(reservationdetail, NoteSubject, NoteBody);
                    //Check BRs for note.
                    reservationdetail.ReservationNoteDetailList[0].ReservationNote.CheckBusinessRules(methodName);

                    // The reservation's own broken rules are checked again first. Only if it has
                    // none are the note's broken rules reported, as the single string form of the
                    // note's rule collection.
                    if (reservationdetail.BrokenRulesCollection.Count > 0)
                    {
                        String brokenRule = string.Join(",", reservationdetail.BrokenRulesCollection);
                        ErrorMessages = brokenRule.Split(',').ToList();; return;
                    }
                    else if (reservationdetail.ReservationNoteDetailList[0].ReservationNote.BrokenRulesCollection.Count > 0)
                    {
                        ErrorMessages.Add(reservationdetail.ReservationNoteDetailList[0].ReservationNote.BrokenRulesCollection.ToString());
                        return;
                    }
                }
                // The person record supplies the driver's first and last name.
                var person = PersonInfo.GetPersonInfoByCriteria(new PersonCriteria() { PersonID = userAuthentication.PersonID });
                SetDriverDetail(reservationdetail, userAuthentication, person, userDepartmentList);
                // ValidateModel already parsed TotalChargeActual, so this conversion handles the
                // same text. The account ID is 0 when no department was matched.
                reservationdetail.TotalChargeActualForAPI = Convert.ToDecimal(TotalChargeActual);
                reservationdetail.AccountIDForAPI = accountID;
                // Availability is queried again for the actual rental period, dispatch to actual
                // return. SetChargeType queried without dates.
                var dataRentalInfo = ReservationClassDetailsUowInfo.GetRentalClassDetailByCriteria(new RentalPriceSearchCriteria()
                {
                    ClassID = reservationdetail.Reservation.RentalClassID,
                    LocationID = reservationdetail.Reservation.PickupLocationID,
                    UserID = reservationdetail.Reservation.UserID,
                    PickupDateTime = reservationdetail.Reservation.DispatchedDateTime,
                    ReturnDateTime = reservationdetail.Reservation.ActualReturnDateTime
                });

                // All four parts must be present and non-empty. Otherwise the asset is reported as
                // not available for the period and nothing is saved.
                if (dataRentalInfo != null && dataRentalInfo.RentalPriceInfoList != null && dataRentalInfo.RentalPriceInfoList.Count > 0 && dataRentalInfo.Assetlist != null && dataRentalInfo.Assetlist.Count > 0)
                {
                    // The asset must be among those the query found available for the period.
                    var item = dataRentalInfo.Assetlist.Where(availableAsset => availableAsset.AssetID.Equals(reservationdetail.Reservation.AssetID)).FirstOrDefault();
                    if (item != null)
                    {

                        // Any reservation returned for this asset, these locations and this period
                        // counts as a conflict, and the message names the asset number.
                        var result = ReservationList.Fetch(new ActiveReservationSearchCriteria() { ReservationID = reservationdetail.Reservation.ReservationID, StartDateTime = reservationdetail.Reservation.DispatchedDateTime, EndDateTime = reservationdetail.Reservation.ActualReturnDateTime, PickupLocationID = reservationdetail.Reservation.PickupLocationID, ReturnLocationID = reservationdetail.Reservation.ReturnLocationID, AssetID = reservationdetail.Reservation.AssetID });
                        if (result != null && result.Count > 0)
                        {
                            ErrorMessages.Add(string.Format(StringResource.ConflictingReservationMessageText, assetInfo.AssetNumber));
                        }
                        else
                        {
                            // The only save on the normal path. ReservationNumber is set only when
                            // the saved detail carries a reservation.
                            updatedReservationDetail = ReservationDetail.Update(reservationdetail, true);
                            if(updatedReservationDetail.Reservation != null)
                            {
                                this.ReservationNumber=updatedReservationDetail.Reservation.ReservationNumber;
                            }
                        }
                    }
                    else
                    {
                        // The availability query returned data, but this asset was not among the
                        // available ones.
                        ErrorMessages.Add(string.Format(StringResource.AssetNotAvailableMessageText, assetInfo.AssetNumber));
                    }
                }
                else
                {
                    ErrorMessages.Add(string.Format(StringResource.AssetNotAvailableMessageText, assetInfo.AssetNumber));
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged first. MarkMeterTransactionAsInvalid then decides
                // whether it becomes a warning with a saved reservation or an error.
                FASTER.Application.Common.Logger.Error(ex);
                MarkMeterTransactionAsInvalid(reservationdetail, ex);
            }
        }

        /// <summary>
        /// Saves the default meter reading as invalid with the matching warning, or reports the exception as an error.
        /// </summary>
        /// <param name="reservationdetail"></param>
        /// <param name="ex"></param>
        private void MarkMeterTransactionAsInvalid(ReservationDetail reservationdetail, Exception ex)
        {
            // An exception counts as a meter validation failure only when all of these hold: meter
            // readings were loaded, a default reading exists, the exception text contains that
            // reading's FasterWebMeterID, and it contains one of the five resource messages below.
            // In that case the reading is marked invalid, the reservation is saved again and the
            // message is returned as a warning. In every other case the exception message goes to
            // ErrorMessages.
            string exTemp = string.Empty;
            bool isSaved = false;

            if (reservationdetail.ReservationMeterReadingDetailList != null && reservationdetail.ReservationMeterReadingDetailList.Count > 0)
            {
                // Matching is by case-insensitive containment in the exception text. The first of
                // these messages found, in list order, is the one reported.
                List<string> exMessages = new List<string>
                    {
                        FASTER.MotorPool.Resource.StringResource.ExceedNextReading,
                        FASTER.MotorPool.Resource.StringResource.ReadingMustAfterAcquired,
                        FASTER.MotorPool.Resource.StringResource.ReadingAlreadyExistOnSameDate,
                        FASTER.MotorPool.Resource.StringResource.LessThanPreviousReading,
                        FASTER.MotorPool.Resource.DispatchReservationResource.ExceedsTheMaxMeterLimitMessage
                    };

                // Only the default meter reading is considered. MeterReading zeroes and
                // invalidates all the others.
                ReservationMeterReadingDetail readingDetail = reservationdetail.ReservationMeterReadingDetailList.FirstOrDefault(c => c.IsDefaultMeterReading);

                //Found the exception and meter detail
                if (readingDetail != null && ex.Message.Contains(Convert.ToString(readingDetail.FasterWebMeterID)))
                {
                    // The reading is marked invalid and not overridden before the retry save, so
                    // the stored reading records that it failed validation.
                    readingDetail.ReservationMeterReading.IsOverride = false;
                    readingDetail.ReservationMeterReading.IsValidMeter = false;
                    // Every path through the body ends in break, so the body runs at most once.
                    foreach (string extemp in exMessages) //Find exception and save with exception
                    {
                        try
                        {
                            // When no known message occurs in the exception text this yields null.
                            // The Contains check below then fails, nothing is saved, and the
                            // original exception is reported as an error.
                            exTemp = exMessages.Where(message => ex.Message.ToLower().Contains(message.ToLower())).FirstOrDefault();

                            if (exMessages.Contains(exTemp))
                            {
                                // The matched text is stored on the reading and the whole
                                // reservation is saved again. ex is replaced so the reported
                                // warning is exactly the known message, not the full exception
                                // text.
                                readingDetail.ReservationMeterReading.ErrorWarning = exTemp; // Warning Message Saved here.
                                ReservationDetail updatedReservationDetail = ReservationDetail.Update(reservationdetail, true);
                                if (updatedReservationDetail.Reservation != null)
                                {
                                    ReservationNumber = updatedReservationDetail.Reservation.ReservationNumber;
                                }
                                isSaved = true;
                                ex = new Exception(exTemp);
                            }
                            break;
                        }
                        catch (Exception e1)
                        {
                            // If the retry save fails, its exception replaces the original one and
                            // is reported as an error, because isSaved is still false.
                            ex = e1;
                            FASTER.Application.Common.Logger.Error(e1);
                            break;
                        }
                    }
                    // This is reported as a warning only when the save above succeeded.
                    if (isSaved)
                    {
                        SuccessWithWarningMessages.Add(ex.Message);
                    }
                    else
                    {
                        // Reached when no known message matched or when the retry save threw.
                        ErrorMessages.Add(ex.Message);
                    }
                }
                else
                {
                    ErrorMessages.Add(ex.Message);
                }
            }
            else
            {
                ErrorMessages.Add(ex.Message);
            }
        }        

        /// <summary>
        /// Queries the rental class details for the asset's class, the pickup location and the
        /// customer, without dates. A null price list gives null, and an empty one gives null
        /// through FirstOrDefault; the caller reports either as the asset not found. Otherwise the
        /// first price entry is returned, and the charge type name and ID are set on the detail
        /// when one can be chosen.
        /// </summary>
        private static RentalPriceInfo SetChargeType(ReservationDetail reservationDetail)
        {
            var rentalDetailClassInfo = ReservationClassDetailsUowInfo.GetRentalClassDetailByCriteria(new RentalPriceSearchCriteria()
            {
                ClassID = reservationDetail.Reservation.RentalClassID,
                LocationID = reservationDetail.Reservation.PickupLocationID,
                UserID = reservationDetail.Reservation.UserID
            });
            if (rentalDetailClassInfo.RentalPriceInfoList != null)
            {
                var rentalPriceInfo = rentalDetailClassInfo.RentalPriceInfoList.FirstOrDefault();
                ChargeTypeNVList chargeTypeList = null;
                if (rentalDetailClassInfo != null)
                {
                    chargeTypeList = rentalDetailClassInfo.ChargeTypeNVList;
                }

                // With more than one charge type, Duration Based is preferred and Estimated Meter
                // Based is the fallback. If neither is offered, no type is set but the price entry
                // is still returned.
                if (chargeTypeList != null && chargeTypeList.Count > 1)
                {
                    var chargeTyeResult = chargeTypeList.Where(chargeType => (chargeType.Key == ((int)FASTER.MotorPool.Common.EnumHelper.RentalChargeType.DurationBased))).Select(chargeType => chargeType).FirstOrDefault();
                    if (chargeTyeResult != null)
                    {
                        reservationDetail.RentalChargeType = chargeTyeResult.Value;
                        reservationDetail.Reservation.RentalChargeTypeID = chargeTyeResult.Key;
                        return rentalPriceInfo;
                    }
                    chargeTyeResult = chargeTypeList.Where(chargeType => (chargeType.Key == ((int)FASTER.MotorPool.Common.EnumHelper.RentalChargeType.EstimatedMeterBased))).Select(chargeType => chargeType).FirstOrDefault();
                    if (chargeTyeResult != null)
                    {
                        reservationDetail.RentalChargeType = chargeTyeResult.Value;
                        reservationDetail.Reservation.RentalChargeTypeID = chargeTyeResult.Key;
                        return rentalPriceInfo;
                    }
                }
                else if (chargeTypeList.Count > 0)
                {
                    reservationDetail.RentalChargeType = chargeTypeList.FirstOrDefault().Value;
                    reservationDetail.Reservation.RentalChargeTypeID = chargeTypeList.FirstOrDefault().Key;
                }
                return rentalPriceInfo;
            }
            return null;
        }

        /// <summary>
        /// Starts a fresh Reservation object and copies the input into it and into the detail. The
        /// status is fixed to CLOSED, the operation to closing an active reservation, and the email
        /// purpose to match. Each DateTimeOffset keeps only its DateTime part, so the clock time as
        /// given is stored and the offset is dropped. UserID is the customer, while CreatedUserID
        /// is GlobalContext.UserID.
        /// </summary>
        private void SetReservationDetail(ReservationDetail reservationDetail, int pickUpLocationID, int returnLocationID, AssetMotorPool assetInfo, int userID, string assetOrganization)
        {
            reservationDetail.Reservation = new FASTER.MotorPool.Business.Reservation();
            reservationDetail.AssetNumber = assetInfo.AssetNumber;
            reservationDetail.CustomerName = CustomerUserName;
            reservationDetail.DispatchMeterReading = DispatchMeterReading;
            reservationDetail.PickupLocation = PickupLocationName;
            reservationDetail.ReturnLocation = ReturnLocationName;
            reservationDetail.ReturnMeterReading = ReturnMeterReading;
            reservationDetail.Reservation.RentalClassID = Convert.ToInt32(assetInfo.RentalClassID);
            reservationDetail.Reservation.PickupLocationID = pickUpLocationID;
            reservationDetail.Reservation.UserID = userID;
            reservationDetail.Reservation.ReturnLocationID = returnLocationID;
            reservationDetail.Reservation.AssetID = assetInfo.AssetID;
            reservationDetail.Reservation.DispatchedDateTime = DispatchedDateTime.DateTime;
            reservationDetail.Reservation.PickupDatetime = PickupDateTime.DateTime;
            reservationDetail.Reservation.ReturnDatetime = ReturnDateTime.DateTime;
            reservationDetail.Reservation.ActualReturnDateTime = ActualReturnDateTime.DateTime;
            reservationDetail.EmailOperation = Convert.ToInt32(EnumHelper.EmailTemplatePurpose.ClosedReservation);
            reservationDetail.Reservation.ReservationStatusID = Convert.ToInt32(FASTER.MotorPool.Common.Enumeration.ReservationStatus.CLOSED);
            reservationDetail.ReservationOperation = Convert.ToInt32(EnumHelper.ReservationOperation.CloseActiveReservation);
            reservationDetail.Reservation.Organization = assetOrganization;
            reservationDetail.Reservation.CreatedUserID = GlobalContext.UserID;
            reservationDetail.Reservation.DispatchMeterReading = DispatchMeterReading;
            reservationDetail.Reservation.ReturnMeterReading = ReturnMeterReading;
        }

        /// <summary>
        /// Replaces the detail's meter readings with those found for the asset between
        /// DispatchedDateTime and ReturnDateTime (the scheduled return, not the actual one) for
        /// active reservations. Only the default meter receives the input readings and is checked.
        /// Every other meter is zeroed, marked invalid and not overridden. A null or empty result
        /// leaves nothing to check and adds no message.
        /// </summary>
        private void MeterReading(ReservationDetail reservationDetail, int assetID)
        {
            ReservationViewCriteria reservationViewCriteria = new ReservationViewCriteria()
            {
                AssetID = assetID,
                DispatchDateTime = DispatchedDateTime.DateTime,
                ReturnDateTime = ReturnDateTime.DateTime,
                ReservationType = (int)ReservationGridRecordCriteria.ActiveReservation
            };
            reservationDetail.ReservationMeterReadingDetailList = new ReservationMeterReadingDetailList();
            reservationDetail.ReservationMeterReadingDetailList = ReservationMeterReadingDetailList.GetReservationMeterReadingDetailByCriteria(reservationViewCriteria);
            if (reservationDetail.ReservationMeterReadingDetailList != null && reservationDetail.ReservationMeterReadingDetailList.Count > 0)
            {
                foreach (ReservationMeterReadingDetail readingDetail in reservationDetail.ReservationMeterReadingDetailList)
                {
                    // The default meter sets the reservation's readings and Offset. Its
                    // FasterWebMeterReading is stored as both the dispatch and the return
                    // reference reading.
                    if (readingDetail.IsDefaultMeterReading)
                    {
                        reservationDetail.ReturnMeterReading = ReturnMeterReading;
                        reservationDetail.Reservation.DispatchMeterReading = DispatchMeterReading;
                        reservationDetail.Reservation.ReturnMeterReading = ReturnMeterReading;
                        reservationDetail.DispatchMeterReading = DispatchMeterReading;
                        reservationDetail.Offset = readingDetail.Offset;

                        readingDetail.ReservationMeterReading.ReturnMeterReading = ReturnMeterReading;
                        readingDetail.ReservationMeterReading.CreatedDateTime = DateTime.UtcNow;
                        readingDetail.ReservationMeterReading.CreatedUserID = GlobalContext.UserID;
                        readingDetail.ReservationMeterReading.CurrentDispatchMeterReading = DispatchMeterReading;
                        readingDetail.ReservationMeterReading.CurrentReturnMeterReading = ReturnMeterReading;
                        readingDetail.ReservationMeterReading.DispatchFasterWebMeterReading = readingDetail.FasterWebMeterReading;
                        readingDetail.ReservationMeterReading.DispatchMeterReading = DispatchMeterReading;
                        readingDetail.ReservationMeterReading.ReturnFasterWebMeterReading = readingDetail.FasterWebMeterReading;
                        readingDetail.ReservationMeterReading.ReturnMeterReading = ReturnMeterReading;

                        // Each reading is checked only when the meter reading object's own broken
                        // rules do not already flag that property. The return check runs second,
                        // so its ErrorWarning and IsValidMeter overwrite the dispatch result on
                        // the object. Any dispatch message already added to ErrorMessages or
                        // SuccessWithWarningMessages stays there.
                        if (!IsDispatchMeterReadingPropertyInvalid(readingDetail))
                        {
                            this.SetMeterReadingErrorWarningForDispatch(readingDetail, this.DispatchMeterReading);
                        }
                        if (!IsReturnMeterReadingPropertyInvalid(readingDetail))
                        {
                            this.SetMeterReadingErrorWarning(readingDetail, ReturnMeterReading);
                        }


                        // A warning, even one that does not block the save, leaves the meter
                        // invalid and not overridden. The meter stays valid only when the last
                        // check that ran cleared ErrorWarning and set IsValidMeter.
                        if (!readingDetail.ReservationMeterReading.IsValidMeter || !string.IsNullOrEmpty(readingDetail.ReservationMeterReading.ErrorWarning))
                        {
                            readingDetail.ReservationMeterReading.IsOverride = false;
                            readingDetail.ReservationMeterReading.IsValidMeter = false;
                        }
                    }
                    else
                    {
                        // Non-default meters are saved with zero readings and marked invalid.
                        readingDetail.ReservationMeterReading.DispatchMeterReading = 0;
                        readingDetail.ReservationMeterReading.ReturnMeterReading = 0;
                        readingDetail.ReservationMeterReading.IsOverride = false;
                        readingDetail.ReservationMeterReading.IsValidMeter = false;
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the Return Meter Reading property has broken rules.
        /// </summary>
        /// <param name="readingDetail"></param>
        private bool IsReturnMeterReadingPropertyInvalid(ReservationMeterReadingDetail readingDetail)
        {
            // Collects the distinct property names of the meter reading's broken rules and
            // compares each with the return reading property's name, ordinal and ignoring case.
            // Returns false when the detail or its meter reading is null, or when there are no
            // broken rules.
            bool isReturnPropertyInvalid = false;
            if (readingDetail != null && readingDetail.ReservationMeterReading != null)
            {
                var BrokenRulluList = readingDetail.ReservationMeterReading.GetBrokenRules().Select(property => new { property.Property }).Distinct().ToList();
                if (BrokenRulluList != null && BrokenRulluList.Count > 0)
                {
                    for (int i = 0; i < BrokenRulluList.Count; i++)
                    {
                        if (string.Compare(BrokenRulluList[i].Property.ToString(), ReservationMeterReading.ReturnMeterReadingProperty.Name, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            isReturnPropertyInvalid = true;
                            break;
                        }

                    }
                }
            }
            return isReturnPropertyInvalid;
        }

        /// <summary>
        /// Checks whether the Dispatch Meter Reading property has broken rules.
        /// </summary>
        /// <param name="readingDetail"></param>
        private bool IsDispatchMeterReadingPropertyInvalid(ReservationMeterReadingDetail readingDetail)
        {
            // Same check as IsReturnMeterReadingPropertyInvalid, made against the dispatch reading
            // property's name.
            bool isDispatchPropertyInvalid = false;
            if (readingDetail != null && readingDetail.ReservationMeterReading != null)
            {
                var BrokenRulluList = readingDetail.ReservationMeterReading.GetBrokenRules().Select(property => new { property.Property }).Distinct().ToList();
                if (BrokenRulluList != null)
                {
                    for (int i = 0; i < BrokenRulluList.Count; i++)
                    {
                        if (string.Compare(BrokenRulluList[i].Property.ToString(), ReservationMeterReading.DispatchMeterReadingProperty.Name, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            isDispatchPropertyInvalid = true;
                            break;
                        }

                    }
                }
            }
            return isDispatchPropertyInvalid;
        }

        /// <summary>
        /// Set Reservation Meter Reading Error and Warning for the return reading
        /// </summary>
        private void SetMeterReadingErrorWarning(ReservationMeterReadingDetail reservationMeterReadingDetail, int newReading)
        {
            // Checks run in a fixed order and the first one that applies wins. Too many digits is
            // an error that blocks the save; the other findings are warnings. Digits are counted
            // on the decimal text: with Digit 6, a reading of 1000000 (seven characters) fails,
            // and a minus sign counts as a character.
            if (newReading.ToString().Length > reservationMeterReadingDetail.Digit)
            {
                reservationMeterReadingDetail.ReservationMeterReading.ErrorWarning = String.Format(StringResource.MeterReadingGreaterThanDigits, "Return");
                ErrorMessages.Add(reservationMeterReadingDetail.ReservationMeterReading.ErrorWarning);
            }

            else if (newReading + reservationMeterReadingDetail.TotalOffset < reservationMeterReadingDetail.AcquireReading)
            {
                // The reading plus the meter's total offset is compared with the acquire reading.
                // For example, reading 900 with TotalOffset 50 and AcquireReading 1000 gives 950,
                // which is below 1000, so a warning is added.
                reservationMeterReadingDetail.ReservationMeterReading.ErrorWarning = StringResource.LessThanAcquiredMessage;
                SuccessWithWarningMessages.Add(reservationMeterReadingDetail.ReservationMeterReading.ErrorWarning);
            }
            else if (newReading < reservationMeterReadingDetail.FasterWebMeterReading)
            {
                // Compared directly with FasterWebMeterReading, without the offset.
                reservationMeterReadingDetail.ReservationMeterReading.ErrorWarning = StringResource.LessThanPreviousReadingMessage;
                SuccessWithWarningMessages.Add(reservationMeterReadingDetail.ReservationMeterReading.ErrorWarning);
            }
            else if (newReading > (reservationMeterReadingDetail.FasterWebMeterReading + reservationMeterReadingDetail.MaxLimit))
            {
                // Warns when the reading is more than MaxLimit above FasterWebMeterReading. With
                // 5000 and MaxLimit 1000, 6001 warns and 6000 does not.
                reservationMeterReadingDetail.ReservationMeterReading.ErrorWarning = StringResource.ExceedsTheMaxMeterLimitMessage;
                SuccessWithWarningMessages.Add(reservationMeterReadingDetail.ReservationMeterReading.ErrorWarning);
            }
            else
            {
                // Clean result: clears the warning and marks the meter valid and not overridden.
                reservationMeterReadingDetail.ReservationMeterReading.ErrorWarning = string.Empty;
                reservationMeterReadingDetail.ReservationMeterReading.IsOverride = false;
                reservationMeterReadingDetail.ReservationMeterReading.IsValidMeter = true;
            }
        }

        /// <summary>
        /// Set Reservation Meter Reading Error and Warning for the dispatch reading
        /// </summary>
        private void SetMeterReadingErrorWarningForDispatch(ReservationMeterReadingDetail reservationMeterReadingDetail, int newReading)
        {
            // Makes the same digit and acquire-reading checks as SetMeterReadingErrorWarning, with
            // "Dispatch" in the digit message. The FasterWebMeterReading and MaxLimit checks apply
            // only to the return reading.
            if (newReading.ToString().Length > reservationMeterReadingDetail.Digit)
            {
                reservationMeterReadingDetail.ReservationMeterReading.ErrorWarning = String.Format(StringResource.MeterReadingGreaterThanDigits, "Dispatch");
                ErrorMessages.Add(reservationMeterReadingDetail.ReservationMeterReading.ErrorWarning);
            }
            else if (newReading + reservationMeterReadingDetail.TotalOffset < reservationMeterReadingDetail.AcquireReading)
            {
                reservationMeterReadingDetail.ReservationMeterReading.ErrorWarning = StringResource.LessThanAcquiredMessage;
                SuccessWithWarningMessages.Add(reservationMeterReadingDetail.ReservationMeterReading.ErrorWarning);
            }
            else
            {
                reservationMeterReadingDetail.ReservationMeterReading.ErrorWarning = string.Empty;
                reservationMeterReadingDetail.ReservationMeterReading.IsOverride = false;
                reservationMeterReadingDetail.ReservationMeterReading.IsValidMeter = true;
            }
        }

        /// <summary>
        /// Replaces any existing note list with one holding a single new note, stamped with the
        /// current UTC time and GlobalContext.UserID. DataPortal_Execute relies on this when it
        /// reads the note at index 0.
        /// </summary>
        private void SetNoteDetail(ReservationDetail reservationDetail, string noteSubject, string noteBody)
        {
            reservationDetail.ReservationNoteDetailList = new ReservationNoteDetailList();
            ReservationNoteDetail newNote = ReservationNoteDetail.Create();
            newNote.ReservationNote = new ReservationNote();
            newNote.ReservationNote.CreatedDateTime = DateTime.UtcNow;
            newNote.ReservationNote.CreatedUserID = GlobalContext.UserID;
            newNote.ReservationNote.ModifiedUserID = GlobalContext.UserID;
            newNote.ReservationNote.ModifiedDatetime = DateTime.UtcNow;
            newNote.ReservationNote.Subject = noteSubject;
            newNote.ReservationNote.Note = noteBody;
            reservationDetail.ReservationNoteDetailList.Add(newNote);
        }

        /// <summary>
        /// Setting drivedetail
        /// </summary>
        /// <param name="reservationDetail"></param>
        /// <param name="userAuthentication"></param>
        /// <param name="personInfo"></param>
        /// <param name="userDepartmentList"></param>
        private void SetDriverDetail(ReservationDetail reservationDetail, UserAuthentication userAuthentication, PersonInfo personInfo, UserDepartmentList userDepartmentList)
        {
            // Builds one driver entry for the customer. The name is the person's first and last
            // names joined by a space. The driver number is used as stored, or replaced by a
            // placeholder message when empty. The department text lists all of the customer's
            // departments, not only the matched one. DriverID is the customer's UserID.
            reservationDetail.ReservationDriverDetailList = new ReservationDriverDetailList();
            ReservationDriverDetail driver = ReservationDriverDetail.CreateNewChild();
            driver.ReservationDriver = ReservationDriver.CreateNewChild();
            driver.DriverName = (personInfo.FirstName + " " + personInfo.LastName).ToString();

            if (string.IsNullOrEmpty(userAuthentication.DriverNumber))
            {
                driver.DriverNumber = StringResource.DriverNumberNotProvidedMessage;
            }
            else
            {
                driver.DriverNumber = userAuthentication.DriverNumber;

            }
            // For example, departments A and B give "A, B", and a customer with no departments
            // gets an empty string.
            driver.Department = String.Join(", ", userDepartmentList.Select(userDepartment => (userDepartment).Department));
            driver.DriverNumberExpirationDate = userAuthentication.DriverNumberExpirationDateTime;
            driver.ReservationDriver.CreatedDateTime = DateTime.UtcNow;
            driver.ReservationDriver.ModifiedDatetime = DateTime.UtcNow;
            driver.ReservationDriver.CreatedUserID = GlobalContext.UserID;
            driver.ReservationDriver.ModifiedUserID = GlobalContext.UserID;
            driver.ReservationDriver.DriverID = userAuthentication.UserID;
            reservationDetail.ReservationDriverDetailList.Add(driver);
        }


        /// <summary>
        /// Setting Account Detai
        /// </summary>
        /// <param name="reservationDetail"></param>
        private void SetAccountAndDepartmentDetail(ReservationDetail reservationDetail, string accountNumber, int accountID, UserDepartment departmentDetail)
        {
            // Replaces the account list with one entry for the matched department that carries 100
            // percent of the charge. TotalAmount takes the TotalCharge already computed, because
            // pricing runs before the department and account steps in DataPortal_Execute.
            reservationDetail.ReservationAccountDetailList = new ReservationAccountDetailList();
            ReservationAccountDetail accountDetail = ReservationAccountDetail.CreateNewChild();
            accountDetail.ReservationAccount = ReservationAccount.CreateNewChild();
            accountDetail.AccountNumber = accountNumber;
            accountDetail.Department = departmentDetail.Department;
            accountDetail.ReservationAccount.DepartmentID = departmentDetail.DepartmentID;
            accountDetail.ReservationAccount.SharePercentage = 100;
            accountDetail.ReservationAccount.TotalAmount = reservationDetail.Reservation.TotalCharge;
            accountDetail.ReservationAccount.AccountID = accountID;
            accountDetail.ReservationAccount.CreatedUserID = GlobalContext.UserID;
            accountDetail.ReservationAccount.ModifiedUserID = GlobalContext.UserID;
            reservationDetail.ReservationAccountDetailList.Add(accountDetail);
        }

        /// <summary>
        /// Calculates the Total Rental Charge.
        /// </summary>
        private void CalculateTotalRentalCharge(ReservationDetail reservationDetail, RentalPriceInfo rentalPriceInfo)
        {
            // Returns without setting any charge when the reservation, the pickup time, the return
            // time or either location is missing. DataPortal_Execute still recomputes the total
            // afterwards from whatever parts are set.
            if (reservationDetail == null || reservationDetail.Reservation == null)
            {
                return;
            }

            if (reservationDetail.Reservation.PickupDatetime.HasValue == false)
            {
                return;
            }

            if (reservationDetail.Reservation.ReturnDatetime.HasValue == false ||
                reservationDetail.Reservation.PickupLocationID == 0 ||
                reservationDetail.Reservation.ReturnLocationID == 0)
            {
                return;
            }
            // TimeZoneDateCommand receives both locations and all four times. The pickup time is
            // the dispatched time when there is one, otherwise the scheduled pickup. Fetch returns
            // the command with the Utc and pickup-zone fields used below.
            var timeZoneDateCmd = new TimeZoneDateCommand();
            timeZoneDateCmd.LocationID = reservationDetail.Reservation.ReturnLocationID;
            timeZoneDateCmd.PickupLocationID = reservationDetail.Reservation.PickupLocationID;
            timeZoneDateCmd.PickupDateTime = reservationDetail.Reservation.DispatchedDateTime.HasValue ? Convert.ToDateTime(reservationDetail.Reservation.DispatchedDateTime) : Convert.ToDateTime(reservationDetail.Reservation.PickupDatetime);
            timeZoneDateCmd.ReturnLocationID = reservationDetail.Reservation.ReturnLocationID;
            timeZoneDateCmd.ReturnDateTime = Convert.ToDateTime(reservationDetail.Reservation.ReturnDatetime);
            timeZoneDateCmd.ActualReturnDateTime = Convert.ToDateTime(reservationDetail.Reservation.ActualReturnDateTime);
            timeZoneDateCmd.DispatchDateTime = Convert.ToDateTime(reservationDetail.Reservation.DispatchedDateTime);
            timeZoneDateCmd = TimeZoneDateCommand.Fetch(timeZoneDateCmd);
            // Without a price entry or its detail tiers no charge can be derived, so the method
            // returns before setting any charge field.
            if (rentalPriceInfo == null)
            {
                return;
            }

            if (rentalPriceInfo.RentalPriceDetailInfoList == null)
            {
                return;
            }
            var weekendList = AvailableRentalClass.GetWeekendList();

            // Each of the six times used below passes through
            // CommonFunction.ExcludeSecondFromDateTime before any duration is taken, and the
            // results replace the fetched values.
            timeZoneDateCmd.UtcPickupDateTime = CommonFunction.ExcludeSecondFromDateTime(Convert.ToDateTime(timeZoneDateCmd.UtcPickupDateTime));
            timeZoneDateCmd.UtcReturnDateTime = CommonFunction.ExcludeSecondFromDateTime(Convert.ToDateTime(timeZoneDateCmd.UtcReturnDateTime));
            timeZoneDateCmd.UtcDispatchDateTime = CommonFunction.ExcludeSecondFromDateTime(Convert.ToDateTime(timeZoneDateCmd.UtcDispatchDateTime));
            timeZoneDateCmd.UtcActualReturnDateTime = CommonFunction.ExcludeSecondFromDateTime(Convert.ToDateTime(timeZoneDateCmd.UtcActualReturnDateTime));
            timeZoneDateCmd.ActualReturnDateTimeFromPickupTimeZone = CommonFunction.ExcludeSecondFromDateTime(Convert.ToDateTime(timeZoneDateCmd.ActualReturnDateTimeFromPickupTimeZone));
            timeZoneDateCmd.ReturnDateTimeFromPickupTimeZone = CommonFunction.ExcludeSecondFromDateTime(Convert.ToDateTime(timeZoneDateCmd.ReturnDateTimeFromPickupTimeZone));

            double reservationDuration = 0;
            double actualReservationDuration = 0;

            // Weekend time is subtracted only when the reservation excludes weekends and the
            // chosen charge type name is Duration Based, compared ignoring case. The weekend span
            // runs from the pickup or dispatch time to the return time in the pickup zone. When
            // the converted return time is DateTime.MinValue, the unconverted return time is used
            // instead.
            if (reservationDetail.Reservation.IsExcludeWeekend && string.Compare(reservationDetail.RentalChargeType, "Duration Based", StringComparison.OrdinalIgnoreCase) == 0)
            {
                reservationDuration = (timeZoneDateCmd.UtcReturnDateTime.Value.Subtract(timeZoneDateCmd.UtcPickupDateTime.Value)).TotalMinutes - AvailableRentalClass.GetWeekendDuration(timeZoneDateCmd.PickupDateTime.Value, timeZoneDateCmd.ReturnDateTimeFromPickupTimeZone.Value  > DateTime.MinValue ? timeZoneDateCmd.ReturnDateTimeFromPickupTimeZone.Value : timeZoneDateCmd.ReturnDateTime.Value, weekendList);
                actualReservationDuration = (timeZoneDateCmd.UtcActualReturnDateTime.Value.Subtract(timeZoneDateCmd.UtcDispatchDateTime.Value)).TotalMinutes - AvailableRentalClass.GetWeekendDuration(timeZoneDateCmd.DispatchDateTime.Value, timeZoneDateCmd.ActualReturnDateTimeFromPickupTimeZone.Value > DateTime.MinValue ? timeZoneDateCmd.ActualReturnDateTimeFromPickupTimeZone.Value : timeZoneDateCmd.ActualReturnDateTime.Value, weekendList);
            }
            else
            {
                // Otherwise both durations are plain UTC differences in minutes. For example,
                // dispatch at 08:00 and actual return at 14:30 give 390 minutes.
                reservationDuration = (timeZoneDateCmd.UtcReturnDateTime.Value.Subtract(timeZoneDateCmd.UtcPickupDateTime.Value)).TotalMinutes;
                actualReservationDuration = (timeZoneDateCmd.UtcActualReturnDateTime.Value.Subtract(timeZoneDateCmd.UtcDispatchDateTime.Value)).TotalMinutes;
            }

            var isDurationApplicable = false;
            // Tiers are chosen by duration in hours, so 390 minutes is passed as 6.5. The
            // scheduled and actual durations may fall into different tiers. If either lookup
            // returns null, the method ends with no charge set.
            var reservationApplicablePriceDetail = AvailableRentalClass.GetApplicableRentalPriceDetail(rentalPriceInfo.RentalPriceDetailInfoList, (reservationDuration / 60));
            var actualReservationApplicablePriceDetail = AvailableRentalClass.GetApplicableRentalPriceDetail(rentalPriceInfo.RentalPriceDetailInfoList, (actualReservationDuration / 60));
            if (reservationApplicablePriceDetail == null || actualReservationApplicablePriceDetail == null)
            {
                return;
            }

            int? applicableMinutes = null;
            int? applicableMeters = null;
            decimal extraMeterChargeAmount = 0;
            decimal perMeterCharge = 0;

            // GetActualBaseRentalCharge takes both durations, both tiers, and the meter readings
            // with their offset, and returns the base charge. Through out parameters it also gives
            // the applicable minutes and meters, the extra meter charge, and isDurationApplicable,
            // which picks the tier below.
            reservationDetail.Reservation.BaseRentalCharge =
              AvailableRentalClass.GetActualBaseRentalCharge(
                  reservationDuration,
                  actualReservationDuration,
                  rentalPriceInfo,
                  reservationApplicablePriceDetail,
                  actualReservationApplicablePriceDetail,
                  reservationDetail.DispatchMeterReading,
                  reservationDetail.ReturnMeterReading,
                  reservationDetail.Offset,
                  out isDurationApplicable,
                  out applicableMinutes,
                  out applicableMeters,
                  reservationDetail.Reservation.IsExcludeWeekend, reservationDetail.EstimateMeter, out extraMeterChargeAmount, out perMeterCharge);

            reservationDetail.ExtraMeterChargeAmount = extraMeterChargeAmount;
            RentalPriceDetailInfo rentalData = null;
            // When isDurationApplicable is true the scheduled tier is used; otherwise the
            // actual-duration tier is used. The chosen tier supplies free meters, charge method,
            // minimum meters, hours, rate and price IDs.
            if (isDurationApplicable)
            {
                rentalData = reservationApplicablePriceDetail;
            }
            else
            {
                rentalData = actualReservationApplicablePriceDetail;
            }
            // Minimum duration and grace period always come from the scheduled tier, whichever
            // tier was chosen above.
            reservationDetail.Reservation.MinDuration = reservationApplicablePriceDetail.MinDuration;

            if (!string.IsNullOrEmpty(reservationApplicablePriceDetail.MinDurationUnit))
            {
                // The unit name is parsed into RentalTypeDuration, ignoring case, and stored as a
                // short. A name that matches no member makes Enum.Parse throw, and that exception
                // ends in DataPortal_Execute's catch. An empty unit stores null.
                reservationDetail.Reservation.MinDurationUnit = Convert.ToInt16(Enum.Parse(typeof(EnumHelper.RentalTypeDuration), reservationApplicablePriceDetail.MinDurationUnit, true));
            }
            else
            {
                reservationDetail.Reservation.MinDurationUnit = null;
            }
            reservationDetail.Reservation.GracePeriod = reservationApplicablePriceDetail.GracePeriod;

            if (!string.IsNullOrEmpty(reservationApplicablePriceDetail.GracePeriodUnit))
            {
                reservationDetail.Reservation.GracePeriodUnit = Convert.ToInt16(Enum.Parse(typeof(EnumHelper.RentalTypeDuration), reservationApplicablePriceDetail.GracePeriodUnit, true));
            }
            else
            {
                reservationDetail.Reservation.GracePeriodUnit = null;
            }
            reservationDetail.Reservation.FreeMeter = rentalData.FreeMeter;
            reservationDetail.Reservation.ChargeMethod = rentalData.ChargeMethod;

            // Overwrites the RentalChargeTypeID chosen by SetChargeType with one derived from the
            // price entry's flags.
            SetReservationChargeType(reservationDetail, rentalPriceInfo.IsMeterBasedChargeType, rentalPriceInfo.IsDurationBasedChargeType);
            reservationDetail.Reservation.ApplicableDuration = applicableMinutes;
            reservationDetail.Reservation.ApplicableMeters = applicableMeters;
            reservationDetail.Reservation.MinMeter = rentalData.MinMeter;
            reservationDetail.Reservation.PerMeterCharge = rentalPriceInfo.PerMeterCharge;
            reservationDetail.Reservation.RentalHour = Convert.ToInt32(rentalData.RentalHour);
            reservationDetail.Reservation.RentalCharge = rentalData.RentalCharge;
            reservationDetail.Reservation.RentalPriceID = rentalData.RentalPriceID;
            reservationDetail.Reservation.RentalTypeID = rentalData.RentalTypeID;
            reservationDetail.Reservation.ApplicableRentalCharge = rentalData.RentalCharge;
            reservationDetail.Reservation.ApplicableMeterCharge = rentalPriceInfo.PerMeterCharge;
            reservationDetail.Reservation.Offset = reservationDetail.Offset;
            reservationDetail.Reservation.OperationalHour = rentalData.OperationalHour;

            // Requests five named lookup lists for both locations and the customer. The
            // other-charge and tax-charge lists supply the default charges added below.
            var reservationLookupCriteria = new ReservationLookupCriteria
            {
                LocationID = reservationDetail.Reservation.PickupLocationID,
                ReturnLocationID = reservationDetail.Reservation.ReturnLocationID,
                UserID = reservationDetail.Reservation.UserID,
                IsObsolete = null,
                ComboBoxName = new Csla.Core.MobileList<string>()
            };

            reservationLookupCriteria.ComboBoxName.Add("ReturnLocationList");
            reservationLookupCriteria.ComboBoxName.Add("LocationSettingsInfoList");
            reservationLookupCriteria.ComboBoxName.Add("LocationOtherChargeInfoList");
            reservationLookupCriteria.ComboBoxName.Add("LocationTaxChargeInfoList");
            reservationLookupCriteria.ComboBoxName.Add("ModificationChargesInfo");
            var reservationLookupInfo = ReservationLookupInfo.GetReservationLookupInfoByCriteria(reservationLookupCriteria);
            var modificationChargeList = new List<ReservationModificationsChargeInfo>();
            var allLocationOtherChargeList = new List<LocationOtherChargeInfo>();
            var allLocationTaxChargeList = new List<LocationTaxChargeInfo>();
            // Both charge lists start empty here, so the charges priced below are only the default
            // ones added from the lookup.
            reservationDetail.ReservationOtherChargeDetailList = new ReservationOtherChargeDetailList();
            reservationDetail.ReservationTaxChargeDetailList = new ReservationTaxChargeDetailList();

            if (reservationLookupInfo != null)
            {
                modificationChargeList = reservationLookupInfo.ModificationChargesInfo;
                if (reservationLookupInfo.LocationOtherChargeInfoList != null)
                {
                    // Sorted by OtherCharge before the defaults are added, which fixes their order
                    // in the reservation.
                    allLocationOtherChargeList = reservationLookupInfo.LocationOtherChargeInfoList.OrderBy(item => item.OtherCharge).ToList();
                    // add default other charge.
                    this.AddDefualtOtherCharge(reservationDetail, allLocationOtherChargeList);
                }
                if (reservationLookupInfo.LocationTaxChargeInfoList != null)
                {
                    allLocationTaxChargeList = reservationLookupInfo.LocationTaxChargeInfoList.OrderBy(item => item.TaxCharge).ToList();
                    // add default tax charge.
                    this.AddDefualtTaxCharge(reservationDetail, allLocationTaxChargeList);
                }
            }

            // Other charges must be computed before tax, because CalculateTaxCharge may include
            // OtherChargeAmount in its base.
            CalculateOtherCharge(reservationDetail, allLocationOtherChargeList);
            this.CalculateTaxCharge(reservationDetail);

            // Same sum as CalculateTotalCharge. For example, base 100, other 10, tax 12 and extra
            // meter 20 give 142.
            reservationDetail.Reservation.TotalCharge =
                reservationDetail.Reservation.BaseRentalCharge +
                reservationDetail.OtherChargeAmount +
                reservationDetail.TaxChargeAmount +
                reservationDetail.ExtraMeterChargeAmount;

            if (reservationDetail.ReservationAccountDetailList != null)
            {
                foreach (var reservationAccountList in reservationDetail.ReservationAccountDetailList)
                {
                    // Each account gets its share of the total: a 25 percent share of 142 is 35.5.
                    // The single account built by SetAccountAndDepartmentDetail carries 100
                    // percent.
                    reservationAccountList.ReservationAccount.TotalAmount = reservationDetail.Reservation.TotalCharge * reservationAccountList.ReservationAccount.SharePercentage / 100;
                }
            }
        }


        /// <summary>
        /// Calculates the amount for the taxcharge.
        /// </summary>
        private void CalculateTaxCharge(ReservationDetail reservationDetail)
        {
            // The tax base is the base rental plus the extra meter charge, plus other charges when
            // the pickup location's setting is YES. With base 100, extra 20 and other 10, the base
            // is 130 with the setting and 120 without it. Each tax line's amount comes from that
            // base with its unit and rate. The sum becomes TaxChargeAmount, and the total is
            // recomputed.
            bool isApplyTaxChargeAfterOtherCharge = ValidateApplyTaxChargeAfterOtherCharge(reservationDetail);
            if (reservationDetail != null && reservationDetail.ReservationTaxChargeDetailList != null)
            {
                foreach (ReservationTaxChargeDetail item in reservationDetail.ReservationTaxChargeDetailList)
                {
                    item.ReservationTaxCharge.Amount = CommonFunction.CalculateOtherChargeTaxCharge((reservationDetail.Reservation.BaseRentalCharge + reservationDetail.ExtraMeterChargeAmount + (isApplyTaxChargeAfterOtherCharge ? reservationDetail.OtherChargeAmount : 0)), item.ReservationTaxCharge.Unit, item.ReservationTaxCharge.Rate);
                }
                reservationDetail.TaxChargeAmount = reservationDetail.ReservationTaxChargeDetailList.Sum(reservationTaxChargeList => reservationTaxChargeList.ReservationTaxCharge.Amount);
                CalculateTotalCharge(reservationDetail);
            }
        }

        /// <summary>
        /// Validate Apply Tax Charge after other charge
        /// </summary>
        /// <param name="reservationDetail">The reservation detail</param>
        /// <returns></returns>
        private static bool ValidateApplyTaxChargeAfterOtherCharge(ReservationDetail reservationDetail)
        {
            // Searches the pickup location's settings for the named setting, trimming each setting
            // name and ignoring case. Its value is stored on the reservation, or null when the
            // setting is absent. Returns true only for YES in any case. Any exception is logged
            // and gives false.
            bool isApplyTaxChargeAfterOtherCharge = false;
            try
            {
                LocationSettingsList locationSettingList = LocationSettingsList.GetList(reservationDetail.Reservation.PickupLocationID);
                LocationSettings locationSetting = locationSettingList.FirstOrDefault(setting => setting.LocationSettingsName.Trim().Equals("Calculate Percentage After Applying Other Charge", StringComparison.OrdinalIgnoreCase));
                reservationDetail.Reservation.LocationSettingValue = locationSetting?.LocationSettingsValue;
                if (locationSetting != null && !string.IsNullOrEmpty(locationSetting.LocationSettingsValue))
                {
                    isApplyTaxChargeAfterOtherCharge = locationSetting.LocationSettingsValue.Equals("YES", StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception ex)
            {
                FASTER.Application.Common.Logger.Error(ex);
            }
            return isApplyTaxChargeAfterOtherCharge;
        }

        /// <summary>
        /// Calculates the amount for the othercharge.
        /// </summary>
        private void CalculateOtherCharge(ReservationDetail reservationDetail, List<LocationOtherChargeInfo> allLocationOtherChargeList)
        {
            // Each other charge is recomputed on base rental plus extra meter charge, replacing
            // the provisional amount set when it was added. Their sum becomes OtherChargeAmount,
            // and the total is recomputed. Skipped when either list is null.
            if (allLocationOtherChargeList != null && reservationDetail.ReservationOtherChargeDetailList != null)
            {
                foreach (ReservationOtherChargeDetail item in reservationDetail.ReservationOtherChargeDetailList)
                {
                    item.ReservationOtherCharge.Amount = CommonFunction.CalculateOtherChargeTaxCharge((reservationDetail.Reservation.BaseRentalCharge + reservationDetail.ExtraMeterChargeAmount), item.ReservationOtherCharge.Unit, item.ReservationOtherCharge.Rate);
                }
                reservationDetail.OtherChargeAmount = reservationDetail.ReservationOtherChargeDetailList.Sum(reservationOtherChargeItem => reservationOtherChargeItem.ReservationOtherCharge.Amount);
                CalculateTotalCharge(reservationDetail);
            }
        }

        /// <summary>
        /// Sets the reservation charge type.
        /// </summary>
        /// <param name="reservationDetail">The reservation detail.</param>
        /// <param name="isMeterBasedChargeType">if set to <c>true</c> [is meter based charge type].</param>
        /// <param name="isDurationBasedChargeType">if set to <c>true</c> [is duration based charge type].</param>
        private void SetReservationChargeType(ReservationDetail reservationDetail, bool isMeterBasedChargeType, bool isDurationBasedChargeType)
        {
            // Duration based wins whenever the price entry is duration based. Meter based applies
            // only when the entry is meter based and not duration based; otherwise None. Both the
            // reservation charge type and the rental charge type ID are set.
            if (isDurationBasedChargeType || (isMeterBasedChargeType && isDurationBasedChargeType))
            {
                reservationDetail.Reservation.ChargeType = (int)ReservationChargeType.DurationBased;
                reservationDetail.Reservation.RentalChargeTypeID = (int)EnumHelper.RentalChargeType.DurationBased;
            }
            else
            {
                if (isMeterBasedChargeType == true)
                {
                    reservationDetail.Reservation.ChargeType = (int)ReservationChargeType.EstimatedMeterBased;
                    reservationDetail.Reservation.RentalChargeTypeID = (int)EnumHelper.RentalChargeType.EstimatedMeterBased;
                }
                else
                {
                    reservationDetail.Reservation.ChargeType = (int)ReservationChargeType.None;
                    reservationDetail.Reservation.RentalChargeTypeID = (int)EnumHelper.RentalChargeType.None;
                }
            }
        }
        /// <summary>
        /// Adds the other charges of the pickup location that apply to all reservations.
        /// </summary>        
        private void AddDefualtOtherCharge(ReservationDetail reservationDetail, List<LocationOtherChargeInfo> allLocationOtherChargeList)
        {
            // Adds every charge that is flagged to apply to all reservations and belongs to the
            // pickup location; charges of other locations are skipped. Exceptions are logged and
            // rethrown, so they reach DataPortal_Execute's catch.
            try
            {
                if (reservationDetail != null && reservationDetail.Reservation != null && allLocationOtherChargeList != null && allLocationOtherChargeList.Count > 0)
                {
                    foreach (var item in allLocationOtherChargeList)
                    {
                        if (item.IsApplytoAllReservation && item.LocationID == reservationDetail.Reservation.PickupLocationID)
                        {
                            AddReservationOtherChargeDetail(reservationDetail, item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FASTER.Application.Common.Logger.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Adds the default location other charge.
        /// </summary>       
        private void AddReservationOtherChargeDetail(ReservationDetail reservationDetail, LocationOtherChargeInfo locationOtherChargeInfo)
        {
            // Builds one reservation other charge from a location charge, with Rate taken from the
            // location's Amount. The label is "Pick-up Location" when the charge belongs to the
            // pickup location, which holds for every charge AddDefualtOtherCharge passes in. This
            // amount uses the base rental only; CalculateOtherCharge replaces it later.
            try
            {
                if (reservationDetail != null && reservationDetail.Reservation != null && locationOtherChargeInfo != null)
                {
                    ReservationOtherChargeDetail reservationOtherChargeDetail = ReservationOtherChargeDetail.CreateNewChild();
                    reservationOtherChargeDetail.OtherChargeID = locationOtherChargeInfo.OtherChargeID;
                    reservationOtherChargeDetail.OtherChargeDescription = locationOtherChargeInfo.OtherChargeDesc;
                    reservationOtherChargeDetail.OtherCharge = locationOtherChargeInfo.OtherCharge;
                    reservationOtherChargeDetail.IsEdit = false;
                    if (locationOtherChargeInfo.LocationID == reservationDetail.Reservation.PickupLocationID)
                    {
                        reservationOtherChargeDetail.Location = "Pick-up Location";
                    }
                    else
                    {
                        reservationOtherChargeDetail.Location = "Return Location";
                    }
                    reservationOtherChargeDetail.ReservationOtherCharge = ReservationOtherCharge.CreateNewChild();
                    reservationOtherChargeDetail.ReservationOtherCharge.LocationOtherChargeID = locationOtherChargeInfo.LocationOtherChargeID;
                    reservationOtherChargeDetail.ReservationOtherCharge.CreatedUserID = GlobalContext.UserID;
                    reservationOtherChargeDetail.ReservationOtherCharge.ModifiedUserID = GlobalContext.UserID;
                    reservationOtherChargeDetail.ReservationOtherCharge.Unit = locationOtherChargeInfo.Unit;
                    reservationOtherChargeDetail.ReservationOtherCharge.Rate = locationOtherChargeInfo.Amount;
                    reservationOtherChargeDetail.ReservationOtherCharge.Amount = CommonFunction.CalculateOtherChargeTaxCharge(reservationDetail.Reservation.BaseRentalCharge, reservationOtherChargeDetail.ReservationOtherCharge.Unit, reservationOtherChargeDetail.ReservationOtherCharge.Rate);
                    reservationOtherChargeDetail.ReservationOtherCharge.IsApplyToAllReservation = locationOtherChargeInfo.IsApplytoAllReservation;
                    reservationDetail.ReservationOtherChargeDetailList.Add(reservationOtherChargeDetail);
                }
            }
            catch (Exception ex)
            {
                FASTER.Application.Common.Logger.Error(ex);
                throw;
            }
        }


        /// <summary>
        /// Adds the tax charges that apply to all reservations.
        /// </summary>        
        private void AddDefualtTaxCharge(ReservationDetail reservationDetail, List<LocationTaxChargeInfo> allLocationTaxChargeList)
        {
            // Unlike other charges, tax charges are not filtered by location: every one in the
            // lookup list flagged to apply to all reservations is added.
            // ReservationTaxChargeDetailList must already exist; CalculateTotalRentalCharge
            // creates it before calling this.
            try
            {
                if (reservationDetail != null && allLocationTaxChargeList != null && allLocationTaxChargeList.Count > 0)
                {
                    foreach (var item in allLocationTaxChargeList)
                    {
                        if (item.IsApplyToAllReservation)
                        {
                            AddReservationTaxChargeDetail(reservationDetail, item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FASTER.Application.Common.Logger.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Adds the default location Tax charge.       
        /// </summary>
        private void AddReservationTaxChargeDetail(ReservationDetail reservationDetail, LocationTaxChargeInfo locationTaxChargeInfo)
        {
            // Builds one reservation tax charge, with Rate taken from the location's Amount. Its
            // provisional amount uses the base rental only and is replaced by CalculateTaxCharge.
            try
            {
                if (locationTaxChargeInfo != null)
                {
                    ReservationTaxChargeDetail reservationTaxChargeDetail = ReservationTaxChargeDetail.CreateNewChild();
                    reservationTaxChargeDetail.TaxChargeID = locationTaxChargeInfo.TaxChargeID;
                    reservationTaxChargeDetail.TaxChargeDescription = locationTaxChargeInfo.TaxChargeDesc;
                    reservationTaxChargeDetail.TaxCharge = locationTaxChargeInfo.TaxCharge;
                    reservationTaxChargeDetail.IsEdit = false;
                    reservationTaxChargeDetail.ReservationTaxCharge = ReservationTaxCharge.CreateNewChild();
                    reservationTaxChargeDetail.ReservationTaxCharge.LocationTaxChargeID = locationTaxChargeInfo.LocationTaxChargeID;
                    reservationTaxChargeDetail.ReservationTaxCharge.CreatedUserID = GlobalContext.UserID;
                    reservationTaxChargeDetail.ReservationTaxCharge.ModifiedUserID = GlobalContext.UserID;
                    reservationTaxChargeDetail.ReservationTaxCharge.Unit = locationTaxChargeInfo.Unit;
                    reservationTaxChargeDetail.ReservationTaxCharge.Rate = locationTaxChargeInfo.Amount;
                    reservationTaxChargeDetail.ReservationTaxCharge.Amount = CommonFunction.CalculateOtherChargeTaxCharge(reservationDetail.Reservation.BaseRentalCharge, reservationTaxChargeDetail.ReservationTaxCharge.Unit, reservationTaxChargeDetail.ReservationTaxCharge.Rate);
                    reservationTaxChargeDetail.ReservationTaxCharge.IsApplyToAllReservation = locationTaxChargeInfo.IsApplyToAllReservation;
                    reservationDetail.ReservationTaxChargeDetailList.Add(reservationTaxChargeDetail);
                }
            }
            catch (Exception ex)
            {
                FASTER.Application.Common.Logger.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Calculates the Total Charge.
        /// </summary>
        /// <param name="reservationDetail">The reservation detail.</param>
        private void CalculateTotalCharge(ReservationDetail reservationDetail)
        {
            // Called again after each component changes, so TotalCharge follows the latest base,
            // other, tax and extra meter amounts.
            reservationDetail.Reservation.TotalCharge =
                                                                                    reservationDetail.Reservation.BaseRentalCharge +
                                                                                    reservationDetail.OtherChargeAmount +
                                                                                    reservationDetail.TaxChargeAmount +
                                                                                    reservationDetail.ExtraMeterChargeAmount;
        }

        /// <summary>
        /// Validates the model.
        /// </summary>
        private void ValidateModel(List<string> errorMessages)
        {
            // Collects every input problem into the list instead of stopping at the first, so the
            // caller receives all of them at once. Only the final total-charge check returns
            // early, and nothing follows it.
            string errorMessage = string.Empty;
            if (string.IsNullOrWhiteSpace(CustomerUserName))
            {
                errorMessages.Add(StringResource.CustomerUserNameRequired);
            }
            else if (CustomerUserName.ToString().StartsWith(" ") || CustomerUserName.ToString().EndsWith(" "))
            {
                // A name with a leading or trailing space is reported as an unknown user, not as a
                // format error.
                errorMessages.Add(StringResource.UserNotExist);
            }
            else if (CustomerUserName.Length > 100)
            {
                errorMessages.Add(StringResource.MaxCustomerUserName);
            }

            if (string.IsNullOrWhiteSpace(VinSerial))
            {
                errorMessages.Add(StringResource.VinSerialRequired);
            }
            else if (VinSerial.Length > 25)
            {
                errorMessages.Add(StringResource.MaxVinSerial);
            }
            if (string.IsNullOrWhiteSpace(Department))
            {
                errorMessages.Add(StringResource.DepartmentRequired);
            }
            else if (Department.Trim().Length > 10)
            {
                errorMessages.Add(StringResource.MaxDepartment);
            }
            if (string.IsNullOrWhiteSpace(AccountNumber))
            {
                errorMessages.Add(StringResource.AccountNumberRequired);
            }
            else if (AccountNumber.Length > 60)
            {
                errorMessages.Add(StringResource.MaxAccountNumber);
            }
            // IsValidDateTimeOffset takes the field label and gives back the message to report.
            // Comparisons with PickupDateTime are made only when both the field and PickupDateTime
            // are valid.
            if (!PickupDateTime.IsValidDateTimeOffset("Pickup Date Time", out errorMessage))
            {
                errorMessages.Add(errorMessage);
            }
            if (!ReturnDateTime.IsValidDateTimeOffset("Return Date Time", out errorMessage))
            {
                errorMessages.Add(errorMessage);
            }
            else if (PickupDateTime.IsValidDateTimeOffset("Pickup Date Time", out errorMessage))
            {
                // The return time may equal the pickup time but not precede it, and it must be
                // strictly before the current UTC time.
                if (ReturnDateTime.IsEarlierThan(PickupDateTime))
                {
                    errorMessages.Add(StringResource.ReturnDateTimeInvalidWithPickupDateTime);
                }
                if (ReturnDateTime.IsGreaterOrEqualThan(DateTime.UtcNow))
                {
                    errorMessages.Add(StringResource.ReturnDateTimegreaterthanorEqualCurrentDate);
                }
            }
            if (!DispatchedDateTime.IsValidDateTimeOffset("Dispatched Date Time", out errorMessage))
            {
                errorMessages.Add(errorMessage);
            }
            else if (PickupDateTime.IsValidDateTimeOffset("Pickup Date Time", out errorMessage))
            {
                // The dispatch time must be at or before the pickup time.
                if (!DispatchedDateTime.IsEarlierThanEqualTo(PickupDateTime))
                {
                    errorMessages.Add(StringResource.InvalidDispatchDateTime);
                }
            }
            // Checked even when either value failed validation above, so a return time later than
            // the actual return time is reported in every case.
            if (ReturnDateTime.IsGreaterThan(ActualReturnDateTime))
            {
                errorMessages.Add(StringResource.ReturnDateIsGreaterThanActual);
            }
            if (!ActualReturnDateTime.IsValidDateTimeOffset("Actual Return Date Time", out errorMessage))
            {
                errorMessages.Add(errorMessage);
            }
            else if (PickupDateTime.IsValidDateTimeOffset("Pickup Date Time", out errorMessage))
            {

                // The actual return may equal the pickup time but not precede it, and it must be
                // before the current UTC time.
                if (ActualReturnDateTime.IsEarlierThan(PickupDateTime))
                {
                    errorMessages.Add(StringResource.InvalidActualReturnDateTime);
                }
                if (ActualReturnDateTime.IsGreaterOrEqualThan(DateTime.UtcNow))
                {
                    errorMessages.Add(StringResource.ActualReturnDateTimegreaterthanorEqualCurrentDate);
                }
            }

            // Only CLOSED, ignoring case, is accepted; for example, "closed" passes.
            if (string.IsNullOrEmpty(ReservationStatus))
            {
                errorMessages.Add(StringResource.ReservationStatusIsRequired);
            }
            else if (ReservationStatus.ToUpper() != FASTER.MotorPool.Common.Enumeration.ReservationStatus.CLOSED.ToString().ToUpper())
            {
                errorMessages.Add(StringResource.InvalidReservationStatus);
            }
            if (string.IsNullOrEmpty(NoteSubject) && !string.IsNullOrEmpty(NoteBody))
            {
                errorMessages.Add(StringResource.NoteSubjecIsRequired);
            }
            else if (!string.IsNullOrEmpty(NoteSubject) && string.IsNullOrEmpty(NoteBody))
            {
                errorMessages.Add(StringResource.NoteBodyIsRequired);
            }
            decimal balAmount = 0;
            // decimal.TryParse uses the current culture here. This is the last check, so returning
            // here skips nothing else.
            if (!decimal.TryParse(TotalChargeActual, out balAmount))
            {
                errorMessages.Add(StringResource.TotalChargeInvalidFormatText); return;
            }
            else
            {
                try
                {
                    // The parsed amount is converted to precision 18 and scale 5. Any exception
                    // from the conversion is reported as the format error. An amount that fails
                    // the SqlDecimal IsPositive check, such as a negative one, is reported as an
                    // invalid value.
                    SqlDecimal checkAmount = SqlDecimal.ConvertToPrecScale(
                    new SqlDecimal(balAmount),
                    18,
                    5);

                    if (!checkAmount.IsNull && !checkAmount.IsPositive)
                    {
                        errorMessages.Add(StringResource.TotalChargeInvalidValueText);
                    }
                }
                catch (Exception)
                {
                    errorMessages.Add(StringResource.TotalChargeInvalidFormatText);
                }
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Identifies the CustomerUserName property. 
        /// </summary>
        public static readonly PropertyInfo<string> CustomerUserNameProperty = RegisterProperty<string>(p => p.CustomerUserName);
        /// <summary>
        /// Identifies the PickupLocationName property. 
        /// </summary>
        public static readonly PropertyInfo<string> PickupLocationNameProperty = RegisterProperty<string>(p => p.PickupLocationName);
        /// <summary>
        /// Identifies the PickupDateTime property. 
        /// </summary>
        public static readonly PropertyInfo<DateTimeOffset> PickupDateTimeProperty = RegisterProperty<DateTimeOffset>(p => p.PickupDateTime);
        /// <summary>
        /// Identifies the DispatchedDateTime property. 
        /// </summary>
        public static readonly PropertyInfo<DateTimeOffset> DispatchedDateTimeProperty = RegisterProperty<DateTimeOffset>(p => p.DispatchedDateTime);
        /// <summary>
        /// Identifies the ReturnLocationName property. 
        /// </summary>
        public static readonly PropertyInfo<string> ReturnLocationNameProperty = RegisterProperty<string>(p => p.ReturnLocationName);
        /// <summary>
        /// Identifies the ReturnDateTime property. 
        /// </summary>
        public static readonly PropertyInfo<DateTimeOffset> ReturnDateTimeProperty = RegisterProperty<DateTimeOffset>(p => p.ReturnDateTime);
        /// <summary>
        /// Identifies the ActualReturnDateTime property.
        /// </summary>
        public static readonly PropertyInfo<DateTimeOffset> ActualReturnDateTimeProperty = RegisterProperty<DateTimeOffset>(p => p.ActualReturnDateTime);

        /// <summary>
        /// Identifies the VinSerial property.
        /// </summary>
        public static readonly PropertyInfo<string> VinSerialProperty = RegisterProperty<string>(p => p.VinSerial);

        /// <summary>
        /// Identifies the DispatchMeterReading property. 
        /// </summary>
        public static readonly PropertyInfo<int> DispatchMeterReadingProperty = RegisterProperty<int>(p => p.DispatchMeterReading);
        /// <summary>
        /// Identifies the ReturnMeterReading property.
        /// </summary>
        public static readonly PropertyInfo<int> ReturnMeterReadingProperty = RegisterProperty<int>(p => p.ReturnMeterReading);
        /// <summary>
        /// Identifies the Department property.
        /// </summary>
        public static readonly PropertyInfo<string> DepartmentProperty = RegisterProperty<string>(p => p.Department);
        /// <summary>
        /// Identifies the AccountNumber property.
        /// </summary>
        public static readonly PropertyInfo<string> AccountNumberProperty = RegisterProperty<string>(p => p.AccountNumber);
        /// <summary>
        /// Identifies the NoteSubject property.
        /// </summary>
        public static readonly PropertyInfo<string> NoteSubjectProperty = RegisterProperty<string>(p => p.NoteSubject);
        /// <summary>
        /// Identifies the NoteBody property.
        /// </summary>
        public static readonly PropertyInfo<string> NoteBodyProperty = RegisterProperty<string>(p => p.NoteBody);
        /// <summary>
        /// Identifies the ReservationStatus property.
        /// </summary>
        public static readonly PropertyInfo<string> ReservationStatusProperty = RegisterProperty<string>(p => p.ReservationStatus);
        /// <summary>
        /// Identifies the TotalChargeActual property.
        /// </summary>
        public static readonly PropertyInfo<string> TotalChargeActualProperty = RegisterProperty<string>(p => p.TotalChargeActual);

        /// <summary>
        /// Receives a value only when a save returns a reservation; see the ReservationNumber
        /// property.
        /// </summary>
        public static readonly PropertyInfo<long?> ReservationNumberProperty = RegisterProperty<long?>(p => p.ReservationNumber);

        /// <summary>
        /// Registered like the input properties, so the error list is held as a managed field of
        /// the command.
        /// </summary>
        public static readonly PropertyInfo<List<string>> ErrorMessagesProperty = RegisterProperty<List<string>>(p => p.ErrorMessages);

        /// <summary>
        /// Registered the same way, so the warning list is also held as a managed field of the
        /// command.
        /// </summary>
        public static readonly PropertyInfo<List<string>> SuccessWithWarningMessagesProperty = RegisterProperty<List<string>>(p => p.SuccessWithWarningMessages);



        #endregion
    }
}
