using System;
using System.Data;
using System.Security;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.FieldConfiguration
{
    /// <summary>
    /// CustomerDetails
    /// </summary>
    [Serializable]
    public class CustomerDetailsInfo : ReadOnlyBase<CustomerDetailsInfo>
    {
        #region Properties
        /// <summary>
        /// Each typed value is stored in its own property, so only the one matching the requested
        /// type is filled on fetch and the rest keep their defaults.
        /// </summary>
        public static readonly PropertyInfo<string> SettingProperty = RegisterProperty<string>("Setting");
        public static readonly PropertyInfo<string> StringValueProperty = RegisterProperty<string>("StringValue");
        public static readonly PropertyInfo<DateTime> DateTimeValueProperty = RegisterProperty<DateTime>("DateTimeValue");
        public static readonly PropertyInfo<int> IntValueProperty = RegisterProperty<int>("IntValue");
        public static readonly PropertyInfo<long> LongValueProperty = RegisterProperty<long>("LongValue");
        public static readonly PropertyInfo<decimal> DecimalValueProperty = RegisterProperty<decimal>("DecimalValue");

        /// <summary>
        /// Get the Setting
        /// </summary>
        public string Setting
        {
            get
            {
                return GetProperty<string>(SettingProperty);
            }
            private set
            {
                LoadProperty<string>(SettingProperty, value);
            }
        }

        /// <summary>
        /// Get the StringValue
        /// </summary>
        public string StringValue
        {
            get
            {
                return GetProperty<string>(StringValueProperty);
            }
            private set
            {
                LoadProperty<string>(StringValueProperty, value);
            }
        }

        /// <summary>
        /// Get the DateTimeValue
        /// </summary>
        public DateTime DateTimeValue
        {
            get
            {
                return GetProperty<DateTime>(DateTimeValueProperty);
            }
            private set
            {
                LoadProperty<DateTime>(DateTimeValueProperty, value);
            }
        }

        /// <summary>
        /// Get the IntValue
        /// </summary>
        public int IntValue
        {
            get
            {
                return GetProperty<int>(IntValueProperty);
            }
            private set
            {
                LoadProperty<int>(IntValueProperty, value);
            }
        }

        /// <summary>
        /// Get the LongValue
        /// </summary>
        public long LongValue
        {
            get
            {
                return GetProperty<long>(LongValueProperty);
            }
            private set
            {
                LoadProperty<long>(LongValueProperty, value);
            }
        }

        /// <summary>
        /// Get the DecimalValue
        /// </summary>
        public decimal DecimalValue
        {
            get
            {
                return GetProperty<decimal>(DecimalValueProperty);
            }
            private set
            {
                LoadProperty<decimal>(DecimalValueProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Private so instances come only through the factory and the data portal.
        /// </summary>
        private CustomerDetailsInfo() { }

        #region Permission Management

        /// <summary>
        /// Checks if the current user can get a CustomerDetailsInfo object.
        /// </summary>
        /// <returns>A value indicating if the current user can retrieve the object.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Gets a CustomerDetailsInfo object, based on given parameters.
        /// </summary>
        /// <param name="setting">A string, based on the Setting parameter.</param>
        /// <returns>A reference to the requested CustomerDetailsInfo object.</returns>
        public static CustomerDetailsInfo GetCustomerDetailsInfo<T>(string setting)
        {
            if (!CanGetObject())
                throw new SecurityException("You do not have permission to view this object.");

            // The cache key combines the setting name with the requested type, so each type gets
            // its own cached object with the matching property filled.
            return DataPortalCache.DataPortalFetch<CustomerDetailsInfo, DoubleCriteria<string, Type>>(setting + "|" + typeof(T).FullName, new DoubleCriteria<string, Type>(setting, typeof(T)));
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a CustomerDetailsInfo object, based on the given criteria.
        /// </summary>
        /// <param name="criteria">The Criteria object, containing the parameters to be used in the search.</param>
        private void DataPortal_Fetch(DoubleCriteria<string, Type> criteria)
        {
            // A null argument is passed to the multi-tenant manager here, unlike the parameterless
            // call used by the other classes.
            using (var dalManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.CustomerDetailsGet"))
                {
                    cmd.Parameters.Add(dalManager.CreateParameter("@Setting", criteria.Value1));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // When no row matches, no property is loaded, so every value property
                        // keeps its default, for example IntValue stays 0 and StringValue stays
                        // null.
                        if (dr.Read())
                            Fetch(dr, criteria.Value2);
                    }
                }
            }
        }

        private void Fetch(SafeDataReader reader, Type dataType)
        {
            // A null type skips all parsing and falls through to the text value.
            if (dataType != null)
            {
                // Each typed branch returns early, so StringValue is set only for a null or
                // unlisted type such as string or bool.
                if (dataType == typeof (DateTime))
                {
                    DateTime parsedValue;
                    // A value that does not parse leaves the typed property at its default instead
                    // of throwing, so "abc" read as int gives IntValue 0.
                    if (DateTime.TryParse(reader.GetString("Value"), out parsedValue))
                    {
                        DateTimeValue = parsedValue;
                    }
                    return;
                }
                if (dataType == typeof (int))
                {
                    int parsedValue;
                    if (int.TryParse(reader.GetString("Value"), out parsedValue))
                    {
                        IntValue = parsedValue;
                    }
                    return;
                }
                if (dataType == typeof (long))
                {
                    long parsedValue;
                    if (long.TryParse(reader.GetString("Value"), out parsedValue))
                    {
                        LongValue = parsedValue;
                    }
                    return;
                }
                if (dataType == typeof (decimal))
                {
                    decimal parsedValue;
                    if (decimal.TryParse(reader.GetString("Value"), out parsedValue))
                    {
                        DecimalValue = parsedValue;
                    }
                    return;
                }
            }
            // Any type not listed above, including string itself, lands here and keeps the raw
            // text.
            StringValue = reader.GetString("Value");
        }

        #endregion
    }
}
