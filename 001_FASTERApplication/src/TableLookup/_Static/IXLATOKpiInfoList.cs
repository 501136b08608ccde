/*
 * Loads every KPI definition as a read-only list of IXLATOKpiInfo. GetInfoList checks CanGetObject
 * and calls DataPortal.Fetch directly, not through DataPortalCache, reaching DataPortal_Fetch.
 * That method runs Dashboard.IXLATOKpiGet with no @p_KpiID and adds one item per row.
 */
using System;
using System.Security;
using System.Linq.Expressions;
using Csla;
using System.Security.Principal;
using System.Data.SqlClient;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup._Static
{
  [Serializable]
  public partial class IXLATOKpiInfoList : ReadOnlyListBase<IXLATOKpiInfoList, IXLATOKpiInfo>
  {
    private IXLATOKpiInfoList() { /* Require use of factory methods */ }

    /// <summary>
    /// Returns true unconditionally, so GetInfoList never throws its SecurityException.
    /// </summary>
    public static bool CanGetObject()
    {
      return true;
    }

    #region Factory Methods

    public static IXLATOKpiInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOKpiInfoList"));

      return DataPortal.Fetch<IXLATOKpiInfoList>();
    }
    #endregion

    #region Data Access

    private void DataPortal_Fetch()
    {
      // The list accepts additions and raises no change events only during the fill. An empty
      // result gives an empty list.
      this.RaiseListChangedEvents = false;
      this.IsReadOnly = false;

      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Dashboard.IXLATOKpiGet"))
        {
          using (var dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            while (dr.Read())
            {
              this.Add(new IXLATOKpiInfo(dr));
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
