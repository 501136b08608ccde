/*
 * Gives integration run outcomes codes from 1 to 11, with nine aliases sharing those numbers, such
 * as Completed = Success = 1. ToString on a shared value may print any of its names, so compare by
 * value.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum IntegrationExecutionStatus
    {
        Exception = 8,
        Failure = 3,
        InProgress = 7,
        Launched = 5,
        NA = 4,
        Started = 6,
        Stopped = 10,
        Success = 1,
        SuccessWithErrors = 2,
        SuccessWithWarnings = 9,
        Completed = Success,
        CompletedWithErrors = SuccessWithErrors,
        Completed_With_Error = SuccessWithErrors,
        Failed = Failure,
        In_Progress = InProgress,
        PartialSuccess = SuccessWithErrors,
        Processing = InProgress,
        Unknown = 11
    }
}
