/*
 * Loads, creates, updates and deletes one meter-based warranty cycle row through stored
 * procedures, keyed by the pair of asset warranty ID and asset meter ID. Fetch fills the
 * properties from a reader, copies the key pair into the original-key properties and stores a
 * checksum over the loaded fields. Update and delete first re-read the stored row and compare its
 * checksum with the one held, so they fail if the row is gone or has changed since it was read.
 * Insert and a key-changing update first refuse a key pair that already exists. After each
 * successful insert or update the row is fetched again.
 */
using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application;
using FASTER.Application.Common;

namespace FASTER.Business.Asset {
  /// <summary>
  /// The object's identity is the composite key of AssetWarrantyID and AssetMeterID; either part
  /// can be edited, so the loaded key is kept separately for concurrency and update.
  /// </summary>
  [Serializable]
  public class AssetTemplateWarrantyMeterCycle: BusinessBase<AssetTemplateWarrantyMeterCycle> {

    #region Fields

    private static readonly PropertyInfo<int> AssetWarrantyIDProperty = RegisterProperty<int>(c => c.AssetWarrantyID, "Asset Warranty ID");
    private static readonly PropertyInfo<int> WarrantyLengthProperty = RegisterProperty<int>(c => c.WarrantyLength, "Warranty Length");
    private static readonly PropertyInfo<int?> WarrantyStartProperty = RegisterProperty<int?>(c => c.WarrantyStart, "Warranty Start");
    private static readonly PropertyInfo<int> AssetMeterIDProperty = RegisterProperty<int>(c => c.AssetMeterID, "Asset Meter ID");
    private static readonly PropertyInfo<int?> WarrantyNextProperty = RegisterProperty<int?>(c => c.WarrantyNext, "Warranty Next");
    private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc, "Meter Description");
    /// <summary>
    /// Set only in Fetch, to the key as loaded; update uses it to find the stored row after
    /// AssetMeterID or AssetWarrantyID has been edited.
    /// </summary>
    private static readonly PropertyInfo<int> OriginalAssetMeterIDProperty = RegisterProperty<int>(c => c.OriginalAssetMeterID, "Original Asset Meter ID");
    private static readonly PropertyInfo<int> OriginalAssetWarrantyIDProperty = RegisterProperty<int>(c => c.OriginalAssetWarrantyID, "Original Asset Warranty ID");
    /// <summary>
    /// Computed in Fetch over the loaded fields and compared in CheckConcurrency with a freshly
    /// computed checksum of the stored row, so a change made elsewhere shows up as a mismatch.
    /// </summary>
    [NotUndoable]
    private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32, "Checksum");
    #endregion

    #region Properties

    public Int32 AssetWarrantyID {
      get { return GetProperty<Int32>(AssetWarrantyIDProperty); }
      set { SetProperty<Int32>(AssetWarrantyIDProperty, value); }
    }
    public Int32 WarrantyLength {
      get { return GetProperty<Int32>(WarrantyLengthProperty); }
      set { SetProperty<Int32>(WarrantyLengthProperty, value); }
    }
    public Int32? WarrantyStart {
      get { return GetProperty<Int32?>(WarrantyStartProperty); }
      set { SetProperty<Int32?>(WarrantyStartProperty, value); }
    }
    public Int32 AssetMeterID {
      get { return GetProperty<Int32>(AssetMeterIDProperty); }
      set { SetProperty<Int32>(AssetMeterIDProperty, value); }
    }
    public Int32? WarrantyNext {
      get { return GetProperty<Int32?>(WarrantyNextProperty); }
      set { SetProperty<Int32?>(WarrantyNextProperty, value); }
    }
    /// <summary>
    /// Read-only here; it is only filled by Fetch and is not sent by SetValues, so it changes only
    /// when the row is read again.
    /// </summary>
    public String MeterDesc {
      get { return GetProperty<String>(MeterDescProperty); }
    }
    public Int32 OriginalAssetMeterID {
      get { return GetProperty<Int32>(OriginalAssetMeterIDProperty); }
    }
    public Int32 OriginalAssetWarrantyID {
      get { return GetProperty<Int32>(OriginalAssetWarrantyIDProperty); }
    }
    public UInt32 Crc32 {
      get { return GetProperty<UInt32>(Crc32Property); }
    }

    #endregion

    #region Factory Methods

    private AssetTemplateWarrantyMeterCycle() { }
    /// <summary>
    /// Builds a copy already marked as persisted from the current reader row; CheckConcurrency uses
    /// it to get the stored row's checksum.
    /// </summary>
    internal AssetTemplateWarrantyMeterCycle(NullableDataReader rdr) {
      MarkOld();
      Fetch(rdr);
    }
    /// <summary>
    /// Joins both key parts with a colon, for example warranty 12 and meter 7 give "12:7".
    /// </summary>
    protected override object GetIdValue() {
      return string.Format("{0}:{1}", ReadProperty<Int32>(AssetWarrantyIDProperty),ReadProperty<Int32>(AssetMeterIDProperty));
    }
    #endregion

    /// <summary>
    /// Each of these four permission checks returns true, so the guards in the factory methods and
    /// Save pass as written.
    /// </summary>
    public static bool CanAddObject() {

      return true;
    }
    public static bool CanGetObject() {
      return true;
    }
    public static bool CanDeleteObject() {
      return true;
    }
    public static bool CanEditObject() {
      return true;
    }

    #region Factory Methods

    /// <summary>
    /// DataPortal_Create is marked RunLocal, so a new object is built without a database call and
    /// only has its rules checked.
    /// </summary>
    public static AssetTemplateWarrantyMeterCycle NewAssetWarrantyMeterCycle() {
      if (!CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateWarrantyMeterCycle"));
      return DataPortal.Create<AssetTemplateWarrantyMeterCycle>();
    }

    /// <summary>
    /// Throws DataPortalException when no row matches the key pair, as DataPortal_Fetch does.
    /// </summary>
    public static AssetTemplateWarrantyMeterCycle GetMeterCycle(Int32 assetWarrantyID,Int32 assetMeterID) {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateWarrantyMeterCycle"));

      return DataPortal.Fetch<AssetTemplateWarrantyMeterCycle>(new CriteriaMeter(assetWarrantyID, assetMeterID));
    }

    /// <summary>
    /// Marked obsolete as an error, so any call to it fails to compile; deletion goes through
    /// marking the object deleted and saving it.
    /// </summary>
    [Obsolete("Invoke Delete_Self() instead", true)]
    public static void Delete(Int32 assetWarrantyID,Int32 assetMeterID) {
      if (!CanDeleteObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateWarrantyMeterCycle"));

      DataPortal.Delete<AssetTemplateWarrantyMeterCycle>(new CriteriaMeter(assetWarrantyID, assetMeterID));
    }
    /// <summary>
    /// The checks form one else-if chain, so the edit permission is also required for new and
    /// deleted objects whose earlier check passes.
    /// </summary>
    public AssetTemplateWarrantyMeterCycle Save() {
      if (IsDeleted && !CanDeleteObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateWarrantyMeterCycle"));
      else if (IsNew && !CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateWarrantyMeterCycle"));
      else if (!CanEditObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateWarrantyMeterCycle"));

      return base.Save();
    }

    #endregion

    #region Data Access

    [RunLocal]
    protected override void DataPortal_Create() {
      CheckObjectRules();
    }

    /// <summary>
    /// Runs the get procedure for the key pair and fills the object from the first row; no row
    /// raises DataPortalException.
    /// </summary>
    private void DataPortal_Fetch(CriteriaMeter criteriaMeter) {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                   "faster.AssetWarrantyMeterCycleGet")) {

          cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", criteriaMeter.AssetWarrantyID));
          cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", criteriaMeter.AssetMeterID));




          using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {

            if (rdr.Read())
              Fetch(rdr);
            else {
              throw new DataPortalException(ExceptionResources.AssetWarrantyMeterCycleGet, this);
            }
          }
        }
      }
    }

    /// <summary>
    /// Maps WarrantyMeterLength to WarrantyLength and WarrantyMeterExpire to WarrantyNext. The
    /// original-key copies must follow the key loads, and the checksum must come last so it covers
    /// every value loaded before it.
    /// </summary>
    private void Fetch(NullableDataReader rdr) {

      LoadProperty<Int32>(AssetWarrantyIDProperty, rdr.GetInt32("AssetWarrantyID"));
      LoadProperty<Int32>(AssetMeterIDProperty, rdr.GetInt32("AssetMeterID"));
      LoadProperty<Int32>(WarrantyLengthProperty, rdr.GetInt32("WarrantyMeterLength"));
      LoadProperty<Int32?>(WarrantyStartProperty, rdr.GetNullableInt32("WarrantyMeterStart"));
      LoadProperty<Int32?>(WarrantyNextProperty, rdr.GetNullableInt32("WarrantyMeterExpire"));
      LoadProperty<String>(MeterDescProperty, rdr.GetNullableString("MeterDesc"));
      LoadProperty<Int32>(OriginalAssetMeterIDProperty, ReadProperty<Int32>(AssetMeterIDProperty));
      LoadProperty<Int32>(OriginalAssetWarrantyIDProperty, ReadProperty<Int32>(AssetWarrantyIDProperty));
      LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));
    }

    /// <summary>
    /// Order inside the transaction: duplicate-key check, insert, row-count check, then a full
    /// re-read.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert() {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
        // Throws before any write if a row with this key pair already exists.
        CheckInsert(ReadProperty<Int32>(AssetWarrantyIDProperty), ReadProperty<Int32>(AssetMeterIDProperty));

        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                   "faster.AssetWarrantyMeterCycleInsert")) {
          SetValues(ctx, cmd);


          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetWarrantyMeterCycleNew, this);

          // The row is read back after a successful write (next reading and description included)
          // so that a later save of this same object compares against the saved state rather than
          // the loaded one.
          DataPortal_Fetch(new CriteriaMeter(ReadProperty<Int32>(AssetWarrantyIDProperty), ReadProperty<Int32>(AssetMeterIDProperty)));
        }
      }
    }

    /// <summary>
    /// Shared by insert and update; only the key pair, WarrantyStart and WarrantyLength are
    /// written, so WarrantyNext and MeterDesc are never sent.
    /// </summary>
    private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd) {

      cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty<Int32>(AssetMeterIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyStart", ReadProperty<Int32?>(WarrantyStartProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", ReadProperty<Int32>(AssetWarrantyIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyLength", ReadProperty<Int32>(WarrantyLengthProperty)));
    }

    /// <summary>
    /// Runs in one transaction scope: concurrency check, duplicate check, update, row-count check,
    /// then a re-read.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update() {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
        // Concurrency is checked against the key pair loaded or last saved, before the duplicate
        // check and before the update runs, so a stale object never reaches the update procedure.
        CheckConcurrency(ReadProperty<Int32>(OriginalAssetWarrantyIDProperty),ReadProperty<Int32>(OriginalAssetMeterIDProperty));

        // Skips the duplicate check when the key pair is unchanged, so saving an edited length or
        // start on the same key does not collide with its own row.
        CheckUpdate(ReadProperty<Int32>(AssetWarrantyIDProperty), ReadProperty<Int32>(AssetMeterIDProperty));

        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                   "faster.AssetWarrantyMeterCycleUpdate")) {
          SetValues(ctx, cmd);
          // The original key tells the procedure which row to change when the key itself has been
          // edited.
          cmd.Parameters.Add(ctx.CreateParameter("@p_OriginalAssetWarrantyID", ReadProperty<Int32>(OriginalAssetWarrantyIDProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_OriginalAssetMeterID", ReadProperty<Int32>(OriginalAssetMeterIDProperty)));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetWarrantyMeterCycleUpdate, this);

          // Reads back by the new key, which also resets the original-key properties and the
          // checksum to the saved state.
          DataPortal_Fetch(new CriteriaMeter(ReadProperty<Int32>(AssetWarrantyIDProperty), ReadProperty<Int32>(AssetMeterIDProperty)));
        }
      }
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf() {
      // Builds the criteria from the current key values and hands them to DataPortal_Delete.
      DataPortal_Delete(new CriteriaMeter(ReadProperty<Int32>(AssetWarrantyIDProperty), ReadProperty<Int32>(AssetMeterIDProperty)));
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(CriteriaMeter criteriaMeter) {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
        // Compares the stored row for this key with the held checksum before deleting; a missing
        // or changed row throws and nothing is deleted.
        CheckConcurrency(criteriaMeter.AssetWarrantyID, criteriaMeter.AssetMeterID);
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                   "faster.AssetWarrantyMeterCycleDelete")) {

          cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", criteriaMeter.AssetWarrantyID));
          cmd.Parameters.Add(ctx.CreateParameter("@p_assetMeterID", criteriaMeter.AssetMeterID));

          // The row count is checked after the delete, and a result that does not pass the check
          // raises the delete error resource.
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetWarrantyMeterCycleDelete, this);
        }
      }
    }
    /// <summary>
    /// Re-reads the stored row for the given key into a new object, whose Fetch computes its
    /// checksum the same way. For example, if another user changed WarrantyLength from 12 to 24
    /// after this object was loaded, the checksums differ and the save throws.
    /// </summary>
    private void CheckConcurrency(Int32 assetWarrantyID,Int32 assetMeterID) {
      AssetTemplateWarrantyMeterCycle objAssetTemplateWarrantyMeterCycle = null;
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                   "faster.AssetWarrantyMeterCycleGet")) {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", assetWarrantyID));
          cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", assetMeterID));
          using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
            if (rdr.Read()) {
              objAssetTemplateWarrantyMeterCycle = new AssetTemplateWarrantyMeterCycle(rdr);
            }
          }
        }
      }

      // The static Equals is used, so a null reference is tested without calling a method on it.
      if (Equals(objAssetTemplateWarrantyMeterCycle, null))
        throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetTemplateWarrantyMeterCycle"), this);

      if (!ReadProperty<uint>(Crc32Property).Equals(objAssetTemplateWarrantyMeterCycle.Crc32))
        throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetTemplateWarrantyMeterCycle"), this);
    }

    /// <summary>
    /// Any non-null scalar from the exists procedure counts as an existing row and throws
    /// EntityExist.
    /// </summary>
    private void CheckInsert(Int32 assetWarrantyID,Int32 assetMeterID) {
      bool checkExist = false;

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                   "faster.AssetWarrantyMeterCycleIsExists")) {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", assetWarrantyID));
          cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", assetMeterID));
          checkExist = !Equals(cmd.ExecuteScalar(), null);
        }
      }

      if (checkExist)
        throw new DataPortalException(StringResources.EntityExist, this);
    }

    /// <summary>
    /// Compares the original key pair with the new one. For example, a row loaded as 5:7 with its
    /// meter changed to 9 reaches CheckInsert(5, 9), while an unchanged 5:7 returns early.
    /// </summary>
    private void CheckUpdate(Int32 assetWarrantyID,Int32 assetMeterID) {
      if (Function.GetChangeState(ReadProperty<Int32>(OriginalAssetWarrantyIDProperty), assetWarrantyID,
                                    ReadProperty<Int32>(OriginalAssetMeterIDProperty), assetMeterID).Equals(ChangeState.NoChange))
        return;

      CheckInsert(assetWarrantyID, assetMeterID);
    }


    #endregion

    /// <summary>
    /// Immutable key pair passed through the data portal to fetch and delete; it is marked
    /// Serializable so it can be sent with the call.
    /// </summary>
    [Serializable]
    private class CriteriaMeter {
      private readonly Int32 _assetWarrantyID;
      private readonly Int32 _assetMeterID;
      public Int32 AssetWarrantyID {
        get { return _assetWarrantyID; }
      }
      public Int32 AssetMeterID {
        get { return _assetMeterID; }
      }
      public CriteriaMeter(Int32 assetWarrantyID,Int32 assetMeterID) {
        _assetWarrantyID = assetWarrantyID;
        _assetMeterID = assetMeterID;
      }
    }
  }
}
