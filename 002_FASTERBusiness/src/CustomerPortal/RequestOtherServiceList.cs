/*
 * Holds the RequestOtherService items for requests, as a child collection. The private constructor
 * marks every instance as a child, including those produced by DataPortal.Fetch. Both fetch
 * overloads call the same procedure and build one item per row through
 * RequestOtherService.NewRequestOtherService(rdr), so loaded items arrive marked old.
 * Add(requestID, otherServiceDesc, isPending) appends a freshly created child item for later
 * insertion.
 */
using System;
using Csla;
using Csla.Data;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Business.CustomerPortal
{
    [Serializable()]
    public class RequestOtherServiceList : BusinessListBase<RequestOtherServiceList, RequestOtherService>
    {
        #region Factory Methods

        #region Constructors
        private RequestOtherServiceList()
        {
            // Because every instance is a child, even a list returned by the Fetch-based factories
            // cannot be saved on its own. It is saved through its parent.
            MarkAsChild();
        }
        #endregion
        internal static RequestOtherServiceList NewRequestOtherServiceList()
        {
            return DataPortal.CreateChild<RequestOtherServiceList>();
        }

        internal static RequestOtherServiceList GetRequestOtherServiceList(int requestID)
        {
            // Uses DataPortal.Fetch rather than FetchChild, so DataPortal_Fetch(int) below does
            // the loading.
            return DataPortal.Fetch<RequestOtherServiceList>(requestID);
        }
        public static RequestOtherServiceList GetRequestOtherServiceList()
        {
            return DataPortal.Fetch<RequestOtherServiceList>();
        }
        private void DataPortal_Fetch(int criteria)
        {
            // ListChanged events are suppressed while rows are added, so listeners do not get one
            // event per item. They are switched back on after the reader is done.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RequestOtherServiceGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RequestID", criteria));
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(RequestOtherService.NewRequestOtherService(rdr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RequestOtherServiceGet"))
                {
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(RequestOtherService.NewRequestOtherService(rdr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion

        /// <summary>
        /// The item comes from CreateChild, so it is new and goes through Child_Insert when the
        /// list is saved with its parent. Child_Insert replaces the requestID given here with the
        /// parent's key.
        /// </summary>
        public void Add(int requestID, string otherServiceDesc, bool isPending)
        {
            RequestOtherService newEntity = Csla.DataPortal.CreateChild<RequestOtherService>();
            newEntity.RequestID = requestID;
            newEntity.OtherServiceDesc = otherServiceDesc;
            newEntity.IsPending = isPending;
            Add(newEntity);
        }
    }


}
