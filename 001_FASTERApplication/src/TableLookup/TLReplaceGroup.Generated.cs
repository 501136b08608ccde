using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Serialization;

namespace FASTER.Application.TableLookup
{
  ///<summary>
  /// TLReplaceGroup (editable root object).<br/>
  /// This is a generated base class of <see cref="TLReplaceGroup"/> business object.
  /// </summary>
  [Serializable()]
  public class TLReplaceGroup : BusinessBase<TLReplaceGroup>
  {
    #region " Properties and Methods "

    #region " Properties "

    
    /// <summary>
    /// Database-assigned key; it has no setter and is loaded only from a fetched row or the
    /// insert's output parameter, so a new object holds 0 until inserted.
    /// </summary>
    private static readonly PropertyInfo<int> ReplaceGroupIDProperty = RegisterProperty<int>(typeof(TLReplaceGroup), new PropertyInfo<int>("ReplaceGroupID", "Replace Group ID"));

    /// <summary>
    /// Gets the Replace Group ID.
    /// </summary>
    /// <value>The Replace Group ID.</value>
    public int ReplaceGroupID
    {
      get { return GetProperty(ReplaceGroupIDProperty); }
    }

    
    private static readonly PropertyInfo<string> ReplaceGroupProperty = RegisterProperty<string>(typeof(TLReplaceGroup), new PropertyInfo<string>("ReplaceGroup", "Replace Group"));

    /// <summary>
    /// Gets or sets the Replace Group.
    /// </summary>
    /// <value>The Replace Group.</value>
    public string ReplaceGroup
    {
      get { return GetProperty(ReplaceGroupProperty); }
      set { SetProperty(ReplaceGroupProperty, value); }
    }

    
    private static readonly PropertyInfo<string> ReplaceGroupDescProperty = RegisterProperty<string>(typeof(TLReplaceGroup), new PropertyInfo<string>("ReplaceGroupDesc", "Replace Group Description"));

    /// <summary>
    /// Gets or sets the Replace Group Description.
    /// </summary>
    /// <value>The Replace Group Description.</value>
    public string ReplaceGroupDesc
    {
      get { return GetProperty(ReplaceGroupDescProperty); }
      set { SetProperty(ReplaceGroupDescProperty, value); }
    }

    
    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLReplaceGroup), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

