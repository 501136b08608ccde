/*
 * Reads the services requested on a request from Maint.RequestServiceGet. RequestServiceInfo is
 * fetched as a child by a request ID plus an optional repair request ID, and throws when no row is
 * found. RequestServiceInfoList has two factories that pass different criteria types, so the data
 * portal picks one of two DataPortal_Fetch overloads. One overload sends only the request ID, and
 * the other also sends a pending flag. Every row goes through the internal reader constructor and
 * the shared Fetch mapping.
 */
using System;
using System.Data;
using System.Reflection;
using System.Linq;
using System.Linq.Expressions;
using Csla;
using Csla.Core;
using System.Security;

using FASTER.Application.Common;
using FASTER.Data.Caching;

namespace FASTER.BusinessInfo.CustomerPortal
{
    [Serializable()]
    public class RequestServiceInfo : ReadOnlyBase<RequestServiceInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> RequestIDProperty = RegisterProperty(typeof(RequestServiceInfo), new PropertyInfo<int>("RequestID", "Request ID"));
        

        public int RequestID
        {
            get { return GetProperty(RequestIDProperty); }
        }


        /// <summary>
        /// Nullable, and loaded with GetNullableInt32, so a row without a repair request leaves it
        /// null instead of 0.
        /// </summary>
        private static readonly PropertyInfo<int?> RepairRequestIDProperty = RegisterProperty(typeof(RequestServiceInfo), new PropertyInfo<int?>("RepairRequestID", "Repair Request ID"));


        public int? RepairRequestID
        {
            get { return GetProperty(RepairRequestIDProperty); }
        }


        private static readonly PropertyInfo<bool> IsPendingProperty = RegisterProperty(typeof(RequestServiceInfo), new PropertyInfo<bool>("IsPending", "Is Pending"));


        public bool IsPending
        {
            get { return GetProperty(IsPendingProperty); }
        }


        private static readonly PropertyInfo<string> PortalServiceItemDescProperty = RegisterProperty<string>(c => c.PortalServiceItemDesc);
        public string PortalServiceItemDesc
        {
            get { return GetProperty(PortalServiceItemDescProperty); }
        }

        private static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(c => c.GroupDesc);
        public string GroupDesc
        {
            get { return GetProperty(GroupDescProperty); }
        }

        private static readonly PropertyInfo<string> ActionDescProperty = RegisterProperty<string>(c => c.ActionDesc);
        public string ActionDesc
        {
            get { return GetProperty(ActionDescProperty); }
        }


