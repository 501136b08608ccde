/*
 * Loads the time zone lookup table as a read-only list of IXLATOTimeZoneInfo items. GetInfoList
 * checks CanGetObject, then fetches through DataPortalCache, which leads to DataPortal_Fetch. That
 * method calls faster.IXLATOTimeZoneGet without parameters and appends one item per returned row.
 * Writes and change events are switched on and off around the loop.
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
  /// IXLATOTimeZoneInfoList (read only list).
  /// </summary>
  [Serializable]
  public partial class IXLATOTimeZoneInfoList : ReadOnlyListBase<IXLATOTimeZoneInfoList, IXLATOTimeZoneInfo>
  {
    #region Contructors

    private IXLATOTimeZoneInfoList()
    { }
    /// <summary>
    /// Returns true unconditionally, so the SecurityException in GetInfoList cannot be raised as
    /// the code stands.
    /// </summary>
    public static bool CanGetObject()
    {
      return true;
    }
    #endregion
    #region Factory Methods
    public static IXLATOTimeZoneInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOTimeZoneInfoList"));

      return DataPortalCache.DataPortalFetch<IXLATOTimeZoneInfoList>();
    }
    #endregion Factory Methods
    #region DataPortal-Called
    private void DataPortal_Fetch()
    {
      this.RaiseListChangedEvents = false;
      this.IsReadOnly = false;

      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOTimeZoneGet"))
        {
          using (var dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            while (dr.Read())
            {
              // Each item reads the current row itself. An empty result leaves the list empty
              // rather than failing.
              this.Add(new IXLATOTimeZoneInfo(dr));
            }
          }
        }
      }
      this.IsReadOnly = true;
      this.RaiseListChangedEvents = true;
    }
    #endregion // DataPortal_Fetch
  }
}
