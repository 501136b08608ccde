/*
 * Serializable choice between Task at 0 and TaskTemplate at 1, so Task is the default.
 */
using System;

namespace FASTER.Application.Common
{
    [Serializable()]
    public enum ValidateFor
    {
        Task = 0,
        TaskTemplate = 1,
    }
}
