using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// TLPartCustomSpecType (editable root object).<br />
  /// This is a generated <see cref="TLPartCustomSpecType"/> business object.
  /// </summary>
  [Serializable]
  public class TLPartCustomSpecType : BusinessBase<TLPartCustomSpecType>
  {
    #region Business Properties
    
    /// <summary>
    /// Maintains metadata about <see cref="PartCustomSpecTypeID"/> property.
    /// </summary>
    private static readonly PropertyInfo<int> PartCustomSpecTypeIDProperty = RegisterProperty<int>(new PropertyInfo<int>("PartCustomSpecTypeID", "Part Custom Specification Type ID"));

    /// <summary>
    /// Gets the Part Custom Specification Type ID.
    /// </summary>
    /// <value>The Part Custom Specification Type ID.</value>
    public int PartCustomSpecTypeID
    {
      get { return GetProperty(PartCustomSpecTypeIDProperty); }
    }

    /// <summary>
    /// Maintains metadata about <see cref="PartCustomSpecType"/> property.
    /// </summary>
    private static readonly PropertyInfo<string> PartCustomSpecTypeProperty = RegisterProperty<string>(new PropertyInfo<string>("PartCustomSpecType", "Part Custom Specification Type"));

    /// <summary>
    /// Gets or sets the Part Custom Specification Type.
    /// </summary>
    /// <value>The Part Custom Specification Type.</value>
    public string PartCustomSpecType
    {
      get { return GetProperty(PartCustomSpecTypeProperty); }
      set { SetProperty(PartCustomSpecTypeProperty, value); }
    }

    /// <summary>
    /// Maintains metadata about <see cref="IsObsolete"/> property.
    /// </summary>
    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

    /// <summary>
    /// Gets or sets the Is Obsolete.
    /// </summary>
    /// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
      set { SetProperty(IsObsoleteProperty, value); }
    }

    /// <summary>
    /// Maintains metadata about <see cref="OriginalPartCustomSpecType"/> property.
    /// </summary>
    private static readonly PropertyInfo<string> OriginalPartCustomSpecTypeProperty =  RegisterProperty<string>(new PropertyInfo<string>("OriginalPartCustomSpecType", "Original Part Custom Specification Type"));
    
    /// <summary>
    /// Gets the original Part Custom Specification Type.
    /// </summary>
    /// <value>The original Part Custom Specification Type.</value>
    public string OriginalPartCustomSpecType
    {
      get { return GetProperty(OriginalPartCustomSpecTypeProperty); }
    }

    /// <summary>
    /// Maintains metadata about <see cref="Crc32"/> property.
    /// </summary>
    [NotUndoable]
    private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));

    /// <summary>
    /// Gets the checksum.
    /// </summary>
    /// <value>The checksum.</value>
    public uint Crc32
    {
      get { return GetProperty(Crc32Property); }
    }
    #endregion
    
    #region Constructor
    
    private TLPartCustomSpecType()
    { /* require use of factory method */ }
    
    /// <summary>
    /// Used for rows already in the database. MarkOld means a later Save runs an update, not an
    /// insert.
    /// </summary>
    internal TLPartCustomSpecType(NullableDataReader dr)
    {
      MarkOld();
      Fetch(dr);
    }
    
    /// <summary>
    /// Returns the identity for the data object.
    /// </summary>
    /// <returns>Identity value in primitive form.</returns>
    protected override object GetIdValue()
    {
      return ReadProperty(PartCustomSpecTypeIDProperty);
    }
    #endregion

    #region Validation Rules

    /// <summary>
    /// Add the business rules.
    /// </summary>
    protected override void AddBusinessRules()
    {
      base.AddBusinessRules();
      // Required and a 60-character maximum apply to the type name. They are checked locally,
      // before any database call.
      BusinessRules.AddRule(new Required(PartCustomSpecTypeProperty));
      BusinessRules.AddRule(new MaxLength(PartCustomSpecTypeProperty, 60));
    }
    /// <summary>
    /// Determines whether the current user can create a new object.
    /// </summary>
    /// <returns>A value indicating if addition is allowed.</returns>
    public static bool CanAddObject()
    {
      return true;
    }

    /// <summary>
    /// Determines whether the current user can retrieve the requested object.
    /// </summary>
    /// <returns>A value indicating if fetching is allowed.</returns>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Determines whether the current user can delete the object.
    /// </summary>
    /// <returns>A value indicating if deletion is allowed.</returns>
    public static bool CanDeleteObject()
    {
      return true;
    }

    /// <summary>
    /// Determines whether the current user can edit the object.
    /// </summary>
    /// <returns>A value indicating if editing is allowed.</returns>
    public static bool CanEditObject()
    {
      return true;
    }
    #endregion
    
    #region Factory Methods
    /// <summary>
    /// Factory method. Creates a new <see cref="TLPartCustomSpecType"/> object.
    /// </summary>
    /// <returns>A reference to the created <see cref="TLPartCustomSpecType"/> object.</returns>
    public static TLPartCustomSpecType NewTLPartCustomSpecType()
    {
      if (!CanAddObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLPartCustomSpecType"));
			
      return DataPortal.Create<TLPartCustomSpecType>();
    }

    /// <summary>
    /// Factory method. Loads a <see cref="TLPartCustomSpecType"/> object, based on given parameters.
    /// </summary>
    /// <param name="partCustomSpecTypeID">The Part Custom Specification Type ID.</param>
    /// <returns>A reference to the fetched <see cref="TLPartCustomSpecType"/> object.</returns>
    public static TLPartCustomSpecType Get(int partCustomSpecTypeID)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCustomSpecType"));

      return DataPortal.Fetch<TLPartCustomSpecType>(partCustomSpecTypeID);
    }

    /// <summary>
    /// Factory method. Deletes a <see cref="TLPartCustomSpecType"/> object, based on given parameters.
    /// </summary>
    /// <param name="partCustomSpecTypeID">The Part Custom Specification Type ID of the object to delete.</param>
    [Obsolete("Invoke Delete_Self() instead", true)]
    public static void Delete(int partCustomSpecTypeID)
    {
      if (!CanDeleteObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartCustomSpecType"));
      DataPortal.Delete<TLPartCustomSpecType>(new SingleCriteria<TLPartCustomSpecType, int>(partCustomSpecTypeID));
    }

    /// <summary>
    /// Factory method. Saves a <see cref="TLPartCustomSpecType"/> object, based on given parameters.
    /// </summary>
    /// <returns>A reference to the saved <see cref="TLPartCustomSpecType"/> object.</returns>
    public TLPartCustomSpecType Save()
    {
      // Every save has to pass the edit check, including deletes and inserts. Deletes and inserts
      // also have to pass their own checks.
      if (IsDeleted && !CanDeleteObject())
          throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartCustomSpecType"));
      if (IsNew && !CanAddObject())
          throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLPartCustomSpecType"));
      if (!CanEditObject())
          throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLPartCustomSpecType"));
      return base.Save();
    }
    
    [RunLocal]
    protected override void DataPortal_Create()
    {
      // This runs the rules on a new, empty object, so it starts out invalid until a name is
      // given.
      CheckObjectRules();
    }

    #endregion
    
    #region Data Access

    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecTypeGet"))
        {
          cmd.Parameters.Add(cm.CreateParameter("@p_PartCustomSpecTypeID", criteria));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (dr.Read())
              Fetch(dr);
            else
              throw new DataPortalException(ExceptionResources.TLPartCustomSpecTypeGet, this);
          }
        }
      }
    }

    private void Fetch(NullableDataReader dr)
    {
      // Value properties
      LoadProperty(PartCustomSpecTypeIDProperty, dr.GetInt32("PartCustomSpecTypeID"));
      LoadProperty(PartCustomSpecTypeProperty, dr.GetString("PartCustomSpecType"));
      LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
      // The loaded name is kept as the original. CheckUpdate compares against it to skip the
      // duplicate check when the name is unchanged.
      LoadProperty(OriginalPartCustomSpecTypeProperty, ReadProperty(PartCustomSpecTypeProperty));
      // This checksum of the loaded field values is the concurrency token. CheckConcurrency
      // compares it against a fresh read of the row.
      LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
    }

    /// <summary>
    /// Inserts the TLPartCustomSpecType object.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // The duplicate-name check runs on its own connection before the insert. It relies on the
        // surrounding TransactionScope for any isolation.
        CheckInsert(ReadProperty(PartCustomSpecTypeProperty));
        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecTypeInsert"))
        {
          SetParameters(cm, cmd);
          // The new ID comes back through an output parameter. It is read only after the
          // rows-affected check passes.
          cmd.Parameters.Add(cm.CreateOutParameter("@p_PartCustomSpecTypeID", System.Data.DbType.Int32));
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartCustomSpecTypeNew, this);
          LoadProperty(PartCustomSpecTypeIDProperty, (int)cmd.Parameters["@p_PartCustomSpecTypeID"].Value);
          LoadProperty(OriginalPartCustomSpecTypeProperty, ReadProperty(PartCustomSpecTypeProperty));
          // The checksum is recomputed so that a later update or delete of this same instance
          // passes CheckConcurrency.
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }
    }

    private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
    {
      cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecType", ReadProperty(PartCustomSpecTypeProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
    }

    /// <summary>
    /// Updates the TLPartCustomSpecType object.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      Logger.Info("PartCustomSpecType DataPortal_Update");
      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // Concurrency is checked first, so a row that was changed or deleted is reported as such
        // instead of as a duplicate name.
        CheckConcurrency(ReadProperty(PartCustomSpecTypeIDProperty));
        CheckUpdate(ReadProperty(PartCustomSpecTypeProperty));
        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecTypeUpdate"))
        {
          SetParameters(cm, cmd);
          cmd.Parameters.Add(cm.CreateParameter("@p_PartCustomSpecTypeID", ReadProperty(PartCustomSpecTypeIDProperty)));
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartCustomSpecTypeUpdate, this);
          LoadProperty(OriginalPartCustomSpecTypeProperty, ReadProperty(PartCustomSpecTypeProperty));
          // After the update the stored row matches these fields, so refreshing the checksum lets
          // a further save go through.
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }
    }

    /// <summary>
    /// Self deletes the TLPartCustomSpecType object.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf()
    {
      Logger.Info("PartCustomSpecType DataPortal_Delete");
      // Deletion goes through the ID overload so the concurrency and foreign-key checks always
      // run.
      DataPortal_Delete(ReadProperty(PartCustomSpecTypeIDProperty));
    }

    /// <summary>
    /// Deletes the TLPartCustomSpecType object with the given ID.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int criteria)
    {
      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // The concurrency check uses this instance's checksum. When called directly with some
        // other ID, the stored row must still match this object's loaded values.
        CheckConcurrency(criteria);
        // A type still referenced through PartCustomSpecTypeID is refused here, before the delete
        // procedure runs.
        if (ForeignKeyInfoList.GetForeignKeyCount("PartCustomSpecTypeID", criteria) > 0)
        {
          throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
        }
        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecTypeDelete"))
        {
          cmd.Parameters.Add(cm.CreateParameter("@p_PartCustomSpecTypeID", criteria));
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartCustomSpecTypeDelete, this);
        }
      }
    }

    /// <summary>
    /// The same Get procedure is called with a name parameter. Any non-null first column means the
    /// name is taken, and that raises EntityExist.
    /// </summary>
    private void CheckInsert(string partCustomSpecType)
    {
      bool isExist = false;
      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecTypeGet"))
        {
          cmd.Parameters.Add(cm.CreateParameter("@p_PartCustomSpecType", partCustomSpecType));
          isExist = !object.Equals(cmd.ExecuteScalar(), null);
        }
      }
      if (isExist)
        throw new DataPortalException(StringResources.EntityExist, this);
    }

    private void CheckUpdate(string partCustomSpecType)
    {
      // A name equal to the original needs no uniqueness check. Any change, even one that differs
      // only in case, is checked against the database.
      if (partCustomSpecType.Equals(ReadProperty(OriginalPartCustomSpecTypeProperty)))
        return;
      else
        CheckInsert(partCustomSpecType);
    }

    /// <summary>
    /// This re-reads the row through the DataReader constructor, which builds the checksum the same
    /// way Fetch does. A missing row raises EntityNotExist, and any field difference raises
    /// ConcurrencyException.
    /// </summary>
    private void CheckConcurrency(int partCustomSpecTypeID)
    {
      TLPartCustomSpecType current = null;
      using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecTypeGet"))
        {
          cmd.Parameters.Add(cm.CreateParameter("@p_PartCustomSpecTypeID", partCustomSpecTypeID));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (dr.Read())
              current = new TLPartCustomSpecType(dr);
          }
        }
      }
      if (object.Equals(current, null))
        throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLPartCustomSpecType"), this);
      if (!ReadProperty(Crc32Property).Equals(current.Crc32))
        throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLPartCustomSpecType"), this);
    }

    #endregion
  } // TLPartCustomSpecType
} // FASTER.Application.TableLookup
