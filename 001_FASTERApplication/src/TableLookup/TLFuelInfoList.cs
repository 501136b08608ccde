/*
 * Loads a read-only list of TLFuelInfo items from the faster.TLFuel_Get stored procedure. The list
 * holds either every row or only the rows whose IsObsolete column equals a given flag. Both
 * factory methods check CanGetObject, which always returns true, and then hand off to the CSLA
 * data portal. The data portal picks the DataPortal_Fetch overload that matches the argument
 * passed. Each fetch unlocks the list and turns off change events while it adds rows, then locks
 * the list and turns events back on.
 */
using System;
using System.Data;
using System.Web;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLFuelInfoList : ReadOnlyListBase<TLFuelInfoList, TLFuelInfo>
    {
        #region Authorization Rules
        private TLFuelInfoList() { }

        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Factory Methods
        public static TLFuelInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetShopInfoList"));
            return DataPortal.Fetch<TLFuelInfoList>();
        }

        /// <summary>
        /// Goes to DataPortal_Fetch(bool). Passing true yields only obsolete fuels and false only
        /// active ones.
        /// </summary>
        public static TLFuelInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetShopInfoList"));
            return DataPortal.Fetch<TLFuelInfoList>(isObsolete);
        }
        #endregion
        #region Data Access & Update

        private void DataPortal_Fetch()
        {
            // ReadOnlyListBase refuses Add while IsReadOnly is true, so the list is unlocked for
            // loading. Change events are off so bound views do not refresh once per row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuel_Get"))
                {
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLFuelInfo(dr));
                        }
                    }
                }
            }
            // Locking again after the loop gives callers back a list they cannot change.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuel_Get"))
                {
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Filtering happens in memory. The procedure is called with no
                            // parameters, and each returned row is compared with criteria. For
                            // example, criteria false keeps a row whose IsObsolete is false and
                            // skips one whose IsObsolete is true.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                Add(new TLFuelInfo(dr));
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
