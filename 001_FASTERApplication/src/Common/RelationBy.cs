/*
 * Gives five relation bases codes from 1 to 5, with Asset as 1.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum RelationBy
    {
        Asset = 1,
        Class = 3,
        YearMakeModel = 2,
        MakeModel = 4,
        Model = 5
    }
}
