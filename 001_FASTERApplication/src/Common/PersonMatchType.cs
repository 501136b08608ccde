/*
 * Lists person match results; ExactMatch is 0, so it is the default.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum PersonMatchType
    {
        ExactMatch = 0,
        ExactMultipleMatch = 3,
        NoMatch = 2,
        PartialMatch = 1
    }
}
