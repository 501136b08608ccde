/*
 * Loads one read-only web service entry, an ID and description, by its ID. GetInfo checks
 * CanGetObject and calls DataPortal.Fetch, which runs DataPortal_Fetch(int). That method calls the
 * WebService.IXLATOWebServiceGet procedure with @p_WebServiceID and copies the first row through
 * Fetch, throwing a DataPortalException if there is none. IXLATOWebServiceInfoList builds its
 * items with the internal reader constructor and the same Fetch.
 */
using System;
using System.Data;
using System.Security;
using System.Text;
using Csla;
using Csla.Data;
using System.Security.Principal;
using System.Data.SqlClient;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// IXLATOWebServiceInfo (read only object).
  /// </summary>
  [Serializable]
  public partial class IXLATOWebServiceInfo : ReadOnlyBase<IXLATOWebServiceInfo>
  {
    #region Business methods

    public int WebServiceID
    {
      get { return GetProperty(WebServiceIDProperty); }
    }

    public string WebServiceDesc
    {
      get { return GetProperty(WebServiceDescProperty); }
    }

    #endregion

    #region Property Information

    private static readonly PropertyInfo<int> WebServiceIDProperty = RegisterProperty<int>(c => c.WebServiceID);
    private static readonly PropertyInfo<string> WebServiceDescProperty = RegisterProperty<string>(c => c.WebServiceDesc);

    #endregion

    #region Constructor

    private IXLATOWebServiceInfo() { /* Prevent direct creation */ }

    internal IXLATOWebServiceInfo(NullableDataReader dr)
    {
      Fetch(dr);
    }

    /// <summary>
    /// Supplies WebServiceID, read without an authorization check, as the identity value for the
    /// base class.
    /// </summary>
    protected override object GetIdValue()
    {
      return ReadProperty(WebServiceIDProperty);
    }

    #endregion
    #region Factory Methods
    /// <summary>
    /// Always returns true, so the guard in GetInfo never throws as written.
    /// </summary>
    public static bool CanGetObject()
    {
      return true;
    }

    public static IXLATOWebServiceInfo GetInfo(int webServiceID)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOWebServiceInfo"));

      return DataPortal.Fetch<IXLATOWebServiceInfo>(webServiceID);
    }

    #endregion

    #region Data Access

    private void DataPortal_Fetch(int criteria)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.IXLATOWebServiceGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_WebServiceID", criteria));
          using (var dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            // Only the first row is used; extra rows are ignored.
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
              throw new DataPortalException(ExceptionResources.IXLATOWebServiceInfoGet, this);
          }
        }
      }
    }

    /// <summary>
    /// Both the single-item query and the list query must return WebServiceID and WebServiceDesc
    /// columns, since both paths end here.
    /// </summary>
    private void Fetch(NullableDataReader dr)
    {
      LoadProperty(WebServiceIDProperty, dr.GetInt32("WebServiceID"));
      LoadProperty(WebServiceDescProperty, dr.GetString("WebServiceDesc"));
    }

    #endregion
  }
}
