/*
 * Holds one read-only PM compliance detail row: the PM code, its description and a compliance
 * percentage. The internal constructor reads the current row of a NullableDataReader. Fetch passes
 * both text columns through Function.RemoveSpecialCharacterFromString before storing them and
 * stores the percentage as read.
 */
namespace FASTER.BusinessInfo.Dashboard
{
    using System;
    using System.Text;
    using System.Data;
    using Csla;
    using Csla.Serialization;
    using FASTER.Application.Common;

    [Serializable]
    public class PmComplianceDetailsInfo : ReadOnlyBase<PmComplianceDetailsInfo>
    {
        #region Business Properties (Readonly)

        private static readonly PropertyInfo<string> PmProperty = RegisterProperty<string>(c => c.Pm);
        public string Pm
        {
            get { return GetProperty(PmProperty); }
        }
        private static readonly PropertyInfo<string> PmDescProperty = RegisterProperty<string>(c => c.PmDesc);
        public string PmDesc
        {
            get { return GetProperty(PmDescProperty); }
        }
        private static readonly PropertyInfo<decimal> PmCompliancePercentageProperty = RegisterProperty<decimal>(c => c.PmCompliancePercentage);
        public decimal PmCompliancePercentage
        {
            get { return GetProperty(PmCompliancePercentageProperty); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Reads only the reader's current row, so Read must have been called first.
        /// </summary>
        internal PmComplianceDetailsInfo(NullableDataReader dr)
        {
            this.Fetch(dr);
        }

        #endregion

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access

        private void Fetch(NullableDataReader rdr)
        {
            // Both text values are filtered through the shared helper before loading, so Pm and
            // PmDesc may differ from the raw database text. The decimal column is taken unchanged.
            LoadProperty(PmProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("Pm")));
            LoadProperty(PmDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("PmDesc")));
            LoadProperty(PmCompliancePercentageProperty, rdr.GetDecimal("PmCompliancePercentage"));
        }
        #endregion

    }
}
