using System;
using FASTER.Application.Common;
using System.Transactions;
using FASTER.Host.View;
using Csla.Serialization;
using System.Web;
using System.IO;
using System.Net.NetworkInformation;
using System.Web.UI;

namespace FASTER.Application.Common
{ 
    /// <summary>
    /// Enum for choosing which Account Charge type to see.
    /// </summary>
    [Serializable]
    public enum AccountChargeTypeLevel
    {
        Organization = 0,
        Department = 1,
        Asset = 2
    }
    
    /// <summary>
    /// Gets or sets AccountStatus.
    /// </summary>
    [Serializable]
    public enum AccountStatus
    {
        /// <summary>
        /// Single-letter codes keep the numbers 1–4. Code elsewhere may compare or store them by
        /// number, so do not renumber.
        /// </summary>
        A = 1,
        C = 2,
        D = 3,
        I = 4,
        Active = 5,
        Closed = 6
    }
    /// <summary>
    /// This attribute applies to AccountActivity; the enum has no summary comment.
    /// </summary>
    [Serializable]
    public enum AccountActivity
    {
        DebitExpense = 1,
        CreditExpenseCash = 2,
        DebitRevenueCash = 3,
        CreditRevenue = 4,
    }

    public enum AddOnType
    {
        ADDON = 1,
        INTEGRATION = 2,
        API = 3,
        REPORT = 4,
        MPREPORT = 5,
        BICHART = 6,
        CUSTOMDBOBJECT = 7
    }

    /// <summary>
    /// Enum for maintenance document Type.
    /// </summary>
    [Serializable]
    public enum AdjustmentDocumentType
    {
        //Adjustment billing document    

        /// <summary>
        /// Enum value for NoDocumentAvaiable
        /// </summary>
        NoDocumentAvaiable = 1,

        /// <summary>
        /// Enum value for WorkOrder
        /// </summary>
        WorkOrder = 2,

        /// <summary>
        /// Enum value for DirectCharge
        /// </summary>
        DirectCharge = 3,
        AdjustToWorkOrder = 4,
        FuelTransaction = 5,
        MaintenanceAdjustment = 6,
        PartsIssue = 7,
        WorkOrderWithIssueTransactionType = 8

    }


    /// <summary>
    /// Enum for alert source key. It denotes from where alert is derived.
    /// </summary>
    public enum AlertSource
    {
        /// <summary>
        /// Enum value for SAEPrePopulated.
        /// </summary>
        SAEPrePopulated = 1,

        /// <summary>
        /// Enum value for ManufacturerOtherImport.
        /// </summary>
        ManufacturerOtherImport = 2,

        /// <summary>
        /// Enum value for PreviouslyImported.
        /// </summary>
        PreviouslyImported = 3,

        /// <summary>
        /// Enum value for ManuallyPopulated.
        /// </summary>
        ManuallyPopulated = 4,
        BaseUnit = 5,
        Manufacturer = 6,
        Supplier = 7,
        Universal = 8
    }

    /// <summary>
    /// Denotes the name of Application
    /// </summary>
    [Serializable]
    public enum ApplicationName
    {
        /// <summary>
        ///  Faster and motor pool both
        /// </summary>
        FasterWebAndMotorPoolBoth = 0,

        /// <summary>
        /// Faster
        /// </summary>
        FasterWeb = 1,

        /// <summary>
        /// Motor Pool
        /// </summary>
        MotorPool = 2
    }

