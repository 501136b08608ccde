/*
 * Gives eleven log message types codes from 1 to 11, each value used once; Summary is 1 and Detail
 * is 2.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum IntegrationLogMessageType
    {
        Detail = 2,
        Summary = 1,
        CustomMessage = 3,
        DontSaveFile = 4,
        Error = 5,
        Import = 6,
        Log = 7,
        Nothing = 8,
        Process = 9,
        Request = 10,
        Technical = 11
    }
}
