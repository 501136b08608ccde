/*
 * Loads drive train rows into a read-only list of TLDriveTrainInfo items. It loads either every
 * row or only those whose obsolete flag matches a given value. Both fetches run
 * faster.TLDriveTrainGet with no parameters, and the list is unlocked only while items are added.
 */
using System;
using Csla;
using Csla.Data;
using System.Security.Permissions;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLDriveTrainInfoList : ReadOnlyListBase<TLDriveTrainInfoList, TLDriveTrainInfo>
    {
        #region "Business Properties and Methods"
        #endregion

        #region "Private & Protected Items"
        private TLDriveTrainInfoList() { }
        #endregion

        #region "Factory Methods"
        #region "Authorization"

        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        public static TLDriveTrainInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDriveTrainInfoList"));
            return DataPortal.Fetch<TLDriveTrainInfoList>();
        }

        public static TLDriveTrainInfoList GetInfoList(Boolean isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDriveTrainInfoList"));
            // The flag is passed as the criteria, so the data portal calls
            // DataPortal_Fetch(Boolean).
            return DataPortal.Fetch<TLDriveTrainInfoList>(isObsolete);
        }
        #endregion

        #region "Data Access"

        private void DataPortal_Fetch()
        {
            // List change events are off and the list is writable only while loading, and both
            // settings are restored afterwards. A query that returns no rows leaves an empty list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDriveTrainGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new TLDriveTrainInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Boolean criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDriveTrainGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Filtering happens here in memory after each row is read. For example,
                        // criteria false keeps only rows whose IsObsolete is false.
                        while (dr.Read())
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                Add(new TLDriveTrainInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
