using System;
using System.Linq;
using System.Text;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;
using System.Data;
using System.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// The order receive status lookup table
    /// </summary>
    [Serializable()]
    public class IXLATOOrderReceiveStatusInfo : ReadOnlyBase<IXLATOOrderReceiveStatusInfo>
    {
        #region Business Methods

        #region Business Object variables (set at database)

        /// <summary>
        /// Define the business object variables, should be identical to those on the 
        /// database
        /// </summary>

        /// <summary>
        /// The primary key the identity for the record
        /// </summary>
        public int OrderReceiveStatusID
        {
            // Filled only by Fetch through LoadProperty; there is no setter, so an instance keeps
            // the values of the row it was read from.
            get { return GetProperty(OrderReceiveStatusIDProperty); }
        }

        /// <summary>
        /// The Order Receive Status
        /// </summary>
        public string OrderReceiveStatus
        {
            get { return GetProperty(OrderReceiveStatusProperty); }
        }

        /// <summary>
        /// The Order Receive Status Extended
        /// </summary>
        public string OrderReceiveStatusEx
        {
            get { return GetProperty(OrderReceiveStatusExProperty); }
        }
        #endregion

        #region Property Definitions

        /// <summary>
        /// Define the property values
        /// </summary>
        private static readonly PropertyInfo<int> OrderReceiveStatusIDProperty = RegisterProperty<int>(typeof(IXLATOOrderReceiveStatusInfo), 
                                            new PropertyInfo<int>("OrderReceiveStatusID", "Order Receive Status ID"));
        /// <summary>
        /// Both the description and the extended text are registered with friendly names that CSLA
        /// uses when it reports on the property.
        /// </summary>
        private static readonly PropertyInfo<string> OrderReceiveStatusProperty = RegisterProperty<string>(typeof(IXLATOOrderReceiveStatusInfo), 
                                            new PropertyInfo<string>("OrderReceiveStatus", "Order Receive Status"));
        private static readonly PropertyInfo<string> OrderReceiveStatusExProperty = RegisterProperty<string>(typeof(IXLATOOrderReceiveStatusInfo), 
                                            new PropertyInfo<string>("OrderReceiveStatusEx", "Order Receive Status Extended"));
        #endregion

        #region ID Management

        /// <summary>
        /// Returns the Id of the object.
        /// </summary>
        /// <returns>The Id value.</returns>
        protected override object GetIdValue()
        {
            // The key column is the identity, so two instances read from the same row share one id
            // value.
            return ReadProperty(OrderReceiveStatusIDProperty);
        }
        #endregion

        #endregion

        #region Factory Methods
        /// <summary>
        /// used to verify if the current principle if authorized to view this object
        /// </summary>
        /// <returns></returns>
       public static bool CanGetObject()
        {

            // Always true, so the security check in each factory method never throws as written;
            // any rule added here applies to both GetInfo overloads.
            bool canGet = true;

            return canGet;
        }

        /// <summary>
        /// Gets an existing <see cref="IXLATOOrderReceiveStatusInfo"/> object.
        /// </summary>
        /// <param name="orderReceiveStatusID">The Id of the item to be retrieved.</param>
        /// <returns>A <see cref="IXLATOOrderReceiveStatusInfo"/> object.</returns>
        public static IXLATOOrderReceiveStatusInfo GetInfo(int orderReceiveStatusID)
        {

            // Checked before any database work, so a refusal costs no connection.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOOrderReceiveStatusInfo"));

            // An int argument is routed by CSLA to DataPortal_Fetch(int), which looks the entry up
            // by its key.
            return DataPortal.Fetch<IXLATOOrderReceiveStatusInfo>(orderReceiveStatusID);
        }


        /// <summary>
        /// Gets an existing <see cref="IXLATOOrderReceiveStatusInfo"/> object.
        /// </summary>
        /// <param name="orderReceiveStatus">The status of the item to be retrieved.</param>
        /// <returns>A <see cref="IXLATOOrderReceiveStatusInfo"/> object.</returns>
        public static IXLATOOrderReceiveStatusInfo GetInfo(string orderReceiveStatus)
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOOrderReceiveStatusInfo"));

            // A string argument is routed to DataPortal_Fetch(string), which looks the entry up by
            // its status text rather than its key.
            return DataPortal.Fetch<IXLATOOrderReceiveStatusInfo>(orderReceiveStatus);
        }

        #endregion

        #region Data Access - Fetch

        /// <summary>
        /// Called to Create a new <see cref="IXLATOOrderReceiveStatusInfo"/> object.
        /// </summary>
        private IXLATOOrderReceiveStatusInfo() { /* require use of factory method */ }

        /// <summary>
        /// Creates a <see cref="IXLATOOrderReceiveStatusInfo"/> object from the current row of the reader.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        internal IXLATOOrderReceiveStatusInfo(NullableDataReader dr)
        {
            // Used by the list load, so the reader must already be on a row; this constructor does
            // not call Read itself.
            Fetch(dr);
        }

        /// <summary>
        /// load object from database
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOOrderReceiveStatusGet"))
                {
                    // The same procedure serves single and list loads; only the parameter name
                    // tells it which lookup to do.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderReceiveStatusID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows the procedure returns are
                        // ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // No matching row is an error here, never an empty object.
                            throw new DataPortalException(ExceptionResources.IXLATOOrderReceiveStatusInfoGet, this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// load object from database
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOOrderReceiveStatusGet"))
                {
                    // Looks the entry up by its status text; the list load calls the same
                    // procedure with no parameter.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderReceiveStatus", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATOOrderReceiveStatusInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="IXLATOOrderReceiveStatusInfo"/> object from the database, based on the given parameters.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        private void Fetch(NullableDataReader dr)
        {
            // The key must be loaded before the extended text below, which reads it back.
            LoadProperty(OrderReceiveStatusIDProperty, dr.GetInt32("OrderReceiveStatusID"));
            LoadProperty(OrderReceiveStatusProperty, dr.GetString("OrderReceiveStatus"));
            // Built from the two values above, so it needs no column of its own; id 3 with status
            // "Open" gives "3 [Open]".
            LoadProperty(OrderReceiveStatusExProperty, string.Format("{0} [{1}]", ReadProperty(OrderReceiveStatusIDProperty), ReadProperty(OrderReceiveStatusProperty)));
        }

        #endregion

    }

    /// <summary>
    /// the list of Order Receive Status lookup
    /// </summary>
    [Serializable]
    public class IXLATOOrderReceiveStatusInfoList : ReadOnlyListBase<IXLATOOrderReceiveStatusInfoList, IXLATOOrderReceiveStatusInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Always true, so GetInfoList never throws its security exception as written.
        /// </summary>
        public static bool CanGetObject()
        {

            bool canGet = true;

            return canGet;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOOrderReceiveStatusInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IXLATOOrderReceiveStatusInfoList"/> collection.</returns>
        public static IXLATOOrderReceiveStatusInfoList GetInfoList()
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOOrderReceiveStatusInfoList"));

            // Served through DataPortalCache, so callers may get a list fetched earlier rather
            // than a fresh read; lookup changes in the database may not show until the cache is
            // refreshed.
            return DataPortalCache.DataPortalFetch<IXLATOOrderReceiveStatusInfoList>();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Called by Csla to Create a new <see cref="IXLATOOrderReceiveStatusInfoList"/> collection.
        /// </summary>
        /// <remarks>
        /// Do not use to create a Csla object. Use factory methods instead.
        /// </remarks>
        private IXLATOOrderReceiveStatusInfoList() { /* require use of factory method */ }

        /// <summary>
        /// Called by Csla to load the collection.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Events are held back and the list opened for adding while it fills, so binding sees
            // one finished list rather than one change per row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOOrderReceiveStatusGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // An empty result set leaves an empty list, not an error.
                        while (dr.Read())
                        {
                            IXLATOOrderReceiveStatusInfo x = new IXLATOOrderReceiveStatusInfo(dr);
                            this.Add(x);
                        }
                    }
                }
            }
            // Restored in reverse order once all rows are in, so callers only ever get a read-only
            // list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

    }
}
