/*
 * Loads a read-only list of asset work orders for a maintenance shop, optionally narrowed by asset
 * number and license. GetInfoList wraps its arguments in Criteria and passes them to
 * DataPortal.Fetch, which runs DataPortal_Fetch on the new list. That method unlocks the list,
 * calls Maint.AssetWorkOrderGet and turns each returned row into an AssetWorkOrderInfo before
 * locking the list again.
 */
using System;
using Csla;
using System.Security;
using FASTER.Application.Common;
using Csla.Data;
using System.Data;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable()]
    public class AssetWorkOrderInfoList : ReadOnlyListBase<AssetWorkOrderInfoList, AssetWorkOrderInfo>
    {
        #region Authorization Rules
        /// <summary>
        /// Returns true unconditionally, so the SecurityException in GetInfoList is not raised as
        /// written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Constructors
        private AssetWorkOrderInfoList()
        {
            /* require use of factory methods */
        }

        #endregion

        #region Criteria
        [Serializable()]
        private class Criteria
        {
            private int? _maintShopID;
            private string _assetNumber;
            private string _license;

            public int? MaintShopID
            {
                get { return this._maintShopID; }
            }

            public string AssetNumber
            {
                get { return this._assetNumber; }
            }

            public string License
            {
                get { return this._license; }
            }

            public Criteria(int? maintShopID, string assetNumber, string license)
            {
                _maintShopID = maintShopID;
                _assetNumber = assetNumber;
                _license = license;
            }
        }

        #endregion

        #region Factory Methods
        public static AssetWorkOrderInfoList GetInfoList(int? maintShopID, string assetNumber, string license)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetWorkOrderInfoList"));

            return DataPortal.Fetch<AssetWorkOrderInfoList>(new Criteria(maintShopID, assetNumber, license));
        }

        #endregion

        #region Data Access
        private void DataPortal_Fetch(Criteria criteria)
        {
            // List-changed events are muted and the read-only lock is lifted so that Add can be
            // called for each row; both are restored at the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager dbManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper dbCmd = dbManager.CreateCommand(CommandType.StoredProcedure, "Maint.AssetWorkOrderGet"))
                {
                    // The shop ID is always sent, including when it is null.
                    dbCmd.Parameters.Add(dbManager.CreateParameter("@p_MainShopID", criteria.MaintShopID));

                    // A blank or whitespace-only filter is left off the command entirely rather
                    // than sent as an empty string.
                    if (!string.IsNullOrWhiteSpace(criteria.AssetNumber))
                        dbCmd.Parameters.Add(dbManager.CreateParameter("@p_AssetNumber", criteria.AssetNumber));

                    if (!string.IsNullOrWhiteSpace(criteria.License))
                        dbCmd.Parameters.Add(dbManager.CreateParameter("@p_License", criteria.License));

                    using (var rdr = new SafeDataReader(dbCmd.ExecuteReader(true)))
                        while (rdr.Read())
                        {
                            // Each reader row becomes one item, so a result with no rows gives an
                            // empty list.
                            var info = new AssetWorkOrderInfo(rdr);
                            this.Add(info);
                        }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
