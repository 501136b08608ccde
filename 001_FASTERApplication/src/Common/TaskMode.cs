/*
 * Serializable two-value mode; Creation is 0, so an unset field reads as Creation.
 */
using System;

namespace FASTER.Application.Common
{
    [Serializable()]
    public enum TaskMode
    {
        Creation = 0,
        Selection = 1,
    }
}
