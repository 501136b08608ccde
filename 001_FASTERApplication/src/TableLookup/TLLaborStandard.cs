/*
 * Editable business object for one labor standard lookup row: hours, description, class, repair
 * group, optional repair component and action, and an obsolete flag. Fetch loads a row and copies
 * the key values into the Original properties, then stores a checksum of the loaded fields. Update
 * and delete first re-read the stored row and compare checksums, so a row changed elsewhere since
 * loading is rejected. Insert, and any update that changes the identifying values, first asks the
 * database for a matching row and rejects duplicates. After each write, the Original values and
 * checksum are refreshed from the stored row through Get.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using Csla.Rules.CommonRules;
using System.Linq.Expressions;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// Marked serializable so the data portal can serialize the object.
  /// </summary>
  [Serializable]
  public class TLLaborStandard : BusinessBase<TLLaborStandard>
  {
    private static readonly PropertyInfo<int> LaborStandardIDProperty = RegisterProperty<int>(typeof(TLLaborStandard), new PropertyInfo<int>("TLLaborStandardID", "Labor Standard ID"));

    private static readonly PropertyInfo<decimal> LaborStandardHoursProperty = RegisterProperty<decimal>(typeof(TLLaborStandard), new PropertyInfo<decimal>("LaborStandardHours", "Labor Standard Hours"));

    private static readonly PropertyInfo<string> LaborStandardDescProperty = RegisterProperty<string>(typeof(TLLaborStandard), new PropertyInfo<string>("LaborStandardDesc", "Labor Standard Description"));

    private static readonly PropertyInfo<int> ClassIDProperty = RegisterProperty<int>(typeof(TLLaborStandard), new PropertyInfo<int>("ClassID", "Class ID"));

    private static readonly PropertyInfo<int> RepairGroupIDProperty = RegisterProperty<int>(typeof(TLLaborStandard), new PropertyInfo<int>("RepairGroupID", "Repair Group ID"));

    /// <summary>
    /// Registered through a lambda, so the property name comes from the C# property itself.
    /// </summary>
    private static readonly PropertyInfo<int?> RepairComponentIDProperty = RegisterProperty<int?>(c => c.RepairComponentID);

    private static readonly PropertyInfo<int?> RepairActionIDProperty = RegisterProperty<int?>(c => c.RepairActionID);

    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLLaborStandard), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

    /// <summary>
    /// The Original fields hold values as last loaded from the database. CheckUpdate compares the
    /// current values against them, and LoadStoredSnapshot refreshes them after a save.
    /// </summary>
    private static readonly PropertyInfo<decimal> OriginalLaborStandardHoursProperty = RegisterProperty<decimal>(typeof(TLLaborStandard), new PropertyInfo<decimal>("OriginalLaborStandardHours", "Original Labor Standard Hours"));

    private static readonly PropertyInfo<string> OriginalLaborStandardDescProperty = RegisterProperty<string>(typeof(TLLaborStandard), new PropertyInfo<string>("OriginalLaborStandardDesc", "Original Labor Standard Description"));

    /// <summary>
    /// NotUndoable keeps the checksum out of n-level undo, so CancelEdit never restores an older
    /// checksum over the one the concurrency check needs.
    /// </summary>
    [NotUndoable]
    private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLLaborStandard), new PropertyInfo<uint>("Crc32", "Checksum"));

    private static readonly PropertyInfo<int> OriginalClassIDProperty = RegisterProperty<int>(c => c.OriginalClassID);

    private static readonly PropertyInfo<int> OriginalRepairGroupIDProperty = RegisterProperty<int>(c => c.OriginalRepairGroupID);

    private static readonly PropertyInfo<int?> OriginalRepairComponentIDProperty = RegisterProperty<int?>(c => c.OriginalRepairComponentID);

    private static readonly PropertyInfo<int?> OriginalRepairActionIDProperty = RegisterProperty<int?>(c => c.OriginalRepairActionID);

    /// <summary>
    /// Private, so instances come only from the factory methods, the data portal or the reader
    /// constructor.
    /// </summary>
    private TLLaborStandard()
    { /* Require use of factory methods */ }

    /// <summary>
    /// Wraps a row already read by CheckInsert or CheckConcurrency. MarkOld flags it as existing
    /// rather than new, and Fetch fills it, including its checksum.
    /// </summary>
    internal TLLaborStandard(NullableDataReader rdr)
    {
      MarkOld();
      Fetch(rdr);
    }

    #region Object Authorization

    /// <summary>
    /// The description must be non-empty and at most 60 characters, and hours must not be below 0.
    /// ClassID and RepairGroupID must be at least 1, so a new object with default IDs of 0 stays
    /// invalid until both are set.
    /// </summary>
    protected override void AddBusinessRules()
    {
      base.AddBusinessRules();
      BusinessRules.AddRule(new Required(LaborStandardDescProperty));
      BusinessRules.AddRule(new MaxLength(LaborStandardDescProperty, 60));
      BusinessRules.AddRule(new MinValue<decimal>(LaborStandardHoursProperty, 0.0M));
      BusinessRules.AddRule(new MinValue<int>(ClassIDProperty, 1));
      BusinessRules.AddRule(new MinValue<int>(RepairGroupIDProperty, 1));
    }

    /// <summary>
    /// Each Can method returns true, so the security checks in the factory methods and in Save
    /// never throw as written.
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

    #endregion

    #region Factory Methods

    public static TLLaborStandard NewTLLaborStandard()
    {
      if (!CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLLaborStandard"));
      return DataPortal.Create<TLLaborStandard>();
    }

    /// <summary>
    /// The int criteria routes to DataPortal_Fetch(int), which throws a DataPortalException when no
    /// row matches.
    /// </summary>
    public static TLLaborStandard Get(int laborStandardID)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborStandard"));
      return DataPortal.Fetch<TLLaborStandard>(laborStandardID);
    }

    /// <summary>
    /// The error flag on Obsolete makes any call fail to compile, so deletion goes through an
    /// instance and Save, which reaches DataPortal_DeleteSelf.
    /// </summary>
    [Obsolete("Invoke Delete_Self() instead", true)]
    public static void Delete(int laborStandardID)
    {
      if (!CanDeleteObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLLaborStandard"));
      DataPortal.Delete<TLLaborStandard>(new SingleCriteria<TLLaborStandard, int>(laborStandardID));
    }

    /// <summary>
    /// Checks run for delete, then add, then edit, and the edit check applies to every save,
    /// including new and deleted objects. As with any CSLA save, callers must keep the returned
    /// object rather than the one they called Save on.
    /// </summary>
    public TLLaborStandard Save()
    {
      if (IsDeleted && !CanDeleteObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLLaborStandard"));
      if (IsNew && !CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLLaborStandard"));

      if (!CanEditObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLLaborStandard"));

      return base.Save();
    }

    #endregion

    #region Data Access

    /// <summary>
    /// Runs on the client without a database call. CheckObjectRules runs every rule, so a new
    /// object starts with broken rules for the empty description and the zero IDs.
    /// </summary>
    [RunLocal]
    protected override void DataPortal_Create()
    {
      CheckObjectRules();

    }

    /// <summary>
    /// Reads only the first row returned. With no row it throws instead of leaving an empty object.
    /// </summary>
    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborStandardGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_LaborStandardID", criteria));
          using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (rdr.Read())
            {
              Fetch(rdr);
            }
            else
            {
              throw new DataPortalException(ExceptionResources.TLLaborStandardGet, this);
            }
          }
        }
      }
    }

    /// <summary>
    /// LoadProperty sets values without running rules or marking the object dirty. The Original
    /// copies must come after the current values, because they are read back with ReadProperty.
    /// </summary>
    private void Fetch(NullableDataReader rdr)
    {
			LoadProperty(LaborStandardIDProperty, rdr.GetInt32("LaborStandardID"));
			LoadProperty(LaborStandardHoursProperty, rdr.GetDecimal("LaborStandardHours"));
			LoadProperty(LaborStandardDescProperty, rdr.GetString("LaborStandardDesc"));
			LoadProperty(ClassIDProperty, rdr.GetInt32("ClassID"));
			LoadProperty(RepairGroupIDProperty, rdr.GetInt32("RepairGroupID"));
			LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
			LoadProperty(RepairComponentIDProperty, rdr.GetNullableInt32("RepairComponentID"));
			LoadProperty(RepairActionIDProperty, rdr.GetNullableInt32("RepairActionID"));
			LoadProperty(OriginalLaborStandardHoursProperty, ReadProperty(LaborStandardHoursProperty));
			LoadProperty(OriginalLaborStandardDescProperty, ReadProperty(LaborStandardDescProperty));
			LoadProperty(OriginalClassIDProperty, ReadProperty(ClassIDProperty));
			LoadProperty(OriginalRepairGroupIDProperty, ReadProperty(RepairGroupIDProperty));
			LoadProperty(OriginalRepairComponentIDProperty, ReadProperty(RepairComponentIDProperty));
			LoadProperty(OriginalRepairActionIDProperty, ReadProperty(RepairActionIDProperty));

			// Computed last, so the checksum covers every field loaded above. CheckConcurrency
			// compares this value with one computed the same way from the stored row.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // Called without an ID, so the existence check does not send @p_LaborStandardID. Any
        // matching row rejects the insert before the insert procedure runs.
        CheckInsert(LaborStandardDesc, LaborStandardHours, ClassID, RepairGroupID, RepairComponentID, RepairActionID);
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborStandardInsert"))
        {
          SetParameters(ctx, cmd);
          cmd.Parameters.Add(ctx.CreateOutParameter("@p_LaborStandardID", DbType.Int32));
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLLaborStandardNew, this);

          // The ID comes from the output parameter. The snapshot and checksum are then taken
          // from the stored row so a later save compares against the row as written.
          LoadProperty(LaborStandardIDProperty, (int)cmd.Parameters["@p_LaborStandardID"].Value);
          LoadStoredSnapshot(ReadProperty(LaborStandardIDProperty));
        }
      }
    }

    /// <summary>
    /// Steps run in this order: the concurrency check rejects a stale object, the duplicate check
    /// rejects a clash with another row, and only then is the update procedure run.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        CheckConcurrency(ReadProperty(LaborStandardIDProperty));
        CheckUpdate(LaborStandardID, LaborStandardDesc, LaborStandardHours, ClassID, RepairGroupID, RepairComponentID, RepairActionID);
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborStandardUpdate"))
        {
          SetParameters(ctx, cmd);
          cmd.Parameters.Add(ctx.CreateParameter("@p_LaborStandardID", ReadProperty(LaborStandardIDProperty)));
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLLaborStandardUpdate, this);

          // The snapshot and checksum are taken from the stored row after a successful update so
          // the next save compares against the values just written.
          LoadStoredSnapshot(ReadProperty(LaborStandardIDProperty));
        }
      }
    }

    /// <summary>
    /// Takes a fresh copy of the stored row through Get. Only the Original values and the checksum
    /// are copied from it; the editable values stay as they are on this object. The fresh copy's
    /// Original values equal its loaded values, because Fetch sets them that way.
    /// </summary>
    private void LoadStoredSnapshot(int laborStandardID)
    {
      TLLaborStandard item = Get(laborStandardID);
      LoadProperty(OriginalLaborStandardHoursProperty, item.OriginalLaborStandardHours);
      LoadProperty(OriginalLaborStandardDescProperty, item.OriginalLaborStandardDesc);
      LoadProperty(OriginalClassIDProperty, item.OriginalClassID);
      LoadProperty(OriginalRepairGroupIDProperty, item.OriginalRepairGroupID);
      LoadProperty(OriginalRepairComponentIDProperty, item.OriginalRepairComponentID);
      LoadProperty(OriginalRepairActionIDProperty, item.OriginalRepairActionID);
      LoadProperty(Crc32Property, item.Crc32);
    }

    /// <summary>
    /// Shared by insert and update. Each caller adds the ID parameter itself: an output parameter
    /// on insert, an input on update.
    /// </summary>
    private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
    {
      cmd.Parameters.Add(ctx.CreateParameter("@p_LaborStandardHours", ReadProperty(LaborStandardHoursProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_LaborStandardDesc", ReadProperty(LaborStandardDescProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", ReadProperty(ClassIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", ReadProperty(RepairGroupIDProperty)));

      cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));

      // A null or non-positive component is sent as DBNull, so RepairComponentID = 0 is stored as
      // NULL. The action below follows the same rule.
      if (ReadProperty(RepairComponentIDProperty) != null && ReadProperty(RepairComponentIDProperty) > 0)
        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairComponentID", ReadProperty(RepairComponentIDProperty)));
      else
        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairComponentID", DBNull.Value));

      if (ReadProperty(RepairActionIDProperty) != null && ReadProperty(RepairActionIDProperty) > 0)
        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairActionID", ReadProperty(RepairActionIDProperty)));
      else
        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairActionID", DBNull.Value));
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf()
    {
      // Delegates with this object's own ID, so the concurrency check uses the checksum this
      // instance loaded.
      DataPortal_Delete(ReadProperty(LaborStandardIDProperty));
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int criteria)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // Runs before the reference count and the delete, so a stale object is rejected even when
        // nothing refers to the row.
        CheckConcurrency(criteria);

        // Any other row that refers to this labor standard blocks the delete.
        if (ForeignKeyInfoList.GetForeignKeyCount("LaborStandardID", LaborStandardID) > 0)
          throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborStandardDelete"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_LaborStandardID", criteria));
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLLaborStandardDelete, this);
        }

      }
    }

    /// <summary>
    /// The description, class and group are always sent to the existence check. Component, action
    /// and ID are sent only when they are greater than 0 and are otherwise left out. Hours are not
    /// sent and are only compared afterwards. Example: a stored row matches on the identifying
    /// values with 1.5 hours. Adding it with 2.0 hours throws the hours-exists-for-add message,
    /// while adding it with 1.5 hours throws EntityExist.
    /// </summary>
    private void CheckInsert(string laborStandardDesc, decimal laborStandardHours, int classID, int repairGroupID, int? repairComponentID, int? repairActionID, int? laborStandardID = null)
    {
      TLLaborStandard item = null;

      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborStandardIsExists"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_LaborStandardDesc", laborStandardDesc));
          cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", classID));
          cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", repairGroupID));

          if (repairComponentID.HasValue && repairComponentID.Value > 0)
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairComponentID", repairComponentID.Value));

          if (repairActionID.HasValue && repairActionID.Value > 0)
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairActionID", repairActionID.Value));

          if (laborStandardID.HasValue && laborStandardID.Value > 0)
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborStandardID", laborStandardID.Value));

          using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
          {
            // Only the first returned row is examined; the reader constructor marks it old and
            // computes its checksum.
            if (rdr.Read())
              item = new TLLaborStandard(rdr);
          }
        }
      }

      if (!object.Equals(item, null))
      {
        if (!decimal.Equals(laborStandardHours, item.LaborStandardHours))
        {
          // An ID above 0 marks the call as coming from an edit, which selects the edit message
          // instead of the add message.
          if (laborStandardID.HasValue && laborStandardID.Value > 0)
            throw new DataPortalException(StringResources.LaborStandardHoursExistsForEditErrorMessage, this);
          else
            throw new DataPortalException(StringResources.LaborStandardHoursExistsForAddErrorMessage, this);
        }
        else
        {
          throw new DataPortalException(StringResources.EntityExist, this);
        }
      }
    }

    /// <summary>
    /// A value of 0 is turned into null so that it compares equal to an Original value loaded as
    /// NULL. Without this, an unchanged empty component would look like a change.
    /// </summary>
    private void CheckUpdate(int laborStandardID, string laborStandardDesc, decimal laborStandardHours, int classID, int repairGroupID, int? repairComponentID, int? repairActionID)
    {
      if (repairComponentID.HasValue)
        if (repairComponentID.Value.Equals(0))
          repairComponentID = null;

      if (repairActionID.HasValue)
        if (repairActionID.Value.Equals(0))
          repairActionID = null;

      // Hours and IsObsolete are not compared. Example: changing only the hours from 1.5 to 2.0
      // gives NoChange, so the duplicate check is skipped.
      var changeState = Function.GetChangeState(ReadProperty(OriginalLaborStandardDescProperty), laborStandardDesc, ReadProperty(OriginalClassIDProperty), classID, ReadProperty(OriginalRepairGroupIDProperty), repairGroupID, ReadProperty(OriginalRepairComponentIDProperty), repairComponentID, ReadProperty(OriginalRepairActionIDProperty), repairActionID);

      if (changeState.Equals(ChangeState.NoChange))
        return;

      CheckInsert(laborStandardDesc, laborStandardHours, classID, repairGroupID, repairComponentID, repairActionID, laborStandardID);
    }

    /// <summary>
    /// Re-reads the stored row by ID. A missing row throws EntityNotExist, and a checksum that
    /// differs from this object's throws ConcurrencyException.
    /// </summary>
    private void CheckConcurrency(int laborStandardID)
    {
      TLLaborStandard item = null;

      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborStandardGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_LaborStandardID", laborStandardID));
          using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (rdr.Read())
              item = new TLLaborStandard(rdr);
          }
        }
      }

      if (object.Equals(item, null))
        throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLLaborStandard"), this);

      // This object's Crc32 comes from its last fetch or save. A checksum of the freshly read row
      // that does not match means the stored row has changed since then.
      if (ReadProperty(Crc32Property).Equals(item.Crc32).Equals(false))
        throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLLaborStandard"), this);
    }

    #endregion

    /// <summary>
    /// Read-only, because the ID is set only by Fetch or by the insert's output parameter.
    /// </summary>
    public int LaborStandardID
    {
      get { return GetProperty(LaborStandardIDProperty); }
    }

    public decimal LaborStandardHours
    {
      get { return GetProperty(LaborStandardHoursProperty); }
      set { SetProperty(LaborStandardHoursProperty, value); }
    }

    public string LaborStandardDesc
    {
      get { return GetProperty(LaborStandardDescProperty); }
      set { SetProperty(LaborStandardDescProperty, value); }
    }

    public int ClassID
    {
      get { return GetProperty(ClassIDProperty); }
      set { SetProperty(ClassIDProperty, value); }
    }

    public int RepairGroupID
    {
      get { return GetProperty(RepairGroupIDProperty); }
      set { SetProperty(RepairGroupIDProperty, value); }
    }

    public int? RepairComponentID
    {
      get { return GetProperty(RepairComponentIDProperty); }
      set { SetProperty(RepairComponentIDProperty, value); }
    }

    public int? RepairActionID
    {
      get { return GetProperty(RepairActionIDProperty); }
      set { SetProperty(RepairActionIDProperty, value); }
    }

    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
      set { SetProperty(IsObsoleteProperty, value); }
    }

    /// <summary>
    /// The Original properties have no setters, so only LoadProperty in Fetch and
    /// LoadStoredSnapshot changes them.
    /// </summary>
    public decimal OriginalLaborStandardHours
    {
      get { return GetProperty(OriginalLaborStandardHoursProperty); }
    }

    public string OriginalLaborStandardDesc
    {
      get { return GetProperty(OriginalLaborStandardDescProperty); }
    }

    /// <summary>
    /// Public, so LoadStoredSnapshot and CheckConcurrency can read the checksum of another
    /// instance.
    /// </summary>
    public uint Crc32
    {
      get { return GetProperty(Crc32Property); }
    }

    /// <summary>
    /// Returns the ID as this object's identity value for the framework.
    /// </summary>
    protected override object GetIdValue()
    {
      return LaborStandardID;
    }

    public int OriginalClassID
    {
      get { return GetProperty(OriginalClassIDProperty); }
    }

    public int OriginalRepairGroupID
    {
      get { return GetProperty(OriginalRepairGroupIDProperty); }
    }

    public int? OriginalRepairComponentID
    {
      get { return GetProperty(OriginalRepairComponentIDProperty); }
    }

    public int? OriginalRepairActionID
    {
      get { return GetProperty(OriginalRepairActionIDProperty); }
    }
	}
}
