/*
 * Loads every request urgency row into a read-only list of IXLATORequestUrgencyInfo. GetInfoList
 * goes through DataPortalCache, which reaches DataPortal_Fetch. That method runs
 * faster.IXLATORequestUrgencyGet with no parameters and turns each row into one item.
 */
using System;
using System.Linq.Expressions;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Properties;
using Csla.Reflection;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  [Serializable]
  public partial class IXLATORequestUrgencyInfoList : ReadOnlyListBase<IXLATORequestUrgencyInfoList, IXLATORequestUrgencyInfo>
  {

    private IXLATORequestUrgencyInfoList() { }

    #region Factory Methods

    public static IXLATORequestUrgencyInfoList GetInfoList()
    {
      return DataPortalCache.DataPortalFetch<IXLATORequestUrgencyInfoList>();
    }

    #endregion

    #region DataPortal

    private void DataPortal_Fetch()
    {
      // The list is opened for writing and its change notifications are paused only while rows are
      // added; both are restored after the reader is done.
      RaiseListChangedEvents = false;
      IsReadOnly = false;

      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORequestUrgencyGet"))
        {
          using (var dr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
          {
            while (dr.Read())
            {
              Add(new IXLATORequestUrgencyInfo(dr));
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
