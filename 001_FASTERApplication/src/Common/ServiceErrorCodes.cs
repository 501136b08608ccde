/*
 * Lists error codes for service operations, grouped into numeric ranges: 1 to 52 for asset, meter
 * and fuel checks, 2001 to 2005 for asset lookup and export, 3001 to 3104 for parts, inventory,
 * orders and invoices, and 8017 to 8031 for accounting and credit. Most values are written in hex;
 * for example, 0xbb9 is 3001 and 0x1f51 is 8017. A new code needs an unused number in its matching
 * range.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum ServiceErrorCodes
    {
        /// <summary>
        /// 0x1f54 is 8020. The accounting and credit codes run from 0x1f51 (8017) to 0x1f5f (8031),
        /// and 0x1f52, 0x1f53 and 0x1f5d are unused.
        /// </summary>
        AccountChargeMissing = 0x1f54,
        AccountIsInActive = 0xbd2,
        AccountNumberNotExists = 0xbd1,
        AccountWebServiceInterrupted = 0x1f58,
        AdjustmentReasonInvalid = 0xbc1,
        /// <summary>
        /// Decimal and hex literals mix in the low range; this member is 6, and
        /// AssetMeterCountExeeds, 0x12, is 18.
        /// </summary>
        AssetIsInactive = 6,
        AssetMeterCountExeeds = 0x12,
        /// <summary>
        /// 0x7d4 is 2004; the 2001 to 2005 range has no member at 2003.
        /// </summary>
        AssetNumberDoesNotExistInAssetOrganization = 0x7d4,
        AssetOrganizationObsolete = 0x2e,
        AuthenticationFailed = 0x2d,
        BarCodeDivisorError = 0xbc5,
        BudgetLineItemNotActive = 0xc11,
        BudgetNotExistForBudgetYear = 0xc1b,
        ConfiguredAccountInvalid = 0xc17,
        ConfiguredPOInvalid = 0xc16,
        ConfiguredShippingLocationInvalid = 0xc13,
        ConfiguredVendorInvalid = 0xc15,
        CreditAmountGreaterThanReturnedAmount = 0x1f5b,
        CreditCardAccountNotExists = 0xbd0,
        CreditCardExpired = 0xbe9,
        CreditCardNotExist = 0xbdc,
        CreditCardReceiveAmountExceedsMaxPurchaseLimit = 0xbd4,
        CreditCardReceiveInsufficientFunds = 0xbd3,
        DefaultBudgetLineItemNotSet = 0xbbe,
        /// <summary>
        /// 11 is written in decimal, unlike most of the hex literals around it.
        /// </summary>
        DiagnosticTroubleCodehasMoreThan500Character = 11,
        DigitsGreaterThanMeterReading = 0x27,
        DocumentAndRepairInfoMisMatch = 0xbca,
        DocumentIDDoesNotExist = 0xbeb,
        DocumentStatusClosed = 0xbe2,
        EmployeeNumberDoesNotExistForFuelTransaction = 12,
        ExceedNextReading = 0x22,
        ExpendedAmountLessThanCreditAmount = 0x1f5c,
        ExportWasInterruptedKindlyRestartTheAssetWebServices = 0x7d5,
        FailureInMeterReadingBusinessRulesValidation = 8,
        FieldLengthIsOutOfRange = 0xbc2,
        FromDateAndToDateLessThanCurrentDate = 0xc02,
        FromDateLessThanToDate = 0xc01,
        FuelPumpNotExists = 0x1c,
        FuelsiteNotExists = 0x1b,
        /// <summary>
        /// 40 is written in decimal and equals 0x28.
        /// </summary>
        FuelSiteNotAssignedToUser = 40,
        FuelTransactionAlreadyExist = 0x1d,
        FuelTransactionQuantityGreaterThanFuelCapacityOfAsset = 10,
        /// <summary>
        /// 30 is written in decimal and equals 0x1e.
        /// </summary>
        FuelTypeNotAllowed = 30,
        FuelTypeNotAssignedToAsset = 0x20,
        FuelTypeNotExists = 5,
        IncorrectCreditAmmount = 0x1f59,
        IncorrectValidationOption = 0x30,
        InvalidBillType = 0x1f55,
        InvalidFuelType = 9,
        InvalidMeanTimeFailureDateCycle = 0xbfb,
        InvalidMeterReading = 0x1a,
        InvalidMeterType = 7,
        InvalidOrderDateCycle = 0xbfa,
        InvalidPartCategory = 0xbfc,
        InvalidPartStatus = 0xc0d,
        InvalidPartUsage = 0xbfe,
        InvalidRecordType = 0xc03,
        InvalidShippingLocation = 0xbff,
        InvalidStatementRecordRange = 0x1f5f,
        InvalidStockType = 0xbf7,
        InvalidUnitOfIssue = 0xbf8,
        InvalidUnitOfOrder = 0xbf9,
        InvalidValidationOption = 0x21,
        InvalidVendorPartStatus = 0xc0f,
        InvalidWarrantyCycle1 = 0xc04,
        InvalidWarrantyCycle2 = 0xc05,
        InventoryCategoryMissing = 0xbcd,
        InvoiceAlreadyClosed = 0xc07,
        InvoiceCanNotCreateWithPOAndCC = 0xc10,
        InvoiceNotApplicableForOutsourcedPart = 0xbea,
        InvoiceNumberNotExist = 0xc0b,
        InvoiceRequiredFieldsMissing = 0xbe3,
        InvventoryCategoryNotAssigned = 0xc00,
        IPAddressDoesnotExistInTheSpecifiedRange = 0x2b,
        IssuedQtyGreaterThanRequestedQty = 0xbdd,
        LessThanPreviousReading = 0x23,
        MaintenanceShopDoesNotExists = 0xbc0,
        MaintShopIDDoesNotExist = 15,
        MeterCountMisMatch = 0x15,
        MeterReadingOtherThanNumericData = 4,
        /// <summary>
        /// 0x34 is 52, the highest code in the low range.
        /// </summary>
        MissingRequiredMeters = 0x34,
        MultipleAssetsForSameSerialNumber = 13,
        MultiplePersonExistsForEmployeeNumber = 0x14,
        MultipleReadingForSameTimestamp = 2,
        NoAssetInformationFoundForProvidedData = 0x7d2,
        NoAvailableQuantityForPart = 0xc1e,
        NoFuelMeterReadingOverridePermission = 0x1f,
        NoMeterReadingOverridePermission = 0x18,
        NoPermissionForMaintenanceShop = 0xbbb,
        NoPermissionForStoreroom = 0xbba,
        NoPermissionForWebServiceStoreroomPartUsage = 0xc0a,
        NoTransactionExists = 0xc19,
        NoTransactionHistoryForPart = 0xc1f,
        NotificationDoesNotExist = 0xbee,
        NotifiedQtyExceedsAvailableQty = 0xbf0,
        NotifiedQtyExceedsRequestedQty = 0xbf4,
        NullOrEmptyBillType = 0x1f57,
        OrganizationNotAssignedToUser = 0x32,
        OtherChargeTypeDoesNotExist = 0xbcf,
        PartAlreadyExist = 0xbc7,
        PartAlreadyIssued = 0xbed,
        PartAlreadyIssuedForUnFill = 0xbf1,
        PartDoesNotExists = 0xbbc,
        PartFillDoesNotExist = 0xbf5,
        PartIsInactive = 0xc1a,
        PartIssueDoesNotExists = 0xbce,
        PartIssueNotExist = 0x1f51,
        PartIssuedNotReturnWithOthreCharge = 0xc0c,
        PartIssuedWasNotReturned = 0x1f5a,
        PartNotObsoleteSet = 0xbc4,
        PartRequestCanceled = 0xbef,
        PartRequestDoesNotExist = 0xbec,
        PartsAlreadyUnfilled = 0xbe4,
        PartTypeDoesNotExist = 0xbf6,
        PartTypeNotOutsourced = 0xbda,
        PriceAdjustmentReasonInvalid = 0xc1d,
        PurchaseOrderAccountNotExists = 0xbdf,
        PurchaseOrderExpired = 0xbe5,
        PurchaseOrderNotExist = 0xbfd,
        PurchaseOrderReceiveAmountExceedsMaxPurchaseLimit = 0xbd6,
        PurchaseOrderReceiveInsufficientFunds = 0xbd5,
        QuantityCannotBeZero = 0xc14,
        ReadingAlreadyExistOnSameDate = 0x25,
        ReadingGreaterThanMaxLimit = 0x19,
        ReadingMustAfterAcquired = 0x26,
        ReadingPlusOffsetLessThanAcquire = 0x24,
        RequestedPartHasAlreadyBeenIssued = 0xbde,
        RequestedPartIssuedAgainstPartRequest = 0xbe1,
        RequestedQtyCannotBeLessThanIssuedOrFilledQty = 0xbe0,
        RequestedQtyShouldBeGreaterThanZero = 0xbe6,
        /// <summary>
        /// 0xbb9 is 3001, the lowest code in the 3001 to 3104 range.
        /// </summary>
        RequiredFieldsMissing = 0xbb9,
        ReturnedDateGreaterThanShippedDate = 0xbe8,
        ReturnQtyExceedsIssuedQty = 0xbd7,
        ReturnReasonDoesNotExistOrObsolete = 0xc0e,
        SameMeterType = 0x13,
        /// <summary>
        /// 0xc20 is 3104, the highest code in its range.
        /// </summary>
        SamePriceAndQuantityForPart = 0xc20,
        /// <summary>
        /// The lowest code is 1; no member is 0, so an unset ServiceErrorCodes value matches no
        /// name.
        /// </summary>
        SerialNumberDoesNotExist = 1,
        SetupWebServiceAccountingExport = 0x1f56,
        StatementIdDoesNotExist = 0x1f5e,
        StockHighLevel = 0xbc8,
        StockLowLevel = 0xbf3,
        StoreroomDoesNotExists = 0xbbf,
        StoreroomDoesNotExistsForPartUsage = 0xc09,
        StoreroomForRequestNotAssigned = 0xc08,
        TaxExemptTrue = 0xc18,
        TechnicianDoesNotExist = 0xc06,
        TechnicianNameNotUnique = 0xbcc,
        TimeStampInWrongFormat = 3,
        TransactionCouldNotBeCompleted = 14,
        TransactionDateGreater = 0xbd8,
        TransactionDateGreaterThanCurrentDate = 0x17,
        TransactionDateNotBetweenWorkOrderInOutDate = 0xbcb,
        TransactionDateNotGreterThanEqualToDirectChargeInDate = 0xc12,
        TransactionYearLessThanAssetYear = 0x16,
        UnitCostGreaterThanZero = 0xbc6,
        UnitOfOrderIssueNotExistOrObsolete = 0xc1c,
        ValueOutOfRange = 0xbc3,
        VendorContactInfoDoesNotExist = 0x10,
        VendorDoesNotHaveInventoryCategory = 0xc14,
        VendorMappingObsolete = 0x31,
        VendorNameDoesNotExists = 0xbbd,
        VendorObsolete = 0x2f,
        VendorPartDoesNotExists = 0xbd9,
        VendorTimeExpired = 0x2c,
        WarrantyDescriptionDoesNotExists = 0xbdb,
        WorkOrderorDirectChargeDoesNotExist = 0xbc9,
        /// <summary>
        /// 0x7d1 is 2001, the first code in its range.
        /// </summary>
        YouDoNotHavePermissions = 0x7d1,
        ZeroCostError = 0x2a,
        ZeroQuantityError = 0x11,
        /// <summary>
        /// 0x29 is 41; its neighbours ZeroCostError and ZeroQuantityError are 42 and 17.
        /// </summary>
        ZeroTransactionNumberError = 0x29
    }
}
