/*
 * Loads, validates and saves one accounting adjustment as a CSLA business object, with each stored
 * value held in a registered managed property. Static factory methods check permissions, then go
 * through the DataPortal, whose handlers call the Accounting.Adjustment* stored procedures to
 * fetch, insert, update and delete. Validation rules are filed under two rule sets, the default
 * one and "AdjustmentOnDocumentAddWebApi"; a caller picks the second by setting it before rules
 * are checked, through Save(ruleSet) or CheckBusinessRules followed by CheckAllRules. After each
 * fetch, insert and update a CRC32 checksum of the field values is stored, and update and delete
 * re-read the row and compare checksums to detect changes made by someone else since the object
 * was loaded.
 */
using System;
using Csla;
using Csla.Data;
using Csla.Rules.CommonRules;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Web;
using System.Net.Http;
using System.Net.Http.Headers;

namespace FASTER.Business.Accounting
{
  /// <summary>
  /// Instances come only from NewAdjustment, Get, GetAdjustmentByID or the internal reader
  /// constructor, because the parameterless constructor is private.
  /// </summary>
  [Serializable()]
  public class Adjustment : BusinessBase<Adjustment>
  {

    #region Validation

    /// <summary>
    /// Only switches the active rule set and runs no rules; call CheckAllRules afterwards to
    /// evaluate the rules of the chosen set.
    /// </summary>
    public void CheckBusinessRules(string ruleSetValue)
    {
      BusinessRules.RuleSet = ruleSetValue;
    }

    /// <summary>
    /// Checks the rules of whichever rule set is currently active, so after
    /// CheckBusinessRules("AdjustmentOnDocumentAddWebApi") it runs the web API rules, not the
    /// default ones.
    /// </summary>
    public void CheckAllRules()
    {
        BusinessRules.CheckRules();
    }

    #endregion

    #region Register Properties

    /// <summary>
    /// AdjustmentID has no setter; it is filled only by LoadProperty, either from the reader in
    /// Fetch or from the insert's output parameter.
    /// </summary>
    private static readonly PropertyInfo<int> AdjustmentIDProperty = RegisterProperty<int>(c => c.AdjustmentID);
    private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
    private static readonly PropertyInfo<int> AccountChargeTypeIDProperty = RegisterProperty<int>(c => c.AccountChargeTypeID);
    private static readonly PropertyInfo<int> AdjustmentDocumentIDProperty = RegisterProperty<int>(c => c.AdjustmentDocumentID);
    /// <summary>
    /// The nullable IDs map to nullable columns, which Fetch reads with GetNullableInt32 and
    /// SetParameters passes through unchanged.
    /// </summary>
    private static readonly PropertyInfo<Nullable<int>> DocumentIDProperty = RegisterProperty<Nullable<int>>(c => c.DocumentID);
    private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(c => c.DepartmentID);
    private static readonly PropertyInfo<Nullable<int>> AssetIDProperty = RegisterProperty<Nullable<int>>(c => c.AssetID);
    private static readonly PropertyInfo<string> ReasonProperty = RegisterProperty<string>(c => c.Reason);
    private static readonly PropertyInfo<decimal> AmountProperty = RegisterProperty<decimal>(c => c.Amount);
    private static readonly PropertyInfo<bool> IsBilledProperty = RegisterProperty<bool>(c => c.IsBilled);
    private static readonly PropertyInfo<Nullable<int>> StatementIDProperty = RegisterProperty<Nullable<int>>(c => c.StatementID);
    private static readonly PropertyInfo<Nullable<int>> CreditIDProperty = RegisterProperty<Nullable<int>>(c => c.CreditID);
    private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
    private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
    /// <summary>
    /// Crc32 keeps the checksum taken at the last load or save; CheckConcurrency compares it with a
    /// fresh checksum of the stored row.
    /// </summary>
    [NotUndoable()]
    private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
    #endregion

    #region Properties

    public int AdjustmentID
    {
      get { return GetProperty(AdjustmentIDProperty); }
    }

    public string Organization
    {
      get { return GetProperty(OrganizationProperty); }
      set { SetProperty(OrganizationProperty, value); }
    }

