/*
 * A serializable bag of filter settings for an outstanding work search, set either through the
 * full constructor or field by field through the property setters. The two paths treat dates
 * differently. The constructor converts any supplied date to UTC with Function.ToUtc, while the
 * setters store the value as given.
 */
using System;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance.ShopFloorManager
{
  [Serializable()]
  public class OutstandingSearchCriteria
  {
    private string _searchString;
    private bool _exactMatchFlag;

    private bool _includePendingRepair;
    private int _maintenanceShop;
    private int _repairPriority;
    private string _workOrderStatus;
    private int _technician;
    private DateTime? _repairCreatedDate;
    private DateTime? _workOrderDateIn;

    public string SearchString
    {
      get { return _searchString; }
      set { _searchString = value; }
    }

    public bool ExactMatchFlag
    {
      get { return _exactMatchFlag; }
      set { _exactMatchFlag = value; }
    }

    public bool IncludePendingRepair
    {
      get { return _includePendingRepair; }
      set { _includePendingRepair = value; }
    }


    public int MaintenanceShop
    {
      get { return _maintenanceShop; }
      set { _maintenanceShop = value; }
    }

    public int RepairPriority
    {
      get { return _repairPriority; }
      set { _repairPriority = value; }
    }

    public string WorkOrderStatus
    {
      get { return _workOrderStatus; }
      set { _workOrderStatus = value; }
    }

    public int Technician
    {
      get { return _technician; }
      set { _technician = value; }
    }

    public DateTime? RepairCreatedDate
    {
      get { return _repairCreatedDate; }
      set { _repairCreatedDate = value; }
    }

    public DateTime? WorkOrderDateIn
    {
      get { return _workOrderDateIn; }
      set { _workOrderDateIn = value; }
    }

    public OutstandingSearchCriteria()
    {
    }     

    /// <summary>
    /// Assigns every filter directly; only the two nullable dates receive any conversion.
    /// </summary>
    public OutstandingSearchCriteria(string searchString, bool exactMatchFlag, bool includePendingRepair
      , string workOrderStatus, int technician, int maintenanceShop, int repairPriority
      , DateTime? repairCreatedDate, DateTime? workOrderDateIn
    )
    {
      _searchString = searchString;
      _exactMatchFlag = exactMatchFlag;

      _includePendingRepair = includePendingRepair;
      _maintenanceShop = maintenanceShop;
      _repairPriority = repairPriority;
      _workOrderStatus = workOrderStatus;
      _technician = technician;

      // A null date stays null and is never passed to Function.ToUtc; for example, a null
      // repairCreatedDate leaves RepairCreatedDate unset.
      if (repairCreatedDate.HasValue)
      {
        this._repairCreatedDate = Function.ToUtc(repairCreatedDate);
      }

      if (workOrderDateIn.HasValue)
      {
        this._workOrderDateIn = Function.ToUtc(workOrderDateIn);
      }
    }
  }
}
