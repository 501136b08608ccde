/*
 * Defines log levels from 1 to 5; Info and Verbose alias Information and Debug, and Low is 5.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum IntegrationLogLevel
    {
        Debug = 4,
        Error = 2,
        Information = 1,
        Warning = 3,
        Info = Information,
        Verbose = Debug,
        Low = 5
    }
}
