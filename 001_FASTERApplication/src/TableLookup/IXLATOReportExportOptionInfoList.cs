using System;
using Csla;
using Csla.Data;
using System.Data;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// IXLATOReportExportOptionInfoList Business Object (Read-Only).
  /// </summary>
  [Serializable()]
  public class IXLATOReportExportOptionInfoList : ReadOnlyListBase<IXLATOReportExportOptionInfoList, IXLATOReportExportOptionInfo>
  {
    #region Business Methods and Properties

    #endregion

    #region Factory Methods

    /// <summary>
    /// Private constructor to prevent direct creation 
    /// </summary>
    private IXLATOReportExportOptionInfoList()
    {
      // Prevent creation of this object directly
    }


    /// <summary>
    /// Returns true if the user has rights
    /// </summary>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Factory method. Loads a new <see cref="IXLATOReportExportOptionInfoList" /> collection.
    /// </summary>
    /// <returns>A reference to the fetched <see cref="IXLATOReportExportOptionInfoList" /> collection.</returns>
    public static IXLATOReportExportOptionInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException("User is not allowed to view a Report Export Format");

      // Cached list of every export format, served through DataPortalCache, so repeat calls may
      // share one instance.
      return Common.DataPortalCache.DataPortalFetch<IXLATOReportExportOptionInfoList>();
    }

    /// <summary>
    /// Loads a <see cref="IXLATOReportExportOptionInfoList" /> collection from the database.
    /// </summary>
    private void DataPortal_Fetch()
    {
      // Events are muted and the list is unlocked while rows are added. The end of the method
      // reverses both, so additions cannot happen after loading.
      this.RaiseListChangedEvents = false;
      IsReadOnly = false;

      using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        // With no parameter, the procedure returns every export option.
        using (CommandWrapper cm = connManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOReportExportOptionGet"))
        {
          using (SafeDataReader dr = new SafeDataReader(cm.ExecuteReader(true)))
          {
            // If no rows come back, the list is empty rather than an error.
            while (dr.Read())
            {
              this.Add(new IXLATOReportExportOptionInfo(dr));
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
