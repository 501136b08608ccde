/*
 * Editable record for one account status lookup row, loaded, inserted, updated and deleted through
 * the Csla data portal via the faster.TLAccountStatus* stored procedures. When a row is loaded,
 * the code and description are copied into the Original* properties and a checksum of the field
 * values is stored. Insert and update refresh both after writing. Before an update or delete,
 * CheckConcurrency re-reads the row and compares checksums, so the object must hold values from a
 * fetch or an earlier save for the check to pass. Insert and update also query by code and
 * description to reject duplicates before anything is written.
 */
using System;
using System.Data;
using System.Text;
using System.Security;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
  [Serializable()]
  public class TLAccountStatus : BusinessBase<TLAccountStatus>
  {
    private static readonly PropertyInfo<int> AccountStatusIDProperty = RegisterProperty<int>(typeof(TLAccountStatus), new PropertyInfo<int>("AccountStatusID", "Account Status ID"));
    public Int32 AccountStatusID
    {
      get { return GetProperty<int>(AccountStatusIDProperty); }
    }

    private static readonly PropertyInfo<string> AccountStatusProperty = RegisterProperty<string>(typeof(TLAccountStatus), new PropertyInfo<string>("AccountStatus", "Account Status"));
    public string AccountStatus
    {
      get { return GetProperty<string>(AccountStatusProperty); }
      set { SetProperty<string>(AccountStatusProperty, value); }
    }

    private static readonly PropertyInfo<string> AccountStatusDescProperty = RegisterProperty<string>(typeof(TLAccountStatus), new PropertyInfo<string>("AccountStatusDesc", "Account Status Description"));
    public string AccountStatusDesc
    {
      get { return GetProperty<string>(AccountStatusDescProperty); }
      set { SetProperty<string>(AccountStatusDescProperty, value); }
    }

    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAccountStatus), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
    public Boolean IsObsolete
    {
      get { return GetProperty<bool>(IsObsoleteProperty); }
      set { SetProperty<bool>(IsObsoleteProperty, value); }
    }

    [NotUndoable]
    private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLAccountStatus), new PropertyInfo<uint>("Crc32", "Checksum"));
    /// <summary>
    /// Read-only to callers; set only in Fetch, DataPortal_Insert and DataPortal_Update, and
    /// compared against a fresh database read in CheckConcurrency.
    /// </summary>
    public uint Crc32
    {
      get { return (GetProperty<uint>(Crc32Property)); }
    }

    private static readonly PropertyInfo<string> OriginalAccountStatusProperty = RegisterProperty<string>(typeof(TLAccountStatus), new PropertyInfo<string>("OriginalAccountStatus", "Original Account Status"));
    /// <summary>
    /// The code as last loaded or saved, not as edited; CheckUpdate compares the current code
    /// against it to decide which duplicate lookups to run.
    /// </summary>
    public string OriginalAccountStatus
    {
      get { return (GetProperty<string>(OriginalAccountStatusProperty)); }
    }

    private static readonly PropertyInfo<string> OriginalAccountStatusDescProperty = RegisterProperty<string>(typeof(TLAccountStatus), new PropertyInfo<string>("OriginalAccountStatusDesc", "Original Account Status Description"));
    /// <summary>
    /// The description as last loaded or saved; serves CheckUpdate the same way
    /// OriginalAccountStatus does for the code.
    /// </summary>
    public string OriginalAccountStatusDesc
    {
      get { return (GetProperty<string>(OriginalAccountStatusDescProperty)); }
    }


    #region initialize

    /// <summary>
    /// Private so that instances come only from the factory methods, the data portal or the
    /// internal reader constructor.
    /// </summary>
    private TLAccountStatus()
    { /* require use of factory method for object creation */ }

    /// <summary>
    /// Builds an instance from the reader's current row. MarkOld flags it as an existing, unchanged
    /// record rather than a new one. CheckConcurrency uses this constructor to obtain the checksum
    /// of the row as it now stands in the database.
    /// </summary>
    internal TLAccountStatus(NullableDataReader rdr)
    {
      MarkOld();
      Fetch(rdr);
    }

    protected override object GetIdValue()
    {
      return AccountStatusID;
    }

    /// <summary>
    /// The code is required and at most 4 characters, and the description is required and at most
    /// 60. A broken rule makes the object invalid, and Csla refuses to save an invalid object.
    /// </summary>
    protected override void AddBusinessRules()
    {
      base.AddBusinessRules();
      BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AccountStatusProperty));
      BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AccountStatusProperty, 4));
      BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AccountStatusDescProperty));
      BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AccountStatusDescProperty, 60));
    }
    #endregion

    #region Authorization Rules

    /// <summary>
    /// As written, all four permission checks return true, so the SecurityException guards in the
    /// factory methods and in Save never throw.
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

    public static TLAccountStatus NewTLAccountStatus()
    {
      if (!CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAccountStatus"));
      return DataPortal.Create<TLAccountStatus>();
    }

    public static TLAccountStatus Get(Int32 accountStatusID)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountStatus"));
      return DataPortal.Fetch<TLAccountStatus>(accountStatusID);
    }

    /// <summary>
    /// Passing true to Obsolete turns any call into a compile error. Deletion instead goes through
    /// Save on an object marked deleted, which reaches DataPortal_DeleteSelf.
    /// </summary>
    [Obsolete("Invoke Delete_Self() instead", true)]
    public static void Delete(Int32 accountStatusID)
    {
      if (!CanDeleteObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAccountStatus"));
      DataPortal.Delete<TLAccountStatus>(new SingleCriteria<TLAccountStatus, Int32>(accountStatusID));
    }

    /// <summary>
    /// Checks the permission that matches the pending operation. The edit permission is also
    /// checked for every save that passes the delete and add checks, including deletes and inserts.
    /// base.Save returns the instance that comes back from the data portal, so callers must keep
    /// the returned object.
    /// </summary>
    public TLAccountStatus Save()
    {
      if (IsDeleted && !CanDeleteObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAccountStatus"));
      else if (IsNew && !CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAccountStatus"));
      else if (!CanEditObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAccountStatus"));
      return base.Save();
    }

    #endregion

    #region Criteria

    /// <summary>
    /// RunLocal makes creation run where it is called, with no database call. CheckObjectRules runs
    /// the rules at once, so the still-unset code and description show as broken before any edit.
    /// </summary>
    [RunLocal]
    protected override void DataPortal_Create()
    {
      CheckObjectRules();
    }

    /// <summary>
    /// Loads the row with the given ID. If the procedure returns no row, a DataPortalException is
    /// thrown instead of an empty object being returned.
    /// </summary>
    private void DataPortal_Fetch(int criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountStatusGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatusID", criteria));

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
              throw new DataPortalException(ExceptionResources.TLAccountStatusInfoGet, this);
          }
        }
      }
    }

    private void Fetch(NullableDataReader dr)
    {
      //Load field data into private members

      LoadProperty<int>(AccountStatusIDProperty, dr.GetInt32("AccountStatusID"));
      LoadProperty<string>(AccountStatusProperty, dr.GetString("AccountStatus"));
      LoadProperty<string>(AccountStatusDescProperty, dr.GetString("AccountStatusDesc"));
      LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
      // The originals are taken from the values just loaded, so a fresh fetch counts as having no
      // changes.
      LoadProperty<string>(OriginalAccountStatusProperty, ReadProperty<string>(AccountStatusProperty));
      LoadProperty<string>(OriginalAccountStatusDescProperty, ReadProperty<string>(AccountStatusDescProperty));
      // The checksum is computed last, after every other field has been set.
      LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
    }

    /// <summary>
    /// TransactionScope wraps the duplicate check and the insert in one System.Transactions
    /// transaction.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // Throws EntityExist when the code or the description is already found, before anything is
        // written.
        CheckInsert(AccountStatus, AccountStatusDesc);

        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountStatusInsert"))
        {
          SetParameters(ctx, cmd);
          // The database assigns the new ID and returns it through this output parameter, which is
          // read after execution.
          cmd.Parameters.Add(ctx.CreateOutParameter("@p_AccountStatusID", DbType.Int32));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAccountStatusNew, this);
          LoadProperty<int>(AccountStatusIDProperty, (int)cmd.Parameters["@p_AccountStatusID"].Value);
          // Refreshing the originals and the checksum means a later update treats these values as
          // unchanged, and its concurrency check compares against the row just written.
          LoadProperty<string>(OriginalAccountStatusProperty, ReadProperty<string>(AccountStatusProperty));
          LoadProperty<string>(OriginalAccountStatusDescProperty, ReadProperty<string>(AccountStatusDescProperty));
          LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
        }
      }
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // Throws if the row is gone or its checksum differs from the one taken at the last load or
        // save. This runs before the duplicate check, so a stale object fails with the concurrency
        // error first.
        CheckConcurrency(ReadProperty<int>(AccountStatusIDProperty));
        // Only values that differ from their originals are looked up.
        CheckUpdate(ReadProperty<string>(AccountStatusProperty), ReadProperty<string>(AccountStatusDescProperty));

        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountStatusUpdate"))
        {
          SetParameters(ctx, cmd);
          // Unlike insert, the ID goes in as an input that selects the row to update.
          cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatusID", ReadProperty<int>(AccountStatusIDProperty)));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAccountStatusUpdate, this);
          // As after insert, this resets the baseline that the next CheckUpdate and
          // CheckConcurrency compare against.
          LoadProperty<string>(OriginalAccountStatusProperty, ReadProperty<string>(AccountStatusProperty));
          LoadProperty<string>(OriginalAccountStatusDescProperty, ReadProperty<string>(AccountStatusDescProperty));
          LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
        }
      }
    }

    /// <summary>
    /// Shared by insert and update; each caller adds its own ID parameter afterwards.
    /// </summary>
    private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
    {
      cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatus", ReadProperty<string>(AccountStatusProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatusDesc", ReadProperty<string>(AccountStatusDescProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<bool>(IsObsoleteProperty)));
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf()
    {
      // Delegates to the criteria delete with this object's own ID.
      DataPortal_Delete(ReadProperty<int>(AccountStatusIDProperty));
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int criteria)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // The concurrency check runs first, so a stale or missing row is reported before
        // references are counted.
        CheckConcurrency(criteria);

        // Any row still referring to this status ID blocks the delete with
        // DatabaseForeignKeyError, and the delete procedure is never run.
        if (ForeignKeyInfoList.GetForeignKeyCount("AccountStatusID", ReadProperty<int>(AccountStatusIDProperty)) > 0)
        {
          throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
        }

        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountStatusDelete"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatusID", criteria));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAccountStatusDelete, this);
        }
      }
    }

    /// <summary>
    /// Runs the Get procedure with the code first. If nothing matches, it runs it again with the
    /// description added and the code parameter's value cleared. ExecuteScalar yields null when no
    /// row comes back, so any non-null result counts as a match. For example, inserting code ABC
    /// while a row with code ABC exists makes the first call return a value, exists becomes true,
    /// and EntityExist is thrown.
    /// </summary>
    private void CheckInsert(string accountStatus, string accountStatusDesc)
    {
      bool exists = false;

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountStatusGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatus", accountStatus));
          exists = (object.Equals(cmd.ExecuteScalar(), null).Equals(false));

          if (exists.Equals(false))
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatusDesc", accountStatusDesc));
            cmd.Parameters["@p_AccountStatus"].Value = null;
            exists = (object.Equals(cmd.ExecuteScalar(), null).Equals(false));
          }
        }
      }

      if (exists)
      {
        throw new DataPortalException(StringResources.EntityExist, this);
      }
    }

    /// <summary>
    /// Reads the stored row into a fresh TLAccountStatus, whose Fetch computes a checksum of the
    /// database values, and compares it with this object's Crc32. Crc32 changes only on fetch or
    /// save, so in-memory edits since then do not take part in the comparison.
    /// </summary>
    private void CheckConcurrency(int accountStatusID)
    {
      TLAccountStatus current = null;

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountStatusGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatusID", accountStatusID));

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (dr.Read())
            {
              current = new TLAccountStatus(dr);
            }
          }
        }
      }

      // No row with this ID remains in the database.
      if (object.Equals(current, null))
      {
        throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLAccountStatus"), this);
      }

      // A mismatch means the stored values differ from those this object was loaded or saved with.
      if (ReadProperty<uint>(Crc32Property).Equals(current.Crc32).Equals(false))
      {
        throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLAccountStatus"), this);
      }
    }

    private void CheckUpdate(string accountStatus, string accountStatusDesc)
    {
      bool exists = false;
      // The change state comes from comparing each original with its new value and selects which
      // lookups run below.
      ChangeState state = Function.GetChangeState(ReadProperty<string>(OriginalAccountStatusProperty), accountStatus, ReadProperty<string>(OriginalAccountStatusDescProperty), accountStatusDesc);
      // With no change, no query is made, so the row's own unchanged code or description can't be
      // reported as a duplicate of itself.
      if (state.Equals(ChangeState.NoChange))
      {
        return;
      }

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountStatusGet"))
        {
          // ParamOneOnly checks only the code, ParamTwoOnly only the description, and any other
          // state both, in the same two-step order as CheckInsert.
          if (state.Equals(ChangeState.ParamOneOnly))
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatus", accountStatus));
            exists = (object.Equals(cmd.ExecuteScalar(), null).Equals(false));
          }
          else if (state.Equals(ChangeState.ParamTwoOnly))
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatusDesc", accountStatusDesc));
            exists = (object.Equals(cmd.ExecuteScalar(), null).Equals(false));
          }
          else
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatus", accountStatus));
            exists = (object.Equals(cmd.ExecuteScalar(), null).Equals(false));

            if (exists.Equals(false))
            {
              cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatusDesc", accountStatusDesc));
              cmd.Parameters["@p_AccountStatus"].Value = null;
              exists = (object.Equals(cmd.ExecuteScalar(), null).Equals(false));
            }
          }
        }
      }

      if (exists)
      {
        throw new DataPortalException(StringResources.EntityExist, this);
      }
    }

    #endregion
  }
}
