/*
 * Keeps one asset utilization record as a CSLA editable object: editable trip, rate and meter
 * fields, read-only audit and lookup fields that only a database read fills, and a checksum used
 * for optimistic concurrency. New objects come from DataPortal.Create, which stamps the creator
 * from the current identity, and existing ones from Get, which runs the read procedure and fills
 * every field through Fetch. Save checks permissions before base.Save sends the object to Insert,
 * Update or DeleteSelf, each in a transaction scope. Update and delete first reload the row and
 * compare checksums, and a save that moves a request to rejected also emails the linked person.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Csla;
using System.Security;

using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.TableLookup;
using FASTER.Application.Security;
using FASTER.Application.AutoEmail;

namespace FASTER.Business.Asset
{
  /// <summary>
  /// Marked serializable so the CSLA data portal can carry it between client and server; every
  /// value lives in a registered managed property rather than a plain field.
  /// </summary>
  [Serializable]
  public class AssetUtilization : BusinessBase<AssetUtilization>
  {
    #region Properties

    /// <summary>
    /// Assigned by the database on insert through an output parameter, so it stays zero on a new
    /// object until the insert completes; the private setter uses LoadProperty, which does not run
    /// rules or mark the object dirty.
    /// </summary>
    public static readonly PropertyInfo<int> UtilizationIDProperty = RegisterProperty<int>(c => c.UtilizationID);
    public int UtilizationID
    {
      get { return GetProperty(UtilizationIDProperty); }
      private set { LoadProperty(UtilizationIDProperty, value); }
    }

    public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
    public int AssetID
    {
      get { return GetProperty(AssetIDProperty); }
      set { SetProperty(AssetIDProperty, value); }
    }

    /// <summary>
    /// Held in local time on the object; Fetch converts from the stored value and SetValues
    /// converts back with ToUtc, so both directions must change together.
    /// </summary>
    public static readonly PropertyInfo<DateTime> DateTimeInProperty = RegisterProperty<DateTime>(c => c.DateTimeIn);
    public DateTime DateTimeIn
    {
      get { return GetProperty(DateTimeInProperty); }
      set { SetProperty(DateTimeInProperty, value); }
    }

    public static readonly PropertyInfo<DateTime> DateTimeOutProperty = RegisterProperty<DateTime>(c => c.DateTimeOut);
    public DateTime DateTimeOut
    {
      get { return GetProperty(DateTimeOutProperty); }
      set { SetProperty(DateTimeOutProperty, value); }
    }

    public static readonly PropertyInfo<int> UtilizationAccountCodeIDProperty = RegisterProperty<int>(c => c.UtilizationAccountCodeID);
    public int UtilizationAccountCodeID
    {
      get { return GetProperty(UtilizationAccountCodeIDProperty); }
      set { SetProperty(UtilizationAccountCodeIDProperty, value); }
    }

    public static readonly PropertyInfo<string> RateTypeProperty = RegisterProperty<string>(c => c.RateType);
    public string RateType
    {
      get { return GetProperty(RateTypeProperty); }
      set { SetProperty(RateTypeProperty, value); }
    }

    public static readonly PropertyInfo<decimal> RateProperty = RegisterProperty<decimal>(c => c.Rate);
    public decimal Rate
    {
      get { return GetProperty(RateProperty); }
      set { SetProperty(RateProperty, value); }
    }

    /// <summary>
    /// Nullable, and the null is passed straight through to the procedure parameter rather than
    /// being turned into zero.
    /// </summary>
    public static readonly PropertyInfo<decimal?> BreakHoursProperty = RegisterProperty<decimal?>(c => c.BreakHours);
    public decimal? BreakHours
    {
      get { return GetProperty(BreakHoursProperty); }
      set { SetProperty(BreakHoursProperty, value); }
    }

    /// <summary>
    /// Optional link to a person; SendMail sends only when this has a value.
    /// </summary>
    public static readonly PropertyInfo<int?> PersonIDProperty = RegisterProperty<int?>(c => c.PersonID);
    public int? PersonID
    {
      get { return GetProperty(PersonIDProperty); }
      set { SetProperty(PersonIDProperty, value); }
    }

    public static readonly PropertyInfo<string> DriverProperty = RegisterProperty<string>(c => c.Driver);
    public string Driver
    {
      get { return GetProperty(DriverProperty); }
      set { SetProperty(DriverProperty, value); }
    }

    public static readonly PropertyInfo<string> PassengersProperty = RegisterProperty<string>(c => c.Passengers);
    public string Passengers
    {
      get { return GetProperty(PassengersProperty); }
      set { SetProperty(PassengersProperty, value); }
    }

    public static readonly PropertyInfo<string> TripPurposeProperty = RegisterProperty<string>(c => c.TripPurpose);
    public string TripPurpose
    {
      get { return GetProperty(TripPurposeProperty); }
      set { SetProperty(TripPurposeProperty, value); }
    }

    public static readonly PropertyInfo<string> DestinationProperty = RegisterProperty<string>(c => c.Destination);
    public string Destination
    {
      get { return GetProperty(DestinationProperty); }
      set { SetProperty(DestinationProperty, value); }
    }

    public static readonly PropertyInfo<int?> MeterIDProperty = RegisterProperty<int?>(c => c.MeterID);
    public int? MeterID
    {
      get { return GetProperty(MeterIDProperty); }
      set { SetProperty(MeterIDProperty, value); }
    }

    /// <summary>
    /// Nullable integer readings; their display strings are loaded separately into
    /// BeginMeterReadingEx and EndMeterReadingEx.
    /// </summary>
    public static readonly PropertyInfo<int?> BeginMeterReadingProperty = RegisterProperty<int?>(c => c.BeginMeterReading);
    public int? BeginMeterReading
    {
      get { return GetProperty(BeginMeterReadingProperty); }
      set { SetProperty(BeginMeterReadingProperty, value); }
    }

    public static readonly PropertyInfo<int?> EndMeterReadingProperty = RegisterProperty<int?>(c => c.EndMeterReading);
    public int? EndMeterReading
    {
      get { return GetProperty(EndMeterReadingProperty); }
      set { SetProperty(EndMeterReadingProperty, value); }
    }

    public static readonly PropertyInfo<string> RegionProperty = RegisterProperty<string>(c => c.Region);
    public string Region
    {
      get { return GetProperty(RegionProperty); }
      set { SetProperty(RegionProperty, value); }
    }

    public static readonly PropertyInfo<string> DivisionProperty = RegisterProperty<string>(c => c.Division);
    public string Division
    {
      get { return GetProperty(DivisionProperty); }
      set { SetProperty(DivisionProperty, value); }
    }

    public static readonly PropertyInfo<string> NotesProperty = RegisterProperty<string>(c => c.Notes);
    public string Notes
    {
      get { return GetProperty(NotesProperty); }
      set { SetProperty(NotesProperty, value); }
    }

    public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(c => c.SpecialUse1);
    public string SpecialUse1
    {
      get { return GetProperty(SpecialUse1Property); }
      set { SetProperty(SpecialUse1Property, value); }
    }

    public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(c => c.SpecialUse2);
    public string SpecialUse2
    {
      get { return GetProperty(SpecialUse2Property); }
      set { SetProperty(SpecialUse2Property, value); }
    }

    public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(c => c.SpecialUse3);
    public string SpecialUse3
    {
      get { return GetProperty(SpecialUse3Property); }
      set { SetProperty(SpecialUse3Property, value); }
    }

    public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(c => c.SpecialUse4);
    public string SpecialUse4
    {
      get { return GetProperty(SpecialUse4Property); }
      set { SetProperty(SpecialUse4Property, value); }
    }

    /// <summary>
    /// Editable status key that is written back on save; DataPortal_Update compares it with the
    /// Rejected value to decide whether to send the rejection email.
    /// </summary>
    public static readonly PropertyInfo<int> AssetUtilizationStatusIDProperty = RegisterProperty<int>(c => c.AssetUtilizationStatusID);
    public int AssetUtilizationStatusID
    {
      get { return GetProperty(AssetUtilizationStatusIDProperty); }
      set { SetProperty(AssetUtilizationStatusIDProperty, value); }
    }

    public static readonly PropertyInfo<string> CommentsProperty = RegisterProperty<string>(c => c.Comments);
    public string Comments
    {
      get { return GetProperty(CommentsProperty); }
      set { SetProperty(CommentsProperty, value); }
    }

    /// <summary>
    /// The audit fields below have private setters, and SetValues never sends them; Fetch loads
    /// them, DataPortal_Create sets the creator, and the update takes the modifier from the current
    /// identity.
    /// </summary>
    public readonly static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
    public DateTime CreatedDate
    {
      get { return GetProperty(CreatedDateProperty); }
      private set { LoadProperty(CreatedDateProperty, value); }
    }

    public readonly static PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
    public DateTime ModifiedDate
    {
      get { return GetProperty(ModifiedDateProperty); }
      private set { LoadProperty(ModifiedDateProperty, value); }
    }

    public readonly static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
    public int CreatedUserID
    {
      get { return GetProperty(CreatedUserIDProperty); }
      private set { LoadProperty(CreatedUserIDProperty, value); }
    }

    public readonly static PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
    public int ModifiedUserID
    {
      get { return GetProperty(ModifiedUserIDProperty); }
      private set { LoadProperty(ModifiedUserIDProperty, value); }
    }

    /// <summary>
    /// Holds the checksum from the last read or write of the row; CheckConcurrency compares it with
    /// a freshly read copy.
    /// </summary>
    [NotUndoable]
    public readonly static PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
    public UInt32 Crc32
    {
      get { return GetProperty(Crc32Property); }
      private set { LoadProperty(Crc32Property, value); }
    }

    /// <summary>
    /// This and the following Ex and lookup fields are filled only from the read procedure's result
    /// and are never sent back, so edits to related data show here only after a new fetch.
    /// </summary>
    public readonly static PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);
    public string OrganizationEx
    {
      get { return GetProperty(OrganizationExProperty); }
      private set { LoadProperty(OrganizationExProperty, value); }
    }

    public readonly static PropertyInfo<string> DepartmentExProperty = RegisterProperty<string>(c => c.DepartmentEx);
    public string DepartmentEx
    {
      get { return GetProperty(DepartmentExProperty); }
      private set { LoadProperty(DepartmentExProperty, value); }
    }

    public readonly static PropertyInfo<string> UtilizationAccountCodeProperty = RegisterProperty<string>(c => c.UtilizationAccountCode);
    public string UtilizationAccountCode
    {
      get { return GetProperty(UtilizationAccountCodeProperty); }
      private set { LoadProperty(UtilizationAccountCodeProperty, value); }
    }

    public readonly static PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
    public string AssetNumber
    {
      get { return GetProperty(AssetNumberProperty); }
      private set { LoadProperty(AssetNumberProperty, value); }
    }

    public readonly static PropertyInfo<string> EmployeeNumberProperty = RegisterProperty<string>(c => c.EmployeeNumber);
    public string EmployeeNumber
    {
      get { return GetProperty(EmployeeNumberProperty); }
      private set { LoadProperty(EmployeeNumberProperty, value); }
    }

    /// <summary>
    /// Status text as of the last fetch; it is not refreshed when AssetUtilizationStatusID changes,
    /// so during an update it still names the status the record had before the edit.
    /// </summary>
    public readonly static PropertyInfo<string> AssetUtilizationStatusProperty = RegisterProperty<string>(c => c.AssetUtilizationStatus);
    public string AssetUtilizationStatus
    {
      get { return GetProperty(AssetUtilizationStatusProperty); }
      private set { LoadProperty(AssetUtilizationStatusProperty, value); }
    }

    public readonly static PropertyInfo<string> RateExProperty = RegisterProperty<string>(c => c.RateEx);
    public string RateEx
    {
      get { return GetProperty(RateExProperty); }
      private set { LoadProperty(RateExProperty, value); }
    }

    public readonly static PropertyInfo<string> BeginMeterReadingExProperty = RegisterProperty<string>(c => c.BeginMeterReadingEx);
    public string BeginMeterReadingEx
    {
      get { return GetProperty(BeginMeterReadingExProperty); }
      private set { LoadProperty(BeginMeterReadingExProperty, value); }
    }

    public readonly static PropertyInfo<string> EndMeterReadingExProperty = RegisterProperty<string>(c => c.EndMeterReadingEx);
    public string EndMeterReadingEx
    {
      get { return GetProperty(EndMeterReadingExProperty); }
      private set { LoadProperty(EndMeterReadingExProperty, value); }
    }
    #endregion

    #region Factory Methods

    /// <summary>
    /// Private so callers go through the factory methods; the data portal still builds instances
    /// through it.
    /// </summary>
    private AssetUtilization()
    { /* require use of factory methods */ }

    /// <summary>
    /// Builds an existing-row instance from a reader that is already positioned, as
    /// CheckConcurrency does for its comparison copy; MarkOld comes first so the object counts as
    /// an existing row rather than a new one.
    /// </summary>
    internal AssetUtilization(NullableDataReader rdr)
    {
      MarkOld();
      Fetch(rdr);
    }

    #endregion

    /// <summary>
    /// Identity for CSLA equality and lists; for a new object it is zero until the insert sets it.
    /// </summary>
    protected override object GetIdValue()
    {
      return ReadProperty(UtilizationIDProperty);
    }

    /// <summary>
    /// Adding and editing share the same write permission, while viewing is always allowed.
    /// </summary>
    public static bool CanAddObject()
    {
      return AssetPermission.Check(AssetPerm.AS_UTILIZATION_WRITE);
    }

    public static bool CanGetObject()
    {
      return true;
    }

    public static bool CanDeleteObject()
    {
      return AssetPermission.Check(AssetPerm.AssetUtilizationDelete);
    }

    public static bool CanEditObject()
    {
      return AssetPermission.Check(AssetPerm.AS_UTILIZATION_WRITE);
    }

    /// <summary>
    /// Throws before touching the data portal when the user lacks the write permission, so no
    /// create runs.
    /// </summary>
    public static AssetUtilization NewAssetUtilization()
    {
      if (!CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetUtilization"));

      return DataPortal.Create<AssetUtilization>();
    }

    /// <summary>
    /// The view check always passes; if no row matches, Fetch is not called and the caller gets an
    /// object with default values and UtilizationID zero.
    /// </summary>
    public static AssetUtilization Get(int utilizationID)
    {
      if (!CanGetObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetUtilization"));

      return DataPortal.Fetch<AssetUtilization>(utilizationID);
    }

    /// <summary>
    /// The Obsolete flag with error set makes any call a compile error, so deletion goes through
    /// marking the object deleted and saving it.
    /// </summary>
    [Obsolete("Invoke Delete_Self() instead", true)]
    public static void Delete(int utilizationID)
    {
      if (!CanDeleteObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetUtilization"));
      DataPortal.Delete<AssetUtilization>(new SingleCriteria<AssetUtilization, int>(utilizationID));
    }

    /// <summary>
    /// The checks are cumulative: a delete needs the delete permission and also the write
    /// permission, because the final edit check runs for every save, new and deleted ones included.
    /// </summary>
    public AssetUtilization Save()
    {
      if (IsDeleted && !CanDeleteObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetUtilization"));
      if (IsNew && !CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetUtilization"));
      if (!CanEditObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetUtilization"));

      return base.Save();
    }

    [RunLocal]
    private void DataPortal_Create()
    {
      // The creator is taken from the current identity. The cast throws if the identity is not a
      // ZENNOTIAIdentity. RunLocal keeps this on the client side, where that identity is set.
      CreatedUserID = ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId;

      // Runs validation at once so a freshly created object reports its broken rules before any
      // field is set.
      CheckObjectRules();
    }

    /// <summary>
    /// Reads one row by key; a missing row leaves the object untouched instead of throwing.
    /// </summary>
    private void DataPortal_Fetch(int utilizationID)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "asset.UtilizationGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_UtilizationID", utilizationID));
          using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (reader.Read())
              Fetch(reader);
          }
        }
      }
    }

    /// <summary>
    /// Copies every column into the properties with authorization and rule checks bypassed; the
    /// column names must match the read procedure's result set exactly.
    /// </summary>
    private void Fetch(NullableDataReader reader)
    {
      using (BypassPropertyChecks)
      {
        UtilizationID = reader.GetInt32("UtilizationID");
        AssetID = reader.GetInt32("AssetID");
        // Read as stored and turned into local time, the reverse of the ToUtc calls in SetValues.
        DateTimeIn = Function.ToLocalTime(reader.GetDateTime("DateTimeIn"));
        DateTimeOut = Function.ToLocalTime(reader.GetDateTime("DateTimeOut"));
        UtilizationAccountCodeID = reader.GetInt32("UtilizationAccountCodeID");
        RateType = reader.GetString("RateType");
        Rate = reader.GetDecimal("Rate");
        BreakHours = reader.GetNullableDecimal("BreakHours");
        PersonID = reader.GetNullableInt32("PersonID");
        Driver = reader.GetString("Driver");
        Passengers = reader.GetString("Passengers");
        TripPurpose = reader.GetString("TripPurpose");
        Destination = reader.GetString("Destination");
        MeterID = reader.GetNullableInt32("MeterID");
        BeginMeterReading = reader.GetNullableInt32("BeginMeterReading");
        EndMeterReading = reader.GetNullableInt32("EndMeterReading");
        Region = reader.GetString("Region");
        Division = reader.GetString("Division");
        Notes = reader.GetString("Notes");
        SpecialUse1 = reader.GetString("SpecialUse1");
        SpecialUse2 = reader.GetString("SpecialUse2");
        SpecialUse3 = reader.GetString("SpecialUse3");
        SpecialUse4 = reader.GetString("SpecialUse4");
        AssetUtilizationStatusID = reader.GetInt32("AssetUtilizationStatusID");
        Comments = reader.GetString("Comments");
        CreatedUserID = reader.GetInt32("CreatedUserID");
        ModifiedUserID = reader.GetInt32("ModifiedUserID");
        CreatedDate = Function.ToLocalTime(reader.GetDateTime("CreatedDate"));
        ModifiedDate = Function.ToLocalTime(reader.GetDateTime("ModifiedDate"));

        OrganizationEx = reader.GetString("OrganizationEx");
        DepartmentEx = reader.GetString("DepartmentEx");
        UtilizationAccountCode = reader.GetString("UtilizationAccountCode");
        AssetNumber = reader.GetString("AssetNumber");
        EmployeeNumber = reader.GetString("EmployeeNumber");
        AssetUtilizationStatus = reader.GetString("AssetUtilizationStatus");
        // These two may be null and use GetNullableString, unlike the other string columns here.
        BeginMeterReadingEx = reader.GetNullableString("BeginMeterReadingEx");
        EndMeterReadingEx = reader.GetNullableString("EndMeterReadingEx");
        RateEx = reader.GetString("RateEx");
        // The checksum is taken after every field, the display-only "Ex" and lookup fields
        // included, as it is after a save. CheckConcurrency builds its comparison object through
        // the same Fetch.
        Crc32 = Function.GetChecksum(FieldManager);
      }
    }

    /// <summary>
    /// Runs in a transaction scope, so the insert and the checksum re-read below share one
    /// transaction.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (BypassPropertyChecks)
        {
          using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "asset.UtilizationInsert"))
          {
            // Adds the editable field parameters shared with update; the key and creator are added
            // here because only insert needs them in this form.
            SetValues(ctx, cmd);
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_UtilizationID", DbType.Int32));
            // The creator comes from the object, set in DataPortal_Create, not from the identity
            // at save time.
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserId", CreatedUserID));
            // The affected-row count goes to Function.CheckRowsAffected together with the insert
            // failure message.
            Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetUtilizationNew, this);
            // Reads the new key from the output parameter; the cast throws if the procedure leaves
            // it null.
            UtilizationID = (int)cmd.Parameters["@p_UtilizationID"].Value;
            // The checksum is refreshed after insert from the stored row, so the first later
            // update of this object is compared against what was just written.
            Crc32 = Get(UtilizationID).Crc32;
          }
        }
      }
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      // Opens its own connection manager, while CheckConcurrency and Get open theirs, all inside
      // the same transaction scope.
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (BypassPropertyChecks)
        {
          // Runs before any write: if another save changed the row since this object was loaded,
          // the checksums differ and the update stops with nothing written.
          CheckConcurrency(UtilizationID);
          using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "asset.UtilizationUpdate"))
          {
            SetValues(ctx, cmd);
            cmd.Parameters.Add(ctx.CreateParameter("@p_UtilizationID", UtilizationID));
            // The modifier is always the current user; the cast throws if the identity is not a
            // ZENNOTIAIdentity.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId));
            Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetUtilizationUpdate, this);
            // The checksum is taken again from the stored row after a successful write, so a
            // second save from this same object passes the concurrency check.
            Crc32 = Get(UtilizationID).Crc32;

            // Because AssetUtilizationStatus still holds the status from the last fetch, this pair
            // of tests fires only when this save moves a record from Requested to Rejected.
            if (string.Equals(AssetUtilizationStatus, "Requested"))
            {
              if (AssetUtilizationStatusID.Equals((int)IXLATOAssetUtilizationStatus.Rejected)) // 3 - Rejected
                SendMail();
            }
          }
        }
      }
    }

    /// <summary>
    /// Fills the parameters shared by insert and update; the key, audit and Ex fields are left out,
    /// and the dates go back to UTC.
    /// </summary>
    private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
    {
      using (BypassPropertyChecks)
      {
        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", AssetID));
        cmd.Parameters.Add(ctx.CreateParameter("@p_DateTimeIn", DateTimeIn.ToUtc()));
        cmd.Parameters.Add(ctx.CreateParameter("@p_DateTimeOut", DateTimeOut.ToUtc()));
        cmd.Parameters.Add(ctx.CreateParameter("@p_UtilizationAccountCodeID", UtilizationAccountCodeID));
        cmd.Parameters.Add(ctx.CreateParameter("@p_RateType", RateType));
        cmd.Parameters.Add(ctx.CreateParameter("@p_Rate", Rate));
        cmd.Parameters.Add(ctx.CreateParameter("@p_BreakHours", BreakHours));
        cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", PersonID));
        cmd.Parameters.Add(ctx.CreateParameter("@p_Driver", Driver));
        cmd.Parameters.Add(ctx.CreateParameter("@p_Passengers", Passengers));
        cmd.Parameters.Add(ctx.CreateParameter("@p_TripPurpose", TripPurpose));
        cmd.Parameters.Add(ctx.CreateParameter("@p_Destination", Destination));
        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", MeterID));
        cmd.Parameters.Add(ctx.CreateParameter("@p_BeginMeterReading", BeginMeterReading));
        cmd.Parameters.Add(ctx.CreateParameter("@p_EndMeterReading", EndMeterReading));
        cmd.Parameters.Add(ctx.CreateParameter("@p_Region", Region));
        cmd.Parameters.Add(ctx.CreateParameter("@p_Division", Division));
        cmd.Parameters.Add(ctx.CreateParameter("@p_Notes", Notes));
        cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse1", SpecialUse1));
        cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse2", SpecialUse2));
        cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse3", SpecialUse3));
        cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse4", SpecialUse4));
        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUtilizationStatusID", AssetUtilizationStatusID));
        cmd.Parameters.Add(ctx.CreateParameter("@p_Comments", Comments));
      }
    }

    /// <summary>
    /// Forwards this object's own key to the delete routine, so the checksum compared there is the
    /// one this object was loaded with.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf()
    {
      using (BypassPropertyChecks)
        DataPortal_Delete(UtilizationID);
    }

    /// <summary>
    /// Order matters: the concurrency check comes first, then the foreign key count, and the delete
    /// procedure runs only when both pass.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int utilizationID)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        CheckConcurrency(utilizationID);
        // Any row elsewhere that still refers to this UtilizationID blocks the delete with the
        // foreign key error before the delete procedure runs.
        if (ForeignKeyInfoList.GetForeignKeyCount("UtilizationID", utilizationID) > 0)
          throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "asset.UtilizationDelete"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_UtilizationID", utilizationID));
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetUtilizationDelete, this);
        }
      }
    }

    /// <summary>
    /// Builds a fresh copy from the database through the internal reader constructor, which runs
    /// Fetch and so computes the stored row's checksum. For example, if this object loaded checksum
    /// A and another save since made the row produce B, A differs from B and the save throws.
    /// </summary>
    private void CheckConcurrency(int utilizationID)
    {
      AssetUtilization dataBaseValue = null;
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "asset.UtilizationGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_UtilizationID", utilizationID));
          using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (reader.Read())
              dataBaseValue = new AssetUtilization(reader);
          }
        }
      }
      // No row for the key means it was deleted after this object was loaded, reported as a
      // not-exists error rather than a conflict.
      if (object.Equals(dataBaseValue, null))
        throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetUtilization"), this);
      using (BypassPropertyChecks)
      {
        // Reads as "checksums differ"; equal values let the caller go on to write.
        if (Crc32.Equals(dataBaseValue.Crc32).Equals(false))
          throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetUtilization"), this);
      }
    }

    /// <summary>
    /// Sends the rejection notice only when a person is linked and that person has an email
    /// address; the body is formatted with the person's full name, the asset number and the
    /// organization text.
    /// </summary>
    private void SendMail()
    {
      // Every step, the person and settings lookups included, is inside this try, so a failed
      // lookup or send is logged through ExceptionHandler and does not fail the update that called
      // it.
      try
      {
        if (PersonID.HasValue)
        {
          var requester = PersonInfo.GetInfo(PersonID.Value);
          var email = requester.Email;

          if (email != null)
          {
            // The application URL comes from the application settings and is passed to
            // AutoEmailSend with the recipient, message body and subject.
            var applicationtUrl = ApplicationSettingsInfo.GetInfo(ApplicationSetting.ApplicationURL);

            new AutoEmailSend(email.ToString(), string.Empty, applicationtUrl.Value.ToString(), string.Format(StringResources.AssetUtilizationRejectionMailBody, requester.FullName, AssetNumber, OrganizationEx), StringResources.AssetUtilizationRejectionMailSubject).SendAutoEmail();
          }
        }
      }
      catch (Exception ex)
      {
        new ExceptionHandler().HandleException(ex, string.Format(ExceptionResources.EmailDeliveryFailed, ex.Message));
      }
    }
  }
}