    /// <summary>
    /// Enum for various applicaion settings in maintenance system.
    /// </summary>
    [Serializable]
    public enum ApplicationSetting
    {
        AgeOfFleet = 0,
        AutoAcquisitionNumber = 1,
        DepreciationMethod = 2,
        PmIsHierarchical = 3,
        PmHierarchyHighestType = 4,
        PmUseCurrent = 5,
        PmUpdEarlyLate=6,
        PmUpdEarlyLateCycle=7,
        TaxExempt = 8,
        CostingMethod = 9,
        CyclicalDivisor = 10,
        CyclicalAllStorerooms = 11,
        CyclicalIncludeNonStockParts = 12,
        InvoicePriceVariationPercent = 13,
        BarcodeLabelSize = 14,
        BarcodeSelectedFieldStoreroomBin = 15,
        BarcodeSelectedFieldPartName = 16,
        BarcodeField = 17,
        TransferParts = 18,
        MergeParts = 19,
        ReassignParts = 20,
        ReceiveParts = 21,
        PartCloseoutDays = 22,
        TwsUsePinCode = 23,
        BusinessUnit = 24,
        DocumentAuthorization = 25,
        AllowPartIssueWithUserProvidedCost = 26,
        BeginFiscalMonth = 27,
        AllowNegativeLineItemBudgets = 28,
        CreateBillingAdjustmenttoAssetAutomatically = 29,
        UseStatementAccountNumbers = 30,
        PostReceivables = 31,
        MaintenanceBilledBy = 32,
        FuelBilledBy=33,
        SupportDefaultAccount = 34,
        DefaultBudgetID = 35,
        DefaultAccountID = 36,
        DefaultBudgetYearID = 37,
        DefaultOrganization = 38,
        ProrateAssetCharges = 39,
        SmtpHostName = 40,        
        SmtpPort = 41,
        TestEmailID = 42,
        DeliveryMethod=43,
        SmtpUsername=44,
        SmtpPassword=45,
        SmtpUseAuthenticatedEmails=46,
        InstanceName = 47,
        Schema = 48,
        ADFSIssuerURL=49, 
        ADFSClientID=50,
        ADFSFasterHostNameURL=51,
        IsADFSEnable=52,
        CustomerSiteName=53,
        RemoveDomainSuffix=54, 
        InsertInvalidReading=55,
        ManualTransactionEmployeeValidation = 56,
        BarcodeSelectedFieldTransactionDate=57,
        ThresholdValue=58,
        ThresholdDurationType=59,
        DefaultBarcodePrinter=60,
        MotorPoolIntegrated=61,
        GlobalTimeZone = 62,
        ImportTimeZone = 63,
        IndirectLaborReason = 64,
        MinimumAppointmentAdvanceHours = 65,
        AuthenticationMode = 66,
        LdapUsername = 67,
        LdapPassword = 68,
        LdapUserGroup = 69,
        ReportViewerDomain = 70,
        ReportViewerPassword = 71,
        ReportViewerUser = 72,
        DisplayServerDetails = 73,
        BeginFYReadingReset = 74,
        PasswordStrength=75,
        IntegrationServerHostName=76,
        IntegrationServerPort=77,
        WebApplicationHostingScenario=78,
        AlertRepairReason = 79,
        AlertCreateRepairNewCode = 80,
        AlertDefaultRepair = 81,
        DefaultAlertMaintenanceShop = 82,        
        EnableTextMessaging=83,
        EnableSaeAlertMapping=84,

