using System;
using System.Security;
using System.Text;
using Csla;
using FASTER.Application.Common;
using System.Data;
using System.Data.SqlClient;

namespace FASTER.Application.FieldConfiguration
{
    /// <summary>
    /// Customer Details
    /// </summary>
    [Serializable]
    public class CustomerDetails : BusinessBase<CustomerDetails>
    {
        #region Properties
        /// <summary>
        /// Gets and sets the value for Setting
        /// </summary>
        private static readonly PropertyInfo<string> SettingProperty = RegisterProperty<string>(p => p.Setting);
        public string Setting
        {
            get { return GetProperty(SettingProperty); }
            set { SetProperty(SettingProperty, value); }
        }

        /// <summary>
        /// Gets and sets the value for Value
        /// </summary>
        private static readonly PropertyInfo<DateTime> ValueProperty = RegisterProperty<DateTime>(p => p.Value);
        /// <summary>
        /// The stored value is converted to local time on every read, while the setter stores what
        /// it is given unchanged.
        /// </summary>
        public DateTime Value
        {
            get { return Function.ToLocalTime(GetProperty(ValueProperty)); }
            set { SetProperty(ValueProperty, value); }
        }

        #endregion

        private CustomerDetails() { }

        #region Permission Management
        /// <summary>
        /// Checks if the current user can create a new CustomerDetails object.
        /// </summary>
        /// <returns>A value indicating if the current user can create a new object.</returns>
        public static bool CanAddObject()
        {
            return true;
        }
        /// <summary>
        /// Checks if the current user can get a CustomerDetails object.
        /// </summary>
        /// <returns>A value indicating if the current user can retrieve the object.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Factory method. Gets a CustomerDetails object, based on given parameters.
        /// </summary>
        /// <param name="setting">A string representing the Setting</param>
        /// <returns>A reference to the requested CustomerDetails object.</returns>
        public static CustomerDetails GetBySetting(string setting)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CustomerDetails"));

            // The setting name is the only criteria, matched by the DataPortal_Fetch overload that
            // takes a string.
            return DataPortal.Fetch<CustomerDetails>(setting);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a CustomerDetails object, based on the given criteria.
        /// </summary>
        /// <param name="setting">The Setting of the CustomerDetails to fetch.</param>
        private void DataPortal_Fetch(string setting)
        {
            using (ZennotiaConnectionManager dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.CustomerDetailsGet"))
                {

                    cmd.Parameters.Add(dalManager.CreateParameter("@Setting", setting));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A missing setting raises an exception here, unlike CustomerDetailsInfo,
                        // which returns an empty object.
                        if (dr.Read())
                        {
                            // Convert.ToDateTime throws if the stored text is not a date, so only
                            // date-valued settings can be read through this class.
                            LoadProperty(ValueProperty, Convert.ToDateTime(dr.GetString("Value")));
                        }
                        else
                            throw new DataPortalException(ExceptionResources.CreditGet, this);
                    }
                }
            }
        }

        #endregion

    }

}
