using System;
using System.Security;
using System.Data;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Read-only list of incoming assets, loaded in one pass from faster.IncomingAssetGetAll.
    /// Instances come only from GetInfoList, never from the constructor.
    /// </summary>
    [Serializable()]
    public class IncomingAssetInfoList : ReadOnlyListBase<IncomingAssetInfoList, IncomingAssetInfo>
    {
        /// <summary>
        /// Check user permission to be able to get the object.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.GetAssetIncoming);
        }

        /// <summary>
        /// Factory method to return a ReadOnly IncomingAssetInfoList object.
        /// </summary>
        /// <returns></returns>
        public static IncomingAssetInfoList GetInfoList()
        {
            // The permission check runs before any database access, so a denied user gets a
            // SecurityException and no query is issued.
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "IncomingAssetInfoList"));
            }

            return DataPortal.Fetch<IncomingAssetInfoList>();
        }

        /// <summary>
        /// Do not allow to construct standalone objects. (e.g list = new IncomingAssetInfoList())
        /// </summary>
        private IncomingAssetInfoList()
        {
            /* force use of factory methods */
        }

        /// <summary>
        /// Retrieve all IncomingAssetInfoList information from database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // List-changed events stay off while rows are added, so bound listeners see one
            // finished list rather than one event per row.
            RaiseListChangedEvents = false;
            // The list has to be writable for the Add calls below. It is locked again once the
            // reader is done.
            IsReadOnly = false;
            using (ZennotiaConnectionManager cMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cMgr.CreateCommand(CommandType.StoredProcedure, "faster.IncomingAssetGetAll"))
                {
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Each row becomes one IncomingAssetInfo. An empty result set leaves
                            // the list empty rather than throwing.
                            this.Add(new IncomingAssetInfo(rdr));
                        }
                    }
                }
            }
            // These two settings only run if the fetch finishes. If the query throws, they are
            // never reached.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
