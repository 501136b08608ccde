using System;
using Csla;
using Csla.Data;
using System.Data;
using System.Security;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// Cached list of all recurrence types, loaded by calling the procedure without an ID parameter.
  /// </summary>
  [Serializable()]
  public class IXLATORecurrenceTypeInfoList : ReadOnlyListBase<IXLATORecurrenceTypeInfoList, IXLATORecurrenceTypeInfo>
  {
    #region Framework Methods 

    /// <summary>
    /// Private constructor - use the factory methods to get a list of objects
    /// </summary>
    private IXLATORecurrenceTypeInfoList() 
    { 
      /* Empty constructor */
    }

    #endregion

    #region Factory Methods

    /// <summary>
    /// Checks to see if the current user has rights to get this sub-object/data.
    /// </summary>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Factory method. Loads a <see cref="IXLATORecurrenceTypeInfoList" /> collection.
    /// </summary>
    /// <returns>A reference to the fetched <see cref="IXLATORecurrenceTypeInfoList" /> collection.</returns>
    public static IXLATORecurrenceTypeInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATORecurrenceTypeInfoList"));

      // May return a shared cached instance instead of querying the database again.
      return Common.DataPortalCache.DataPortalFetch<IXLATORecurrenceTypeInfoList>();
    }

    private void DataPortal_Fetch()
    {
      // The list is unlocked and events are muted only while loading. The last two lines restore
      // both, so the order of those steps must stay.
      this.RaiseListChangedEvents = false;
      IsReadOnly = false;

      using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATORecurrenceTypeGet"))
        {
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // No rows gives an empty list without an error.
            while (dr.Read())
            {
              this.Add(new IXLATORecurrenceTypeInfo(dr));
            }
          }
        }
      }

      IsReadOnly = true;
      this.RaiseListChangedEvents = true;
    }

    #endregion
  }
}
