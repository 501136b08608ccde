/*
 * Reads one field-mapping row of an integration as a read-only CSLA object. It adds the display
 * and key names that the editable mapping lacks, plus a nested list of mapping values. GetInfo
 * fetches by integration ID and loads only the first row, while
 * ApplicationSettingsFieldMappingInfoList builds one instance per row through the reader
 * constructor. Fetch copies the row's columns and then calls the values list factory for the row's
 * IntegrationID, so every instance built makes its own list fetch call. Nothing here writes back
 * to the database.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.FieldConfiguration
{
    /// <summary>
    /// ReadOnlyBase exposes only getters; values are set through LoadProperty during Fetch.
    /// </summary>
    [Serializable]
    public class ApplicationSettingsFieldMappingInfo
        : ReadOnlyBase<ApplicationSettingsFieldMappingInfo>
    {
        private static readonly PropertyInfo<int> ApplicationSettingsFieldMappingIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("ApplicationSettingsFieldMappingID", "Application Settings Field Mapping ID"));

        private static readonly PropertyInfo<int> ConfigurationKeyIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("ConfigurationKeyID", "Configuration Key ID"));

        private static readonly PropertyInfo<int> FieldTypeIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("FieldTypeID", "Field Type ID"));

        private static readonly PropertyInfo<int> IntegrationIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("IntegrationID", "Integration ID"));

        private static readonly PropertyInfo<string> DefaultKeyFieldProperty = RegisterProperty<string>(
            new PropertyInfo<string>("DefaultKeyField", "Default Key Field"));

        private static readonly PropertyInfo<string> DefaultKeyValueProperty = RegisterProperty<string>(
            new PropertyInfo<string>("DefaultKeyValue", "Default Key Value"));

        private static readonly PropertyInfo<bool> IsEnableProperty = RegisterProperty<bool>(
            new PropertyInfo<bool>("IsEnable", "Is Enable"));

        private static readonly PropertyInfo<bool> IsHiddenProperty = RegisterProperty<bool>(
            new PropertyInfo<bool>("IsHidden", "Is Hidden"));

        private static readonly PropertyInfo<bool> IsEncryptedProperty = RegisterProperty<bool>(
            new PropertyInfo<bool>("IsEncrypted", "Is Encrypted"));

        private static readonly PropertyInfo<string> DisplayValueNameProperty = RegisterProperty<string>(
            new PropertyInfo<string>("DisplayValueName", "Display ValueName"));

        private static readonly PropertyInfo<string> KeyNameProperty = RegisterProperty<string>(
            new PropertyInfo<string>("KeyName", "Key Name"));

        private static readonly PropertyInfo<string> BusinessObjectNameProperty =
            RegisterProperty<string>(c => c.BusinessObjectName);

        /// <summary>
        /// Gets the Application Settings Field Mapping ID.
        /// </summary>
        public int ApplicationSettingsFieldMappingID
        {
            get { return GetProperty(ApplicationSettingsFieldMappingIDProperty); }
        }

        /// <summary>
        /// Gets the Configuration key ID.
        /// </summary>
        public int ConfigurationKeyID
        {
            get { return GetProperty(ConfigurationKeyIDProperty); }
        }

        /// <summary>
        /// Gets the Field type ID for the applicable field.
        /// </summary>
        public int FieldTypeID
        {
            get { return GetProperty(FieldTypeIDProperty); }
        }

        /// <summary>
        /// Gets the Integration ID.
        /// </summary>
        public int IntegrationID
        {
            get { return GetProperty(IntegrationIDProperty); }
        }

        /// <summary>
        /// Gets the Default key field for the target field.
        /// </summary>
        public string DefaultKeyField
        {
            get { return GetProperty(DefaultKeyFieldProperty); }
        }

        /// <summary>
        /// Gets the Default key value for the target field.
        /// </summary>
        public string DefaultKeyValue
        {
            get { return GetProperty(DefaultKeyValueProperty); }
        }

        /// <summary>
        /// Gets the Is Enable property. 
        /// </summary>
        public bool IsEnable
        {
            get { return GetProperty(IsEnableProperty); }
        }

        /// <summary>
        /// Gets the Is Hidden property.
        /// </summary>
        public bool IsHidden
        {
            get { return GetProperty(IsHiddenProperty); }
        }

        /// <summary>
        /// Gets the Is Encrypted property.
        /// </summary>
        public bool IsEncrypted
        {
            get { return GetProperty(IsEncryptedProperty); }
        }

        /// <summary>
        /// Gets the Display Value Name.
        /// </summary>
        public string DisplayValueName
        {
            get { return GetProperty(DisplayValueNameProperty); }
        }

        /// <summary>
        /// Gets the Key Name.
        /// </summary>
        public string KeyName
        {
            get { return GetProperty(KeyNameProperty); }
        }

        /// <summary>
        /// Gets the business object name.
        /// </summary>
        public string BusinessObjectName
        {
            get { return GetProperty(BusinessObjectNameProperty); }
        }

        /// <summary>
        /// Filled in Fetch from the values list for this row's IntegrationID, not from the current
        /// reader row.
        /// </summary>
        private static readonly PropertyInfo<ApplicationSettingsFieldMappingValuesInfoList> ApplicationSettingsFieldMappingValuesInfoListProperty = RegisterProperty<ApplicationSettingsFieldMappingValuesInfoList>(
            new PropertyInfo<ApplicationSettingsFieldMappingValuesInfoList>("ApplicationSettingsFieldMappingValuesInfoList", "Application Settings Field Mapping Values Info List"));
        /// <summary>
        /// Application Settings Field Mapping Values.
        /// </summary>
        public ApplicationSettingsFieldMappingValuesInfoList ApplicationSettingsFieldMappingValuesInfoList
        {
            get { return GetProperty(ApplicationSettingsFieldMappingValuesInfoListProperty); }
        }

        #region Constructor

        private ApplicationSettingsFieldMappingInfo() { /* Prevent direct creation */ }

        /// <summary>
        /// Builds an instance from the reader's current row; the caller must already have called
        /// Read, and the caller keeps ownership of the reader.
        /// </summary>
        internal ApplicationSettingsFieldMappingInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns the first mapping row for the integration; an integration with no rows makes
        /// DataPortal_Fetch throw.
        /// </summary>
        public static ApplicationSettingsFieldMappingInfo GetInfo(int IntegrationID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ApplicationSettingsFieldMappingInfo"));
            return DataPortal.Fetch<ApplicationSettingsFieldMappingInfo>(IntegrationID);
        }

        #endregion

        #region Data Portal

        private void DataPortal_Fetch(int criteria)
        {
            // Passes null to the connection manager, unlike ApplicationSettings, which passes its
            // criteria.
            using (var cn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "integration.ApplicationSettingsFieldMappingGet"))
                {
                    cm.Parameters.Add(cn.CreateParameter("@p_IntegrationID",
                      criteria));
                    using (var dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        // Only the first row is used; an empty result throws a DataPortalException
                        // carrying this object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.FuelImportLayoutInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Columns are read by name, so the procedure's result set must include every name read
        /// here; text columns use GetNullableString, so a database null stays null.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(ApplicationSettingsFieldMappingIDProperty, dr.GetInt32("ApplicationSettingsFieldMappingID"));
            LoadProperty(ConfigurationKeyIDProperty, dr.GetInt32("ConfigurationKeyID"));
            LoadProperty(FieldTypeIDProperty, dr.GetInt32("FieldTypeID"));
            LoadProperty(IntegrationIDProperty, dr.GetInt32("IntegrationID"));
            LoadProperty(DefaultKeyFieldProperty, dr.GetNullableString("DefaultKeyField"));
            LoadProperty(DefaultKeyValueProperty, dr.GetNullableString("DefaultKeyValue"));
            LoadProperty(IsEnableProperty, dr.GetBoolean("IsEnable"));
            LoadProperty(IsHiddenProperty, dr.GetBoolean("IsHidden"));
            LoadProperty(IsEncryptedProperty, dr.GetBoolean("IsEncrypted")); 
            LoadProperty(DisplayValueNameProperty, dr.GetNullableString("DisplayValueName"));
            LoadProperty(BusinessObjectNameProperty, dr.GetNullableString("BusinessObjectName"));
            LoadProperty(KeyNameProperty, dr.GetNullableString("KeyName"));
            // IntegrationID is read through its getter, so this must stay after the IntegrationID
            // load above, or the list would be fetched for 0. Example: a row with IntegrationID 5
            // fetches the values list for integration 5.
            LoadProperty(ApplicationSettingsFieldMappingValuesInfoListProperty, ApplicationSettingsFieldMappingValuesInfoList.GetApplicationSettingsFieldMappingValuesInfoList(IntegrationID));

            LoadProperty(ApplicationSettingsFieldMappingValuesInfoListProperty, ApplicationSettingsFieldMappingValuesInfoList.GetApplicationSettingsFieldMappingValuesInfoList(IntegrationID));
        }
        
        #endregion
    }
}
