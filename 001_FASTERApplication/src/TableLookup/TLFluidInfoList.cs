/*
 * Read-only list of fluid lookup entries, built by the data portal from every row returned by
 * TLFluidGet called without parameters. One fetch keeps every row, and the other keeps only rows
 * whose IsObsolete flag matches the requested value. During loading, the list is made writable and
 * change events are turned off, then both flags are restored once the reader is done.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLFluidInfoList : ReadOnlyListBase<TLFluidInfoList, TLFluidInfo>
    {
        #region " Constructors "
        private TLFluidInfoList()
        { /* Require use of factory methods */ }
        #endregion

        #region " Authorization Rules "
        /// <summary>
        /// Always returns true, so neither factory throws the SecurityException.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region " Factory Methods "
        public static TLFluidInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLFluidInfoList"));
            return DataPortal.Fetch<TLFluidInfoList>();
        }

        /// <summary>
        /// Filters on the obsolete flag; for example, GetInfoList(false) returns only fluids that
        /// are not obsolete.
        /// </summary>
        public static TLFluidInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLFluidInfoList"));
            return DataPortal.Fetch<TLFluidInfoList>(isObsolete);
        }
        #endregion

        #region " Data Portal Methods "

        private void DataPortal_Fetch()
        {
            // Change events are paused and the read-only lock is lifted so Add can fill the list
            // without raising a notification for each row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
               using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFluidGet"))
                    {
                        using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            while (dr.Read())
                            {
                                this.Add(new TLFluidInfo(dr));
                            }
                        }
                    }
                }

            // The list is locked again after loading, so callers cannot add or remove items.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Reads every row and filters on the client instead of passing the flag to the stored
        /// procedure.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFluidGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // A row is kept only when its IsObsolete equals the criteria; with
                            // criteria true, a row whose IsObsolete is false is skipped.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                            {
                                this.Add(new TLFluidInfo(dr));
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
