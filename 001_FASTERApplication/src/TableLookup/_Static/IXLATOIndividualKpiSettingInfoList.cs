/*
 * Loads the individual KPI settings into a read-only list whose items are IXLATOKpiSettingsInfo.
 * GetInfoList checks CanGetObject and calls DataPortal.Fetch directly, without DataPortalCache, so
 * each call reaches DataPortal_Fetch. That method runs Dashboard.IXLATOIndividualKpiSettingInfoGet
 * with no parameters.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup._Static
{
  [Serializable]
  public partial class IXLATOIndividualKpiSettingInfoList : ReadOnlyListBase<IXLATOIndividualKpiSettingInfoList, IXLATOKpiSettingsInfo>
  {
    private IXLATOIndividualKpiSettingInfoList() { }
    /// <summary>
    /// Returns true unconditionally, so GetInfoList never throws its SecurityException.
    /// </summary>
    public static bool CanGetObject()
    {
      return true;
    }

    public static IXLATOIndividualKpiSettingInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOIndividualKpiSettingInfoList"));

      return DataPortal.Fetch<IXLATOIndividualKpiSettingInfoList>();
    }
    # region DataPortal

    private void DataPortal_Fetch()
    {
      // Writes and change events are opened only while rows are added, then locked again after the
      // reader closes.
      this.RaiseListChangedEvents = false;
      this.IsReadOnly = false;

      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Dashboard.IXLATOIndividualKpiSettingInfoGet"))
        {
          using (var dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            while (dr.Read())
            {
              // Each row is built as IXLATOKpiSettingsInfo, so the procedure's columns must match
              // what that constructor reads.
              this.Add(new IXLATOKpiSettingsInfo(dr));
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
