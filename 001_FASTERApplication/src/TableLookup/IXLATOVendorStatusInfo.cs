/*
 * Loads one read-only vendor status by its ID and builds a display text from it. GetInfo checks
 * CanGetObject and calls DataPortal.Fetch, which runs DataPortal_Fetch(int). That method calls
 * faster.IXLATOVendorStatusGet with @p_VendorStatusID, copies the first row through Fetch, and
 * throws a DataPortalException when no row is returned. The internal reader constructor, used by
 * IXLATOVendorStatusInfoList, fills an item through the same Fetch.
 */
using System;
using System.ComponentModel;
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
  /// IXLATOVendorStatusInfo (read only object).
  /// </summary>
  [Serializable]
  public partial class IXLATOVendorStatusInfo : ReadOnlyBase<IXLATOVendorStatusInfo>
  {
    #region Business methods

    public int VendorStatusID
    {
      get { return GetProperty(VendorStatusIDProperty); }
    }

    public string VendorStatus
    {
      get { return GetProperty(VendorStatusProperty); }
    }

    /// <summary>
    /// Not a database column; Fetch composes it from the ID and the status.
    /// </summary>
    public string VendorStatusDescEx
    {
      get { return GetProperty(VendorStatusDescExProperty); }
    }

    #endregion

    #region Property Information

    private static readonly PropertyInfo<int> VendorStatusIDProperty = RegisterProperty<int>(typeof(IXLATOVendorStatusInfo), new PropertyInfo<int>("VendorStatusID", "Vendor Status ID"));
    private static readonly PropertyInfo<string> VendorStatusProperty = RegisterProperty<string>(typeof(IXLATOVendorStatusInfo), new PropertyInfo<string>("VendorStatus", "Vendor Status"));
    private static readonly PropertyInfo<string> VendorStatusDescExProperty = RegisterProperty<string>(typeof(IXLATOVendorStatusInfo), new PropertyInfo<string>("VendorStatusDescEx", "Vendor Status Description Extended"));

    #endregion

    #region Constructor

    private IXLATOVendorStatusInfo() { /* Prevent direct creation */ }

    internal IXLATOVendorStatusInfo(NullableDataReader dr)
    {
      Fetch(dr);
    }
    
    protected override object GetIdValue()
    {
      return ReadProperty(VendorStatusIDProperty);
    }

    #endregion
    #region Factory Methods

    public static bool CanGetObject()
    {
      return true;
    }

    public static IXLATOVendorStatusInfo GetInfo(int vendorStatusID)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOVendorStatusInfo"));

      return DataPortal.Fetch<IXLATOVendorStatusInfo>(vendorStatusID);
    }

    #endregion

    #region Data Access

    private void DataPortal_Fetch(int criteria)
    {
      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOVendorStatusGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_VendorStatusID", criteria));
          using (var dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            // Only the first returned row is used.
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
              throw new DataPortalException(ExceptionResources.IXLATOVendorStatusInfoGet, this);
          }
        }
      }
    }

    private void Fetch(NullableDataReader dr)
    {
      // These column names are also the ones every row of the list must carry, because the reader
      // constructor calls this method.
      LoadProperty(VendorStatusIDProperty, dr.GetInt32("VendorStatusID"));
      LoadProperty(VendorStatusProperty, dr.GetString("VendorStatus"));
      // Must run after the two loads above, since it reads their values back with ReadProperty.
      // For ID 3 and status "Active", the result is "3 [Active]".
      LoadProperty(
        VendorStatusDescExProperty, $"{ReadProperty(VendorStatusIDProperty)} [{ReadProperty(VendorStatusProperty)}]");
    }

    #endregion    
  }
}
