/*
 * Read-only list of acquire-type records, filled from the get procedure with either every row or
 * only the rows whose obsolete flag matches a given value. Each fetch unlocks the list, adds one
 * TLAcquireTypeInfo per kept row through its reader constructor, and locks the list again.
 */
using System;
using Csla;
using System.Data.SqlClient;
using Csla.Data;
using System.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLAcquireTypeInfoList : Csla.ReadOnlyListBase<TLAcquireTypeInfoList, TLAcquireTypeInfo>
    {
        #region " Authorization Rules and Required Permissions "

        private TLAcquireTypeInfoList() { /* Require use of factory methods */ }

        #endregion

        #region " Factory Methods "

        /// <summary>
        /// Returns true unconditionally, so neither factory's permission check can throw as
        /// written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static TLAcquireTypeInfoList GetInfoList()
        {
            if (!CanGetObject()) { throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLAcquireTypeInfoList")); }
            return Csla.DataPortal.Fetch<TLAcquireTypeInfoList>();
        }

        public static TLAcquireTypeInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject()) { throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLAcquireTypeInfoList")); }
            return Csla.DataPortal.Fetch<TLAcquireTypeInfoList>(isObsolete);
        }

        //** Event handled by DataPortal **
        private void DataPortal_Fetch()
        {
            // Change events are suppressed and the read-only lock is lifted only while rows are
            // added, because Add is refused on a read-only list. Both are restored after the
            // reader closes. A result with no rows leaves an empty list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquireTypeGet"))
                {
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new TLAcquireTypeInfo(rdr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        //** Event handled by DataPortal **
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquireTypeGet"))
                {
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Filtering happens here, not in the query: every row is read, and
                            // only rows whose obsolete flag equals the argument are added. For
                            // example, false keeps only active records.
                            if (rdr.GetBoolean("IsObsolete").Equals(criteria))
                            {
                                Add(new TLAcquireTypeInfo(rdr));
                            }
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
