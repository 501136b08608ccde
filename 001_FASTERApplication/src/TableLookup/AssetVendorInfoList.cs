/*
 * Loads all vendor lookup rows into a read-only list. GetInfoList routes through the data portal
 * to DataPortal_Fetch, which turns each result row into an AssetVendorInfo through its reader
 * constructor.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class AssetVendorInfoList : ReadOnlyListBase<AssetVendorInfoList, AssetVendorInfo>
    {
        #region Constructor
        private AssetVendorInfoList()
        {
        }
        #endregion

        #region Authorization Rules
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Method
        /// <summary>
        /// CanGetObject returns true, so the call continues to the data portal.
        /// </summary>
        public static AssetVendorInfoList GetInfoList()
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetVendorInfoList"));
            }
            return DataPortal.Fetch<AssetVendorInfoList>();
        }
        #endregion

        #region DataAccess
        private void DataPortal_Fetch()
        {
            // List-change events are switched off and the list is unlocked for the duration of the
            // load, so Add is allowed. Both settings are restored after the last row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetVendorGetAll"))
                {
                     using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new AssetVendorInfo(dr));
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
