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
    /// IXLATOAssetUtilizationStatusInfoList (read only list).<br />
    /// This is a generated base class of <see cref="IXLATOAssetUtilizationStatusInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// This class contains <see cref="IXLATOAssetUtilizationStatusInfo"/> objects.<br />
    /// </remarks>
    [Serializable]
    public class IXLATOAssetUtilizationStatusInfoList : ReadOnlyListBase<IXLATOAssetUtilizationStatusInfoList, IXLATOAssetUtilizationStatusInfo>
    {
        #region Constructor

        private IXLATOAssetUtilizationStatusInfoList()
        { /* Require use of factory methods */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOAssetUtilizationStatusInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IXLATOAssetUtilizationStatusInfoList"/> collection.</returns>
        public static IXLATOAssetUtilizationStatusInfoList GetInfoList()
        {
            // Results go through DataPortalCache, so repeated calls may return a shared cached
            // list rather than query again. Because of this, the list must stay read-only.
            return DataPortalCache.DataPortalFetch<IXLATOAssetUtilizationStatusInfoList>();
        }


        #endregion

        #region Data Access

        /// <summary>
        /// Load factory data.
        /// </summary>
        ///
        private void DataPortal_Fetch()
        {
          // Change events are held off during the bulk load so bound controls are not notified
          // once per row.
          RaiseListChangedEvents = false;
          // ReadOnlyListBase rejects Add while IsReadOnly is true, so it has to be lifted for the
          // load.
          IsReadOnly = false;
          using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
          {
            // This is the same procedure the single-item fetch uses, called here with no
            // parameter. It has to return every row when @p_AssetUtilizationStatus is absent.
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAssetUtilizationStatusGet"))
            {
              using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
              {
                	while (dr.Read())
                	{
                    Add(new IXLATOAssetUtilizationStatusInfo(dr));
                  }
              }
            }
          }
          // This is restored after the loop so callers cannot change the list. If the reader
          // throws partway through, this line and the next are never reached.
          IsReadOnly = true;
          RaiseListChangedEvents = true;
        }

        #endregion
    }
}
