/*
 * A CSLA editable business object for one meter-type lookup row, read and written through the
 * faster.TLMeterType* stored procedures. Factory methods pass permission checks and go through the
 * data portal to the DataPortal_ methods, which load fields with LoadProperty so rules and dirty
 * tracking are skipped. After every load or save a checksum of the field manager is stored in
 * Crc32, and Update and Delete first re-read the row and compare checksums to catch edits made by
 * someone else. Insert and Update also query the Get procedure by description and repair action ID
 * and refuse values already present; Update checks only those that differ from the stored
 * Original* baselines.
 */
using System;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using ExceptionResources = FASTER.Application.Common.ExceptionResources;
using StringResources = FASTER.Application.Common.StringResources;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Security;
using System.Data;
namespace FASTER.Application.TableLookup
{
  [Serializable]
  public class TLMeterType: BusinessBase<TLMeterType>
  {
    #region Property Declaration

    public static readonly PropertyInfo<Int32> MeterTypeIDProperty = RegisterProperty<Int32>(typeof(TLMeterType), new PropertyInfo<Int32>("MeterTypeID", "Meter Type ID"));

    /// <summary>
    /// Read-only to callers; the ID is loaded from the database in Fetch or from the insert
    /// procedure's output parameter.
    /// </summary>
    public int MeterTypeID
    {
      get { return GetProperty(MeterTypeIDProperty); }
    }

    public static readonly PropertyInfo<Int32> MaxLimitProperty = RegisterProperty<Int32>(typeof(TLMeterType), new PropertyInfo<Int32>("MaxLimit", "Max Limit"));

    public int MaxLimit
    {
      get { return GetProperty(MaxLimitProperty); }
      set { SetProperty(MaxLimitProperty, value); }
    }

    public static readonly PropertyInfo<Int32> RepairGroupComponentActionIDProperty = RegisterProperty<Int32>(typeof(TLMeterType), new PropertyInfo<int>("RepairGroupComponentActionID", "Repair Group Component Action ID"));

    public int RepairGroupComponentActionID
    {
      get { return GetProperty(RepairGroupComponentActionIDProperty); }
      set { SetProperty(RepairGroupComponentActionIDProperty, value); }
    }

    public static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(typeof(TLMeterType), new PropertyInfo<string>("MeterDesc", "Meter Desc"));

    public string MeterDesc
    {
      get { return GetProperty(MeterDescProperty); }
      set { SetProperty(MeterDescProperty, value); }
    }

    public static readonly PropertyInfo<String> SpecialUse1Property = RegisterProperty<String>(typeof(TLMeterType), new PropertyInfo<String>("SpecialUse1", "Special Use 1"));

    public string SpecialUse1
    {
      get { return GetProperty(SpecialUse1Property); }
      set { SetProperty(SpecialUse1Property, value); }
    }

    public static readonly PropertyInfo<String> SpecialUse2Property = RegisterProperty<String>(typeof(TLMeterType), new PropertyInfo<String>("SpecialUse2", "Special Use 2"));

    public string SpecialUse2
    {
      get { return GetProperty(SpecialUse2Property); }
      set { SetProperty(SpecialUse2Property, value); }
    }

    public static readonly PropertyInfo<String> SpecialUse3Property = RegisterProperty<String>(typeof(TLMeterType), new PropertyInfo<String>("SpecialUse3", "Special Use 3"));

    public string SpecialUse3
    {
      get { return GetProperty(SpecialUse3Property); }
      set { SetProperty(SpecialUse3Property, value); }
    }

    public static readonly PropertyInfo<String> SpecialUse4Property = RegisterProperty<String>(typeof(TLMeterType), new PropertyInfo<String>("SpecialUse4", "Special Use 4"));

    public string SpecialUse4
    {
      get { return GetProperty(SpecialUse4Property); }
      set { SetProperty(SpecialUse4Property, value); }
    }

