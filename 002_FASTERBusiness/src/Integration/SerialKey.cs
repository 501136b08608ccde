/*
 * Holds one row of the faster SerialKey table as a CSLA editable object: reads go through
 * DataPortalCache, keyed by description or ID, and saves go through the data portal to stored
 * procedures. Insert and update both add shared parameters from SetParameters, read back output
 * values, and recompute the Crc32 checksum that CheckConcurrency compares on the next update.
 * Depending on AddOnTypeID, a save also registers an add-on, clears an integration's schedule,
 * configuration and SSIS deployment flag when its key is emptied, or disables a database trigger.
 * Each insert or update ends by invalidating the cache entries that reads depend on.
 */
using System;
using System.Data;
using System.Security.Principal;
using System.Security;
using FASTER.Application.Resources;
using FASTER.Application.Common;
using FASTER.Application;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Integration;
using Csla.Core.FieldManager;

namespace FASTER.Business.Integration
{
  [Serializable()]
  public class SerialKey : Csla.BusinessBase<SerialKey>
  {
    /// <summary>
    /// Loaded from a fetched row or from the insert's output parameter; it stays 0 when no row was
    /// found, which RegisterAddOnCommand reads as "not registered yet".
    /// </summary>
    public static readonly Csla.PropertyInfo<int> SerialKeyIDProperty = RegisterProperty<int>(c => c.SerialKeyID);
    public int SerialKeyID
    {
      get { return GetProperty<int>(SerialKeyIDProperty); }
      private set { LoadProperty<int>(SerialKeyIDProperty, value); }
    }

    public static readonly Csla.PropertyInfo<string> DescProperty = RegisterProperty<string>(c => c.Desc);
    public string Desc
    {
      get { return GetProperty(DescProperty); }
      set { SetProperty(DescProperty, value); }
    }

    public static readonly Csla.PropertyInfo<string> KeyProperty = RegisterProperty<string>(c => c.Key);
    /// <summary>
    /// The setter copies the current non-empty value into PreviousKey before replacing it, so
    /// InvalidateCache can clear the entry for the old key. Setting "A", then "B", then "C" leaves
    /// PreviousKey as "B": only the value just before the last change is kept. Fetch also goes
    /// through this setter.
    /// </summary>
    public string Key
    {
      get { return GetProperty(KeyProperty); }
      set
      {
        if (Key != string.Empty)
          PreviousKey = Key;
        SetProperty(KeyProperty, value);
      }
    }

    public static readonly Csla.PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
    public DateTime CreatedDate
    {
      get { return GetProperty<DateTime>(CreatedDateProperty); }
      private set { LoadProperty<DateTime>(CreatedDateProperty, value); }
    }

    public static readonly Csla.PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
    public int CreatedUserID
    {
      get { return GetProperty<int>(CreatedUserIDProperty); }
      private set { LoadProperty<int>(CreatedUserIDProperty, value); }
    }

    public static readonly Csla.PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
    public DateTime ModifiedDate
    {
      get { return GetProperty<DateTime>(ModifiedDateProperty); }
      private set { LoadProperty<DateTime>(ModifiedDateProperty, value); }
    }

    public static readonly Csla.PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
    public int ModifiedUserID
    {
      get { return GetProperty<int>(ModifiedUserIDProperty); }
      private set { LoadProperty<int>(ModifiedUserIDProperty, value); }
    }

    /// <summary>
    /// Written with LoadProperty, so recording the old key neither marks the object dirty nor runs
    /// rules.
    /// </summary>
    private static readonly Csla.PropertyInfo<string> PreviousKeyProperty = RegisterProperty<string>(c => c.PreviousKey);
    private string PreviousKey
    {
      get { return GetProperty<string>(PreviousKeyProperty); }
      set { LoadProperty<string>(PreviousKeyProperty, value); }
    }

    public static readonly Csla.PropertyInfo<int> AddOnTypeIDProperty = RegisterProperty<int>(c => c.AddOnTypeID);
    public int AddOnTypeID
    {
      get { return GetProperty<int>(AddOnTypeIDProperty); }
      set { SetProperty(AddOnTypeIDProperty, value); }
    }

