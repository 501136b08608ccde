/*
 * Loads every vendor status into a read-only list of IXLATOVendorStatusInfo. GetInfoList checks
 * CanGetObject, then fetches through DataPortalCache, reaching DataPortal_Fetch. That method calls
 * faster.IXLATOVendorStatusGet without the @p_VendorStatusID parameter and adds one item per row.
 * Each item composes its VendorStatusDescEx as it is built, so the list carries the "ID [status]"
 * text with no extra query.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Serialization;
using System.Security.Principal;
using System.Data.SqlClient;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// IXLATOVendorStatusInfoList (read only list).
  /// </summary>
  [Serializable]
  public partial class IXLATOVendorStatusInfoList : ReadOnlyListBase<IXLATOVendorStatusInfoList, IXLATOVendorStatusInfo>
  {
    #region Constructor

    private IXLATOVendorStatusInfoList() { /* require use of factory methods */ }
    public static bool CanGetObject()
    {
      return true;
    }

    #endregion

    #region Factory Methods

    public static IXLATOVendorStatusInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOVendorStatusInfoList"));

      return DataPortalCache.DataPortalFetch<IXLATOVendorStatusInfoList>();
    }
    #endregion

    #region Data Access

    private void DataPortal_Fetch()
    {
      // Writes are allowed and change events are silenced only for the fill loop; both are
      // restored afterwards.
      RaiseListChangedEvents = false;
      IsReadOnly = false;

      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOVendorStatusGet"))
        {
          using (var dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            while (dr.Read())
            {
              Add(new IXLATOVendorStatusInfo(dr));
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
