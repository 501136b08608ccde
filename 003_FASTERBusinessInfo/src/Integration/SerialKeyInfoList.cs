/*
 * Loads every row that faster.SerialKeyGet returns into a read-only list, building one
 * SerialKeyInfo from the reader per row.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Integration
{
    [Serializable]
    public class SerialKeyInfoList : ReadOnlyListBase<SerialKeyInfoList, SerialKeyInfo>
    {
        private SerialKeyInfoList()
        {
            // require factory methods
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static SerialKeyInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "SerialKeyInfoList"));

            // Goes through DataPortalCache.DataPortalFetch with the SerialKeyInfoList cache key,
            // rather than calling DataPortal.Fetch directly as the other lists here do.
            return DataPortalCache.DataPortalFetch<SerialKeyInfoList>(CacheKeyResources.SerialKeyInfoList);
        }

        protected void DataPortal_Fetch()
        {
            // List-changed events are switched off and the read-only flag is lifted so that Add is
            // accepted during the loop. Both are restored once the reader is disposed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var command = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.SerialKeyGet"))
            using (SafeDataReader reader = new SafeDataReader(command.ExecuteReader(true)))
            {
                while (reader.Read())
                    Add(new SerialKeyInfo(reader));
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
