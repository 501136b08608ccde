/*
 * Loads, validates and saves one asset status lookup row through the faster.TLAssetStatus stored
 * procedures. The row has a numeric ID, a code of at most one character and a description of at
 * most 60. Factory methods and Save first check the static permission methods, then hand off to
 * the CSLA data portal, which calls the DataPortal_ methods. Fetch, insert and update each end by
 * copying the code and description into the Original fields and recomputing Crc32 from the field
 * manager. Update and delete re-read the row by ID and compare checksums, so a row changed since
 * loading is refused. Insert and update also refuse a code or description already in use.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using System.Web;
using System.ComponentModel;
using Csla;
using System.ComponentModel.DataAnnotations;
using Csla.Serialization;
using FASTER.Application.Common;
using System.Security;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// TLAssetStatus (editable root object).<br/>
  /// </summary>
  [Serializable()]
  public class TLAssetStatus : BusinessBase<TLAssetStatus>
  {
    #region Business Properties and Methods

    #region Properties

    /// <summary>
    /// Callers can only read it; it is set from the database by Fetch or from the insert's output
    /// parameter, and it keys the concurrency check, update and delete.
    /// </summary>
    private static PropertyInfo<int> AssetStatusIDProperty = RegisterProperty<int>(typeof(TLAssetStatus), new PropertyInfo<int>("AssetStatusID", "Asset Status ID"));
    /// <summary>
    /// Gets the Asset Status ID value.
    /// </summary>
    /// <value>The Asset Status ID.</value>
    public int AssetStatusID
    {
      get { return GetProperty(AssetStatusIDProperty); }
    }

    private static PropertyInfo<string> AssetStatusProperty = RegisterProperty<string>(typeof(TLAssetStatus), new PropertyInfo<string>("AssetStatus", "Asset Status"));
    /// <summary>
    /// Gets or sets the Asset Status value.
    /// </summary>
    /// <value>The Asset Status.</value>
    public string AssetStatus
    {
      get { return GetProperty(AssetStatusProperty); }
      set { SetProperty(AssetStatusProperty, value); }
    }

    private static PropertyInfo<string> AssetStatusDescProperty = RegisterProperty<string>(typeof(TLAssetStatus), new PropertyInfo<string>("AssetStatusDesc", "Asset Status Description"));
    /// <summary>
    /// Gets or sets the Asset Status Description value.
    /// </summary>
    /// <value>The Asset Status Description.</value>
    public string AssetStatusDesc
    {
      get { return GetProperty(AssetStatusDescProperty); }
      set { SetProperty(AssetStatusDescProperty, value); }
    }

    public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(typeof(TLAssetStatus), new PropertyInfo<string>("SpecialUse1", "Special Use 1"));
    /// <summary>
    /// Gets or sets the Special Use 1 value.
    /// </summary>
    /// <value>The Special Use 1.</value>
    public string SpecialUse1
    {
      get { return GetProperty(SpecialUse1Property); }
      set { SetProperty(SpecialUse1Property, value); }
    }

    public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(typeof(TLAssetStatus), new PropertyInfo<string>("SpecialUse2", "Special Use 2"));
    /// <summary>
    /// Gets or sets the Special Use 2 value.
    /// </summary>
    /// <value>The Special Use 2.</value>
    public string SpecialUse2
    {
      get { return GetProperty(SpecialUse2Property); }
      set { SetProperty(SpecialUse2Property, value); }
    }

    public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(typeof(TLAssetStatus), new PropertyInfo<string>("SpecialUse3", "Special Use 3"));
    /// <summary>
    /// Gets or sets the Special Use 3 value.
    /// </summary>
    /// <value>The Special Use 3.</value>
    public string SpecialUse3
    {
      get { return GetProperty(SpecialUse3Property); }
      set { SetProperty(SpecialUse3Property, value); }
    }

    public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(typeof(TLAssetStatus), new PropertyInfo<string>("SpecialUse4", "Special Use 4"));
    /// <summary>
    /// Gets or sets the Special Use 4 value.
    /// </summary>
    /// <value>The Special Use 4.</value>
    public string SpecialUse4
    {
      get { return GetProperty(SpecialUse4Property); }
      set { SetProperty(SpecialUse4Property, value); }
    }

    private static PropertyInfo<int> CanOpenMaintDocumentProperty = RegisterProperty<int>(typeof(TLAssetStatus), new PropertyInfo<int>("CanOpenMaintDocument", "Can Open Maint Doc"));
    /// <summary>
    /// Gets or sets the Can Open Maint Doc value.
    /// </summary>
    /// <value>The Can Open Maint Doc.</value>
    public int CanOpenMaintDocument
    {
      get { return GetProperty(CanOpenMaintDocumentProperty); }
      set { SetProperty(CanOpenMaintDocumentProperty, value); }
    }

    private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAssetStatus), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
    /// <summary>
    /// Gets or sets the Is Obsolete value.
    /// </summary>
    /// <value>The Is Obsolete.</value>
    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
      set { SetProperty(IsObsoleteProperty, value); }
    }

    /// <summary>
    /// Holds the code as last loaded or saved; CheckUpdate compares it with the current code to
    /// decide which uniqueness queries to run.
    /// </summary>
    private static PropertyInfo<string> OriginalAssetStatusProperty = RegisterProperty<string>(typeof(TLAssetStatus), new PropertyInfo<string>("OriginalAssetStatus", "Original AssetStatus"));
    /// <summary>
    /// Gets the Original Asset Status value.
    /// </summary>
    /// <value>The Original Asset Status.</value>
    public string OriginalAssetStatus
    {
      get { return GetProperty(OriginalAssetStatusProperty); }
    }

    /// <summary>
    /// Holds the description as last loaded or saved, for the same comparison in CheckUpdate.
    /// </summary>
    private static PropertyInfo<string> OriginalAssetStatusDescProperty = RegisterProperty<string>(typeof(TLAssetStatus), new PropertyInfo<string>("OriginalAssetStatusDesc", "Original Asset Status Description"));
    /// <summary>
    /// Gets the Original Asset Status Description value.
    /// </summary>
    /// <value>The Original Asset Status Description.</value>
    public string OriginalAssetStatusDesc
    {
      get { return GetProperty(OriginalAssetStatusDescProperty); }
    }

    /// <summary>
    /// Marked not undoable; holds the checksum taken when the row was last loaded or saved, which
    /// CheckConcurrency compares with a fresh read of the database row.
    /// </summary>
    [NotUndoable()]
    private static PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TLAssetStatus), new PropertyInfo<UInt32>("Crc32", "Checksum"));
    public UInt32 Crc32
    {
      get { return GetProperty(Crc32Property); }
    }

    #endregion

    #region Methods
    private TLAssetStatus()
    {
    }

    /// <summary>
    /// Builds an instance from the reader's current row and marks it as existing rather than new;
    /// CheckConcurrency uses it to get the stored row's checksum through the same Fetch steps.
    /// </summary>
    private TLAssetStatus(NullableDataReader dr)
    {
      MarkOld();
      Fetch(dr);
    }

    /// <summary>
    /// Identity is the code string, not the numeric AssetStatusID.
    /// </summary>
    protected override object GetIdValue()
    {
      return ReadProperty(AssetStatusProperty);
    }

    #region Validation

    #endregion

    #region Business Rules
    /// <summary>
    /// Code and description are both required, the code is at most one character and the
    /// description at most 60; an object breaking any of these is invalid, and CSLA's Save refuses
    /// invalid objects.
    /// </summary>
    protected override void AddBusinessRules()
    {
      base.AddBusinessRules();

      // Required
      BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AssetStatusProperty));
      BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AssetStatusDescProperty));

      // MaxLength
      BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetStatusProperty, 1));
      BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetStatusDescProperty, 60));
    }
    #endregion

    #region Authorization

    /// <summary>
    /// Every permission method here returns true, so the guards in the factory methods and Save
    /// never throw as written; changing one changes access for every caller.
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

    /// <summary>
    /// DataPortal_Create runs locally, so the new object has its rules checked before any value is
    /// set.
    /// </summary>
    public static TLAssetStatus NewTLAssetStatus()
    {
      if (! CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAssetStatus"));

      return DataPortal.Create<TLAssetStatus>();
    }

    /// <summary>
    /// Fetches by code; throws a DataPortalException when no row matches.
    /// </summary>
    public static TLAssetStatus Get(string assetStatus)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetStatus"));

      return DataPortal.Fetch<TLAssetStatus>(assetStatus);
    }

    /// <summary>
    /// The error flag on the Obsolete attribute makes any call to this a compile error.
    /// </summary>
    [Obsolete("Invoke Delete_Self() instead", true)]
    public static void Delete(string assetStatus)
    {
      if (!CanDeleteObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAssetStatus"));

      DataPortal.Delete<TLAssetStatus>(
        new SingleCriteria<TLAssetStatus, string>(assetStatus)
      );
    }

    /// <summary>
    /// Checks the delete, add and edit permissions in that order; the edit check applies to every
    /// save, inserts and deletes included. Base Save then dispatches to DataPortal_Insert,
    /// DataPortal_Update or DataPortal_DeleteSelf according to IsNew and IsDeleted.
    /// </summary>
    public new TLAssetStatus Save()
    {
      if (IsDeleted && !CanDeleteObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAssetStatus"));

      if (IsNew && !CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAssetStatus"));

      if(! CanEditObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAssetStatus"));

      return base.Save();
    }

    #endregion Factory Methods

    #region DataPortal

    [RunLocal]
    protected override void DataPortal_Create()
    {
      // With both required strings still empty, a new object starts out invalid until code and
      // description are set.
      CheckObjectRules();
    }

    private void DataPortal_Fetch(string criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetStatusGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatus", criteria));

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            // When no row matches, the TLAssetStatusGet error is raised instead of returning an
            // empty object.
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
            {
              throw new DataPortalException(ExceptionResources.TLAssetStatusGet, this);
            }
          }
        }
      }
    }

    /// <summary>
    /// Fills every field from the reader's current row; the caller must already have called Read.
    /// </summary>
    private void Fetch(NullableDataReader dr)
    {
      LoadProperty(AssetStatusIDProperty, dr.GetInt32("AssetStatusID"));
      LoadProperty(AssetStatusProperty, dr.GetString("AssetStatus"));
      LoadProperty(AssetStatusDescProperty, dr.GetString("AssetStatusDesc"));
      LoadProperty(CanOpenMaintDocumentProperty, dr.GetInt32("CanOpenMaintDocument"));

      // The special-use values go through the public setters with property checks bypassed, and
      // they stay null when their columns are null.
      using (BypassPropertyChecks)
      {
        this.SpecialUse1 = dr.GetNullableString("SpecialUse1");
        this.SpecialUse2 = dr.GetNullableString("SpecialUse2");
        this.SpecialUse3 = dr.GetNullableString("SpecialUse3");
        this.SpecialUse4 = dr.GetNullableString("SpecialUse4");
      }

      LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

      // Snapshot of the loaded code and description, so CheckUpdate can tell which of them the
      // user changed.
      LoadProperty(OriginalAssetStatusProperty, ReadProperty(AssetStatusProperty));
      LoadProperty(OriginalAssetStatusDescProperty, ReadProperty(AssetStatusDescProperty));
      // Computed last so the checksum reflects every value loaded above; CheckConcurrency compares
      // it with a checksum built the same way from a fresh read.
      LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // Throws before any insert is attempted if the code or description is already taken.
        CheckInsert(ReadProperty(AssetStatusProperty), ReadProperty(AssetStatusDescProperty));
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetStatusInsert"))
        {
          SetParameters(ctx, cmd);
          // The procedure returns the new key through this output parameter, which is read back
          // after execution.
          cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetStatusID", DbType.Int32));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAssetStatusNew, this);

          LoadProperty(AssetStatusIDProperty, (int)cmd.Parameters["@p_AssetStatusID"].Value);
          // Refreshing the originals and checksum makes them describe the row as just saved; a
          // later update from this same object compares against them.
          LoadProperty(OriginalAssetStatusProperty, ReadProperty(AssetStatusProperty));
          LoadProperty(OriginalAssetStatusDescProperty, ReadProperty(AssetStatusDescProperty));
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }
    }

    /// <summary>
    /// Shared by insert and update; the caller adds the ID parameter afterwards, as output on
    /// insert and as input on update. The special-use values are sent under AssetStatusSpecialUse
    /// parameter names, which differ from the column names Fetch reads.
    /// </summary>
    private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
    {

      cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatus", ReadProperty(AssetStatusProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatusDesc", ReadProperty(AssetStatusDescProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_CanOpenMaintDocument", ReadProperty(CanOpenMaintDocumentProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
      using (BypassPropertyChecks)
      {
        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatusSpecialUse1", SpecialUse1));
        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatusSpecialUse2", SpecialUse2));
        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatusSpecialUse3", SpecialUse3));
        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatusSpecialUse4", SpecialUse4));
      }
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {

      Logger.Info("AssetStatus DataPortal_Update");
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // Concurrency is checked before uniqueness, so a row that was deleted or changed elsewhere
        // is reported as such before any duplicate query runs.
        CheckConcurrency(ReadProperty(AssetStatusIDProperty));
        CheckUpdate(ReadProperty(AssetStatusProperty), ReadProperty(AssetStatusDescProperty));

        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetStatusUpdate"))
        {
          SetParameters(ctx, cmd);
          // The ID goes in last, as the key of the row to update.
          cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatusID", ReadProperty(AssetStatusIDProperty)));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAssetStatusUpdate, this);
          // Re-snapshot after the update, so the stored checksum and originals match the row as
          // now saved for the next save's CheckConcurrency and CheckUpdate.
          LoadProperty(OriginalAssetStatusProperty, ReadProperty(AssetStatusProperty));
          LoadProperty(OriginalAssetStatusDescProperty, ReadProperty(AssetStatusDescProperty));
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }

    }

    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf()
    {
      Logger.Info("AssetStatus DataPortal_Delete");
      // Deletes by the numeric ID, not by the code.
      DataPortal_Delete(ReadProperty(AssetStatusIDProperty));
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        // Throws if the row is gone or its checksum differs from the one this object holds.
        CheckConcurrency(criteria);
        // Any rows that still reference this code under AssetStatus block the delete with a
        // foreign key error before the procedure runs.
        if (ForeignKeyInfoList.GetForeignKeyCount("AssetStatus", ReadProperty(AssetStatusProperty)) > 0)
        {
          throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
        }
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetStatusDelete"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatusID", criteria));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAssetStatusDelete, this);
        }
      }
    }

    /// <summary>
    /// Queries first by code alone; if nothing is found, it adds the description, nulls the code
    /// value and queries again, so a clash on either field throws EntityExist. Example: code "A" is
    /// free but the description "Active" is used by another row, so the second query returns a
    /// value and the method throws.
    /// </summary>
    private void CheckInsert(string assetStatus, string assetStatusDesc)
    {
      bool exists = false;
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetStatusGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatus", assetStatus));

          // Any non-null scalar counts as a match.
          exists = !object.Equals(cmd.ExecuteScalar(), null);
          if (!exists)
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatusDesc", assetStatusDesc));
            // With the code value cleared, the second query searches by description only.
            cmd.Parameters["@p_AssetStatus"].Value = null;
            exists = !object.Equals(cmd.ExecuteScalar(), null);
          }
        }
      }
      if (exists)
      {
        throw new DataPortalException(StringResources.EntityExist, this);
      }
    }

    /// <summary>
    /// Reads the stored row by ID into a temporary object whose Fetch computes its checksum the
    /// same way. A missing row throws EntityNotExist and a different checksum throws
    /// ConcurrencyException. Example: the object was loaded with checksum X, another user edited
    /// the row, and it now yields Y, which differs from X, so the method throws.
    /// </summary>
    private void CheckConcurrency(int assetStatusID)
    {
      TLAssetStatus tmp = null;
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetStatusGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatusID", assetStatusID));

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (dr.Read())
            {
              tmp = new TLAssetStatus(dr);
            }
          }
        }
      }
      if (object.Equals(tmp, null))
      {
        throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLAssetStatus"), this);
      }
      else
      {
        if (!ReadProperty(Crc32Property).Equals(tmp.Crc32)) 
        {
          throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLAssetStatus"), this);
        }
      }
    }

    /// <summary>
    /// Compares the current values with the originals and queries only for what changed. NoChange
    /// returns at once, because a query would otherwise find this very row. Example: the code stays
    /// "A" but the description becomes "In Use", so only the description is queried, and it throws
    /// if another row already has "In Use".
    /// </summary>
    private void CheckUpdate(string assetStatus, string assetStatusDesc)
    {
      bool exists = false;
      ChangeState changeState = Function.GetChangeState(
        ReadProperty(OriginalAssetStatusProperty), assetStatus,
        ReadProperty(OriginalAssetStatusDescProperty), assetStatusDesc
        );

      if (changeState.Equals(ChangeState.NoChange))
      {
        return;
      }

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetStatusGet"))
        {
          if (changeState.Equals(ChangeState.ParamOneOnly))
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatus", assetStatus));
            exists = !object.Equals(cmd.ExecuteScalar(), null);
          }
          else if (changeState.Equals(ChangeState.ParamTwoOnly))
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatusDesc", assetStatusDesc));
            exists = !object.Equals(cmd.ExecuteScalar(), null);
          }
          else
          {
            // Param 1 Checking
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatus", assetStatus));
            exists = !object.Equals(cmd.ExecuteScalar(), null);

            if (!exists)
            {
              // Param 2 Checking
              cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatusDesc", assetStatusDesc));

              // IMPORTANT: Clear the first param so that the SP operates with the second param
              cmd.Parameters["@p_AssetStatus"].Value = null;
              exists = !object.Equals(cmd.ExecuteScalar(), null);
            }
          }
        }
      }

      if (exists)
      {
        throw new DataPortalException(StringResources.EntityExist, this);
      }
    }

    #endregion DataPortal

    #endregion
    #endregion
  }
}
