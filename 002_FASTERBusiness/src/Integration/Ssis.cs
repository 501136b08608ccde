/*
 * Loads and saves the SSIS deployment record of one integration, keyed by IntegrationID, through
 * the integration.Ssis* stored procedures. Get throws when no row exists, so callers receive
 * either a loaded object or an error carrying the SsisGet text. Save writes all three fields
 * through DataPortal_Update, or runs the delete path when the object is marked for deletion, which
 * first confirms the row still exists.
 */
using System;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Resources;
using FASTER.Application;

namespace FASTER.Business.Integration
{
  [Serializable()]
  public class Ssis : Csla.BusinessBase<Ssis>
  {
    private Ssis()
    { }
    /// <summary>
    /// MarkOld makes the object count as an existing row; CheckConcurrency builds its prior
    /// instance here.
    /// </summary>
    internal Ssis(Csla.Data.SafeDataReader rdr)
    {
      MarkOld();
      Fetch(rdr);
    }
    /// <summary>
    /// There is no setter: only Fetch sets the ID, and update and delete use it as the row key.
    /// </summary>
    private static readonly Csla.PropertyInfo<int> IntegrationIDProperty = RegisterProperty<int>(c => c.IntegrationID);
    public int IntegrationID
    {
      get { return GetProperty(IntegrationIDProperty); }
    }

    private static readonly Csla.PropertyInfo<bool> IsDeployedProperty = RegisterProperty<bool>(c => c.IsDeployed);
    public bool IsDeployed
    {
      get { return GetProperty(IsDeployedProperty); }
      set { SetProperty(IsDeployedProperty, value); }
    }

    private static readonly Csla.PropertyInfo<string> FolderNameProperty = RegisterProperty<string>(c => c.FolderName);
    public string FolderName
    {
      get { return GetProperty(FolderNameProperty); }
      set { SetProperty(FolderNameProperty, value); }
    }

    public static Ssis Get(int integrationID)
    {
      return Csla.DataPortal.Fetch<Ssis>(integrationID);
    }
    public Ssis Save()
    {
      return base.Save();
    }

    /// <summary>
    /// Loads the first row; an empty result raises the SsisGet message, which
    /// SerialKey.UpdateSsisProjectDeploymentStatus matches to skip integrations without an SSIS
    /// record.
    /// </summary>
    private void DataPortal_Fetch(int criteria)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.SsisGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", criteria));

          using (var dr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
          {
            if (dr.Read())
            {
              Fetch(dr);
              return;
            }
            throw new Csla.DataPortalException(ExceptionResources.SsisGet, this);
          }
        }
      }
    }
    /// <summary>
    /// LoadProperty fills the values without marking the object dirty or running rules.
    /// </summary>
    private void Fetch(Csla.Data.SafeDataReader dr)
    {
      LoadProperty<int>(IntegrationIDProperty, dr.GetInt32("IntegrationID"));
      LoadProperty<bool>(IsDeployedProperty, dr.GetBoolean("IsDeployed"));
      LoadProperty<string>(FolderNameProperty, dr.GetString("FolderName"));
    }

    /// <summary>
    /// Sends the current values of all three fields, whichever of them changed.
    /// </summary>
    [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.SsisUpdate"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", ReadProperty<int>(IntegrationIDProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_IsDeployed", ReadProperty<bool>(IsDeployedProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_FolderName", ReadProperty<string>(FolderNameProperty)));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.SsisUpdate, this);
        }
      }
    }
    /// <summary>
    /// Routes a self-delete to the criteria delete using the loaded ID.
    /// </summary>
    [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf()
    {
      DataPortal_Delete(ReadProperty<int>(IntegrationIDProperty));
    }
    [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int criteria)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        CheckConcurrency(criteria);
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.SsisDelete"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", criteria));
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.SSISDelete, this);
        }
      }
    }
    /// <summary>
    /// Confirms only that the row exists, throwing EntityNotExist otherwise; unlike SerialKey, it
    /// compares no checksum.
    /// </summary>
    private void CheckConcurrency(int integrationID)
    {
      Ssis priorInstance = null;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.SsisGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", integrationID));

          using (var rdr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
          {
            if (rdr.Read())
              priorInstance = new Ssis(rdr);
          }
        }
      }
      if (object.Equals(priorInstance, null))
        throw new Csla.DataPortalException(string.Format(StringResources.EntityNotExist, typeof(Ssis).Name), this);
    }
  }
}
