/*
 * Loads a read-only view of one repair relation, either by ID through GetInfo and the data portal,
 * or from a reader already positioned on a row through the internal constructor. Both paths end in
 * Fetch. Fetch copies the row's columns into registered properties and then loads four child lists
 * keyed by the relation ID. It also builds a joined organization string from one of those lists.
 * The relation ID must be loaded before any child list is requested, because each child call reads
 * it back from the property store.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using Csla;
using Csla.Data;
using Csla.Serialization;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
  #region RepairRelationInfo
  [Serializable]
  public class RepairRelationInfo : ReadOnlyBase<RepairRelationInfo>
  {
    #region Business Properties
    /// <summary>
    /// Each property pairs a static registered PropertyInfo with a getter-only accessor. Values are
    /// set only through LoadProperty in Fetch, so callers cannot change them.
    /// </summary>
    private static readonly PropertyInfo<Int32> RepairRelationIDProperty = RegisterProperty<Int32>(c => c.RepairRelationID);
    public Int32 RepairRelationID
    {
      get { return GetProperty(RepairRelationIDProperty); }
    }

    private static readonly PropertyInfo<Int32> RelationByIDProperty = RegisterProperty<Int32>(c => c.RelationByID);
    public Int32 RelationByID
    {
      get { return GetProperty(RelationByIDProperty); }
    }

    private static readonly PropertyInfo<string> RelationNameProperty = RegisterProperty<string>(c => c.RelationName);
    public string RelationName
    {
      get { return GetProperty(RelationNameProperty); }
    }

    private static readonly PropertyInfo<Int32> RepairGroupComponentActionIDProperty = RegisterProperty<Int32>(c => c.RepairGroupComponentActionID);
    public Int32 RepairGroupComponentActionID
    {
      get { return GetProperty(RepairGroupComponentActionIDProperty); }
    }

    private static readonly PropertyInfo<string> RepairDescriptionProperty = RegisterProperty<string>(c => c.RepairDescription);
    public string RepairDescription
    {
      get { return GetProperty(RepairDescriptionProperty); }
    }

    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
    }

    /// <summary>
    /// Unlike the other child lists, this one is fetched with both the relation ID and
    /// RelationByID.
    /// </summary>
    private static readonly PropertyInfo<RepairRelationValueInfoList> RepairRelationValueInfoListProperty = RegisterProperty<RepairRelationValueInfoList>(c => c.RepairRelationValueInfoList);
    public RepairRelationValueInfoList RepairRelationValueInfoList
    {
      get { return GetProperty(RepairRelationValueInfoListProperty); }
    }

    private static readonly PropertyInfo<RepairRelationOrganizationInfoList> RepairRelationOrganizationInfoListProperty = RegisterProperty<RepairRelationOrganizationInfoList>(c => c.RepairRelationOrganizationInfoList);
    public RepairRelationOrganizationInfoList RepairRelationOrganizationInfoList
    {
      get
      {
        return GetProperty(RepairRelationOrganizationInfoListProperty);
      }
    }

    /// <summary>
    /// Has no column of its own; Fetch derives it from the organization child list.
    /// </summary>
    private static readonly PropertyInfo<string> AllOrganizationProperty = RegisterProperty<string>(c => c.AllOrganization);
    public string AllOrganization
    {
      get { return GetProperty(AllOrganizationProperty); }
    }

    private static readonly PropertyInfo<RepairRelationTaskInfoList> RepairRelationTaskInfoListProperty = RegisterProperty<RepairRelationTaskInfoList>(c => c.RepairRelationTaskInfoList);
    public RepairRelationTaskInfoList RepairRelationTaskInfoList
    {
      get { return GetProperty(RepairRelationTaskInfoListProperty); }
    }

    private static readonly PropertyInfo<RepairTaskInfoList> RepairTaskInfoListProperty = RegisterProperty<RepairTaskInfoList>(c => c.RepairTaskInfoList);
    public RepairTaskInfoList RepairTaskInfoList
    {
      get { return GetProperty(RepairTaskInfoListProperty); }
    }
    #endregion

    #region Factory Methods
    /// <summary>
    /// Used by DataPortal
    /// </summary>
    private RepairRelationInfo() { /* Require use of Factory methods */ }
    /// <summary>
    /// Used by Factory Methods
    /// </summary>
    /// <param name="dr"></param>
    internal RepairRelationInfo(NullableDataReader dr) { Fetch(dr); }
    /// <summary>
    /// Gives the base class the relation ID as this object's identity value, read with ReadProperty
    /// so no property authorization runs.
    /// </summary>
    protected override System.Object GetIdValue()
    {
      return ReadProperty(RepairRelationIDProperty);
    }

    /// <summary>
    /// Always returns true, so the security check in GetInfo never throws as written.
    /// </summary>
    private static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Factory method used to load an existing object from the database.
    /// </summary>
    /// <param name="repairRelationID">The repairRelationID of the object to be retrieved.</param>
    /// <returns>A populated instance of the object.</returns>
    public static RepairRelationInfo GetInfo(Int32 repairRelationID)
    {
      if (!CanGetObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "RepairRelationInfo"));

      // The data portal creates the object through the private constructor and hands the ID to
      // DataPortal_Fetch(int).
      return DataPortal.Fetch<RepairRelationInfo>(repairRelationID);
    }
    #endregion

    #region Data Access - Fetch

    /// <summary>
    /// Runs the lookup procedure with the ID as its only parameter and loads just the first row
    /// returned.
    /// </summary>
    private void DataPortal_Fetch(int criteria)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRelationID", criteria));
          using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
            {
              // An ID with no row ends in a DataPortalException, so GetInfo never returns a blank
              // instance.
              throw new DataPortalException(ExceptionResources.RepairRelationInfoGet, "RepairRelationInfo");
            }
          }
        }
      }
    }

    /// <summary>
    /// Shared by both creation paths. dr must already be on a row, and the loads run in dependency
    /// order.
    /// </summary>
    private void Fetch(NullableDataReader dr)
    {
      LoadProperty(RepairRelationIDProperty, dr.GetInt32("RepairRelationID"));
      LoadProperty(RelationByIDProperty, dr.GetInt32("RelationByID"));
      LoadProperty(RelationNameProperty, dr.GetString("RelationName"));
      LoadProperty(RepairGroupComponentActionIDProperty, dr.GetInt32("RepairGroupComponentActionID"));
      // Joins the three descriptions with slashes; a null part formats as empty, so a row with no
      // component gives, for example, "Brakes//Replace".
      LoadProperty(RepairDescriptionProperty, string.Format("{0}/{1}/{2}", dr.GetNullableString("GroupDesc"), dr.GetNullableString("ComponentDesc"), dr.GetNullableString("ActionDesc")));
      LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
      // Reads back the relation ID loaded above, so this must stay after that load.
      LoadProperty(RepairRelationOrganizationInfoListProperty, RepairRelationOrganizationInfoList.GetInfoList(ReadProperty(RepairRelationIDProperty)));
      // Builds "desc [code], " per organization. For example, North/N1 and South/S2 give "North
      // [N1], South [S2], " before the trailing separator is cut.
      StringBuilder str = new StringBuilder();
      foreach (var info in ReadProperty(RepairRelationOrganizationInfoListProperty))
      {
        str.Append(string.Format("{0} [{1}], ", info.OrganizationDesc, info.Organization));
      }
      // Only an empty list skips the cut, since one entry is at least five characters; an empty
      // list leaves AllOrganization as an empty string.
      if (str.Length > 2)
        str.Remove(str.Length - 2, 2);
      LoadProperty(AllOrganizationProperty, str.ToString());
      // Needs both the ID and RelationByID, so those two loads must stay above this line.
      LoadProperty(RepairRelationValueInfoListProperty, RepairRelationValueInfoList.GetInfoList(ReadProperty(RepairRelationIDProperty), ReadProperty(RelationByIDProperty)));
      LoadProperty(RepairRelationTaskInfoListProperty, RepairRelationTaskInfoList.GetInfoList(ReadProperty(RepairRelationIDProperty)));
      // Loads the task list through its relation-ID lookup, separately from the relation-task list
      // on the line above.
      LoadProperty(RepairTaskInfoListProperty, RepairTaskInfoList.GetInfoListByRepairRelationID(ReadProperty(RepairRelationIDProperty)));

    }
    #endregion
  }
  #endregion
}
