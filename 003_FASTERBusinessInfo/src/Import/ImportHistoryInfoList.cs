/*
 * Fills a read-only list of ImportHistoryInfo items from every row that
 * integration.ImportHistoryGet returns when called with no parameters. GetInfoList goes through
 * the data portal to DataPortal_Fetch, which builds each item from the current reader row by using
 * the item's internal constructor.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Import
{
    [Serializable]
    public class ImportHistoryInfoList : ReadOnlyListBase<ImportHistoryInfoList, ImportHistoryInfo>
    {
        private ImportHistoryInfoList()
        {
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static ImportHistoryInfoList GetInfoList()
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ImportHistoryInfoList"));
            }

            return DataPortal.Fetch<ImportHistoryInfoList>();
        }


        private new void DataPortal_Fetch()
        {
            // List-changed events are turned off and the list is unlocked only while rows are
            // added, because Add is refused while IsReadOnly is true. After the reader is
            // disposed, the two flags are restored in the reverse order.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.ImportHistoryGet"))
                {
                    using (var reader = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (reader.Read())
                        {
                            this.Add(new ImportHistoryInfo(reader));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
