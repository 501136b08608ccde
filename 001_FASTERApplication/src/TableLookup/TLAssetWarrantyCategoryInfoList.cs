/*
 * Read-only list of asset warranty category views, loaded through the data portal by one of two
 * GetInfoList overloads. Both run the Get procedure with no parameters and build one
 * TLAssetWarrantyCategoryInfo from each row read. The bool overload keeps only rows whose
 * IsObsolete equals the argument, filtering in memory rather than in the query.
 */
using System;
using System.Data;
using System.Security;
using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLAssetWarrantyCategoryInfoList : ReadOnlyListBase<TLAssetWarrantyCategoryInfoList, TLAssetWarrantyCategoryInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Checks if the current user can retrieve this object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true with no check, so neither factory method throws.
            return true;
        }


        /// <summary>
        /// Returns every row the procedure yields, obsolete or not.
        /// </summary>
        public static TLAssetWarrantyCategoryInfoList GetInfoList()
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetWarrantyTypeInfoList"));
            }
            return DataPortal.Fetch<TLAssetWarrantyCategoryInfoList>();
        }

        /// <summary>
        /// GetInfoList(false) gives only rows whose IsObsolete is false, and GetInfoList(true) only
        /// rows where it is true.
        /// </summary>
        public static TLAssetWarrantyCategoryInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetWarrantyTypeInfoList"));
            }
            return DataPortal.Fetch<TLAssetWarrantyCategoryInfoList>(isObsolete);
        }

        private TLAssetWarrantyCategoryInfoList() { /* require use of factory method */ }

        #region Retrieval

        private void DataPortal_Fetch()
        {
            // Unlocks the list and mutes change notifications while rows are added, because a
            // read-only list rejects Add; both settings are restored once the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetWarrantyCategoryGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new TLAssetWarrantyCategoryInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetWarrantyCategoryGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Reads IsObsolete from the row before deciding whether to build an
                            // item from it; with criteria false, a row whose IsObsolete is true is
                            // skipped.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                            {
                                Add(new TLAssetWarrantyCategoryInfo(dr));
                            }
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

        #endregion
    }
}
