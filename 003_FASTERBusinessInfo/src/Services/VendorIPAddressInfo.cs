/*
 * Loads a single vendor IP address record from WebService.IPAddressGet into a read-only CSLA
 * object. GetInfo sends the vendor security ID through the data portal to DataPortal_Fetch(Int32),
 * which keeps only the first row the procedure returns. The internal reader constructor lets
 * VendorIPAddressInfoList build items from its rows using the same Fetch.
 */
using System;
using System.Security;
using System.Security.Principal;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Services
{
    [Serializable]
    public class VendorIPAddressInfo : ReadOnlyBase<VendorIPAddressInfo>
    {
        #region Attribute(s)
        private static readonly PropertyInfo<int> IPAddressIDProperty = RegisterProperty<int>(c => c.IPAddressID);
        private static readonly PropertyInfo<string> IPAddressProperty = RegisterProperty<string>(c => c.IPAddress);
        private static readonly PropertyInfo<int> VendorSecurityIDProperty = RegisterProperty<int>(c => c.VendorSecurityID);
        #endregion

        #region Property(s)
        public int IPAddressID
        {
            get { return GetProperty(IPAddressIDProperty); }
        }
        public string IPAddress
        {
            get { return GetProperty(IPAddressProperty); }
        }
        public int VendorSecurityID
        {
            get { return GetProperty(VendorSecurityIDProperty); }
        }
        #endregion

        #region Constructor
        private VendorIPAddressInfo()
        {
            /* Require use of factory methods */
        }

        /// <summary>
        /// Fills the item from the reader's current row. The list class calls it after each
        /// successful Read.
        /// </summary>
        internal VendorIPAddressInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Factory Methods
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so GetInfo always reaches the data portal.
            return true;
        }
        /// <summary>
        /// The argument is a vendor security ID, not an IP address ID, so the result is whichever
        /// matching row the procedure returns first.
        /// </summary>
        public static VendorIPAddressInfo GetInfo(int vendorSecurityID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IPAddressIDInfo"));

            return DataPortal.Fetch<VendorIPAddressInfo>(vendorSecurityID);
        }
        #endregion

        #region Data Access Methods
        #region GetInfo
        private void DataPortal_Fetch(Int32 criteria)
        {
            using (var cmg = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper command = cmg.CreateCommand(CommandType.StoredProcedure, "WebService.IPAddressGet"))
            {
                command.Parameters.Add(cmg.CreateParameter("@p_VendorSecurityID", criteria));

                using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                {
                    // Rows after the first are ignored. If no row comes back, a
                    // DataPortalException is thrown with the IPAddressInfoGet resource text.
                    if (reader.Read())
                        Fetch(reader);
                    else
                        throw new DataPortalException(FASTER.Application.Common.ExceptionResources.IPAddressInfoGet, this);
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            // All three columns are read with the non-nullable getters.
            LoadProperty(IPAddressIDProperty, dr.GetInt32("IPAddressID"));
            LoadProperty(IPAddressProperty, dr.GetString("IPAddress"));
            LoadProperty(VendorSecurityIDProperty, dr.GetInt32("VendorSecurityID"));
        }
        #endregion
        #endregion
    }
}
