/*
 * Loads the labor flat-rate rows for one repair ID into a read-only CSLA list. GetInfoList passes
 * the ID through DataPortal.Fetch, which calls DataPortal_Fetch. That method runs the
 * Maint.LaborFlatRateGet stored procedure and turns each result row into a LaborFlatRateInfo
 * before the list is locked again.
 */
using System;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
  [Serializable()]
  public class LaborFlatRateInfoList : ReadOnlyListBase<LaborFlatRateInfoList, LaborFlatRateInfo>
  {
    #region # Constructors #
    LaborFlatRateInfoList()
    { }
    #endregion

    #region # Factory Member #
    public static bool CanGetObject()
    {
      return true;
    }

    public static LaborFlatRateInfoList GetInfoList(int repairID)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "LaborFlatRateInfoList"));

      return DataPortal.Fetch<LaborFlatRateInfoList>(repairID);
    }
    #endregion

    #region # Data Portal Member #
    private void DataPortal_Fetch(int criteria)
    {
      // Unlocking the list and muting change events lets the loop call Add once per row without
      // raising a notification each time; both settings are restored after the reader is drained.
      this.RaiseListChangedEvents = false;
      this.IsReadOnly = false;

      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = cm.CreateCommand(
                  System.Data.CommandType.StoredProcedure,
                  "Maint.LaborFlatRateGet"))
        {
          cmd.Parameters.Add(cm.CreateParameter("@p_RepairID", criteria));
          using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
          {
            while (rdr.Read())
            {
              this.Add(new LaborFlatRateInfo(rdr));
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
