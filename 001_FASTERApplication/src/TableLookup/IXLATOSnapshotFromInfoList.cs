/*
 * Read-only collection of IXLATOSnapshotFromInfo items, filled by one call to
 * faster.IXLATOSnapshotFromGet with no parameter. GetInfoList passes the CanGetObject check and
 * asks the data portal for a new list. Its DataPortal_Fetch wraps each result row in an item
 * through that class's internal reader constructor.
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
    public class IXLATOSnapshotFromInfoList : ReadOnlyListBase<IXLATOSnapshotFromInfoList, IXLATOSnapshotFromInfo>
    {
        #region Factory methods

        private IXLATOSnapshotFromInfoList()
        { /* Require use of factory methods */ }

        public static bool CanGetObject()
        {

            return true;

        }

        public static IXLATOSnapshotFromInfoList GetInfoList()
        {

            if (!IXLATOSnapshotFromInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOSnapshotFromInfoList"));


            return DataPortal.Fetch<IXLATOSnapshotFromInfoList>();
        }

        #endregion

        #region Data Access - Create Read Update Delete

        [Csla.RunLocal]
        private void DataPortal_Fetch()
        {

            // Change events are turned off during loading, and the list is made writable so that
            // Add is allowed; both settings are restored once the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cnm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = cnm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOSnapshotFromGet"))
                {

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Each returned row adds one item, in reader order; an empty result gives
                        // an empty list, not an error.
                        while (dr.Read())
                        {
                            this.Add(new IXLATOSnapshotFromInfo(dr));
                        }

                    }

                }

            }

            // Restoring read-only mode means callers cannot add or remove items from the returned
            // list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        #endregion


    }
}
