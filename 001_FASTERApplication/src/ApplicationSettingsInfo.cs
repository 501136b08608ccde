/*
 * Loads one application setting as a read-only CSLA object by one of two paths. The first is a
 * cached data-portal fetch by setting name. The second builds the object row by row from a reader
 * owned by a list. Both paths end in Fetch, which copies the row's columns into registered
 * properties. Callers see only getters, and ModifiedDate is converted to local time each time it
 * is read.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Data;
using Csla;
using Csla.Data;
using System.Security.Cryptography;
using System.Security.Permissions;

using FASTER.Application.Common;

namespace FASTER.Application.FieldConfiguration

{
    /// <summary>
    /// ApplicationSettingsInfo Class
    /// </summary>
    [Serializable]
    public class ApplicationSettingsInfo : ReadOnlyBase<ApplicationSettingsInfo>
    {
        #region Business Properties

        /// <summary>
        /// Each property is registered once per type with CSLA, and its value lives in the field
        /// manager. Fetch fills it through LoadProperty and only getters are public, so values
        /// change only by fetching again.
        /// </summary>
        private static readonly PropertyInfo<int> ApplicationSettingIDProperty = RegisterProperty<int>(typeof(ApplicationSettingsInfo), new PropertyInfo<int>("ApplicationSettingID", "Application Setting ID"));
        public int ApplicationSettingID
        {
            get { return GetProperty<int>(ApplicationSettingIDProperty); }
        }

        private static readonly PropertyInfo<string> SettingProperty = RegisterProperty<string>(typeof(ApplicationSettingsInfo), new PropertyInfo<string>("Setting", "Setting"));
        public string Setting
        {
            get { return GetProperty<string>(SettingProperty); }
        }

        private static readonly PropertyInfo<string> ValueProperty = RegisterProperty<string>(typeof(ApplicationSettingsInfo), new PropertyInfo<string>("Value", "Value"));
        public string Value
        {
            get { return GetProperty<string>(ValueProperty); }
        }

        private static readonly PropertyInfo<string> FriendlyNameProperty = RegisterProperty<string>(typeof(ApplicationSettingsInfo), new PropertyInfo<string>("FriendlyName", "Friendly Name"));
        public string FriendlyName
        {
            get { return GetProperty<string>(FriendlyNameProperty); }
        }

        private static readonly PropertyInfo<string> SettingDescProperty = RegisterProperty<string>(typeof(ApplicationSettingsInfo), new PropertyInfo<string>("SettingDesc", "Setting Description"));
        public string SettingDesc
        {
            get { return GetProperty<string>(SettingDescProperty); }
        }

        private static readonly PropertyInfo<int> DomainIDProperty = RegisterProperty<int>(typeof(ApplicationSettingsInfo), new PropertyInfo<int>("DomainID", "Domain ID"));
        public int DomainID
        {
            get { return GetProperty<int>(DomainIDProperty); }
        }

        /// <summary>
        /// Uses the lambda overload, so the registered name comes from the ModifiedDate member
        /// itself.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get
            {
                // The stored value stays as read from the ModifiedDate column and goes through
                // Function.ToLocalTime on every get, not once at load.
                return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty));
            }
        }

        #endregion

        #region Constructor

        private ApplicationSettingsInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Lets a list build an item straight from its open reader, already positioned on a row,
        /// with no data-portal call per item; the caller keeps ownership of the reader and its
        /// position.
        /// </summary>
        internal ApplicationSettingsInfo(NullableDataReader dr)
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
            // As written this always returns true, so the SecurityException branches in the
            // factory methods do not throw.
            return true;
        }

        /// <summary>
        /// Gets the costing method setting.
        /// </summary>
        public static ApplicationSettingsInfo GetCostingInfo()
        {
            // Goes through Function.GetCacheVaule with this type's name, the method name GetInfo
            // and the CostingMethod member, instead of calling GetInfo directly.
            return Function.GetCacheVaule<ApplicationSettingsInfo>(typeof(ApplicationSettingsInfo).Name, "GetInfo", ApplicationSetting.CostingMethod);
        }

        /// <summary>
        /// Gets the specified setting.
        /// </summary>
        /// <param name="applicationSetting">The application setting.</param>
        public static ApplicationSettingsInfo GetInfo(ApplicationSetting applicationSetting)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ApplicationSettingsInfo"));
            // The enum member name is the criteria: ApplicationSetting.CostingMethod becomes
            // "CostingMethod", which fills the cache-key format and is passed on. Because the
            // criteria is a string, the portal picks DataPortal_Fetch(string).
            var value = applicationSetting.ToString();
            return DataPortalCache.DataPortalFetch<ApplicationSettingsInfo, string>(string.Format(CacheKeyResources.ApplicationSettingsInfo_Setting, value), value);
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(string setting)
        {
            // The setting name is passed to the connection manager as well as to the procedure
            // parameter.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(setting))
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.ApplicationSettingsGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_Setting", setting));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first returned row is loaded; an empty result throws a
                        // DataPortalException naming the requested setting.
                        if (dr.Read()) { Fetch(dr); }
                        else
                            throw new DataPortalException(
                              string.Format( ExceptionResources.ApplicationSettingsInfoGet, setting), this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a ApplicationSettingsInfo object from the given NullableDataReader
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader dr)
        {
            // ID, Setting, DomainID and ModifiedDate are read with plain getters, while Value,
            // FriendlyName and SettingDesc use GetNullableString for NULL columns.
            LoadProperty<int>(ApplicationSettingIDProperty, dr.GetInt32("ApplicationSettingID"));
            LoadProperty<string>(SettingProperty, dr.GetString("Setting"));
            LoadProperty<string>(ValueProperty, dr.GetNullableString("Value"));
            LoadProperty<string>(FriendlyNameProperty, dr.GetNullableString("FriendlyName"));
            LoadProperty<string>(SettingDescProperty, dr.GetNullableString("SettingDesc"));
            LoadProperty<int>(DomainIDProperty, dr.GetInt32("DomainID"));
            LoadProperty<DateTime>(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
        }
        #endregion
    }
}
