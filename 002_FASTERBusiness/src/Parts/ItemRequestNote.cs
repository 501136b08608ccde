/*
 * Holds a note attached to a part request and persists it through stored procedures in the
 * inventory schema via the CSLA data portal. Factory methods and Save check PartPermission before
 * anything reaches the portal. Create stamps the creator from the current identity, and Fetch
 * loads one row. Insert and Update share SetParameters, which stamps the modifier and adds the
 * text, subject and ModifiedDate output parameters. Update and delete first re-read the row
 * through CheckConcurrency and stop with an exception if it no longer exists.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Parts
{
  [Serializable]
  public class ItemRequestNote : BusinessBase<ItemRequestNote>
  {
    #region Business Properties and Methods

    /// <summary>
    /// Set only from a fetched row or from the insert procedure's output parameter.
    /// </summary>
    public static readonly PropertyInfo<int> ItemRequestNoteIDProperty = RegisterProperty<int>(c => c.ItemRequestNoteID);
    public int ItemRequestNoteID
    {
      get { return GetProperty(ItemRequestNoteIDProperty); }
      private set { LoadProperty(ItemRequestNoteIDProperty, value); }
    }

    public static readonly PropertyInfo<int> PartRequestIDProperty = RegisterProperty<int>(c => c.PartRequestID);
    public int PartRequestID
    {
      get { return GetProperty(PartRequestIDProperty); }
      // Assigning uses LoadProperty, so setting the parent request marks nothing dirty and runs no
      // rules; the value is sent as @p_PartRequestID on insert.
      set { LoadProperty(PartRequestIDProperty, value); }
    }

    public static readonly PropertyInfo<string> ItemRequestNoteTextProperty = RegisterProperty<string>(c => c.ItemRequestNoteText, "Item Request Note Text");
    public string ItemRequestNoteText
    {
      get { return GetProperty(ItemRequestNoteTextProperty); }
      set { SetProperty(ItemRequestNoteTextProperty, value); }
    }

    public static readonly PropertyInfo<string> ItemRequestNoteSubjectProperty = RegisterProperty<string>(c => c.ItemRequestNoteSubject, "Item Request Note Subject");
    public string ItemRequestNoteSubject
    {
      get { return GetProperty(ItemRequestNoteSubjectProperty); }
      set { SetProperty(ItemRequestNoteSubjectProperty, value); }
    }

    public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
    public DateTime CreatedDate
    {
      // Every read passes the stored value through Function.ToLocalTime.
      get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
      private set { LoadProperty(CreatedDateProperty, value); }
    }

    public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
    public DateTime ModifiedDate
    {
      get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
      private set { LoadProperty(ModifiedDateProperty, value); }
    }

    public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
    public int CreatedUserID
    {
      get { return GetProperty(CreatedUserIDProperty); }
      private set { LoadProperty(CreatedUserIDProperty, value); }
    } 

    public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
    public int ModifiedUserID
    {
      get { return GetProperty(ModifiedUserIDProperty); }
      private set { LoadProperty(ModifiedUserIDProperty, value); }
    } 

    /// <summary>
    /// NotUndoable keeps the checksum out of CSLA's undo snapshots; it is filled after an insert
    /// from a checksum of all managed fields.
    /// </summary>
    [NotUndoable]
    public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
    public uint Crc32
    {
      get { return GetProperty(Crc32Property); }
      private set { LoadProperty(Crc32Property, value); }
    }

    #endregion

    #region Private Constructors

    private ItemRequestNote() { /* Require use of factory methods */ }

    /// <summary>
    /// CheckConcurrency builds one of these only to record that the row was found; this constructor
    /// reads no columns and just marks the object old.
    /// </summary>
    internal ItemRequestNote(NullableDataReader rdr)
    {
      MarkOld();
    }
    
    #endregion

    #region Security

    /// <summary>Determine if the user is allowed to create a new object.</summary>
    public static bool CanAddObject()
    {
      // Adding and editing both check the same ItemRequestNote permission; only deletion has its
      // own.
      return PartPermission.Check(PartPerm.ItemRequestNote);
    }

    /// <summary>Determine if the user is allowed to retrieve an existing object.</summary>
    public static bool CanGetObject()
    {
      //Anyone can view notes
      return true;
    }

    /// <summary>Determine if the user is allowed to delete the object.</summary>
    public static bool CanDeleteObject()
    {
      return PartPermission.Check(PartPerm.DeletePartRequestNote);
    }

    /// <summary>Determine if the user is allowed to edit the object.</summary>
    public static bool CanEditObject()
    {
      return PartPermission.Check(PartPerm.ItemRequestNote);
    }

    #endregion //Security

    #region Factory Methods

    /// <summary>
    /// Denied users get a SecurityException before any data portal call.
    /// </summary>
    public static ItemRequestNote NewItemRequestNoteNote()
    {
      if (!CanAddObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ItemRequestNote"));
      return DataPortal.Create<ItemRequestNote>();
    }

    public static ItemRequestNote Get(int ItemRequestNoteID) 
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ItemRequestNote"));
      // CanGetObject returns true, so this check never throws. If no row matches, the note keeps
      // its default values.
      return DataPortal.Fetch<ItemRequestNote>(ItemRequestNoteID);
    }

    /// <summary>
    /// The checks are an else-if chain, so a deletion that passes the delete check still falls
    /// through to CanEditObject. For example, a user with delete rights but without ItemRequestNote
    /// rights is refused at the update branch.
    /// </summary>
    public new ItemRequestNote Save()
    {
      if (IsDeleted && !CanDeleteObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "ItemRequestNote"));
      else if (IsNew && !CanAddObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ItemRequestNote"));
      else if (!CanEditObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "ItemRequestNote"));

      return base.Save();
    }

    #endregion //Factory Methods

    #region DataPortal Hooks

    /// <summary>
    /// RunLocal makes create run on the calling side without going to the data portal server.
    /// </summary>
    [RunLocal]
    protected override void DataPortal_Create()
    {
      // The creator is taken from the current identity, which must be a ZENNOTIAIdentity or the
      // cast throws.
      CreatedUserID = ((ZENNOTIAIdentity)(ApplicationContext.User.Identity)).UserId;

      // Runs the object's rules once so the new, empty note reports its validity before any edit.
      CheckObjectRules();
    }
    
    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "inventory.ItemRequestNoteGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ItemRequestNoteID", criteria));
          cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", null));

          using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            // An empty result is not an error; the object stays with default values.
            if (rdr.Read())
            {
              Fetch(rdr);
            }
          }
        }//end command
      }//end connection
    }

    private void Fetch(NullableDataReader rdr)
    {
      // Lets the rule-checked text and subject setters take database values without running rules
      // or authorization.
      using (BypassPropertyChecks)
      {
        ItemRequestNoteID = rdr.GetInt32("ItemRequestNoteID");
        PartRequestID = rdr.GetInt32("PartRequestID");
        ItemRequestNoteText = rdr.GetString("ItemRequestNoteText");
        ItemRequestNoteSubject = rdr.GetNullableString("ItemRequestNoteSubject");

        CreatedUserID = rdr.GetInt32("CreatedUserID");
        // Dates from the reader are converted with ToLocalTime before they are stored.
        CreatedDate = Function.ToLocalTime(rdr.GetDateTime("CreatedDate"));
        ModifiedUserID = rdr.GetInt32("ModifiedUserID");
        ModifiedDate = Function.ToLocalTime(rdr.GetDateTime("ModifiedDate"));
      }
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (BypassPropertyChecks)
        {
          using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "inventory.ItemRequestNoteInsert"))
          {
            // SetParameters must come first: it stamps ModifiedUserID and adds the @p_ModifiedDate
            // output that the code below reads back. Without it, that lookup finds no parameter.
            SetParameters(ctx, cmd);
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ItemRequestNoteID", DbType.Int32));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", PartRequestID));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", CreatedUserID));

            Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ItemRequestNoteNew, this);

            // Output values are valid only after ExecuteNonQuery has run, so they are copied back
            // here.
            ItemRequestNoteID = (int)cmd.Parameters["@p_ItemRequestNoteID"].Value;
            CreatedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_CreatedDate"].Value);
            ModifiedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
            // The checksum is taken last so it covers the new ID and dates.
            Crc32 = Function.GetChecksum(FieldManager);
          }
        }//end BypassPropertyChecks
      } // end connection
    }

    /// <summary>Prepares the note parameters</summary>
    /// <param name="ctx">The connection manager creating the parameters</param>
    /// <param name="cmd">The database command with the parameters</param>
    private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
    {
      using (BypassPropertyChecks)
      {
        // The modifier is re-stamped from the current identity on every insert and update,
        // whatever value the object held before.
        ModifiedUserID = ((ZENNOTIAIdentity)(ApplicationContext.User.Identity)).UserId;

        cmd.Parameters.Add(ctx.CreateParameter("@p_ItemRequestNoteText", ItemRequestNoteText));
        cmd.Parameters.Add(ctx.CreateParameter("@p_ItemRequestNoteSubject", ItemRequestNoteSubject));
        cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ModifiedUserID));
        cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
      }
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      Logger.Info("ItemRequestNote DataPortal_Update");
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // The existence check uses its own connection and throws DataPortalException before the
        // update procedure runs if the note was removed.
        CheckConcurrency(ItemRequestNoteID);
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "inventory.ItemRequestNoteUpdate"))
        {
          SetParameters(ctx, cmd);
          cmd.Parameters.Add(ctx.CreateParameter("@p_ItemRequestNoteID", ItemRequestNoteID));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ItemRequestNoteUpdate, this);

          // Only ModifiedDate is refreshed; the other audit fields keep their loaded values.
          ModifiedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
        }//end command
      } // end connection
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf()
    {
      Logger.Info("ItemRequestNote DataPortal_DeleteSelf");
      // Self-deletion reuses the criteria path with the object's own ID.
      DataPortal_Delete(ItemRequestNoteID);
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int ItemRequestNoteID)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // Same existence guard as update, so deleting a missing note throws here, not from the
        // row-count check.
        CheckConcurrency(ItemRequestNoteID);
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "inventory.ItemRequestNoteDelete"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ItemRequestNoteID", ItemRequestNoteID));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ItemRequestNoteDelete, this);
        }//end command
      } // end connection
    }

    /// <summary>
    /// Repeats Fetch's query to see whether the note still exists, but compares no field values.
    /// </summary>
    private void CheckConcurrency(int ItemRequestNoteNoteID)
    {
      ItemRequestNote current = null;

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "inventory.ItemRequestNoteGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ItemRequestNoteID", ItemRequestNoteNoteID));
          cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", null));

          using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (rdr.Read())
            {
              current = new ItemRequestNote(rdr);
            }
          }
        }//end command
      }//end connection

      // current stays null only when the query returned no row.
      if (Equals(current, null))
        throw new DataPortalException(string.Format(StringResources.EntityNotExist, "ItemRequestNoteNote"), this);
    }
    #endregion

  }
}
