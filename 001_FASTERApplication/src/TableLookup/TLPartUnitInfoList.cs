/*
 * Loads every part unit row returned by faster.TLPartUnitGet, called without parameters, into a
 * read-only list of TLPartUnitInfo. It can also keep only the rows whose obsolete flag matches a
 * given value. Each GetInfoList overload reaches the DataPortal_Fetch overload with the matching
 * criteria. Each fetch opens the list for adding and closes it again afterwards.
 */
using System;
using System.Security.Permissions;
using Csla;
using System.Data.SqlClient;
using System.Data;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  #region TLPartUnitInfoList

  /// <summary>
  /// TLPartUnitInfoList (read only list).<br/>
  /// This is a generated <see cref="TLPartUnitInfoList"/> business object.
  /// </summary>
  [Serializable()]
  public class TLPartUnitInfoList : ReadOnlyListBase<TLPartUnitInfoList, TLPartUnitInfo>
  {
    #region Factory Methods

    public static bool CanGetObject()
    {
      return true;
    }

    public static TLPartUnitInfoList GetInfoList()
    {
      if (!CanGetObject())
{
    throw new System.Security.SecurityException(string.Format(
                            ExceptionResources.ObjectViewNotAllowed, "TLPartUnitInfoList"));
}
      return DataPortal.Fetch<TLPartUnitInfoList>();
    }

      /// <summary>
      /// Filtering happens in memory after every row is read. Passing false keeps only units that
      /// are not obsolete.
      /// </summary>
      public static TLPartUnitInfoList GetInfoList(bool isObselete)
      {
          if (!CanGetObject())
              throw new System.Security.SecurityException(string.Format(
                                      ExceptionResources.ObjectViewNotAllowed, "TLPartUnitInfoList"));

          return DataPortal.Fetch<TLPartUnitInfoList>(isObselete);
      }

    #endregion

    #region Constructor

    private TLPartUnitInfoList() { }

    #endregion

    #region Data Access

      /// <summary>
      /// List change events are turned off and IsReadOnly is cleared so Add is allowed while
      /// loading. Both are restored after the loop.
      /// </summary>
      private void DataPortal_Fetch()
      {
          RaiseListChangedEvents = false;
          IsReadOnly = false;
          using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
          {
              using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUnitGet"))
              {
                  using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                  {
                      while (dr.Read())
                          Add(new TLPartUnitInfo(dr));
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
          using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
          {
              using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUnitGet"))
              {

                  using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                  {
                      while (dr.Read())
                      {
                          // Rows whose flag differs from the criteria are read but not added to
                          // the list.
                          if (dr.GetBoolean("isObsolete").Equals(criteria))
                              Add(new TLPartUnitInfo(dr));
                      }
                  }
              }
          }
          IsReadOnly = true;
          RaiseListChangedEvents = true;
      }
    #endregion
  }

  #endregion
}
