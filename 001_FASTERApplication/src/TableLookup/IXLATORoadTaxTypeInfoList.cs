using System;
using Csla;
using Csla.Data;
using System.Data;
using System.Security;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// IXLATORoadTaxTypeInfoList Business Object (Read-Only).
  /// </summary>
  [Serializable()]
  public class IXLATORoadTaxTypeInfoList : ReadOnlyListBase<IXLATORoadTaxTypeInfoList, IXLATORoadTaxTypeInfo>
  {
    #region Business Methods and Properties

    #endregion

    #region Factory Methods

    /// <summary>
    /// Private constructor to prevent direct creation 
    /// </summary>
    private IXLATORoadTaxTypeInfoList()
    {
      // Prevent creation of this object directly
    }

    /// <summary>
    /// Factory method. Loads a new <see cref="IXLATORoadTaxTypeInfoList" /> collection.
    /// </summary>
    /// <returns>A reference to the fetched <see cref="IXLATORoadTaxTypeInfoList" /> collection.</returns>
    public static IXLATORoadTaxTypeInfoList GetInfoList()
    {
      // No permission check is made here, and the list comes from DataPortalCache, so repeat calls
      // may get a shared instance.
      return Common.DataPortalCache.DataPortalFetch<IXLATORoadTaxTypeInfoList>();
    }

    /// <summary>
    /// Loads a <see cref="IXLATORoadTaxTypeInfoList" /> collection from the database.
    /// </summary>
    private void DataPortal_Fetch()
    {
      // Loading happens with events off and the list writable. Both are restored at the end so the
      // cached list cannot be changed afterwards.
      this.RaiseListChangedEvents = false;
      IsReadOnly = false;

      using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cm = connManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATORoadTaxTypeGet"))
        {
          using (SafeDataReader dr = new SafeDataReader(cm.ExecuteReader(true)))
          {
            // An empty result gives an empty list.
            while (dr.Read())
            {
              this.Add(new IXLATORoadTaxTypeInfo(dr));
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
