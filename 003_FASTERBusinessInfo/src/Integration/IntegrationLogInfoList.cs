using System;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Integration
{
    /// <summary>
    /// Read-only list of the log entries for one integration.
    /// </summary>
    [Serializable()]
    public class IntegrationLogInfoList : ReadOnlyListBase<IntegrationLogInfoList, IntegrationLogInfo>
    {
        #region Constructors

        /// <summary>
        /// Creates an instance of the object.
        /// </summary>
        private IntegrationLogInfoList()
        {
            // require usage of factory methods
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
        /// Gets the <see cref="IntegrationLogInfo"/> objects of an integration.
        /// </summary>
        public static IntegrationLogInfoList GetInfoList(int integrationID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IntegrationLogInfoList"));

            // An integration with no logs yields an empty list, not an exception.
            return Csla.DataPortal.Fetch<IntegrationLogInfoList>(integrationID);
        }

        /// <summary>
        /// Fetch by criteria
        /// </summary>
        protected void DataPortal_Fetch(int criteria)
        {
            // Indicate that no event should be raised after an element is added to the list
            RaiseListChangedEvents = false;
            // Needed while the list is being filled (=populated) from data source;
            IsReadOnly = false;

            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var command = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationLogsGet"))
            {
                // The same procedure as the single-entry lookup, filtered here by integration id
                // instead of log id.
                command.Parameters.Add(manager.CreateParameter("@p_IntegrationID", criteria));
                using (SafeDataReader reader = new SafeDataReader(command.ExecuteReader(true)))
                {
                    while (reader.Read())
                        Add(new IntegrationLogInfo(reader));
                }
            }

            // Restored only when the fetch succeeds; an exception leaves the list writable with
            // events off.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