        /// <summary>
        /// The blank line above does not break the numbering; 85 follows 84.
        /// </summary>
        DataModelPartitionSize=85,
        ServiceUserUsername=86,
        FasterWebUrl = 87,
        TwsUrl = 88,      
        FasterWebApiUrl = 89,        
        CustomReportDevelopmentFolderPath = 90,
        RdpFolderPath = 91,
        CustomReportDevelopmentApplicationsHostingScenario=92,
        AllowUserToLaunchMicrosoftReportBuilder=93,
        MicrosoftReportBuilderFileName=94,
        AllowUserToLaunchMicrosoftPowerBi=95,
        MicrosoftPowerBiFileName=96,
        CustomReportDevelopmentSchedule=97,
        CustomReportDevelopmentBackupFrequency=98,
        CustomReportDevelopmentTimeToInitiateBackup=99,
        CustomReportDevelopmentNumberOfBackupsToRetain=100,
        SMTPEnableSSL =101,
        GenerateHistoricalWorkOrderBarCodeStatus = 102,
        SolutionStatementsUrl = 103,
        SsisProjectsFilePath=104,
        CertificateName = 105,
        CumulativeUpdate = 106,
        IncludeMotorPoolInBilling = 107,
        PlannedIndirectLaborRepairReason = 108,
        RepairLevelToCompare=109,
        RepairDaysToReview=110,
        IntegrationAddonsSolutionStatementUrl=111,
        IntegrationMessageMaxLength = 112,
        EnableAverageLaborTimeCalculation = 113,
        AverageLaborTimeGrouping=114,
        NumberOfRepairsToInclude=115,
        BufferTimePercentage= 116,
        AutomationSPApiCommandTimeOut = 117,
        AutomaticallySetBeginFYReadings = 118,
        FasterUserNameForAutomatedBeginFYMeterReadings = 119,
        EnableAuthenticationProvider = 120,
        AuthenticationProviderApiIdentifier = 121,
        AuthenticationProviderClientIdentifier = 122,
        AuthenticationProviderApplicationHostName = 123,
        AuthenticationProviderOrganizationID = 124,
        AuthenticationProviderMiddlewareAPI = 125,
        AuthenticationProviderM2MClientIdentifier = 126,
        AuthenticationProviderM2MClientSecret = 127,
        IdentityProviderDomains = 128,
        AuthenticationProviderConnectionName = 129,
        AuthenticationProviderAPIAudience = 130,
        PowerBIApplicationID = 131,
        PowerBIApplicationSecret = 132,
        PowerBITenantID = 133,
        PowerBIWorkspaceID = 134,
        HistoricalDataToBeConsideredForAddOnBICharts = 135,
        AddOnReportDevelopmentFolderPath= 136,
        ShowEmailNotificationPopupInTws = 137,
        Account = 138,
        AlertRepairMaintenanceShop = 139,
        AlertRepairStatus = 140,
        AllowHierarchicalPMRepair = 141,
        ApplicationURL = 142,
        BudgetNumber = 143,
        BudgetYear = 144,
        CostingMethodType = 145,
        DefaultRequestReturnToEngnieering = 146,
        ENABLEWorkOrderDirectChargeIndividualAdjustments = 147,
        EnableSmsAlertNotificationFACA = 148,
        FuelValidateEmployeeNumber = 149,
        IndirectLaborRepairReasonID = 150,
        MaintenanceScheduleJobStoredProcedureTimeoutInSeconds = 151,
        MaxLengthErrorLogSave = 152,
        NoReplyEmail = 153,
        Organization = 154,
        OverrideFinancialAccountValidation = 155,
        PartCostingMethodID = 156,
        PartDefaultCostingMethod = 157,
        SqlServerRootLocal = 158,
        UseAlertFromBaseUnitSupplier = 159,
    }

    public enum AssetAPIValidations
    {
        NoValidations = 0,
        AssetNumber = 1,
        None = NoValidations,
        AssetGet = 2,

    }
    /// <summary>
    /// To identify category type for asset history.
    /// </summary>
    [Serializable]
    public enum AssetHistoryCostType
    {
        PartIssue = 1,
        Labor = 2,
        Sublet = 3,
        OtherCost = 4,
        Fuel = 5,
        ReturnCore = 6,
        PartsIssues = PartIssue,
        Disbursement = 7,
        Oil = 9,
        Other = 10,
        Licensing = Other,
        Part = PartIssue,
        PartIssueCost = PartIssue,
        Parts = PartIssue,
        Road_Service = Other,
        Tax = Other,
        WorkOrder = Other
    }
    /// <summary>
    /// To identify category type for asset history.
    /// </summary>
    [Serializable]
    public enum AssetHistoryDisbursementProductType
    {
        Fuel = 1,
        Fluid = 2,
        Oil = 3,
        ServiceParts = 4,
        ServiceLabor = 5,
        DieselFuel = 6,
        Labor = 7,
        OtherFluid = 8,
        Part = 9,
    }

    /// <summary>
    /// Gets or sets AssetStatus.
    /// </summary>
    [Serializable]
    public enum AssetStatus
    {
        /// <summary>
        /// The letter codes match the first three numeric values of AccountStatus and
        /// DirectChargeStatus.
        /// </summary>
        A = 1,
        C = 2,
        D = 3,
        Active = 4,
        Closed = 5,
        Deleted = 6,
        Disposed = 7,
        Void = 8
    }
    /// <summary>
    /// Enum for Asset Under Warranty
    /// </summary>
    [Serializable]
    public enum AssetUnderWarranty
    {
        /// <summary>
        /// Under No Warranty.
        /// </summary>
        NoCycle = 1,
        /// <summary>
        /// Under All Warranty.
        /// </summary>
        AllCycle,
        /// <summary>
        /// Under Date Warranty.
        /// </summary>
        DateCycle,
        /// <summary>
        /// Under MeterWarranty.
        /// </summary>
        MeterCycle,
        NotUnderWarranty = NoCycle,
        DateCycleAndMeterCycleUnderWarranty = AllCycle,
        DateCycleUnderWarranty = DateCycle,
        MeterCycleUnderWarranty = MeterCycle
    }

