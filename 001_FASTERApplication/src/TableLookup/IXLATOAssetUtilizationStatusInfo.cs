using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Permissions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOAssetUtilizationStatusInfo (read only object).<br />
    /// This is a generated base class of <see cref="IXLATOAssetUtilizationStatusInfo"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is an item of <see cref="IXLATOAssetUtilizationStatusInfoList"/> collection.
    /// </remarks>
    [Serializable]
    public class IXLATOAssetUtilizationStatusInfo : ReadOnlyBase<IXLATOAssetUtilizationStatusInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="AssetUtilizationStatusID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> AssetUtilizationStatusIDProperty = RegisterProperty<int>(c => c.AssetUtilizationStatusID);
        /// <summary>
        /// Gets the Asset Utilization Status ID value.
        /// </summary>
        /// <value>The Asset Utilization Status ID.</value>
        public int AssetUtilizationStatusID
        {
            get { return GetProperty(AssetUtilizationStatusIDProperty); } private set { LoadProperty(AssetUtilizationStatusIDProperty, value); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="AssetUtilizationStatus"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> AssetUtilizationStatusProperty = RegisterProperty<string>(c => c.AssetUtilizationStatus);
        /// <summary>
        /// Gets the Asset Utilization Status value.
        /// </summary>
        /// <value>The Asset Utilization Status.</value>
        public string AssetUtilizationStatus
        {
            get { return GetProperty(AssetUtilizationStatusProperty); } private set { LoadProperty(AssetUtilizationStatusProperty, value); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Constructs a <see cref="IXLATOAssetUtilizationStatusInfo"/> object from the given SafeDataReader.
        /// </summary>
        /// <param name="dr">The SafeDataReader to use.</param>
        private IXLATOAssetUtilizationStatusInfo()
        { /* Require use of factory methods */ }
        internal IXLATOAssetUtilizationStatusInfo(Csla.Data.SafeDataReader dr)
        {
          // Used by the list fetch, which has already advanced the reader to the current row; this
          // constructor only copies that row and never moves the reader.
          Fetch(dr);
        }
        public static IXLATOAssetUtilizationStatusInfo GetInfo(string assetUtilizationStatus)
        {
          // The string goes to DataPortal_Fetch(string) as the status-name criteria. If no row
          // matches, no exception is raised and the object comes back with default values (ID 0).
          return DataPortal.Fetch<IXLATOAssetUtilizationStatusInfo>(assetUtilizationStatus);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(string criteria)
        {
            // The null argument to GetMultiTennantManager is passed the same way by every fetch in
            // this group.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAssetUtilizationStatusGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUtilizationStatus", criteria));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. A missing match is not treated as an error
                        // here, unlike the fuel-import and ignition lookups, so callers must check
                        // for ID 0.
                        if (dr.Read())
                        {
                            // Both columns named in Fetch must be present in the stored procedure
                            // result, or the reader throws.
                            Fetch(dr);
                        }
                    }
                }
            }
        }
        private void Fetch(SafeDataReader dr)
        {
          // Fetch the simple properties
          AssetUtilizationStatusID = dr.GetInt32("AssetUtilizationStatusID");
          // SafeDataReader gives an empty string for a database null, so this property is never
          // null after a fetch.
          AssetUtilizationStatus = dr.GetString("AssetUtilizationStatus");

        }

        #endregion
    }
}
