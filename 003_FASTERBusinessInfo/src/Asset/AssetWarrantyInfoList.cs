/*
 * Read-only CSLA list of the warranties of one asset, loaded through the data portal from one
 * stored procedure. The GetInfoList overloads choose the criteria: the asset ID alone, the asset
 * ID with a flag that adds today's date as a parameter, or the asset ID with a category ID that
 * adds a category parameter. Each row becomes an AssetWarrantyInfo built from the reader, so list
 * items also carry type, category and vendor text.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Summary description for AssetWarrantyInfoList.
    /// </summary>
    [Serializable]
    public class AssetWarrantyInfoList : ReadOnlyListBase<AssetWarrantyInfoList, AssetWarrantyInfo>
    {
        #region Factory Methods

        private AssetWarrantyInfoList()
        { /* Require use of factory methods */ }

        #endregion

        #region Authorization Rules
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access

        public static AssetWarrantyInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetWarrantyInfoList"));
            // An int criteria routes to DataPortal_Fetch(int), which sends only the asset ID.
            return DataPortal.Fetch<AssetWarrantyInfoList>(assetID);
        }

        public static AssetWarrantyInfoList GetInfoList(int assetID, bool isValidWarrenty)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetWarrantyInfoList"));
            // Uses the bool constructor, so the category stays null and is left off the
            // parameters.
            return DataPortal.Fetch<AssetWarrantyInfoList>(new Criteria(assetID, isValidWarrenty));
        }

        /// <summary>
        /// An int argument binds here rather than to the bool overload. It builds Criteria through
        /// the int? constructor, which leaves the valid-warranty flag false.
        /// </summary>
        public static AssetWarrantyInfoList GetInfoList(int assetID, int assetWarrantyCategoryID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetWarrantyInfoList"));
            return DataPortal.Fetch<AssetWarrantyInfoList>(new Criteria(assetID, assetWarrantyCategoryID));
        }

        /// <summary>
        /// Each constructor sets only its own optional field, so a Criteria carries either a
        /// category ID or the valid-warranty flag, never both.
        /// </summary>
        private class Criteria
        {
            private readonly int _assetID;
            public int AssetID
            {
                get { return _assetID; }
            }

            private readonly bool _isValidWarrenty;
            public bool IsValidWarrenty
            {
                get { return _isValidWarrenty; }
            }

            private readonly int? _assetWarrantyCategoryID;
            public int? AssetWarrantyCategoryID
            {
                get { return _assetWarrantyCategoryID; }
            }

            public Criteria(int assetID, int? assetWarrantyCategoryID)
            {
                _assetID = assetID;
                _assetWarrantyCategoryID = assetWarrantyCategoryID;
            }

            public Criteria(int assetID, bool isValidWarrenty)
            {
                _assetID = assetID;
                _isValidWarrenty = isValidWarrenty;
            }
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Events are silenced and the read-only lock lifted so Add works during the load; both
            // are restored after the reader is drained.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotiaCM = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = zennotiaCM.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyGetAllByAssetID"))
                {
                    cmd.Parameters.Add(zennotiaCM.CreateParameter("@p_AssetID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new AssetWarrantyInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotiaCM = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = zennotiaCM.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyGetAllByAssetID"))
                {
                    cmd.Parameters.Add(zennotiaCM.CreateParameter("@p_AssetID", criteria.AssetID));
                    // The category parameter is sent only when a category was given.
                    if (criteria.AssetWarrantyCategoryID != null)
                    {
                        cmd.Parameters.Add(zennotiaCM.CreateParameter("@p_AssetWarrantyCategoryID", criteria.AssetWarrantyCategoryID.Value));
                    }
                    if (criteria.IsValidWarrenty)
                    {
                        // Today's local date at midnight, converted to UTC, sent only when valid
                        // warranties were requested; with false, no date parameter is sent.
                        cmd.Parameters.Add(zennotiaCM.CreateParameter("@p_CurrentDate", Function.ToUtc(Function.GetCurrentLocalDate().Date)));
                    }
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // The reader constructor runs the full Fetch, so each item also has
                            // type, category and vendor name.
                            Add(new AssetWarrantyInfo(dr));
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
