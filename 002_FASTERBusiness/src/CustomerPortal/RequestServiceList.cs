/*
 * Holds a list of request-service links, loaded by running RequestServiceGet with four optional
 * filters. Each returned row becomes a RequestService built straight from the reader, so loaded
 * items start as existing records. The list marks itself as a child, so parent saves decide
 * whether each item is inserted or updated. New items are added through an overload that builds a
 * fresh RequestService from plain values.
 */
using FASTER.Application.Common;
using ExceptionResources = FASTER.Application.Common.ExceptionResources;
using Csla;
using System;
using System.Security;
using System.Data;

using Collection = System.Collections.ObjectModel.Collection<FASTER.Business.CustomerPortal.RequestService>;

namespace FASTER.Business.CustomerPortal
{
    [Serializable()]
    public class RequestServiceList : BusinessListBase<RequestServiceList, RequestService>
    {
        #region " Constructor "

        /// <summary>
        /// Runs for every instance, including one returned by the root-style DataPortal.Fetch
        /// below, so the list always reports itself as a child.
        /// </summary>
        private RequestServiceList()
        {
            MarkAsChild();
        }

        #endregion " Constructor "

        #region " Security "

        public static bool CanGetObject()
        {
            return true;
        }
        #endregion " Security "

        #region " Factory Methods "

        /// <summary>
        /// Returns an empty list; items are then added through Add.
        /// </summary>
        internal static RequestServiceList NewRequestServiceList()
        {
            return DataPortal.CreateChild<RequestServiceList>();
        }

        /// <summary>
        /// Each filter is passed to the procedure as given, null included, so a null filter sends a
        /// null parameter value.
        /// </summary>
        [Serializable] private class Criteria
        {
            private readonly int? _requestID;
            public int? RequestID { get { return _requestID; } }

            private readonly int? _repairRequestID;
            public int? RepairRequestID { get { return _repairRequestID; } }

            private readonly int? _assetID;
            public int? AssetID { get { return _assetID; } }

            private readonly bool? _isPending;
            public bool? IsPending { get { return _isPending; } }

            public Criteria(int? requestID, int? repairRequestID, int? assetID, bool? isPending)
            {
                _requestID = requestID;
                _repairRequestID = repairRequestID;
                _assetID = assetID;
                _isPending = isPending;
            }
        }   

        /// <summary>
        /// Get a RequestServiceList
        /// </summary>
        internal static RequestServiceList GetRequestServiceList(int? requestID, int? repairRequestID, int? assetID, bool? isPending)
        {
            Logger.Info("RequestServiceList GetRequestServiceList");
            // CanGetObject always returns true here, so this guard does not throw as written.
            if (!CanGetObject()) throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RequestServiceList"));
            return DataPortal.Fetch<RequestServiceList>(new Criteria(requestID, repairRequestID, assetID, isPending));
        }

        #endregion " Factory Methods "

        #region " Data Access "
        private void DataPortal_Fetch(Criteria criteria)
        {
            Logger.Info("RequestServiceList DataPortal_Fetch");
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RequestServiceGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RequestID", criteria.RequestID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairRequestID", criteria.RepairRequestID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsPending", criteria.IsPending));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            // Each item is filled from the current row and marked old, so only
                            // later edits make it dirty.
                            this.Add(RequestService.NewRequestService(rdr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// The new item goes through the property setters, so a requestID below 1 leaves it invalid
        /// under the minimum-value rule. It is still new, so the parent save inserts it and
        /// replaces its request ID with the parent's.
        /// </summary>
        public void Add(int requestID, int? repairRequestID, bool isPending)
        {
            RequestService request = RequestService.NewRequestService();
            request.RequestID = requestID;
            request.RepairRequestID = repairRequestID;
            request.IsPending = isPending;

            Add(request);
        }

        #endregion " Data Access "
    }
}
