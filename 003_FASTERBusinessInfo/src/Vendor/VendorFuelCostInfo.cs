using System;
using System.Security;
using System.Linq.Expressions;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// Read Only Vendor Fuel Cost Info.  This class is used to get Vendor Fuel Cost on the basis of Vendor Fuel Cost ID.
    /// </summary>
    /// <remarks>
    /// To get the list of the Vendor Fuel Cost Info by the Vendor Fuel Cost ID the caller would do the following:
    /// <code>
    /// VendorFuelCostInfo vendorFuelCostInfo = VendorFuelCostInfo.GetInfo(vendorFuelCostID);
    /// </code>
    /// </remarks>
    [Serializable()]
    public class VendorFuelCostInfo : ReadOnlyBase<VendorFuelCostInfo>
    {
        #region Business Methods

        /// <summary>
        /// A value that represents Vendor Fuel Cost ID.
        /// </summary>
        public int VendorFuelCostID
        {
            // Read-only access to the value that Fetch loaded.
            get { return GetProperty(VendorFuelCostIDProperty); }
        }

        /// <summary>
        /// A value that represents Vendor Fuel ID.
        /// </summary>
        public int VendorFuelID
        {
            get { return GetProperty(VendorFuelIDProperty); }
        }

        /// <summary>
        /// A value that represents Fuel Cost.
        /// </summary>
        public decimal FuelCost
        {
            // Decimal keeps the cost exact, with no binary rounding, as read by GetDecimal.
            get { return GetProperty(FuelCostProperty); }
        }

        /// <summary>
        /// A value that represents Fuel Cost Date.
        /// </summary>
        public DateTime FuelCostDate
        {
            // Converted by Function.ToLocalTime on each read, like the audit dates.
            get { return Function.ToLocalTime(GetProperty(FuelCostDateProperty)); }
        }

        /// <summary>
        /// A value that represents Unit ID.
        /// </summary>
        public int UnitID
        {
            get { return GetProperty(UnitIDProperty); }
        }

        /// <summary>
        /// A value that represents Vendor Fuel Site Pump ID.
        /// </summary>
        public int VendorFuelSitePumpID
        {
            get { return GetProperty(VendorFuelSitePumpIDProperty); }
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
            // Converted on read. The stored value is the one loaded from the reader.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// A value that represents Modified Date.
        /// </summary>
        public DateTime ModifiedDate
        {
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
        /// A string value that represents Fuel.
        /// </summary>
        public string Fuel
        {
            // The Fuel, FuelSite, FuelPump and UnitMeasure descriptions come from the same row as
            // the IDs, so no second lookup is needed to display them.
            get { return GetProperty(FuelProperty); }
        }

        /// <summary>
        /// A string value that represents Fuel Site.
        /// </summary>
        public string FuelSite
        {
            get { return GetProperty(FuelSiteProperty); }
        }

        /// <summary>
        /// A string value that represents Fuel Pump.
        /// </summary>
        public string FuelPump
        {
            get { return GetProperty(FuelPumpProperty); }
        }

        /// <summary>
        /// A string value that represents Unit Measure.
        /// </summary>
        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Private, so callers use GetInfo and the data portal creates the instance.
        /// </summary>
        private VendorFuelCostInfo()
        {
        }

        /// <summary>
        /// Lets another caller build an instance from a reader that is already positioned on a row
        /// containing all of Fetch's columns.
        /// </summary>
        internal VendorFuelCostInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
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
        /// This static method is used to get Vendor Fuel Cost on the basis of Vendor Fuel Cost ID.
        /// </summary>
        /// <example>
        /// To get the list of the Vendor Fuel Cost Info by the Vendor Fuel Cost ID the caller would do the following:
        /// <c>
        /// VendorFuelCostInfo vendorFuelCostInfo = VendorFuelCostInfo.GetInfo(vendorFuelCostID);
        /// </c>
        /// </example>
        /// <param name="vendorFuelCostID">A value that was provided in the end user's selection.</param>
        public static VendorFuelCostInfo GetInfo(int vendorFuelCostID)
        {
            // Authorization is checked before the data portal call.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelCostInfo"));

            // The int criteria routes this call to DataPortal_Fetch(int) below.
            return DataPortal.Fetch<VendorFuelCostInfo>(vendorFuelCostID);
        }


        #region Data Access

        /// <summary>
        ///  Gets a read only Vendor Fuel Cost Info
        /// </summary>
        /// <param name="criteria">A value that is used as the criteria for data selection.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var connectionScope = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = connectionScope.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelCostGet"))
                {
                    // The parameter name is bound by name and must match the stored procedure.
                    cmd.Parameters.Add(connectionScope.CreateParameter("@p_VendorFuelCostID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is loaded.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // A missing cost entry raises an error, so GetInfo never returns an
                            // unloaded object.
                            throw new DataPortalException(ExceptionResources.VendorFuelCostInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="VendorFuelCostInfo" /> object from the Data Reader.
        /// </summary>
        /// <param name="rdr">Nullable Data Reader</param>
        private void Fetch(NullableDataReader rdr)
        {
            // The column names must match the VendorFuelCostGet result set and any reader passed
            // to the internal constructor.
            LoadProperty(VendorFuelCostIDProperty, rdr.GetInt32("VendorFuelCostID"));
            LoadProperty(VendorFuelIDProperty, rdr.GetInt32("VendorFuelID"));
            LoadProperty(FuelCostProperty, rdr.GetDecimal("FuelCost"));
            // The value is stored unconverted. FuelCostDate converts it to local time when read.
            LoadProperty(FuelCostDateProperty, rdr.GetDateTime("FuelCostDate"));
            LoadProperty(UnitIDProperty, rdr.GetInt32("UnitID"));
            LoadProperty(VendorFuelSitePumpIDProperty, rdr.GetInt32("VendorFuelSitePumpID"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            // The descriptive columns are read last. Because every read is by name, the column
            // order in the result set does not matter.
            LoadProperty(FuelProperty, rdr.GetString("Fuel"));
            LoadProperty(FuelSiteProperty, rdr.GetString("FuelSite"));
            LoadProperty(FuelPumpProperty, rdr.GetString("FuelPump"));
            LoadProperty(UnitMeasureProperty, rdr.GetString("UnitMeasure"));
        }
        #endregion

        #region Data Contract

        /// <summary>
        /// The second argument is the display name CSLA reports for each property.
        /// </summary>
        private static readonly PropertyInfo<int> VendorFuelCostIDProperty = RegisterProperty<int>(typeof(VendorFuelCostInfo), new PropertyInfo<int>("VendorFuelCostID", "Vendor Fuel Cost ID"));
        private static readonly PropertyInfo<int> VendorFuelIDProperty = RegisterProperty<int>(typeof(VendorFuelCostInfo), new PropertyInfo<int>("VendorFuelID", "Vendor Fuel ID"));
        private static readonly PropertyInfo<decimal> FuelCostProperty = RegisterProperty<decimal>(typeof(VendorFuelCostInfo), new PropertyInfo<decimal>("FuelCost", "Fuel Cost"));
        private static readonly PropertyInfo<DateTime> FuelCostDateProperty = RegisterProperty<DateTime>(typeof(VendorFuelCostInfo), new PropertyInfo<DateTime>("FuelCostDate", "Fuel Cost Date"));
        private static readonly PropertyInfo<int> UnitIDProperty = RegisterProperty<int>(typeof(VendorFuelCostInfo), new PropertyInfo<int>("UnitID", "Unit ID"));
        private static readonly PropertyInfo<int> VendorFuelSitePumpIDProperty = RegisterProperty<int>(typeof(VendorFuelCostInfo), new PropertyInfo<int>("VendorFuelSitePumpID", "Vendor Fuel Site Pump ID"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(VendorFuelCostInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(VendorFuelCostInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(VendorFuelCostInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(VendorFuelCostInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(VendorFuelCostInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        private static readonly PropertyInfo<string> FuelProperty = RegisterProperty<string>(typeof(VendorFuelCostInfo), new PropertyInfo<string>("Fuel", "Fuel"));
        private static readonly PropertyInfo<string> FuelSiteProperty = RegisterProperty<string>(typeof(VendorFuelCostInfo), new PropertyInfo<string>("FuelSite", "Fuel Site"));
        private static readonly PropertyInfo<string> FuelPumpProperty = RegisterProperty<string>(typeof(VendorFuelCostInfo), new PropertyInfo<string>("FuelPump", "Fuel Pump"));
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(VendorFuelCostInfo), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));

        #endregion
    }
}
