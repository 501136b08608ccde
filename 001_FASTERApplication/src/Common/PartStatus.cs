namespace FASTER.Application.Common
{
    using System;

    /// <summary>
    /// Values run 1–3; ToString returns the single-letter name, and 0 is undefined.
    /// </summary>
    [Serializable]
    public enum PartStatus
    {
        A = 1,
        C = 2,
        D = 3
    }
}
