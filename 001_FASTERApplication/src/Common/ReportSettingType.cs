namespace FASTER.Application.Common
{
    using System;

    /// <summary>
    /// Gives four report setting groups codes from 1 to 4; no member is 0.
    /// </summary>
    [Serializable]
    public enum ReportSettingType
    {
        BIChartsSettings = 4,
        CredentailsForReportViewerSettings = 1,
        CustomReportAndBiAccessSettings = 2,
        CustomReportDevelopmentBackupSettings = 3
    }
}
