/*
 * Keeps one user's inventory dashboard storeroom settings: an issue value and a receive value,
 * held as strings and stored in columns named with an IDs suffix. Get loads them through the CSLA
 * data portal into DataPortal_Fetch. That method either fills the object from the first row or
 * returns a new object carrying only the user ID. Save then runs DataPortal_Insert for a new
 * object and DataPortal_Update otherwise. Both write paths share SetParameters, so the two stored
 * procedures receive the same three parameters.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using System.Text;
using FASTER.Application.Common;



namespace FASTER.Business.Parts
{
  /// <summary>
  /// Serializable because the CSLA data portal serializes business objects when it moves them
  /// between client and server.
  /// </summary>
  [Serializable]
  public class DashboardStorerooms : BusinessBase<DashboardStorerooms>
  {

    #region " Properties and Methods "
    #region " Properties "

    /// <summary>
    /// SetProperty marks the object dirty and runs rules. The fetch path uses LoadProperty instead,
    /// so a freshly loaded object is not dirty.
    /// </summary>
    private static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);
    public int UserID
    {
      get { return GetProperty(UserIDProperty); }
      set { SetProperty(UserIDProperty, value); }
    }

    private static readonly PropertyInfo<string> InventoryIssueStoreroomIDProperty = RegisterProperty<string>(c => c.InventoryIssueStoreroomID);
    public string InventoryIssueStoreroomID
    {
      get { return GetProperty(InventoryIssueStoreroomIDProperty); }
      set { SetProperty(InventoryIssueStoreroomIDProperty, value); }
    }

    private static readonly PropertyInfo<string> InventoryReceiveStoreroomIDProperty = RegisterProperty<string>(c => c.InventoryReceiveStoreroomID);
    public string InventoryReceiveStoreroomID
    {
      get { return GetProperty(InventoryReceiveStoreroomIDProperty); }
      set { SetProperty(InventoryReceiveStoreroomIDProperty, value); }
    }


    #endregion

    #region " Methods "

    /// <summary>
    /// Private so callers must go through the factories; the data portal still creates the instance
    /// itself.
    /// </summary>
    private DashboardStorerooms()
    { /* Require use of factory methods */ }

    public static DashboardStorerooms NewDashboardStorerooms()
    {
      return DataPortal.Create<DashboardStorerooms>();
    }


    /// <summary>
    /// The int criteria routes to DataPortal_Fetch(int). An object is returned even when no row
    /// exists for the user, and it is then marked new.
    /// </summary>
    public static DashboardStorerooms Get(int userID)
    {
      return DataPortal.Fetch<DashboardStorerooms>(userID);
    }

    /// <summary>
    /// CSLA's Save may return a different instance from the one it was called on, so callers should
    /// keep the returned object.
    /// </summary>
    public DashboardStorerooms Save()
    {
      return base.Save();
    }
    #endregion

    #region " Data Access Methods "
    #region "Fetch"

    private void DataPortal_Fetch(int userID)
    {
      // The using blocks close the reader, command and connection manager in reverse order, even
      // if a call throws.
      using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.DashboardStoreroomsGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", userID));

          using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
          {
            // Only the first row is read. If the user has no saved row, the object keeps its
            // default values, takes the user's ID and is returned as new, so saving it inserts.
            if (rdr.Read())
            {
              Fetch(rdr);
            }
            else
            {
              LoadProperty(UserIDProperty, userID);
              MarkNew();
            }
          }
        }
      }
    }

    /// <summary>
    /// SafeDataReader returns an empty string for a null string column, so both storeroom
    /// properties end up empty rather than null.
    /// </summary>
    private void Fetch(SafeDataReader rdr)
    {

      LoadProperty(UserIDProperty, rdr.GetInt32("UserID"));
      LoadProperty(InventoryIssueStoreroomIDProperty, rdr.GetString("InventoryIssueStoreroomIDs"));
      LoadProperty(InventoryReceiveStoreroomIDProperty, rdr.GetString("InventoryReceiveStoreroomIDs"));
    }
    #endregion
      #region "Insert"

    protected override void DataPortal_Insert()
    {
      using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.DashboardStoreroomsInsert"))
        {
          SetParameters(ctx, cmd);

          // The rows-affected count from the insert is passed to the shared check together with
          // the insert's exception resource.
          FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, FASTER.Application.Common.ExceptionResources.DashboardStoreroomsNew, this);
        }
      }
    }
    #endregion

    #region "Update"

    protected override void DataPortal_Update()
    {
      using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.DashboardStoreroomsUpdate"))
        {
          SetParameters(ctx, cmd);

          FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, FASTER.Application.Common.ExceptionResources.DashboardStoreroomsUpdate, this);
        }
      }
    }
    #endregion
      #region "SetParameters"

    /// <summary>
    /// ReadProperty reads the values without property authorization checks. The same three
    /// parameter names must match both the insert and the update procedures.
    /// </summary>
    private void SetParameters(FASTER.Application.Common.ZennotiaConnectionManager ctx, FASTER.Application.Common.CommandWrapper cmd)
    {
      cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_InventoryIssueStoreroomIDs", ReadProperty(InventoryIssueStoreroomIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_InventoryReceiveStoreroomIDs", ReadProperty(InventoryReceiveStoreroomIDProperty)));
    }
    #endregion


    #endregion
    #endregion

  }
}
