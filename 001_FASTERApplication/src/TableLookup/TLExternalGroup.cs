using System;
using System.Linq;
using System.Text;
using Csla;
using Csla.Data;
using Csla.Validation;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// TLExternalGroup (editable).<br />
  /// This is a generated <see cref="TLExternalGroup"/> business object.
  /// This class is a root object.
  /// </summary>
  /// <remarks>
  /// </remarks>
  [Serializable]
  public class TLExternalGroup : BusinessBase<TLExternalGroup>
  {
    #region State Fields

    private static readonly PropertyInfo<int> ExternalGroupIDProperty = RegisterProperty<int>(typeof(TLExternalGroup), new PropertyInfo<int>("ExternalGroupID", "External Group ID"));
    private static readonly PropertyInfo<string> ExternalGroupNameProperty = RegisterProperty<string>(typeof(TLExternalGroup), new PropertyInfo<string>("ExternalGroupName", "External Group Name"));
    private static readonly PropertyInfo<string> ExternalGroupDescProperty = RegisterProperty<string>(typeof(TLExternalGroup), new PropertyInfo<string>("ExternalGroupDescription", "External Group Description"));
    /// <summary>
    /// The registered name is "IsAbsolute", not "IsObsolete"; anything that looks the property up
    /// by name, such as broken-rule messages or the checksum over the field manager, sees that
    /// name.
    /// </summary>
    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLExternalGroup), new PropertyInfo<bool>("IsAbsolute", "Is Absolute"));
    /// <summary>
    /// Kept out of undo snapshots so cancelling edits never rolls back the checksum taken at load
    /// or save, which the concurrency check compares against.
    /// </summary>
    [NotUndoable]
    private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLExternalGroup), new PropertyInfo<uint>("Crc32", "Checksum"));
    /// <summary>
    /// The originals capture the name and description as loaded, so an update can tell which of the
    /// two the user changed and recheck only those for duplicates.
    /// </summary>
    private static readonly PropertyInfo<string> OriginalExternalGroupNameProperty = RegisterProperty<string>(typeof(TLExternalGroup), new PropertyInfo<string>("OriginalExternalGroupName", "Original External Group Name"));
    private static readonly PropertyInfo<string> OriginalExternalGroupDescProperty = RegisterProperty<string>(typeof(TLExternalGroup), new PropertyInfo<string>("OriginalExternalGroupDesc", "Original External Group Description"));

    // Business method to get field value for TLExternalGroup.
    public int ExternalGroupID
    {
      get { return GetProperty(ExternalGroupIDProperty); }
    }

    // Business method to get/set field value for TLExternalGroup.
    public string ExternalGroupName
    {
      get { return GetProperty(ExternalGroupNameProperty); }
      set { SetProperty(ExternalGroupNameProperty, value); }
    }

    // Business method to get/set field value for TLExternalGroup.
    public string ExternalGroupDesc
    {
      get { return GetProperty(ExternalGroupDescProperty); }
      set { SetProperty(ExternalGroupDescProperty, value); }
    }

    // Business method to get/set field value for TLExternalGroup.
    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
      set { SetProperty(IsObsoleteProperty, value); }
    }

    // Business method to get field value for TLExternalGroup.
    public uint Crc32
    {
      get { return GetProperty(Crc32Property); }
    }

    // Business method to get field value for TLExternalGroup.
    public string OriginalExternalGroupName
    {
      get { return GetProperty(OriginalExternalGroupNameProperty); }
    }

    // Business method to get field value for TLExternalGroup.
    public string OriginalExternalGroupDesc
    {
      get { return GetProperty(OriginalExternalGroupDescProperty); }
    }

    /// <summary>
    /// CSLA uses this value for Equals and GetHashCode, so two objects with the same
    /// ExternalGroupID compare equal; every new object carries 0 until the insert assigns the ID.
    /// </summary>
    protected override object GetIdValue()
    {
      return ExternalGroupID;
    }

    #endregion  // State Fields

    #region Constructors

    private TLExternalGroup()
    {
    }

    /// <summary>
    /// Used by the concurrency check to build a snapshot from a reader row; MarkOld makes it an
    /// existing, clean object rather than a new one, so a later save would update and not insert.
    /// </summary>
    internal TLExternalGroup(NullableDataReader dr)
    {
      MarkOld();
      Fetch(dr);
    }

    #endregion // Constructors

    #region Factory Methods

    /// <summary>
    /// Determines whether the current principal has permission to create a <see cref="TLExternalGroup"/> object.
    /// </summary>
    /// <returns><c>true</c> if the user is allowed to create the object, otherwise <c>false</c>.</returns>
    public static bool CanAddObject()
    {
      return true;
    }

    /// <summary>
    /// Determines whether the current principal has permission to retrieve <see cref="TLExternalGroup"/> properties.
    /// </summary>
    /// <returns><c>true</c> if the user is allowed to retrieve properties, otherwise <c>false</c>.</returns>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Determines whether the current principal has permission to delete a <see cref="TLExternalGroup"/> object.
    /// </summary>
    /// <returns><c>true</c> if the user is allowed to delete the object, otherwise <c>false</c>.</returns>
    public static bool CanDeleteObject()
    {
      return true;
    }

    /// <summary>
    /// Determines whether the current principal has permission to edit <see cref="TLExternalGroup"/> property values.
    /// </summary>
    /// <returns><c>true</c> if the user is allowed to change property values, otherwise <c>false</c>.</returns>
    public static bool CanEditObject()
    {
      return true;
    }

    /// <summary>
    /// Factory method. Creates a new <see cref="TLExternalGroup" /> object and allows insert
    /// behavior.
    /// </summary>
    /// <returns>A reference to the created <see cref="TLExternalGroup"/> object.</returns>
    public static TLExternalGroup NewTLExternalGroup()
    {
      if (!CanAddObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLExternalGroup"));
      return DataPortal.Create<TLExternalGroup>();
    }

    /// <summary>
    /// Factory method. Loads a <see cref="TLExternalGroup" /> object, based on given parameters.
    /// </summary>
    /// <param name="externalGroupID">The ExternalGroupID parameter of the TLExternalGroup to fetch.</param>
    /// <returns>A reference to the fetched <see cref="TLExternalGroup"/> object.</returns>
    public static TLExternalGroup Get(int externalGroupID)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLExternalGroup"));

      return DataPortal.Fetch<TLExternalGroup>(externalGroupID);
    }

    /// <summary>
    /// Factory method. Deletes a <see cref="TLExternalGroup" /> object, based on given parameters.
    /// </summary>
    /// <param name="externalGroupID">The ExternalGroupID of the TLExternalGroup to delete.</param>
    [Obsolete("Invoke Delete_Self() instead", true)]
    public static void Delete(int externalGroupID)
    {
      if (!CanDeleteObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLExternalGroup"));
      DataPortal.Delete<TLExternalGroup>(new SingleCriteria<TLExternalGroup, int>(externalGroupID));
    }

    /// <summary>
    /// Saves the <see cref="TLExternalGroup" /> object.
    /// </summary>
    public TLExternalGroup Save()
    {
      // Checks run in order delete, add, edit, and the edit check applies to every save, so
      // deleting or inserting also requires edit permission.
      if (IsDeleted && !TLExternalGroup.CanDeleteObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLExternalGroup"));
      if (IsNew && !TLExternalGroup.CanAddObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLExternalGroup"));
      if (!TLExternalGroup.CanEditObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLExternalGroup"));
      return base.Save();
    }

    #endregion // Factory Methods

    #region Data Access Portal

    /// <summary>
    /// Initializes a new <see cref="TLExternalGroup" /> object and checks its object rules.
    /// </summary>
    [RunLocal]
    protected override void DataPortal_Create()
    {
      CheckObjectRules();
    }

    /// <summary>
    /// Loads a <see cref="TLExternalGroup" /> object from the database, based on given criteria.
    /// </summary>
    /// <param name="criteria">The ExternalGroupID.</param>
    private void DataPortal_Fetch(int criteria)
    {
      // Each step opens its own manager with a null key; CheckInsert and CheckConcurrency open
      // further ones, relying on the shared transaction scope for consistency.
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLExternalGroupGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ExternalGroupID", criteria));
          using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // An ID that matches no row raises an error here instead of returning an empty object.
            if (dr.Read())
              Fetch(dr);
            else
              throw new DataPortalException(ExceptionResources.ExternalGroupGet, this);
          }
        }
      }
    }

    /// <summary>
    /// Loads a <see cref="TLExternalGroup" /> object from the database.
    /// </summary>
    private void Fetch(NullableDataReader dr)
    {
      // Value properties.
      LoadProperty(ExternalGroupIDProperty, dr.GetInt32("ExternalGroupID"));
      LoadProperty(ExternalGroupNameProperty, dr.GetString("ExternalGroup"));
      LoadProperty(ExternalGroupDescProperty, dr.GetString("ExternalGroupDesc"));
      LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
      // Copies are taken from the values just loaded, so the originals always match the database
      // as of this fetch.
      LoadProperty(OriginalExternalGroupNameProperty, ReadProperty(ExternalGroupNameProperty));
      LoadProperty(OriginalExternalGroupDescProperty, ReadProperty(ExternalGroupDescProperty));
      // The checksum is computed over all fields after they are loaded; the concurrency check
      // later rebuilds a fresh copy the same way and compares the two values.
      LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
    }

    /// <summary>
    /// Inserts a new <see cref="TLExternalGroup" /> object in the database.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        // The duplicate check runs before the insert, inside the same transaction scope, so a
        // duplicate name or description aborts without writing anything.
        CheckInsert(ExternalGroupName, ExternalGroupDesc);
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLExternalGroupInsert"))
        {
          this.SetParameters(ctx, cmd);
          cmd.Parameters.Add(ctx.CreateOutParameter("@p_ExternalGroupID", System.Data.DbType.Int32));
          // The insert must report affected rows, otherwise the call throws and the transaction
          // scope rolls back.
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLExternalGroupDescNew, this);
          // The database supplies the new ID through the output parameter; it is read only after
          // the command has run.
          LoadProperty(ExternalGroupIDProperty, (int)cmd.Parameters["@p_ExternalGroupID"].Value);
          // The checksum is refreshed after saving so the next update compares against what was
          // just written, not the value from the earlier load.
          LoadProperty(OriginalExternalGroupNameProperty, ReadProperty(ExternalGroupNameProperty));
          LoadProperty(OriginalExternalGroupDescProperty, ReadProperty(ExternalGroupDescProperty));
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }
    }

    /// <summary>
    /// Sets the parameters to be passed to data source for insert/update data action.
    /// </summary>
    /// <param name="ctx">The connection manager.</param>
    /// <param name="cmd">The command object the parameters are to be passed to.</param>
    private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
    {
      cmd.Parameters.Add(ctx.CreateParameter("@p_ExternalGroupName", ReadProperty(ExternalGroupNameProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_ExternalGroupDesc", ReadProperty(ExternalGroupDescProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
    }

    /// <summary>
    /// Updates in the database all changes made to the <see cref="TLExternalGroup" /> object.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        // Concurrency is verified first: if the stored row no longer hashes to the checksum held
        // here, someone else changed it and the update stops before the duplicate check or write.
        CheckConcurrency(ReadProperty(ExternalGroupIDProperty));
        CheckUpdate(ReadProperty(ExternalGroupNameProperty), ReadProperty(ExternalGroupDescProperty));

        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLExternalGroupUpdate"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ExternalGroupID", ReadProperty(ExternalGroupIDProperty)));
          this.SetParameters(ctx, cmd);
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ExternalGroupUpdate, this);
          LoadProperty(OriginalExternalGroupNameProperty, ReadProperty(ExternalGroupNameProperty));
          LoadProperty(OriginalExternalGroupDescProperty, ReadProperty(ExternalGroupDescProperty));
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }
    }

    /// <summary>
    /// Delete_Self routes through the criteria delete so both paths share the concurrency and
    /// in-use checks.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf()
    {
      DataPortal_Delete(ReadProperty(ExternalGroupIDProperty));
    }

    /// <summary>
    /// Deletes the <see cref="TLExternalGroup" /> object from database.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int criteria)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        // A row changed since it was loaded, or already removed, aborts the delete before the
        // in-use check.
        CheckConcurrency(criteria);
        // Any foreign-key reference to this ExternalGroupID blocks the delete, so groups still in
        // use are refused instead of failing in the database.
        if(ForeignKeyInfoList.GetForeignKeyCount("ExternalGroupID", ExternalGroupID) > 0)
          throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLExternalGroupDelete"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ExternalGroupID", criteria));
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ExternalGroupDelete, this);
        }
      }
    }

    #endregion // Data Access Portal

    #region Data Access Methods

    /// <summary>
    /// Check whether the object to Inserting is already exists in database.
    /// </summary>
    /// <param name="externalGroupName">The ExternalGroup parameter of the TLExternalGroup to fetch.</param>
    /// <param name="externalGroupDesc">The ExternalGroupDesc parameter of the TLExternalGroup to fetch.</param>
    private void CheckInsert(string externalGroupName, string externalGroupDesc)
    {
      bool isExist = false;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLExternalGroupGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ExternalGroupName", externalGroupName));
          // The procedure returns a value only when a row matches the filter; any non-null scalar
          // means the name is taken.
          isExist = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);;
          if(isExist.Equals(false))
          {
            // The name filter is cleared before searching by description alone, so the second
            // query checks only for a duplicate description.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExternalGroupDesc", externalGroupDesc));
            cmd.Parameters["@p_ExternalGroupName"].Value = null;
            isExist = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
          }
        }
      }
      if (isExist)
        throw new DataPortalException(StringResources.EntityExist, this);
    }

    /// <summary>
    /// Reloads the stored row as a full object and compares its checksum with the one held here; a
    /// missing row and a mismatched checksum raise different errors.
    /// </summary>
    private void CheckConcurrency(int externalGroupID)
    {
      TLExternalGroup cmd = null;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (var dr = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLExternalGroupGet"))
        {
          dr.Parameters.Add(ctx.CreateParameter("@p_ExternalGroupID", externalGroupID));
          using (var drr = new NullableDataReader(dr.ExecuteReader(true)))
          {
            if (drr.Read())
              cmd = new TLExternalGroup(drr);
          }
        }
      }

      if (Object.Equals(cmd, null))
        throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLExternalGroup"), this);

      // Equal checksums are taken to mean the stored fields are unchanged since this object was
      // loaded or last saved.
      if (ReadProperty(Crc32Property).Equals(cmd.Crc32).Equals(false))
        throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLExternalGroup"), this);
    }

    /// <summary>
    /// Check whether the object to Updating is already exists in database.
    /// </summary>
    /// <param name="externalGroupName">The ExternalGroup parameter of the TLExternalGroup to fetch.</param>
    /// <param name="externalGroupDesc">The ExternalGroupDesc parameter of the TLExternalGroup to fetch.</param>
    private void CheckUpdate(string externalGroupName, string externalGroupDesc)
    {
      bool isExist = false;
      ChangeState changeState = Function.GetChangeState(ReadProperty(OriginalExternalGroupNameProperty), externalGroupName,
                ReadProperty(OriginalExternalGroupDescProperty), externalGroupDesc);
      // If neither the name nor the description differs from its loaded value there is nothing to
      // recheck, so saving an unchanged name never collides with the row itself.
      if(changeState.Equals(ChangeState.NoChange))
        return;

      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLExternalGroupGet"))
        {
          // When only one field changed, only that field is checked, so the unchanged one, which
          // still matches this row, cannot report a duplicate.
          if(changeState.Equals(ChangeState.ParamOneOnly))
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExternalGroupName", externalGroupName));
            isExist = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
          }
          else if(changeState.Equals(ChangeState.ParamTwoOnly))
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExternalGroupDesc", externalGroupDesc));
            isExist = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
          }
          else
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExternalGroupName", externalGroupName));
            isExist = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);;
            if(isExist.Equals(false))
            {
              cmd.Parameters.Add(ctx.CreateParameter("@p_ExternalGroupDesc", externalGroupDesc));
              cmd.Parameters["@p_ExternalGroupName"].Value = null;
              isExist = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
            }
          }
        }
      }
      if (isExist)
        throw new DataPortalException(StringResources.EntityExist, this);
    }

    #endregion // Data Access Methods
  }
}
