using System;
using Csla;
using Csla.Data;
using System.Data;
using System.Security;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// Cached list of all purchase types, loaded by calling the procedure with no ID filter.
  /// </summary>
  [Serializable()]
  public class IXLATOPurchaseTypeInfoList : ReadOnlyListBase<IXLATOPurchaseTypeInfoList, IXLATOPurchaseTypeInfo>
  {
    #region Framework Methods 

    /// <summary>
    /// Private constructor - use the factory methods to get a list of objects
    /// </summary>
    private IXLATOPurchaseTypeInfoList() 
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
    /// Factory method. Loads a <see cref="IXLATOPurchaseTypeInfoList" /> collection.
    /// </summary>
    /// <returns>A reference to the fetched <see cref="IXLATOPurchaseTypeInfoList" /> collection.</returns>
    public static IXLATOPurchaseTypeInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOPurchaseTypeInfoList"));

      // Served through DataPortalCache, so repeat calls may share one list instance.
      return Common.DataPortalCache.DataPortalFetch<IXLATOPurchaseTypeInfoList>();
    }

    private void DataPortal_Fetch()
    {
      // Events stay off and the list stays writable only during loading, and the end of the method
      // reverses both.
      this.RaiseListChangedEvents = false;
      IsReadOnly = false;

      using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPurchaseTypeGet"))
        {
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // No rows gives an empty list.
            while (dr.Read())
            {
              this.Add(new IXLATOPurchaseTypeInfo(dr));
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