        private static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(c => c.ComponentDesc);
        public string ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
        }


        private static readonly PropertyInfo<int?> PendingRepairIDProperty = RegisterProperty<int?>(c => c.PendingRepairID);
        public int? PendingRepairID
        {
            get { return GetProperty(PendingRepairIDProperty); }
        }


        #endregion

        #region Constructor

        /// <summary>
        /// Private, so instances come only from GetRequestService or from the list's per-row
        /// constructor.
        /// </summary>
        private RequestServiceInfo() { }

        /// <summary>
        /// Maps the reader's current row, so the caller must already have called Read.
        /// </summary>
        internal RequestServiceInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion


        #region Authorization Rules

		/// <summary>
		/// Class specific Authorization stuff.
		/// </summary>
		private static void AddObjectAuthorizationRules()
		{
		}


        /// <summary>
        /// Returns true with no condition; GetRequestService does not call it.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion


        #region Override Methods


        #endregion


        #region Factory Methods


        /// <summary>
        /// Factory method. Loads a <see cref="RequestServiceInfo" /> object from the database, based on given criteria.
        /// </summary>
        /// <param name="requestID">The request ID.</param>
        /// <param name="repairRequestID">The repair request ID.</param>
        /// <returns>A reference to the fetched <see cref="RequestServiceInfo" /> object.</returns>
		public static RequestServiceInfo GetRequestService(int requestID, int? repairRequestID)
		{
			// The two IDs are wrapped in the private Criteria so FetchChild can route them to
			// Child_Fetch(Criteria); a null repairRequestID is passed on unchanged.
			return DataPortal.FetchChild<RequestServiceInfo>(new Criteria(requestID, repairRequestID));
		}

        #endregion


        #region Data Access Methods

        #region Fetch
        /// <summary>
        /// RequestID and IsPending use non-nullable getters, while the description columns and
        /// PendingRepairID use nullable getters, so they can come back null.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RequestIDProperty, rdr.GetInt32("RequestID"));
            LoadProperty(RepairRequestIDProperty, rdr.GetNullableInt32("RepairRequestID"));
            LoadProperty(IsPendingProperty, rdr.GetBoolean("IsPending"));
            LoadProperty(PortalServiceItemDescProperty, rdr.GetNullableString("PortalServiceItemDesc"));
            LoadProperty(ActionDescProperty, rdr.GetNullableString("ActionDesc"));
            LoadProperty(ComponentDescProperty, rdr.GetNullableString("ComponentDesc"));
            LoadProperty(GroupDescProperty, rdr.GetNullableString("GroupDesc"));
            LoadProperty(PendingRepairIDProperty, rdr.GetNullableInt32("PendingRepairID"));
        }


        private void Child_Fetch(Criteria criteria)
        {
            FASTER.Application.Common.Logger.Info("RequestService Child_Fetch");
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RequestServiceGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RequestID", criteria.RequestID));
                    // Both parameters are always added, even when RepairRequestID is null.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairRequestID", criteria.RepairRequestID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used. The return inside the using blocks still
                        // disposes the reader, command and connection.
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                            return;
                        }
                        // An empty result throws, so the factory never hands back an unpopulated
                        // service entry.
                        throw new DataPortalException(ExceptionResources.RequestServiceInfoGet, this);
                    }
                }
            }
        }
        #endregion

        #endregion


        #region Nested Classes

        /// <summary>
        /// Criteria for data portal.
        /// </summary>
         [Serializable()]
        private class Criteria
        {
            private readonly Int32 _requestID;
            private readonly Int32? _repairRequestID;

            public Int32 RequestID
            {
                get { return _requestID; }
            }
            public Int32? RepairRequestID
            {
                get { return _repairRequestID; }
            }

            public Criteria(Int32 requestID, Int32? repairRequestID)
            {
                _requestID = requestID;
                _repairRequestID = repairRequestID;
            }
        }
        #endregion

    }

	
	/// <summary>
	/// Read-only list of request services, loaded as a root object through one of two factories.
	/// </summary>
	[Serializable()]
    public class RequestServiceInfoList : ReadOnlyListBase<RequestServiceInfoList, RequestServiceInfo>
    {

		#region Authorization Rules


        public static bool CanGetObject()
        {
            return true;

        }
        #endregion
		
        #region Constructor

        private RequestServiceInfoList()
        { /* require use of factory method */ }



        #endregion




        #region Factory Methods

        public static RequestServiceInfoList GetInfoList(Int32 requestID)
        {
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RequestServiceInfoList"));
				
            // An Int32 criteria makes the data portal choose DataPortal_Fetch(Int32), which
            // filters by request ID alone.
            return DataPortal.Fetch<RequestServiceInfoList>(requestID);
        }

        public static RequestServiceInfoList GetInfoListByRequestID(Int32 requestID, bool isPending)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RequestServiceInfoList"));

            // A RequestIDCriteria makes the data portal choose the
            // DataPortal_Fetch(RequestIDCriteria) overload, which also passes the pending flag.
            return DataPortal.Fetch<RequestServiceInfoList>(new RequestIDCriteria(requestID, isPending));
        }

        #endregion


        #region Data Access Methods

        #region Fetch
        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            // Events are turned off and IsReadOnly is lifted so rows can be added, and both are
            // restored once the reader has been drained.
            this.RaiseListChangedEvents = false;
            // turn off list checks
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RequestServiceGet"))
                {
                    // Only @p_RequestID is sent and @p_IsPending is left out; the
                    // RequestIDCriteria overload sends both.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RequestID", criteria));

                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // One RequestServiceInfo is added per row, and zero rows give an empty
                        // list without an exception.
                        while (reader.Read())
                        {
                            Add(new RequestServiceInfo(reader));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(RequestIDCriteria criteria)
        {
            // Same setup as the Int32 overload: events off and the list writable while rows are
            // added.
            this.RaiseListChangedEvents = false;
            // turn off list checks
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RequestServiceGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RequestID", criteria.RequestID));
                    // The pending flag is the only difference from the Int32 overload, which runs
                    // the same procedure.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsPending", criteria.IsPending));
                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (reader.Read())
                        {
                            Add(new RequestServiceInfo(reader));
                        }
                    }
                }
            }

            // Read-only is restored before events resume, matching the other overload.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion

        #region Nested Classes

        /// <summary>
        /// Criteria for data portal.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly Int32? _maintShopID;
            private readonly Boolean _isPending;

            public Int32? MaintShopID
            {
                get { return _maintShopID; }
            }
            public Boolean IsPending
            {
                get { return _isPending; }
            }

            public Criteria(Int32? maintShopID, Boolean isPending)
            {
                _maintShopID = maintShopID;
                _isPending = isPending;
            }
        }

        /// <summary>
        /// Carries the request ID and pending flag from GetInfoListByRequestID; its type is what
        /// makes the data portal select the matching DataPortal_Fetch overload.
        /// </summary>
        [Serializable()]
        private class RequestIDCriteria
        {
            private readonly Int32 _requestID;
            private readonly Boolean _isPending;

            public Int32 RequestID
            {
                get { return _requestID; }
            }
            public Boolean IsPending
            {
                get { return _isPending; }
            }

            public RequestIDCriteria(Int32 requestID, Boolean isPending)
            {
                _requestID = requestID;
                _isPending = isPending;
            }
        }


        #endregion
    }
}