    public int AccountChargeTypeID
    {
      get { return GetProperty(AccountChargeTypeIDProperty); }
      set { SetProperty(AccountChargeTypeIDProperty, value); }
    }

    public int AdjustmentDocumentID
    {
      get { return GetProperty(AdjustmentDocumentIDProperty); }
      set { SetProperty(AdjustmentDocumentIDProperty, value); }
    }

    public Nullable<int> DocumentID
    {
      get { return GetProperty(DocumentIDProperty); }
      set { SetProperty(DocumentIDProperty, value); }
    }

    public int DepartmentID
    {
      get { return GetProperty(DepartmentIDProperty); }
      set { SetProperty(DepartmentIDProperty, value); }
    }

    public Nullable<int> AssetID
    {
      get { return GetProperty(AssetIDProperty); }
      set { SetProperty(AssetIDProperty, value); }
    }

    public string Reason
    {
      get { return GetProperty(ReasonProperty); }
      set { SetProperty(ReasonProperty, value); }
    }

    public decimal Amount
    {
      get { return GetProperty(AmountProperty); }
      set { SetProperty(AmountProperty, value); }
    }

    public bool IsBilled
    {
      get { return GetProperty(IsBilledProperty); }
      set { SetProperty(IsBilledProperty, value); }
    }

    public Nullable<int> StatementID
    {
      get { return GetProperty(StatementIDProperty); }
      set { SetProperty(StatementIDProperty, value); }
    }

    public Nullable<int> CreditID
    {
      get { return GetProperty(CreditIDProperty); }
      set { SetProperty(CreditIDProperty, value); }
    }

    public DateTime CreatedDate
    {
      // The value is converted by Function.ToLocalTime on every read, while the stored value stays
      // exactly as loaded from the database or the insert's output parameter.
      get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
    }

    public int CreatedUserID
    {
      get { return GetProperty(CreatedUserIDProperty); }
    }

    public UInt32 Crc32
    {
      get { return GetProperty(Crc32Property); }
    }

    #region Adjustment Charge Type Desc
    /// <summary>
    /// Neither this property nor DocumentType is loaded by Fetch or sent by SetParameters or the
    /// update; they feed only the web API validation rules.
    /// </summary>
    private static readonly PropertyInfo<string> AdjustmentChargeTypeDescProperty = RegisterProperty<string>(c => c.AdjustmentChargeTypeDesc);
    public string AdjustmentChargeTypeDesc
    {
      get => GetProperty(AdjustmentChargeTypeDescProperty);
      set => SetProperty(AdjustmentChargeTypeDescProperty, value);
    }
    #endregion

    #region Document Type
    private static readonly PropertyInfo<string> DocumentTypeProperty = RegisterProperty<string>(c => c.DocumentType);
    public string DocumentType
    {
      get => GetProperty(DocumentTypeProperty);
      set => SetProperty(DocumentTypeProperty, value);
    }
    #endregion

    /// <summary>
    /// The default rule set gets the plain rules first. RuleSet is then switched so that
    /// AccountingAdjustmentsWebApiRules files its rules under the named set, and it is reset to
    /// "Default" so the default set is active again afterwards.
    /// </summary>
    protected override void AddBusinessRules()
    {
      base.AddBusinessRules();
      // max length rule for properties
      BusinessRules.AddRule(new MaxLength(OrganizationProperty, 3));
      // A minimum of 1 makes a new object with the int default of 0 invalid until these IDs are
      // set; for example, AccountChargeTypeID = 0 breaks this rule.
      BusinessRules.AddRule(new MinValue<int>(AccountChargeTypeIDProperty, 1));
      BusinessRules.AddRule(new MinValue<int>(AdjustmentDocumentIDProperty, 1));
      BusinessRules.AddRule(new MinValue<int>(DepartmentIDProperty, 1));
     
      BusinessRules.AddRule(new Required(ReasonProperty));
      BusinessRules.AddRule(new MaxLength(ReasonProperty, 512));

      // Amount must lie between -99,999,999.99 and 99,999,999.99 inclusive; 100,000,000.00 breaks
      // the MaxValue rule and -100,000,000.00 breaks the MinValue rule.
      BusinessRules.AddRule(new MinValue<decimal>(AmountProperty, Convert.ToDecimal(-99999999.99)));
      BusinessRules.AddRule(new MaxValue<decimal>(AmountProperty, Convert.ToDecimal(99999999.99)));

      #region Web API Rule Set

      BusinessRules.RuleSet = "AdjustmentOnDocumentAddWebApi";
      AccountingAdjustmentsWebApiRules(); 
      BusinessRules.RuleSet = "Default";

      #endregion

    }

