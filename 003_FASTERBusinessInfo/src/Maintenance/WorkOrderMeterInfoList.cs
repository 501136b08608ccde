/*
 * Fetches the meter readings for one work order document into a read-only CSLA list. GetInfoList
 * passes the document ID through DataPortal.Fetch to DataPortal_Fetch. That method calls
 * Maint.WorkOrderMeterGet with the ID as @p_DocumentID and wraps each returned row in a
 * WorkOrderMeterInfo, in the order the procedure returns them.
 */
using System;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
  [Serializable()]
  public class WorkOrderMeterInfoList : ReadOnlyListBase<WorkOrderMeterInfoList, WorkOrderMeterInfo>
  {
    #region # Factory Member #
    public static bool CanGetObject()
    {
      return true;
    }

    // Prevent the object from being initialized out of the Factory public method(s)
    WorkOrderMeterInfoList()
    { }

    public static WorkOrderMeterInfoList GetInfoList(int documentID)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderMeterInfoList"));

      return DataPortal.Fetch<WorkOrderMeterInfoList>(documentID);
    }
    #endregion

    #region # Data Portal Member #
    private void DataPortal_Fetch(int criteria)
    {
      // Adding to a CSLA read-only list requires IsReadOnly to be false; it is set back to true,
      // and events are re-enabled, once every row has been added.
      this.RaiseListChangedEvents = false;
      this.IsReadOnly = false;

      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = cm.CreateCommand(
                  System.Data.CommandType.StoredProcedure,
                  "Maint.WorkOrderMeterGet"))
        {
          cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", criteria));
          using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
          {
            while (rdr.Read())
            {
              WorkOrderMeterInfo depatmentPerson = new WorkOrderMeterInfo(rdr);
              this.Add(depatmentPerson);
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
