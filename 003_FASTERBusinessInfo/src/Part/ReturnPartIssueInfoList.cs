/*
 * Loads read-only lists of ReturnPartIssueInfo rows through the CSLA data portal. Each public
 * GetInfoList overload checks CanGetObject and then calls DataPortal.Fetch. The portal builds the
 * list through the private constructor and runs the DataPortal_Fetch overload whose parameter
 * matches the call. With no argument it reads the whole set from Inventory.ReturnPartIssueGet;
 * with a ReturnPartIssueSearchCriteria it reads Inventory.ReturnPartIssueAllSearchGet. Both
 * fetches open the list for adding, add one item per reader row, then lock it again.
 */
using System;
using System.Security.Principal;

using Csla;
using Csla.Data;
using Csla.Security;

using FASTER.Application.Common;
using System.Security;
using System.Data.SqlClient;
using System.Data;



namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class ReturnPartIssueInfoList : ReadOnlyListBase<ReturnPartIssueInfoList, ReturnPartIssueInfo>
    {
        #region  Constructor 


        /// <summary>
        /// Private so instances come only from DataPortal.Fetch in the factory methods; CSLA
        /// creates the object by reflection and then runs the matching DataPortal_Fetch.
        /// </summary>
        private ReturnPartIssueInfoList()
        { /* require use of factory method */ }

        #endregion

        #region  Factory Methods 


        /// <summary>
        /// Returns true unconditionally, so the guards in both GetInfoList overloads let every
        /// caller through to the data portal.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static ReturnPartIssueInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(
                string.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnPartIssueInfoList"));

            return DataPortal.Fetch<ReturnPartIssueInfoList>();
        }

        public static ReturnPartIssueInfoList GetInfoList(ReturnPartIssueSearchCriteria returnPartIssueSearchCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(
                string.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnPartIssueInfoList"));

            // The type of the argument passed here is what routes the portal to the
            // DataPortal_Fetch overload that takes ReturnPartIssueSearchCriteria.
            return DataPortal.Fetch<ReturnPartIssueInfoList>(returnPartIssueSearchCriteria);
        }

        #endregion

        #region  Data Access 


        #region  Fetch 


        private void DataPortal_Fetch()
        {
            //full list
            this.RaiseListChangedEvents = false;
            // ReadOnlyListBase refuses Add while IsReadOnly is true, so the flag is lowered for
            // the load. List-changed events are switched off first so bound controls see no event
            // per added row.
            this.IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnPartIssueGet"))
                {
                    using(var rdr = new NullableDataReader(cmd.ExecuteReader()))
	                {
		                while(rdr.Read())
                        {
                            // Each row becomes one item, built from the reader while it is
                            // positioned on that row; the while loop alone advances the reader.
                            this.Add(new ReturnPartIssueInfo(rdr));
                        }
		            }
                }
            }

            // Read-only is restored before events are turned back on, the reverse of the setup
            // order.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(ReturnPartIssueSearchCriteria returnPartIssueSearchCriteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnPartIssueAllSearchGet"))
                {
                    // Every criteria property is sent as a named stored-procedure parameter.
                    // DateStart and DateEnd are already passed through Function.ToUtc by their
                    // getters, so the raw values held in the criteria object are never sent.
                    cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", returnPartIssueSearchCriteria.DocumentID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ExactMatch", returnPartIssueSearchCriteria.ExactMatch));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Storeroom", returnPartIssueSearchCriteria.Storeroom));
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartNumber", returnPartIssueSearchCriteria.PartNumber));
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartName", returnPartIssueSearchCriteria.PartName));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReturnStartDate", returnPartIssueSearchCriteria.DateStart));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReturnEndDate", returnPartIssueSearchCriteria.DateEnd));
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorID", returnPartIssueSearchCriteria.VendorID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IncludePartWaiting", returnPartIssueSearchCriteria.IncludePartWaiting));
                    // The procedure also receives the current user's ID from
                    // Function.GetCurrentUserID, which is not part of the criteria object.
                    cmd.Parameters.Add(cm.CreateParameter("@p_UserID", 
                        Function.GetCurrentUserID()));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            this.Add(new ReturnPartIssueInfo(rdr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }



        #endregion

        #endregion
    }
}
