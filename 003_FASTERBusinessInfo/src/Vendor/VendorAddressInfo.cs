/*
 * Holds one read-only vendor address row, loaded in one of two ways. GetInfo loads it by its own
 * ID. VendorAddressInfoList builds one instance per reader row through the internal constructor.
 * Both routes end in the private Fetch method, so the column-to-property mapping lives in one
 * place. GetInfo calls the Vendor.VendorAddressGet stored procedure with an address ID and
 * requires at least one row back.
 */
using System;
using System.Linq;
using System.Text;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// Read-only CSLA object. Values are set only by LoadProperty inside Fetch, and the public
    /// properties have no setters.
    /// </summary>
    [Serializable()]
    public class VendorAddressInfo : ReadOnlyBase<VendorAddressInfo>
    {
        // Property declartions 
        #region Property Defenitions

        private static readonly PropertyInfo<Int32> VendorAddressIDProperty = RegisterProperty<Int32>(typeof(VendorAddressInfo), new PropertyInfo<Int32>("VendorAddressID", "Vendor Address ID"));
        private static readonly PropertyInfo<Int32> VendorIDProperty = RegisterProperty<Int32>(typeof(VendorAddressInfo), new PropertyInfo<Int32>("VendorID", "Vendor ID"));
        /// <summary>
        /// This is the only nullable integer, matching the GetNullableInt32 read in Fetch. The
        /// other ID columns are read as plain integers.
        /// </summary>
        private static readonly PropertyInfo<Int32?> AddressTypeIDProperty = RegisterProperty<Int32?>(typeof(VendorAddressInfo), new PropertyInfo<Int32?>("AddressTypeID", "Address Type ID"));
        private static readonly PropertyInfo<String> AddressTypeProperty = RegisterProperty<String>(typeof(VendorAddressInfo), new PropertyInfo<String>("AddressType", "Address Type"));
        private static readonly PropertyInfo<String> VendorAddressProperty = RegisterProperty<String>(typeof(VendorAddressInfo), new PropertyInfo<String>("VendorAddress", "Vendor Address"));
        private static readonly PropertyInfo<Int32> CountryIDProperty = RegisterProperty<Int32>(typeof(VendorAddressInfo), new PropertyInfo<Int32>("CountryID", "Country ID"));
        private static readonly PropertyInfo<String> CountryNameProperty = RegisterProperty<String>(typeof(VendorAddressInfo), new PropertyInfo<String>("CountryName", "Country Name"));
        private static readonly PropertyInfo<String> VendorStateProperty = RegisterProperty<String>(typeof(VendorAddressInfo), new PropertyInfo<String>("VendorState", "Vendor State"));
        private static readonly PropertyInfo<String> VendorCityProperty = RegisterProperty<String>(typeof(VendorAddressInfo), new PropertyInfo<String>("VendorCity", "Vendor City"));
        private static readonly PropertyInfo<String> VendorZipProperty = RegisterProperty<String>(typeof(VendorAddressInfo), new PropertyInfo<String>("VendorZip", "Vendor Zip"));
        #endregion

        #region Properties

        public Int32 VendorAddressID
        {
            get { return GetProperty(VendorAddressIDProperty); }
        }

        public Int32 VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        public Int32? AddressTypeID
        {
            get { return GetProperty(AddressTypeIDProperty); }
        }

        public String AddressType
        {
            get { return GetProperty(AddressTypeProperty); }
        }

        public String VendorAddress
        {
            get { return GetProperty(VendorAddressProperty); }
        }

        public Int32 CountryID
        {
            get { return GetProperty(CountryIDProperty); }
        }

        public String CountryName
        {
            get { return GetProperty(CountryNameProperty); }
        }

        public String VendorState
        {
            get { return GetProperty(VendorStateProperty); }
        }

        public String VendorCity
        {
            get { return GetProperty(VendorCityProperty); }
        }

        public String VendorZip
        {
            get { return GetProperty(VendorZipProperty); }
        }

        #endregion
        
        //Methods
        #region state

        private VendorAddressInfo()
        { 
            /* require use of factory method */
        }

        /// <summary>
        /// VendorAddressInfoList calls this to build an item from the current reader row. The list
        /// moves the reader forward, and this constructor only maps the row it is on.
        /// </summary>
        internal VendorAddressInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// The identity is VendorAddressID, so each address row has its own identity.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(VendorAddressIDProperty);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Permission gate for GetInfo. It returns true with no further check, so the
        /// SecurityException branch depends on this method alone.
        /// </summary>
        public static Boolean CanGetObject()
        {
            return true;
        }

        public static VendorAddressInfo GetInfo(int vendorAddressID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorAddressInfo"));
            // The int is passed as the criteria, so the data portal runs DataPortal_Fetch(int)
            // with the vendor address ID.
            return DataPortal.Fetch<VendorAddressInfo>(vendorAddressID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorAddressGet"))
                {
                    // Uses the same stored procedure as VendorAddressInfoList, but filters by
                    // @p_VendorAddressID instead of @p_VendorID.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_VendorAddressID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read, and any further rows are ignored. When there
                        // is no row, DataPortalException is thrown instead of an empty object
                        // being returned.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.VendorAddressInfoGet, this);
                        }
                    }
                }
            }
        }

        #endregion
        
        #region Data Access Methods
        
        /// <summary>
        /// Get data to fill object
        /// </summary>
        /// <param name="dr">Datareader to fetch property values from</param>
        private void Fetch(NullableDataReader dr)
        {
            // Column names must match the stored procedure's result set. Each column uses either a
            // GetNullable reader or a plain GetInt32/GetString reader, so changing how a column is
            // read may also mean changing the property type; AddressTypeID, for example, is Int32?
            // to match GetNullableInt32.
            LoadProperty(VendorAddressIDProperty, dr.GetInt32("VendorAddressID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(AddressTypeIDProperty, dr.GetNullableInt32("AddressTypeID"));
            LoadProperty(AddressTypeProperty, dr.GetNullableString("AddressType"));
            LoadProperty(VendorAddressProperty, dr.GetNullableString("VendorAddress"));
            LoadProperty(CountryIDProperty, dr.GetInt32("CountryID"));
            LoadProperty(CountryNameProperty, dr.GetNullableString("CountryName"));
            LoadProperty(VendorStateProperty, dr.GetString("VendorState"));
            LoadProperty(VendorCityProperty, dr.GetNullableString("VendorCity"));
            LoadProperty(VendorZipProperty, dr.GetNullableString("VendorZip"));
        }

        #endregion
    }
}
