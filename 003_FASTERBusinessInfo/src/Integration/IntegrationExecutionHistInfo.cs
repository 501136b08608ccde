/*
 * Loads one execution-history record for an integration: GetInfo wraps the id and an optional list
 * of status names in a DoubleCriteria and sends it through the data portal to DataPortal_Fetch.
 * That fetch first runs Validate, then calls the webapi.IntegrationExecutionHistGet procedure and
 * copies the first row into the read-only properties through Fetch. The same Fetch also serves the
 * internal constructor, so a list that already holds a reader can build items without a second
 * query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Csla;
using Csla.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using System.Data.SqlClient;

namespace FASTER.BusinessInfo.Integration
{
    [Serializable()]
    public class IntegrationExecutionHistInfo : ReadOnlyBase<IntegrationExecutionHistInfo>
    {

        private static readonly PropertyInfo<int> IntegrationExecutionHistIDProperty =
            RegisterProperty<int>(c => c.IntegrationExecutionHistID);
        public int IntegrationExecutionHistID
        {
            get
            {
                return GetProperty<int>(IntegrationExecutionHistIDProperty);
            }
        }

        private static readonly PropertyInfo<int> IntegrationIDProperty =
            RegisterProperty<int>(c => c.IntegrationID);
        public int IntegrationID
        {
            get
            {
                return GetProperty<int>(IntegrationIDProperty);
            }
        }
        private static readonly PropertyInfo<DateTime> ExecutionDateProperty =
         RegisterProperty<DateTime>(c => c.ExecutionDate);
        public DateTime ExecutionDate
        {
            get
            {
                // The value is stored as read from the ExecutionDate column and passed through
                // Function.ToLocalTime on every get, so the conversion happens on read rather than
                // on load.
                return (Function.ToLocalTime(GetProperty<DateTime>(ExecutionDateProperty)));
            }
        }
        private static readonly PropertyInfo<int> IntegrationExecutionStatusIDProperty =
           RegisterProperty<int>(c => c.IntegrationExecutionStatusID);
        public int IntegrationExecutionStatusID
        {
            get
            {
                return GetProperty<int>(IntegrationExecutionStatusIDProperty);
            }
        }

        private static readonly PropertyInfo<string> IntegrationExecutionStatusProperty =
          RegisterProperty<string>(c => c.IntegrationExecutionStatus);
        public string IntegrationExecutionStatus
        {
            get
            {
                return GetProperty<string>(IntegrationExecutionStatusProperty);
            }
        }

        #region Constructor
        /// <summary>
        /// Constructor is private so it cannot be initiated directly
        /// </summary>
        private IntegrationExecutionHistInfo() { /* Prevent direct creation */ }
        #endregion
        /// <summary>
        /// Expects a reader already positioned on a row by the caller; it does not call Read
        /// itself.
        /// </summary>
        internal IntegrationExecutionHistInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }
        #region Factory Methods

        /// <summary>
        /// <para>Determines and returns whether or not the user is authorized
        /// to load a <see cref="IntegrationExecutionHistInfo"/>.</para>
        /// </summary>
        public static bool CanGetObject()
        {
            // Everyone is allowed to view IntegrationExecutionHist
            // add object-level roles if required
            return true;
        }

        public static IntegrationExecutionHistInfo GetInfo(int integrationID, List<string> statuses)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IntegrationExecutionHist"));
            // CanGetObject returns true, so the security exception above is not reached; the
            // statuses list may be null, which means no status filter is sent.
            return DataPortal.Fetch<IntegrationExecutionHistInfo>(new DoubleCriteria<int, List<string>>(integrationID, statuses));
        }

        private void DataPortal_Fetch(DoubleCriteria<int, List<string>> criteria)
        {
            using (var ccgctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Validate runs after the connection manager is opened but before the command is
                // built, so its lookups happen before the procedure is called.
                Validate(criteria);
                using (var cmdw = ccgctx.CreateCommand(CommandType.StoredProcedure, "webapi.IntegrationExecutionHistGet"))
                {
                     
                    cmdw.Parameters.Add(ccgctx.CreateParameter("@p_IntegrationID", criteria.Value1));
                    // The list is sent as one comma-joined string, e.g. ["Success","Failed"]
                    // becomes "Success,Failed"; a null list sends null, while an empty list sends
                    // an empty string.
                    cmdw.Parameters.Add(ccgctx.CreateParameter("@p_IntegrationExecutionStatusList",
                        criteria.Value2 == null ? null : string.Join(",", criteria.Value2)));              
                    using (var rdr = new SafeDataReader(cmdw.ExecuteReader()))
                    {
                        // Only the first row is used even if the procedure returns several; no row
                        // at all raises a DataPortalException instead of returning an empty
                        // object.
                        if (rdr.Read())
                            Fetch(rdr);
                        else throw new DataPortalException(ExceptionResources.IntegrationExecutionHistInfoGet, this);
                    }
                }
            }
        }

        #endregion

        #region  Private Methods

        /// <summary>
        /// Column names must match the procedure's result set; SafeDataReader turns database nulls
        /// into defaults such as 0, an empty string or DateTime.MinValue.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            
            LoadProperty<int>(IntegrationExecutionHistIDProperty, rdr.GetInt32("IntegrationExecutionHistID"));
            LoadProperty<int>(IntegrationIDProperty, rdr.GetInt32("IntegrationID"));
            LoadProperty<DateTime>(ExecutionDateProperty, rdr.GetDateTime("ExecutionDate"));
            LoadProperty<int>(IntegrationExecutionStatusIDProperty, rdr.GetInt32("IntegrationExecutionStatusID"));
            LoadProperty<string>(IntegrationExecutionStatusProperty, rdr.GetString("IntegrationExecutionStatus"));           
        }

        #endregion

        #region Validations

        /// <summary>
        /// Validates the criteria by checking that the integration and statuses exist
        /// </summary>
        /// <param name="criteria"></param>
        private void Validate(DoubleCriteria<int, List<string>> criteria)
        {
            // The returned objects are discarded; these factory calls are made only for what they
            // do when loading, so each status name causes one lookup.
            IntegrationInfo.GetInfo(criteria.Value1);
            if (criteria.Value2 != null)
            {
                foreach (var item in criteria.Value2)
                {
                    IXLATOIntegrationExecutionStatusInfo.GetInfo(item);
                }
            }

        }

        #endregion
    }
}