    #region Web API Rules

    /// <summary>
    /// Required rules have Priority 0 and the other checks Priority 1, so the presence checks run
    /// first. By default CSLA skips higher-priority-number rules once a rule fails, so an empty
    /// value is not also run through the length or existence checks.
    /// </summary>
    private void AccountingAdjustmentsWebApiRules()
    {
      BusinessRules.AddRule(new Required(AdjustmentChargeTypeDescProperty, string.Format(StringResources.IsRequiredMessage, StringResources.AdjustmentChargeTypeDescDisplayText)) { Priority = 0 });
      BusinessRules.AddRule(new MaxLength(AdjustmentChargeTypeDescProperty, 60, string.Format(StringResources.CannotExceedMessage, StringResources.AdjustmentChargeTypeDescDisplayText,60)) { Priority = 1 });
      // Priority 1 is passed in, so this existence check runs only after the Required rule at
      // Priority 0.
      BusinessRules.AddRule(new AdjustmentChargeTypeDescIsExistsRule(AdjustmentChargeTypeDescProperty, 1));

      BusinessRules.AddRule(new Required(DocumentTypeProperty, string.Format(StringResources.IsRequiredMessage, StringResources.DocumentTypeDisplayText)) { Priority = 0 });
      BusinessRules.AddRule(new DocumentTypeValidationRule(DocumentTypeProperty, 1));

      // The rule is attached to DocumentID and is also given DocumentTypeProperty as a second
      // input property.
      BusinessRules.AddRule(new DocumentNumberIsValidRule(DocumentIDProperty, DocumentTypeProperty, 1));
      // These Amount and Reason rules repeat the default-set limits inside this rule set, each
      // with its own formatted message for the web API caller.
      BusinessRules.AddRule(new MinValue<decimal>(AmountProperty, Convert.ToDecimal(-99999999.99), string.Format(StringResources.CannotLessthanMessage, StringResources.AdjustmentAmountDisplayText, Convert.ToDecimal(-99999999.99))) { Priority = 1 });
      BusinessRules.AddRule(new MaxValue<decimal>(AmountProperty, Convert.ToDecimal(99999999.99), string.Format(StringResources.CannotMorethanMessage, StringResources.AdjustmentAmountDisplayText, Convert.ToDecimal(99999999.99))) { Priority = 1 });
      BusinessRules.AddRule(new Required(ReasonProperty, string.Format(StringResources.IsRequiredMessage, StringResources.ReasonForAdjustmentDisplayText)) { Priority = 0 });
      BusinessRules.AddRule(new MaxLength(ReasonProperty, 512, string.Format(StringResources.CannotExceedMessage, StringResources.ReasonForAdjustmentDisplayText, 512)) { Priority = 1 });
    }

    #endregion

    #endregion

    #region Constructor

    private Adjustment() { }
    /// <summary>
    /// MarkOld is called before Fetch, so the object is treated as an existing row rather than a
    /// new one; CheckConcurrency uses this constructor to build a snapshot of the stored row.
    /// </summary>
    internal Adjustment(NullableDataReader rdr)
    {
      MarkOld();
      Fetch(rdr);
    }

    #endregion

    #region Permissions

    /// <summary>
    /// Adding and editing both check AccountingPerm.AdjustmentNew, so these two methods always
    /// return the same answer.
    /// </summary>
    public static bool CanAddObject()
    {
      return AccountingPermission.Check(AccountingPerm.AdjustmentNew);
    }

    public static bool CanGetObject()
    {
      return AccountingPermission.Check(AccountingPerm.AdjustmentView);
    }

    /// <summary>
    /// Always true, so the delete check in Save never throws.
    /// </summary>
    public static bool CanDeleteObject()
    {
      return true;
    }

