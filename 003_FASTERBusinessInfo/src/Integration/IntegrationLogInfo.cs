/*
 * Loads a single integration log entry as a read-only object. Get passes a log ID through the data
 * portal to DataPortal_Fetch, which runs integration.IntegrationLogsGet with @p_IntegrationLogID
 * and loads the first row through Fetch. IntegrationLogInfoList uses the same internal reader
 * constructor and the same procedure, called with @p_IntegrationID, to load all entries for one
 * integration. The properties have getters only, so their values come solely from Fetch.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Integration
{
    [Serializable()]
    public class IntegrationLogInfo : ReadOnlyBase<IntegrationLogInfo>
    {
        #region Attributes

        /// <summary>
        /// These PropertyInfo fields are private, unlike IntegrationInfo's public ones, so code
        /// outside this class cannot refer to them.
        /// </summary>
        private static readonly PropertyInfo<int> IntegrationLogIDProperty = RegisterProperty<int>(c => c.IntegrationLogID);
        public int IntegrationLogID
        {
            get { return GetProperty(IntegrationLogIDProperty); }
        }


        private static readonly PropertyInfo<int> IntegrationIDProperty = RegisterProperty<int>(c => c.IntegrationID);
        public int IntegrationID
        {
            get { return GetProperty(IntegrationIDProperty); }
        }

        private static readonly PropertyInfo<string> MessageProperty = RegisterProperty<string>(c => c.Message);
        public string Message
        {
            get { return GetProperty(MessageProperty); }
        }

        private static readonly PropertyInfo<string> IntegrationLogLevelProperty = RegisterProperty<string>(c => c.IntegrationLogLevel);
        public string IntegrationLogLevel
        {
            get { return GetProperty(IntegrationLogLevelProperty); }
        }

        private static readonly PropertyInfo<DateTime> LogDateProperty = RegisterProperty<DateTime>(c => c.LogDate);
        public DateTime LogDate
        {
            // The field keeps the raw LogDate column value, and each read passes it through
            // Function.ToLocalTime. A NULL column is loaded by SafeDataReader as DateTime.MinValue
            // before that call.
            get { return Function.ToLocalTime(GetProperty(LogDateProperty)); }
        }

        #endregion

        #region Constructors



        /// <summary>
        /// Creates an instance of the object.
        /// </summary>
        private IntegrationLogInfo()
        {
            // require usage of factory methods
        }

        /// <summary>
        /// The reader must already be on a row because no Read happens here.
        /// IntegrationLogInfoList's while loop advances it before each construction.
        /// </summary>
        internal IntegrationLogInfo(SafeDataReader dr)
        {
            // used by collections
            Fetch(dr);
        }

        #endregion

        /// <summary>
        /// Determines whether this object can be retrieved.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }


        /// <summary>
        /// Gets an existing <see cref="IntegrationLogInfo"/> object.
        /// </summary>
        /// <param name="integrationLogID">Integration log id</param>
        public static IntegrationLogInfo Get(int integrationLogID)
        {
            // Same gate as the other factories: if CanGetObject returns false, a SecurityException
            // is thrown before any database call.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IntegrationLog"));

            return Csla.DataPortal.Fetch<IntegrationLogInfo>(integrationLogID);
        }

        /// <summary>
        /// Fetch by criteria
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var command = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationLogsGet"))
            {
                command.Parameters.Add(manager.CreateParameter("@p_IntegrationLogID", criteria));
                using (SafeDataReader reader = new SafeDataReader(command.ExecuteReader(true)))
                {
                    // Only the first row is used, and an empty result throws DataPortalException
                    // with the IntegrationLogInfoGet message.
                    if (reader.Read())
                        Fetch(reader);
                    else
                        throw new DataPortalException(ExceptionResources.IntegrationLogInfoGet, this);
                }
            }
        }

        /// <summary>
        /// Columns are read by name, so their order in the result does not matter. SafeDataReader
        /// loads NULL text as an empty string and NULL IDs as 0.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(LogDateProperty, rdr.GetDateTime("LogDate"));
            LoadProperty(IntegrationLogLevelProperty, rdr.GetString("IntegrationLogLevel"));
            LoadProperty(MessageProperty, rdr.GetString("Message"));
            LoadProperty(IntegrationLogIDProperty, rdr.GetInt32("IntegrationLogID"));
            LoadProperty(IntegrationIDProperty, rdr.GetInt32("IntegrationID"));
        }
    }
}
