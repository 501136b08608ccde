/*
 * Reads the other-service entries attached to a request from Maint.RequestOtherServiceGet, either
 * as a single row or as a list. GetRequestOtherServiceInfo fetches one entry as a child object by
 * its own ID. GetInfoList fetches every row for a request ID as a root list and builds one entry
 * per row through the internal reader constructor. Both paths use CSLA's SafeDataReader and share
 * the same Fetch mapping.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using FASTER.Application.Common;
using Csla;
using Csla.Data;



namespace FASTER.BusinessInfo.CustomerPortal
{
    [Serializable()]
    public class RequestOtherServiceInfo : ReadOnlyBase<RequestOtherServiceInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> RequestIDProperty = RegisterProperty<int>(c => c.RequestID);
        public int RequestID
        {
            get { return GetProperty(RequestIDProperty); }
        }

        private static readonly PropertyInfo<int> RequestOtherServiceIDProperty = RegisterProperty<int>(c => c.RequestOtherServiceID);
        public int RequestOtherServiceID
        {
            get { return GetProperty(RequestOtherServiceIDProperty); }
        }

        private static readonly PropertyInfo<string> OtherServiceDescProperty = RegisterProperty<string>(c => c.OtherServiceDesc);
        public string OtherServiceDesc
        {
            get { return GetProperty(OtherServiceDescProperty); }
        }


        private static readonly PropertyInfo<bool> IsPendingProperty = RegisterProperty<bool>(c => c.IsPending);
        public bool IsPending
        {
            get { return GetProperty(IsPendingProperty); }
        }


        /// <summary>
        /// Stays null unless the PendingRepairID column holds a value, because Fetch loads it only
        /// after an IsDBNull check.
        /// </summary>
        private static readonly PropertyInfo<int?> PendingRepairIDProperty = RegisterProperty<int?>(c => c.PendingRepairID);
        public int? PendingRepairID
        {
            get { return GetProperty(PendingRepairIDProperty); }
        }

        #endregion



        #region Constructor

        private RequestOtherServiceInfo() { }

        /// <summary>
        /// Maps the reader's current row, so the caller must already have advanced the reader.
        /// </summary>
        internal RequestOtherServiceInfo(SafeDataReader rdr)
        {
            Fetch(rdr);
        }
        #endregion


        #region Factory Methods


        /// <summary>
        /// Factory method. Loads a <see cref="RequestOtherServiceInfo" /> object from the database, based on given criteria.
        /// </summary>
        /// <param name="requestOtherServiceID">The request other service ID.</param>
        /// <returns>A reference to the fetched <see cref="RequestOtherServiceInfo" /> object.</returns>
        public static RequestOtherServiceInfo GetRequestOtherServiceInfo(int requestOtherServiceID)
        {
            // No CanGetObject check is made here. FetchChild routes the int ID to
            // Child_Fetch(int).
            return DataPortal.FetchChild<RequestOtherServiceInfo>(requestOtherServiceID);
        }

        private void Child_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RequestOtherServiceGet"))
                {
                    // Only the entry's own ID is passed; the list path calls the same procedure
                    // with @p_RequestID instead.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RequestOtherServiceID", criteria));

                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // If no row comes back, nothing is loaded and no exception is thrown, so
                        // the caller gets an object whose ID properties read 0.
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                        }
                    }

                }
            }
        }

        #endregion


        #region Data Access Methods

        #region Fetch
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(RequestIDProperty, rdr.GetInt32("RequestID"));
            LoadProperty(RequestOtherServiceIDProperty, rdr.GetInt32("RequestOtherServiceID"));
            LoadProperty(OtherServiceDescProperty, rdr.GetString("OtherServiceDesc"));
            LoadProperty(IsPendingProperty, rdr.GetBoolean("IsPending"));
            // SafeDataReader.GetInt32 returns 0 for a null column, so without this check a missing
            // pending repair would read as ID 0 instead of null.
            if (!rdr.IsDBNull("PendingRepairID"))
            {
                LoadProperty(PendingRepairIDProperty, rdr.GetInt32("PendingRepairID"));
            }
        }


        #endregion



        #endregion


    }

    /// <summary>
    /// Read-only list of every other-service entry for one request, fetched as a root object.
    /// </summary>
    [Serializable()]
    public class RequestOtherServiceInfoList : ReadOnlyListBase<RequestOtherServiceInfoList, RequestOtherServiceInfo>
    {
        #region Constructor

        private RequestOtherServiceInfoList()
        { /* require use of factory method */ }

       

        #endregion




        #region Factory Methods

       

        public static RequestOtherServiceInfoList GetInfoList(int requestID)
        {
            // Fetch with an int routes to DataPortal_Fetch(int), which treats the value as a
            // request ID.
            return DataPortal.Fetch<RequestOtherServiceInfoList>(requestID);
        }




        #endregion


        #region Data Access Methods

       
        private void DataPortal_Fetch(int criteria)
        {
            // Events are suppressed and IsReadOnly is lifted so Add works while rows are read;
            // both are restored after the reader and connection are disposed.
            this.RaiseListChangedEvents = false;
            // turn off list checks
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RequestOtherServiceGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RequestID", criteria));

                    using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Each row becomes one entry; an empty result leaves the list empty.
                        while (reader.Read())
                        {
                            Add(new RequestOtherServiceInfo(reader));
                        }
                    }
                }
            }

            // The list is locked again before events are turned back on, so listeners only ever
            // see a read-only list.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion


    }
}
