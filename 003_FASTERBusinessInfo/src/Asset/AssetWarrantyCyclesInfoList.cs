/*
 * Read-only CSLA list of warranty cycles for an asset, loaded through the data portal from a
 * single stored procedure. The static GetInfoList overloads choose the criteria. An asset ID alone
 * returns every cycle row. The CriteriaWarranty forms keep only cycles whose AssetWarrantyID
 * matches, and can also pass today's date to the procedure. Each fetch unlocks the list, adds one
 * AssetWarrantyCycleInfo per row and then locks it again.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// The Asset Warranty Cycle List info object returns a list of all Asset Warranty Cycles.
    /// </summary>
    [Serializable]
    public class AssetWarrantyCyclesInfoList : ReadOnlyListBase<AssetWarrantyCyclesInfoList, AssetWarrantyCycleInfo>
    {
        #region Factory Methods

        private AssetWarrantyCyclesInfoList()
        { /* Require use of factory methods */ }

        #endregion

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access

        public static AssetWarrantyCyclesInfoList GetInfoList(int assetID)
        {
            // CanGetObject always returns true, so this check passes as the code stands; if it
            // ever failed, the message would name the list type.
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetWarrantyCyclesInfoList"));

            // A plain int criteria makes the data portal call the DataPortal_Fetch(int) overload,
            // which sends only the asset ID.
            return DataPortal.Fetch<AssetWarrantyCyclesInfoList>(assetID);
        }

        public static AssetWarrantyCyclesInfoList GetInfoList(int assetID, int assetWarrantyID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetWarrantyCyclesInfoList"));

            // The two-argument constructor leaves IsValidWarranty false, so no current-date
            // parameter is sent.
            return DataPortal.Fetch<AssetWarrantyCyclesInfoList>(new CriteriaWarranty(assetID, assetWarrantyID));
        }

        public static AssetWarrantyCyclesInfoList GetInfoList(int assetID, int assetWarrantyID, bool isValidWarranty)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetWarrantyCyclesInfoList"));

            return DataPortal.Fetch<AssetWarrantyCyclesInfoList>(new CriteriaWarranty(assetID, assetWarrantyID, isValidWarranty));
        }

        [Serializable]
        private class CriteriaWarranty
        {
            private readonly int _assetWarrantyID;
            public int AssetWarrantyID
            {
                get { return _assetWarrantyID; }
            }

            private readonly int _assetID;
            public int AssetID
            {
                get { return _assetID; }
            }

            private readonly bool _isValidWarranty;
            public bool IsValidWarranty
            {
                get { return _isValidWarranty; }
            }


            public CriteriaWarranty(int assetID, int assetWarrantyID)
            {
                _assetID = assetID;
                _assetWarrantyID = assetWarrantyID;
            }

            public CriteriaWarranty(int assetID, int assetWarrantyID, bool isValidWarranty)
            {
                _assetID = assetID;
                _assetWarrantyID = assetWarrantyID;
                _isValidWarranty = isValidWarranty;
            }
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Change events are suppressed and the read-only lock lifted while rows are added,
            // because ReadOnlyListBase rejects Add while IsReadOnly is true. Both are restored in
            // reverse order once the reader is drained.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotiaCM = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = zennotiaCM.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyCyclesGetAllByAssetID"))
                {
                    cmd.Parameters.Add(zennotiaCM.CreateParameter("@p_AssetID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Each Read advances to the next row before an item is built, because the
                        // item's constructor reads columns from the current row.
                        while (dr.Read())
                        {
                            Add(new AssetWarrantyCycleInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(CriteriaWarranty criteriaWarranty)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotiaCM = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = zennotiaCM.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyCyclesGetAllByAssetID"))
                {
                    cmd.Parameters.Add(zennotiaCM.CreateParameter("@p_AssetID", criteriaWarranty.AssetID));
                    if (criteriaWarranty.IsValidWarranty)
                    {
                        // Today's local date at midnight, converted to UTC, is sent as
                        // @p_CurrentDate only when the caller asked for valid warranties.
                        cmd.Parameters.Add(zennotiaCM.CreateParameter("@p_CurrentDate", Function.ToUtc(Function.GetCurrentLocalDate().Date)));
                    }
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            var item = new AssetWarrantyCycleInfo(dr);
                            // Filtering happens here, not in the procedure: every cycle for the
                            // asset is read and only those of the requested warranty are kept. For
                            // example, with warranty 7 requested, rows for warranties 5 and 7 are
                            // read but only the 7 rows are added.
                            if (item.AssetWarrantyID == criteriaWarranty.AssetWarrantyID)
                                Add(item);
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
