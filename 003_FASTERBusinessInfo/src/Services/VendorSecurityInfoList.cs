using System;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Services
{
    /// <summary>
    /// VendorSecurityInfoList (read only list).<br/>
    /// This is a generated <see cref="VendorSecurityInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a root collection.
    /// </remarks>
    [Serializable]
    public class VendorSecurityInfoList : ReadOnlyListBase<VendorSecurityInfoList, VendorSecurityInfo>
    {
        #region Factory Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="VendorSecurityInfoList"/> class.
        /// </summary>
        /// <remarks>
        /// Do not use to create a Csla object. Use factory methods instead.
        /// </remarks>
        public VendorSecurityInfoList()
        {
            // Use factory methods and do not use direct creation.
        }
        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {

            return true;
        }
        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <returns></returns>
        public static VendorSecurityInfoList GetInfoList()
        {
            if (!VendorSecurityInfoList.CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorSecurityInfoList"));

            // Passing no criteria routes to the parameterless DataPortal_Fetch, which loads every
            // row the procedure returns.
            return DataPortal.Fetch<VendorSecurityInfoList>();



        }
        /// <summary>
        /// Gets the info list by vendorID.
        /// </summary>
        /// <param name="vendorID">The vendor ID.</param>
        /// <returns></returns>
        public static VendorSecurityInfoList GetInfoList(int vendorID)
        {
            if (!VendorSecurityInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorSecurityInfoList"));

            // Unlike VendorSecurityInfo.GetInfo(int), the int here is a vendor ID, and it is sent
            // to a different procedure.
            return DataPortal.Fetch<VendorSecurityInfoList>(vendorID);
        }
        #endregion

        #region Data Access Portal
        /// <summary>
        /// Fetchs this instance.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Events are suppressed and the lock is lifted so that Add is allowed during the load.
            // Both are restored after the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // No parameters are added, so the procedure runs with its own defaults and the
                // list holds whatever it returns unfiltered.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.VendorSecurityGet"))
                {


                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // No rows give an empty list, not an error.
                        while (dr.Read())
                        {
                            Add(new VendorSecurityInfo(dr));
                        }

                    }

                }
            }



            // The list is read-only again once loaded. Callers can't add or remove items
            // afterwards.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Fetchs the specified criteria.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // This uses WebService.VendorGet, not VendorSecurityGet. Its rows must still carry
                // every column that VendorSecurityInfo.Fetch reads, or construction throws.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.VendorGet"))
                {


                    // The parameter is @p_VendorID, so the list holds all security accounts for
                    // one vendor.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new VendorSecurityInfo(dr));
                        }

                    }

                }
            }

            // This is restored only when loading completes. If loading throws, the fetch fails and
            // no list is returned.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        #endregion

    }
}
