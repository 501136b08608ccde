/*
 * Editable lookup record for an engine location, holding an ID, a description of at most 60
 * characters and an obsolete flag. The static factories create a new instance through the data
 * portal or fetch one row by ID with the faster.TLEngineLocationGet stored procedure, and Save
 * then sends the object to the insert, update or delete-self handler. Each fetch or successful
 * write stores a snapshot of the description and a checksum of the field values. Those two values
 * drive the duplicate-description check and the concurrency check that run before updates and
 * deletes. All writes run inside a transaction scope.
 */
using System;
using System.Security;
using CslaDataProvider = Csla.Data;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// TLEngineLocation object (editable root object).
  /// </summary>
  [Serializable()]
  public class TLEngineLocation: BusinessBase<TLEngineLocation>
  {
    #region Properties

    /// <summary>
    /// Callers can only read this value; it is set only by Fetch or from the insert procedure's
    /// output parameter.
    /// </summary>
    private static readonly PropertyInfo<int> EngineLocationIDProperty = RegisterProperty<int>(typeof(TLEngineLocation), new PropertyInfo<int>("EngineLocationID", "Engine Location ID"));
    /// <summary>
    /// Engine location ID
    /// </summary>
    /// <value>EngineLocationID</value>
    public int EngineLocationID
    {
      get { return GetProperty(EngineLocationIDProperty); }
    }

    private static readonly PropertyInfo<string> EngineLocationProperty = RegisterProperty<string>(typeof(TLEngineLocation), new PropertyInfo<string>("EngineLocation", "Engine Location"));
    /// <summary>
    /// Engine location description
    /// </summary>
    /// <value>EngineLocation</value>
    public string EngineLocation
    {
      get { return GetProperty(EngineLocationProperty); }
      set { SetProperty(EngineLocationProperty, value); }
    }

    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLEngineLocation), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
    /// <summary>
    /// Whether the engine location is obsolete
    /// </summary>
    /// <value>IsObsolete</value>
    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
      set { SetProperty(IsObsoleteProperty, value); }
    }

    /// <summary>
    /// Snapshot of the description taken at the last fetch or save. CheckUpdate compares against it
    /// to decide whether the duplicate lookup is needed.
    /// </summary>
    private static readonly PropertyInfo<string> OriginalEngineLocationProperty = RegisterProperty<string>(typeof(TLEngineLocation), new PropertyInfo<string>("OriginalEngineLocation", "Original EngineLocation"));
    /// <summary>
    /// Engine location description as loaded from the database
    /// </summary>
    /// <value>OriginalEngineLocation</value>
    public string OriginalEngineLocation
    {
      get { return GetProperty(OriginalEngineLocationProperty); }
    }

    /// <summary>
    /// Checksum of the field values taken at the last fetch or save. CheckConcurrency compares it
    /// with the checksum of a freshly read row, and any difference means the row has changed since
    /// this object was loaded or saved.
    /// </summary>
    [NotUndoable()]
    private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLEngineLocation), new PropertyInfo<uint>("Crc32", "Checksum"));
    public uint Crc32
    {
      get { return GetProperty(Crc32Property); }
    }
    #endregion

    #region Factory Methods

    /// <summary>
    /// Returns a new <see cref="TLEngineLocation"/> object.
    /// </summary>
    /// <returns>A reference to the created <see cref="TLEngineLocation"/>.</returns>
    public static TLEngineLocation NewTLEngineLocation()
    {
      // CanAddObject always returns true, so this check never throws as written.
      if (!CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLEngineLocation"));

      return DataPortal.Create<TLEngineLocation>();
    }

    /// <summary>
    /// Returns an existing <see cref="TLEngineLocation"/> object.
    /// </summary>
    /// <param name="engineLocationID">ID of the engine location.</param>
    /// <returns>A reference to the fetched <see cref="TLEngineLocation"/>.</returns>
    public static TLEngineLocation Get(int engineLocationID)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLEngineLocation"));

      // Runs DataPortal_Fetch(int), which throws DataPortalException when no row has this ID.
      return DataPortal.Fetch<TLEngineLocation>(engineLocationID);
    }

    #endregion

    #region Constructor

    private TLEngineLocation() {/* require use of factory methods */ }

    /// <summary>
    /// Builds a copy directly from a reader row for CheckConcurrency. MarkOld flags the copy as
    /// existing rather than new before its fields and checksum are loaded.
    /// </summary>
    private TLEngineLocation(NullableDataReader dr)
    {
      MarkOld();
      Fetch(dr);
    }
    #endregion

    #region Base Class Overrides

    /// <summary>
    /// override to indicate the business object id
    /// </summary>
    protected override object GetIdValue()
    {
      return (this.ReadProperty(EngineLocationIDProperty));
    }

    protected override void AddBusinessRules()
    {
      base.AddBusinessRules();
      // The description must be present and no longer than 60 characters; a broken rule makes the
      // object invalid, and an invalid object cannot be saved.
      BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(EngineLocationProperty));
      BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(EngineLocationProperty, 60));
    }
    #endregion

    #region Delete

    /// <summary>
    /// This method is marked obsolete with error set to true, so any call to it fails to compile;
    /// deletion goes through the delete-self path instead.
    /// </summary>
    [Obsolete("Invoke Delete_Self() instead", true)]
    public static void Delete(int engineLocationID)
    {
      if (!CanDeleteObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLEngineLocation" ));
      DataPortal.Delete<TLEngineLocation>(new SingleCriteria<TLEngineLocation, int>(engineLocationID ));
    }

    #endregion

    #region Save Override

    public new TLEngineLocation Save()
    {
      // The checks run in this order: deleted, then new, then edit. Because of the else-if chain,
      // a deleted or new object whose own permission passes must still pass CanEditObject. All
      // four permission methods return true, so no branch throws as written.
      if (IsDeleted && !CanDeleteObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLEngineLocation" ));
      else if (IsNew && !CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLEngineLocation"));
      else if (!CanEditObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLEngineLocation"));

      return base.Save();
    }
    #endregion

    #region Data Access

    /// <summary>
    /// RunLocal keeps creation on the client. No database call is made; the object rules are only
    /// evaluated so that a new object reports its validation state at once.
    /// </summary>
    [RunLocal()]
    protected override void DataPortal_Create()
    {
      CheckObjectRules();
    }

    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure,
          "faster.TLEngineLocationGet"))
        {
          cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_EngineLocationID", criteria));

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // Only the first row is used. An unknown ID returns no rows and raises
            // DataPortalException.
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
              throw new DataPortalException(ExceptionResources.TLEngineLocationGet, this);
          }
        }
      }
    }

    /// <summary>
    /// Shared by DataPortal_Fetch and the reader constructor. It expects the reader to be
    /// positioned on a row already.
    /// </summary>
    private void Fetch(NullableDataReader dr)
    {
      LoadProperty(EngineLocationIDProperty, dr.GetInt32("EngineLocationID"));
      LoadProperty(EngineLocationProperty, dr.GetString("EngineLocation"));
      LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
      // The original description and the checksum are taken after the three columns are loaded, so
      // both reflect the row exactly as read.
      LoadProperty(OriginalEngineLocationProperty, ReadProperty(EngineLocationProperty));
      LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
    }


    /// <summary>
    /// Insert flow: reject a duplicate description, run the insert procedure, check the row count,
    /// then take the new ID from the output parameter.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        // Check if there is an existing row
        CheckInsert(ReadProperty(EngineLocationProperty));

        // Create command to insert a new row
        using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure,
          "faster.TLEngineLocationInsert"))
        {
          SetParameters(zennotiaConnectionManager, cmd);
          // The database assigns the ID, and it comes back through this Int32 output parameter.
          cmd.Parameters.Add(zennotiaConnectionManager.CreateOutParameter("@p_EngineLocationID", DbType.Int32));

          // Check the number of affected rows
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
            ExceptionResources.TLEngineLocationNew, this);

          // Refreshing the description snapshot and the checksum after the write lets a later
          // update or delete on this same instance pass CheckConcurrency without a refetch.
          LoadProperty(EngineLocationIDProperty, (int)cmd.Parameters["@p_EngineLocationID"].Value);
          LoadProperty(OriginalEngineLocationProperty, ReadProperty(EngineLocationProperty));
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }
    }



    private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
    {
      cmd.Parameters.Add(ctx.CreateParameter("@p_EngineLocation", ReadProperty(EngineLocationProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
      
    }

    /// <summary>
    /// Update flow: confirm the row still exists with an unchanged checksum, reject a description
    /// already used by another row, then write and refresh the snapshots.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      Logger.Info("EngineLocation DataPortal_Update");
      using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        CheckConcurrency(ReadProperty(EngineLocationIDProperty));
        // Example: a row loaded as Front and edited to Rear makes CheckUpdate see a change and run
        // CheckInsert for Rear, which throws if any row has that description. An unchanged Front
        // skips the lookup, so the row is not rejected for matching itself.
        CheckUpdate(ReadProperty(EngineLocationProperty));
        // Create command to update the row
        using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure,
          "faster.TLEngineLocationUpdate"))
        {
          SetParameters(zennotiaConnectionManager, cmd);
          cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_EngineLocationID", ReadProperty(EngineLocationIDProperty)));

          // Check the number of affected rows
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
            ExceptionResources.TLEngineLocationUpdate, this);

          LoadProperty(OriginalEngineLocationProperty, ReadProperty(EngineLocationProperty));
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }
    }



    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf()
    {
      Logger.Info("EngineLocation DataPortal_Delete");
      // Deletes by this object's own ID, so the concurrency check compares against the checksum
      // this object holds.
      DataPortal_Delete(ReadProperty(EngineLocationIDProperty));
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int criteria)
    {
      using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        // Throws if the row is gone or if its checksum differs from the one held here.
        CheckConcurrency(criteria);

        // A foreign-key count above zero for this ID blocks the delete with
        // DatabaseForeignKeyError before any row is touched.
        if (Security.ForeignKeyInfoList.GetForeignKeyCount("EngineLocationID", criteria) > 0)
          throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

        using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure,
          "faster.TLEngineLocationDelete"))
        {
          cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_EngineLocationID", criteria));

          // Check the number of affected rows
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLEngineLocationDelete, this);
        }
      }
    }


    /// <summary>
    /// Calls the get procedure with a description parameter instead of an ID. Any non-null first
    /// column in the result counts as an existing row and raises EntityExist.
    /// </summary>
    private void CheckInsert(string engineLocation)
    {
      bool exist = false;

      using (ZennotiaConnectionManager mtm = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = mtm.CreateCommand(CommandType.StoredProcedure, "faster.TLEngineLocationGet"))
        {
          cmd.Parameters.Add(mtm.CreateParameter("@p_EngineLocation", engineLocation));
          exist = (!object.Equals(cmd.ExecuteScalar(), null)) ? true : false;
        }
      }
      if (exist)
        throw new DataPortalException(StringResources.EntityExist, this);
    }
    private void CheckUpdate(string engineLocation)
    {
      if (engineLocation.Equals(ReadProperty(OriginalEngineLocationProperty)))
        return;
      CheckInsert(engineLocation);
    }

    /// <summary>
    /// Rereads the row by ID into a separate instance, whose reader constructor computes a fresh
    /// checksum, and then compares the two. No row raises EntityNotExist, and a different checksum
    /// raises ConcurrencyException, for example when another user saved a new description after
    /// this object was loaded.
    /// </summary>
    private void CheckConcurrency(int engineLocationID)
    {
      TLEngineLocation obj = null;
      using (ZennotiaConnectionManager mtm = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = mtm.CreateCommand(CommandType.StoredProcedure, "faster.TLEngineLocationGet"))
        {
          cmd.Parameters.Add(mtm.CreateParameter("@p_EngineLocationID", engineLocationID));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (dr.Read())
              obj = new TLEngineLocation(dr);
          }
        }
      }
      if (object.Equals(obj, null))
        throw new DataPortalException(
          string.Format(StringResources.EntityNotExist, "TLEngineLocation"), this);
      if (!ReadProperty(Crc32Property).Equals(obj.Crc32))
        throw new DataPortalException(
          string.Format(StringResources.ConcurrencyException, "TLEngineLocation"), this);
    }
    #endregion

    #region Authorization

    /// <summary>
    /// Each Can method here always returns true, so the security checks in the factories and in
    /// Save never throw as written.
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
  }
}