    /// <summary>
    /// Gets or sets the Is Obsolete.
    /// </summary>
    /// <value>The Is Obsolete.</value>
    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
      set { SetProperty(IsObsoleteProperty, value); }
    }

    
    /// <summary>
    /// Snapshot of ReplaceGroup as last fetched, so CheckUpdate can tell whether the code changed
    /// and needs a duplicate check.
    /// </summary>
    private static readonly PropertyInfo<string> OriginalReplaceGroupProperty = RegisterProperty<string>(typeof(TLReplaceGroup), new PropertyInfo<string>("OriginalReplaceGroup", "Original ReplaceGroup"));

    /// <summary>
    /// Gets the Original ReplaceGroup.
    /// </summary>
    /// <value>The Original ReplaceGroup.</value>
    public string OriginalReplaceGroup
    {
      get { return GetProperty(OriginalReplaceGroupProperty); }
    }

    
    /// <summary>
    /// Snapshot of ReplaceGroupDesc as last fetched, used with OriginalReplaceGroup to decide which
    /// duplicate lookups CheckUpdate runs.
    /// </summary>
    private static readonly PropertyInfo<string> OriginalReplaceGroupDescProperty = RegisterProperty<string>(typeof(TLReplaceGroup), new PropertyInfo<string>("OriginalReplaceGroupDesc", "Original Replace Group Description"));

    /// <summary>
    /// Gets the Original Replace Group Description.
    /// </summary>
    /// <value>The Original Replace Group Description.</value>
    public string OriginalReplaceGroupDesc
    {
      get { return GetProperty(OriginalReplaceGroupDescProperty); }
    }

    /// <summary>
    /// Checksum over the field values as loaded or saved, compared in CheckConcurrency against a
    /// freshly read row to detect edits made by someone else since the fetch.
    /// </summary>
    [NotUndoable()]
    private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLReplaceGroup), new PropertyInfo<uint>("Crc32", "Checksum"));

    /// <summary>
    /// Gets the Checksum.
    /// </summary>
    /// <value>The Checksum.</value>
    public uint Crc32
    {
      get { return GetProperty(Crc32Property); }
    }

    #endregion

    #region " Factory Methods "

    /// <summary>
    /// Factory method. Creates a new <see cref="TLReplaceGroup"/> object.
    /// </summary>
    /// <returns>A reference to the created <see cref="TLReplaceGroup"/> object.</returns>
    public static TLReplaceGroup NewTLReplaceGroup()
    {
      // Every Can*Object check returns true, so these guards never throw as they stand but stay
      // the place to plug in permissions.
      if (!CanAddObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectAddNotAllowed, "TLReplaceGroup"));
      return Csla.DataPortal.Create<TLReplaceGroup>();
    }

    /// <summary>
    /// Factory method. Loads a <see cref="TLReplaceGroup"/> object, based on given parameters.
    /// </summary>
    /// <param name="replaceGroup">The ReplaceGroup parameter of the TLReplaceGroup to fetch.</param>
    /// <returns>A reference to the fetched <see cref="TLReplaceGroup"/> object.</returns>
    public static TLReplaceGroup Get(string replaceGroup)
    {
      if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLReplaceGroup"));
      return Csla.DataPortal.Fetch<TLReplaceGroup>(replaceGroup);
    }

    /// <summary>
    /// Factory method. Deletes a <see cref="TLReplaceGroup"/> object, based on given parameters.
    /// </summary>
    /// <param name="replaceGroup">The ReplaceGroup of the TLReplaceGroup to delete.</param>
    [Obsolete("Invoke Delete_Self() instead", true)]
    public static void Delete(string replaceGroup)
    {
      if (!CanDeleteObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectDeleteNotAllowed, "TLReplaceGroup"));
      // This method is marked obsolete with error=true, so no caller compiles against it; deletion
      // goes through Delete_Self and DataPortal_DeleteSelf.
      Csla.DataPortal.Delete<TLRepairGroup>(new Csla.SingleCriteria<TLReplaceGroup, string>(replaceGroup));
    }
    /// <summary>
    /// Factory method. Saves a <see cref="TLReplaceGroup"/> object.
    /// </summary>
    /// <returns>A reference to the saved <see cref="TLReplaceGroup"/> object.</returns>
    public TLReplaceGroup Save()
    {
      // Deleted and new objects still pass the edit check below, so a save needs edit permission
      // in every state.
      if (IsDeleted && !CanDeleteObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectDeleteNotAllowed, "TLReplaceGroup"));
      if (IsNew && !CanAddObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectAddNotAllowed, "TLReplaceGroup"));
      if (!CanEditObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectUpdateNotAllowed, "TLReplaceGroup"));
      return base.Save();
    }
    #endregion

    #region " Constructor "

    /// <summary>
    /// Initializes a new instance of the <see cref="TLReplaceGroup"/> class.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    private TLReplaceGroup()
    {
      /* Require use of factory method */
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TLReplaceGroup"/> class.
    /// </summary>
    /// <param name="dr">The SafeDataReader to use.</param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    private TLReplaceGroup(FASTER.Application.Common.NullableDataReader dr)
    {
      // Marks the object as existing before loading, so a later save would update rather than
      // insert; this constructor is used only to read the stored row in CheckConcurrency.
      MarkOld();
      Fetch(dr);
    }

    #endregion

    #region " Server-Side Code "
    /// <summary>
    /// Returns the Id value
    /// </summary>
   /// <returns></returns>
    protected override object GetIdValue()
    {
      // The code, not the numeric ID, is the identity used for equality, so two objects with the
      // same code compare equal even before insert.
      return ReadProperty(ReplaceGroupProperty);
    }

    /// <summary>
    /// Add rules to the object
    /// </summary>
    protected override void AddBusinessRules()
    {
      base.AddBusinessRules();
      // Required and MaxLength together bound the code to 1 to 10 characters and the description
      // to 1 to 60; saving is blocked while either rule is broken.
      BusinessRules.AddRule(new Required(ReplaceGroupProperty));    
      BusinessRules.AddRule(new Required(ReplaceGroupDescProperty));    
      BusinessRules.AddRule(new MaxLength(ReplaceGroupProperty, 10));    
      BusinessRules.AddRule(new MaxLength(ReplaceGroupDescProperty, 60));    
    }

    /// <summary>
    /// Check if the user has permission
    /// </summary>
    /// <returns></returns>
    public static bool CanAddObject()
    {
      return true;
    }
    
    /// <summary>
    /// Check if the user has permission
    /// </summary>
    /// <returns></returns>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// Check if the user has permission
    /// </summary>
    /// <returns></returns>
    public static bool CanDeleteObject()
    {
      return true;
    }

    /// <summary>
    /// Check if the user has permission
    /// </summary>
    /// <returns></returns>
    public static bool CanEditObject()
    {
      return true;
    }

    /// <summary>
    /// Creates a new <see cref="TLReplaceGroup"/> object.
    /// </summary>
    [RunLocal]
    protected override void DataPortal_Create()
    {
      // Runs the rules at once so a blank new object starts invalid, and Save is refused until
      // both required fields are filled.
      CheckObjectRules();
    }

    /// <summary>
    /// Factory method. Loads a <see cref="TLReplaceGroup"/> object from the database, based on given criteria.
    /// </summary>
    /// <param name="criteria">The Replace Group.</param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope")]
    private void DataPortal_Fetch(string criteria)
    {
      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLReplaceGroupGet"))
      {
        cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroup", criteria));
        
        using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
        {
          if (dr.Read())
          {
            Fetch(dr);
          }
          else
          {
            // A code that matches no row throws instead of returning an empty object.
            throw new DataPortalException(FASTER.Application.Common.ExceptionResources.TLReplaceGroupGet, this);
          }
        }
      }
    }

    /// <summary>
    /// Loads a <see cref="TLReplaceGroup"/> object from the given SafeDataReader.
    /// </summary>
    /// <param name="dr">The SafeDataReader to use.</param>
    private void Fetch(FASTER.Application.Common.NullableDataReader dr)
    {
      LoadProperty(ReplaceGroupIDProperty, dr.GetInt32("ReplaceGroupID"));
      LoadProperty(ReplaceGroupProperty, dr.GetString("ReplaceGroup"));
      LoadProperty(ReplaceGroupDescProperty, dr.GetString("ReplaceGroupDesc"));
      LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
      // The Original values and the checksum must be set after the four loads above, since they
      // copy and hash those just-read values.
      LoadProperty(OriginalReplaceGroupProperty, ReadProperty(ReplaceGroupProperty));
      LoadProperty(OriginalReplaceGroupDescProperty, ReadProperty(ReplaceGroupDescProperty));
      LoadProperty<uint>(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
    }

    /// <summary>
    /// Inserts a new <see cref="TLReplaceGroup"/> object in the database.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // Rejects a duplicate code or description before the insert runs; this runs inside the
        // same transaction scope as the insert.
        CheckInsert(ReadProperty(ReplaceGroupProperty), ReadProperty(ReplaceGroupDescProperty));

        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLReplaceGroupInsert"))
        {
          SetParameters(ctx, cmd);
          cmd.Parameters.Add(ctx.CreateOutParameter("@p_ReplaceGroupID", System.Data.DbType.Int32));


          // Any affected-row count the helper rejects throws, which rolls back the transaction
          // scope.
          FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.TLReplaceGroupNew, this);

          // The new key comes back only through the output parameter; the checksum is then
          // recomputed so a later update passes the concurrency check.
          LoadProperty(ReplaceGroupIDProperty, (int)cmd.Parameters["@p_ReplaceGroupID"].Value);
          LoadProperty(OriginalReplaceGroupProperty, ReadProperty(ReplaceGroupProperty));
          LoadProperty(OriginalReplaceGroupDescProperty, ReadProperty(ReplaceGroupDescProperty));
          LoadProperty<uint>(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
        }
      }
    }

    /// <summary>
    /// Append the SqlParameters for the given SqlCommand
    /// </summary>
    /// <param name="ctx"></param>
    /// <param name="cmd"></param>
    private void SetParameters(FASTER.Application.Common.ZennotiaConnectionManager ctx, FASTER.Application.Common.CommandWrapper cmd)
    {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroup", ReadProperty(ReplaceGroupProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroupDesc", ReadProperty(ReplaceGroupDescProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
    }

    /// <summary>
    /// Updates in the database all changes made to the <see cref="TLReplaceGroup"/> object.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      FASTER.Application.Common.Logger.Info("ReplaceGroup DataPortal_Update");
      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // The concurrency check must come first: it confirms the row still exists and is unchanged
        // before any duplicate lookup or write.
        CheckConcurrency(ReadProperty(ReplaceGroupIDProperty));
        CheckUpdate(ReadProperty(ReplaceGroupProperty), ReadProperty(ReplaceGroupDescProperty));

        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLReplaceGroupUpdate"))
        {
          SetParameters(ctx, cmd);
          cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroupID", ReadProperty(ReplaceGroupIDProperty)));


          FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.TLReplaceGroupUpdate, this);
          // Refreshing the checksum after a successful update lets the same object be saved again
          // without a false concurrency error.
          LoadProperty(OriginalReplaceGroupProperty, ReadProperty(ReplaceGroupProperty));
          LoadProperty(OriginalReplaceGroupDescProperty, ReadProperty(ReplaceGroupDescProperty));
          LoadProperty<uint>(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
        }
      }
    }

    /// <summary>
    /// Self deletes the <see cref="TLReplaceGroup"/> object from database.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf()
    {
      FASTER.Application.Common.Logger.Info("ReplaceGroup DataPortal_Delete");
      // Deletes by the numeric ID rather than the code, so a code edited but not yet saved does
      // not change which row is removed.
      DataPortal_Delete(ReadProperty(ReplaceGroupIDProperty));
    }

    /// <summary>
    /// Deletes the <see cref="TLReplaceGroup"/> object from database.
    /// </summary>
    /// <param name="criteria">The Replace Group ID.</param>
    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int criteria)
    {
      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      {
        CheckConcurrency(criteria);
          // Refuses deletion while any row still references this group, so entries in use are
          // never removed.
          if (Security.ForeignKeyInfoList.GetForeignKeyCount("ReplaceGroup", ReadProperty(ReplaceGroupIDProperty)) > 0)
          {
            throw new Csla.DataPortalException(FASTER.Application.Common.ExceptionResources.DatabaseForeignKeyError, this);
          }
      
        using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLReplaceGroupDelete"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroupID", criteria));

          FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.TLReplaceGroupDelete, this);
        }
      }
    }
    
    private void CheckInsert(string replaceGroup, string replaceGroupDesc)
    {
      bool exist = false;

      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      using (var cmd = ctx.CreateCommand( System.Data.CommandType.StoredProcedure, "faster.TLReplaceGroupGet" ))
      {
        cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroup", replaceGroup));
        // A non-null first column means a row with this code already exists.
        exist = !System.Object.Equals(cmd.ExecuteScalar(), null);
        
        if (exist == false)
        {
          // The second lookup searches by description alone: the code parameter is cleared to null
          // so only the description takes part.
          cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroupDesc", replaceGroupDesc));
          cmd.Parameters["@p_ReplaceGroup"].Value = null;
          exist = System.Object.Equals(cmd.ExecuteScalar(), null).Equals( false );
        }
      }
      if (exist)
      {
        throw new Csla.DataPortalException(FASTER.Application.Common.StringResources.EntityExist, this);
      }
    }

    /// <summary>
    /// Re-reads the stored row by ID and compares its checksum with the one held here; a missing
    /// row or differing checksum means another user deleted or changed it.
    /// </summary>
    private void CheckConcurrency(int replaceGroupID)
    {
      TLReplaceGroup obj = null;
      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLReplaceGroupGet"))
      {
        cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroupID", replaceGroupID));
        using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
        {
          if(dr.Read())
          {
            obj = new TLReplaceGroup(dr);
          }
        }
      }
      
      if(System.Object.Equals(obj, null))
      {
        throw new Csla.DataPortalException(string.Format(FASTER.Application.Common.StringResources.EntityNotExist, "TLReplaceGroup"), this);
      }
      
      // Both checksums come from the same GetChecksum over the loaded fields, so any differing
      // stored value yields a mismatch.
      if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false))       
      {
        throw new Csla.DataPortalException(string.Format(FASTER.Application.Common.StringResources.ConcurrencyException, "TLReplaceGroup"), this);
      }
      
    }
    
    private void CheckUpdate(string replaceGroup, string replaceGroupDesc)
    {
      bool exist = false;
      
      FASTER.Application.Common.ChangeState check = FASTER.Application.Common.Function.GetChangeState(ReadProperty(OriginalReplaceGroupProperty), replaceGroup, ReadProperty(OriginalReplaceGroupDescProperty), replaceGroupDesc);
      // When neither code nor description changed, no duplicate lookup is needed, so an update of
      // IsObsolete alone skips the database query.
      if(check.Equals(FASTER.Application.Common.ChangeState.NoChange)) return;

      using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
      using (var cmd = ctx.CreateCommand( System.Data.CommandType.StoredProcedure, "faster.TLReplaceGroupGet" ))
      {
        // Only the changed field is looked up, so an unchanged code or description is not reported
        // as a duplicate of the row itself.
        if(check.Equals(FASTER.Application.Common.ChangeState.ParamOneOnly))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroup", replaceGroup));
          exist = !System.Object.Equals(cmd.ExecuteScalar(), null);
        }
        else if(check.Equals(FASTER.Application.Common.ChangeState.ParamTwoOnly))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroupDesc", replaceGroupDesc));
          exist = !System.Object.Equals(cmd.ExecuteScalar(), null);
        }
        else
        {
          // Both changed: check the code first and look up the description only when no code clash
          // was found.
          cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroup", replaceGroup));
          exist = !System.Object.Equals(cmd.ExecuteScalar(), null);
          
          if (exist == false)
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroupDesc", replaceGroupDesc));
            cmd.Parameters["@p_ReplaceGroup"].Value = null;
            exist = System.Object.Equals(cmd.ExecuteScalar(), null).Equals( false );
          }
        }
      }
      
      if (exist)
      {
        throw new Csla.DataPortalException(FASTER.Application.Common.StringResources.EntityExist, this);
      }
    }
    
    #endregion

    #endregion
  }
}
