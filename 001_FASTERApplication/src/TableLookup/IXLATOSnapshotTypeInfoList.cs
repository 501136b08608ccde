/*
 * Read-only collection of every IXLATOSnapshotTypeInfo row that faster.IXLATOSnapshotTypeGet
 * returns when called with no parameter. GetInfoList goes through Common.DataPortalCache rather
 * than calling DataPortal.Fetch directly. The DataPortal_Fetch that runs builds one item per row
 * through the item's internal reader constructor.
 */
using System;
using System.Security.Principal;
using Csla;
using System.Security;
using System.Data.SqlClient;
using System.Data;
using System.Xml.Serialization;
using Common = FASTER.Application.Common;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class IXLATOSnapshotTypeInfoList : ReadOnlyListBase<IXLATOSnapshotTypeInfoList, IXLATOSnapshotTypeInfo>
    {
        #region Factory methods

        private IXLATOSnapshotTypeInfoList()
        { /* Require use of factory methods */ }

        public static bool CanGetObject()
        {

            return true;

        }

        public static IXLATOSnapshotTypeInfoList GetInfoList()
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOSnapshotTypeInfoList"));


            // Unlike the single-item GetInfo, this goes through Common.DataPortalCache, with no
            // criteria.
            return Common.DataPortalCache.DataPortalFetch<IXLATOSnapshotTypeInfoList>();

        }

        #endregion

        #region Data Access - Create Read Update Delete


        [Csla.RunLocal]
        private void DataPortal_Fetch()
        {
            // Loading turns off change events and read-only mode, so Add works without raising an
            // event for each item; both are restored at the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cnm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = cnm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOSnapshotTypeGet"))
                {

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Each row becomes one item; zero rows leave the list empty.
                        while (dr.Read())
                        {
                            this.Add(new IXLATOSnapshotTypeInfo(dr));
                        }

                    }

                }

            }

            // Read-only mode comes back before events resume, so the finished list rejects further
            // edits.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
