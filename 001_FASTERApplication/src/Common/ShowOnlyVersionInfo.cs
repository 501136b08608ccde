/*
 * Sets No to 0 and Yes to 1, matching Convert.ToInt32 of false and true.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum ShowOnlyVersionInfo
    {
        No = 0,
        Yes = 1
    }
}
