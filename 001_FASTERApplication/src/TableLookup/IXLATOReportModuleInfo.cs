// This is a generated file - do not modify

using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Security;
using System.Security.Principal;
using System.Transactions;
using System.Web;
using System.Xml.Serialization;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Serialization;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    ///     Class representing ReportModule object
    /// </summary>
    [Serializable]
    public class IXLATOReportModuleInfo : ReadOnlyBase<IXLATOReportModuleInfo>
    {
        /// <summary>
        /// CSLA creates the object through this parameterless constructor before it calls
        /// DataPortal_Fetch, so it has to stay even though callers use GetInfo or a list.
        /// </summary>
        private IXLATOReportModuleInfo()
        {
        }

        /// <summary>
        /// Used by IXLATOReportModuleInfoList to build one item per row of a reader that is already
        /// positioned, so no further database call is made per item.
        /// </summary>
        internal IXLATOReportModuleInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }


        #region Properties

        #region Initialization

        /// <summary>
        ///     Gets the Report Module ID
        /// </summary>
        public int ReportModuleID
        {
            // Values are set only through LoadProperty in Fetch; with no setter, the object stays
            // read-only after loading.
            get { return GetProperty(ReportModuleIDProperty); }
        }

        /// <summary>
        ///     Gets the Report Module Name
        /// </summary>
        public string ReportModuleName
        {
            get { return GetProperty(ReportModuleNameProperty); }
        }

        /// <summary>
        ///     Gets the Report Application ID
        /// </summary>
        public int ReportApplicationID
        {
            get { return GetProperty(ReportApplicationIDProperty); }
        }

        #endregion

        #endregion

        #region Factory Methods

        /// <summary>
        ///     Method to retrieve a read-only Report Module object
        /// </summary>
        /// <param name="ReportModuleID">Report Module ID</param>
        /// <returns></returns>
        public static IXLATOReportModuleInfo GetInfo(int ReportModuleID)
        {
            // Not cached, unlike the list, so every call runs the stored procedure again.
            return DataPortal.Fetch<IXLATOReportModuleInfo>(ReportModuleID);
        }

        /// <summary>
        ///     Loads a read-only <see cref="IXLATOReportModuleInfo" /> object from the database, based on given
        ///     criteria.
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            // The connection manager and command are disposed at the end of each using block, even
            // when the fetch throws.
            using (var zennotia = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = zennotia.CreateCommand(CommandType.StoredProcedure, "report.IXLATOReportModuleGet"))
                {
                    if (criteria > 0)
                        command.Parameters.Add(zennotia.CreateParameter("@p_ReportModuleID", criteria));

                    // SafeDataReader turns database nulls into default values, so a null name
                    // loads as an empty string rather than null.
                    using (var dr = new SafeDataReader(command.ExecuteReader()))
                    {
                        // Only the first row is read; any further rows the procedure returns are
                        // ignored.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.IXLATOReportModuleInfoGet, this);
                    }
                }
            }
        }

        #endregion

        #region Data Access

        /// <summary>
        ///     Loads a <see cref="IXLATOReportModuleInfo" /> object from the given SafeDataReader.
        /// </summary>
        private void Fetch(SafeDataReader dr)
        {
            // The column names must match the result set of report.IXLATOReportModuleGet exactly,
            // because the reader looks them up by name.
            LoadProperty(ReportModuleIDProperty, dr.GetInt32("ReportModuleID"));
            LoadProperty(ReportModuleNameProperty, dr.GetString("ReportModuleName"));
            LoadProperty(ReportApplicationIDProperty, dr.GetInt32("ReportApplicationID"));
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// These registrations are static and are shared by every instance; the lambdas tie each
        /// one to the public property of the same name.
        /// </summary>
        private static readonly PropertyInfo<int> ReportModuleIDProperty =
            RegisterProperty<int>(c => c.ReportModuleID);

        private static readonly PropertyInfo<string> ReportModuleNameProperty =
            RegisterProperty<string>(c => c.ReportModuleName);

        private static readonly PropertyInfo<int> ReportApplicationIDProperty =
            RegisterProperty<int>(c => c.ReportApplicationID);

        #endregion
    }
}