    public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLMeterType), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
      set { SetProperty(IsObsoleteProperty, value); }
    }

    public static readonly PropertyInfo<String> OriginalMeterDescProperty = RegisterProperty<String>(typeof(TLMeterType), new PropertyInfo<String>("OriginalMeterDesc", " Original Meter Desc"));

    public string OriginalMeterDesc
    {
      get { return GetProperty(OriginalMeterDescProperty); }
      set { SetProperty(OriginalMeterDescProperty, value); }
    }

    public static readonly PropertyInfo<Int32> OriginalRepairGroupComponentActionIDProperty = RegisterProperty<Int32>(typeof(TLMeterType), new PropertyInfo<Int32>("OriginalRepairGroupComponentActionID", "Original Repair Group Component Action ID"));

    /// <summary>
    /// Read-only baseline for CheckUpdate, loaded in Fetch, Insert and Update rather than set by
    /// callers.
    /// </summary>
    public int OriginalRepairGroupComponentActionID
    {
      get { return GetProperty(OriginalRepairGroupComponentActionIDProperty); }
    }

    [NotUndoable]
    public static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TLMeterType), new PropertyInfo<UInt32>("Crc32", "Checksum"));

    /// <summary>
    /// Checksum of the field values at the last load or save; CheckConcurrency compares it with a
    /// freshly read row.
    /// </summary>
    public UInt32 Crc32
    {
      get { return GetProperty(Crc32Property); }
    }

    /// <summary>
    /// Nullable so a database null loads as null through GetNullableInt32 instead of a number.
    /// </summary>
    public static readonly PropertyInfo<int?> DefaultAcquireReadingProperty = RegisterProperty<int?>(c => c.DefaultAcquireReading);

    public int? DefaultAcquireReading
    {
      get { return GetProperty(DefaultAcquireReadingProperty); }
      set { SetProperty(DefaultAcquireReadingProperty, value); }
    }

    #endregion

    #region Business Rules

    /// <summary>
    /// Validation rules; for example a 61-character description breaks MaxLength, and an action ID
    /// of 0 breaks MinValue since 0 is below 1.
    /// </summary>
    protected override void AddBusinessRules()
    {
      base.AddBusinessRules();
      BusinessRules.AddRule(new Required(MeterDescProperty));
      BusinessRules.AddRule(new MaxLength(MeterDescProperty, 60));
      BusinessRules.AddRule(new MinValue<int>(RepairGroupComponentActionIDProperty, 1));
    }

    #endregion

    #region Factory Methods

    /// <summary>
    /// All four permission checks return true, so the SecurityException branches in the factory
    /// methods and Save are never reached with this code.
    /// </summary>
    public static bool CanAddObject()
    {
      return true;
    }

    public static bool CanGetObject()
    {
      return true;
    }

    public static bool CanDeleteObject()
    {
      return true;
    }

    public static bool CanEditObject()
    {
      return true;
    }

    public static TLMeterType NewTLMeter()
    {
      if (!CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLMeterType"));
      // The data portal creates the instance through the private constructor and runs
      // DataPortal_Create.
      return DataPortal.Create<TLMeterType>();
    }

    public static TLMeterType Get(int meterTypeID)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMeterType"));
      // Runs DataPortal_Fetch(int) with the ID as criteria; a missing row surfaces as a
      // DataPortalException.
      return DataPortal.Fetch<TLMeterType>(meterTypeID);
    }

    /// <summary>
    /// Marked obsolete with error set, so any call to this method fails to compile; deletion goes
    /// through marking the object deleted and saving it.
    /// </summary>
    [Obsolete("Invoke Delete_Self() instead", true)]
    public static void Delete(int meterTypeID)
    {
      if (!CanDeleteObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLMeterType"));
      DataPortal.Delete<TLMeterType>(new SingleCriteria<TLMeterType, Int32>(meterTypeID));
    }

    /// <summary>
    /// The checks form one else-if chain: a deleted object that passes the delete check still falls
    /// through to the edit check, so deleting also needs edit permission, while a new object that
    /// passes the add check is not checked for edit permission.
    /// </summary>
    public TLMeterType Save()
    {
      if (IsDeleted && !CanDeleteObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLMeterType"));
      else if (IsNew && !CanAddObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLMeterType"));
      else if (!CanEditObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLMeterType"));
      // The base save routes to DataPortal_Insert, DataPortal_Update or DataPortal_DeleteSelf
      // depending on IsNew and IsDeleted.
      return base.Save();
    }

    #endregion

    #region CSLA Methods

    private TLMeterType()
    {
      /* force use of factory methods */
    }

    /// <summary>
    /// Builds an instance that counts as existing from a reader already positioned on a row;
    /// CheckConcurrency uses it to get a fresh checksum for comparison.
    /// </summary>
    internal TLMeterType(NullableDataReader rdr)
    {
      // Marked old so a later save would update rather than insert.
      MarkOld();
      Fetch(rdr);
    }

    /// <summary>
    /// CSLA uses the meter type ID as the object's identity value.
    /// </summary>
    protected override object GetIdValue()
    {
      return MeterTypeID;
    }

    /// <summary>
    /// RunLocal keeps creation on the client; no database call is made, so a new object has ID 0
    /// until inserted.
    /// </summary>
    [RunLocal]
    protected override void DataPortal_Create()
    {
      // Running the rules now makes the new object start invalid: MeterDesc is empty and the
      // action ID is 0, failing Required and MinValue.
      CheckObjectRules();
    }

    /// <summary>
    /// Loads the row whose ID matches the criteria; if the procedure returns no row the fetch fails
    /// instead of returning an empty object.
    /// </summary>
    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMeterTypeGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", criteria));

          using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (rdr.Read())
            {
              Fetch(rdr);
            }
            else
              throw new DataPortalException(ExceptionResources.TLMeterTypeGet, this);
          }
        }
      }
    }

    /// <summary>
    /// Shared by DataPortal_Fetch and the reader constructor, so both produce the same field values
    /// and therefore the same checksum for an unchanged row.
    /// </summary>
    private void Fetch(NullableDataReader rdr)
    {

      LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
      LoadProperty(MaxLimitProperty, rdr.GetInt32("MaxLimit"));
      LoadProperty(MeterDescProperty, rdr.GetString("MeterDesc"));
      // Keeps the loaded description and repair action as the baseline that CheckUpdate compares
      // against; Insert and Update refresh them to the saved values.
      LoadProperty(OriginalMeterDescProperty, ReadProperty(MeterDescProperty));
      LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
      LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
      LoadProperty(OriginalRepairGroupComponentActionIDProperty, ReadProperty(RepairGroupComponentActionIDProperty));
      LoadProperty(DefaultAcquireReadingProperty, rdr.GetNullableInt32("DefaultAcquireReading"));

      // The special-use fields are set through their public setters, so property checks are
      // bypassed here while loading.
      using (BypassPropertyChecks)
      {
        SpecialUse1 = rdr.GetNullableString("SpecialUse1");
        SpecialUse2 = rdr.GetNullableString("SpecialUse2");
        SpecialUse3 = rdr.GetNullableString("SpecialUse3");
        SpecialUse4 = rdr.GetNullableString("SpecialUse4");
      }
      // The checksum is taken after every field, the special-use fields included, as after a save.
      LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
    }

    /// <summary>
    /// Runs inside a TransactionScope so the duplicate check and the insert commit or roll back
    /// together.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        // The int action ID converts to a non-null int?, so on insert both the description and the
        // action ID are checked for duplicates.
        CheckInsert(ReadProperty(MeterDescProperty), ReadProperty(RepairGroupComponentActionIDProperty));

        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMeterTypeInsert"))
        {

          SetParameters(ctx, cmd);

          // The procedure returns the new key through this output parameter, read back once the
          // command has run.
          cmd.Parameters.Add(ctx.CreateOutParameter("@p_MeterTypeID", DbType.Int32));
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLMeterTypeGet, this);

          LoadProperty(MeterTypeIDProperty, (Int32)cmd.Parameters["@p_MeterTypeID"].Value);
          // Reset the baselines and checksum to the saved values so a following update compares
          // against this state.
          LoadProperty(OriginalMeterDescProperty, ReadProperty(MeterDescProperty));
          LoadProperty(OriginalRepairGroupComponentActionIDProperty, ReadProperty(RepairGroupComponentActionIDProperty));
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }
    }

    /// <summary>
    /// Concurrency is checked before the duplicate check and before writing, so a stale object
    /// fails without changing the row.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {

        CheckConcurrency(ReadProperty(MeterTypeIDProperty));
        CheckUpdate(ReadProperty(MeterDescProperty), ReadProperty(RepairGroupComponentActionIDProperty));

        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMeterTypeUpdate"))
        {
          SetParameters(ctx, cmd);

          // Unlike insert, the ID is passed in as an input parameter to pick the row to update.
          cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", ReadProperty(MeterTypeIDProperty)));
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLMeterTypeUpdate, this);
          LoadProperty(OriginalMeterDescProperty, ReadProperty(MeterDescProperty));
          LoadProperty(OriginalRepairGroupComponentActionIDProperty, ReadProperty(RepairGroupComponentActionIDProperty));

          // Refreshing the checksum after the write lets the same object be saved again without a
          // false concurrency failure.
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }
    }

    /// <summary>
    /// Adds the column parameters shared by insert and update; each caller then adds its own ID
    /// parameter.
    /// </summary>
    private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
    {

      cmd.Parameters.Add(ctx.CreateParameter("@p_MeterDesc", ReadProperty(MeterDescProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_MaxLimit", ReadProperty(MaxLimitProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", ReadProperty(RepairGroupComponentActionIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_DefaultAcquireReading", ReadProperty(DefaultAcquireReadingProperty)));

      using (BypassPropertyChecks)
      {
        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeSpecialUse1", SpecialUse1));
        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeSpecialUse2", SpecialUse2));
        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeSpecialUse3", SpecialUse3));
        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeSpecialUse4", SpecialUse4));
      }
    }

    /// <summary>
    /// Deleting a marked-deleted object reuses the by-ID delete with this object's own ID.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf()
    {
      DataPortal_Delete(ReadProperty(MeterTypeIDProperty));
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int meterTypeID)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        CheckConcurrency(meterTypeID);
        // Refuses deletion while other records still reference this meter type ID, before any
        // delete command runs.
        if (ForeignKeyInfoList.GetForeignKeyCount("MeterTypeID", meterTypeID) > 0)
          throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMeterTypeDelete"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", meterTypeID));
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLMeterTypeDelete, this);
        }
      }
    }

    /// <summary>
    /// Throws EntityExist if the Get procedure returns a non-null scalar for the description or for
    /// the action ID; a null or empty description or a null ID skips that query.
    /// </summary>
    private void CheckInsert(string meterDesc, int? repairGroupComponentActionID)
    {
      bool bolMeterDesc = false;
      bool bolRepairGroupComponentActionID = false;

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMeterTypeGet"))
        {
          if (!(string.IsNullOrEmpty(meterDesc)))
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterDesc", meterDesc));
            bolMeterDesc = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
            // Clears the description value before the action-ID query, so the second query on the
            // same command is not also filtered by description.
            cmd.Parameters["@p_MeterDesc"].Value = null;
          }
          if (repairGroupComponentActionID.HasValue)
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", repairGroupComponentActionID));
            bolRepairGroupComponentActionID = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
          }
        }
      }

      // Both lookups have already run, so it does not matter that this OR evaluates both sides; a
      // match on either value rejects the save.
      if (bolMeterDesc | bolRepairGroupComponentActionID)
        throw new DataPortalException(StringResources.EntityExist, this);
    }

    /// <summary>
    /// Re-reads the row by ID through the reader constructor, which computes a checksum the same
    /// way Fetch does. Example: this object loaded with checksum X, another save changed the row so
    /// it now reads as Y, and X does not equal Y, so a ConcurrencyException is thrown.
    /// </summary>
    private void CheckConcurrency(int meterTypeID)
    {
      TLMeterType rdr = null;

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMeterTypeGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", meterTypeID));

          using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (reader.Read())
            {
              rdr = new TLMeterType(reader);
            }
          }
        }
      }

      // A missing row is reported as not existing, which is checked before any checksum
      // comparison.
      if (object.Equals(rdr, null))
        throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLMeterType"), this);
      else if (ReadProperty(Crc32Property).Equals(rdr.Crc32).Equals(false))
        throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLMeterType"), this);
    }

    /// <summary>
    /// The parameters are the current description and repair action ID, compared with the Original*
    /// baselines. Example: only the description changed, so the result is ParamOneOnly and
    /// CheckInsert runs with a null ID, checking the description alone; with no change no query is
    /// run.
    /// </summary>
    private void CheckUpdate(string meterMake, int assetTypeID)
    {
      ChangeState changeState = Function.GetChangeState(
      ReadProperty(OriginalMeterDescProperty), meterMake,
      ReadProperty(OriginalRepairGroupComponentActionIDProperty), assetTypeID);

      // Leaving unchanged values unchecked keeps the row from being rejected as a duplicate of
      // itself.
      if (changeState.Equals(ChangeState.NoChange))
        return;

      else if (changeState.Equals(ChangeState.ParamOneOnly))
        CheckInsert(meterMake, null);

      else if (changeState.Equals(ChangeState.ParamTwoOnly))
        CheckInsert(null, assetTypeID);

      else
        CheckInsert(meterMake, assetTypeID);
    }

    #endregion

  }
}
