/*
 * Holds one read-only utilization summary row: a class code, its description and a decimal
 * utilization value. The internal constructor reads the current row of a NullableDataReader
 * through Fetch. Fetch cleans both text columns with Function.RemoveSpecialCharacterFromString and
 * stores the utilization unchanged. The private parameterless constructor leaves the properties at
 * their defaults.
 */
namespace FASTER.BusinessInfo.Dashboard
{
    using System;
    using System.Text;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using System.Security.Principal;
    using Csla;
    using Csla.Serialization;
    using FASTER.Application.Common;

    [Serializable()]
    public class UtilizationInfo : ReadOnlyBase<UtilizationInfo>
    {

        #region Business Properties (Readonly)

        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(c => c.Class);
        public string Class
        {
            get { return GetProperty(ClassProperty); }
        }

        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(c => c.ClassDesc);
        public string ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
        }

        private static readonly PropertyInfo<decimal> UtilizationProperty = RegisterProperty<decimal>(c => c.Utilization);
        public decimal Utilization
        {
            get { return GetProperty(UtilizationProperty); }
        }

        #endregion

        #region Constructors

        private UtilizationInfo()
        { }

        /// <summary>
        /// Consumes only the reader's current row; the caller advances the reader.
        /// </summary>
        internal UtilizationInfo(NullableDataReader rdr)
        {
            this.Fetch(rdr);
        }
        #endregion

        #region Data Access
        private void Fetch(NullableDataReader rdr)
        {
            // Class and ClassDesc pass through the shared helper, so they may not match the raw
            // database text. Utilization is read with GetDecimal, unlike the integer read in
            // UtilizationDetailsInfo.
            LoadProperty(ClassProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("Class")));
            LoadProperty(ClassDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("ClassDesc")));
            LoadProperty(UtilizationProperty, rdr.GetDecimal("Utilization"));
        }
        #endregion
    }
}
