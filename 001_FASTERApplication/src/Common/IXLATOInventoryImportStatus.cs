/*
 * Gives inventory import states codes from 1 to 4, from Unprocessed through ErrorEmailSent.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum IXLATOInventoryImportStatus
    {
        Error = 3,
        ErrorEmailSent = 4,
        Success = 2,
        Unprocessed = 1
    }
}
