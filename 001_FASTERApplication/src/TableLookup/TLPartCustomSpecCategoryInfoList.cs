using System;
using System.Data;
using System.Security.Principal;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// TLPartCustomSpecCategoryInfoList (read only list).<br/>
  /// This is a generated <see cref="TLPartCustomSpecCategoryInfoList"/> business object.
  /// </summary>
  [Serializable]
  public class TLPartCustomSpecCategoryInfoList : ReadOnlyListBase<TLPartCustomSpecCategoryInfoList, TLPartCustomSpecCategoryInfo>
  {
    #region Constructor

    private TLPartCustomSpecCategoryInfoList()
    { /* Require use of factory method */ }
    
    #endregion

    #region Factory Methods
    
    /// <summary>
    /// Determines whether the current user can get a read-only list of TLPartCustomSpecCategoryInfo 
    /// items.
    /// </summary>
    /// <returns>A value indicating if fetching a read-only list is allowed.</returns>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Factory method. Gets a read-only list of <see cref="TLPartCustomSpecCategoryInfoList"/> items.
    /// </summary>
    /// <returns>A <see cref="TLPartCustomSpecCategoryInfoList"/> object.</returns>
    public static TLPartCustomSpecCategoryInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCustomSpecCategoryInfoList"));

      return DataPortal.Fetch<TLPartCustomSpecCategoryInfoList>();
    }

    /// <summary>
    /// Factory method. Gets a read-only list of <see cref="TLPartCustomSpecCategoryInfoList"/> items.
    /// </summary>
    /// <param name="isObselete">The isObselete.</param>
    /// <returns>A <see cref="TLPartCustomSpecCategoryInfoList"/> object.</returns>
    public static TLPartCustomSpecCategoryInfoList GetInfoList(bool isObselete)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCustomSpecCategoryInfoList"));

      return DataPortal.Fetch<TLPartCustomSpecCategoryInfoList>(isObselete);
    }
    #endregion

    #region Data Access

    private void DataPortal_Fetch()
    {
      // Turning off list-changed events and read-only mode lets Add work during the load and keeps
      // bound consumers from getting one event per row.
      RaiseListChangedEvents = false;
      IsReadOnly = false;
      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecCategoryGet"))
        {
        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
        {
          while (dr.Read())
          {
             this.Add(new TLPartCustomSpecCategoryInfo(dr));
          }
        }
      }
      }
      // The list is locked again only after the reader is done, so callers always get it
      // read-only. If the query throws, these flags are not restored.
      IsReadOnly = true;
      RaiseListChangedEvents = true;
    }

    /// <summary>
    /// The stored procedure is called with no parameter, so every row comes back and the obsolete
    /// filter runs in memory. Passing false keeps only active categories and passing true keeps
    /// only obsolete ones.
    /// </summary>
    private void DataPortal_Fetch(bool criteria)
    {
      RaiseListChangedEvents = false;
      IsReadOnly = false;
      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecCategoryGet"))
        {
        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
        {
          while (dr.Read())
          {
             // This reads IsObsolete as a non-null bool, so each row must supply that column.
             if (dr.GetBoolean("IsObsolete").Equals(criteria))
              {
               this.Add(new TLPartCustomSpecCategoryInfo(dr));
              }
          }
        }
      }
      }
      IsReadOnly = true;
      RaiseListChangedEvents = true;
    }

    #endregion
  } // TLPartCustomSpecCategoryInfoList
} // FASTER.Application.TableLookup
