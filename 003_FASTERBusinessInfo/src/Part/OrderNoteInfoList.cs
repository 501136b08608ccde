/*
 * Loads every note of one order as a read-only list. GetInfoList passes the order id as a bare
 * int, and DataPortal_Fetch runs Inventory.OrderNoteGet with @p_OrderID, wrapping each row in an
 * OrderNoteInfo. The list is unlocked, with change events muted, only while rows are added.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class OrderNoteInfoList : ReadOnlyListBase<OrderNoteInfoList, OrderNoteInfo>
    {
        #region Constructor

        private OrderNoteInfoList() { }

        #endregion

        #region Methods

        /// <summary>
        /// Always returns true, so GetInfoList never throws its SecurityException as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;

        }
        #endregion

        #region Factory Methods

        public static OrderNoteInfoList GetInfoList(int orderID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
     string.Format(ExceptionResources.ObjectViewNotAllowed, "OrderNoteInfoList"));
            return DataPortal.Fetch<OrderNoteInfoList>(orderID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Load an OrderNoteInfoList collection
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Muting events avoids one notification per added note. Clearing IsReadOnly lets Add
            // succeed while loading.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manger = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cm = manger.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderNoteGet") )
                {
                    cm.Parameters.Add(manger.CreateParameter("@p_OrderID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each note is built from the current row, and its constructor also
                            // performs the cached person lookup for the creator's name.
                            OrderNoteInfo info = new OrderNoteInfo(dr);
                            Add(info);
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
