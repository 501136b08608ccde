/*
 * Loads one vendor-part record, a part as supplied by a specific vendor, as a read-only CSLA
 * object. Two factories choose the lookup: GetInfo passes an int vendor part ID,
 * GetInfoForWebService passes a Criteria holding part ID, vendor ID and vendor part number. The
 * data portal routes each to the DataPortal_Fetch overload of the matching type, and both call the
 * same Inventory.VendorPartNumberGet procedure with different parameters. The ID lookup fills
 * every property through Fetch, which first calls FetchWebService; the criteria lookup calls only
 * FetchWebService, so it fills just the vendor part ID and the obsolete flag. Either lookup throws
 * when no row is returned.
 */
using System;
using System.Text;
using Csla;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Read-only record of one vendor's listing of a part, including its storeroom, vendor details,
    /// vendor part number and obsolete flag.
    /// </summary>
    [Serializable()]
    public class VendorPartInfo :
        ReadOnlyBase<VendorPartInfo>
    {
        #region Business Methods

        #region Constructor

        /// <summary>
        /// Non-public so instances come from the factories; the data portal still needs this
        /// constructor to create the object before fetching.
        /// </summary>
        private VendorPartInfo()
        {
            // require use of factory methods
        }

        /// <summary>
        /// Builds an item from a reader already on a row; it runs the full Fetch, so every property
        /// is filled.
        /// </summary>
        internal VendorPartInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Properties

        private static readonly PropertyInfo<int> VendorPartIDProperty = RegisterProperty<int>(typeof(VendorPartInfo), new PropertyInfo<int>("VendorPartID", "Vendor Part ID"));
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(VendorPartInfo), new PropertyInfo<int>("PartID", "Part ID"));
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(typeof(VendorPartInfo), new PropertyInfo<string>("PartNumber", "Part Number"));
        /// <summary>
        /// The lambda form takes the property name from the expression, unlike the explicit name
        /// and label used by most registrations here.
        /// </summary>
        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(c => c.PartName);
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(VendorPartInfo), new PropertyInfo<string>("Storeroom", "Storeroom"));
        private static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(typeof(VendorPartInfo), new PropertyInfo<string>("StoreroomDesc", "Storeroom Description"));
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(VendorPartInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(VendorPartInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(VendorPartInfo), new PropertyInfo<string>("VendorCode", "Vendor Code"));
        private static readonly PropertyInfo<string> VendorPartNumberProperty = RegisterProperty<string>(typeof(VendorPartInfo), new PropertyInfo<string>("VendorPartNumber", "Vendor Part Number"));
        private static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(typeof(VendorPartInfo), new PropertyInfo<string>("Comment", "Comment"));
        /// <summary>
        /// IsObsolete is one of the two properties that both fetch paths load.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);

        public int VendorPartID
        {
            get { return GetProperty(VendorPartIDProperty); }
        }

        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }

        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
        }

        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        public string StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
        }

        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }

        public string VendorPartNumber
        {
            get { return GetProperty(VendorPartNumberProperty); }
        }

        public string Comment
        {
            get { return GetProperty(CommentProperty); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// VendorPartID is used as the id value because it is the one key that both fetch paths
        /// always load.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(VendorPartIDProperty);
        }
        #endregion

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can get a single <see cref="VendorPartInfo"/> object.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the current user can create a single instance; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Returns true for every caller, so both factory checks pass as written.
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="VendorPartInfo"/> object.
        /// </summary>
        /// <param name="vendorPartID">The Vendor Part ID</param>
        /// <returns>A reference to the fetched object.</returns>
        public static VendorPartInfo GetInfo(int vendorPartID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "VendorPartInfo"));

            // An int routes to DataPortal_Fetch(int), which loads the full record.
            return DataPortal.Fetch<VendorPartInfo>(vendorPartID);
        }

        /// <summary>
        /// Factory method. Gets a <see cref="VendorPartInfo"/> object based on the part ID, vendor ID, and a vendor part number, as passed in via criteria.
        /// </summary>
        /// <param name="partID">The part identifier.</param>
        /// <param name="vendorID">The vendor identifier.</param>
        /// <param name="vendorPartNumber">The vendor part number.</param>
        /// <returns></returns>
        public static VendorPartInfo GetInfoForWebService(int partID, int vendorID, string vendorPartNumber)
        {
            // Same guard as GetInfo, run before any query.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "VendorPartInfo"));

            // A Criteria routes to DataPortal_Fetch(Criteria); the result carries only
            // VendorPartID and IsObsolete, and all other properties keep their defaults.
            return DataPortal.Fetch<VendorPartInfo>(new Criteria(partID, vendorID, vendorPartNumber));
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Called when [data portal_ fetch].
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // The using blocks dispose reader, command and connection manager even when the
            // not-found exception is thrown.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Same procedure as the ID lookup; here it receives part, vendor and vendor part
                // number instead of a vendor part ID.
                using (CommandWrapper cmd = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.VendorPartNumberGet"))
                {
                    //Add the parameters
                    //*******************************
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_PartID", criteria.PartID));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_VendorID", criteria.VendorID));
                    // The vendor part number is passed as given, including null or empty.
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_VendorPartNumber", criteria.VendorPartNumber));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first matching row is used; no row means the lookup failed and
                        // a DataPortalException is raised for this object.
                        if (dr.Read())
                        {
                            //fill the object
                            FetchWebService(dr);
                        }
                        else
                        {
                            //raise an exception
                            //********************
                            throw new DataPortalException(ExceptionResources.VendorPartInfoGet, this);
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Called when [data portal_ fetch].
        /// </summary>
        /// <param name="criteria">The vendor part ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Full load by vendor part ID, used by GetInfo.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Only @p_VendorPartID is sent, so the procedure's other parameters are left to
                // whatever it does when they are not supplied.
                using (CommandWrapper cmd = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.VendorPartNumberGet"))
                {
                    //Add the parameters
                    //*******************************
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_VendorPartID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Reads just the first row; more rows would be ignored.
                        if (dr.Read())
                        {
                            //fill the object
                            Fetch(dr);
                        }
                        else
                        {
                            //raise an exception
                            //********************
                            throw new DataPortalException(ExceptionResources.VendorPartInfoGet, this);
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Fetches the specific object's data.
        /// </summary>
        private void FetchWebService(NullableDataReader dr)
        {
            // Loads only the two columns the criteria lookup needs, so that result set must hold
            // at least VendorPartID and IsObsolete. For example, GetInfoForWebService(5, 9, "A1")
            // returns an object whose PartID is 0 and VendorName is null, because the criteria
            // values are not copied into properties.
            LoadProperty(VendorPartIDProperty, dr.GetInt32("VendorPartID"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        }

        /// <summary>
        /// Fetch specific object data
        /// </summary>
        /// <param name="dr"></param>
        private void Fetch(NullableDataReader dr)
        {
            // The full load reuses FetchWebService for the two shared columns, so those columns
            // are read the same way on both paths.
            FetchWebService(dr);

            // The remaining columns are needed only on this path, and the ID lookup's result set
            // must contain all of them by name.
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(PartNumberProperty, dr.GetNullableString("PartNumber"));
            LoadProperty(PartNameProperty, dr.GetNullableString("PartName"));
            LoadProperty(StoreroomProperty, dr.GetNullableString("Storeroom"));
            LoadProperty(StoreroomDescProperty, dr.GetNullableString("StoreroomDesc"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(VendorNameProperty, dr.GetNullableString("VendorName"));
            LoadProperty(VendorCodeProperty, dr.GetNullableString("VendorCode"));
            // VendorPartNumber is read with GetString, while the other text columns here use
            // GetNullableString.
            LoadProperty(VendorPartNumberProperty, dr.GetString("VendorPartNumber"));
            LoadProperty(CommentProperty, dr.GetNullableString("Comment"));
        }

        #endregion

        #region Private Classes
        /// <summary>
        /// Represents the search criteria
        /// </summary>
        [Serializable]
        private class Criteria
        {
            #region Fields

            /// <summary>
            /// Criteria is serializable and immutable so it can be sent through the data portal; it
            /// holds the three lookup values for DataPortal_Fetch(Criteria).
            /// </summary>
            private readonly int _partID;

            private readonly int _vendorID;

            private readonly string _vendorPartNumber;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets the Part ID
            /// </summary>
            public int PartID
            {
                get { return _partID; }
            }

            /// <summary>
            /// Gets the Vendor ID
            /// </summary>
            public int VendorID
            {
                get { return _vendorID; }
            }

            /// <summary>
            /// Gets the vendor part number.
            /// </summary>
            public string VendorPartNumber
            {
                get { return _vendorPartNumber; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            /// <param name="partID">The Part ID</param>
            /// <param name="vendorID">The Vendor ID</param>
            /// <param name="vendorPartNumber">The vendor part number.</param>
            public Criteria(int partID, int vendorID, string vendorPartNumber)
            {
                // Values are stored unchecked; zero IDs or a null number reach the stored
                // procedure as they are.
                _partID = partID;
                _vendorID = vendorID;
                _vendorPartNumber = vendorPartNumber;
            }
            #endregion
        }
        #endregion
    }
}
