/*
 * Holds one maintenance shop's technician productivity split as a read-only CSLA object: direct
 * and indirect percentages plus shop code and description. An internal constructor fills it from
 * the current row of a NullableDataReader, reading columns by name.
 */
using System;
using System.Text;
using Csla;
using Csla.Security;
using System.Data;
using System.Security.Principal;
using System.Data.Common;
using System.Web.Security;
using System.Reflection;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Dashboard
{
    [Serializable()]
    public class TechnicianProductivityInfo : ReadOnlyBase<TechnicianProductivityInfo>
    {
        #region Business Methods
        /// <summary>
        /// Registered property metadata; Fetch stores values with LoadProperty and each getter
        /// reads them back with GetProperty.
        /// </summary>
        private static readonly PropertyInfo<decimal> DirectPercentageProperty = RegisterProperty<decimal>(c => c.DirectPercentage);
        public decimal DirectPercentage
        {
            get { return GetProperty<decimal>(DirectPercentageProperty); }
        }

        private static readonly PropertyInfo<decimal> IndirectPercentageProperty = RegisterProperty<decimal>(c => c.IndirectPercentage);
        public decimal IndirectPercentage
        {
            get { return GetProperty<decimal>(IndirectPercentageProperty); }
        }

        private static readonly PropertyInfo<string> MaintshopProperty = RegisterProperty<string>(c => c.Maintshop);
        public string Maintshop
        {
            get { return GetProperty<string>(MaintshopProperty); }
        }

        private static readonly PropertyInfo<string> MaintshopDescProperty = RegisterProperty<string>(c => c.MaintshopDesc);
        public string MaintshopDesc
        {
            get { return GetProperty<string>(MaintshopDescProperty); }
        }

       
        #endregion

        #region "Constructor"
        /// <summary>
        /// Private, so code outside the class can create instances only through the reader
        /// constructor.
        /// </summary>
        private TechnicianProductivityInfo() { }
        #endregion

        #region Data Access

        /// <summary>
        /// The reader must already be positioned on a row; this constructor does not advance it.
        /// </summary>
        internal TechnicianProductivityInfo(NullableDataReader rdr)
        {
            Fetch(rdr);        
        }

        private void Fetch(NullableDataReader rdr)
        {
            // Both percentages are copied as returned; nothing here checks that direct and
            // indirect add up to any total.
            LoadProperty<decimal>(DirectPercentageProperty, rdr.GetDecimal("DirectPercentage"));
            LoadProperty<decimal>(IndirectPercentageProperty, rdr.GetDecimal("IndirectPercentage"));
            // Shop text goes through RemoveSpecialCharacterFromString, the same cleanup
            // ShopTurnAroundInfo applies to its shop columns, so it can differ from the stored
            // value.
            LoadProperty<string>(MaintshopProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("Maintshop")));
            LoadProperty<string>(MaintshopDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("MaintshopDesc")));
        }

        #endregion
    }
}
