using System;
using Csla;
using System.Xml.Serialization;
using System.Data;
using System.Security.Cryptography;
using FASTER.Application.Common;

namespace FASTER.Application.FieldConfiguration
{
    /// <summary>
    /// ApplicationSettingsFieldMappingValuesInfoList
    /// </summary>
    [Serializable]
    public class ApplicationSettingsFieldMappingValuesInfoList : ReadOnlyListBase<ApplicationSettingsFieldMappingValuesInfoList, ApplicationSettingsFieldMappingValuesInfo>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSettingsFieldMappingValuesInfoList"/> class.
        /// </summary>
        /// <remarks>
        /// Do not use to create a Csla Info object. Use factory methods instead.
        /// </remarks>

        private ApplicationSettingsFieldMappingValuesInfoList() { }

        #endregion

        #region Factory Methods
        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Always true, so neither factory below ever throws the SecurityException.
            return true;
        }
        /// <summary>
        /// Gets the info list.
        /// </summary>
        public static ApplicationSettingsFieldMappingValuesInfoList GetInfoList(int integrationID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ApplicationSettingsFieldMappingValuesInfoList"));

            // Both factory methods run the same fetch; an integration with no values gives an
            // empty list rather than an error.
            return DataPortal.Fetch<ApplicationSettingsFieldMappingValuesInfoList>(integrationID);
        }
        /// <summary>
        /// Gets the application settings field mapping values info list.
        /// </summary>
        /// <param name="integrationID">The integration ID.</param>
        public static ApplicationSettingsFieldMappingValuesInfoList GetApplicationSettingsFieldMappingValuesInfoList(int integrationID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ApplicationSettingsFieldMappingValuesInfoList"));

            return DataPortal.Fetch<ApplicationSettingsFieldMappingValuesInfoList>(integrationID);
        }

        #endregion


        #region Data Access Portal

        /// <summary>
        /// Fetches the field mapping values of an integration.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // List change events are turned off and the read-only lock is lifted only while the
            // items are added; both have to be restored at the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "integration.ApplicationSettingsFieldMappingValuesGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_IntegrationID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each item is built straight from the current row through the
                            // internal constructor, with no data portal call per row.
                            Add(new ApplicationSettingsFieldMappingValuesInfo(dr));
                        }
                    }
                }
            }
            // If the reader throws, these lines are skipped, but the list is thrown away anyway
            // because the fetch fails.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
