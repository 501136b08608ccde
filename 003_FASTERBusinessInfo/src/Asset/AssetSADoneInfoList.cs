/*
 * Loads, for one asset ID, the AssetSADoneInfo rows returned by the Asset.SADoneGet stored
 * procedure as a read-only list. GetInfoList checks CanGetObject, then DataPortal.Fetch creates
 * the list through the private constructor and calls DataPortal_Fetch with the ID. That method
 * opens a command and turns each row into a child, adding them in the order the procedure returns
 * them.
 */
using System;
using Csla;
using Csla.Serialization;
using Csla.Core;
using Csla.Data;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable()]
    public class AssetSADoneInfoList : ReadOnlyListBase<AssetSADoneInfoList, AssetSADoneInfo>
    {
        #region Constructor

        private AssetSADoneInfoList()
        { /* require use of factory method */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns true unconditionally, so the SecurityException branch in GetInfoList is not
        /// taken for any caller.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static AssetSADoneInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetSADoneInfoList"));

            return DataPortal.Fetch<AssetSADoneInfoList>(assetID);
        }
        #endregion

        #region Data Access

        protected void DataPortal_Fetch(int criteria)
        {
            // Add is blocked while the list is read-only, so the flag is lifted for the load.
            // Change events are paused so that no event fires for each added row, and both
            // settings are put back after the reader closes. An empty result leaves an empty list.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Asset.SADoneGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            AssetSADoneInfo asdc = new AssetSADoneInfo(dr);
                            base.Add(asdc);
                        }

                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
