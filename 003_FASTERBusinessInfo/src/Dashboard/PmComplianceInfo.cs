/*
 * Holds one read-only PM compliance summary row: a department code, its description and a
 * compliance percentage. The internal constructor reads the current row of a NullableDataReader.
 * Fetch cleans the two text columns with Function.RemoveSpecialCharacterFromString before loading
 * them and stores the percentage unchanged.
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
    public class PmComplianceInfo : ReadOnlyBase<PmComplianceInfo>
    {
        #region Business Properties (Readonly)

        private static readonly PropertyInfo<string> DepartmentProperty = RegisterProperty<string>(c => c.Department);
        public string Department
        {
            get { return GetProperty(DepartmentProperty); }
        }
        private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(c => c.DepartmentDesc);
        public string DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
        }
     
        private static readonly PropertyInfo<decimal> PmCompliancePercentageProperty = RegisterProperty<decimal>(c => c.PmCompliancePercentage);
        public decimal PmCompliancePercentage
        {
            get { return GetProperty(PmCompliancePercentageProperty); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Consumes only the current row; the caller is responsible for advancing the reader.
        /// </summary>
        internal PmComplianceInfo(NullableDataReader dr)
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
            // The department code goes through the same helper as the description, so it can
            // differ from the raw value stored in the database. The decimal percentage is loaded
            // as read.
            LoadProperty(DepartmentProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("Department")));
            LoadProperty(DepartmentDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("DepartmentDesc")));
            LoadProperty(PmCompliancePercentageProperty, rdr.GetDecimal("PmCompliancePercentage"));
          
        }
        #endregion
    }
}
