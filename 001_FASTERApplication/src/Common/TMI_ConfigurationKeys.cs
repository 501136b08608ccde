/*
 * Numbered configuration keys: 1 through 21 run without gaps, then UseVinSerial jumps to 64,
 * leaving 22 to 63 without any member.
 */
namespace FASTER.Application.Common
{
    public enum TMI_ConfigurationKeys
    {
        FileLocation          =  1,
        FtpServer             =  2,
        FtpUserName           =  3,
        FtpPassword           =  4,
        FtpPort               =  5,
        FtpDownloadPath       =  6,
        ProcessedFolderPath   =  7,
        ImportFilePath        =  8,
        MeterImportArchivedFolderPath = 9,
        MeterImportFileNamePrefix = 10,
        MeterImportLogFolderPath = 11,
        ErrorFileReviewDays = 12,
        ErrorFilePurgeDays = 13,
        MeterImportUser = 14,
        ExportFileLocation = 15,
        /// <summary>
        /// The p_ keys hold 16 to 19, values separate from FtpServer through FtpPort at 2 to 5.
        /// </summary>
        p_FtpServerName = 16,
        p_FtpUsername = 17,
        p_FtpPassword = 18, 
        p_FtpPort = 19,
        FtpDirectoryLocation = 20,
        NetworkLocationPath = 21,
        UseVinSerial = 64

    };

}
