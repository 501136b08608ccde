/*
 * Builds a fixed, four-entry list of diagnostic values without touching the database: two
 * configuration versions from app settings, the user name passed in, and the CSLA context user's
 * name. The factory checks CanGetObject and routes the string criteria through the DataPortal to
 * DataPortal_Fetch.
 */
using System;
using System.Security;
using System.Configuration;
using System.Data.SqlClient;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Health
{
    /// <summary>
    /// Diagnostic Info List (Read Only Collection)
    /// </summary>
    [Serializable()]
    public class DiagnosticInfoList : ReadOnlyListBase<DiagnosticInfoList, DiagnosticInfo>
    {
        #region Properties
        #endregion

        #region Authorization

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static DiagnosticInfoList GetInfoList(string userName)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "DiagnosticInfoList"));

            return DataPortal.Fetch<DiagnosticInfoList>(userName);
        }
      
        #endregion

        #region Load

        private DiagnosticInfoList()
        { /* Require use of factory methods */
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(string userName)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            // AppSettings returns null for a missing key, so ToString throws
            // NullReferenceException if "version" or "InstallerVersion" is absent from
            // configuration.
            Add(new DiagnosticInfo("FASTER Configuration", "FASTER Version", ConfigurationManager.AppSettings["version"].ToString()));
            Add(new DiagnosticInfo("FASTER Configuration", "Installer Version", ConfigurationManager.AppSettings["InstallerVersion"].ToString()));
            Add(new DiagnosticInfo("Web API User", "Name", userName));
            // Reads the identity of the user CSLA is running as, which can differ from the
            // userName passed in.
            Add(new DiagnosticInfo("CSLA Context User", "Name", Csla.ApplicationContext.User.Identity.Name));
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
