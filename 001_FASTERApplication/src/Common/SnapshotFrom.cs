/*
 * Serializable snapshot sources numbered 1 and 2, so the default value 0 names neither.
 */
using System;

namespace FASTER.Application.Common
{
    [Serializable()]
    public enum SnapshotFrom
    {
        Manually = 1,
        Scheduler = 2
    }
}
