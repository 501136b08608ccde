using System;
using System.Data;
using System.Security.Principal;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// TLPartCustomSpecTypeInfoList (read only list).<br/>
  /// This is a generated <see cref="TLPartCustomSpecTypeInfoList"/> business object.
  /// </summary>
  [Serializable]
  public class TLPartCustomSpecTypeInfoList : ReadOnlyListBase<TLPartCustomSpecTypeInfoList, TLPartCustomSpecTypeInfo>
  {
    #region Constructor

    private TLPartCustomSpecTypeInfoList()
    { /* Require use of factory method */ }
    
    #endregion

    #region Factory Methods
    
    /// <summary>
    /// Determines whether the current user can get a read-only list of TLPartCustomSpecTypeInfo 
    /// items.
    /// </summary>
    /// <returns>A value indicating if fetching a read-only list is allowed.</returns>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Factory method. Gets a read-only list of <see cref="TLPartCustomSpecTypeInfoList"/> items.
    /// </summary>
    /// <returns>A <see cref="TLPartCustomSpecTypeInfoList"/> object.</returns>
    public static TLPartCustomSpecTypeInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCustomSpecTypeInfoList"));

      return DataPortal.Fetch<TLPartCustomSpecTypeInfoList>();
    }

    /// <summary>
    /// Factory method. Gets a read-only list of <see cref="TLPartCustomSpecTypeInfoList"/> items.
    /// </summary>
    /// <param name="isObselete">The isObselete.</param>
    /// <returns>A <see cref="TLPartCustomSpecTypeInfoList"/> object.</returns>
    public static TLPartCustomSpecTypeInfoList GetInfoList(bool isObselete)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCustomSpecTypeInfoList"));

      return DataPortal.Fetch<TLPartCustomSpecTypeInfoList>(isObselete);
    }
    #endregion

    #region Data Access

    private void DataPortal_Fetch()
    {
      // Events are suppressed and the read-only lock is lifted so rows can be added in bulk. Both
      // are restored once loading ends.
      RaiseListChangedEvents = false;
      IsReadOnly = false;
      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecTypeGet"))
        {
        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
        {
          while (dr.Read())
          {
             this.Add(new TLPartCustomSpecTypeInfo(dr));
          }
        }
      }
      }
      IsReadOnly = true;
      RaiseListChangedEvents = true;
    }

    /// <summary>
    /// Every type row is fetched and then filtered in memory on IsObsolete. Pass false for active
    /// entries only and true for obsolete entries only.
    /// </summary>
    private void DataPortal_Fetch(bool criteria)
    {
      RaiseListChangedEvents = false;
      IsReadOnly = false;
      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecTypeGet"))
        {
        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
        {
          while (dr.Read())
          {
             // Rows that do not match are skipped without building an object, so the list may come
             // back empty.
             if (dr.GetBoolean("IsObsolete").Equals(criteria))
              {
               this.Add(new TLPartCustomSpecTypeInfo(dr));
              }
          }
        }
      }
      }
      IsReadOnly = true;
      RaiseListChangedEvents = true;
    }

    #endregion
  } // TLPartCustomSpecTypeInfoList
} // FASTER.Application.TableLookup
