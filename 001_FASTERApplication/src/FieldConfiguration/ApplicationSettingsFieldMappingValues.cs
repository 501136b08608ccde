using System;
using System.Xml.Serialization;
using System.Data;
using System.Security.Cryptography;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.FieldConfiguration
{
    /// <summary>
    /// ApplicationSettingsFieldMappingValues Class
    /// </summary>
    [Serializable]
    public class ApplicationSettingsFieldMappingValues : BusinessBase<ApplicationSettingsFieldMappingValues>
    {
        #region Business Properties
        /// <summary>
        /// The ID is read-only here; it is set only when loaded from a reader, and GetIdValue
        /// returns it as the object's identity.
        /// </summary>
        private static readonly PropertyInfo<int> ApplicationSettingsFieldMappingValuesIDProperty = RegisterProperty<int>(typeof(ApplicationSettingsFieldMappingValues), new PropertyInfo<int>("ApplicationSettingsFieldMappingValuesID", "Application Settings Field Mapping Values ID"));
        public int ApplicationSettingsFieldMappingValuesID
        {
            get { return GetProperty<int>(ApplicationSettingsFieldMappingValuesIDProperty); }
        }

        /// <summary>
        /// Integration, key and mapping IDs are editable through SetProperty, so changing them
        /// marks the object dirty and runs any business rules.
        /// </summary>
        private static readonly PropertyInfo<int> IntegrationIDProperty = RegisterProperty<int>(typeof(ApplicationSettingsFieldMappingValues), new PropertyInfo<int>("IntegrationID", "Integration ID"));
        public int IntegrationID
        {
            get { return GetProperty<int>(IntegrationIDProperty); }
            set { SetProperty<int>(IntegrationIDProperty, value); }
        }

        private static readonly PropertyInfo<int> ConfigurationKeyIDProperty = RegisterProperty<int>(typeof(ApplicationSettingsFieldMappingValues), new PropertyInfo<int>("ConfigurationKeyID", "Configuration Key ID"));
        public int ConfigurationKeyID
        {
            get { return GetProperty<int>(ConfigurationKeyIDProperty); }
            set { SetProperty<int>(ConfigurationKeyIDProperty, value); }
        }

        private static readonly PropertyInfo<int> ApplicationSettingsFieldMappingIDProperty = RegisterProperty<int>(typeof(ApplicationSettingsFieldMappingValues), new PropertyInfo<int>("ApplicationSettingsFieldMappingID", "Application Settings Field Mapping ID"));
        public int ApplicationSettingsFieldMappingID
        {
            get { return GetProperty<int>(ApplicationSettingsFieldMappingIDProperty); }
            set { SetProperty<int>(ApplicationSettingsFieldMappingIDProperty, value); }
        }
        /// <summary>
        /// The property is registered as "Value" but surfaced as DefaultKeyValue; the registered
        /// name must stay "Value" because that is the name CSLA tracks, and it matches the column
        /// read in Fetch.
        /// </summary>
        private static readonly PropertyInfo<string> ValueProperty = RegisterProperty<string>(typeof(ApplicationSettingsFieldMappingValues), new PropertyInfo<string>("Value", "Value"));
        public string DefaultKeyValue
        {
            get { return GetProperty<string>(ValueProperty); }
            set { SetProperty<string>(ValueProperty, value); }
        }

        /// <summary>
        /// NotUndoable keeps the checksum out of CSLA undo snapshots, so a CancelEdit restores
        /// field values but leaves the checksum from load time.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(ApplicationSettingsFieldMappingValues), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Gets the current checksum.
        /// <value>Checksum</value>
        /// </summary>
        public uint Crc32
        {
            // Has no setter; the value is computed only at the end of Fetch, so it reflects the
            // state as loaded from the database.
            get { return GetProperty<uint>(Crc32Property); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSettingsFieldMappingValues"/> class.
        /// </summary>
        /// <remarks>
        /// Do not use to create a Csla object. Use factory methods instead.
        /// </remarks>
        private ApplicationSettingsFieldMappingValues()
        { /* require use of factory methods */ }

        /// <summary>
        /// Used when building from an open reader; MarkOld must run first so the object counts as
        /// existing, not new, before the fields are loaded.
        /// </summary>
        internal ApplicationSettingsFieldMappingValues(NullableDataReader rdr)
        {
            MarkOld();
            // Reads the current row only; the caller owns the reader and must already have called
            // Read.
            Fetch(rdr);
        }

        #endregion

        #region Factory Methods
        /// <summary>
        /// Returns PK value
        /// </summary>
        protected override object GetIdValue()
        {
            // Returns 0 for an object that has never been loaded, so unsaved instances all share
            // the same identity value.
            return ReadProperty<int>(ApplicationSettingsFieldMappingValuesIDProperty);
        }
        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can add object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            // Every permission check in this class returns true, so the SecurityException branches
            // below never fire as written.
            return true;
        }
        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }
        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }
        /// <summary>
        /// Creates a new instance of the <see cref="ApplicationSettingsFieldMappingValues"/> class.
        /// </summary>
        public static ApplicationSettingsFieldMappingValues NewApplicationSettingsFieldMappingValues()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ApplicationSettingsFieldMappingValues"));

            // Creates a child object, so it is meant to be held by a parent collection, not saved
            // on its own.
            return DataPortal.CreateChild<ApplicationSettingsFieldMappingValues>();
        }

        /// <summary>
        /// Creates a new instance of the ApplicationSettingsFieldMapping class.
        /// </summary>
        internal static ApplicationSettingsFieldMappingValues NewApplicationSettingsFieldMappingValues(NullableDataReader rdr)
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ApplicationSettingsFieldMapping"));
            // Passes the reader on as the create criteria; the row must already be positioned by
            // the caller.
            return DataPortal.CreateChild<ApplicationSettingsFieldMappingValues>(rdr);
        }

        /// <summary>
        /// Gets the ApplicationSettingsFieldMapping.
        /// </summary>
        public static ApplicationSettingsFieldMappingValues Get(int integrationID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ApplicationSettingsFieldMapping"));
            // Runs as a root fetch keyed by the integration ID; only the first row returned is
            // used.
            return DataPortal.Fetch<ApplicationSettingsFieldMappingValues>(integrationID);
        }

        #endregion

        #region DataAccessPortal

        /// <summary>
        /// Gets the ApplicationSettingsFieldMapping.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // This reads from the mapping procedure rather than the values procedure, so the
                // result set must still contain every column Fetch expects or the named reads will
                // fail.
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "integration.ApplicationSettingsFieldMappingGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_IntegrationID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // An integration with no rows throws instead of returning an empty object,
                        // so callers must handle a DataPortalException for a missing integration.
                        if (dr.Read()){Fetch(dr);}
                        else
                            throw new DataPortalException(
                              ExceptionResources.FuelImportLayoutGet, this);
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
            LoadProperty<int>(ApplicationSettingsFieldMappingValuesIDProperty, dr.GetInt32("ApplicationSettingsFieldMappingValuesID"));
            LoadProperty<int>(IntegrationIDProperty, dr.GetInt32("IntegrationID"));
            LoadProperty<int>(ConfigurationKeyIDProperty, dr.GetInt32("ConfigurationKeyID"));
            LoadProperty<int>(ApplicationSettingsFieldMappingIDProperty, dr.GetInt32("ApplicationSettingsFieldMappingID"));
            // Value may be null in the database; GetNullableString lets it load without an
            // exception.
            LoadProperty<string>(ValueProperty, dr.GetNullableString("Value"));
            // The checksum is taken last, over the field manager after every other field is
            // loaded; moving this earlier would cover only part of the data.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        #endregion
    }
}
