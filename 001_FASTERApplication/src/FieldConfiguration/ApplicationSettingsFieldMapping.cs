/*
 * Holds one field-mapping row of an integration as an editable CSLA object whose only persisted
 * change is its Value. Get fetches by integration ID through DataPortal_Fetch, which loads the
 * first row of integration.ApplicationSettingsFieldMappingGet through Fetch. The reader
 * constructor reuses Fetch for rows read elsewhere and marks the object old. Saving calls
 * DataPortal_Insert or DataPortal_Update, and both run
 * integration.ApplicationSettingsFieldMappingValuesUpdate with just the mapping ID and Value, so
 * this class does not write changes to the other settable properties. Fetch ends by computing a
 * Crc32 checksum over the loaded fields.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.FieldConfiguration
{
    /// <summary>
    /// Application Settings Field Mapping
    /// </summary>
    [Serializable]
    public class ApplicationSettingsFieldMapping
        : BusinessBase<ApplicationSettingsFieldMapping>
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
                        new PropertyInfo<bool>("IsEncrypted", "IsEncrypted"));

        /// <summary>
        /// Fetch does not load this column, so Value is null after a fetch until a caller assigns
        /// it; SetParameters sends whatever it holds.
        /// </summary>
        private static readonly PropertyInfo<string> ValueProperty =
            RegisterProperty<string>(c => c.Value);

        private static readonly PropertyInfo<string> BusinessObjectNameProperty =
          RegisterProperty<string>(c => c.BusinessObjectName);

        /// <summary>
        /// The checksum is set once, at the end of Fetch, and has no setter, so later property
        /// changes do not update it.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Gets or sets the Application Settings Field Mapping ID.
        /// </summary>
        public int ApplicationSettingsFieldMappingID
        {
            get { return GetProperty(ApplicationSettingsFieldMappingIDProperty); }
            set { SetProperty(ApplicationSettingsFieldMappingIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Configuration key ID.
        /// </summary>
        public int ConfigurationKeyID
        {
            get { return GetProperty(ConfigurationKeyIDProperty); }
            set { SetProperty(ConfigurationKeyIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Field type ID for the applicable field.
        /// </summary>
        public int FieldTypeID
        {
            get { return GetProperty(FieldTypeIDProperty); }
            set { SetProperty(FieldTypeIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Integration ID.
        /// </summary>
        public int IntegrationID
        {
            get { return GetProperty(IntegrationIDProperty); }
            set { SetProperty(IntegrationIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Default key field for the target field.
        /// </summary>
        public string DefaultKeyField
        {
            get { return GetProperty(DefaultKeyFieldProperty); }
            set { SetProperty(DefaultKeyFieldProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Default key value for the target field.
        /// </summary>
        public string DefaultKeyValue
        {
            get { return GetProperty(DefaultKeyValueProperty); }
            set { SetProperty(DefaultKeyValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Is Enable property. 
        /// </summary>
        public bool IsEnable
        {
            get { return GetProperty(IsEnableProperty); }
            set { SetProperty(IsEnableProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Is Hidden property.
        /// </summary>
        public bool IsHidden
        {
            get { return GetProperty(IsHiddenProperty); }
            set { SetProperty(IsHiddenProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Is Encrypted property.
        /// </summary>
        public bool IsEncrypted
        {
            get { return GetProperty(IsEncryptedProperty); }
            set { SetProperty(IsEncryptedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Value property.
        /// </summary>
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the business object name.
        /// </summary>
        public string BusinessObjectName
        {
            get { return GetProperty(BusinessObjectNameProperty); }
            set { SetProperty(BusinessObjectNameProperty, value); }
        }

        /// <summary>
        /// Gets the checksum value for this object and its data.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        
        private ApplicationSettingsFieldMapping() { /* Prevent direct creation */ }

        /// <summary>
        /// Builds an object from a row the caller has already read; MarkOld makes a later save run
        /// DataPortal_Update. Unlike ApplicationSettings it is not marked as a child, so it can be
        /// saved on its own.
        /// </summary>
        internal ApplicationSettingsFieldMapping(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Returns the ID value for the business object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ApplicationSettingsFieldMappingIDProperty);
        }

        #region Authorization Rules

        /// <summary>
        /// Can the user add a new object.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Can the user retrieve the object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Can the user delete the object.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true; 
        }

        /// <summary>
        /// Can the user edit the object.
        /// </summary>
        public static bool CanEditObject()
        {
            return true; 
        }
        #endregion
        #region Factory Methods

        /// <summary>
        /// Creates a new object through the data portal; when saved, DataPortal_Insert sends it
        /// through the same update procedure as an existing row.
        /// </summary>
        public static ApplicationSettingsFieldMapping NewApplicationSettingsFieldMapping()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ApplicationSettingsFieldMapping"));
            return DataPortal.Create<ApplicationSettingsFieldMapping>();
        }

        /// <summary>
        /// Passes the reader to the data portal as the create criteria, rather than loading from it
        /// directly the way the reader constructor does.
        /// </summary>
        internal static ApplicationSettingsFieldMapping NewApplicationSettingsFieldMapping(NullableDataReader rdr)
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ApplicationSettingsFieldMapping"));
            return DataPortal.Create<ApplicationSettingsFieldMapping>(rdr);
        }

        /// <summary>
        /// The criteria is an integration ID, not a mapping ID; if the integration has several
        /// mappings, only the first row returned is loaded.
        /// </summary>
        public static ApplicationSettingsFieldMapping Get(int integrationID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ApplicationSettingsFieldMapping"));
            return DataPortal.Fetch<ApplicationSettingsFieldMapping>(integrationID);
        }
        
        public new ApplicationSettingsFieldMapping Save()
        {
            // CSLA's base Save checks that the object is valid, returns it unchanged when it is
            // not dirty, and otherwise calls DataPortal_Insert for a new object or
            // DataPortal_Update for an old one.
            return base.Save();
        }
        #endregion
        #region Data Access Portal

        /// <summary>
        /// Loads an ApplicationSettingsFieldMapping object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Integration ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.ApplicationSettingsFieldMappingGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID",
                      criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is loaded; an empty result throws a
                        // DataPortalException carrying this object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.FuelImportLayoutGet, this);
                        }
                    }
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.ApplicationSettingsFieldMappingValuesUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // The affected-row count is discarded, so an ID that matches no row finishes
                    // without an error.
                    cmd.ExecuteNonQuery(true);
                }
            }
        }

        protected override void DataPortal_Insert()
        {
            // New and existing objects take the same path; a new object sends its mapping ID,
            // which is 0 unless a caller set it, together with its Value.
            DataPortal_Update();
        }
        #endregion

        /// <summary>
        /// These two parameters are the only values this class sends on save.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_ApplicationSettingsFieldMappingID", ReadProperty(ApplicationSettingsFieldMappingIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Value", ReadProperty(ValueProperty)));
        }
        private void Fetch(NullableDataReader dr)
        {
          
            LoadProperty(ApplicationSettingsFieldMappingIDProperty, dr.GetInt32("ApplicationSettingsFieldMappingID"));
            LoadProperty(ConfigurationKeyIDProperty, dr.GetInt32("ConfigurationKeyID"));
            LoadProperty(FieldTypeIDProperty, dr.GetInt32("FieldTypeID"));
            LoadProperty(IntegrationIDProperty, dr.GetInt32("IntegrationID"));
            LoadProperty(DefaultKeyFieldProperty, dr.GetNullableString("DefaultKeyField"));
            LoadProperty(DefaultKeyValueProperty, dr.GetNullableString("DefaultKeyValue"));
            LoadProperty(BusinessObjectNameProperty, dr.GetNullableString("BusinessObjectName"));
            LoadProperty(IsEnableProperty, dr.GetBoolean("IsEnable"));
            LoadProperty(IsHiddenProperty, dr.GetBoolean("IsHidden"));
            LoadProperty(IsEncryptedProperty, dr.GetBoolean("IsEncrypted")); 

            // Runs after every other LoadProperty call, so the checksum from Function.GetChecksum
            // reflects the fetched values; Value has not been loaded at this point.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
    }
}
