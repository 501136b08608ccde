using System;

namespace FASTER.Business
{
    /// <summary>
    /// Values shared by the business objects.
    /// </summary>
    public static class GlobalCommonLib
    {
        /// <summary>
        /// What a tax code is checked for; the value is also the priority of the tax code rule of
        /// that kind, so it runs after the priority 0 rules on the same properties.
        /// </summary>
        [Serializable]
        public enum TaxableType
        {
            Order = 1
        }
    }
}
