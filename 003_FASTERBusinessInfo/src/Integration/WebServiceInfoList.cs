/*
 * Loads a read-only list of every web service returned by
 * faster.GetIXLATOWebServiceForIntegrations. GetInfoList checks CanGetObject and calls
 * DataPortal.Fetch with no criteria, which runs DataPortal_Fetch. That method wraps the result in
 * a SafeDataReader and adds one WebServiceInfo per row. The list is unlocked with change events
 * off while rows are added, then locked again with events on.
 */
using System;
using FASTER.Application.Common;
using Csla;
using Csla.Data;
using System.Data;
using System.Data.SqlClient;
using FASTER.BusinessInfo.Integration;
using System.Security;

namespace FASTER.BusinessInfo.Integration
{
    [Serializable()]
    public class WebServiceInfoList : ReadOnlyListBase<WebServiceInfoList, WebServiceInfo>
    {
        #region Constructors

        private WebServiceInfoList()
        { /* require use of factory methods */ }
        
        #endregion

        #region Factory Methods

        /// <summary>
        /// Because this returns true, the SecurityException check in GetInfoList passes.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static WebServiceInfoList GetInfoList()
        {
            if (!WebServiceInfoList.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(WebServiceInfoList).Name));

            return DataPortal.Fetch<WebServiceInfoList>();
        }

        #endregion

        #region DataPortal

        /// <summary>
        /// Runs when DataPortal.Fetch is called with no criteria; the procedure takes no
        /// parameters, so the list is never filtered.
        /// </summary>
        protected void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            // ReadOnlyListBase rejects Add while IsReadOnly is true, so the list is unlocked only
            // for loading and locked again at the end.
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.GetIXLATOWebServiceForIntegrations"))
                {                    
                    // SafeDataReader gives WebServiceInfo.Fetch empty strings instead of nulls for
                    // null columns.
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                            this.Add(new WebServiceInfo(dr));
                }
            }
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
