using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// TableLookup.TLCapitalizationHistory ReadOnly list/info business object (<see cref="TLCapitalizationHistoryInfoList"/>).
  /// This is a generated base class.
  /// </summary>
  [Serializable]
  public class TLCapitalizationHistoryInfoList : ReadOnlyListBase<TLCapitalizationHistoryInfoList, TLCapitalizationHistoryInfo>
  {
    #region Factory Methods

    /// <summary>
    /// Determines whether the current user can retrieve the requested object.
    /// </summary>
    /// <returns><c>true</c> if the user can get the object; otherwise, <c>false</c>.</returns>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Factory method. Retrieves a <see cref="TLCapitalizationHistoryInfoList"/> collection.
    /// </summary>
    /// <returns>A reference to the created <see cref="TLCapitalizationHistoryInfoList"/> list.</returns>
    public static TLCapitalizationHistoryInfoList GetInfoList()
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCapitalizationHistoryInfoList"));

      return DataPortal.Fetch<TLCapitalizationHistoryInfoList>();
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="TLCapitalizationHistoryInfoList"/> class.
    /// </summary>
    private TLCapitalizationHistoryInfoList() 
    { /* Require use of factory methods */ }

    #endregion

    #region Data Access

    /// <summary>
    /// Loads all items of the collection from the database.
    /// </summary>
    private void DataPortal_Fetch()
    {
      // By doing this, ListChanged events will be suspended, increasing load speed:
      RaiseListChangedEvents = false;
      // The list has to be writable while Add runs; it is set back to read-only after loading.
      IsReadOnly = false;

      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLCapitalizationHistoryGet"))
        {
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            while (dr.Read())
            {
              // Each item reads from the current row, so it has to be built before the next Read
              // moves the reader on.
              TLCapitalizationHistoryInfo objTLCapitalizationHistory = new TLCapitalizationHistoryInfo(dr);
              Add(objTLCapitalizationHistory);
            }
          } // using datareader
        } // using command
      } // using connection

      // Read-only is restored before change events resume so listeners never see a writable list.
      IsReadOnly = true;
      RaiseListChangedEvents = true;
    }

    #endregion
  }
}
