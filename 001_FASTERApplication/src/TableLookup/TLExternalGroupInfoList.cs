using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// TLExternalGroupInfoList (read only list).<br />
  /// This is a generated <see cref="TLExternalGroupInfoList"/> business object.
  /// This class is a root collection.
  /// </summary>
  /// <remarks>
  /// The items of the collection are <see cref="TLExternalGroupInfo"/> objects.
  /// </remarks>
  [Serializable]
  public class TLExternalGroupInfoList : ReadOnlyListBase<TLExternalGroupInfoList, TLExternalGroupInfo>
  {
    #region Constructors

    /// <summary>
    /// Private so lists come only from the GetInfoList factories through the data portal.
    /// </summary>
    private TLExternalGroupInfoList()
    {
    }

    #endregion // Constructors

    #region Factory Methods

    /// <summary>
    /// Determines whether the current principal has permission to retrieve <see cref="TLExternalGroupInfoList"/> list properties.
    /// </summary>
    /// <returns><c>true</c> if the user is allowed to retrieve properties, otherwise <c>false</c>.</returns>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Factory method. Loads a <see cref="TLExternalGroupInfoList" /> list object.
    /// </summary>
    /// <returns>A list of <see cref="TLExternalGroupInfoList"/> objects containing the property information.</returns>
    public static TLExternalGroupInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLExternalGroupInfoList"));
      return DataPortal.Fetch<TLExternalGroupInfoList>();
    }

    /// <summary>
    /// Factory method. Loads a <see cref="TLExternalGroupInfoList" /> list object.
    /// </summary>
    /// <returns>A list of <see cref="TLExternalGroupInfoList"/> objects containing the property information.</returns>
    public static TLExternalGroupInfoList GetInfoList(bool isObsolete)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLExternalGroupInfoList"));
      // True lists only obsolete groups and false only active ones; the overload without an
      // argument lists all.
      return DataPortal.Fetch<TLExternalGroupInfoList>(isObsolete);

    }
    #endregion // Factory Methods

    #region Data Access Portal

    /// <summary>
    /// Loads a <see cref="TLExternalGroupInfoList" /> object from the database.
    /// </summary>
    private void DataPortal_Fetch()
    {
      // The list is unlocked and change events are muted while it fills, so Add does not throw on
      // a read-only list and binding sees no event per item.
      RaiseListChangedEvents = false;
      IsReadOnly = false;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLExternalGroupGet"))
        {
          using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            while (dr.Read())
            {
              var obj = new TLExternalGroupInfo(dr);
              Add(obj);
            }
          }
        }
      }
      // Relocked and events restored afterwards; an exception while reading skips this, leaving
      // the list writable with events off.
      IsReadOnly = true;
      RaiseListChangedEvents = true;
    }

    /// <summary>
    /// Loads a <see cref="TLExternalGroupInfoList" /> list object from the database with fillter.
    /// </summary>
    private void DataPortal_Fetch(bool criteria)
    {
      RaiseListChangedEvents = false;
      IsReadOnly = false;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLExternalGroupGet"))
        {
          // All rows are fetched and filtered here in memory rather than by the procedure, so
          // every group is read whatever the flag.
          using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            while (dr.Read())
            {
              bool isObsolete = dr.GetBoolean("IsObsolete");
              // Rows whose IsObsolete differs from the requested flag are skipped, so the list
              // holds only one of active or obsolete groups.
              if(isObsolete.Equals(criteria))
                Add(new TLExternalGroupInfo(dr));
            }
          }
        }
      }
      IsReadOnly = true;
      RaiseListChangedEvents = true;
    }

    #endregion // Data Access Portal
  }
}