    /// <summary>
    /// Checksum of the field values as last loaded or saved; editing properties does not refresh
    /// it, which lets CheckConcurrency compare it against a fresh read of the row.
    /// </summary>
    [Csla.NotUndoable]
    public static readonly Csla.PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
    public uint Crc32
    {
      get { return GetProperty<uint>(Crc32Property); }
      private set { LoadProperty<uint>(Crc32Property, value); }
    }

    protected override void AddBusinessRules()
    {
      base.AddBusinessRules();
    }
    private SerialKey()
    {
    }	

    /// <summary>
    /// MarkOld comes first so the object counts as an existing row; CheckConcurrency builds its
    /// prior instance through this constructor.
    /// </summary>
    internal SerialKey(Csla.Data.SafeDataReader rdr)
    {
      MarkOld();
      Fetch(rdr);
    }
    /// <summary>
    /// The database ID serves as the object's identity for CSLA.
    /// </summary>
    protected override object GetIdValue()
    {
      return ReadProperty<int>(SerialKeyIDProperty);
    }
    public static bool CanAddObject()
    {
      return SetupPermission.Check(SetupPerm.Can_Edit_Integration_Setup);
    }
    public static bool CanGetObject()
    {
      return SetupPermission.Check(SetupPerm.Can_Add_Integration_Setup);
    }

    public static bool CanEditObject()
    {
      return SetupPermission.Check(SetupPerm.Can_Edit_Integration_Setup);
    }
    public static SerialKey NewSerialKey()
    {
      if (!(CanAddObject()))
        throw new SecurityException("User is not authorized to add a SerialKey");
      return Csla.DataPortal.Create<SerialKey>();
    }
    public static SerialKey Get(string desc)
    {
      if (!(CanGetObject()))
        throw new SecurityException("User not authorized to view a SerialKey");
      return DataPortalCache.DataPortalFetch<SerialKey, string>(string.Format(CacheKeyResources.SerialKey_Desc, desc), desc);
    }
    public static SerialKey Get(int serialKeyID)
    {
      if (!(CanGetObject()))
        throw new SecurityException("User not authorized to view a SerialKey");
      return DataPortalCache.DataPortalFetch<SerialKey, int>(string.Format(CacheKeyResources.SerialKey_SerialKeyID, serialKeyID), serialKeyID);
    }
    /// <summary>
    /// A new object must pass both CanAddObject and CanEditObject; an existing one only
    /// CanEditObject.
    /// </summary>
    public SerialKey Save()
    {
      if (IsNew && !(CanAddObject()))
        throw new SecurityException("User not authorized to add a SerialKey");
      if (!(CanEditObject()))
        throw new SecurityException("User not authorized to edit a SerialKey");
      return base.Save();
    }
    /// <summary>
    /// RunLocal keeps creation in the calling process with no database work. The creator is stamped
    /// from the current identity, and the cast throws InvalidCastException if that identity is
    /// another type.
    /// </summary>
    [Csla.RunLocal]
    protected override void DataPortal_Create()
    {
      using (BypassPropertyChecks)
      {
        CreatedUserID = ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId;
      }
      CheckObjectRules();
    }
    /// <summary>
    /// Both fetch overloads call faster.SerialKeyGet, differing only in the parameter sent. With no
    /// matching row nothing is loaded, so the caller gets an object with default values and
    /// SerialKeyID 0 rather than an exception.
    /// </summary>
    private void DataPortal_Fetch(string desc)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.SerialKeyGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_Desc", desc));

