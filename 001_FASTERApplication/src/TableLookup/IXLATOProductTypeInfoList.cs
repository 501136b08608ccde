using System;
using Csla;
using Csla.Data;
using System.Data;
using System.Security;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// Cached list of every product type, loaded by calling the procedure without an ID parameter.
  /// </summary>
  [Serializable()]
  public class IXLATOProductTypeInfoList : ReadOnlyListBase<IXLATOProductTypeInfoList, IXLATOProductTypeInfo>
  {
    #region Framework Methods 

    /// <summary>
    /// Private constructor - use the factory methods to get a list of objects
    /// </summary>
    private IXLATOProductTypeInfoList() 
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
    /// Factory method. Loads a <see cref="IXLATOProductTypeInfoList" /> collection.
    /// </summary>
    /// <returns>A reference to the fetched <see cref="IXLATOProductTypeInfoList" /> collection.</returns>
    public static IXLATOProductTypeInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOProductTypeInfoList"));

      // The result may be a cached shared instance, so callers should not expect fresh data on
      // each call.
      return Common.DataPortalCache.DataPortalFetch<IXLATOProductTypeInfoList>();
    }

    private void DataPortal_Fetch()
    {
      // The list is unlocked and events are muted only while loading. Both settings are restored
      // after the reader closes.
      this.RaiseListChangedEvents = false;
      IsReadOnly = false;

      using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOProductTypeGet"))
        {
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // Zero rows leave the list empty without raising an error.
            while (dr.Read())
            {
              IXLATOProductTypeInfo li = new IXLATOProductTypeInfo(dr);
              this.Add(li);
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
