/*
 * Holds one technician's productivity figure and name as a read-only CSLA object;
 * TechnicianProductivityDetailsInfoList creates one per row of its stored procedure.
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
    public class TechnicianProductivityDetailsInfo : ReadOnlyBase<TechnicianProductivityDetailsInfo>
    {
        #region Business Methods
        /// <summary>
        /// Registered property metadata; Fetch stores values with LoadProperty and each getter
        /// reads them back with GetProperty.
        /// </summary>
        private static readonly PropertyInfo<decimal> ProductivityProperty = RegisterProperty<decimal>(c => c.Productivity);
        public decimal Productivity
        {
            get { return GetProperty<decimal>(ProductivityProperty); }
        }

        private static readonly PropertyInfo<string> TechnicianProperty = RegisterProperty<string>(c => c.Technician);
        public string Technician
        {
            get { return GetProperty<string>(TechnicianProperty); }
        }

       
        #endregion

        #region "Constructor"
        /// <summary>
        /// Private, so code outside the class can create instances only through the reader
        /// constructor.
        /// </summary>
        private TechnicianProductivityDetailsInfo() { }
        #endregion

        #region Data Access

        /// <summary>
        /// The reader must already be positioned on a row; this constructor does not advance it.
        /// </summary>
        internal TechnicianProductivityDetailsInfo(NullableDataReader rdr)
        {
            Fetch(rdr);        
        }

        /// <summary>
        /// Reads the Productivity and Technician columns by name; unlike the shop summary types,
        /// the technician text is stored without cleanup.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<decimal>(ProductivityProperty, rdr.GetDecimal("Productivity"));
            LoadProperty<string>(TechnicianProperty, rdr.GetString("Technician"));
        }

        #endregion
    }
}
