/*
 * Loads one stored customer setting by name and writes changes to its value back.
 * GetCustomerDetailsSettings fetches through CustomerDetailsBySettingGet, and Fetch copies the
 * first row into the properties. If no row comes back, the object keeps its default values and no
 * exception is raised. Because instances only come from a fetch, Save goes to DataPortal_Update,
 * which sends Value, ModifiedUserID and Setting. CreatedDate and ModifiedDate are only read, never
 * sent back by this code.
 */
using System;
using Csla;
using FASTER.Application.Common;
using Csla.Data;
using System.Data;

namespace FASTER.Application.FieldConfiguration
{
    [Serializable]
    public class CustomerDetailsSettings : BusinessBase<CustomerDetailsSettings>
    {
        #region Business Properties
        public static readonly PropertyInfo<string> SettingProperty = RegisterProperty<string>(p => p.Setting);
        public string Setting
        {
            get { return GetProperty(SettingProperty); }
            set { SetProperty(SettingProperty, value); }
        }

        public static readonly PropertyInfo<string> ValueProperty = RegisterProperty<string>(p => p.Value);
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// Not filled from the current identity; whatever value the object holds is sent on update,
        /// so it has to be set to the editing user before Save.
        /// </summary>
        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(p => p.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            set { SetProperty(ModifiedUserIDProperty, value); }
        }

        /// <summary>
        /// Getters return the stored value unchanged; the local-time conversion happens once, in
        /// Fetch.
        /// </summary>
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(p => p.CreatedDate);
        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            set { SetProperty(CreatedDateProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(p => p.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            set { SetProperty(ModifiedDateProperty, value); }
        }
      
        #endregion

        private CustomerDetailsSettings() { }

        #region Save

        /// <summary>
        /// Hides the base Save only to return the typed object; unlike the change log, there is no
        /// permission check here.
        /// </summary>
        public new CustomerDetailsSettings Save()
        {
            return base.Save();
        }
        #endregion

        #region Factory Methods
        public static CustomerDetailsSettings GetCustomerDetailsSettings(string setting)
        {
            return DataPortal.Fetch<CustomerDetailsSettings>(setting);
        }
        #endregion

        #region Data Access
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Lets the getters read the values for the parameters without authorization
                // checks.
                using (BypassPropertyChecks)
                {
                    using (CommandWrapper cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.CustomerDetailsUpdate"))
                    {
                        cmd.Parameters.Add(dalManager.CreateParameter("@Value", Value));
                        cmd.Parameters.Add(dalManager.CreateParameter("@ModifiedUserID", ModifiedUserID));
                        cmd.Parameters.Add(dalManager.CreateParameter("@Setting", Setting));

                        // The affected-row count is not inspected, so an update that matches no
                        // row completes without error.
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// The read also runs inside a transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Fetch(string setting)
        {
            using (ZennotiaConnectionManager dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.CustomerDetailsBySettingGet"))
                {
                    cmd.Parameters.Add(dalManager.CreateParameter("@Setting", setting));

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used; with none, every property stays at its
                        // default.
                        if (dr.Read())
                            Fetch(dr);
                    }
                }
            }
        }

        private void Fetch(SafeDataReader rdr)
        {
            // With checks bypassed the setters load the values without rule or authorization
            // checks.
            using (BypassPropertyChecks)
            {
                Setting = rdr.GetString("Setting");
                Value = rdr.GetString("Value");
                ModifiedUserID = rdr.GetInt32("ModifiedUserID");
                // Dates from the reader go through Function.ToLocalTime before being stored, so
                // the stored values are already converted.
                CreatedDate = Function.ToLocalTime(rdr.GetDateTime("CreatedDate"));
                ModifiedDate = Function.ToLocalTime(rdr.GetDateTime("ModifiedDate"));
            }
        }

        #endregion
    }
}
