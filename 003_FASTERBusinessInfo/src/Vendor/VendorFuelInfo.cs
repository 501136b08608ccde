using System;
using Csla;
using System.Security;
using System.Linq.Expressions;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    // VendorFuelInfo.cs
    /// <summary>
    ///  Read Only Vendor Fuel Info.  This class is used to generate a read only Vendor Fuel Info on the basis of VendorFuelID.
    /// </summary>
    /// <remarks>
    ///To get the list of the Vendor Fuel Info by VendorFuelID the caller would do the following:
    ///<code>
    /// VendorFuelInfo vendorFuelInfo = VendorFuelInfo.GetInfo(vendorFuelID);
    /// </code>
    /// A more practical application\purpose of these methods is to be the input to budget calculation routines, which will likely run in the back end.
    /// </remarks>
    [Serializable()]
    public class VendorFuelInfo : ReadOnlyBase<VendorFuelInfo>
    {
        #region Business Methods

        /// <summary>
        /// A value that represents Vendor Fuel ID.
        /// </summary>
        public int VendorFuelID
        {
            // Read from the CSLA property store, which only Fetch fills. There is no setter
            // because the object is read-only.
            get { return GetProperty(VendorFuelIDProperty); }
        }

        /// <summary>
        /// A value that represents Vendor ID.
        /// </summary>
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        /// <summary>
        /// A value that represents Fuel ID.
        /// </summary>
        public int FuelID
        {
            get { return GetProperty(FuelIDProperty); }
        }

        /// <summary>
        /// A string value that represents Fuel.
        /// </summary>
        public string Fuel
        {
            get { return GetProperty(FuelProperty); }
        }

        /// <summary>
        /// A string value that represents Product Code.
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
        }

        /// <summary>
        /// A value that represents Product Type ID.
        /// </summary>
        public int ProductTypeID
        {
            get { return GetProperty(ProductTypeIDProperty); }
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
            // Converted by Function.ToLocalTime on every read. The stored value stays as loaded.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// A value that represents Modified Date.
        /// </summary>
        public DateTime ModifiedDate
        {
            // Converted on read, the same way as CreatedDate.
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
        #endregion

        #region Factory Methods
        /// <summary>
        /// Private, to force construction through the factory method or the data portal.
        /// </summary>
        private VendorFuelInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Used by VendorFuelInfoList to build one item per reader row without an extra database
        /// call.
        /// </summary>
        internal VendorFuelInfo(NullableDataReader dr)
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
            // This always returns true, so the check in GetInfo never throws as written.
            return true;
        }

        /// <summary>
        /// This static method is used to generate a read only list of Vendor Fuel Info on the basis of VendorFuelID.
        /// </summary>
        /// <example>
        /// To get the list of the Vendor Fuel Info by VendorFuelID the caller would do the following:
        /// <c>
        /// VendorFuelInfo vendorFuelInfo = VendorFuelInfo.GetInfo(vendorFuelID);
        /// </c>
        /// </example>
        /// <param name="vendorFuelID">A value that was provided in the end user's selection.</param>
        public static VendorFuelInfo GetInfo(int vendorFuelID)
        {
            // The check runs before any database access.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelInfo"));

            // The type argument passed to the data portal decides which class's
            // DataPortal_Fetch(int) runs with this ID, and that type is also what this method
            // returns.
            return DataPortal.Fetch<VendorFuelInfo>(vendorFuelID);
        }


        #region Data Access

        /// <summary>
        /// Gets a read only VendorFuel based on the provided VendorFuelID
        /// </summary>
        /// <param name="criteria">A value that was provided in the end user's selection.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // The using blocks release the reader, the command and the connection scope even when
            // the not-found error is thrown.
            using (var connectionScope = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = connectionScope.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelGet"))
                {
                    // This uses the same procedure as VendorFuelInfoList, filtered by vendor fuel
                    // ID instead of site pump. Parameter names are bound by name, so they must
                    // match exactly.
                    cmd.Parameters.Add(connectionScope.CreateParameter("@p_VendorFuelID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is loaded, and any further rows are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // No row means an exception, not an empty object.
                            throw new DataPortalException(ExceptionResources.VendorFuelGet, this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Loads a <see cref="VendorFuelInfo" /> object from the data reader.
        /// </summary>
        /// <param name="dr">The NullableDataReader.</param>
        private void Fetch(NullableDataReader dr)
        {
            // This runs both for a single fetch and for each row of VendorFuelInfoList, so these
            // column names must match both result sets.
            LoadProperty(VendorFuelIDProperty, dr.GetInt32("VendorFuelID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(FuelIDProperty, dr.GetInt32("FuelID"));
            LoadProperty(FuelProperty, dr.GetString("Fuel"));
            LoadProperty(ProductCodeProperty, dr.GetString("ProductCode"));
            LoadProperty(ProductTypeIDProperty, dr.GetInt32("ProductTypeID"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // The value is stored unconverted, and the getters convert it to local time.
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
        }

        #endregion

        #region Data Contract

        /// <summary>
        /// The second argument is the display name CSLA reports for the property.
        /// </summary>
        private static readonly PropertyInfo<int> VendorFuelIDProperty = RegisterProperty<int>(typeof(VendorFuelInfo), new PropertyInfo<int>("VendorFuelID", "Vendor Fuel ID"));
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(VendorFuelInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
        private static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(typeof(VendorFuelInfo), new PropertyInfo<int>("FuelID", "Fuel ID"));
        private static readonly PropertyInfo<string> FuelProperty = RegisterProperty<string>(typeof(VendorFuelInfo), new PropertyInfo<string>("Fuel", "Fuel"));
        private static readonly PropertyInfo<string> ProductCodeProperty = RegisterProperty<string>(typeof(VendorFuelInfo), new PropertyInfo<string>("ProductCode", "Product Code"));
        private static readonly PropertyInfo<int> ProductTypeIDProperty = RegisterProperty<int>(typeof(VendorFuelInfo), new PropertyInfo<int>("ProductTypeID", "Product Type ID"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(VendorFuelInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(VendorFuelInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(VendorFuelInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(VendorFuelInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(VendorFuelInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        #endregion
    }
}
