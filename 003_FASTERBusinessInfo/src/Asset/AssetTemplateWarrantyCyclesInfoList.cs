/*
 * Loads the warranty cycle rows of one asset as a read-only list, either all of them or only those
 * tied to one warranty. Both GetInfoList overloads go through the data portal, which picks the
 * DataPortal_Fetch overload matching the criteria type: a plain asset id, or the private
 * CriteriaWarranty pair. Both fetches call the same faster.AssetWarrantyCyclesGetAllByAssetID
 * procedure with only the asset id, and the warranty filter is applied in memory while the rows
 * are read.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable()]
    public class AssetTemplateWarrantyCyclesInfoList : ReadOnlyListBase<AssetTemplateWarrantyCyclesInfoList, AssetTemplateWarrantyCyclesInfo>
    {

        /// <summary>
        /// Carries the asset id and warranty id together so the data portal selects the second
        /// fetch overload. It is serializable so it can travel through the data portal.
        /// </summary>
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

            #region Constructor
            public CriteriaWarranty(int AssetID, int assetWarrantyID)
            {
                _assetID = AssetID;
                _assetWarrantyID = assetWarrantyID;
            }
            #endregion
        }




        #region Constructors

        private AssetTemplateWarrantyCyclesInfoList() { }

        #endregion

        #region Methods

        /// <summary>
        /// Always returns true, so the permission checks in both GetInfoList overloads pass.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static AssetTemplateWarrantyCyclesInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateWarrantyCyclesInfoList"));

            return DataPortal.Fetch<AssetTemplateWarrantyCyclesInfoList>(new object[] { assetID });
        }

        public static AssetTemplateWarrantyCyclesInfoList GetInfoList(int assetID, int assetWarrantyID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateWarrantyCyclesInfoList"));

            return DataPortal.Fetch<AssetTemplateWarrantyCyclesInfoList>(new CriteriaWarranty(assetID, assetWarrantyID));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Notifications are muted and the list is unlocked for loading, then both flags are
        /// restored; the warranty-filtered overload below follows the same pattern.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyCyclesGetAllByAssetID"))
                {
                    command.Parameters.Add(connMgr.CreateParameter("@p_AssetID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                        while (dr.Read())
                            Add(new AssetTemplateWarrantyCyclesInfo(dr));
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(CriteriaWarranty criteriaWarranty)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyCyclesGetAllByAssetID"))
                {
                    // Only the asset id reaches the procedure; the warranty id is never sent to
                    // the database.
                    command.Parameters.Add(connMgr.CreateParameter("@p_AssetID", criteriaWarranty.AssetID));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            AssetTemplateWarrantyCyclesInfo assetTemplateWarrantyLeaseInfo = new AssetTemplateWarrantyCyclesInfo(dr);
                            // Keeps only rows whose AssetWarrantyID equals the requested one. If
                            // asset 7 returns cycles for warranties 3 and 5, asking for (7, 5)
                            // keeps only the warranty-5 rows, and a warranty id with no match
                            // yields an empty list.
                            if (assetTemplateWarrantyLeaseInfo.AssetWarrantyID == criteriaWarranty.AssetWarrantyID)
                                Add(assetTemplateWarrantyLeaseInfo);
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
