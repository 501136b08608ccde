using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// History Reason ReadOnly list/info business object (<see cref="TLCapitalizationHistoryInfo"/>).
  /// This is a generated base class.
  /// </summary>
  [Serializable()]
  public class TLCapitalizationHistoryInfo : ReadOnlyBase<TLCapitalizationHistoryInfo>
  {
    #region Business Methods

    /// <summary>
    /// Maintains metadata about <see cref="HistoryReasonID"/> property.
    /// </summary>
    private static readonly PropertyInfo<int> HistoryReasonIDProperty = RegisterProperty<int>(new PropertyInfo<int>("HistoryReasonID", "History Reason ID"));
    /// <summary>
    /// Gets the History Reason ID.
    /// </summary>
    /// <value>The History Reason ID.</value>
    public int HistoryReasonID
    {
      get { return GetProperty(HistoryReasonIDProperty); }
    }

    /// <summary>
    /// Maintains metadata about <see cref="RepairReasonID"/> property.
    /// </summary>
    private static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(new PropertyInfo<int>("RepairReasonID", "Repair Reason ID"));
    /// <summary>
    /// Gets the ID of Repair Reason.
    /// </summary>
    /// <value>The Repair Reason ID.</value>
    public int RepairReasonID
    {
      get { return GetProperty(RepairReasonIDProperty); }
    }

    /// <summary>
    /// Maintains metadata about <see cref="RepairReason"/> property.
    /// </summary>
    private static readonly PropertyInfo<string> RepairReasonProperty = RegisterProperty<string>(new PropertyInfo<string>("RepairReason", "Repair Reason"));
    /// <summary>
    /// Gets the Repair Reason.
    /// </summary>
    /// <value>The Repair Reason.</value>
    public string RepairReason
    {
      get { return GetProperty(RepairReasonProperty); }
    }

    #endregion

    #region Factory Methods

    /// <summary>
    /// Determines whether the current user can retrieve the requested TLCapitalizationHistoryInfo object.
    /// </summary>
    /// <returns><c>true</c> if the user can get the object; otherwise, <c>false</c>.</returns>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Factory method. Returns a <see cref="TLCapitalizationHistoryInfo"/> object using repair reasonID as param.
    /// </summary>
    /// <param name="repairReasonID"></param>
    /// <returns>A reference to the created <see cref="TLCapitalizationHistoryInfo"/> object.</returns>
    public static TLCapitalizationHistoryInfo GetInfo(int repairReasonID)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCapitalizationHistoryInfo"));

      // The repair reason ID is the fetch criteria, not the history key.
      return DataPortal.Fetch<TLCapitalizationHistoryInfo>(repairReasonID);
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="TLCapitalizationHistoryInfo"/> class.
    /// </summary>
    private TLCapitalizationHistoryInfo() 
    { /* require use of factory method */
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TLCapitalizationHistoryInfo"/> class based on data from the persistency layer 
    /// (not the original form).
    /// </summary>
    internal TLCapitalizationHistoryInfo(NullableDataReader rdr)
    {
      // Used when a list fills items straight from its own reader, so no database call happens
      // here.
      Fetch(rdr);
    }

    #endregion

    #region Data Access

    /// <summary>
    /// Object data portal method to fetch objects from database.
    /// </summary>
    /// <param name="criteria">The criteria.</param>
    private void DataPortal_Fetch(int criteria)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLCapitalizationHistoryGet"))
        {
          // criteria is repair ReasonID
          cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", criteria));

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
            {
              // An unknown repair reason throws instead of returning an empty object, so callers
              // always get a loaded item or an exception.
              throw new DataPortalException(ExceptionResources.TLCapitalizationHistoryInfoGet, this);
            }
          } // using datareader
        } // using command
      } // using connection
    }

    /// <summary>
    /// Loads a <see cref="TLCapitalizationHistoryInfo"/> object from the current data source.
    /// </summary>
    /// <param name="dr">The <see cref="NullableDataReader"/> instance to use as data source.</param>
    private void Fetch(NullableDataReader dr)
    {
      // Name properties
      LoadProperty(HistoryReasonIDProperty, dr.GetInt32("HistoryReasonID"));
      LoadProperty(RepairReasonIDProperty, dr.GetInt32("RepairReasonID"));
      // The column is named Reason in the result set while the property is RepairReason, so a
      // renamed column breaks only this line.
      LoadProperty(RepairReasonProperty, dr.GetString("Reason"));
    }

    #endregion
  }
}
