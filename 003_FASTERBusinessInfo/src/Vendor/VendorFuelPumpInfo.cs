using System;
using Csla;
using System.Security;
using System.Linq.Expressions;
using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Vendor
{

    /// <summary>
    /// Read only Vendor Fuel Pump Info.  This class is used to generate a read only Vendor Fuel Pump Info on the basis of VendorFuelPumpID or by FuelPump, FuelSite and VendorID for updates.
    /// </summary>
    /// <remarks>
    /// To get the list of the Vendor Fuel Pump Info by VendorFuelPumpID the caller would do the following:
    /// <code>
    ///		VendorFuelPumpInfo vendorFuelPumpInfo = VendorFuelPumpInfo.GetInfo(vendorFuelPumpID);
    /// </code>
    ///To call the Vendor Fuel Pump Info by FuelPump, FuelSite and VendorID the caller would do the following:
    ///<code>
    /// VendorFuelPumpInfo vendorFuelPumpInfo = VendorFuelPumpInfo.GetInfo(fuelPump, fuelSite, vendorID);
    /// </code>
    /// A more practical application\purpose of these methods is in the updates\edits interface/UI; where the user is presented with a drop-down list of Vendor Fuel Pumps
    /// and depending on the pump that is selected, information about it in VendorFuelPumpInfo can be retrieved.
    /// </remarks>
    [Serializable()]
    public class VendorFuelPumpInfo : ReadOnlyBase<VendorFuelPumpInfo>
    {
        #region Business Methods

        /// <summary>
        /// A value that represents Vendor Fuel Pump ID.
        /// </summary>
        public int VendorFuelPumpID
        {
            // Read through the CSLA property store rather than a backing field, so the value is
            // whatever Fetch loaded with LoadProperty; there is no setter because the object is
            // read-only.
            get { return GetProperty(VendorFuelPumpIDProperty); }
        }

        /// <summary>
        /// A string value that represents Fuel Pump.
        /// </summary>
        public string FuelPump
        {
            get { return GetProperty(FuelPumpProperty); }
        }

        /// <summary>
        /// A string value that represents Fuel Pump Desc.
        /// </summary>
        public string FuelPumpDesc
        {
            get { return GetProperty(FuelPumpDescProperty); }
        }

        /// <summary>
        /// A value that represents Is Obsolete.
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// A value that represents Created Date.
        /// </summary>
        public DateTime CreatedDate
        {
            // The stored value goes through Function.ToLocalTime on every read, so callers get a
            // converted value while the raw stored value is kept. Do not convert it again before
            // display.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// A value that represents Modified Date.
        /// </summary>
        public DateTime ModifiedDate
        {
            // Converted on each read in the same way as CreatedDate, so the two dates stay
            // comparable after conversion.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// A value that represents Created User ID.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// A value that represents Modified User ID.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// A value that represents Vendor Fuel Site ID.
        /// </summary>
        public int VendorFuelSiteID
        {
            get { return GetProperty(VendorFuelSiteIDProperty); }
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Private, so CSLA's data portal can build an instance and callers must go through
        /// GetInfo.
        /// </summary>
        private VendorFuelPumpInfo()
        {

        }

        /// <summary>
        /// Used when a parent list or other caller already holds a reader positioned on a row. That
        /// reader must expose every column that Fetch reads.
        /// </summary>
        internal VendorFuelPumpInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion


        /// <summary>
        /// Static method that can be used to determine if the current user is authorized to view data in the domain.
        /// </summary>
        /// <returns>
        /// True if the user is authorized to view data in this domain.
        /// </returns>
        public static bool CanGetObject()
        {
            // This always returns true, so the security checks in the GetInfo overloads never
            // throw as written. They are kept so that an authorization rule added here is enforced
            // by every factory method.
            return true;
        }

        /// <summary>
        /// This static method is used to generate a read only Vendor Fuel Pump Info on the basis of VendorFuelPumpID or by FuelPump, FuelSite and VendorID for updates.   
        /// </summary>
        /// <example> 
        /// To get the list of the Vendor Fuel Pump Info by VendorFuelPumpID the caller would do the following:
        /// <c>
        ///		VendorFuelPumpInfo vendorFuelPumpInfo = VendorFuelPumpInfo.GetInfo(vendorFuelPumpID);
        /// </c>
        /// </example>
        /// <param name="vendorFuelPumpID">A value that was provided in the end user's selection.</param>
        public static VendorFuelPumpInfo GetInfo(int vendorFuelPumpID)
        {
            // The check runs before the data portal call, so an unauthorized caller never reaches
            // the database.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelPumpInfo"));

            // The int is passed as the criteria, so the data portal routes this call to
            // DataPortal_Fetch(int).
            return DataPortal.Fetch<VendorFuelPumpInfo>(vendorFuelPumpID);
        }

        /// <summary>
        /// This static method is used to generate a read only Vendor Fuel Pump Info on the basis of VendorFuelPumpID or by FuelPump, FuelSite and VendorID for updates. 
        /// </summary>
        /// <example>
        /// To call the Vendor Fuel Pump Info by FuelPump, FuelSite and VendorID the caller would do the following:
        ///<c>
        /// VendorFuelPumpInfo vendorFuelPumpInfo = VendorFuelPumpInfo.GetInfo(fuelPump, fuelSite, vendorID);
        ///</c>
        /// A more practical application\purpose of these methods is in the updates\edits interface/UI; where the user is presented with a drop-down list of Vendor Fuel Pumps
        /// and depending on the pump that is selected, information about it in VendorFuelPumpInfo can be retrieved.
        /// </example>
        /// <param name="fuelPump">A value that was provided in the end user's selection.</param>
        /// <param name="fuelSite">A value that was provided in the end user's selection.</param>
        /// <param name="vendorID">A value that was provided in the end user's selection.</param>
        public static VendorFuelPumpInfo GetInfo(string fuelPump, string fuelSite, int vendorID)
        {
            if (!VendorFuelPumpInfo.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelPumpInfo"));

            // The criteria object's type sends this call to
            // DataPortal_Fetch(FuelPumpFuelSiteVendorIDCriteria) instead of the int overload. It
            // has to stay serializable for the data portal.
            return DataPortal.Fetch<VendorFuelPumpInfo>(new FuelPumpFuelSiteVendorIDCriteria(fuelPump, fuelSite, vendorID));
        }

        #region Data Access

        /// <summary>
        /// Gets a read only Vendor Fuel Pump based on the provided VendorFuelPumpID
        /// </summary>
        /// <param name="criteria">A value that was provided in the end user's selection.</param>
        private void DataPortal_Fetch(int criteria)
        {

            // The using blocks dispose the reader, the command and then the connection scope in
            // reverse order, even when the not-found exception is thrown.
            using (var connectionScope = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = connectionScope.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelPumpGet"))
                {
                    // Only the ID parameter is sent, so the lookup depends on the stored procedure
                    // treating the other parameters as optional.
                    cmd.Parameters.Add(connectionScope.CreateParameter("@P_VendorFuelPumpID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read. If the procedure returns more than one row,
                        // the rest are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // An empty result raises an error instead of returning an empty
                            // object, so callers can rely on GetInfo returning a loaded instance.
                            throw new DataPortalException(ExceptionResources.VendorFuelPumpInfoGet, this);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// This uses the same stored procedure as the ID overload but sends the pump, site and
        /// vendor instead of the ID. It is selected by the criteria type.
        /// </summary>
        private void DataPortal_Fetch(FuelPumpFuelSiteVendorIDCriteria criteria)
        {
            using (var connectionScope = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = connectionScope.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelPumpGet"))
                {
                    // The parameter names must match the stored procedure exactly, because they
                    // are bound by name.
                    cmd.Parameters.Add(connectionScope.CreateParameter("@P_FuelPump", criteria.FuelPump));
                    cmd.Parameters.Add(connectionScope.CreateParameter("@P_FuelSite", criteria.FuelSite));
                    cmd.Parameters.Add(connectionScope.CreateParameter("@P_VendorID", criteria.VendorID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // As with the ID lookup, only the first matching row is used, and no match
                        // throws.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.VendorFuelPumpInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="VendorFuelPumpInfo" /> object from the data reader.
        /// </summary>
        /// <param name="dr">The NullableDataReader.</param>
        private void Fetch(NullableDataReader dr)
        {
            // These column names must match the result set of every procedure whose reader reaches
            // this method, including readers passed in through the internal constructor.
            LoadProperty(VendorFuelPumpIDProperty, dr.GetInt32("VendorFuelPumpID"));
            LoadProperty(FuelPumpProperty, dr.GetString("FuelPump"));
            LoadProperty(FuelPumpDescProperty, dr.GetString("FuelPumpDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // The raw value is stored here, and conversion to local time happens only in the
            // property getters.
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(VendorFuelSiteIDProperty, dr.GetInt32("VendorFuelSiteID"));

        }

        #endregion

        #region Data Contract

        /// <summary>
        /// The friendly names in the second argument are the display names CSLA reports for each
        /// property.
        /// </summary>
        private static readonly PropertyInfo<int> VendorFuelPumpIDProperty = RegisterProperty<int>(typeof(VendorFuelPumpInfo), new PropertyInfo<int>("VendorFuelPumpID", "Vendor Fuel Pump ID"));
        private static readonly PropertyInfo<string> FuelPumpProperty = RegisterProperty<string>(typeof(VendorFuelPumpInfo), new PropertyInfo<string>("FuelPump", "Fuel Pump"));
        private static readonly PropertyInfo<string> FuelPumpDescProperty = RegisterProperty<string>(typeof(VendorFuelPumpInfo), new PropertyInfo<string>("FuelPumpDesc", "Fuel Pump Desc"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(VendorFuelPumpInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(VendorFuelPumpInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(VendorFuelPumpInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(VendorFuelPumpInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(VendorFuelPumpInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// This uses the lambda form of registration, unlike the others. It still binds the
        /// property named VendorFuelSiteID, so renaming that property changes the registered name.
        /// </summary>
        private static readonly PropertyInfo<int> VendorFuelSiteIDProperty = RegisterProperty<int>(c => c.VendorFuelSiteID);

        /// <summary>
        /// The class is serializable so it can cross the data portal boundary as the fetch
        /// criteria.
        /// </summary>
        [Serializable]
        private class FuelPumpFuelSiteVendorIDCriteria // this class is of private access and the variables are being used directly just for this call\specific use only
        {
            /// <summary>
            /// These defaults are always replaced by the constructor, which is the only way the
            /// fields are set.
            /// </summary>
            private readonly string _fuelPump = string.Empty;
            private readonly string _fuelSite = string.Empty;
            private readonly int _vendorID = 0;

            public string FuelPump
            {
                get { return _fuelPump; }
            }

            public string FuelSite
            {
                get { return _fuelSite; }
            }

            public int VendorID
            {
                get { return _vendorID; }
            }

            /// <summary>
            /// The values are stored as given. Null strings are passed through to the stored
            /// procedure parameters unchanged.
            /// </summary>
            public FuelPumpFuelSiteVendorIDCriteria(string fuelPump, string fuelSite, int vendorID)
            {
                _fuelPump = fuelPump;
                _fuelSite = fuelSite;
                _vendorID = vendorID;
            }
        }

        #endregion
    }
}
