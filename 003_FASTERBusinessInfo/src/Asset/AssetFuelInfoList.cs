/*
 * Builds a read-only list of AssetFuelInfo items from the faster.AssetFuelGet stored procedure,
 * either for one asset or for one fuel. GetInfoList passes a bare int and GetInfoListByFuelID
 * passes a ByFuelIDCriteria, so the data portal routes each call to a different DataPortal_Fetch
 * overload by argument type. Both overloads unlock the list, add one AssetFuelInfo per reader row,
 * then lock it again.
 */
namespace FASTER.BusinessInfo.Asset
{
    using System;
    using System.Data;
    using System.Security;
    using Csla;
    using Csla.Data;
    using FASTER.Application.Common;

    /// <summary>
    /// AssetFuelInfoList (read only list).<br/>
    /// This is a generated <see cref="AssetFuelInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// The items of the collection are <see cref="AssetFuelInfo"/> objects.
    /// </remarks>
    [Serializable]
    public class AssetFuelInfoList : ReadOnlyListBase<AssetFuelInfoList, AssetFuelInfo>
    {
        #region Factory Methods

        private AssetFuelInfoList()
        { /* Require use of factory methods */
        }

        #region DBHelper
        /// <summary>
        /// Wraps the fuel ID in its own type because a bare int already selects the asset-ID
        /// overload. Without the wrapper, a fuel ID would be treated as an asset ID.
        /// </summary>
        [Serializable()]
        private class ByFuelIDCriteria
        {
            public int FuelID
            {
                get { return _fuelID; }
            }

            private readonly int _fuelID;

            public ByFuelIDCriteria()
            { }
            public ByFuelIDCriteria(int fuelID)
            {
                _fuelID = fuelID;
            }
        }

        private void DataPortal_Fetch(int assetID)
        {
            // ReadOnlyListBase rejects Add while IsReadOnly is true, so the list is unlocked
            // before loading. Change events are also suspended so that no event is raised for each
            // added row.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelGet"))
                {
                    command.Parameters.Add(connMgr.CreateParameter("@p_AssetID", assetID));

                    using (NullableDataReader data = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (data.Read())
                        {
                            // The internal constructor copies the current row through
                            // AssetFuelInfo.Fetch. An empty result leaves the list empty rather
                            // than throwing.
                            var item = new AssetFuelInfo(data);
                            this.Add(item);
                        }
                    }
                }
            }

            // Relocks the list and restores change notification once every row has been added.
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }


        /// <summary>
        /// Reached from GetInfoListByFuelID. It follows the same unlock, load and relock order as
        /// the asset overload.
        /// </summary>
        private void DataPortal_Fetch(ByFuelIDCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelGet"))
                {
                    // Only @p_FuelID is supplied, so the rows are filtered by fuel instead of by
                    // asset.
                    command.Parameters.Add(connMgr.CreateParameter("@p_FuelID", criteria.FuelID));

                    using (NullableDataReader data = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (data.Read())
                        {
                            var item = new AssetFuelInfo(data);
                            this.Add(item);
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion 

        #region Data Access


        #endregion

        #endregion

        #region Business Rules

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Gets a list of AssetFuelInfo.
        /// </summary>
        /// <returns>List of AssetFuelInfo.</returns>
        public static AssetFuelInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetFuelInfoList"));

            // The int argument selects DataPortal_Fetch(int).
            return DataPortal.Fetch<AssetFuelInfoList>(assetID);
        }

        /// <summary>
        /// GetInfoListByFuelID.
        /// </summary>
        /// <returns>List of AssetFuelInfo.</returns>
        public static AssetFuelInfoList GetInfoListByFuelID(int fuelID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetFuelInfoList"));

            // The ByFuelIDCriteria argument selects DataPortal_Fetch(ByFuelIDCriteria).
            return DataPortal.Fetch<AssetFuelInfoList>(new ByFuelIDCriteria(fuelID));
        }

        #endregion
    }
}
