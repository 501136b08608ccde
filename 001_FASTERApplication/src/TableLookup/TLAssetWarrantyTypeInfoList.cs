/*
 * Loads asset warranty types as a read-only list of TLAssetWarrantyTypeInfo items. GetInfoList
 * returns every row, or, when given a flag, only the rows whose IsObsolete matches it. Both fetch
 * overloads run the same parameterless Get procedure and build each item from the open reader.
 */
using System;
using System.Data;
using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Security;

namespace FASTER.Application.TableLookup {
    ///<summary>
    /// TLAssetWarrantyTypeInfoList
    ///</summary>
    [Serializable()]
    public class TLAssetWarrantyTypeInfoList : ReadOnlyListBase<TLAssetWarrantyTypeInfoList, TLAssetWarrantyTypeInfo> {
        #region Constructors
        private TLAssetWarrantyTypeInfoList() { }
        #endregion // Constructors

        #region Factory Methods
        /// <summary>
        /// Returns true unconditionally, so neither GetInfoList guard throws as written.
        /// </summary>
        public static bool CanGetObject() {
            return true;
        }

        ///<summary>
        /// Get TLAssetWarrantyTypeInfoList
        ///</summary>
        public static TLAssetWarrantyTypeInfoList GetInfoList() {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetWarrantyTypeInfoList"));

            return DataPortal.Fetch<TLAssetWarrantyTypeInfoList>();
        }

        ///<summary>
        /// Get TLAssetWarrantyTypeInfoList
        ///</summary>
        public static TLAssetWarrantyTypeInfoList GetInfoList(bool isObsolete) {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetWarrantyTypeInfoList"));

            return DataPortal.Fetch<TLAssetWarrantyTypeInfoList>(isObsolete);
        }
        #endregion // Factory Methods

        #region Data Access

        #region DataPortal Overloads

        /// <summary>
        /// List-changed events are switched off and the list is unlocked while loading, because a
        /// read-only list rejects Add. Both settings are restored once all rows are in. No rows
        /// gives an empty list, not an error.
        /// </summary>
        private void DataPortal_Fetch() {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd =
                    ctx.CreateCommand(
                    CommandType.StoredProcedure,
                    "faster.TLAssetWarrantyTypeGet")) {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader())) {
                        while (dr.Read()) {
                            Add(new TLAssetWarrantyTypeInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Filters in memory: every row is read, and only those whose IsObsolete equals the
        /// argument are added. Example: GetInfoList(false) keeps the active types and drops the
        /// obsolete ones.
        /// </summary>
        private void DataPortal_Fetch(bool criteria) {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd =
                    ctx.CreateCommand(
                    CommandType.StoredProcedure,
                    "faster.TLAssetWarrantyTypeGet")) {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader())) {
                        while (dr.Read()) {
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                Add(new TLAssetWarrantyTypeInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion // DataPortal Overloads
        #endregion // Data Access
    }
}
