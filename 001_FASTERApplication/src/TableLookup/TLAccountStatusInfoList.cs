/*
 * Read-only list of account status summaries, filled by calling the Get procedure with no
 * parameters and wrapping each returned row in a TLAccountStatusInfo. The bool overload of
 * GetInfoList filters on IsObsolete after the rows are read, not in the query.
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
  public class TLAccountStatusInfoList : ReadOnlyListBase<TLAccountStatusInfoList, TLAccountStatusInfo>
  {
    #region Authorization Rules

    /// <summary>
    /// As written this returns true, so neither GetInfoList overload throws SecurityException.
    /// </summary>
    public static bool CanGetObject()
    {
      return true;
    }

    #endregion

    #region Factory Methods

    private TLAccountStatusInfoList()
    { /* require use of factory method */ }

    public static TLAccountStatusInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountStatusInfoList"));

      return DataPortal.Fetch<TLAccountStatusInfoList>();
    }

    public static TLAccountStatusInfoList GetInfoList(Boolean isObsolete)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountStatusInfoList"));

      return DataPortal.Fetch<TLAccountStatusInfoList>(isObsolete);
    }

    #endregion

    #region Criteria

    /// <summary>
    /// IsReadOnly is lifted so that Add is allowed, and list-changed events are switched off so
    /// that no notification fires for each row. Both are restored once the reader is finished.
    /// </summary>
    private void DataPortal_Fetch()
    {
      RaiseListChangedEvents = false;
      IsReadOnly = false;

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountStatusGet"))
        {
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            while (dr.Read())
            {
              TLAccountStatusInfo obj = new TLAccountStatusInfo(dr);
              Add(obj);
            }
          }
        }
      }

      IsReadOnly = true;
      RaiseListChangedEvents = true;
    }

    /// <summary>
    /// Filters in code rather than in the query. GetInfoList(false) keeps only rows whose
    /// IsObsolete is false, and GetInfoList(true) only those where it is true. Every row is still
    /// read from the database.
    /// </summary>
    private void DataPortal_Fetch(bool criteria)
    {
      RaiseListChangedEvents = false;
      IsReadOnly = false;

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountStatusGet"))
        {
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            while (dr.Read())
            {
              if (dr.GetBoolean("IsObsolete").Equals(criteria))
              {
                Add(new TLAccountStatusInfo(dr));
              }
            }
          }
        }
      }

      IsReadOnly = true;
      RaiseListChangedEvents = true;
    }
    #endregion
  }
}
