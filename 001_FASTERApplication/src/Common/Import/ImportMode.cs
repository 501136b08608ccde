namespace FASTER.Application.Common.Import
{
    public enum ImportMode
    {
        /// <summary>
        /// Strict is 0, so an unset mode reads as Strict.
        /// </summary>
        Strict = 0,
        Loose = 1,
    }

}
