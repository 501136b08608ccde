/*
 * Read-only view of one asset status row, fetched through faster.TLAssetStatusGet by code or by
 * description, optionally filtered on the obsolete flag. Both DataPortal_Fetch overloads end in
 * Fetch, which also builds AssetStatusDescEx from the loaded description and code. Nothing here
 * writes to the database.
 */
using System;
using System.Data;
using System.Security;
using System.ComponentModel.DataAnnotations;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// TLAssetStatusInfo (read only object).<br/>
  /// </summary>
  [Serializable()]
  public class TLAssetStatusInfo : ReadOnlyBase<TLAssetStatusInfo>
  {
    #region Business Properties and Methods

    #region Properties

    private static PropertyInfo<int> AssetStatusIDProperty = RegisterProperty<int>(typeof(TLAssetStatusInfo), new PropertyInfo<int>("AssetStatusID", "Asset Status ID"));
    /// <summary>
    /// Gets the Asset Status ID value.
    /// </summary>
    /// <value>The Asset Status ID.</value>
    public int AssetStatusID
    {
      get { return GetProperty(AssetStatusIDProperty); }
    }

    private static PropertyInfo<string> AssetStatusProperty = RegisterProperty<string>(typeof(TLAssetStatusInfo), new PropertyInfo<string>("AssetStatus", "Asset Status"));
    /// <summary>
    /// Gets the Asset Status value.
    /// </summary>
    /// <value>The Asset Status.</value>
    public string AssetStatus
    {
      get { return GetProperty(AssetStatusProperty); }
    }

    private static PropertyInfo<string> AssetStatusDescProperty = RegisterProperty<string>(typeof(TLAssetStatusInfo), new PropertyInfo<string>("AssetStatusDesc", "Asset Status Description"));
    /// <summary>
    /// Gets the Asset Status Description value.
    /// </summary>
    /// <value>The Asset Status Description.</value>
    public string AssetStatusDesc
    {
      get { return GetProperty(AssetStatusDescProperty); }
    }

    private static PropertyInfo<int> CanOpenMaintDocumentProperty = RegisterProperty<int>(typeof(TLAssetStatusInfo), new PropertyInfo<int>("CanOpenMaintDocument", "Can Open Maint Doc"));
    /// <summary>
    /// Gets the Can Open Maint Doc value.
    /// </summary>
    /// <value>The Can Open Maint Doc.</value>
    public int CanOpenMaintDocument
    {
      get { return GetProperty(CanOpenMaintDocumentProperty); }
    }

    /// <summary>
    /// Registered through a lambda, so its name comes from the IsSystemDefault property itself.
    /// </summary>
    private static readonly PropertyInfo<bool> IsSystemDefaultProperty = RegisterProperty<bool>(c => c.IsSystemDefault);
    public bool IsSystemDefault
    {
      get { return GetProperty(IsSystemDefaultProperty); }
    }

    private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAssetStatusInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
    /// <summary>
    /// Gets the Is Obsolete value.
    /// </summary>
    /// <value>The Is Obsolete.</value>
    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
    }

    /// <summary>
    /// Built in Fetch as the description followed by the code in brackets, not read from a column.
    /// </summary>
    private static PropertyInfo<string> AssetStatusDescExProperty = RegisterProperty<string>(typeof(TLAssetStatusInfo), new PropertyInfo<string>("AssetStatusDescEx", "Asset Status Description Extended"));
    public string AssetStatusDescEx
    {
      get { return GetProperty(AssetStatusDescExProperty); }
    }

    #endregion

    #region Factory Methods

    private TLAssetStatusInfo()
    {
    }

    /// <summary>
    /// Builds an instance from a reader already positioned on a row, without going through the data
    /// portal.
    /// </summary>
    internal TLAssetStatusInfo(NullableDataReader dr)
    {
      Fetch(dr);
    }

    /// <summary>
    /// Identity is the code string, as in the editable TLAssetStatus.
    /// </summary>
    protected override object GetIdValue()
    {
      return ReadProperty(AssetStatusProperty);
    }

    public static bool CanGetObject()
    {
      return true;
    }

    public static TLAssetStatusInfo GetInfo(string assetStatus)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetStatusInfo"));

      return DataPortal.Fetch<TLAssetStatusInfo>(assetStatus);
    }

    /// <summary>
    /// A null isObsolete disables the flag filter; true or false makes a row whose flag differs
    /// fail as if no row were found.
    /// </summary>
    public static TLAssetStatusInfo GetInfo(string assetStatus, bool? isObsolete)
    {
      return DataPortal.Fetch<TLAssetStatusInfo>(new Criteria { AssetStatus = assetStatus, IsObsolete = isObsolete });
    }

    /// <summary>
    /// Looks up by description only; the code stays unset, so no code parameter is sent.
    /// </summary>
    public static TLAssetStatusInfo GetInfoByDesc(string assetStatusDesc)
    {
      return DataPortal.Fetch<TLAssetStatusInfo>(new Criteria { AssetStatusDesc = assetStatusDesc });
    }

    public static TLAssetStatusInfo GetInfoByDesc(string assetStatusDesc, bool? isObsolete)
    {
      return DataPortal.Fetch<TLAssetStatusInfo>(new Criteria { AssetStatusDesc = assetStatusDesc, IsObsolete = isObsolete });
    }

    #endregion Factory Methods

    #region Data Access

    /// <summary>
    /// Carries the optional lookup values passed to the Criteria overload of DataPortal_Fetch.
    /// </summary>
    [Serializable]
    private class Criteria : CriteriaBase<Criteria>
    {
      public static readonly PropertyInfo<string> AssetStatusProperty = RegisterProperty<string>(c => c.AssetStatus);
      public string AssetStatus
      {
        get { return ReadProperty(AssetStatusProperty); }
        set { LoadProperty(AssetStatusProperty, value); }
      }

      public static readonly PropertyInfo<string> AssetStatusDescProperty = RegisterProperty<string>(c => c.AssetStatusDesc);
      public string AssetStatusDesc
      {
        get { return ReadProperty(AssetStatusDescProperty); }
        set { LoadProperty(AssetStatusDescProperty, value); }
      }
      
      public static readonly PropertyInfo<bool?> IsObsoleteProperty = RegisterProperty<bool?>(c => c.IsObsolete);
      public bool? IsObsolete
      {
        get { return ReadProperty(IsObsoleteProperty); }
        set { LoadProperty(IsObsoleteProperty, value); }
      }

      public Criteria()
      {
      }
    }

    private void DataPortal_Fetch(string criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetStatusGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatus", criteria));

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
            {
              throw new DataPortalException(ExceptionResources.TLAssetStatusInfoGet, this);
            }
          }
        }
      }
    }

    /// <summary>
    /// Adds a parameter only for a code or description that is not null or empty: with both given
    /// the procedure receives both, and with neither it receives none. Only the first row read is
    /// used.
    /// </summary>
    private void DataPortal_Fetch(Criteria criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetStatusGet"))
        {

          if (!string.IsNullOrEmpty(criteria.AssetStatus))
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatus", criteria.AssetStatus));
          }
          if (!string.IsNullOrEmpty(criteria.AssetStatusDesc))
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatusDesc", criteria.AssetStatusDesc));
          }

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (dr.Read())
            {
              // Example: GetInfo("A", false) finding a row whose IsObsolete is true throws the
              // same TLAssetStatusInfoGet error as a missing row.
              if (criteria.IsObsolete.HasValue &&
                  (criteria.IsObsolete.HasValue && !dr.GetBoolean("IsObsolete").Equals(criteria.IsObsolete.Value))
                 )
              {
                throw new DataPortalException(ExceptionResources.TLAssetStatusInfoGet, this);
              }
              else
              { 
                Fetch(dr);
              }
            }
            else
            {
              throw new DataPortalException(ExceptionResources.TLAssetStatusInfoGet, this);
            }
          }
        }
      }
    }

    /// <summary>
    /// Fills the fields from the reader's current row; the caller must already have called Read.
    /// </summary>
    private void Fetch(NullableDataReader dr)
    {
      LoadProperty(AssetStatusIDProperty, dr.GetInt32("AssetStatusID"));
      LoadProperty(AssetStatusProperty, dr.GetString("AssetStatus"));
      LoadProperty(AssetStatusDescProperty, dr.GetString("AssetStatusDesc"));
      LoadProperty(CanOpenMaintDocumentProperty, dr.GetInt32("CanOpenMaintDocument"));
      LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
      LoadProperty(IsSystemDefaultProperty, dr.GetBoolean("IsSystemDefault"));
      
      // Example: description "Active" and code "A" give "Active [A]".
      LoadProperty(AssetStatusDescExProperty, string.Format("{0} [{1}]", ReadProperty(AssetStatusDescProperty),ReadProperty(AssetStatusProperty)));
    }

    #endregion Data Access

    #endregion
  }
}
