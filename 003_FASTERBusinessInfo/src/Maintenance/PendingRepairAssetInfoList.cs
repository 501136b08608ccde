/*
 * Loads every row returned by the Maint.PendingRepairAssetGet procedure, called with no
 * parameters, into a read-only CSLA list of PendingRepairAssetInfo items. GetInfoList uses the
 * parameterless DataPortal.Fetch, which reaches the parameterless DataPortal_Fetch. Each row is
 * handed to the item's internal reader constructor.
 */
using System;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
  [Serializable()]
  public class PendingRepairAssetInfoList : ReadOnlyListBase<PendingRepairAssetInfoList, PendingRepairAssetInfo>
  {
    #region # Constructors #
    PendingRepairAssetInfoList()
    { }
    #endregion

    #region # Factory Member #
    public static bool CanGetObject()
    {
      return true;
    }

    public static PendingRepairAssetInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PendingRepairAssetInfoList"));

      return DataPortal.Fetch<PendingRepairAssetInfoList>();
    }
    #endregion

    #region # Data Portal Member #
    private void DataPortal_Fetch()
    {
      // The list is unlocked and its events muted only while rows are added. It is then locked
      // again, with events restored, before the list is returned.
      this.RaiseListChangedEvents = false;
      this.IsReadOnly = false;

      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = cm.CreateCommand(
                  System.Data.CommandType.StoredProcedure,
                  "Maint.PendingRepairAssetGet"))
        {
          using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
          {
            while (rdr.Read())
            {
              this.Add(new PendingRepairAssetInfo(rdr));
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
