using System;
using Csla;
using Csla.Data;
using System.Data;
using System.Security;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// Cached list of every payment type, filled by calling the same stored procedure with no ID
  /// parameter.
  /// </summary>
  [Serializable()]
  public class IXLATOPaymentTypeInfoList : ReadOnlyListBase<IXLATOPaymentTypeInfoList, IXLATOPaymentTypeInfo>
  {
    #region Framework Methods 

    /// <summary>
    /// Private constructor - use the factory methods to get a list of objects
    /// </summary>
    private IXLATOPaymentTypeInfoList() 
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
    /// Factory method. Loads a <see cref="IXLATOPaymentTypeInfoList" /> collection.
    /// </summary>
    /// <returns>A reference to the fetched <see cref="IXLATOPaymentTypeInfoList" /> collection.</returns>
    public static IXLATOPaymentTypeInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOPaymentTypeInfoList"));

      // The list comes from DataPortalCache rather than DataPortal directly, so repeat calls can
      // get a shared instance instead of querying again.
      return Common.DataPortalCache.DataPortalFetch<IXLATOPaymentTypeInfoList>();
    }

    private void DataPortal_Fetch()
    {
      // List change events are switched off and the list is unlocked while rows are added. The two
      // lines at the end restore both, so the order of those steps must stay.
      this.RaiseListChangedEvents = false;
      IsReadOnly = false;

      using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPaymentTypeGet"))
        {
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // An empty result gives an empty list, not an error.
            while (dr.Read())
            {
              this.Add(new IXLATOPaymentTypeInfo(dr));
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
