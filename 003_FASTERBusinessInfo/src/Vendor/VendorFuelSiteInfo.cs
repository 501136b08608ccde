/*
 * Holds one vendor fuel site row as a read-only CSLA object and loads it either by site ID or by
 * fuel site name plus vendor ID. Each property is backed by a registered PropertyInfo, filled once
 * by Fetch through LoadProperty and read through GetProperty. The GetInfo factories check
 * CanGetObject and pass an int or a private Criteria to DataPortal.Fetch, which calls the
 * DataPortal_Fetch overload of that type; both call Vendor.VendorFuelSiteGet and copy the first
 * row. VendorFuelSiteInfoList instead builds items through the internal reader constructor,
 * reusing the same Fetch mapping.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    [Serializable]
    public class VendorFuelSiteInfo : ReadOnlyBase<VendorFuelSiteInfo>
    {
        #region Business Properties and Methods

        /// <summary>
        /// Static PropertyInfo fields are registered once per type and act as keys into the
        /// object's field storage; the second string is the friendly name.
        /// </summary>
        private static readonly PropertyInfo<int> VendorFuelSiteIDProperty = RegisterProperty<int>(typeof(VendorFuelSiteInfo),
                                                                                                   new PropertyInfo<int>("VendorFuelSiteID", "Vendor Fuel Site ID"));
        public int VendorFuelSiteID
        {
            get { return GetProperty(VendorFuelSiteIDProperty); }
        }

        private static readonly PropertyInfo<String> FuelSiteProperty = RegisterProperty<String>(typeof(VendorFuelSiteInfo),
                                                                                                 new PropertyInfo<String>("FuelSite", "Fuel Site"));
        public String FuelSite
        {
            get { return GetProperty(FuelSiteProperty); }
        }

        private static readonly PropertyInfo<String> FuelSiteDescProperty = RegisterProperty<String>(typeof(VendorFuelSiteInfo),
                                                                                                      new PropertyInfo<String>("FuelSiteDesc", "Fuel Site Desc"));
        public String FuelSiteDesc
        {
            get { return GetProperty(FuelSiteDescProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(VendorFuelSiteInfo),
                                                                                               new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(VendorFuelSiteInfo),
                                                                                                        new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            // The loaded value is kept as read from the reader; Function.ToLocalTime converts it
            // on every get, so repeated reads repeat the conversion.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(VendorFuelSiteInfo),
                                                                                                         new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(VendorFuelSiteInfo),
                                                                                                new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(VendorFuelSiteInfo),
                                                                                                new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// This and the next two use the lambda form of RegisterProperty, which takes the name from
        /// the property expression and passes no friendly name.
        /// </summary>
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        private static readonly PropertyInfo<String> VendorCodeProperty = RegisterProperty<String>(c => c.VendorCode);
        public String VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }

        private static readonly PropertyInfo<String> VendorNameProperty = RegisterProperty<String>(c => c.VendorName);
        public String VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }
        #endregion

        #region Factory Methods


        /// <summary>
        /// Private so callers go through GetInfo; DataPortal uses it to create the instance before
        /// calling DataPortal_Fetch.
        /// </summary>
        private VendorFuelSiteInfo() { }

        /// <summary>
        /// Used when a list already holds an open reader positioned on a row: the item is filled
        /// straight from that row without its own database call.
        /// </summary>
        internal VendorFuelSiteInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion
        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;; 
        }

        #endregion
        /// <summary>
        /// The int criteria routes to DataPortal_Fetch(int).
        /// </summary>
        public static VendorFuelSiteInfo GetInfo(Int32 vendorFuelSiteID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelSiteInfo"));
            return DataPortal.Fetch<VendorFuelSiteInfo>(vendorFuelSiteID);
        }

        /// <summary>
        /// Name and vendor are bundled in Criteria, since DataPortal.Fetch carries one criteria
        /// object.
        /// </summary>
        public static VendorFuelSiteInfo GetInfo(String fuelSite, Int32 vendorID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelSiteInfo"));
            return DataPortal.Fetch<VendorFuelSiteInfo>(new Criteria(fuelSite, vendorID));
        }
        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSiteGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@P_VendorFuelSiteID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; any further rows are ignored. With no row at
                        // all the code throws DataPortalException with the VendorFuelSiteInfoGet
                        // message, so callers get an exception rather than an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                            // Returning inside the using blocks still disposes the reader, command
                            // and manager.
                            return;
                        }
                        throw new DataPortalException(ExceptionResources.VendorFuelSiteInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSiteGet"))
                {
                    // Same procedure as the ID lookup, but filtered by fuel site name and vendor
                    // ID instead of site ID.
                    cmd.Parameters.Add(manager.CreateParameter("@p_FuelSite", criteria.FuelSite));
                    cmd.Parameters.Add(manager.CreateParameter("@p_VendorID", criteria.VendorID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            return;
                        }
                        throw new DataPortalException(ExceptionResources.VendorFuelSiteInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Maps reader columns to properties by column name, so these names must match what
        /// Vendor.VendorFuelSiteGet returns; LoadProperty writes each value directly, which this
        /// object needs since its properties have no setters.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(VendorFuelSiteIDProperty, dr.GetInt32("VendorFuelSiteID"));
            LoadProperty(FuelSiteProperty, dr.GetString("FuelSite"));
            LoadProperty(FuelSiteDescProperty, dr.GetString("FuelSiteDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty,dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty,dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty,dr.GetInt32("ModifiedUserID"));
            LoadProperty(VendorIDProperty,dr.GetInt32("VendorID"));
            LoadProperty(VendorCodeProperty,dr.GetString("VendorCode"));
            LoadProperty(VendorNameProperty,dr.GetString("VendorName"));
        }
        #endregion

        #region Nested Class
        /// <summary>
        /// Serializable so it can travel with the DataPortal call; holds the name and vendor ID for
        /// the second lookup path.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly string _fuelSite = string.Empty;
            public String FuelSite
            {
                get { return _fuelSite; }
            }
            private readonly Int32 _vendorID = 0;
            public Int32 VendorID
            {
                get { return _vendorID; }
            }

            public Criteria(String fuelSite, Int32 vendorID)
            {
                _fuelSite = fuelSite;
                _vendorID = vendorID;
            }
        }
        #endregion
    }
}
