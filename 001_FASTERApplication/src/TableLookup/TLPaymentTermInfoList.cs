/*
 * Read-only list of payment terms, filled through the data portal from TLPaymentTermGet called
 * with no parameters. GetInfoList without arguments keeps every returned row. The Boolean overload
 * filters rows by IsObsolete in code as they are read. Both fetch paths unlock the list, add one
 * TLPaymentTermInfo per row and lock it again.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;
using System.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLPaymentTermInfoList : ReadOnlyListBase<TLPaymentTermInfoList, TLPaymentTermInfo>
    {
        #region Factory Methods

        private TLPaymentTermInfoList()
        { /* require use of factory methods */ }

        public static bool CanGetObject()
        {
            return true;
        }

        public static TLPaymentTermInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPaymentTermInfoList"));

            return DataPortal.Fetch<TLPaymentTermInfoList>();
        }

        public static TLPaymentTermInfoList GetInfoList(Boolean isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPaymentTermInfoList"));

            return DataPortal.Fetch<TLPaymentTermInfoList>(isObsolete);
        }
        private void DataPortal_Fetch()
        {
            // Change notifications are off and the list is writable only while loading, because
            // Add is refused on a read-only list. Both flags are restored once the reader is
            // closed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPaymentTermGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new TLPaymentTermInfo(dr));
                    }
                }
            }

            // The list is locked again before notifications resume, so listeners only ever see the
            // finished read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Filtering happens here rather than in the procedure. For example, a criteria of false
        /// keeps only rows whose IsObsolete is false.
        /// </summary>
        private void DataPortal_Fetch(Boolean criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPaymentTermGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Rows whose flag differs from the requested value are still read but
                            // not added.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                Add(new TLPaymentTermInfo(dr));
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