    public enum AuthenticationErrorModes
    {
        IsLockedOut =0,
        IsSystemUser = 1,
        IsWebApiUser = 2,
        Authorized = 3,
        Unauthorized = 4,
        NotFound = 5,
        IsDisabled = 6,
        Auth0UserMapping = 7,
        
    }

    /// <summary>
    /// Enum for authentication Type.
    /// </summary>
    [Serializable]
    public enum AuthenticationType
    {
        MixAuthentication = 0,

        FASTERAuthentication = 1,

        ADFSAuthentication = 2

    }

    [Serializable]
    public enum AutoEmailTemplate
    {
        WorkOrder = 1,
        PM = 2,
        CustomerPortal = 3,
        Maintenance = 4,
        DocumentAthorization = 5,
        Appointment = 6,
    }

    /// <summary>
    /// Enum for Asset Availibility Mask.
    /// </summary>
    [Serializable]
    public enum AvailabilityMask
    {
        /// <summary>
        /// The bits run from Sunday = 128 down to Saturday = 2, with bit 1 used for ExcludeHoliday.
        /// This layout is the PmSchedulerInfo WeekDays layout shifted left by one; for example,
        /// Monday is 64 here and 32 in WeekDays.
        /// </summary>
        Sunday = 128,
        Monday = 64,
        Tuesday = 32,
        Wednesday = 16,
        Thursday = 8,
        Friday = 4,
        Saturday = 2,
        ExcludeHoliday = 1
    }

    /// <summary>
    /// Gets or sets BillType.
    /// </summary>
    [Serializable]
    public enum BillType
    {
        B = 0,
        NB = 1,
        BOTH = 2
    }

    /// <summary>
    /// Gets or sets BudgetStatus.
    /// </summary>
    [Serializable]
    public enum BudgetStatus
    {
        Active = 1,
        InActive = 2,
        Approved = 3
    }

    /// <summary>
    /// CFI Application Settings Enum
    /// </summary>
    public enum CFI_ApplicationSettings
    {
        /// <summary>
        /// The values are explicit, out of order and not contiguous, so member order carries no
        /// meaning. Keep each number as it stands.
        /// </summary>
        VendorID = 50,
        FileLocation = 1,
        VendorFuelSite = 51,
        FileNamePrefix = 23,
        FTPUsername = 3,
        FTPPassword = 4,
        FTPPort = 5,
        FtpDownloadPath = 6,
        FTPServer = 2,
        EmailNotification = 58,
        EmailFrom = 59,
        CFINetworkLocationPath = 55,
        CFIUserName = 67,
        CFIPassword = 68,
        CFIPath = 60,
        SFTPUsername = 88,
        SFTPPassword = 89,
        SFTPPort = 90,
        SFtpDownloadPath = 91,
        SFTPServer = 87,
        SSHHostKeyFingerprint=92,
        CFIDays = 93,
        CFIFileEvent = 94,
        CFI_Processing_File_Path = 95,
        NetworkLocation = 96,
        NetworkPassword = 97,
        NetworkPath = 98,
        NetworkPortNumber = 99,
        NetworkUser = 100,
        Processed_File_Path = 101,
        SFTPFingerPrintKey = 102,
        SFTPPortNumber = 103,
        SFTPServerPath = 104,
        SFTPSevrverName = 105,
        SFTPUserName = 106,
        VendorInterval = 107
    }

    /// <summary>
    /// File Locations
    /// </summary>
    public enum CFI_FileLocation
    {
        None = 0,
        NetworkLocationPath = 1,
        FTP = 2,
        SFTP = 3,
        NetworkPath = NetworkLocationPath,
        FTP_SFTP = SFTP,
        SharedFolder = FTP
    }

