/*
 * Gives three file size units fixed codes: MB is 1, KB is 2 and bytes is 3.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum FileSizeUnit
    {
        KB = 2,
        MB = 1,
        bytes = 3
    }
}
