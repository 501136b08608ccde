/*
 * Gives seven file location kinds fixed integer codes from 1 to 7, declared out of numeric order.
 */
namespace FASTER.Application.Common
{
    public enum FileLocation
    {
        FTP = 2,
        FTPS = 4,
        Network_Location = 1,
        SFTP = 3,
        FTPServer = 5,
        Mobile = 6,
        SFTPServer = 7
    }
}
