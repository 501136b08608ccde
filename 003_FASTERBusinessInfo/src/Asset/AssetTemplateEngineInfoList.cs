/*
 * Builds a read-only list of the engine records for one asset. GetInfoList passes the asset ID to
 * the data portal. Its DataPortal_Fetch runs faster.AssetEngineGetAllByAssetID and wraps each row
 * in an AssetTemplateEngineInfo through that class's reader constructor. If no rows come back, the
 * result is an empty list, not an error.
 */
using System;
using System.Security;
using Csla;

using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Asset
{
    [Serializable()]
    public class AssetTemplateEngineInfoList : ReadOnlyListBase<AssetTemplateEngineInfoList, AssetTemplateEngineInfo>
    {
        #region Constructors

        private AssetTemplateEngineInfoList()
        {
        }

        #endregion

        #region Data Access Methods

        /// <summary>
        /// Determines if the <see cref="AssetTemplateEngineInfoList"/> can be retrieved based on current user authorization rights.
        /// </summary>
        /// <returns>Always <see langword="true" />.</returns>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so GetInfoList never throws SecurityException from
            // this check.
            return true;
        }

        public static AssetTemplateEngineInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateEngineInfoList"));

            return DataPortal.Fetch<AssetTemplateEngineInfoList>(assetID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Change events are switched off and the list is unlocked so Add can run. Both are put
            // back once loading ends.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = connMgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetEngineGetAllByAssetID"))
            {
                cmd.Parameters.Add(connMgr.CreateParameter("@p_AssetID", criteria));

                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        // The reader already stands on the current row, which is what the item
                        // constructor expects.
                        this.Add(new AssetTemplateEngineInfo(dr));
                    }
                }
            }

            // Locking the list again makes the finished list refuse changes from callers.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
