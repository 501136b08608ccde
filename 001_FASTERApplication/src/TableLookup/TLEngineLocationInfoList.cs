/*
 * Read-only list of engine location views. It is filled by calling faster.TLEngineLocationGet with
 * no parameters and wrapping each returned row in a TLEngineLocationInfo. One factory returns
 * every row. The other keeps only the rows whose IsObsolete value equals the requested flag, and
 * it filters them in code after reading.
 */
using System;
using System.Security;
using CslaDataProvider = Csla.Data;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// TLEngineLocationInfoList (read only list).
  /// </summary>
  [Serializable()]
  public class TLEngineLocationInfoList : ReadOnlyListBase<TLEngineLocationInfoList, TLEngineLocationInfo>
  {
    #region Factory Methods

    /// <summary>
    /// Returns list of all engine location info
    /// </summary>
    /// <returns>A reference to the fetched <see cref="TLEngineLocationInfoList"/>.</returns>
    public static TLEngineLocationInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLEngineLocationInfoList"));
      return DataPortal.Fetch<TLEngineLocationInfoList>();
    }

    public static TLEngineLocationInfoList GetInfoList(bool isObsolete)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLEngineLocationInfoList"));
      return DataPortal.Fetch<TLEngineLocationInfoList>(isObsolete);
    }
    
    #endregion

    #region Constructor
    private TLEngineLocationInfoList() 
    { /* require use of factory methods */ }
    #endregion
    #region Data Access

    private void DataPortal_Fetch()
    {
      // List-changed events are turned off and the list is made writable only while rows are
      // added. Both are restored afterwards, so callers receive a read-only list.
      RaiseListChangedEvents = false;
      IsReadOnly = false;
      using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure,
          "faster.TLEngineLocationGet"))
        {
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // An empty result gives an empty list rather than an error.
            while (dr.Read())
            {
              Add(new TLEngineLocationInfo(dr));
            }
          }
        }
      }
      IsReadOnly = true;
      RaiseListChangedEvents = true;
    }

    private void DataPortal_Fetch(bool criteria)
    {
      RaiseListChangedEvents = false;
      IsReadOnly = false;
      using (ZennotiaConnectionManager mtm = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = mtm.CreateCommand(CommandType.StoredProcedure,
          "faster.TLEngineLocationGet"))
        {
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            while (dr.Read())
            {
              // The filtering happens here, not in the procedure. For example, GetInfoList(false)
              // keeps only the rows whose IsObsolete is false.
              if (dr.GetBoolean("IsObsolete").Equals(criteria))
                Add(new TLEngineLocationInfo(dr));
            }
          }
        }
      }
      IsReadOnly = true;
      RaiseListChangedEvents = true;
    }

  
    #endregion
    #region Authorization
    /// <summary>
    /// Always returns true, so both factories always go on to the fetch.
    /// </summary>
    public static bool CanGetObject()
    {
      return true;
    }
    #endregion
  }
}