    /// <summary>
    /// Calendar Record Types Enum
    /// </summary>
    public enum CalendarRecordTypes
    {
        /// <summary>
        /// enum value for Customer's allowed Repair Appointments
        /// </summary>
        CustomerAppointments = 1,

        /// <summary>
        /// Enum value for Unapproved Repairs Enum value
        /// </summary>
        PendingRepair =2,

        /// <summary>
        /// Enum value for Repairs
        /// </summary>
        Repairs = 3,

        /// <summary>
        /// Enum value for Planned Indirect
        /// </summary>
        Indirect = 4,

        /// <summary>
        /// Enum value for Planned Indirect Labor
        /// </summary>
        PlannedIndirectLabor = 5
    }

    /// <summary>
    /// A flag used by event handlers for the Changing event.
    /// </summary>
    [Serializable]
    public enum ChangeState
    {
        NoChange = 0,
        ParamOneOnly = 1,
        ParamTwoOnly = 2,
        ParamThreeOnly = 3,
        ParamFourOnly = 4,
        ParamBoth = 5,
        Change = 6,
        None = NoChange,
        Unchanged = NoChange,
        NotChanged = NoChange,
        NoChanged = NoChange,
        NoChanges = NoChange,
        NoChenged = NoChange
    }

    /// <summary>
    /// Helps to decide whether to charge overtime
    /// </summary>
    [Serializable]
    public enum ChargeOvertimeOptions
    {
        /// <summary>
        /// Charge according to shift
        /// </summary>
        BasedOnShift = 1,
        /// <summary>
        /// Charge all hours as overtime
        /// </summary>
        AllHoursAsOvertime = 2,
        /// <summary>
        /// Charge no hours as Overtime
        /// </summary>
        NoHoursAsOvertime = 3
    }

    /// <summary>
    /// Chart Category to fetch parts cost percentage details
    /// </summary>
    public enum ChartCategory
    {

        /// <summary>
        /// Enum Value for Department
        /// </summary>
        Department = 1,

        /// <summary>
        /// Enum Value for Class
        /// </summary>
        Class = 2
    }

    /// <summary>
    /// Response Attribute
    /// </summary>
    public enum ClaimResponseAttributes
    {
        /// <summary>
        /// Implicit values from 0 (UPN = 0 … emailaddress = 3). Reordering changes them. The member
        /// names keep the casing shown here.
        /// </summary>
        UPN,
        WindowsAccountName,
        Name,
        emailaddress
    }

    /// <summary>
    /// Gets or sets ClaimStatus.
    /// </summary>
    [Serializable]
    public enum ClaimStatus
    {
        Open =1,
        Closed =2
    }

    /// <summary>
    /// User Control Type
    /// </summary>
    public enum ControlType
    {
        Text =  1,

        Password = 2,

        Dropdown = 3,

        FileUpload = 4,

        DatePicker = 5
    }


    /// <summary>
    /// Enum for the buckets used for local and foreign costs
    /// </summary>
    public enum CostType
    {
        /// <summary>
        /// Only AccidentCost is numbered. The rest follow implicitly, up to WarrantyCost = 11, so
        /// reordering or inserting members changes their values.
        /// </summary>
        AccidentCost = 1,
        CapitalCost,
        CreditCost,
        FuelCost,
        LaborCost,
        MaintenanceCost,
        OtherCost,
        PartCost,
        RepairCost,
        SubletCost,
        WarrantyCost
    }

    /// <summary>
    /// Enum for Cost Type.
    /// </summary>
    [Serializable]
    public enum CostingMethodType
    {
        FIFO = 1,
        LIFO = 2,
        Average = 3,
        BASIC = FIFO,
        FIFOLIFO = FIFO,
        FirstInFirstOut = FIFO,
        MovingAverage = Average,
        AverageCosting = Average,
        MethodB = 4,
        MethodC = 5,
        PerpetualAverageCosting = 6,
        SpecificUnitCost = 7,
        StandardCost = 8
    }

    /// <summary>
    /// Custom Report Development Applications Hosting Scenarios
    /// </summary>
    [Serializable]
    public enum CustomReportDevelopmentAppsHostingScenario
    {
        HostedCentrallyOnFasterWebAppServer = 1,

