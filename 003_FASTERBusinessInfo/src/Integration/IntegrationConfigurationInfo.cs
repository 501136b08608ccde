/*
 * Loads one read-only configuration setting for an integration, identified by integration ID and
 * configuration key ID. It carries the key's name, description, value and its mandatory and
 * protected flags. GetInfo wraps both IDs in the nested IntegrationKeyCriteria, and the data
 * portal sends that object to DataPortal_Fetch. That method calls
 * integration.IntegrationConfigurationGet and throws when no row comes back. Fetch maps the row
 * and, for protected keys, decodes the stored value through the membership provider before storing
 * it.
 */
using System;
using System.Security;
using System.Web.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.MembershipProvider;

namespace FASTER.BusinessInfo.Integration
{
    /// <summary>
    /// The PropertyInfo fields are private and the properties have getters only, so values enter
    /// only through the LoadProperty calls in Fetch.
    /// </summary>
    [Serializable]
    public class IntegrationConfigurationInfo : ReadOnlyBase<IntegrationConfigurationInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> IntegrationIDProperty = RegisterProperty<int>(c => c.IntegrationID);

        public int IntegrationID
        {
            get { return GetProperty(IntegrationIDProperty); }
        }

        private static readonly PropertyInfo<int> ConfigurationKeyIDProperty = RegisterProperty<int>(c => c.ConfigurationKeyID);

        public int ConfigurationKeyID
        {
            get { return GetProperty(ConfigurationKeyIDProperty); }
        }

        private static readonly PropertyInfo<string> ConfigurationKeyNameProperty = RegisterProperty<string>(c => c.ConfigurationKeyName);

        public string ConfigurationKeyName
        {
            get { return GetProperty(ConfigurationKeyNameProperty); }
        }

        private static readonly PropertyInfo<string> ConfigurationKeyDescriptionProperty = RegisterProperty<string>(c => c.ConfigurationKeyDescription);

        public string ConfigurationKeyDescription
        {
            get { return GetProperty(ConfigurationKeyDescriptionProperty); }
        }

        private static readonly PropertyInfo<string> ConfigurationKeyValueProperty = RegisterProperty<string>(c => c.ConfigurationKeyValue);

        public string ConfigurationKeyValue
        {
            get { return GetProperty(ConfigurationKeyValueProperty); }
        }

        private static readonly PropertyInfo<bool> IsMandatoryProperty = RegisterProperty<bool>(c => c.IsMandatory);

        public bool IsMandatory
        {
            get { return GetProperty(IsMandatoryProperty); }
        }

        private static readonly PropertyInfo<bool> IsProtectedProperty = RegisterProperty<bool>(c => c.IsProtected);

        public bool IsProtected
        {
            get { return GetProperty(IsProtectedProperty); }
        }

        #endregion

        #region Constructor

        private IntegrationConfigurationInfo()
        {

        }

        internal IntegrationConfigurationInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Criteria

        /// <summary>
        /// Carries both keys through the data portal as one serializable object. ConfigurationKeyID
        /// can be set only by the constructor, while IntegrationID also has a public setter.
        /// </summary>
        [Serializable]
        public class IntegrationKeyCriteria : CriteriaBase<IntegrationKeyCriteria>
        {
            public static readonly PropertyInfo<int> IntegrationIDProperty = RegisterProperty<int>(c => c.IntegrationID);

            public int IntegrationID
            {
                get { return ReadProperty(IntegrationIDProperty); }
                set { LoadProperty(IntegrationIDProperty, value); }
            }

            public static readonly PropertyInfo<int> ConfigurationKeyIDProperty = RegisterProperty<int>(c => c.ConfigurationKeyID);

            public int ConfigurationKeyID
            {
                get { return ReadProperty(ConfigurationKeyIDProperty); }
                private set { LoadProperty(ConfigurationKeyIDProperty, value); }
            }

            public IntegrationKeyCriteria(int integrationID, int configurationKeyID)
            {
                IntegrationID = integrationID;
                ConfigurationKeyID = configurationKeyID;
            }
        }

        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// CanGetObject returns true, so this goes straight to DataPortal.Fetch with a new criteria
        /// object built from the two IDs.
        /// </summary>
        public static IntegrationConfigurationInfo GetInfo(int integrationID, int configurationKeyID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IntegrationConfiguration"));
            }


            return DataPortal.Fetch<IntegrationConfigurationInfo>(new IntegrationKeyCriteria(integrationID, configurationKeyID));
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(IntegrationKeyCriteria integrationKeyCriteria)
        {
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationConfigurationGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_IntegrationID", integrationKeyCriteria.IntegrationID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_ConfigurationKeyID", integrationKeyCriteria.ConfigurationKeyID));
                    using (var reader = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is mapped, and any further rows are ignored.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                        else
                        {
                            // Unlike the other Info classes, a missing setting is an error here:
                            // an empty result throws a DataPortalException instead of returning an
                            // object with default values.
                            throw new DataPortalException(ExceptionResources.IntegrationConfigurationInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column names differ from property names here: KeyName fills ConfigurationKeyName, and
        /// Description fills ConfigurationKeyDescription.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(IntegrationIDProperty, rdr.GetInt32("IntegrationID"));
            LoadProperty(ConfigurationKeyIDProperty, rdr.GetInt32("ConfigurationKeyID"));
            LoadProperty(ConfigurationKeyNameProperty, rdr.GetString("KeyName"));
            LoadProperty(ConfigurationKeyDescriptionProperty, rdr.GetString("Description"));
            LoadProperty(IsMandatoryProperty, rdr.GetBoolean("IsMandatory"));
            // IsProtected is read before the value, because it decides whether the value has to be
            // decoded before it is loaded.
            bool isProtected = rdr.GetBoolean("IsProtected");
            LoadProperty(IsProtectedProperty, isProtected);
            string value = rdr.GetString("ConfigurationKeyValue");
            // A protected value passes through UnEncodePassword, so ConfigurationKeyValue holds
            // the decoded text, while an unprotected value is stored exactly as read.
            if (isProtected)
            {
                // This cast requires that the configured membership provider is
                // ZENNOTIAMembershipProvider; any other provider causes an InvalidCastException.
                value = ((ZENNOTIAMembershipProvider)Membership.Provider).UnEncodePassword(value);
            }
            LoadProperty(ConfigurationKeyValueProperty, value);
        }

        #endregion
    }
}
