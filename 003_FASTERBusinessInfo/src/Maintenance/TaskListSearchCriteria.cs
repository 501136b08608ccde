/*
 * Carries the filter values for a task list search as an immutable, serializable object.
 * TaskListSearchInfoList reads its properties to decide which stored-procedure parameters to send.
 * Fields are set only by the full constructor. The empty constructor leaves strings empty, numbers
 * zero, flags false and RelationByID null.
 */
using System;

namespace FASTER.BusinessInfo.Maintenance
{
  [Serializable]
  public class TaskListSearchCriteria
  {
    private readonly bool _exactMatchFlag;
    private readonly string _assetNumber = string.Empty;
    private readonly string _assetOrganization = string.Empty;
    private readonly short _year;
    private readonly int _makeID;
    private readonly int _modelID;
    private readonly string _class = string.Empty;
    private readonly int _repairGroupID;
    private readonly int _repairComponentID;
    private readonly bool _isObsolete;
    private readonly int? _relationByID;
    private readonly int _assetID;
    private readonly string _taskName = string.Empty;
    public TaskListSearchCriteria()
    { }
    public TaskListSearchCriteria(bool exactMatchFlag, int assetID, string assetOrganization, short year, int makeID, int modelID, string assetClass, int repairGroupID, int repairComponentID, bool isObsolete, int? relationByID, string assetNumber, string taskName)
    {
      _exactMatchFlag = exactMatchFlag;
      _assetID = assetID;
      _assetOrganization = assetOrganization;
      _year = year;
      _makeID = makeID;
      _modelID = modelID;
      _class = assetClass;
      _repairGroupID = repairGroupID;
      _repairComponentID = repairComponentID;
      _isObsolete = isObsolete;
      // A null argument leaves the field at its default null, so the outcome matches a direct
      // assignment.
      if (relationByID != null) _relationByID = relationByID;
      // Strings are stored as passed, so a null argument replaces the empty default. The search
      // skips null and empty strings alike.
      _assetNumber = assetNumber;
      _taskName = taskName;
    }

    public bool ExactMatchFlag { get { return _exactMatchFlag; } }

    public string AssetNumber { get { return _assetNumber; } }

    public string AssetOrganization { get { return _assetOrganization; } }

    public short Year { get { return _year; } }

    public int MakeID { get { return _makeID; } }

    public int ModelID { get { return _modelID; } }

    public string Class { get { return _class; } }

    public int RepairGroupID { get { return _repairGroupID; } }

    public int RepairComponentID { get { return _repairComponentID; } }

    public bool IsObsolete { get { return _isObsolete; } }

    public int? RelationByID { get { return _relationByID; } }

    public int AssetID { get { return _assetID; } }

    public string TaskName { get { return _taskName; } }
  }
}
