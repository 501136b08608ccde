/*
 * Reads one integration field-mapping value as a read-only CSLA object. It can be a root fetch by
 * integration ID, a root fetch by integration and mapping ID, or a child built from a reader. Root
 * fetches pick their DataPortal_Fetch overload by criteria type (int or the nested Criteria
 * class), and each keeps only the first row. Every path ends in Fetch, which copies five columns
 * into registered properties exposed through getters only.
 */
using System;
using System.Xml.Serialization;
using Csla;
using Csla.Data;
using System.Data;
using System.Security.Cryptography;
using FASTER.Application.Common;

namespace FASTER.Application.FieldConfiguration
{
    /// <summary>
    /// ApplicationSettingsFieldMappingValuesInfo Class
    /// </summary>
    [Serializable]
    public class ApplicationSettingsFieldMappingValuesInfo : ReadOnlyBase<ApplicationSettingsFieldMappingValuesInfo>
    {
        #region Business Properties


        /// <summary>
        /// The five properties are registered on this type and filled only by Fetch through
        /// LoadProperty. They mirror the columns of the editable mapping-values class, without its
        /// setters or checksum.
        /// </summary>
        private static readonly PropertyInfo<int> ApplicationSettingsFieldMappingValuesIDProperty = RegisterProperty<int>(typeof(ApplicationSettingsFieldMappingValuesInfo), new PropertyInfo<int>("ApplicationSettingsFieldMappingValuesID", "Application Settings Field Mapping Values ID"));
        public int ApplicationSettingsFieldMappingValuesID
        {
            get { return GetProperty<int>(ApplicationSettingsFieldMappingValuesIDProperty); }
        }

        private static readonly PropertyInfo<int> IntegrationIDProperty = RegisterProperty<int>(typeof(ApplicationSettingsFieldMappingValuesInfo), new PropertyInfo<int>("IntegrationID", "Integration ID"));
        public int IntegrationID
        {
            get { return GetProperty<int>(IntegrationIDProperty); }
        }

        private static readonly PropertyInfo<int> ConfigurationKeyIDProperty = RegisterProperty<int>(typeof(ApplicationSettingsFieldMappingValuesInfo), new PropertyInfo<int>("ConfigurationKeyID", "Configuration Key ID"));
        public int ConfigurationKeyID
        {
            get { return GetProperty<int>(ConfigurationKeyIDProperty); }
        }

        private static readonly PropertyInfo<int> ApplicationSettingsFieldMappingIDProperty = RegisterProperty<int>(typeof(ApplicationSettingsFieldMappingValuesInfo), new PropertyInfo<int>("ApplicationSettingsFieldMappingID", "Application Settings Field Mapping ID"));
        public int ApplicationSettingsFieldMappingID
        {
            get { return GetProperty<int>(ApplicationSettingsFieldMappingIDProperty); }
        }

        private static readonly PropertyInfo<string> ValueProperty = RegisterProperty<string>(typeof(ApplicationSettingsFieldMappingValuesInfo), new PropertyInfo<string>("Value", "Value"));
        public string Value
        {
            get { return GetProperty<string>(ValueProperty); }
        }


        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSettingsFieldMappingValuesInfo"/> class.
        /// </summary>
        /// <remarks>
        /// Do not use to create a Csla Info object. Use factory methods instead.
        /// </remarks>
        private ApplicationSettingsFieldMappingValuesInfo() { /* require use of factory methods */ }

        /// <summary>
        /// Builds an item from a reader already positioned on a row, without the data portal; the
        /// caller keeps ownership of the reader and advances it.
        /// </summary>
        internal ApplicationSettingsFieldMappingValuesInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Always true as written, so none of the factory guards throws.
            return true;
        }

        /// <summary>
        /// Gets the ApplicationSettingsFieldMappingValuesInfo.
        /// </summary>
        public static ApplicationSettingsFieldMappingValuesInfo GetInfo(int integrationID)
        {
            // An int criteria routes to DataPortal_Fetch(int), which filters by @p_IntegrationID
            // alone.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ApplicationSettingsFieldMappingValuesInfo"));

            return DataPortal.Fetch<ApplicationSettingsFieldMappingValuesInfo>(integrationID);
        }
        /// <summary>
        /// Creates a new field mapping value info from the reader.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        internal static ApplicationSettingsFieldMappingValuesInfo NewApplicationSettingsFieldMappingValue(NullableDataReader rdr)
        {
            // CreateChild finds Child_Create(NullableDataReader) by argument type, which loads the
            // current row; no CanGetObject check is made here.
            return DataPortal.CreateChild<ApplicationSettingsFieldMappingValuesInfo>(rdr);
        }

        /// <summary>
        /// Gets the values info.
        /// </summary>
        /// <param name="integrationID">The integration ID.</param>
        public static ApplicationSettingsFieldMappingValuesInfo GetValuesInfo(int integrationID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ApplicationSettingsFieldMappingValuesInfo"));
            // Runs the same int fetch as GetInfo, so both return the same first row for a given
            // integration ID.
            return DataPortal.Fetch<ApplicationSettingsFieldMappingValuesInfo>(integrationID);
        }

