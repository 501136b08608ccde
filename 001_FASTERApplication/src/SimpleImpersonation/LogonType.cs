/*
 * Each value equals the Windows logon type constant noted beside it, so casting a member to int
 * yields that constant; 6 is not used.
 */
namespace SimpleImpersonation
{
    public enum LogonType
    {
        Interactive = 2, //LOGON32_LOGON_INTERACTIVE = 2,
        Network = 3, // LOGON32_LOGON_NETWORK = 3,
        Batch = 4, //LOGON32_LOGON_BATCH = 4,
        Service = 5, //LOGON32_LOGON_SERVICE = 5,
        Unlock = 7, //LOGON32_LOGON_UNLOCK = 7,
        NetworkCleartext = 8, // LOGON32_LOGON_NETWORK_CLEARTEXT = 8,
        NewCredentials = 9 //LOGON32_LOGON_NEW_CREDENTIALS = 9
    }
}
