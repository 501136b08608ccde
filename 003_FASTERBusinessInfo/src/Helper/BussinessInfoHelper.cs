/*
 * Static business rules used by maintenance, parts, vendor, fuel and accounting code: labor-shift
 * day checks and bitmasks, billable labor hours inside shift windows, warranty and vendor checks,
 * part-issue and labor cost arithmetic, and an outlier-trimmed average of past repair labor hours.
 * Most methods load CSLA info objects by ID, combine their fields and return a plain value.
 * Several catch exceptions, log them and fall back to false, null or zero, so such a result may
 * also mean a failed lookup. CalcLaborHours works through GetShiftDays, CalcShiftHours, IsShiftDay
 * and ShiftDateRange, and CalculateAverageLaborTime works through GetRepairsLaborHours,
 * GetAverageLaborTime, RemoveOutliersAndGetAverageLaborHours and GetMedian. The last four public
 * methods pass private CommandBase classes to DataPortal.Execute; each runs one stored procedure
 * on a tenant connection and exposes its scalar result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.BusinessInfo.Maintenance;
using FASTER.BusinessInfo.Part;
using FASTER.BusinessInfo.Fuel;
using FASTER.BusinessInfo.Vendor;
using FASTER.BusinessInfo.Accounting;

namespace FASTER.BusinessInfo.Helper
{
    /// <summary>
    /// Every member is static, so callers use the class as a namespace of helpers and never fetch
    /// an instance; the serializable CSLA base has no data of its own here.
    /// </summary>
    [Serializable]
    public class BussinessInfoHelper : ReadOnlyBase<BussinessInfoHelper>
    {
        /// <summary>
        /// Maps a DayOfWeek to the matching weekday flag of the shift record. For example,
        /// DayOfWeek.Wednesday returns IsLaborShiftWed.
        /// </summary>
        public static bool CheckLaborShift(FASTER.Application.TableLookup.TLLaborShiftInfo tLLaborShiftInfo, DayOfWeek dayOfWeek)
        {
            // All seven DayOfWeek values have a case below, so this default only stands for a
            // value outside the enum.
            bool isLaborShiftDay = false;

            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                    isLaborShiftDay = tLLaborShiftInfo.IsLaborShiftMon;
                    break;
                case DayOfWeek.Tuesday:
                    isLaborShiftDay = tLLaborShiftInfo.IsLaborShiftTue;
                    break;
                case DayOfWeek.Wednesday:
                    isLaborShiftDay = tLLaborShiftInfo.IsLaborShiftWed;
                    break;
                case DayOfWeek.Thursday:
                    isLaborShiftDay = tLLaborShiftInfo.IsLaborShiftThu;
                    break;
                case DayOfWeek.Friday:
                    isLaborShiftDay = tLLaborShiftInfo.IsLaborShiftFri;
                    break;
                case DayOfWeek.Saturday:
                    isLaborShiftDay = tLLaborShiftInfo.IsLaborShiftSat;
                    break;
                case DayOfWeek.Sunday:
                    isLaborShiftDay = tLLaborShiftInfo.IsLaborShiftSun;
                    break;
            }
            return isLaborShiftDay;
        }

        /// <summary>
        /// Packs the seven weekday flags and the overtime flag into an integer, with Monday as the
        /// highest bit (128) and ChargeOverTime as the lowest (1). A Monday-to-Friday shift without
        /// overtime gives 128+64+32+16+8 = 248, and all eight flags set give 255.
        /// </summary>
        public static int CalculateLaborShiftBitMask(FASTER.Application.TableLookup.TLLaborShiftInfo tLLaborShiftInfo)
        {
            int result = 0;
            // The leading "0" sits at index 0, and the loop below never reads it because j stops
            // one short of the length; the string ends up nine characters long.
            var bits = new StringBuilder("0");

            bits.Append(tLLaborShiftInfo.IsLaborShiftMon ? "1" : "0");
            bits.Append(tLLaborShiftInfo.IsLaborShiftTue ? "1" : "0");
            bits.Append(tLLaborShiftInfo.IsLaborShiftWed ? "1" : "0");
            bits.Append(tLLaborShiftInfo.IsLaborShiftThu ? "1" : "0");
            bits.Append(tLLaborShiftInfo.IsLaborShiftFri ? "1" : "0");
            bits.Append(tLLaborShiftInfo.IsLaborShiftSat ? "1" : "0");
            bits.Append(tLLaborShiftInfo.IsLaborShiftSun ? "1" : "0");
            bits.Append(tLLaborShiftInfo.IsLaborShiftChargeOverTime ? "1" : "0");

            // i is fixed at the string length (9) and j runs from 1 to 8. Character i-j is
            // weighted 2^(j-1), so the last character (overtime) counts 1, Sunday 2, Saturday 4,
            // and so on up to Monday at 128.
            for (int i = bits.Length, j = 1; j < i; j++)
            {
                result += Convert.ToInt32(bits.ToString().Substring(i - j, 1)) * Convert.ToInt32(Math.Pow(2, j - 1));
            }

            return result;
        }

        /// <summary>
        /// Copies the seven weekday flags into a plain ShiftDays object, which IsShiftDay reads
        /// while CalcLaborHours walks day by day.
        /// </summary>
        public static ShiftDays GetShiftDays(FASTER.Application.TableLookup.TLLaborShiftInfo tLLaborShiftInfo)
        {
            return new ShiftDays
            {
                Sun = tLLaborShiftInfo.IsLaborShiftSun,
                Mon = tLLaborShiftInfo.IsLaborShiftMon,
                Tue = tLLaborShiftInfo.IsLaborShiftTue,
                Wed = tLLaborShiftInfo.IsLaborShiftWed,
                Thu = tLLaborShiftInfo.IsLaborShiftThu,
                Fri = tLLaborShiftInfo.IsLaborShiftFri,
                Sat = tLLaborShiftInfo.IsLaborShiftSat
            };
        }

        /// <summary>
        /// A simple holder of one flag per weekday, detached from the shift record.
        /// </summary>
        public class ShiftDays
        {
            public bool Sun { get; set; }
            public bool Mon { get; set; }
            public bool Tue { get; set; }
            public bool Wed { get; set; }
            public bool Thu { get; set; }
            public bool Fri { get; set; }
            public bool Sat { get; set; }
        }

        /// <summary>
        /// Counts the seconds of work between laborStart and laborEnd that fall inside the shift's
        /// daily windows and returns them as hours. When chargeOvertime is false, every second is
        /// counted. For example, with an 08:00 to 16:00 shift on weekdays, a Monday job from 15:00
        /// to 17:00 with chargeOvertime true yields 3600 seconds, so 1.0 hours.
        /// </summary>
        public static double CalcLaborHours(FASTER.Application.TableLookup.TLLaborShiftInfo tLLaborShiftInfo, DateTime laborStart, DateTime laborEnd, bool chargeOvertime)
        {
            var shiftDays = GetShiftDays(tLLaborShiftInfo);
            // Shift length in hours; for a window that crosses midnight, CalcShiftHours takes the
            // start back one day first.
            var shiftHours = CalcShiftHours(tLLaborShiftInfo.LaborShiftStartTime, tLLaborShiftInfo.LaborShiftEndTime);
            var ranges = new List<ShiftDateRange>();

            // The first window opens the day before laborStart, at the shift's start time, so that
            // an overnight shift that began the previous evening still covers work done early in
            // the morning.
            var startDate = laborStart.AddDays(-1);
            startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, 
                tLLaborShiftInfo.LaborShiftStartTime.Hour, tLLaborShiftInfo.LaborShiftStartTime.Minute, tLLaborShiftInfo.LaborShiftStartTime.Second);

            // Builds one window per calendar day from that starting point until a window would
            // open after laborEnd.
            for (; startDate <= laborEnd; startDate = startDate.AddDays(1))
            {
                // Windows are kept only for enabled weekdays. When chargeOvertime is false, every
                // day gets a window, so overtime days are not filtered out.
                if (IsShiftDay(shiftDays, startDate.DayOfWeek) || chargeOvertime.Equals(false))
                {
                    // Each window lasts shiftHours from its start. ShiftDateRange treats it as
                    // half-open, so its end instant belongs to the next window.
                    ranges.Add(new ShiftDateRange(startDate, startDate.AddHours(shiftHours)));
                }
            }

            int shiftSeconds = 0;

            // Steps one second at a time from laborStart up to, but not including, laborEnd. A
            // fraction of a second left over at the end is not counted, and if laborEnd is not
            // after laborStart the loop body never runs and the result is 0.
            for (; laborStart < laborEnd; laborStart = laborStart.AddSeconds(1))
            {
                foreach (var range in ranges)
                {
                    // When chargeOvertime is false, the first range matches every second, so the
                    // result equals the whole elapsed time in seconds.
                    if (range.IsInRange(laborStart) || chargeOvertime.Equals(false))
                    {
                        shiftSeconds++;
                        // Leaving the loop after the first match stops a second being counted
                        // twice where two windows overlap.
                        break;
                    }
                }
            }

            // The total is built from whole seconds, so the result in hours has second precision;
            // 5400 seconds returns 1.5.
            var costDuration = new TimeSpan(0, 0, shiftSeconds);
            return costDuration.TotalHours;
        }

        /// <summary>
        /// Same weekday-to-flag mapping as CheckLaborShift, applied to a ShiftDays copy rather than
        /// to the shift record.
        /// </summary>
        private static bool IsShiftDay(ShiftDays shiftDays, DayOfWeek dayOfWeek)
        {
            bool _isShiftDay = false;

            switch (dayOfWeek)
            {
                case DayOfWeek.Sunday:
                    _isShiftDay = shiftDays.Sun;
                    break;
                case DayOfWeek.Monday:
                    _isShiftDay = shiftDays.Mon;
                    break;
                case DayOfWeek.Tuesday:
                    _isShiftDay = shiftDays.Tue;
                    break;
                case DayOfWeek.Wednesday:
                    _isShiftDay = shiftDays.Wed;
                    break;
                case DayOfWeek.Thursday:
                    _isShiftDay = shiftDays.Thu;
                    break;
                case DayOfWeek.Friday:
                    _isShiftDay = shiftDays.Fri;
                    break;
                case DayOfWeek.Saturday:
                    _isShiftDay = shiftDays.Sat;
                    break;
            }
            return _isShiftDay;
        }

        /// <summary>
        /// Returns the shift length in hours from two DateTime values, of which only the time of
        /// day is compared.
        /// </summary>
        private static double CalcShiftHours(DateTime shiftStart, DateTime shiftEnd)
        {
            // An end time of day at or before the start time means the shift crosses midnight, and
            // an equal start and end means a full 24 hours. With 22:00 and 06:00 on the same date,
            // the start moves back a day and the result is 8.
            if (shiftEnd.TimeOfDay <= shiftStart.TimeOfDay)
            {
                shiftStart = shiftStart.AddDays(-1);
            }
            // The subtraction uses the full DateTime values, so the result is only the shift
            // length when both carry the same date.
            return (shiftEnd - shiftStart).TotalHours;
        }

        /// <summary>
        /// A half-open time interval [Start, End) that CalcLaborHours uses to test single seconds.
        /// </summary>
        public class ShiftDateRange
        {
            /// <summary>
            /// Start and End have no access modifier, so they are private and can only be set
            /// through the constructor.
            /// </summary>
            DateTime Start { get; set; }
            DateTime End { get; set; }

            public ShiftDateRange(DateTime start, DateTime end)
            {
                Start = start;
                End = end;
            }
            public bool IsInRange(DateTime date)
            {
                // A moment equal to End is outside the range, so two back-to-back windows never
                // both contain the same moment.
                return date >= Start && date < End;
            }
        }

        /// <summary>
        /// This function truncates seconds to have the date formatted as yyyy/MM/dd hh:mm to be used in all
        /// comparison of the dates
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static DateTime Truncate(DateTime dateTime)
        {
            // Removes the remainder of ticks below a whole minute. For example, 10:15:42.5 becomes
            // 10:15:00.000, and a value already on a minute boundary is returned unchanged.
            return dateTime.AddTicks(-(dateTime.Ticks % TimeSpan.TicksPerMinute));
        }

        public static decimal CalculateHours(DateTime startDate, DateTime endDate)
        {
            // Returns a negative value when endDate is before startDate. For example, 09:00 to
            // 11:30 gives 2.5.
            return Convert.ToDecimal((endDate.Subtract(startDate)).TotalHours);
        }

        /// <summary>
        /// Returns the IDs of every other labor shift whose window contains currentTime.
        /// currentTime must use the same decimal scale as Function.TimeToDecimal, and both bounds
        /// count as inside.
        /// </summary>
        public static List<int> GetOverlappedTlLaborShiftIDList(decimal currentTime,int laborShiftID)
        {
            List<int> tlLaborShiftIDList = new List<int>();
            // Loads the full shift list each call, using the false argument, and filters it in
            // memory.
            TLLaborShiftInfoList tlLaborShiftInfoList = TLLaborShiftInfoList.GetInfoList(false);

            foreach (FASTER.Application.TableLookup.TLLaborShiftInfo tlLaborShiftInfo in tlLaborShiftInfoList)
            {
                decimal laborShiftStart = Function.TimeToDecimal(tlLaborShiftInfo.LaborShiftStartTime);
                decimal laborShiftEnd = Function.TimeToDecimal(tlLaborShiftInfo.LaborShiftEndTime);

                // An end at or before the start is read as crossing midnight, so 24 is added to
                // the end. A shift from 22 to 6 becomes 22 to 30: a currentTime of 23 matches, but
                // 2 does not, because currentTime itself is never shifted.
                if (laborShiftStart >= laborShiftEnd)
                {
                    laborShiftEnd = 24 + laborShiftEnd;
                }
                // The shift passed in as laborShiftID is always left out, so a shift never counts
                // as overlapping itself.
                if ((tlLaborShiftInfo.LaborShiftID != laborShiftID) && (currentTime >= laborShiftStart) && (currentTime <= laborShiftEnd))
                {
                    tlLaborShiftIDList.Add(tlLaborShiftInfo.LaborShiftID);
                }
            }

            return tlLaborShiftIDList;
        }

        /// <summary>
        /// Decides whether a repair on a work order's asset should be treated as under warranty.
        /// Every path inside the try returns false. The only true comes from the catch, when a
        /// data-portal failure carries the warranty-history lookup message.
        /// </summary>
        public static bool CheckUnderWarranty(int repairGroupComponentActionID , int repairReasonID, int documentID)
        {
            try
            {
                // Resolves the repair component through the component-action ID, because the
                // warranty type is stored on the component rather than on the action.
                var repairGroupComponentInfo = FASTER.Application.TableLookup.TLRepairGroupComponentInfo.GetInfo(
                    FASTER.Application.TableLookup.TLRepairGroupComponentActionInfo.GetInfo(repairGroupComponentActionID: repairGroupComponentActionID).RepairGroupComponentID);
                var workOrderInfo = FASTER.BusinessInfo.Maintenance.WorkOrderInfo.GetInfo(documentID);
                // A component without a warranty type is never under warranty.
                if (repairGroupComponentInfo.AssetWarrantyTypeID != null)
                {
                    // The asset must hold a warranty of the component's type; otherwise the result
                    // is false.
                    if (FASTER.BusinessInfo.Asset.AssetWarrantyInfo.GetInfoByAssetIDWithWarrantyTypeID(workOrderInfo.AssetID, Convert.ToInt32(repairGroupComponentInfo.AssetWarrantyTypeID)) != null)
                    {
                        // Any cycle state other than AssetUnderWarranty.NoCycle returns false
                        // here.
                        if (FASTER.BusinessInfo.Asset.AssetWarrantyInfo.IsAssetUnderWarranty(workOrderInfo.AssetID) != AssetUnderWarranty.NoCycle)
                        {
                            return false;
                        }
                        // If a warranty history record exists for the repair reason, the result is
                        // false.
                        if (FASTER.Application.TableLookup.TLWarrantyHistoryInfo.GetInfo(repairReasonID) != null)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    return false;
                }

            }
            catch (DataPortalException ex)
            {
                // The nested message decides the outcome: the warranty-history lookup message
                // gives true, the asset-warranty lookup message gives false, and any other failure
                // is thrown again to the caller. Both InnerException levels must be present for
                // this check to run.
                if (ex.InnerException.InnerException.Message.Equals(ExceptionResources.TLWarrantyHistoryInfoGet))
                {
                    return true;
                }
                else if (ex.InnerException.InnerException.Message.Equals(ExceptionResources.AssetWarrantyInfoGet))
                {
                    return false;
                }
                else
                {
                    throw ex;
                }
            }
            // Only reached when the repair-reason check finds no warranty history record.
            return false;
        }

        public static int GetDefaultUnitID()
        {
            // The default unit is the one looked up by the StringResources.Each name; its ID is
            // returned.
            return TLUnitInfo.GetInfo(StringResources.Each, true).UnitID;
        }

        public static bool IsValidVendorCategory(int orderID, string vendorCategory)
        {
            // Resolves the vendor through the order, so orderID must belong to an existing order.
            VendorInfo vendorInfo = VendorInfo.GetInfo(OrderInfo.GetInfo(orderID, false).VendorID);
            // Uses Contains rather than equality, so the check passes when vendorCategory appears
            // anywhere in the vendor's category value.
            if (vendorInfo.VendorCategory.Contains(vendorCategory))
            {
                return true;
            }
            return false;
        }

        public static bool IsValidVendorStatus(int orderID)
        {
            VendorInfo vendorInfo = VendorInfo.GetInfo(OrderInfo.GetInfo(orderID, false).VendorID);
            // Exact Equals against StringResources.Active, so a status that differs only in case
            // does not pass.
            if (vendorInfo.VendorStatus.Equals(StringResources.Active))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when purchaseOrderID appears among the vendor's purchase orders that are current as
        /// of today's local date.
        /// </summary>
        public static bool IsValidVendorPurchaseOrder(int vendorID, int purchaseOrderID)
        {
            // The Select projection is never enumerated for its values; only the count of matches
            // is used below.
            var list = PurchaseOrderNumberInfoList.GetCurrentInfoList(vendorID: vendorID, filteringDate: Function.GetCurrentLocalDate(), havingBudgetLineItemAccountNumber: false, availableAmount: null, havingAvailablePurchaseOrders: null).
                Where(purchaseOrderNumberInfo => purchaseOrderNumberInfo.PurchaseOrderID == purchaseOrderID).
                Select(purchaseOrderNumberInfo => purchaseOrderNumberInfo.PurchaseOrderID);
            if (list.Count() > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the order has a purchase order ID that parses as an integer and
        /// that purchase order has an available amount above zero. An order with no purchase order
        /// returns false.
        /// </summary>
        public static bool IsValidVendorPurchaseOrderInsufficientAmount(int orderID)
        {
            OrderInfo orderInfo = OrderInfo.GetInfo(orderID, false);
            int orderPurchaseOrderID = 0;
            if (orderInfo.PurchaseOrderID != null)
            {
                // The nullable ID is converted through its text form, so a value that does not
                // parse leaves orderPurchaseOrderID at 0 and the method returns false.
                if (Int32.TryParse(orderInfo.PurchaseOrderID.ToString(), out orderPurchaseOrderID))
                {
                    if (PurchaseOrderNumberInfo.GetInfo(orderPurchaseOrderID).AvailableAmount > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when creditCardID is among the vendor's credit cards current as of today's local
        /// date. Passing null for isObsolete leaves that filter unset.
        /// </summary>
        public static bool IsValidVendorCreditCard(int vendorID, int creditCardID)
        {
            var list = CreditCardVendorInfoList.GetInfoList(vendorID: vendorID, filterDate: Function.GetCurrentLocalDate(), isObsolete: null).
               Where(creditCardVendorInfo => creditCardVendorInfo.CreditCardID == creditCardID).
               Select(creditCardVendorInfo => creditCardVendorInfo.CreditCardID);
            if (list.Count() > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether manual fuel transactions for a vendor must validate the employee number.
        /// The vendor's fuel import configuration wins when it exists; otherwise the application
        /// setting is used, and failing that the answer is false.
        /// </summary>
        public static bool IsFuelManualTransactionValidateEmployee(int vendorID)
        {
            FuelImportConfigurationInfo fuelImportConfigurationInfo = null;

            try
            {
                // A failed lookup is only logged as a warning and leaves the configuration null,
                // so the code falls back to the application setting.
                fuelImportConfigurationInfo = FuelImportConfigurationInfo.GetInfo(null, vendorID: vendorID);
            }
            catch (Exception ex)
            {
                FasterExceptionHandler.Instance.LogWarning(ex, ExceptionResources.FuelImportConfigurationInfoGet);
            }

            if (fuelImportConfigurationInfo == null)
            {
                bool isFuelValidateEmployeeNumber = false;

                try
                {
                    // The setting value is converted with Convert.ToBoolean; a missing or
                    // non-boolean value goes to the catch and leaves the result false.
                    isFuelValidateEmployeeNumber = Convert.ToBoolean(Application.FieldConfiguration.ApplicationSettingsInfo.GetInfo(ApplicationSetting.FuelValidateEmployeeNumber).Value);
                }
                catch (Exception ex)
                {
                    FasterExceptionHandler.Instance.LogWarning(ex, ExceptionResources.ApplicationSettingsInfoGet);
                }
                return isFuelValidateEmployeeNumber;
            }

            // Only reached when a vendor-specific configuration was found.
            return fuelImportConfigurationInfo.IsValidateEmployeeNumber;
        }

        /// <summary>
        /// Returns the vendor's purchase-order payment category record, or null when the vendor has
        /// none or the lookup fails. Failures are only logged.
        /// </summary>
        public static VendorPaymentCategoryInfo GetVendorPaymentCategoryInfo(int vendorID)
        {
            VendorPaymentCategoryInfo vendorPayemntCategoryInfo = null;

            try
            {
                // Checks existence first, so GetInfo is only called for a vendor that has a
                // purchase-order payment category.
                if (VendorPaymentCategoryInfo.IsExists(vendorID: vendorID, paymentCategoryID: (int)InvoiceCategory.PurchaseOrder))
                {
                    vendorPayemntCategoryInfo = VendorPaymentCategoryInfo.GetInfo(vendorID: vendorID, paymentCategoryID: (int)InvoiceCategory.PurchaseOrder);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            return vendorPayemntCategoryInfo;
        }

        /// <summary>
        /// Total cost of one part issue: net quantity times unit cost, plus shipping, tax and every
        /// other charge. Every sum is rounded to 3 decimals away from zero. Any exception is logged
        /// and gives 0.
        /// </summary>
        public static decimal CalculatePartIssueCost(int partsIssueID)
        {
            try
            {
                decimal otherChargeCost = decimal.Zero;
                PartsIssueInfo partsIssueInfo = PartsIssueInfo.GetInfo(partsIssueID);
                // Each other charge adds Qty times UnitCost plus its TaxCost, and the running
                // total is rounded after every charge. For example, 1 × 3.00 + 0.24 adds 3.24.
                foreach (PartIssueOtherChargeInfo PartIssueOtherChargeInfo in partsIssueInfo.PartIssueOtherChargeInfoList)
                {
                    otherChargeCost = Math.Round(otherChargeCost + (PartIssueOtherChargeInfo.Qty * PartIssueOtherChargeInfo.UnitCost) + PartIssueOtherChargeInfo.TaxCost, 3, MidpointRounding.AwayFromZero);
                }
                // With NetIssuedQty 2, UnitCost 10.5, ShippingCost 1, TaxCost 0.84 and other
                // charges 3.24, the total is 21 + 1 + 0.84 + 3.24 = 26.08.
                return Math.Round((partsIssueInfo.NetIssuedQty * partsIssueInfo.UnitCost) + partsIssueInfo.ShippingCost + partsIssueInfo.TaxCost + otherChargeCost, 3, MidpointRounding.AwayFromZero);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            // Reached only after a logged exception, so a cost of 0 may also mean the issue could
            // not be loaded.
            return 0;
        }

        /// <summary>
        /// Cost of one labor record. Flat-rate labor uses its flat-rate record; otherwise regular
        /// hours are charged at the hourly rate and overtime hours use the multiplier when it is
        /// above zero. Errors are logged and return 0.
        /// </summary>
        public static decimal CalculateLaborCost(int laborID)
        {
            try
            {
                LaborInfo laborInfo = LaborInfo.GetInfo(laborID);
                if (laborInfo.RateTypeID.Equals((int)RateType.FlatRate))
                {
                    LaborFlatRateInfo laborFlatRateInfo = LaborFlatRateInfo.GetInfo(laborID);
                    // A flat rate is either a fixed amount or a factor applied to the hourly rate.
                    // Both are rounded to 3 decimals with the default midpoint-to-even rounding.
                    if (laborFlatRateInfo.LaborFlatRateTypeID == (int)LaborFlatRateType.RateInAmount)
                    {
                        return Math.Round(laborFlatRateInfo.Rate, 3);
                    }
                    else
                    {
                        // For example, an hourly rate of 40 and a flat-rate factor of 1.5 give 60.
                        return Math.Round(laborInfo.HourlyRate * laborFlatRateInfo.Rate, 3);
                    }
                }
                else
                {
                    if (laborInfo.OvertimeMultiplier > 0)
                    {
                        // Hours 8, OvertimeHours 2, HourlyRate 20 and multiplier 1.5 give 160 + 60
                        // = 220. This branch is not rounded.
                        return (laborInfo.Hours * laborInfo.HourlyRate) + (laborInfo.OvertimeHours * laborInfo.HourlyRate * laborInfo.OvertimeMultiplier);
                    }
                    else
                    {
                        // A multiplier of zero or below bills overtime at the plain rate: the same
                        // example gives (8 + 2) × 20 = 200.
                        return (laborInfo.Hours + laborInfo.OvertimeHours) * laborInfo.HourlyRate;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            // Only reached after a logged exception.
            return 0;
        }

        /// <summary>
        /// Sums the cost of the quantity still left on each issued transaction, priced from the
        /// receipt it came from, including per-unit shipping and tax and the receipt's other
        /// charges. oldReceiveQty, when nonzero and different from the receipt quantity, replaces
        /// the receipt quantity as the divisor for other-charge tax. An empty list returns 0.
        /// </summary>
        public static decimal GetTotalOldPartIssueCost(TransactionInfoList partIssueTransactionInfoList, decimal oldReceiveQty)
        {
            decimal totalCost = 0;
            decimal totoalOtherCost = 0;
            decimal totalTaxCost = 0;
            decimal otherTotalTaxCost = 0;

            foreach (TransactionInfo item in partIssueTransactionInfoList)
            {
                // Each issue entry points to its receipt transaction, which holds the unit cost,
                // shipping, tax and quantity used for pricing. A receipt Qty of zero makes the
                // divisions below throw.
                TransactionInfo dr = TransactionInfo.GetInfo(Convert.ToInt32(item.ReceiptTransactionID));

                // For example, a receipt with UnitCost 5, Qty 10, Shipping 2 and TaxCost 1, with
                // QtyLeft 4, adds 4 × (5 + 0.2 + 0.1) = 21.2.
                totalCost = totalCost + (dr.UnitCost * item.QtyLeft + (dr.Shipping / dr.Qty) * item.QtyLeft + (dr.TaxCost / dr.Qty) * item.QtyLeft);
                foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in TransactionOtherChargeInfoList.GetInfoList(dr.TransactionID))
                {
                    // Other-charge unit cost is multiplied by QtyLeft directly, with no division
                    // by the receipt quantity.
                    totoalOtherCost = totoalOtherCost + (transactionOtherChargeInfo.UnitCost * item.QtyLeft);

                    // When oldReceiveQty is 0 or equal to the receipt quantity, both branches
                    // divide by the same receipt quantity.
                    if (oldReceiveQty != 0 && oldReceiveQty != dr.Qty)
                    {
                        otherTotalTaxCost = otherTotalTaxCost + (transactionOtherChargeInfo.TaxCost / oldReceiveQty * item.QtyLeft);

                    }
                    else
                    {
                        otherTotalTaxCost = otherTotalTaxCost + (transactionOtherChargeInfo.TaxCost / dr.Qty * item.QtyLeft);
                    }

                }
                // All three running totals are cumulative, so reassigning the sum on each pass
                // leaves the grand total after the last entry.
                totalTaxCost = totalCost + totoalOtherCost + otherTotalTaxCost;
            }

            return totalTaxCost;
        }

        /// <summary>
        /// Per-unit average cost for a receive line item: the average unit cost, plus tax and
        /// shipping spread over the total quantity, plus each other charge's unit cost and its tax
        /// spread over the same quantity.
        /// </summary>
        public static decimal GetAveragePartIssueCost(int recieveLineItemTransactionID)
        {
            decimal otherChargeCost = decimal.Zero;
            decimal otherChargeTax = decimal.Zero;
            decimal totalCost = decimal.Zero;

            AverageCostInfo averageCost = AverageCostInfo.GetInfo(transactionID: recieveLineItemTransactionID);
            // With a total quantity of 0, the base part stays 0, including the unit cost, and the
            // divisions are skipped.
            if (averageCost.TotalQty != 0)
            {
                // For example, UnitCost 5, TaxCost 2, Shipping 3 and TotalQty 10 give 5 + 0.2 +
                // 0.3 = 5.5.
                totalCost = (averageCost.UnitCost + (averageCost.TaxCost) / averageCost.TotalQty + (averageCost.Shipping) / averageCost.TotalQty);
            }

            if (averageCost.TransactionOtherChargeInfoList != null)
            {
                foreach (Part.TransactionOtherChargeInfo transactionOtherChargeInfo in averageCost.TransactionOtherChargeInfoList)
                {
                    // Other-charge unit cost is added even when the total quantity is 0; only its
                    // tax needs a nonzero divisor.
                    otherChargeCost = otherChargeCost + transactionOtherChargeInfo.UnitCost;

                    if (averageCost.TotalQty != 0)
                    {
                        otherChargeTax = otherChargeTax + (transactionOtherChargeInfo.TaxCost) / averageCost.TotalQty;
                    }
                }
            }
            return totalCost + otherChargeCost + otherChargeTax;
        }

        /// <summary>
        /// Prices a returned quantity against the issue entries that still have quantity left,
        /// starting from the last entry in the list and moving backwards. Each entry is priced at
        /// its receipt's per-unit cost, shipping, tax and other charges.
        /// </summary>
        public static decimal CalculateReturnItemCostForFIFO(TransactionInfoList partIssueTransactionInfoList, decimal CurrentReturnQty)
        {
            // Entries with nothing left are removed first, so they never take part of the return.
            var list = partIssueTransactionInfoList.Where(x => x.QtyLeft > 0).ToList();

            decimal returnCurrentQty = CurrentReturnQty;
            decimal totalOtherCost = 0;
            decimal totalOtherChargeTax = 0;
            decimal totalCost = 0;

            // The walk goes from the last element to the first. For entries [A with 3 left, B with
            // 2 left] and a return of 4, B supplies 2 and A supplies 2.
            for (int i = list.Count; i > 0; i--)
            {
                // Takes the smaller of what remains to be returned and the entry's QtyLeft. A
                // return larger than the total available only prices what is available.
                decimal qty = returnCurrentQty > list[i - 1].QtyLeft ? list[i - 1].QtyLeft : returnCurrentQty;

                TransactionInfo drTransactionInfo = TransactionInfo.GetInfo(Convert.ToInt32(list[i - 1].ReceiptTransactionID));

                // A receipt Qty of zero makes the per-unit shipping and tax divisions throw.
                totalCost = totalCost + qty * (drTransactionInfo.UnitCost + (drTransactionInfo.Shipping / drTransactionInfo.Qty) + (drTransactionInfo.TaxCost / drTransactionInfo.Qty));

                foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in TransactionOtherChargeInfoList.GetInfoList(drTransactionInfo.TransactionID))
                {
                    totalOtherCost = totalOtherCost + (transactionOtherChargeInfo.UnitCost * qty);
                    // Other-charge tax is spread over the receipt quantity and then multiplied by
                    // the quantity taken from this entry.
                    totalOtherChargeTax = totalOtherChargeTax + (transactionOtherChargeInfo.TaxCost / drTransactionInfo.Qty) * qty;
                }
                returnCurrentQty = returnCurrentQty - qty;

                // Stops as soon as the return is fully allocated. A CurrentReturnQty of 0 stops
                // after the first entry and contributes nothing.
                if (returnCurrentQty <= 0)
                {
                    break;
                }
            }
            return totalCost + totalOtherCost + totalOtherChargeTax;
        }


        /// <summary>
        /// Get Last WorkOrder with the same Repair
        /// </summary>
        /// <param name="repairGroupComponentActionID"></param>
        /// <returns></returns>
        public static string GetLastWorkOrderWithSameRepair(int repairGroupComponentActionID, int documentID, int repairID)
        {
            // Empty string is returned when the procedure gives no value.
            string value = string.Empty;
            // Uses the tenant connection manager, and both it and the command are disposed when
            // the block ends.
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper commandWrapper = connManager.CreateCommand(CommandType.StoredProcedure, "[Maint].[GetLastWorkOrderWithSameRepair]"))
                {
                    // A repairID of 0 means no specific repair: the lookup then goes by component
                    // action and document. Otherwise only the repair ID is sent.
                    if (repairID.Equals(0))
                    {
                        commandWrapper.Parameters.Add(connManager.CreateParameter("@p_RepairGroupComponentActionID", repairGroupComponentActionID));
                        commandWrapper.Parameters.Add(connManager.CreateParameter("@p_DocumentID", documentID));
                    }
                    else
                    {
                        commandWrapper.Parameters.Add(connManager.CreateParameter("@p_RepairID", repairID));
                    }

                    var retVal = commandWrapper.ExecuteScalar();

                    // A null scalar keeps the empty string. Convert.ToString also turns a database
                    // NULL into an empty string.
                    if (retVal != null)
                    {
                        value = Convert.ToString(retVal);
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Calculate Average Labour Time
        /// </summary>
        /// <param name="assetID"></param>
        /// <param name="repairGroupComponentActionID"></param>
        /// <returns></returns>
        public static Tuple<bool, int, int, decimal> CalculateAverageLaborTime(int assetID, int repairGroupComponentActionID)
        {
            // Returns (feature enabled, configured number of repairs, repairs actually found,
            // average hours). When the setting is off, the result is (false, 0, 0, 0).
            bool showAverageLaborTime = Convert.ToBoolean(Function.ApplicationSettings(ApplicationSetting.EnableAverageLaborTimeCalculation));
            int numberOfRepairs = 0;
            int totalRepairCount = 0;
            decimal averageLaborTime = 0;

            if (showAverageLaborTime)
            {
                // The configured count is passed on as the limit on how many past repairs the
                // query includes.
                numberOfRepairs = Convert.ToInt32(Function.ApplicationSettings(ApplicationSetting.NumberOfRepairsToInclude));
                List<decimal> laborHours = GetRepairsLaborHours(assetID: assetID, repairGroupComponentActionID: repairGroupComponentActionID, numberofRepairstoInclude: numberOfRepairs);
                totalRepairCount = laborHours.Count;

                // The average is only computed when at least one labor-hour value came back, which
                // keeps the empty list away from the outlier routine.
                if (totalRepairCount > 0)
                {
                    // The buffer setting is read as a percentage; 10 means the average is raised
                    // by 10%.
                    decimal bufferTimePercentage = Convert.ToDecimal(Function.ApplicationSettings(ApplicationSetting.BufferTimePercentage));
                    averageLaborTime = GetAverageLaborTime(laborHours, bufferTimePercentage);
                    // Rounded to one decimal with the default midpoint-to-even rounding, so 2.25
                    // becomes 2.2.
                    averageLaborTime = Math.Round(averageLaborTime, 1);
                }
            }
            Tuple<bool, int, int, decimal> result = Tuple.Create(showAverageLaborTime, numberOfRepairs, totalRepairCount, averageLaborTime);
            return result;
        }

        /// <summary>
        /// Fetches the labor hours of past repairs matching the action's group, component and
        /// action for the asset, using the grouping setting.
        /// </summary>
        static List<decimal> GetRepairsLaborHours(int assetID, int repairGroupComponentActionID, int numberofRepairstoInclude)
        {
            string match = Function.ApplicationSettings(ApplicationSetting.AverageLaborTimeGrouping);
            // This lookup sits outside the try, so its failure reaches the caller instead of the
            // handler below.
            TLRepairGroupComponentActionInfo tlRepairGroupComponentActionInfo = TLRepairGroupComponentActionInfo.GetInfo(repairGroupComponentActionID);

            try
            {
                return LaborInfoList.GetTotalLaborHours(assetID: assetID, repairGroupID: tlRepairGroupComponentActionInfo.RepairGroupID, repairComponentID: tlRepairGroupComponentActionInfo.RepairComponentID, repairActionID: tlRepairGroupComponentActionInfo.RepairActionID, averageLaborTimeGrouping: match, numberOfRepairsToInclude: numberofRepairstoInclude);
            }
            catch (Exception exception)
            {
                // The exception is passed to the shared handler with no labels, and an empty list
                // is returned, which leads the caller to report zero repairs.
                FasterExceptionHandler.Instance.HandleException(ex: exception, message: ExceptionResources.LaborInfoListGet, exceptionLabelTop: null, exceptionLabelBottom: null);
            }
            return new List<decimal>();
        }

        /// <summary>
        /// Calculate Average of Repair Labor Hours
        /// </summary>
        /// <param name="laborHours"></param>
        /// <param name="bufferTimePercentage"></param>
        /// <returns></returns>
        public static decimal GetAverageLaborTime(List<decimal> laborHours, decimal bufferTimePercentage)
        {
            /// Sort the result in Ascending Order
            laborHours = laborHours.OrderBy(x => x).ToList();
            // The trimmed average is raised by the buffer. For example, an average of 2.8 with a
            // 10% buffer gives 2.8 × 1.1 = 3.08. The ascending sort above is required, because the
            // quartile split assumes ordered data.
            return (RemoveOutliersAndGetAverageLaborHours(laborHours) * (1 + bufferTimePercentage / 100M));
        }

        /// <summary>
        /// Remove Outliers: below the lower fence and above the upper fence.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns> 
        static decimal RemoveOutliersAndGetAverageLaborHours(List<decimal> input)
        {

            // Expects a list sorted in ascending order with at least one value; an empty list
            // fails on input[0].
            int listSize = input.Count;

            // A single value, or all values equal, has no spread, so that value is the average.
            if (listSize == 1 || input.All(element => element == input.First()))
            {
                return (input[0]);
            }

            List<decimal> firstHalf;
            List<decimal> secondHalf;

            // Quartiles are the medians of the lower and upper halves. With an odd count, the
            // middle element belongs to neither half: for 5 values, the halves are indexes 0–1 and
            // 3–4.
            if (listSize % 2 == 0)
            {
                firstHalf = input.GetRange(0, listSize / 2);
                secondHalf = input.GetRange(listSize / 2, listSize / 2);
            }
            else
            {
                firstHalf = input.GetRange(0, listSize / 2);
                secondHalf = input.GetRange(listSize / 2 + 1, listSize / 2);
            }

            // Each half holds at least one value, because this point is only reached with two or
            // more values.
            decimal q1 = GetMedian(firstHalf);
            decimal q3 = GetMedian(secondHalf);

            // Equal quartiles mean the middle of the data has no spread, so q1 is returned without
            // trimming.
            if (q1 == q3)
            {
                return (q1);
            }

            // Standard 1.5 × IQR fences. For [2, 2, 3, 3, 4, 40], q1 = 2 and q3 = 4, so the fences
            // are -1 and 7; 40 is dropped and the average is 14 / 5 = 2.8.
            decimal iqr = q3 - q1;
            decimal lowerFence = q1 - 1.5M * iqr;
            decimal upperFence = q3 + 1.5M * iqr;

            // Both fences are exclusive, so a value exactly on a fence is dropped as well.
            var originalList = input.Where(x => x > lowerFence && x < upperFence).ToList();
            decimal count = originalList.Count;

            // If no value lies strictly between the fences, the upper fence itself is returned as
            // the average.
            if (count == 0)
            {
                return upperFence;
            }

            return originalList.Sum() / count;

        }

        /// <summary>
        /// Calculate Median
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        static decimal GetMedian(List<decimal> data)
        {
            // Median of an already sorted, non-empty list. An even count averages the two middle
            // values, so [1, 2, 4, 5] gives 3.
            if (data.Count % 2 == 0)
            {
                return (data[data.Count / 2] + data[(data.Count / 2) - 1]) / 2;
            }
            // An odd count takes the middle element: [1, 2, 9] gives 2.
            return data[data.Count / 2];
        }

        public static bool VeuLaborHoursIsExists(string veuBasedOn, string includeClosedDisposedAssets)
        {
            // DataPortal.Execute runs the command's DataPortal_Execute, possibly on the server
            // side, and returns the executed copy whose IsExist is read.
            return DataPortal.Execute<VeuLaborHoursIsExistsCommand>(new VeuLaborHoursIsExistsCommand(veuBasedOn, includeClosedDisposedAssets)).IsExist;
        }

        public static decimal GetVeuValue(int assetID)
        {
            // Returns the VEU value that the stored procedure gives for the asset; a null result
            // becomes 0.
            return DataPortal.Execute<GetVeuValueCommand>(new GetVeuValueCommand(assetID)).VeuValue;
        }

        public static int GetOverlapUnavailability(DateTime startDateTime, DateTime endDateTime, int maintShopID)
        {
            // Returns the procedure's integer result for the shop and period; the start and end
            // are converted to UTC inside the command.
            return DataPortal.Execute<GetOverlapUnavailabilityCommand>(new GetOverlapUnavailabilityCommand(startDateTime, endDateTime, maintShopID)).OverlapUnavailability;
        }

        public static int GetLastStatementID()
        {
            // Returns the procedure's integer result, or 0 when the result is null.
            return DataPortal.Execute<GetLastStatementIDCommand>(new GetLastStatementIDCommand()).LastStatementID;
        }

        #region "Commands"
        /// <summary>
        /// Carries the two filter strings to the data portal and brings back whether the procedure
        /// returned any value.
        /// </summary>
        [Serializable()]
        private class VeuLaborHoursIsExistsCommand : CommandBase<VeuLaborHoursIsExistsCommand>
        {
            #region Variable
            /// <summary>
            /// Readonly fields are set once in the constructor and serialized with the command, so
            /// they reach DataPortal_Execute.
            /// </summary>
            private readonly String _veuBasedOn;
            private readonly String _includeClosedDisposedAssets;
            /// <summary>
            /// Set on the data-portal side and read through IsExist after Execute returns.
            /// </summary>
            private bool _isExist;
            #endregion

            #region Properties
            public Boolean IsExist
            {
                get
                {
                    return _isExist;
                }
            }
            #endregion

            #region Constructor
            public VeuLaborHoursIsExistsCommand(string veuBasedOn, string includeClosedDisposedAssets)
            {
                _isExist = false;
                _veuBasedOn = veuBasedOn;
                _includeClosedDisposedAssets = includeClosedDisposedAssets;
            }
            #endregion

            #region DataPortal Methods
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper commandWrapper = connManager.CreateCommand(CommandType.StoredProcedure, "accounting.VeuLaborHoursIsExists"))
                    {
                        commandWrapper.Parameters.Add(connManager.CreateParameter("@p_VeuBasedOn", _veuBasedOn));
                        commandWrapper.Parameters.Add(connManager.CreateParameter("@p_IncludeClosedDisposedAssets", _includeClosedDisposedAssets));
                        // Existence is true whenever the scalar result is not null; the value
                        // itself is never inspected.
                        _isExist = !object.Equals(commandWrapper.ExecuteScalar(), null);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Get Asset VEU Value
        /// </summary>
        [Serializable()]
        private class GetVeuValueCommand : CommandBase<GetVeuValueCommand>
        {
            #region Variable
            /// <summary>
            /// Filled by DataPortal_Execute and read through VeuValue after the command returns.
            /// </summary>
            private decimal _veuValue;
            private int _assetID;
            #endregion

            #region Properties
            public Decimal VeuValue
            {
                get
                {
                    return _veuValue;
                }
            }
            #endregion

            #region Constructor
            public GetVeuValueCommand(int assetID)
            {
                _assetID = assetID;
            }
            #endregion

            #region DataPortal Methods
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper commandWrapper = connManager.CreateCommand(CommandType.StoredProcedure, "accounting.GetAssetVeuValue"))
                    {
                        commandWrapper.Parameters.Add(connManager.CreateParameter("@p_AssetID", _assetID));
                        // Convert.ToDecimal turns a null scalar into 0, but a database NULL value
                        // cannot be converted to decimal and throws.
                        _veuValue = Convert.ToDecimal(commandWrapper.ExecuteScalar());
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// check when update maintshop unavailability, that dates are not overalp with previous unavailability.
        /// </summary>
        [Serializable()]
        private class GetOverlapUnavailabilityCommand : CommandBase<GetOverlapUnavailabilityCommand>
        {
            #region Properties
            /// <summary>
            /// Keeps its values in CSLA managed properties, registered below, so they travel with
            /// the serialized command to and from the data portal. The private setters use
            /// LoadProperty, so values are loaded directly without going through rule checks.
            /// </summary>
            public int OverlapUnavailability
            {
                get
                {
                    return ReadProperty(OverlapUnavailabilityProperty);
                }
                private set
                {
                    LoadProperty(OverlapUnavailabilityProperty, value);
                }
            }

            public DateTime StartDateTime
            {
                get
                {
                    return ReadProperty(StartDateTimeProperty);
                }
                private set
                {
                    LoadProperty(StartDateTimeProperty, value);
                }
            }

            public DateTime EndDateTime
            {
                get
                {
                    return ReadProperty(EndDateTimeProperty);
                }
                private set
                {
                    LoadProperty(EndDateTimeProperty, value);
                }
            }

            public Int32 MaintShopID
            {
                get
                {
                    return ReadProperty(MaintShopIDProperty);
                }
                private set
                {
                    LoadProperty(MaintShopIDProperty, value);
                }
            }

            /// <summary>
            /// Static registration ties each managed property to its backing PropertyInfo;
            /// ReadProperty and LoadProperty above depend on these fields.
            /// </summary>
            public static readonly PropertyInfo<int> OverlapUnavailabilityProperty = RegisterProperty<int>(c => c.OverlapUnavailability);
            public static readonly PropertyInfo<DateTime> StartDateTimeProperty = RegisterProperty<DateTime>(c => c.StartDateTime);
            public static readonly PropertyInfo<DateTime> EndDateTimeProperty = RegisterProperty<DateTime>(c => c.EndDateTime);
            public static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID);
            #endregion

            #region Constructor
            public GetOverlapUnavailabilityCommand(DateTime startDateTime, DateTime endDateTime, Int32 maintShopID)
            {
                StartDateTime = startDateTime;
                EndDateTime = endDateTime;
                MaintShopID = maintShopID;
            }
            #endregion

            #region DataPortal Methods
            protected override void DataPortal_Execute()
            {
                // Get a database connection associated with the current tenant
                using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper commandWrapper = connManager.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopUnavailabilityOverlap"))
                    {
                        // The shop's own time zone is used, so the start and end are read as
                        // shop-local times before being converted to UTC for the query.
                        TimeZoneInfo applicableTimeZone = Function.GetMaintShopTimeZone(MaintShopID);

                        commandWrapper.Parameters.Add(connManager.CreateParameter("@p_StartDate", Function.ToUtc(StartDateTime, applicableTimeZone)));
                        commandWrapper.Parameters.Add(connManager.CreateParameter("@p_EndDate", Function.ToUtc(EndDateTime, applicableTimeZone)));
                        commandWrapper.Parameters.Add(connManager.CreateParameter("@p_MaintShopID", MaintShopID));
                        // The integer result of the overlap procedure; a null result becomes 0.
                        OverlapUnavailability = Convert.ToInt32(commandWrapper.ExecuteScalar());
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Get Last Statement ID
        /// </summary>
        [Serializable()]
        private class GetLastStatementIDCommand : CommandBase<GetLastStatementIDCommand>
        {
            #region Variable
            /// <summary>
            /// Filled by DataPortal_Execute; the command takes no input.
            /// </summary>
            private int _lastStatementID;
            #endregion

            #region Properties
            public Int32 LastStatementID
            {
                get
                {
                    return _lastStatementID;
                }
            }
            #endregion

            #region Constructor
            public GetLastStatementIDCommand()
            {
            }
            #endregion

            #region DataPortal Methods
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper commandWrapper = connManager.CreateCommand(CommandType.StoredProcedure, "accounting.LastStatementIDGet"))
                    {
                        // Convert.ToInt32 turns a null result into 0, so 0 may mean the procedure
                        // returned no value.
                        _lastStatementID = Convert.ToInt32(commandWrapper.ExecuteScalar());
                    }
                }
            }
            #endregion
        }

        #endregion
    }
}
