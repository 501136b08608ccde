/*
 * Holds one row of a task list search result in read-only form. TaskListSearchInfoList builds it
 * through the internal constructor with a reader already positioned on the row. Fetch copies the
 * relation's ID, description, name, relation-by ID and obsolete flag from that row. It then loads
 * the organizations linked to the relation and flattens them into AllOrganization. The
 * organization lookup reads the relation ID back from the property store, so that load must come
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;
using Csla.Data;

namespace FASTER.BusinessInfo.Maintenance
{
  [Serializable]
  public class TaskListSearchInfo : ReadOnlyBase<TaskListSearchInfo>
  {
    #region Property Info
    /// <summary>
    /// Properties here are registered either with an explicit name and friendly label or through a
    /// lambda. Either way the getter goes through GetProperty, and values arrive only through
    /// LoadProperty.
    /// </summary>
    private static readonly PropertyInfo<Int32> RepairRelationIDProperty = RegisterProperty<Int32>(typeof(TaskListSearchInfo), new PropertyInfo<Int32>("RepairRelationID", "Repair Relation ID"));
    public Int32 RepairRelationID
    {
      get { return GetProperty(RepairRelationIDProperty); }
    }

    private static readonly PropertyInfo<Int32> RepairGroupComponentActionIDProperty = RegisterProperty<Int32>(typeof(TaskListSearchInfo), new PropertyInfo<Int32>("RepairGroupComponentActionID", "Repair Group Component Action ID"));
    public Int32 RepairGroupComponentActionID
    {
      get
      {
        return GetProperty(RepairGroupComponentActionIDProperty);
      }
    }

    private static readonly PropertyInfo<string> RepairDescProperty = RegisterProperty<string>(typeof(TaskListSearchInfo), new PropertyInfo<string>("RepairDesc", "Repair Description"));
    public string RepairDesc
    {
      get
      {
        return GetProperty(RepairDescProperty);
      }
    }

    private static readonly PropertyInfo<string> RelationNameProperty = RegisterProperty<string>(typeof(TaskListSearchInfo), new PropertyInfo<string>("RelationName", "Relation Name"));
    public string RelationName
    {
      get { return GetProperty(RelationNameProperty); }
    }

    private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(TaskListSearchInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));
    public string AssetNumber
    {
      get
      {
        return GetProperty(AssetNumberProperty);
      }
    }

    /// <summary>
    /// Holds the child list loaded once in Fetch; reading the property returns that stored list
    /// rather than querying again.
    /// </summary>
    private static readonly PropertyInfo<RepairRelationOrganizationInfoList> RepairRelationOrganizationInfoListProperty = RegisterProperty<RepairRelationOrganizationInfoList>(c => c.RepairRelationOrganizationInfoList);
    public RepairRelationOrganizationInfoList RepairRelationOrganizationInfoList
    {
      get
      {
        // Every read of this property writes a log comment before returning the list.
        Logger.Comment("RepairRelationOrganizationInfoList Child Info List Called ");
        return GetProperty(RepairRelationOrganizationInfoListProperty);
      }
    }

    /// <summary>
    /// Has no column of its own; Fetch derives it from the organization list.
    /// </summary>
    private static readonly PropertyInfo<string> AllOrganizationProperty = RegisterProperty<string>(c => c.AllOrganization);
    public string AllOrganization
    {
      get
      {
        return GetProperty(AllOrganizationProperty);
      }
    }

    private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(typeof(TaskListSearchInfo), new PropertyInfo<string>("ClassDesc", "Class Description"));
    public string ClassDesc
    {
      get
      {
        return GetProperty(ClassDescProperty);
      }
    }

    /// <summary>
    /// Nullable here, while the search criteria carry Year as a plain short.
    /// </summary>
    private static readonly PropertyInfo<Int16?> YearProperty = RegisterProperty<Int16?>(typeof(TaskListSearchInfo), new PropertyInfo<Int16?>("Year", "Year"));
    public Int16? Year
    {
      get
      {
        return GetProperty(YearProperty);
      }
    }

    private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(typeof(TaskListSearchInfo), new PropertyInfo<string>("Make", "Make"));
    public string Make
    {
      get
      {
        return GetProperty(MakeProperty);
      }
    }

    private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(typeof(TaskListSearchInfo), new PropertyInfo<string>("Model", "Model"));
    public string Model
    {
      get
      {
        return GetProperty(ModelProperty);
      }
    }

    private static readonly PropertyInfo<bool> StatusProperty = RegisterProperty<bool>(c => c.Status);
    public bool Status
    {
      get
      {
        return GetProperty(StatusProperty);
      }
    }

    /// <summary>
    /// Nullable to match GetNullableInt32 in Fetch, so a row without a relation-by value holds null
    /// rather than zero.
    /// </summary>
    private static readonly PropertyInfo<Int32?> RelationByIDProperty = RegisterProperty<Int32?>(c => c.RelationByID);
    public Int32? RelationByID
    {
      get
      {
        return GetProperty(RelationByIDProperty);
      }
    }

    private static readonly PropertyInfo<Int32?> AssetIDProperty = RegisterProperty<Int32?>(c => c.AssetID);
    public Int32? AssetID
    {
      get
      {
        return GetProperty(AssetIDProperty);
      }
    }

    private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(c => c.Class);
    public string Class
    {
      get
      {
        return GetProperty(ClassProperty);
      }
    }
    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
    public bool IsObsolete
    {
      get
      {
        return GetProperty(IsObsoleteProperty);
      }
    }
    #endregion



    #region Factory Methods
    /// <summary>
    /// Used by DataPortal
    /// </summary>
    private TaskListSearchInfo() { /* Require use of Factory methods */ }
    /// <summary>
    /// Used by Factory Methods
    /// </summary>
    /// <param name="dr"></param>
    internal TaskListSearchInfo(NullableDataReader dr) { Fetch(dr); }
    #endregion

    #region Data Access 

    /// <summary>
    /// dr must already be on a current row; the caller advances the reader, and this method only
    /// reads columns from it.
    /// </summary>
    private void Fetch(NullableDataReader dr)
    {

      LoadProperty(RepairRelationIDProperty, dr.GetInt32("RepairRelationID"));
      LoadProperty(RepairDescProperty, dr.GetString("RepairDesc"));
      LoadProperty(RelationNameProperty, dr.GetString("RelationName"));
      // Read as nullable so a missing relation-by value survives as null.
      LoadProperty(RelationByIDProperty, dr.GetNullableInt32("RelationByID"));
      LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
      // Runs a separate organization lookup for each result row, keyed by the relation ID loaded
      // above, so this must follow that load.
      LoadProperty(RepairRelationOrganizationInfoListProperty, RepairRelationOrganizationInfoList.GetInfoList(ReadProperty(RepairRelationIDProperty)));
      // Builds "desc [code], " per organization. For example, East/E7 alone gives "East [E7], ",
      // which becomes "East [E7]" after the cut below.
      StringBuilder str = new StringBuilder();
      foreach (var info in ReadProperty(RepairRelationOrganizationInfoListProperty))
      {
        str.Append(string.Format("{0} [{1}], ", info.OrganizationDesc, info.Organization));
      }
      // Only an empty list skips the cut, since one entry is at least five characters (" [], ");
      // an empty list yields an empty AllOrganization.
      if (str.Length > 2)
        str.Remove(str.Length - 2, 2);
      LoadProperty(AllOrganizationProperty, str.ToString());

    }
    #endregion
  }
}