          using (var rdr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
          {
            if (rdr.Read())
              Fetch(rdr);
          }
        }
      }
    }
    private void DataPortal_Fetch(int serialKeyID)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.SerialKeyGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_SerialKeyID", serialKeyID));

          using (var rdr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
          {
            if (rdr.Read())
              Fetch(rdr);
          }
        }
      }
    }
    /// <summary>
    /// The duplicate check, the insert and any add-on registration run inside one TransactionScope;
    /// cache invalidation comes last, after the writes.
    /// </summary>
    [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (BypassPropertyChecks)
        {
          // Rejects the insert with EntityExist before any write when a row with the same key
          // already exists.
          CheckInsert(Key);
          using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.SerialKeyInsert"))
          {
            SetParameters(ctx, cmd);
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", CreatedUserID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AddOnTypeID", AddOnTypeID));
            // Output parameters: the stored procedure returns the creation date and the new ID,
            // which are read back after execution.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_SerialKeyID", DbType.Int32));

            Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, string.Format(ExceptionResources.SerialKeyNew, Desc), this);
            CreatedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_CreatedDate"].Value);
            // @p_ModifiedDate is the output parameter that SetParameters added.
            ModifiedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
            SerialKeyID = (int)cmd.Parameters["@p_SerialKeyID"].Value;
            // Recomputed after the ID and dates are loaded, so the checksum matches the stored row
            // for the next CheckConcurrency.
            Crc32 = Function.GetChecksum(FieldManager);
          }
          // Integration rows register the Integrations add-on as part of the same insert.
          if (AddOnTypeID == (int)AddOnTypes.INTEGRATION)
            RegisterAddOn(AddOnResources.Integrations);
        }
        InvalidateCache();
      }
    }
    [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (BypassPropertyChecks)
        {
          // Runs first, so nothing is written when the row is gone or was changed since this
          // object was loaded.
          CheckConcurrency(SerialKeyID);
          using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.SerialKeyUpdate"))
          {
            SetParameters(ctx, cmd);
            cmd.Parameters.Add(ctx.CreateParameter("@p_SerialKeyID", SerialKeyID));

            Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, string.Format(ExceptionResources.SerialKeyUpdate, Desc), this);
            ModifiedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
            Crc32 = Function.GetChecksum(FieldManager);
            // For integrations, an emptied key tears down the schedule, configuration and SSIS
            // status; a non-empty key registers the add-on.
            if (AddOnTypeID == (int)AddOnTypes.INTEGRATION)
            {
              if (string.IsNullOrWhiteSpace(Key))
                UpdateIntegrationConfiguration();
              else
                RegisterAddOn(AddOnResources.Integrations);
            }
            // Custom database objects have their trigger disabled, using Desc as the add-on name.
            if (AddOnTypeID == (int)AddOnTypes.CUSTOMDBOBJECT)
              DisableTrigger(Desc);
          }
        }
        InvalidateCache();
      }
    }
    /// <summary>
    /// Maps reader columns to properties under BypassPropertyChecks; the checksum is taken last so
    /// it covers every loaded value.
    /// </summary>
    private void Fetch(Csla.Data.SafeDataReader rdr)
    {
      using (BypassPropertyChecks)
      {
        SerialKeyID = rdr.GetInt32("SerialKeyID");
        Desc = rdr.GetString("Desc");
        Key = rdr.GetString("SerialKey");
        CreatedDate = Function.ToLocalTime(rdr.GetDateTime("CreatedDate"));
        ModifiedDate = Function.ToLocalTime(rdr.GetDateTime("ModifiedDate"));
        CreatedUserID = rdr.GetInt32("CreatedUserID");
        ModifiedUserID = rdr.GetInt32("ModifiedUserID");
        AddOnTypeID = rdr.GetInt32("AddOnTypeID");
        Crc32 = Function.GetChecksum(FieldManager);
      }
    }
    private void CheckInsert(string key)
    {
      var isRecordExisted = false;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.SerialKeyGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_SerialKey", key));
          isRecordExisted = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
        }
      }
      if (isRecordExisted)
        throw new Csla.DataPortalException(StringResources.EntityExist, this);
    }
    private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
    {
      using (BypassPropertyChecks)
      {
        ModifiedUserID = ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId;
        cmd.Parameters.Add(ctx.CreateParameter("@p_Desc", Desc));
        cmd.Parameters.Add(ctx.CreateParameter("@p_SerialKey", Key));
        cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ModifiedUserID));
        cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
      }
    }
    /// <summary>
    /// Re-reads the row by ID through the reader constructor, whose Fetch computes a fresh
    /// checksum. If two users load a row with checksum X and one saves it so the row now yields Y,
    /// the other's update sees Y ≠ X and throws ConcurrencyException. A missing row throws
    /// EntityNotExist.
    /// </summary>
    private void CheckConcurrency(int serialKeyID)
    {
      SerialKey priorInstance = null;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.SerialKeyGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_SerialKeyID", serialKeyID));

          using (var rdr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
          {
            if (rdr.Read())
              priorInstance = new SerialKey(rdr);
          }
        }
      }
      if (object.Equals(priorInstance, null))
        throw new Csla.DataPortalException(string.Format(StringResources.EntityNotExist, typeof(SerialKey).Name), this);
      if (ReadProperty<uint>(Crc32Property).Equals(priorInstance.Crc32).Equals(false))
        throw new Csla.DataPortalException(string.Format(StringResources.ConcurrencyException, typeof(SerialKey).Name), this);
    }

    /// <summary>
    /// Looks up the integration by Desc, removes its schedule, blanks each configuration value and
    /// marks its SSIS project undeployed. A failure whose message contains the IntegrationInfoGet
    /// text is ignored; any other is wrapped as IntegrationConfigurationUpdate.
    /// </summary>
    private void UpdateIntegrationConfiguration()
    {
      Logger.Verbose("UpdateIntegrationConfiguration: " + Desc);
      try
      {
        // remove integration schedule
        var info = IntegrationInfo.GetInfo(null, Desc, true);
        if (info != null)
        {
          RemoveIntegrationSchedule(info.IntegrationID);
          // blank out the configuration
          var list = IntegrationConfigurationList.GetList(info.IntegrationID);
          foreach (var item in list)
            item.ConfigurationKeyValue = string.Empty;
          // Save returns the saved list, so the result replaces the old reference.
          list = list.Save();
          // mark ssis project deployment status
          UpdateSsisProjectDeploymentStatus(info.IntegrationID);
        }
      }
      catch (Exception ex)
      {
        if(ex.Message.Contains(ExceptionResources.IntegrationInfoGet).Equals(false))
          throw new Csla.DataPortalException(ExceptionResources.IntegrationConfigurationUpdate, ex);
      }
    }
    /// <summary>
    /// Delete only marks the schedule; Save performs the removal. A failure carrying the
    /// IntegrationSchedulerGet text is ignored, so a missing schedule does not stop the rest of the
    /// teardown.
    /// </summary>
    private void RemoveIntegrationSchedule(int integrationID)
    {
      try
      {
        var scheduler = IntegrationSchedule.Get(integrationID);
        scheduler.Delete();
        scheduler.Save();
      }
      catch (Exception ex)
      {
        if (ex.Message.Contains(ExceptionResources.IntegrationSchedulerGet).Equals(false))
          throw new Csla.DataPortalException(ExceptionResources.IntegrationSchedulerDelete, ex);
      }
    }
    /// <summary>
    /// A failure carrying the SsisGet text, which Ssis raises when no record exists, is ignored;
    /// others are wrapped as SsisUpdate.
    /// </summary>
    private void UpdateSsisProjectDeploymentStatus(int integrationID)
    {
      try
      {
        var ssis = Ssis.Get(integrationID);
        ssis.IsDeployed = false;
        ssis.Save();
      }
      catch (Exception ex)
      {
        if (ex.Message.Contains(ExceptionResources.SsisGet).Equals(false))
          throw new Csla.DataPortalException(ExceptionResources.SsisUpdate, ex);
      }
    }
    /// <summary>
    /// Clears the ID and description keys that Get reads, the related info entries and the info
    /// list.
    /// </summary>
    private void InvalidateCache()
    {
      DataPortalCache.Invalidate(CacheKeyResources.SerialKey_SerialKeyID, SerialKeyID);
      DataPortalCache.Invalidate(CacheKeyResources.SerialKey_Desc, Desc);
      DataPortalCache.Invalidate(CacheKeyResources.SerialKeyInfo_Desc, Desc);
      DataPortalCache.Invalidate(CacheKeyResources.SerialKeyInfoList);

      // When the key has been changed, we want to invalidate cache associated with the previous key as well in order to sync with the smp
      string previousKey = PreviousKey == string.Empty ? Key : PreviousKey;
      // If Key changed from "A" to "B", previousKey is "A" and the entry under "A" is cleared;
      // with no change it is the current Key.
      DataPortalCache.Invalidate(CacheKeyResources.SerialKeyInfo_Key, previousKey);

      // Invalidate WebApi cache
      DataPortalCache.InvalidateWebApiCache(GetType().Name, Desc, previousKey);
    }
    /// <summary>
    /// Each static helper runs its command through the data portal.
    /// </summary>
    public static void RegisterAddOn(string addOnName)
    {
      Csla.DataPortal.Execute(new RegisterAddOnCommand(addOnName));
    }
    public static void EnableTrigger(string addOnName)
    {
      Csla.DataPortal.Execute(new EnableTriggerCommand(addOnName));
    }
    public static void DisableTrigger(string addOnName)
    {
      Csla.DataPortal.Execute(new DisableTriggerCommand(addOnName));
    }
    /// <summary>
    /// Ensures a SerialKey row exists for an add-on, taking its key details from the add-on key
    /// lookup. It goes through Get, NewSerialKey and Save, so the caller needs their permissions.
    /// </summary>
    [Serializable]
    private class RegisterAddOnCommand : Csla.CommandBase<RegisterAddOnCommand>
    {
      private string addOnName;
      public RegisterAddOnCommand(string addOnName)
      {
        this.addOnName = addOnName;
      }

      [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
      protected override void DataPortal_Execute()
      {
        // A missing row comes back with SerialKeyID 0 instead of an exception.
        var serialKey = Get(addOnName);
        
        // If the add-on info already exists in the SerialKey table in the faster database, we can skip the registration
        if(serialKey.SerialKeyID > 0 && serialKey.Key != string.Empty)
          return;

        var addonKeyInfo = FASTER.Application.TableLookup.IXLATOAddOnKeyInfo.GetInfo(addOnName);
        if (addonKeyInfo.AddOnKeyID > 0)
        { 
          // NewSerialKey gives an object marked new, so the Save below inserts; a fetched row with
          // an empty key is updated in place.
          if (serialKey.SerialKeyID == 0)
            serialKey = NewSerialKey();
          // The description is the lookup's IntegrationName, which may differ from addOnName.
          serialKey.Desc = addonKeyInfo.IntegrationName;
          serialKey.Key = addonKeyInfo.SerialKey;
          serialKey.AddOnTypeID = addonKeyInfo.AddOnTypeID;
          serialKey = serialKey.Save();
          // Custom database objects get their trigger enabled once the row is saved.
          if (addonKeyInfo.AddOnTypeID == (int)AddOnTypes.CUSTOMDBOBJECT)
             EnableTrigger(addonKeyInfo.IntegrationName);
        }
        else
          throw new Csla.DataPortalException("Unable to add " + addOnName + " to Purchased Add-ons", this);
      }
    }
    /// <summary>
    /// Runs the Faster.EnableTrigger stored procedure for the named add-on. The name is held as a
    /// managed property so it travels with the command.
    /// </summary>
    [Serializable]
    private class EnableTriggerCommand : Csla.CommandBase<EnableTriggerCommand>
    {
      public static readonly Csla.PropertyInfo<string> AddOnNameProperty = RegisterProperty<string>(c => c.AddOnName);
      public string AddOnName
      {
        get { return ReadProperty(AddOnNameProperty); }
        set { LoadProperty(AddOnNameProperty, value); }
      }
      public EnableTriggerCommand(string addOnName)
      {
        AddOnName = addOnName;
      }
      [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
      protected override void DataPortal_Execute()
      {
        using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
        {
          using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.EnableTrigger"))
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AddOnName", AddOnName));
            cmd.ExecuteNonQuery();
          }
        }
      }
    }
    /// <summary>
    /// Mirror of EnableTriggerCommand that calls Faster.DisableTrigger; DataPortal_Update runs it
    /// for custom database objects.
    /// </summary>
    [Serializable]
    private class DisableTriggerCommand : Csla.CommandBase<DisableTriggerCommand>
    {
      public static readonly Csla.PropertyInfo<string> AddOnNameProperty = RegisterProperty<string>(c => c.AddOnName);
      public string AddOnName
      {
        get { return ReadProperty(AddOnNameProperty); }
        set { LoadProperty(AddOnNameProperty, value); }
      }
      public DisableTriggerCommand(string addOnName)
      {
        AddOnName = addOnName;
      }
      [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
      protected override void DataPortal_Execute()
      {
        using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
        {
          using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.DisableTrigger"))
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AddOnName", AddOnName));
            cmd.ExecuteNonQuery();
          }
        }
      }
    }

    /// <summary>
    /// Compared with AddOnTypeID; in this class only INTEGRATION (2) and CUSTOMDBOBJECT (7) change
    /// what a save does.
    /// </summary>
    private enum AddOnTypes
    {
      ADDON = 1,
      INTEGRATION = 2,
      API = 3,
      REPORT = 4,
      MPREPORT = 5,
      BICHART = 6,
      CUSTOMDBOBJECT = 7
    }
  }
}
