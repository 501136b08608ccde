/*
 * Read-only view of one account status row, including the IsSystemDefault flag that the editable
 * class does not read. GetInfo looks the row up either by ID or by code. Csla routes each call to
 * the DataPortal_Fetch overload whose parameter type matches the criteria, and both fill the
 * object through the shared Fetch. The internal reader constructor lets TLAccountStatusInfoList
 * build items from rows it is already reading.
 */
using System;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;
using System.Data;
using System.Security;

namespace FASTER.Application.TableLookup
{
  [Serializable()]
  public class TLAccountStatusInfo : ReadOnlyBase<TLAccountStatusInfo>
  {
    #region Business Properties

    private static readonly PropertyInfo<int> AccountStatusIDProperty = RegisterProperty(typeof(TLAccountStatusInfo), new PropertyInfo<int>("AccountStatusID", "Account Status ID"));
    public Int32 AccountStatusID
    {
      get { return GetProperty(AccountStatusIDProperty); }
    }

    private static readonly PropertyInfo<string> AccountStatusProperty = RegisterProperty(typeof(TLAccountStatusInfo), new PropertyInfo<string>("AccountStatus", "Account Status"));
    public string AccountStatus
    {
      get { return GetProperty(AccountStatusProperty); }
    }

    private static readonly PropertyInfo<string> AccountStatusDescProperty = RegisterProperty(typeof(TLAccountStatusInfo), new PropertyInfo<string>("AccountStatusDesc", "Account Status Description"));

    public string AccountStatusDesc
    {
      get { return GetProperty(AccountStatusDescProperty); }
    }

    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty(typeof(TLAccountStatusInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
    }

    private static readonly PropertyInfo<bool> IsSystemDefaultProperty = RegisterProperty<bool>(c => c.IsSystemDefault);
    public bool IsSystemDefault
    {
      get { return GetProperty(IsSystemDefaultProperty); }
    }

    protected override object GetIdValue()
    {
      return AccountStatusID;
    }

    #endregion

    #region initialize

    private TLAccountStatusInfo()
    { /* require use of factory method for object creation */ }

    /// <summary>
    /// Unlike the editable class, there is no MarkOld call, because a read-only object has no new
    /// or dirty state to clear.
    /// </summary>
    internal TLAccountStatusInfo(NullableDataReader dr)
    {
      Fetch(dr);
    }

    #endregion

    #region Authorization && Factory Method

    /// <summary>
    /// As written this returns true, so neither GetInfo overload throws SecurityException.
    /// </summary>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Integer criteria route to DataPortal_Fetch(int), which looks the row up by ID.
    /// </summary>
    public static TLAccountStatusInfo GetInfo(Int32 accountStatusID)
    {
      if (!CanGetObject())
      {
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountStatusInfo"));
      }

      return Csla.DataPortal.Fetch<TLAccountStatusInfo>(accountStatusID);
    }
    #endregion

    #region Criteria

    public static TLAccountStatusInfo GetInfo(string accountStatus)
    {
      if (!CanGetObject())
      {
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountStatusInfo"));
      }

      return Csla.DataPortal.Fetch<TLAccountStatusInfo>(accountStatus);
    }
    #endregion

    #region Criteria

    /// <summary>
    /// Throws TLAccountStatusInfoGet when no row comes back; only the first row returned is read.
    /// </summary>
    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountStatusGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatusID", criteria));

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
            {
              throw new DataPortalException(ExceptionResources.TLAccountStatusInfoGet, this);
            }
          }
        }
      }
    }

    /// <summary>
    /// Same as the ID lookup, but with the code as the parameter. If several rows came back, only
    /// the first would be used.
    /// </summary>
    private void DataPortal_Fetch(string criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountStatusGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatus", criteria));

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
            {
              throw new DataPortalException(ExceptionResources.TLAccountStatusInfoGet, this);
            }
          }
        }
      }
    }

    /// <summary>
    /// The reader must already be positioned on a row. IsSystemDefault is read here, so the result
    /// set must include that column.
    /// </summary>
    private void Fetch(NullableDataReader dr)
    {
      LoadProperty<int>(AccountStatusIDProperty, dr.GetInt32("AccountStatusID"));
      LoadProperty<string>(AccountStatusProperty, dr.GetString("AccountStatus"));
      LoadProperty<string>(AccountStatusDescProperty, dr.GetString("AccountStatusDesc"));
      LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
      LoadProperty<bool>(IsSystemDefaultProperty, dr.GetBoolean("IsSystemDefault"));
    }
    #endregion
  }
}
