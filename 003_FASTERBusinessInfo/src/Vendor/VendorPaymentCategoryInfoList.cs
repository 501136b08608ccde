/*
 * Loads a read-only list of vendor payment category rows, building each item with the item's
 * internal reader constructor. GetInfoList with no arguments takes every row the stored procedure
 * returns, while the three-argument form sends only the filters that are greater than zero. Both
 * fetches unlock the list and mute change events while adding items, then lock it again.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// VendorPaymentCategoryInfoList (read only object).<br/>
    /// This is a generated <see cref="VendorPaymentCategoryInfoList"/> BusinessInfo.
    /// </summary>
    [Serializable()]
    public class VendorPaymentCategoryInfoList : ReadOnlyListBase<VendorPaymentCategoryInfoList, VendorPaymentCategoryInfo>
    {
        #region Constructor

        /// <summary>
        /// Instances come only from the data portal through GetInfoList.
        /// </summary>
        private VendorPaymentCategoryInfoList() { }

        #endregion

        #region Data Access

        /// <summary>
        /// Check whether the user has the permission or the right to get the list
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true for every caller, so neither GetInfoList overload throws its
            // SecurityException.
            return true;
        }

        #region Criteria
        [Serializable()]
        private class Criteria : CriteriaBase<Criteria>
        {
            /// <summary>
            /// Zero or negative means no filter; DataPortal_Fetch(Criteria) sends only positive
            /// values.
            /// </summary>
            private readonly int _vendorID; //Default value is 0
            private readonly int _paymentCategoryID; //Default value is 0
            private readonly int _paymentTypeID; //Default value is 0

            public int VendorID
            {
                get { return _vendorID; }
            }

            public int PaymentCategoryID
            {
                get { return _paymentCategoryID; }
            }

            public int PaymentTypeID
            {
                get { return _paymentTypeID; }
            }
            
            public Criteria(int vendorID, int paymentCategoryID, int paymentTypeID)
            {
                _vendorID = vendorID;
                _paymentCategoryID = paymentCategoryID;
                _paymentTypeID = paymentTypeID;
            }
        } 
        #endregion

        /// <summary>
        /// Gets the object identified by the criteria.
        /// </summary>
        /// <param name="vendorID">The VendorID parameter of the VendorPaymentCategoryInfoList to fetch.</param>
        /// <param name="paymentCategoryID">The PaymentCategoryID parameter of the VendorPaymentCategoryInfoList to fetch.</param>
        /// <param name="paymentTypeID">The PaymentTypeID parameter of the VendorPaymentCategoryInfoList to fetch.</param>
        public static VendorPaymentCategoryInfoList GetInfoList(int vendorID, int paymentCategoryID, int paymentTypeID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(VendorPaymentCategoryInfoList).Name));
            }

            // The data portal routes this Criteria to DataPortal_Fetch(Criteria).
            return DataPortal.Fetch<VendorPaymentCategoryInfoList>(new Criteria(vendorID, paymentCategoryID, paymentTypeID));
        }

        /// <summary>
        /// Gets the object identified by no criteria.
        /// </summary>
        public static VendorPaymentCategoryInfoList GetInfoList()
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(VendorPaymentCategoryInfoList).Name));
            }

            // With no criteria the data portal calls the parameterless DataPortal_Fetch.
            return DataPortal.Fetch<VendorPaymentCategoryInfoList>();
        }

        /// <summary>
        /// Fetch all categories under VendorPaymentCategoryInfoList
        /// </summary>
        private void DataPortal_Fetch()
        {
            // A ReadOnlyListBase blocks Add while IsReadOnly is true, so it is lifted for the
            // load. Change events are held off so bound controls are not notified once per row.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.VendorPaymentCategoryGet"))
            {
                // No parameters are added here, so every filter is left to the procedure.
                using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        // Each row goes to the item's reader constructor, which reads the current
                        // row without advancing the reader.
                        this.Add(new VendorPaymentCategoryInfo(dr));
                    }
                }
            }

            // Lock and events are restored in reverse order once the reader and connection are
            // disposed.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetch all categories under VendorPaymentCategoryInfoList by criteria
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.VendorPaymentCategoryGet"))
            {
                // Only positive IDs become parameters. Example: (5, 0, 2) sends @p_VendorID = 5
                // and @p_PaymentTypeID = 2 and leaves the payment category out.
                if (criteria.VendorID > 0)
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", criteria.VendorID));
                }
                if (criteria.PaymentCategoryID > 0)
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentCategoryID", criteria.PaymentCategoryID));
                }
                if (criteria.PaymentTypeID > 0)
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentTypeID", criteria.PaymentTypeID));
                }
                
                using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        this.Add(new VendorPaymentCategoryInfo(dr));
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