        /// <summary>
        /// Gets the info value list.
        /// </summary>
        /// <param name="integrationID">The integration ID.</param>
        /// <param name="applicationSettingsFieldMappingID">The application settings field mapping ID.</param>
        public static ApplicationSettingsFieldMappingValuesInfo GetInfoValueList(int integrationID, int applicationSettingsFieldMappingID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ApplicationSettingsFieldMappingValuesInfoList"));
            // Wrapping the two IDs in Criteria selects DataPortal_Fetch(Criteria); one object
            // holding the first matching row is returned.
            return DataPortal.Fetch<ApplicationSettingsFieldMappingValuesInfo>(new Criteria(integrationID, applicationSettingsFieldMappingID));
        }

        #endregion

        #region DataAccess Portal

        /// <summary>
        /// Gets an ApplicationSettingsFieldMappingValuesInfo from the database.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Opens a tenant connection and runs the values procedure for one integration. The
            // command, reader and connection are disposed in reverse order on exit.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "integration.ApplicationSettingsFieldMappingValuesGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_IntegrationID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Takes only the first row, so later rows for the same integration are
                        // ignored; an empty result throws a DataPortalException.
                        if (dr.Read()){Fetch(dr);}
                        else
                            throw new DataPortalException(
                              ExceptionResources.FuelImportLayoutInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets an ApplicationSettingsFieldMappingValuesInfo from the database.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "integration.ApplicationSettingsFieldMappingValuesGet"))
                {
                    // Both IDs go to the same procedure the int fetch uses, with
                    // @p_ApplicationSettingsFieldMappingID added to narrow the match; for example,
                    // Criteria(5, 12) sends 5 and 12.
                    cmd.Parameters.Add(cm.CreateParameter("@p_IntegrationID", criteria.IntegrationID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ApplicationSettingsFieldMappingID", criteria.ApplicationSettingsFieldMappingID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // As in the int overload, the first row wins and an empty result throws.
                        if (dr.Read()){Fetch(dr);}
                        else
                            throw new DataPortalException(
                              ExceptionResources.FuelImportLayoutInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the specified dr.
        /// </summary>
        /// <param name="dr">The dr.</param>
        private void Fetch(NullableDataReader dr)
        {
            // The four IDs are read with GetInt32 and Value with GetNullableString, so every
            // procedure feeding this method must return these column names.
            LoadProperty<int>(ApplicationSettingsFieldMappingValuesIDProperty, dr.GetInt32("ApplicationSettingsFieldMappingValuesID"));
            LoadProperty<int>(IntegrationIDProperty, dr.GetInt32("IntegrationID"));
            LoadProperty<int>(ConfigurationKeyIDProperty, dr.GetInt32("ConfigurationKeyID"));
            LoadProperty<int>(ApplicationSettingsFieldMappingIDProperty, dr.GetInt32("ApplicationSettingsFieldMappingID"));
            LoadProperty<string>(ValueProperty, dr.GetNullableString("Value"));
        }
        /// <summary>
        /// Creates the specified rdr.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        private void Child_Create(NullableDataReader rdr)
        {
            // Target of DataPortal.CreateChild(rdr): it loads from the given reader without
            // opening a connection.
            Fetch(rdr);
        }
        /// <summary>
        /// Children the fetch.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void Child_Fetch(int criteria)
        {
            // Child fetch by integration ID, reached through the data portal's child fetch with an
            // int. It calls integration.ApplicationSettingsFieldMappingGet rather than the values
            // procedure, so that result must supply every column Fetch reads.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "integration.ApplicationSettingsFieldMappingGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_IntegrationID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // First row only; an empty result throws a DataPortalException with the
                        // OrderLineItemGet message resource.
                        if (dr.Read()){Fetch(dr);}
                        else
                            throw new DataPortalException(
                              ExceptionResources.OrderLineItemGet, this);
                    }
                }
            }
        }
        #endregion

        #region Criteria
        /// <summary>
        /// Serializable so it can pass through the data portal as fetch criteria; its type, not its
        /// values, picks the DataPortal_Fetch(Criteria) overload.
        /// </summary>
        [Serializable()]
        protected class Criteria
        {
            /// <summary>
            /// Readonly fields are set once in the constructor, so the criteria cannot change after
            /// the factory builds it.
            /// </summary>
            private readonly int _integrationID;
            private readonly int _applicationSettingsFieldMappingID;

            /// <summary>
            /// Initializes a new instance of the <see cref="ApplicationSettingsFieldMappingValuesInfo.Criteria"/> class.
            /// </summary>
            /// <param name="integrationID">The integration ID.</param>
            /// <param name="applicationSettingsFieldMappingID">The application settings field mapping ID.</param>
            public Criteria(int integrationID, int applicationSettingsFieldMappingID)
            {
                _integrationID = integrationID;
                _applicationSettingsFieldMappingID = applicationSettingsFieldMappingID;
            }
            /// <summary>
            /// Gets the integration ID.
            /// </summary>
            /// <value>The integration ID.</value>
            public int IntegrationID { get { return _integrationID; } }
            /// <summary>
            /// Gets the application settings field mapping ID.
            /// </summary>
            /// <value>The application settings field mapping ID.</value>
            public int ApplicationSettingsFieldMappingID { get { return _applicationSettingsFieldMappingID; } }
        }
        #endregion
    }
}
