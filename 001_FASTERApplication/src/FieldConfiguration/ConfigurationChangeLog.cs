/*
 * Records one configuration setting change (its name, old value and new value) as an insert-only
 * row. Callers get an instance from NewConfigurationChangeLog, which creates it locally and runs
 * the object rules. They then set the setting fields and call Save. Save reaches DataPortal_Insert
 * inside a transaction scope. That method fills the stored-procedure parameters through SetValues
 * and loads the generated ID from an output parameter. Only the insert path is overridden here, so
 * the ID is the only value read back from the database.
 */
using System;
using Csla;
using FASTER.Application.Common;
using Csla.Data;
using FASTER.Application.Security;
using System.Data;
using System.Security;

namespace FASTER.Application.FieldConfiguration
{
    [Serializable]
    public class ConfigurationChangeLog : BusinessBase<ConfigurationChangeLog>
    {
        #region Business Properties

        /// <summary>
        /// The ID has no public setter; it is only loaded from the procedure's output parameter
        /// after the insert, so it stays 0 until Save completes.
        /// </summary>
        private static readonly PropertyInfo<int> ConfigurationChangeLogIDProperty = RegisterProperty<int>(p => p.ConfigurationChangeLogID);
        public int ConfigurationChangeLogID
        {
            get { return GetProperty(ConfigurationChangeLogIDProperty); }
        }

        private static readonly PropertyInfo<string> SettingNameProperty = RegisterProperty<string>(p => p.SettingName);
        public string SettingName
        {
            get { return GetProperty(SettingNameProperty); }
            set { SetProperty(SettingNameProperty, value); }
        }

        private static readonly PropertyInfo<string> SettingOriginalValueProperty = RegisterProperty<string>(p => p.SettingOriginalValue);
        public string SettingOriginalValue
        {
            get { return GetProperty(SettingOriginalValueProperty); }
            set { SetProperty(SettingOriginalValueProperty, value); }
        }

        private static readonly PropertyInfo<string> SettingNewValueProperty = RegisterProperty<string>(p => p.SettingNewValue);
        public string SettingNewValue
        {
            get { return GetProperty(SettingNewValueProperty); }
            set { SetProperty(SettingNewValueProperty, value); }
        }

        /// <summary>
        /// The value passes through ToUtc on set and Function.ToLocalTime on get, so the backing
        /// field holds the converted value rather than exactly what the caller assigned.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ChangedDateProperty = RegisterProperty<DateTime>(p => p.ChangedDate);
        public DateTime ChangedDate
        {
            get { return Function.ToLocalTime(GetProperty(ChangedDateProperty)); }
            set { SetProperty(ChangedDateProperty, value.ToUtc()); }
        }

        private static readonly PropertyInfo<int> ChangedUserIDProperty = RegisterProperty<int>(p => p.ChangedUserID);
        public int ChangedUserID
        {
            get { return GetProperty(ChangedUserIDProperty); }
            set { SetProperty(ChangedUserIDProperty, value); }
        }
       
        #endregion

        /// <summary>
        /// Private so instances come only from the factory and the data portal.
        /// </summary>
        private ConfigurationChangeLog() { }

        #region Factory Methods

        /// <summary>
        /// RunLocal keeps creation on the calling side; CheckObjectRules evaluates the rules
        /// against the fresh object so its initial validity is known before any field is set.
        /// </summary>
        [Csla.RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Returns true unconditionally, so the SecurityException checks in
        /// NewConfigurationChangeLog and Save cannot fire as written.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static ConfigurationChangeLog NewConfigurationChangeLog()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ConfigurationChangeLog"));

            return DataPortal.Create<ConfigurationChangeLog>();
        }
       
        #endregion

        #region Save

        /// <summary>
        /// Hides the base Save to repeat the add check for new objects; callers should keep the
        /// returned object, since that is the one carrying the loaded ID.
        /// </summary>
        public new ConfigurationChangeLog Save()
        {
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ConfigurationChangeLog"));
            return base.Save();
        }

        #endregion

        #region Data Access

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.ConfigurationChangeLogInsert"))
                {
                    SetValues(dalManager, cmd);
                    // The output parameter must be in place before ExecuteNonQuery, because its
                    // value is read back immediately afterwards to fill the ID.
                    cmd.Parameters.Add(dalManager.CreateOutParameter("@p_ConfigurationChangeLogID", DbType.Int32));
                    // The affected-row count is handed to Function.CheckRowsAffected together with
                    // the insert error resource and this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ConfigurationChangeLogNew, this);
                    LoadProperty(ConfigurationChangeLogIDProperty, (int)cmd.Parameters["@p_ConfigurationChangeLogID"].Value);
                }
            }
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_SettingName", this.ReadProperty(SettingNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SettingOriginalValue", this.ReadProperty(SettingOriginalValueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SettingNewValue", this.ReadProperty(SettingNewValueProperty)));
            // The date and user sent here come from the clock and the current identity at insert
            // time, not from the ChangedDate and ChangedUserID properties, so values set on those
            // properties are not what gets written.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ChangedDate", DateTime.Now.ToUtc()));
            // The cast assumes the current identity is a ZENNOTIAIdentity; any other identity type
            // makes this throw InvalidCastException.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ChangedUserID", ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId));
        }
        #endregion
    }
}
