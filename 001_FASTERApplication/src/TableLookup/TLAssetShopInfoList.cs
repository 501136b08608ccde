/*
 * Loads every asset shop lookup row into a read-only CSLA list of TLAssetShopInfo items,
 * optionally keeping only rows whose IsObsolete flag matches a given value. Each factory sends its
 * criteria through DataPortal to the matching DataPortal_Fetch. That method calls the
 * TLAssetShopGet stored procedure without parameters and builds one item per row through the
 * item's reader constructor.
 */
using System;
using Csla;
using Csla.Data;
using System.Security.Principal;
using System.Security.Permissions;
using FASTER.Application.Common;
using System.Data;
using System.Data.SqlClient;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLAssetShopInfoList : ReadOnlyListBase<TLAssetShopInfoList, TLAssetShopInfo>
    {
        #region Constructors

        // Required for use by DataPortal for create managers
        private TLAssetShopInfoList() { }

        #endregion
        
        #region Factory Methods

        /// <summary>
        /// Get user permission
        /// </summary>
        /// <returns>True if authorized</returns>
        public static bool CanGetObject()
        {
            // Always true, so neither factory throws its SecurityException.
            return true;
        }
        
        public static TLAssetShopInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetShopInfoList"));
               // Passing no criteria selects the parameterless DataPortal_Fetch, which keeps every
               // row.
               return DataPortal.Fetch<TLAssetShopInfoList>();
        }

        public static TLAssetShopInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetShopInfoList"));
            // The bool argument selects DataPortal_Fetch(bool), which keeps only rows whose flag
            // equals it.
            return DataPortal.Fetch<TLAssetShopInfoList>(isObsolete);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch()
        {
            // Change notifications are muted and the read-only lock is lifted so Add can run
            // during loading; both are set back once the reader and context are disposed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetShopGet"))
                {
                    // No parameters are added, so the procedure's whole result set is read.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // The item copies the current row before the next Read moves the
                            // reader on.
                            Add(new TLAssetShopInfo(dr));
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

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetShopGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Filtering happens in memory: GetInfoList(false) reads every row but
                            // keeps only those whose IsObsolete is false.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                Add(new TLAssetShopInfo(dr));
                        }
                    }
                }
            }
            // Restoring the lock after loading makes the list refuse further Add calls from
            // callers.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        #endregion
    }
}
