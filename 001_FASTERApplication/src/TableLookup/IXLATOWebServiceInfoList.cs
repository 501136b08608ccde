/*
 * Loads the web service entries for one web method type as a read-only list. GetInfoList checks
 * CanGetObject and passes the type, along with its criteria type, to DataPortalCache, which
 * reaches DataPortal_Fetch(string). That method calls WebService.IXLATOWebServiceGet with
 * @p_WebMethodType and adds one IXLATOWebServiceInfo per row. This is the same procedure the
 * single-item class calls with an ID.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Serialization;
using System.Security.Principal;
using System.Data.SqlClient;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// IXLATOWebServiceInfoList (read only list).
  /// </summary>
  [Serializable]
  public partial class IXLATOWebServiceInfoList : ReadOnlyListBase<IXLATOWebServiceInfoList, IXLATOWebServiceInfo>
  {
    #region Constructor

    private IXLATOWebServiceInfoList() { /* require use of factory methods */ }
    
    public static bool CanGetObject()
    {
      return true;
    }

    #endregion
    #region Factory Methods
    public static IXLATOWebServiceInfoList GetInfoList(string webMethodType)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOWebServiceInfoList"));

      return DataPortalCache.DataPortalFetch<IXLATOWebServiceInfoList, string>(webMethodType);
    }

    #endregion

    #region Data Access

    /// <summary>
    /// If no row exists for the given type, the list is left empty; unlike the single-item fetch,
    /// nothing is thrown.
    /// </summary>
    private void DataPortal_Fetch(string criteria)
    {
      // Change events and writes are suspended only for the fill loop and restored once the reader
      // is closed.
      RaiseListChangedEvents = false;
      IsReadOnly = false;

      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.IXLATOWebServiceGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_WebMethodType", criteria));

          using (var dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            while (dr.Read())
            {
              Add(new IXLATOWebServiceInfo(dr));
            }
          }
        }
      }
      IsReadOnly = true;
      RaiseListChangedEvents = true;
    }
    #endregion
  }
}