    public static bool CanEditObject()
    {
      return AccountingPermission.Check(AccountingPerm.AdjustmentNew);
    }

    #endregion

    #region Saving

    public static Adjustment NewAdjustment()
    {
      if (!CanAddObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Adjustment"));

      return DataPortal.Create<Adjustment>();
    }


    public static Adjustment Get(int creditID)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Adjustment"));

      return DataPortal.Fetch<Adjustment>(new AdjustmentCriteria(0, creditID));
    }

    public static Adjustment GetAdjustmentByID(int adjustmentID)
    {
      if (!CanGetObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Adjustment"));

      // The criteria carry a CreditID of 0, so only @p_AdjustmentID is sent.
      return DataPortal.Fetch<Adjustment>(new AdjustmentCriteria(adjustmentID, 0));
    }

    /// <summary>
    /// The edit permission check runs on every save, including inserts and deletes, so even
    /// deleting needs the AdjustmentNew permission.
    /// </summary>
    public Adjustment Save()
    {
      if (IsDeleted && !CanDeleteObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Adjustment"));

      if (IsNew && !CanAddObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Adjustment"));

      if (!CanEditObject())
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Adjustment"));

      return base.Save();
    }

    /// <summary>
    /// The chosen rule set stays active after this call, so later rule checks on the same object
    /// keep using it until RuleSet is changed again.
    /// </summary>
    public Adjustment Save(string ruleSet)
    {
      BusinessRules.RuleSet = ruleSet;
      BusinessRules.CheckRules();
      return Save();
    }

    #endregion

    #region DataPortal
    /// <summary>
    /// RunLocal makes creation run where it is called, without a database round trip. The identity
    /// cast throws InvalidCastException if the current user's identity is not a ZENNOTIAIdentity.
    /// </summary>
    [RunLocal]
    protected override void DataPortal_Create()
    {
      CheckObjectRules();
      
      LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
    }

    /// <summary>
    /// Each criteria field is sent only when it is non-zero, so criteria of (0, 0) send no
    /// parameters at all. Only the first returned row is loaded, and when no row comes back a
    /// DataPortalException is thrown.
    /// </summary>
    private void DataPortal_Fetch(AdjustmentCriteria adjustmentCriteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.AdjustmentGet"))
        {
          if (adjustmentCriteria.CreditID != 0)
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreditID", adjustmentCriteria.CreditID));
          }
          if (adjustmentCriteria.AdjustmentID != 0)
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentID", adjustmentCriteria.AdjustmentID));
          }
          using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (rdr.Read())
            {
              Fetch(rdr);
            }
            else
            {
              throw new Csla.DataPortalException(ExceptionResources.AdjustmentGet, this);
            }
          }
        }
      }
    }

