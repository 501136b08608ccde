/*
 * Tracks bar code generation progress; NotGenerated is 0, so it is the default value.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum GenerateHistoricalWorkOrderBarCodeStatus
    {
        Completed = 2,
        InProgress = 1,
        NotGenerated = 0
    }
}
