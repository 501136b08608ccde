/*
 * Reads warranty records for parts from the database as read-only CSLA objects, either one record
 * or a whole list for a part. Both public types go through the CSLA data portal: a static factory
 * checks CanGetObject, then DataPortal.Fetch calls the private DataPortal_Fetch overload whose
 * parameter type matches the criteria passed in. The single object and each list item fill their
 * properties through the same private Fetch, reading one row of the Inventory.PartWarrantyGet
 * stored procedure. The single fetch passes both a warranty ID and a part ID and throws when no
 * row comes back; the list passes only the part ID and accepts zero rows.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// One warranty row for a part, with its vendor and optional date-based and meter-based
    /// warranty cycles; all values are loaded once at fetch time and exposed through getters only.
    /// </summary>
    [Serializable()]
    public class PartWarrantyInfo :
        ReadOnlyBase<PartWarrantyInfo>
    {
        #region Business Methods

        #region Constructor

        /// <summary>
        /// Keeps callers on GetInfo; the data portal creates the instance through this non-public
        /// parameterless constructor before it calls DataPortal_Fetch.
        /// </summary>
        private PartWarrantyInfo()
        {
            // require use of factory methods
        }

        /// <summary>
        /// Used by PartWarrantyInfoList to build an item straight from the list's reader, with no
        /// query of its own; the reader must already be positioned on a row.
        /// </summary>
        internal PartWarrantyInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each property is registered once per type, so the field list here must match the
        /// LoadProperty calls in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> PartWarrantyIDProperty = RegisterProperty<int>(typeof(PartWarrantyInfo), new PropertyInfo<int>("PartWarrantyID", "Part Warranty ID"));
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartWarrantyInfo), new PropertyInfo<int>("PartID", "Part ID"));
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(PartWarrantyInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(PartWarrantyInfo), new PropertyInfo<string>("VendorCode", "Vendor Code"));
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(PartWarrantyInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));
        private static readonly PropertyInfo<string> PartWarrantyDescProperty = RegisterProperty<string>(typeof(PartWarrantyInfo), new PropertyInfo<string>("PartWarrantyDesc", "Part Warranty Description"));
        /// <summary>
        /// The date-cycle and meter-cycle values are nullable because a row may leave either cycle
        /// empty, which Fetch loads as null rather than zero.
        /// </summary>
        private static readonly PropertyInfo<Nullable<int>> DateCycleIDProperty = RegisterProperty<Nullable<int>>(typeof(PartWarrantyInfo), new PropertyInfo<Nullable<int>>("DateCycleID", "Date Cycle ID"));
        private static readonly PropertyInfo<string> DateCycleDescProperty = RegisterProperty<string>(typeof(PartWarrantyInfo), new PropertyInfo<string>("DateCycleDesc", "Date Cycle Description"));
        private static readonly PropertyInfo<Nullable<int>> WarrantyDateCycleLengthProperty = RegisterProperty<Nullable<int>>(typeof(PartWarrantyInfo), new PropertyInfo<Nullable<int>>("WarrantyDateCycleLength", "Warranty Date Cycle Length"));
        private static readonly PropertyInfo<Nullable<int>> MeterTypeIDProperty = RegisterProperty<Nullable<int>>(typeof(PartWarrantyInfo), new PropertyInfo<Nullable<int>>("MeterTypeID", "Meter Type ID"));
        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(typeof(PartWarrantyInfo), new PropertyInfo<string>("MeterDesc", "Meter Description"));
        private static readonly PropertyInfo<Nullable<int>> WarrantyMeterCycleLengthProperty = RegisterProperty<Nullable<int>>(typeof(PartWarrantyInfo), new PropertyInfo<Nullable<int>>("WarrantyMeterCycleLength", "Warranty Meter Cycle Length"));

        public int PartWarrantyID
        {
            // GetProperty applies CSLA's read rules for the property before returning the value
            // loaded by Fetch.
            get { return GetProperty(PartWarrantyIDProperty); }
        }

        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }

        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        public string PartWarrantyDesc
        {
            get { return GetProperty(PartWarrantyDescProperty); }
        }

        public Nullable<int> DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
        }

        public string DateCycleDesc
        {
            get { return GetProperty(DateCycleDescProperty); }
        }

        public Nullable<int> WarrantyDateCycleLength
        {
            get { return GetProperty(WarrantyDateCycleLengthProperty); }
        }

        public Nullable<int> MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
        }

        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
        }

        public Nullable<int> WarrantyMeterCycleLength
        {
            get { return GetProperty(WarrantyMeterCycleLengthProperty); }
        }
        #endregion

        #region Methods

        protected override object GetIdValue()
        {
            return ReadProperty(PartIDProperty);
        }
        #endregion

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can get a single <see cref="PartWarrantyInfo"/> object.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the current user can create a single instance; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Returns true for every caller, so the view checks in both factory methods pass as
            // written.
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="PartWarrantyInfo"/> object.
        /// </summary>
        /// <param name="partWarrantyID">The Part Warranty ID</param>
        /// <param name="partID">The Part ID</param>
        /// <returns>A reference to the fetched object.</returns>
        public static PartWarrantyInfo GetInfo(int partWarrantyID, int partID)
        {
            // The check runs before any database work, so a denied caller gets a SecurityException
            // built from the resource text and no query is made.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "PartWarrantyInfo"));

            // Passing a Criteria object makes the data portal route to DataPortal_Fetch(Criteria)
            // rather than to any other overload.
            return DataPortal.Fetch<PartWarrantyInfo>(new Criteria(partWarrantyID, partID));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Called when [data portal_ fetch].
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // The nested using blocks dispose the reader, then the command, then the connection
            // manager, in that order, even when the not-found exception is thrown.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartWarrantyGet"))
                {
                    //Add the parameters
                    //*******************************
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_PartWarrantyID", criteria.PartWarrantyID));
                    // Both IDs go to the same stored procedure that the list calls with only the
                    // part ID, so its parameter set decides whether one warranty or all of a
                    // part's warranties come back.
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_PartID", criteria.PartID));

                    // NullableDataReader wraps the raw reader so Fetch can use the null-aware
                    // getters.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows from the procedure are
                        // ignored.
                        if (dr.Read())
                        {
                            // Loads this instance in place; the data portal then returns it to
                            // GetInfo's caller.
                            Fetch(dr);
                        }
                        else
                        {
                            //raise an exception
                            //********************
                            throw new DataPortalException(ExceptionResources.PartWarrantyInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the specific object's data.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // Columns are read by name, so the procedure's result set must contain all twelve
            // names; the three ints read with GetInt32 are the ones not treated as possibly null.
            LoadProperty(PartWarrantyIDProperty, dr.GetInt32("PartWarrantyID"));
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(VendorCodeProperty, dr.GetNullableString("VendorCode"));
            LoadProperty(VendorNameProperty, dr.GetNullableString("VendorName"));
            LoadProperty(PartWarrantyDescProperty, dr.GetNullableString("PartWarrantyDesc"));
            // A NULL DateCycleID becomes a null Nullable<int> here, which is why the matching
            // property is declared nullable.
            LoadProperty(DateCycleIDProperty, dr.GetNullableInt32("DateCycleID"));
            LoadProperty(DateCycleDescProperty, dr.GetNullableString("DateCycleDesc"));
            LoadProperty(WarrantyDateCycleLengthProperty, dr.GetNullableInt32("WarrantyDateCycleLength"));
            LoadProperty(MeterTypeIDProperty, dr.GetNullableInt32("MeterTypeID"));
            LoadProperty(MeterDescProperty, dr.GetNullableString("MeterDesc"));
            LoadProperty(WarrantyMeterCycleLengthProperty, dr.GetNullableInt32("WarrantyMeterCycleLength"));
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
            /// Criteria is serializable and immutable so it can be sent through the data portal
            /// unchanged; it only carries the two IDs into DataPortal_Fetch.
            /// </summary>
            private readonly int _partWarrantyID;

            private readonly int _partID;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets the Part Warranty ID
            /// </summary>
            public int PartWarrantyID
            {
                get { return _partWarrantyID; }
            }

            /// <summary>
            /// Gets the Part ID
            /// </summary>
            public int PartID
            {
                get { return _partID; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            /// <param name="partWarrantyID">The PartWarranty ID</param>
            /// <param name="partID">The Part ID</param>
            public Criteria(int partWarrantyID, int partID)
            {
                // Stored as given; no range or zero check is made here or before the query.
                _partWarrantyID = partWarrantyID;
                _partID = partID;
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// PartWarrantyInfoList (Dynamic)<br/>
    /// a Collection of PartWarranty<br/>
    /// </summary>
    [Serializable]
    public class PartWarrantyInfoList :
        ReadOnlyListBase<PartWarrantyInfoList, PartWarrantyInfo>
    {
        #region Business Methods

        #region Constructor

        /// <summary>
        /// Private so lists are built only through GetInfoList and the data portal.
        /// </summary>
        private PartWarrantyInfoList()
        { /* require use of factory method */ }

        #endregion

        #endregion

        #region Authorization

        /// <summary>
        /// Determines whether the current user can get the object.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the current user can create a new object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Returns true for every caller, so GetInfoList never throws its SecurityException as
            // written.
            return true;
        }


        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="PartWarrantyInfoList"/> object.
        /// </summary>
        /// <param name="partID">Part ID.</param>
        /// <returns>A reference to the fetched <see cref="PartWarrantyInfoList"/> object or empty collection if not found/</returns>
        public static PartWarrantyInfoList GetInfoList(int partID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "PartWarrantyInfoList"));

            // An int criteria routes the data portal to DataPortal_Fetch(int).
            return DataPortal.Fetch<PartWarrantyInfoList>(partID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Called when [data portal_ fetch].
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Events are switched off during the load so adding many rows raises no change
            // notification per Add.
            RaiseListChangedEvents = false;
            // The list must be writable while it is filled, because CSLA rejects Add on a
            // read-only list.
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartWarrantyGet"))
                {
                    //Add the parameters
                    //*******************************
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_PartID", criteria));
                    // The reader yields zero or more rows, one per warranty of the part.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // A part with no warranties simply produces an empty list, unlike the
                        // single-object fetch which throws.
                        while (dr.Read())
                        {
                            // Each item reads the current row through its internal constructor and
                            // shared Fetch.
                            Add(new PartWarrantyInfo(dr));
                        }
                    }
                }

            }

            // Read-only is restored before the list leaves the data portal; if the query throws,
            // these lines are skipped, but the data portal then throws too and no list reaches the
            // caller.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
