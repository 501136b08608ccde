/*
 * Loads one read-only KPI definition: its ID, description, and minimum and maximum height and
 * width. GetInfo checks CanGetObject and calls DataPortal.Fetch, which runs DataPortal_Fetch(int).
 * That method calls Dashboard.IXLATOKpiGet with @p_KpiID and copies the first row through Fetch,
 * throwing a DataPortalException when no row comes back. IXLATOKpiInfoList calls the same
 * procedure without the parameter and builds each item through the internal reader constructor.
 */
using System;
using System.Security;
using FASTER.Application.Common;
using Csla;

namespace FASTER.Application.TableLookup._Static
{
  [Serializable]
  public partial class IXLATOKpiInfo : ReadOnlyBase<IXLATOKpiInfo>
  {
    #region Property Info

    /// <summary>
    /// The lambdas bind each registration to its property's name, and the getters below read
    /// through these fields.
    /// </summary>
    private static readonly PropertyInfo<int> KpiIDProperty = RegisterProperty<int>(c => c.KpiID);
    private static readonly PropertyInfo<string> KpiDescProperty = RegisterProperty<string>(c => c.KpiDesc);
    /// <summary>
    /// Nothing here checks that a minimum stays at or below its maximum; the four size values are
    /// stored as the database returns them.
    /// </summary>
    private static readonly PropertyInfo<int> MinHeightProperty = RegisterProperty<int>(c => c.MinHeight);
    private static readonly PropertyInfo<int> MinWidthProperty = RegisterProperty<int>(c => c.MinWidth);
    private static readonly PropertyInfo<int> MaxHeightProperty = RegisterProperty<int>(c => c.MaxHeight);
    private static readonly PropertyInfo<int> MaxWidthProperty = RegisterProperty<int>(c => c.MaxWidth);

    public int KpiID
    {
      get { return GetProperty(KpiIDProperty); }
    }
    public string KpiDesc
    {
      get { return GetProperty(KpiDescProperty); }
    }
    public int MinHeight
    {
      get { return GetProperty(MinHeightProperty); }
    }
    public int MinWidth
    {
      get { return GetProperty(MinWidthProperty); }
    }
    public int MaxHeight
    {
      get { return GetProperty(MaxHeightProperty); }
    }
    public int MaxWidth
    {
      get { return GetProperty(MaxWidthProperty); }
    }
    #endregion

    #region Constructor

    private IXLATOKpiInfo() { /* Prevent direct creation */ }

    internal IXLATOKpiInfo(NullableDataReader dr)
    {
      Fetch(dr);
    }

    protected override object GetIdValue()
    {
      return ReadProperty(KpiIDProperty);
    }

    #endregion
    #region Factory Methods
    public static bool CanGetObject()
    {
      return true;
    }

    public static IXLATOKpiInfo GetInfo(int kpiID)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOKpiInfo"));

      return DataPortal.Fetch<IXLATOKpiInfo>(kpiID);
    }

    #endregion

    #region Data Access

    private void DataPortal_Fetch(int criteria)
    {
      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Dashboard.IXLATOKpiGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_KpiID", criteria));
          using (var dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            // Only the first row is used when @p_KpiID is supplied.
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
              throw new DataPortalException(ExceptionResources.IXLATOKpiInfoGet, this);
          }
        }
      }
    }

    /// <summary>
    /// All six columns must be present, in any order, because both the single fetch and every row
    /// of the list come through here.
    /// </summary>
    private void Fetch(NullableDataReader dr)
    {
      LoadProperty(KpiIDProperty, dr.GetInt32("KpiID"));
      LoadProperty(KpiDescProperty, dr.GetString("KpiDesc"));
      LoadProperty(MinHeightProperty, dr.GetInt32("MinHeight"));
      LoadProperty(MinWidthProperty, dr.GetInt32("MinWidth"));
      LoadProperty(MaxHeightProperty, dr.GetInt32("MaxHeight"));
      LoadProperty(MaxWidthProperty, dr.GetInt32("MaxWidth"));
    }

    #endregion
  }
}
