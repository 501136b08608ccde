/*
 * Loads and saves one application setting row, looked up by the setting's name, as an editable
 * CSLA object. GetBySetting sends the setting's string form through the data portal to
 * DataPortal_Fetch, which reads the first row of faster.ApplicationSettingsGet into the registered
 * properties via Fetch. The reader constructor reuses Fetch for rows a parent has already read.
 * Callers can change only Value, ModifiedUserID and OnApplicationStart. Save ends in Child_Update,
 * which stamps the modifying user, writes Value, reads back the new modified date and drops the
 * cached info entry for this setting.
 */
using System;
using System.Data;
using Csla;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.FieldConfiguration
{
    /// <summary>
    ///     Represents Application Settings
    /// </summary>
    [Serializable]
    public class ApplicationSettings : BusinessBase<ApplicationSettings>
    {
        private static readonly PropertyInfo<int> ApplicationSettingIDProperty =
            RegisterProperty<int>(c => c.ApplicationSettingID);

        private static readonly PropertyInfo<string> SettingProperty =
            RegisterProperty<string>(c => c.Setting);

        private static readonly PropertyInfo<string> FriendlyNameProperty =
            RegisterProperty<string>(c => c.FriendlyName);

        private static readonly PropertyInfo<string> ValueProperty =
            RegisterProperty<string>(c => c.Value);

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(c => c.ModifiedDate);

        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(c => c.ModifiedUserID);

        /// <summary>
        /// Fetch never loads this, so it is false until a caller sets it; when true, SetValues
        /// keeps the existing ModifiedUserID instead of replacing it with the signed-in user's ID.
        /// </summary>
        private static readonly PropertyInfo<bool> OnApplicationStartProperty =
            RegisterProperty<bool>(c=>c.OnApplicationStart);

        /// <summary>
        ///     Gets the user's ApplicationSettingID value.
        /// </summary>
        public int ApplicationSettingID
        {
            get { return GetProperty(ApplicationSettingIDProperty); }
        }

        /// <summary>
        ///     Gets the user's Setting value.
        /// </summary>
        public string Setting
        {
            get { return GetProperty(SettingProperty); }
        }

        public string FriendlyName
        {
            get { return GetProperty(FriendlyNameProperty); }
        }
        /// <summary>
        ///     Gets or sets the user's Value value.
        /// </summary>
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        ///     Gets the user's ModifiedDate value.
        /// </summary>
        public DateTime ModifiedDate
        {
            // Every read passes the stored value through Function.ToLocalTime; Child_Update stores
            // the raw output parameter, so the conversion happens only here.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        ///     Gets or sets the user's ModifiedUserID value.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            set { SetProperty(ModifiedUserIDProperty, value); }
        }

        public bool OnApplicationStart
        {
            get { return GetProperty(OnApplicationStartProperty); }
            set { SetProperty(OnApplicationStartProperty, value); }
        }
        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // call the base class so the base rules are implemented
            base.AddBusinessRules();
            // A Value longer than 512 characters breaks this rule and makes the object invalid,
            // which stops CSLA from saving it.
            base.BusinessRules.AddRule(new MaxLength(ValueProperty, 512));
        }
        #region Constructor

        private ApplicationSettings()
        {
            // force use of factory methods
        }

        /// <summary>
        /// Builds an object from a row the caller has already positioned the reader on. MarkOld
        /// makes a later save an update rather than an insert, and MarkAsChild means the parent
        /// saves it, which reaches Child_Update, rather than its own Save.
        /// </summary>
        internal ApplicationSettings(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
            MarkAsChild();
        }

        #endregion
        #region ID Value Overrides

        /// <summary>
        /// Uses the database ID as the object's identity.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ApplicationSettingIDProperty);
        }
        #endregion
        #region Object Authorization

        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// Can the user edit the object.
        /// </summary>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Can the user retrieve object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Factory Methods

        public static ApplicationSettings GetBySetting(ApplicationSetting setting)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "ApplicationSettings"));
            return DataPortal.Fetch<ApplicationSettings>(setting.ToString());
        }

        /// <summary>
        ///     Saves the current object.
        /// </summary>
        /// <returns>The saved object.</returns>
        public new ApplicationSettings Save()
        {
            if (!CanEditObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectUpdateNotAllowed, "ApplicationSettings"));
            // CSLA's base Save runs the business rules first and, for an object fetched by
            // GetBySetting, goes on to DataPortal_Update.
            return base.Save();
        }
        #endregion
        #region Data Access

        /// <summary>
        ///     Loads a <see cref="ApplicationSettings" /> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Criteria.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(criteria))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ApplicationSettingsGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Setting", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first returned row is used; an empty result throws a
                        // DataPortalException carrying this object instead of returning a blank
                        // setting.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.ApplicationSettingsGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// FriendlyName and Value are read with GetNullableString, so a database null stays null;
        /// the other columns go through the plain typed getters.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ApplicationSettingIDProperty, rdr.GetInt32("ApplicationSettingID"));
            LoadProperty(SettingProperty, rdr.GetString("Setting"));
            LoadProperty(FriendlyNameProperty, rdr.GetNullableString("FriendlyName"));
            LoadProperty(ValueProperty, rdr.GetNullableString("Value"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
        }
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Root saves reuse the child update path, so both routes run the same procedure and
            // the same cache invalidation.
            Child_Update();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ApplicationSettingsUpdate"))
                {
                    // SetValues must run before execution: it registers the @p_ModifiedDate output
                    // parameter that is read after the call, and it fills the user ID sent with
                    // the update.
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ApplicationSettingID",
                        ReadProperty(ApplicationSettingIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                        ExceptionResources.ApplicationSettingsUpdate, this);
                    // The procedure returns the new modification time through the output
                    // parameter; loading it keeps ModifiedDate current without a refetch.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                }
            }
            // BypassPropertyChecks lets the Setting getter run without authorization checks. The
            // cache entry keyed by the setting name is then invalidated, so the old Value is not
            // served from the cache.
            using (BypassPropertyChecks)
            {
                DataPortalCache.Invalidate(CacheKeyResources.ApplicationSettingsInfo_Setting, Setting);
            }
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            //if the Identity is ZENNOTIA, set the modified user to the ZENNOTIA identity
            if (ApplicationContext.User != null && ApplicationContext.User.Identity is ZENNOTIAIdentity && !ReadProperty(OnApplicationStartProperty))
            {
                // LoadProperty writes the field without running rules, and the identity's UserId
                // replaces whatever ModifiedUserID held. Example: a setting last changed by user 7
                // is saved by a ZENNOTIAIdentity with UserId 12 and OnApplicationStart false, so
                // it is sent with @p_ModifiedUserID 12.
                LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)(ApplicationContext.User.Identity)).UserId);
            }

            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Value", ReadProperty(ValueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
        }

        #endregion
    }
}
