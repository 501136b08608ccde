/*
 * Loads the attachment entries of one vendor into a read-only CSLA list. GetInfoList checks
 * CanGetObject and then asks the data portal for the list. DataPortal_Fetch runs stored procedure
 * faster.VendorAttachmentGet with the vendor ID and builds one VendorAttachmentInfo from each
 * returned row.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Security;
using Csla.Data;

namespace FASTER.BusinessInfo.Vendor
{
    [Serializable()]
    public class VendorAttachmentInfoList : ReadOnlyListBase<VendorAttachmentInfoList, VendorAttachmentInfo>
    {
        private VendorAttachmentInfoList() { }


        /// <summary>
        /// Grants view permission without conditions. GetInfoList consults it before any database
        /// work is started.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static VendorAttachmentInfoList GetInfoList(int vendorID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorAttachmentInfoList"));

            return DataPortal.Fetch<VendorAttachmentInfoList>(new object[] { vendorID });
        }

        /// <summary>
        /// Both flags are lowered before Add because a read-only CSLA list rejects additions, and
        /// muting change events avoids one notification per row. The flags are restored only after
        /// the reader is drained. A vendor with no rows yields an empty list rather than an error.
        /// </summary>
        protected void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaManager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.VendorAttachmentGet"))
                {
                    cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_VendorID", criteria));
                    using (NullableDataReader dataReader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dataReader.Read())
                        {
                            VendorAttachmentInfo item = new VendorAttachmentInfo(dataReader);
                            Add(item);
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
