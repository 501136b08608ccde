using System;
using System.Linq;
using System.Text;
using Csla;
using Csla.Validation;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// TLExternalGroupInfo (read only object).<br />
  /// This is a generated <see cref="TLExternalGroupInfo"/> business object.
  /// This class is a root object.
  /// </summary>
  /// <remarks>
  /// </remarks>
  [Serializable]
  public class TLExternalGroupInfo : ReadOnlyBase<TLExternalGroupInfo>
  {
    #region State Fields

    /// <summary>
    /// Read-only copy of an external group row, used as an item in TLExternalGroupInfoList.
    /// </summary>
    private static readonly PropertyInfo<int> ExternalGroupIDProperty = RegisterProperty<int>(typeof(TLExternalGroupInfo), new PropertyInfo<int>("ExternalGroupID", "External Group ID"));
    private static readonly PropertyInfo<string> ExternalGroupNameProperty = RegisterProperty<string>(typeof(TLExternalGroupInfo), new PropertyInfo<string>("ExternalGroupName", "External Group Name"));
    private static readonly PropertyInfo<string> ExternalGroupDescProperty = RegisterProperty<string>(typeof(TLExternalGroupInfo), new PropertyInfo<string>("ExternalGroupDesc", "External Group Description"));
    /// <summary>
    /// Derived when loaded, not read from the database; see the formatting in Fetch.
    /// </summary>
    private static readonly PropertyInfo<string> ExternalGroupDescExProperty = RegisterProperty<string>(typeof(TLExternalGroupInfo), new PropertyInfo<string>("ExternalGroupDescEx", "External Group With Description"));
    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLExternalGroupInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

    // Business method to get field value for TLExternalGroupInfo.
    public int ExternalGroupID
    {
      get { return GetProperty(ExternalGroupIDProperty); }
    }

    // Business method to get field value for TLExternalGroupInfo.
    public string ExternalGroupName
    {
      get { return GetProperty(ExternalGroupNameProperty); }
    }

    // Business method to get field value for TLExternalGroupInfo.
    public string ExternalGroupDesc
    {
      get { return GetProperty(ExternalGroupDescProperty); }
    }

    // Business method to get field value for TLExternalGroupInfo.
    public string ExternalGroupDescEx
    {
      get { return GetProperty(ExternalGroupDescExProperty); }
    }

    // Business method to get field value for TLExternalGroupInfo.
    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
    }

    protected override object GetIdValue()
    {
      return ExternalGroupID;
    }

    #endregion  // State Fields

    #region Constructors

    private TLExternalGroupInfo()
    {
    }

    /// <summary>
    /// No MarkOld here: a read-only object has no new or dirty state, unlike the editable
    /// TLExternalGroup.
    /// </summary>
    internal TLExternalGroupInfo(NullableDataReader dr)
    {
      Fetch(dr);
    }

    #endregion // Constructors

    #region Factory Methods

    /// <summary>
    /// Determines whether the current principal has permission to retrieve <see cref="TLExternalGroupInfo"/> properties.
    /// </summary>
    /// <returns><c>true</c> if the user is allowed to retrieve properties, otherwise <c>false</c>.</returns>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Factory method. Loads a <see cref="TLExternalGroupInfo" /> object, based on given criteria.
    /// </summary>
    /// <param name="externalGroupID">The ExternalGroupID parameter of the TLExternalGroup to fetch the information.</param>
    /// <returns>A <see cref="TLExternalGroupInfo"/> object containing the property information.</returns>
    public static TLExternalGroupInfo GetInfo(int externalGroupID)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(
          string.Format(ExceptionResources.ObjectViewNotAllowed, "TLExternalGroupInfo"));
      return DataPortal.Fetch<TLExternalGroupInfo>(externalGroupID);
    }

    #endregion // Factory Methods

    #region Data Access Portal

    /// <summary>
    /// Loads a <see cref="TLExternalGroupInfo" /> object from the database, based on given criteria.
    /// </summary>
    private void DataPortal_Fetch(int criteria)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLExternalGroupGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ExternalGroupID", criteria));
          using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // An unknown ID throws rather than returning an empty info object.
            if (dr.Read())
              Fetch(dr);
            else
              throw new DataPortalException(ExceptionResources.ExternalGroupGet, this);
          }
        }
      }
    }

    /// <summary>
    /// Loads a <see cref="TLExternalGroupInfo" /> object from the given NullableDataReader.
    /// </summary>
    /// <param name="dr">The NullableDataReader to use.</param>
    private void Fetch(NullableDataReader dr)
    {
      // Value properties.
      LoadProperty(ExternalGroupIDProperty, dr.GetInt32("ExternalGroupID"));
      LoadProperty(ExternalGroupNameProperty, dr.GetString("ExternalGroup"));
      LoadProperty(ExternalGroupDescProperty, dr.GetString("ExternalGroupDesc"));
      // Built after the name and description are loaded, as "description [name]"; for example,
      // description "Body Shop" and name "BS" give "Body Shop [BS]".
      LoadProperty(ExternalGroupDescExProperty, string.Format("{0} [{1}]", ReadProperty(ExternalGroupDescProperty), ReadProperty(ExternalGroupNameProperty)));
      LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
    }

    #endregion // Data Access Portal
  }
}