    /// <summary>
    /// Crc32 is computed last, after every other field is loaded, so the checksum reflects the
    /// values just read. AdjustmentChargeTypeDesc and DocumentType are not loaded here and keep
    /// their defaults.
    /// </summary>
    private void Fetch(NullableDataReader rdr)
    {
      LoadProperty(AdjustmentIDProperty, rdr.GetInt32("AdjustmentID"));
      LoadProperty(OrganizationProperty, rdr.GetNullableString("Organization"));
      LoadProperty(AccountChargeTypeIDProperty, rdr.GetInt32("AccountChargeTypeID"));
      LoadProperty(AdjustmentDocumentIDProperty, rdr.GetInt32("AdjustmentDocumentID"));
      LoadProperty(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
      LoadProperty(DocumentIDProperty, rdr.GetNullableInt32("DocumentID"));
      LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
      LoadProperty(ReasonProperty, rdr.GetString("Reason"));
      LoadProperty(AmountProperty, rdr.GetDecimal("Amount"));
      LoadProperty(IsBilledProperty, rdr.GetBoolean("IsBilled"));
      LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
      LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
      LoadProperty(StatementIDProperty, rdr.GetNullableInt32("StatementID"));
      LoadProperty(CreditIDProperty, rdr.GetNullableInt32("CreditID"));
      LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
    }

    /// <summary>
    /// Shared by the insert only. An empty Organization is sent as null. AdjustmentID and
    /// CreatedUserID are not added here because DataPortal_Insert adds them itself.
    /// </summary>
    private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
    {

      string organization = ReadProperty(OrganizationProperty);
      cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", string.IsNullOrEmpty(organization) ? null : organization));
      cmd.Parameters.Add(ctx.CreateParameter("@p_AccountChargeTypeID", ReadProperty(AccountChargeTypeIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentDocumentID", ReadProperty(AdjustmentDocumentIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_DepartmentID", ReadProperty(DepartmentIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_CreditID", ReadProperty(CreditIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_Reason", ReadProperty(ReasonProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_Amount", ReadProperty(AmountProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_IsBilled", ReadProperty(IsBilledProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_StatementID", ReadProperty(StatementIDProperty)));
    }

    /// <summary>
    /// The adjustment ID and the created date come back as output parameters and are loaded only
    /// after the rows-affected check. The checksum is then recomputed so that a later update or
    /// delete compares against the state just saved.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.AdjustmentInsert"))
        {
          SetParameters(ctx, cmd);
          cmd.Parameters.Add(ctx.CreateOutParameter("@p_AdjustmentID", System.Data.DbType.Int32));
          cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
          cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AdjustmentNew, this);

          LoadProperty(AdjustmentIDProperty, (int)cmd.Parameters["@p_AdjustmentID"].Value);
          LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

        }
      }
    }

    /// <summary>
    /// The concurrency check runs before the update command. Only Amount, the two document IDs,
    /// AccountChargeTypeID and Reason are sent, so changes to Organization, DepartmentID, AssetID,
    /// IsBilled, StatementID or CreditID are not written by an update.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        CheckConcurrency(ReadProperty(AdjustmentIDProperty));

        using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.AdjustmentUpdate"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentID", ReadProperty(AdjustmentIDProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_Amount", ReadProperty(AmountProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentDocumentID", ReadProperty(AdjustmentDocumentIDProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_AccountChargeTypeID", ReadProperty(AccountChargeTypeIDProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_Reason", ReadProperty(ReasonProperty)));

          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AdjustmentUpdate, this);
          // The checksum is refreshed after a successful update so that a second save of the same
          // object does not fail against its own earlier write.
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

        }
      }
    }

    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf()
    {
      DataPortal_Delete(ReadProperty(AdjustmentIDProperty));
    }

    /// <summary>
    /// CheckConcurrency runs first, so a row that was changed or removed since it was loaded raises
    /// a DataPortalException and is not deleted.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        CheckConcurrency(criteria);
        using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.AdjustmentDelete"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentID", criteria));
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AdjustmentDelete, this);
        }
      }
    }

    /// <summary>
    /// Re-reads the row into a temporary Adjustment through the reader constructor and compares its
    /// checksum with the one held here. Local edits do not change this object's Crc32, so only
    /// changes made to the stored row trigger the error. For example, the object is loaded with
    /// checksum X, another user then changes Amount, and the re-read row hashes to Y; since X != Y,
    /// the ConcurrencyException is thrown.
    /// </summary>
    private void CheckConcurrency(int adjustmentID)
    {
      Adjustment tmp = null;

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.AdjustmentGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentID", adjustmentID));
          using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (rdr.Read())
            {
              tmp = new Adjustment(rdr);
            }
          }
        }
      }

      if (object.Equals(tmp, null))
        throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Adjustment"), this);

      // Equals(false) turns the comparison into "not equal", so the exception is thrown only when
      // the two checksums differ.
      if (ReadProperty(Crc32Property).Equals(tmp.Crc32).Equals(false))
        throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Adjustment"), this);
    }

    /// <summary>
    /// A value of 0 in either field means "not given"; Get uses (0, creditID) and GetAdjustmentByID
    /// uses (adjustmentID, 0).
    /// </summary>
    public class AdjustmentCriteria
    {
      private readonly int _adjustmentID;
      private readonly int _creditID;

      public int AdjustmentID
      {
        get { return _adjustmentID; }
      }

      public int CreditID
      {
        get { return _creditID; }
      }

      public AdjustmentCriteria(int adjustmentID, int creditID)
      {
        _adjustmentID = adjustmentID;
        _creditID = creditID;
      }
    }
    #endregion
  }
}
