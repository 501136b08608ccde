using System;
using System.Linq;
using System.Text;
using Csla;
using FASTER.Application.Common;
namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOOrderDeliveryStatusInfo (read only object).<br/>
    /// This is a generated <see cref="IXLATOOrderDeliveryStatusInfo"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is an item of <see cref="IXLATOOrderDeliveryStatusInfoList"/> collection.
    /// </remarks>
    [Serializable()]
    public class IXLATOOrderDeliveryStatusInfo : ReadOnlyBase<IXLATOOrderDeliveryStatusInfo>
    {

        #region Properties

        /// <summary>
        /// Maintains metadata about <see cref="OrderDeliveryStatusID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> OrderDeliveryStatusIDProperty = RegisterProperty<int>(typeof(IXLATOOrderDeliveryStatusInfo), new PropertyInfo<int>("OrderDeliveryStatusID", "Order Delivery Status ID"));
        /// <summary>
        /// Gets the Order Delivery Status ID.
        /// </summary>
        /// <value>The Order Delivery Status ID.</value>
        public int OrderDeliveryStatusID
        {
            get { return GetProperty(OrderDeliveryStatusIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OrderDeliveryStatus"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> OrderDeliveryStatusProperty = RegisterProperty<string>(typeof(IXLATOOrderDeliveryStatusInfo), new PropertyInfo<string>("OrderDeliveryStatus", "Order Delivery Status"));
        /// <summary>
        /// Gets the Order Delivery Status.
        /// </summary>
        /// <value>The Order Delivery Status.</value>
        public string OrderDeliveryStatus
        {
            get { return GetProperty(OrderDeliveryStatusProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OrderDeliveryStatusEx"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> OrderDeliveryStatusExProperty = RegisterProperty<string>(typeof(IXLATOOrderDeliveryStatusInfo), new PropertyInfo<string>("OrderDeliveryStatusEx", "Order Delivery Status Extended"));
        /// <summary>
        /// Gets the Order Delivery Status Extended.
        /// </summary>
        /// <value>The Order Delivery Status Extended.</value>
        public string OrderDeliveryStatusEx
        {
            get { return GetProperty(OrderDeliveryStatusExProperty); }
        }
        #endregion
        #region Factory Methods

        private IXLATOOrderDeliveryStatusInfo()
        {
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOOrderDeliveryStatusInfo"/> object from the passed <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal IXLATOOrderDeliveryStatusInfo(NullableDataReader dr)
        {

            Fetch(dr);
        }
        #endregion
        #region Overrides

        /// <summary>
        /// Returns the business object identifier.
        /// </summary>
        protected override object GetIdValue()
        {
            // Identity is the OrderDeliveryStatusID, so instances with the same ID count as the
            // same business object.
            return ReadProperty<int>(OrderDeliveryStatusIDProperty);
        }
        #endregion
        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {

            return true;

        }

        #endregion
        #region Factory Methods

        /// <summary>
        /// Factory method. Gets a read only <see cref="IXLATOOrderDeliveryStatusInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="orderDeliveryStatusID">The OrderDeliveryStatusID parameter of the IXLATOOrderDeliveryStatusInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="IXLATOOrderDeliveryStatusInfo"/> object.</returns>
        public static IXLATOOrderDeliveryStatusInfo GetInfo(int orderDeliveryStatusID)
        {

            if (!CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOOrderDeliveryStatusInfo"));

            // Only lookup by ID exists for delivery statuses; there is no description overload.
            return DataPortal.Fetch<IXLATOOrderDeliveryStatusInfo>(orderDeliveryStatusID);
        }

        /// <summary>
        /// Loads a <see cref="IXLATOOrderDeliveryStatusInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Order Delivery Status ID.</param>
        private void DataPortal_Fetch(int criteria)
        {


            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOOrderDeliveryStatusGet"))
                {
                    // Only the ID parameter is sent; the list fetch calls the same procedure with
                    // none, so a missing ID must return every row.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_OrderDeliveryStatusID", criteria));
                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; an unknown ID raises a DataPortalException.
                        if (dr.Read())
                        {

                            Fetch(dr);
                        }
                        else

                            // Fetch Error
                            throw new DataPortalException(ExceptionResources.IXLATOOrderDeliveryStatusInfoGet, this);


                    }

                }

            }

        }

        #endregion
        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATOOrderDeliveryStatusInfo"/> object from the passed <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader dr)
        {

            // Load properties.
            LoadProperty(OrderDeliveryStatusIDProperty, dr.GetInt32("OrderDeliveryStatusID"));
            LoadProperty(OrderDeliveryStatusProperty, dr.GetString("OrderDeliveryStatus"));
            // Must follow the two loads above since it reads them back; ID 2 with status "Shipped"
            // gives "2 [Shipped]".
            LoadProperty(OrderDeliveryStatusExProperty, string.Format("{0} [{1}]", ReadProperty(OrderDeliveryStatusIDProperty), ReadProperty(OrderDeliveryStatusProperty)));
        }

        #endregion

    }
}
