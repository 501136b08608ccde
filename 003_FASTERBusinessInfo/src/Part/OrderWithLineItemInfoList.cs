using System;
using System.Data;
using System.Security.Permissions;

using FASTER.Application.Common;

using Csla;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// OrderWithLineItemInfoList (read only list).<br/>
    /// </summary>
    [Serializable()]
    public class OrderWithLineItemInfoList : ReadOnlyListBase<OrderWithLineItemInfoList, OrderWithLineItemInfo>
    {
        #region Authorization Rules


        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can retrieve the object
        /// </summary>
        /// <returns>A value indicating if the user can get the object</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Loads a `OrderWithLineItemInfoList` collection.
        /// </summary>
        public static OrderWithLineItemInfoList GetInfoList(int vendorID, int? purchaseOrderID, int? creditCardID, int? orderID)
        {
            // The exception names OrderInfoList rather than this class, so the message will read
            // that way.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "OrderInfoList"));

            return DataPortal.Fetch<OrderWithLineItemInfoList>(new Criteria(vendorID, purchaseOrderID, creditCardID, orderID));
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initialize a <see cref="OrderWithLineItemInfoList"/> object instance.
        /// </summary>
        private OrderWithLineItemInfoList()
        {
            // Prevent direct creation
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(Criteria criteria)
        {
            // set a flag that disables the raising of ListChanged events
            RaiseListChangedEvents = false;

            // The read-only lock has to be lifted before Add and restored after the loop, the same
            // pattern the other lists follow.
            IsReadOnly = false; 

            // All four criteria go out as parameters, including the null ones, unlike the invoice
            // list, which leaves out the null filters.
            using (ZennotiaConnectionManager com = ZennotiaConnectionManager.GetMultiTennantManager())
            {
            using (CommandWrapper cmd = com.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderWithLineItemGet"))
            {
                cmd.Parameters.Add(com.CreateParameter("@p_VendorID", criteria.VendorID));
                // The handling of a null value passed in here belongs to CreateParameter, which is
                // not shown.
                cmd.Parameters.Add(com.CreateParameter("@p_PurchaseOrderID", criteria.PurchaseOrderID));
                cmd.Parameters.Add(com.CreateParameter("@p_CreditCardID",  criteria.CreditCardID));
                cmd.Parameters.Add(com.CreateParameter("@p_OrderID",  criteria.OrderID));
                
                using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (rdr.Read())
                    {
                            Add(new OrderWithLineItemInfo(rdr));
                    }
                } //using
            } //using
            } //using

            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        #endregion

        #region Nested classes

        /// <summary>
        /// Criteria for <see cref="OrderWithLineItemInfoList"/> creation.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _vendorID;
            private readonly int? _purchaseOrderID;
            private readonly int? _creditCardID;
            private readonly int? _orderID;

            public int VendorID { get { return _vendorID; } }
            public int? PurchaseOrderID { get { return _purchaseOrderID; } }
            public int? CreditCardID { get { return _creditCardID; } }
            public int? OrderID { get { return _orderID; } }
            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            public Criteria(int vendorID, int? purchaseOrderID, int? creditCardID, int? orderID)
            {
                _vendorID = vendorID;
                _purchaseOrderID = purchaseOrderID;
                _creditCardID = creditCardID;
                _orderID = orderID;
            }
        }
        #endregion
    }
}
