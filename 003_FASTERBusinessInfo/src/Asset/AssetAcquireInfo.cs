/*
 * Loads one read-only record of an asset's acquisition date, cost and capitalized cost. Get checks
 * CanGetObject and then calls DataPortal.Fetch, which reaches DataPortal_Fetch; that method runs
 * the faster.AssetAcquireGet stored procedure and hands the first row to Fetch. The internal
 * constructor fills the object from a reader row supplied by a caller. Both paths set values only
 * through Fetch, and the class exposes getters only.
 */
using System;
using System.Data;
using System.Security;

using Csla;
using Csla.Data;
using Csla.Serialization;

using FASTER.Data.Caching;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// This class represents the acquisition data of an asset.
    /// </summary>
    [Serializable]
    public class AssetAcquireInfo : ReadOnlyBase<AssetAcquireInfo>
    {
        #region Attributes

        private static readonly PropertyInfo<DateTime?> AcquireDateProperty =
            RegisterProperty<DateTime?>(c => c.AcquireDate);

        public DateTime? AcquireDate
        {
            // The stored value is passed through Function.ToLocalTime on every read, so Fetch must
            // load the value as read from the database; loading an already converted date would
            // convert it a second time.
            get { return Function.ToLocalTime(GetProperty(AcquireDateProperty )); }
        }

        private static readonly PropertyInfo<decimal> AcquireCostProperty =
            RegisterProperty<decimal>(c => c.AcquireCost);

        public decimal AcquireCost
        {
            get { return GetProperty(AcquireCostProperty); }
        }

        private static readonly PropertyInfo<decimal> AcquireCapitalizedCostProperty =
            RegisterProperty<decimal>(c => c.AcquireCapitalizedCost);

        public decimal AcquireCapitalizedCost
        {
            get { return GetProperty(AcquireCapitalizedCostProperty); }
        }

        #endregion

        #region Constructor and Factory functions

        /// <summary>
        /// Do not allow new operator to create new object
        /// </summary>
        private AssetAcquireInfo() { /* Required by child data portal */ }

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="dr"></param>
        internal AssetAcquireInfo(NullableDataReader dr)
        {
            // The reader must already be positioned on a row, because Read is not called here.
            Fetch(dr);
        }

        public static AssetAcquireInfo Get(Int32 assetID)
        {
            // As the code stands, CanGetObject returns true, so this branch is never taken and no
            // SecurityException is raised.
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetAcquire"));
            }

            // The data portal picks DataPortal_Fetch(int) by the type of the criteria, so assetID
            // must stay an int for the call to resolve.
            return DataPortal.Fetch<AssetAcquireInfo>(assetID);
        }

        /// <summary>
        /// Check security for object. Check user allowed to view
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Load acquisition data of the asset.
        /// </summary>
        /// <param name="criteria">ID of the asset</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetAcquireGet"))
                {
                    cmd.Parameters.Add(cMgr.CreateParameter("@p_AssetID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used. If the asset has no acquisition row, the
                        // fetch throws instead of returning an object with default values.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetAcquireGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the properties from the data reader.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // AcquireDate uses the nullable getter, so a missing date stays null. Both cost
            // columns are read as plain decimals.
            LoadProperty(AcquireDateProperty, rdr.GetNullableDateTime("AcquireDate"));
            LoadProperty(AcquireCostProperty, rdr.GetDecimal("AcquireCost"));
            LoadProperty(AcquireCapitalizedCostProperty, rdr.GetDecimal("AcquireCapitalizedCost"));
        }

        #endregion
    }
}
