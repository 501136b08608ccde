/*
 * Loads payable records into a read-only list, either all of them or only those matching one
 * payable ID. Each factory checks CanGetObject and hands its criteria to the data portal, which
 * calls the DataPortal_Fetch overload with the matching signature. Both overloads run the same
 * stored procedure and turn each reader row into a PayableInfo through that type's internal reader
 * constructor. That constructor reads the PayableID, CreatedUserID and CreatedDate columns from
 * this procedure's result.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;
using Csla.Data;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Read-only list of PayableInfoList
    /// </summary>
    [Serializable()]    
    public class PayableInfoList : ReadOnlyListBase<PayableInfoList, PayableInfo>
    {
        #region Factory Methods

        private PayableInfoList()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Returns whether the user can view this object
        /// </summary>
        /// <returns>Boolean indicating whether the user is permitted to view this object</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns list of PayableInfoList
        /// </summary>
        /// <returns>PayableInfoList</returns>
        public static PayableInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "PayableInfoList"));

            // Without criteria, the data portal runs the parameterless DataPortal_Fetch, so no ID
            // filter is sent.
            return DataPortal.Fetch<PayableInfoList>();
        }

        /// <summary>
        /// Returns list of PayableInfoList
        /// </summary>
        /// <returns>PayableInfoList</returns>
        public static PayableInfoList GetInfoList(int payableID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "PayableInfoList"));

            // The ID goes to DataPortal_Fetch(int) as @p_PayableID. The result is still a list,
            // holding one item per returned row, possibly none.
            return DataPortal.Fetch<PayableInfoList>(payableID);
        }
        #endregion

        #region Data Access
        
        private void DataPortal_Fetch()
        {
            // Add on a ReadOnlyListBase is refused while IsReadOnly is true, so the list is
            // unlocked and change events silenced for the load; both flags are restored at the
            // end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.PayableGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // One PayableInfo is added per row, so an empty result yields an empty
                            // list.
                            Add(new PayableInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.PayableGet"))
                {
                    cw.Parameters.Add(cm.CreateParameter("@p_PayableID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new PayableInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }      
        #endregion
    }
}
