namespace FASTER.Application.Common
{
    using System;

    /// <summary>
    /// All is 3, which is numerically Technician|NonTechnician, although no [Flags] is declared.
    /// </summary>
    [Serializable]
    public enum SelectUser
    {
        All=3,
        NonTechnician=2,
        Technician=1
    }
}
