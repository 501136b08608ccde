/*
 * Builds a read-only list of all transmission records for one asset. GetInfoList passes the asset
 * ID through the CSLA data portal to DataPortal_Fetch. That method runs
 * faster.AssetTransmissionGetAllByAssetID and turns each row into an AssetTransmissionInfo through
 * its reader constructor.
 */
using System;
using System.Data;
using System.Security.Permissions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using Zennotia = FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable()] public class AssetTransmissionInfoList : ReadOnlyListBase<AssetTransmissionInfoList, AssetTransmissionInfo>
    {
        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        private AssetTransmissionInfoList()
        { /* require use of factory methods */ }

        /// <summary>
        /// The guard passes because CanGetObject returns true. The asset ID then becomes the
        /// criteria of DataPortal_Fetch(int).
        /// </summary>
        public static AssetTransmissionInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTransmissionInfoList"));
            return DataPortal.Fetch<AssetTransmissionInfoList>(assetID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Unlocks the list and mutes change events so Add can be called once per row without
        /// notifications. Both are restored at the end, so callers get a locked list.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (Zennotia.ZennotiaConnectionManager connectionManager = Zennotia.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (Zennotia.CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetTransmissionGetAllByAssetID"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        // When the asset has no transmission rows, the loop never runs and the
                        // result is an empty list.
                        while (dr.Read())
                        {
                            AssetTransmissionInfo item = new AssetTransmissionInfo(dr);
                            this.Add(item);
                        }
                    }
                }
            }
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
