using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Wrapper for collection of AssetAttachmentInfo.
    /// This class represents a collection of AssetAttachmentInfo.
    /// </summary>
    [Serializable()]
    public class AssetAttachmentInfoList : ReadOnlyListBase<AssetAttachmentInfoList, AssetAttachmentInfo>
    {

        #region Static Methods

        /// <summary>
        /// Checks whether user has permission to view this info.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns instance of AssetAttachmentInfoList with attachment data based on the asset id.
        /// </summary>
        /// <param name="assetID">The asset id for the attachment data to be retrieved</param>
        /// <returns>instance of the AssetAttachmentInfoList</returns>
        public static AssetAttachmentInfoList GetInfoList(Int32 assetID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetAttachmentInfoList"));
            }

            // Loads all attachments for one asset. CanGetObject always returns true, so this check
            // never blocks a caller.
            return DataPortal.Fetch<AssetAttachmentInfoList>(assetID);
        }

        #endregion //End - Static Methods

        #region Constructor and Data Access

        /// <summary>
        /// Hides default constructor.
        /// </summary>
        private AssetAttachmentInfoList()
        {
            /* force use of factory methods */
        }

        /// <summary>
        /// Retrieve all AssetAttachmentInfoList information from database.
        /// </summary>
        protected void DataPortal_Fetch(int criteria)
        {
            // Events stay off and the list is writable only while it is filled. Both are restored
            // after the reader closes.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetAttachmentGet"))
                {
                    // Filters by asset ID. Each row goes through the same Fetch as a single
                    // attachment, so image and GUID-name rules apply here too.
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // An asset with no attachments yields an empty list, not an exception.
                        while (rdr.Read())
                        {
                            AssetAttachmentInfo info = new AssetAttachmentInfo(rdr);
                            this.Add(info);
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion //End - Constructor and Data Access

    }
}
