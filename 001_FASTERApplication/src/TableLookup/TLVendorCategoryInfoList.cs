/*
 * Read-only list of vendor category summaries, loaded by calling TLVendorCategoryGet with no
 * parameters and adding one TLVendorCategoryInfo per row returned. The bool overload reads the
 * same rows and keeps only those whose IsObsolete equals the argument, filtering in memory. Both
 * fetches unlock the list and silence change events while adding rows, then restore both.
 */
using System;
using Csla;
using System.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    #region TLVendorCategoryInfoList
    [Serializable()]
    public class TLVendorCategoryInfoList : ReadOnlyListBase<TLVendorCategoryInfoList, TLVendorCategoryInfo>
    {
        #region Factory Methods
        private TLVendorCategoryInfoList() { }

        public static bool CanGetObject()
        {
            return true;
        }

        public static TLVendorCategoryInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLVendorCategoryInfoList"));
            return DataPortal.Fetch<TLVendorCategoryInfoList>();
        }

        public static TLVendorCategoryInfoList GetInfoList(bool isObsolete )
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLVendorCatgoryInfoList"));
            return DataPortal.Fetch<TLVendorCategoryInfoList>(isObsolete);
        }

        /// <summary>
        /// List-changed events stay off and the read-only lock stays lifted only for the load,
        /// because Add is blocked on a read-only list; both are restored at the end. An empty
        /// result gives an empty list.
        /// </summary>
        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = ctx.CreateCommand(
                    CommandType.StoredProcedure, "faster.TLVendorCategoryGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLVendorCategoryInfo(dr));
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Example: GetInfoList(false) reads every row but skips each one whose IsObsolete is true.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = ctx.CreateCommand(
                    CommandType.StoredProcedure, "faster.TLVendorCategoryGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                this.Add(new TLVendorCategoryInfo(dr));
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
    #endregion
}
