/*
 * Sets the markup basis as Storeroom (1) or Part (2); no member is 0.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum PartMarkupBy
    {
        Part = 2,
        Storeroom = 1
    }
}
