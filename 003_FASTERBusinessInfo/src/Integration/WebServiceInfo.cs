/*
 * Holds the name and description of one web service as a read-only record. It has no factory that
 * fetches data. Instances are built only through the internal constructor from a SafeDataReader
 * row, and WebServiceInfoList supplies that row while it reads
 * faster.GetIXLATOWebServiceForIntegrations.
 */
using System;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Integration
{
    [Serializable()]
    public class WebServiceInfo : ReadOnlyBase<WebServiceInfo>
    {
        #region Variables / Properties

        private static PropertyInfo<string> WebServiceNameProperty = RegisterProperty<string>(c => c.WebServiceName);
        public String WebServiceName
        {
            get { return this.GetProperty(WebServiceNameProperty); }
        }
        private static PropertyInfo<string> WebServiceDescriptionProperty = RegisterProperty<string>(c => c.WebServiceDescription);
        public String WebServiceDescription
        {
            get { return this.GetProperty(WebServiceDescriptionProperty); }
        }

        #endregion

        #region Constructors

        private WebServiceInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// The reader must already be positioned on a row; Fetch reads the two columns without
        /// calling Read.
        /// </summary>
        internal WebServiceInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region DataPortal

        /// <summary>
        /// CSLA's SafeDataReader returns an empty string instead of null for a DB null, so both
        /// properties are never null.
        /// </summary>
        private void Fetch(Csla.Data.SafeDataReader rdr)
        {
            LoadProperty<string>(WebServiceNameProperty, rdr.GetString("WebServiceName"));
            LoadProperty<string>(WebServiceDescriptionProperty, rdr.GetString("WebServiceDescription"));
        }

        #endregion
    }
}
