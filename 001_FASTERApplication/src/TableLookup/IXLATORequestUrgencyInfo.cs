/*
 * Loads a single read-only request urgency record, an integer ID paired with a description, from
 * the database. Either GetInfo overload hands its argument to DataPortal.Fetch, which picks the
 * DataPortal_Fetch whose parameter type matches. Both overloads run faster.IXLATORequestUrgencyGet
 * with one named parameter and copy the first returned row through Fetch. When no row comes back,
 * a DataPortalException is thrown instead of an empty object being returned.
 * IXLATORequestUrgencyInfoList builds its items through the internal reader constructor, which
 * reuses the same Fetch.
 */
using System;
using System.Linq.Expressions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  [Serializable]
  public partial class IXLATORequestUrgencyInfo : ReadOnlyBase<IXLATORequestUrgencyInfo>
  {

    #region Properties

    public int RequestUrgencyID
    {
      get { return GetProperty(RequestUrgencyIDProperty); }
    }

    public string RequestUrgencyDesc
    {
      get { return GetProperty(RequestUrgencyDescProperty); }
    }

    #endregion

    #region Property Info

    /// <summary>
    /// Registering through a lambda ties each PropertyInfo to the property's own name, which
    /// GetProperty and LoadProperty use to find the stored value.
    /// </summary>
    private static readonly PropertyInfo<int> RequestUrgencyIDProperty = RegisterProperty<int>(c => c.RequestUrgencyID);
    private static readonly PropertyInfo<string> RequestUrgencyDescProperty = RegisterProperty<string>(c => c.RequestUrgencyDesc);
    #endregion

    #region Constructors

    private IXLATORequestUrgencyInfo() { }
    /// <summary>
    /// The reader must already be positioned on a row. This constructor reads that row and does not
    /// advance it, so the list's loop is left to call Read.
    /// </summary>
    internal IXLATORequestUrgencyInfo(SafeDataReader dr)
    {
      Fetch(dr);
    }
    #endregion

    #region Factory Methods

    public static IXLATORequestUrgencyInfo GetInfo(string requestUrgencyDesc)
    {
      return DataPortal.Fetch<IXLATORequestUrgencyInfo>(requestUrgencyDesc);
    }

    public static IXLATORequestUrgencyInfo GetInfo(int requestUrgencyID)
    {
      return DataPortal.Fetch<IXLATORequestUrgencyInfo>(requestUrgencyID);
    }

    #endregion

    #region DataPortal Methods

    private void DataPortal_Fetch(string requestUrgencyDesc)
    {
      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORequestUrgencyGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_RequestUrgencyDesc", requestUrgencyDesc));

          using (var dr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
          {
            // Only the first row is used; any further rows the procedure returns are ignored.
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
              throw new DataPortalException(ExceptionResources.IXLATORequestUrgencyInfoGet, this);
          }
        }
      }
    }

    private void DataPortal_Fetch(int requestUrgencyID)
    {
      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORequestUrgencyGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_RequestUrgencyID", requestUrgencyID));

          using (var dr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
          {
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
              throw new DataPortalException(ExceptionResources.IXLATORequestUrgencyInfoGet, this);
          }
        }
      }
    }

    /// <summary>
    /// SafeDataReader returns a default value rather than throwing when a column holds a database
    /// null, so a null description arrives here without an error.
    /// </summary>
    private void Fetch(SafeDataReader rdr)
    {
      LoadProperty(RequestUrgencyIDProperty, rdr.GetInt32("RequestUrgencyID"));
      LoadProperty(RequestUrgencyDescProperty, rdr.GetString("RequestUrgencyDesc"));
    }

    #endregion

  }
}
