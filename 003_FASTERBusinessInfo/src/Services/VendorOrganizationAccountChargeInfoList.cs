using System;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Services
{
    /// <summary>
    /// VendorOrganizationAccountChargeInfoList (read only list).<br/>
    /// This is a generated <see cref="VendorOrganizationAccountChargeInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a root collection.
    /// </remarks>
    [Serializable]
    public class VendorOrganizationAccountChargeInfoList : ReadOnlyListBase<VendorOrganizationAccountChargeInfoList, VendorOrganizationAccountChargeInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VendorOrganizationAccountChargeInfoList"/> class.
        /// </summary>
        /// <remarks>
        /// Do not use to create a Csla object. Use factory methods instead.
        /// </remarks>
        public VendorOrganizationAccountChargeInfoList()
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
        #region Factory Methods


        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <param name="vendorSecurityID">The vendor security ID.</param>
        /// <returns></returns>
        public static VendorOrganizationAccountChargeInfoList GetInfoList(int vendorSecurityID)
        {
            // Always passes while CanGetObject returns true, but it is kept so the list follows
            // the same permission pattern as the single object.
            if (!VendorOrganizationAccountChargeInfoList.CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorOrganizationAccountChargeInfoList"));

            // The int argument routes to DataPortal_Fetch(Int32). Both the list and the single
            // object use the same procedure for this vendor.
            return DataPortal.Fetch<VendorOrganizationAccountChargeInfoList>(vendorSecurityID);



        }

        #endregion

        #region Data Access Portal

        /// <summary>
        /// Fetchs the specified criteria.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            // List-changed events are suppressed and the read-only lock is lifted so that Add can
            // be called while loading. Without this, Add on the read-only list would be rejected.
            RaiseListChangedEvents = false;
            IsReadOnly = false;


            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.VendorOrganizationAccountChargeGet"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // No rows give an empty list, not an exception, unlike the single-object
                        // fetch.
                        while (dr.Read())
                        {
                            // Each row becomes one item through the internal reader constructor.
                            // The loop advances the reader, and the item only reads the current
                            // row.
                            Add(new VendorOrganizationAccountChargeInfo(dr));
                        }

                    }

                }
            }

            // The lock and events are restored only on the normal path. If the reader throws, the
            // fetch fails and no list is returned.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion





    }
}
