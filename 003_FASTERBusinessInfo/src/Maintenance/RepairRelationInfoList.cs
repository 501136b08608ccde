/*
 * Loads every row returned by the repair relation lookup procedure, called here with no ID
 * parameter, into a read-only list of RepairRelationInfo items. Each row goes to the item's
 * internal constructor, whose Fetch also loads that item's child lists.
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using Csla.Data;
using Csla.Serialization;
using Csla;

namespace FASTER.BusinessInfo.Maintenance
{
  #region RepairRelationInfoList
  [Serializable]
  public class RepairRelationInfoList : ReadOnlyListBase<RepairRelationInfoList, RepairRelationInfo>
  {
    #region Factory Methods
    /// <summary>
    /// Used by DataPortal
    /// </summary>
    private RepairRelationInfoList()
    { /* Require use of Factory methods */ }

    public static RepairRelationInfoList GetInfoList()
    {
      return DataPortal.Fetch<RepairRelationInfoList>();
    }
    #endregion

    #region Data Access
    private void DataPortal_Fetch()
    {
      // The list is unlocked and change notifications muted so Add can run quietly. Both are
      // restored once the reader and connection are closed.
      RaiseListChangedEvents = false;
      IsReadOnly = false;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationGet"))
        {
          using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {

            while (dr.Read())
            {
              Add(new RepairRelationInfo(dr));
            }
          }
        }
      }
      IsReadOnly = true;
      RaiseListChangedEvents = true;
    }
    #endregion
  }
  #endregion
}