        InstalledOnIndividualLocalMachines = 2
    }

    /// <summary>
    /// Customer appointment Status's Enum
    /// </summary>
    public enum CustomerAppointmentStatus
    {
        /// <summary>
        /// Waiting for Fleet
        /// </summary>
        WaitingForFleet = 1,

        /// <summary>
        /// Waiting for Customer
        /// </summary>
        WaitingForCustomer = 2,

        /// <summary>
        /// Confirmed
        /// </summary>
        Confirmed = 3,

        /// <summary>
        /// Cancelled
        /// </summary>
        Canceled = 4
    }

    public enum CustomerPortalHelpTopic
    {
        /// <summary>
        /// Values are implicit from 0 to 8 in declaration order, so a new topic belongs at the end
        /// to keep the existing numbers.
        /// </summary>
        Accessing_the_Customer_Portal = 0,
        ActiveAndScheduledRepairs,
        Identification_Panel_Pending_Service_Requests_Panel,
        Request_Service,
        View_Repair_History,
        Viewing_Maintenance_Schedule,
        Add_Meter_Reading,
        Appointment,
        CustomerPortal_AddAssetUtilization
    };

    public enum DataTransformationType
    {
        LeadingZeros = 1,
        Default = 2
    }

    /// <summary>
    /// Enum type of the Lookup fields.
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// Enum value for Decimal
        /// </summary>
        Decimal = 1,

        /// <summary>
        /// Enum value for DateTime
        /// </summary>
        DateTime = 2,

        /// <summary>
        /// Enum value for Integer
        /// </summary>
        Integer =3,

        /// <summary>
        /// Enum value for String
        /// </summary>
        String =4,

        /// <summary>
        /// Enum value for Date
        /// </summary>
        Date = 5,

        /// <summary>
        /// Enum value for Time
        /// </summary>
        Time = 6,

        /// <summary>
        /// Enum value for Record
        /// </summary>
        Record = 7
    }

    /// <summary>
    /// Enum value for Date Time Validation
    /// </summary>
    public enum DateTimeValidation
    {
        Null = 0,
        Valid =1,
        Invalid = 2
    }

    /// <summary>
    /// Enum for Default Search Count of Records
    /// </summary>
    [Serializable]
    public enum DefaultSearchCount
    {
        /// <summary>
        /// A single-member enum used as a named constant for the default maximum of records.
        /// </summary>
        DefaultMaxCount = 2000
    }

    /// <summary>
    /// Gets or sets DirectChargeStatus.
    /// </summary>
    [Serializable]
    public enum DirectChargeStatus
    {
        /// <summary>
        /// The numbers line up with DirectChargeStatusDesc (A/Active = 1 … F/Finished = 5). The two
        /// enums must change together.
        /// </summary>
        A = 1,
        C = 2,
        D = 3,
        P = 4,

        /// <summary>
        /// Enum Value for Finished
        /// </summary>
        F = 5,
        Closed = 6
    }

    /// <summary>
    /// Enum of Direct Charge Status.
    /// </summary>
    [Serializable]
    public enum DirectChargeStatusDesc
    {
        /// <summary>
        /// Numbered implicitly from Active = 1 to match the letter codes in DirectChargeStatus.
        /// Inserting a member here breaks that match.
        /// </summary>
        Active = 1,
        Closed,
        Deleted,
        Pending,

        /// <summary>
        /// Enum Value for Finished
        /// </summary>
        Finished
    }

    /// <summary>
    /// The attribute is placed before the summary comment but still applies to DomainID.
    /// </summary>
    [Serializable]
    /// <summary>
    /// To identify modules
    /// </summary>
    public enum DomainID
    {
        /// <summary>
        /// Module ids are multiples of 10000 and are not listed in numeric order (Reports = 70000
        /// follows Setup = 80000). Add new modules by value, not position.
        /// </summary>
        Assets = 20000,
        Parts = 30000,
        Maintenance = 40000,
        Fuel = 50000,
        Accounting = 60000,
        Setup = 80000,
        Reports = 70000,
        WebServiceAPIs = 120000
    }
}
