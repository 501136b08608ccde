/*
 * Represents one returned core part as a CSLA editable business object that can be used as a root
 * or as a child. The static factory methods check the permission helpers and then call the
 * DataPortal, which picks a private DataPortal_Fetch overload by the criteria type. Each overload
 * runs Inventory.ReturnCoreGet and passes the first row to Fetch. Insert and update share
 * SetParameters for the editable columns, reload the ids and dates the server produces, and
 * recompute a checksum over all field values. Before an update or delete, CheckConcurrency rereads
 * the row, rebuilds its checksum and compares it with the stored one.
 */
using System;
using System.Data;
using System.Security;
using System.Text;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Part
{
  /// <summary>
  /// Each value sits in a registered CSLA property, so the public setters (SetProperty) raise
  /// change notification and mark the object dirty. The data methods use LoadProperty and
  /// ReadProperty, which bypass that so that loading from the database does not count as an edit.
  /// </summary>
  [Serializable()]
  public class ReturnCore : BusinessBase<ReturnCore>
  {
    #region Business Object Properties

    /// <summary>
    /// Has no setter; the value comes only from Fetch or from the output parameter of
    /// DataPortal_Insert.
    /// </summary>
    private static readonly PropertyInfo<int> ReturnCoreIDProperty = RegisterProperty<int>(typeof(ReturnCore),
                                                                               new PropertyInfo<int>(
                                                                                 "ReturnCoreID", "Return Core ID"));
    public int ReturnCoreID
    {
      get { return GetProperty(ReturnCoreIDProperty); }
    }

    private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(typeof(ReturnCore),
                                                                               new PropertyInfo<int>(
                                                                                 "DocumentID", "Document ID"));
    public int DocumentID
    {
      get { return GetProperty(DocumentIDProperty); }
      set { SetProperty(DocumentIDProperty, value); }
    }

    /// <summary>
    /// Registered with the lambda form, which takes the property name from the expression instead
    /// of a separate string.
    /// </summary>
    private static readonly PropertyInfo<int?> PartIssueIDProperty = RegisterProperty<int?>(c => c.PartIssueID);

    public int? PartIssueID
    {
      get { return GetProperty(PartIssueIDProperty); }
      set { SetProperty(PartIssueIDProperty, value); }
    }

    private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(ReturnCore),
                                                                               new PropertyInfo<int>(
                                                                                 "PartID", "Part ID"));
    public int PartID
    {
      get { return GetProperty(PartIDProperty); }
      set { SetProperty(PartIDProperty, value); }
    }

    private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(typeof(ReturnCore),
                                                                               new PropertyInfo<string>(
                                                                                 "PartName", "Part Name"));
    public string PartName
    {
      get { return GetProperty(PartNameProperty); }
      set { SetProperty(PartNameProperty, value); }
    }

    private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(ReturnCore),
                                                                               new PropertyInfo<int>(
                                                                                 "VendorID", "Vendor ID"));
    public int VendorID
    {
      get { return GetProperty(VendorIDProperty); }
      set { SetProperty(VendorIDProperty, value); }
    }

    private static readonly PropertyInfo<int?> VendorPartIDProperty = RegisterProperty<int?>(typeof(ReturnCore),
                                                                               new PropertyInfo<int?>(
                                                                                 "VendorPartID", "Vendor Part ID"));
    public int? VendorPartID
    {
      get { return GetProperty(VendorPartIDProperty); }
      set { SetProperty(VendorPartIDProperty, value); }
    }

    private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(ReturnCore),
                                                                               new PropertyInfo<string>(
                                                                                 "VendorName", "Vendor Name"));
    public string VendorName
    {
      get { return GetProperty(VendorNameProperty); }
      set { SetProperty(VendorNameProperty, value); }
    }

    private static readonly PropertyInfo<decimal> ReturnQuantityProperty = RegisterProperty<decimal>(typeof(ReturnCore),
                                                                               new PropertyInfo<decimal>(
                                                                                 "ReturnQuantity", "Return Quantity"));
    public decimal ReturnQuantity
    {
      get { return GetProperty(ReturnQuantityProperty); }
      set { SetProperty(ReturnQuantityProperty, value); }
    }

    private static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(typeof(ReturnCore),
                                                                               new PropertyInfo<decimal>(
                                                                                 "UnitPrice", "Unit Price"));
    public decimal UnitPrice
    {
      get { return GetProperty(UnitPriceProperty); }
      set { SetProperty(UnitPriceProperty, value); }
    }

    private static readonly PropertyInfo<DateTime?> ReturnedDateProperty = RegisterProperty<DateTime?>(typeof (ReturnCore),
                                                                               new PropertyInfo<DateTime?>(
                                                                                 "ReturnedDate", "Returned Date"));

    /// <summary>
    /// The backing field holds the converted UTC value, and that value is sent to the database by
    /// SetParameters. Reads convert it back, so a caller sets and sees local time while the store
    /// sees UTC.
    /// </summary>
    public DateTime? ReturnedDate
    {
      get { return Function.ToLocalTime(GetProperty(ReturnedDateProperty)); }
      set { SetProperty(ReturnedDateProperty, Function.ToUtc(value)); }
    }

    private static readonly PropertyInfo<DateTime?> ShippedDateProperty = RegisterProperty<DateTime?>(typeof (ReturnCore),
                                                                               new PropertyInfo<DateTime?>(
                                                                                 "ShippedDate", "Shipped Date"));

    /// <summary>
    /// Same UTC storage and local-time reading as ReturnedDate.
    /// </summary>
    public DateTime? ShippedDate
    {
      get { return Function.ToLocalTime(GetProperty(ShippedDateProperty)); }
      set { SetProperty(ShippedDateProperty, Function.ToUtc(value)); }
    }

    private static readonly PropertyInfo<int> ReturnStatusIDProperty = RegisterProperty<int>(typeof(ReturnCore),
                                                                               new PropertyInfo<int>(
                                                                                 "ReturnStatusID", "Return Status ID"));
    public int ReturnStatusID
    {
      get { return GetProperty(ReturnStatusIDProperty); }
      set { SetProperty(ReturnStatusIDProperty, value); }
    }

    private static readonly PropertyInfo<int?> InvoiceIDProperty = RegisterProperty<int?>(typeof(ReturnCore),
                                                                               new PropertyInfo<int?>(
                                                                                 "InvoiceID", "Invoice ID"));
    public int? InvoiceID
    {
      get { return GetProperty(InvoiceIDProperty); }
      set { SetProperty(InvoiceIDProperty, value); }
    }

    private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(ReturnCore),
                                                                               new PropertyInfo<string>(
                                                                                 "Storeroom", "Store Room"));
    public string Storeroom
    {
      get { return GetProperty(StoreroomProperty); }
      set { SetProperty(StoreroomProperty, value); }
    }

    private static readonly PropertyInfo<string> RmaRgaNumberProperty = RegisterProperty<string>(typeof(ReturnCore),
                                                                               new PropertyInfo<string>(
                                                                                 "RmaRgaNumber", "Rma Rga Number"));
    public string RmaRgaNumber
    {
      get { return GetProperty(RmaRgaNumberProperty); }
      set { SetProperty(RmaRgaNumberProperty, value); }
    }

    /// <summary>
    /// Neither Fetch nor SetParameters touches this value. It is read only by UpdatePartIssueQty,
    /// which uses it to choose which kind of parts issue to adjust, so it must be set by a caller
    /// before that runs.
    /// </summary>
    private static readonly PropertyInfo<int> ReturnCorePartIssueStatusProperty = RegisterProperty<int>(c => c.ReturnCorePartIssueStatus);

    public int ReturnCorePartIssueStatus
    {
      get { return GetProperty(ReturnCorePartIssueStatusProperty); }
      set { SetProperty(ReturnCorePartIssueStatusProperty, value); }
    }

    private static readonly PropertyInfo<int>  CreatedUserIDProperty = RegisterProperty<int>(typeof(ReturnCore),
                                                                               new PropertyInfo<int>(
                                                                                 "CreatedUserID", "Created User ID"));
    /// <summary>
    /// Loaded in DataPortal_Create or Child_Create from the current identity, or from the row in
    /// Fetch. It is sent only by DataPortal_Insert.
    /// </summary>
    public int CreatedUserID
    {
      get { return GetProperty(CreatedUserIDProperty); }
    }

    private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(ReturnCore),
                                                                               new PropertyInfo<DateTime>(
                                                                                 "CreatedDate", "Created Date"));
    public DateTime CreatedDate
    {
      get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
    }

    private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(ReturnCore),
                                                                               new PropertyInfo<int>(
                                                                                 "ModifiedUserID", "Modified User ID"));
    /// <summary>
    /// Set inside DataPortal_Update from Function.GetCurrentUserID just before it is passed to the
    /// procedure.
    /// </summary>
    public int ModifiedUserID
    {
      get { return GetProperty(ModifiedUserIDProperty); }
    }

    private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(ReturnCore),
                                                                               new PropertyInfo<DateTime>(
                                                                                 "ModifiedDate", "Modified Date"));
    public DateTime ModifiedDate
    {
      get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
    }

    private static readonly PropertyInfo<int?> CreditIDProperty = RegisterProperty<int?>(typeof(ReturnCore),
                                                                               new PropertyInfo<int?>(
                                                                                 "CreditID", "Credit ID"));
    public int? CreditID
    {
      get { return GetProperty(CreditIDProperty); }
      set { SetProperty(CreditIDProperty, value); }
    }

    /// <summary>
    /// Holds the CreditID as it was after the last fetch, insert or update, so comparing it with
    /// CreditID shows whether the credit link has been changed since then.
    /// </summary>
    private static readonly PropertyInfo<int?> OriginalCreditIDProperty = RegisterProperty<int?>(c => c.OriginalCreditID);

    public int? OriginalCreditID
    {
      get { return GetProperty(OriginalCreditIDProperty); }
    }

	  /// <summary>
	  /// Checksum of every field value, computed last in Fetch, DataPortal_Insert and
	  /// DataPortal_Update. CheckConcurrency compares it with the checksum of a fresh read of the
	  /// same row.
	  /// </summary>
	  [NotUndoable]
    private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(ReturnCore),
                                                                               new PropertyInfo<uint>(
                                                                                 "Crc32", "Checksum"));
    public uint Crc32
    {
      get { return GetProperty(Crc32Property); }
    }

    private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);

    public decimal TaxCost
    {
      get { return GetProperty(TaxCostProperty); }
      set { SetProperty(TaxCostProperty, value); }
    }

    /// <summary>
    /// Passed only by DataPortal_Insert, not by SetParameters, so an update does not send it.
    /// </summary>
    private static readonly PropertyInfo<int?> PartIssueOtherChargeIDProperty = RegisterProperty<int?>(c => c.PartIssueOtherChargeID);

    public int? PartIssueOtherChargeID
    {
      get { return GetProperty(PartIssueOtherChargeIDProperty); }
      set { SetProperty(PartIssueOtherChargeIDProperty, value); }
    }
    #endregion

    #region Factory Methods

    /// <summary>
    /// Protected so that callers go through the factory methods, while CSLA's data portal can still
    /// construct the object.
    /// </summary>
    protected ReturnCore()
    {
      //prevent direct creation
    }

    /// <summary>
    /// Builds an already-persisted object straight from a reader positioned on a row.
    /// CheckConcurrency uses it to make a snapshot whose Crc32 is computed by Fetch.
    /// </summary>
    internal ReturnCore(NullableDataReader rdr)
    {
      MarkOld();
      Fetch(rdr);
    }

    /// <summary>
    /// Same as the one-argument constructor, but it also marks the object as a child when isChild
    /// is true, so a parent collection saves it.
    /// </summary>
    internal ReturnCore(NullableDataReader rdr, bool isChild)
    {
      MarkOld();
      if (isChild.Equals(true))
      {
        MarkAsChild();
      }
      Fetch(rdr);
    }

    /// <summary>
    /// Determines whether new ReturnCore can be created.
    /// </summary>
    /// <returns>
    /// </returns>
    public static bool CanAddObject()
    {
      // Returns true unconditionally, so the add checks in NewReturnCore, NewChildReturnCore and
      // Save never throw.
      return true;
    }

    /// <summary>
    /// Determines whether existing ReturnCore can be retrieved.
    /// </summary>
    /// <returns>
    /// </returns>
    public static bool CanGetObject()
    {
      // Returns true unconditionally, so the view checks in Get and GetReturnCore never throw.
      return true;
    }

    /// <summary>
    /// Determines whether existing ReturnCore can be deleted.
    /// </summary>
    /// <returns>
    /// </returns>
    public static bool CanDeleteObject()
    {
      // Returns true unconditionally, so the delete check in Save never throws.
      return true;
    }

    /// <summary>
    /// Determines whether existing ReturnCore can be edited.
    /// </summary>
    /// <returns>
    /// </returns>
    public static bool CanEditObject()
    {
      // Returns true unconditionally, so the update check in Save never throws.
      return true;
    }

	  /// <summary>
	  /// DataPortal.Create runs DataPortal_Create, which is marked RunLocal, so creation happens in
	  /// the caller's process.
	  /// </summary>
	  public static ReturnCore NewReturnCore()
    {
      if (!CanAddObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "ReturnCore"));

      return DataPortal.Create<ReturnCore>();
    }

    /// <summary>
    /// DataPortal.CreateChild runs Child_Create and returns an object marked as a child, which a
    /// parent saves through the Child_ methods.
    /// </summary>
    public static ReturnCore NewChildReturnCore()
    {
      if (!CanAddObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "ReturnCore"));

      return DataPortal.CreateChild<ReturnCore>();
    }

    /// <summary>
    /// An int criteria makes the data portal call DataPortal_Fetch(int), which looks the row up by
    /// ReturnCoreID.
    /// </summary>
    public static ReturnCore Get(int returnCoreID)
    {
      if (!CanGetObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnCore"));

      return DataPortal.Fetch<ReturnCore>(returnCoreID);
    }

    /// <summary>
    /// The part issue id is wrapped in PartIssueCriteria because a bare int would select the
    /// ReturnCoreID overload; the wrapper routes the call to DataPortal_Fetch(PartIssueCriteria).
    /// </summary>
    public static ReturnCore GetReturnCore(int partIssueID)
    {
      if (!CanGetObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnCore"));

      return DataPortal.Fetch<ReturnCore>(new PartIssueCriteria(partIssueID));
    }
    
    /// <summary>
    /// Looks the row up by both the return core id and the status id. The error text names
    /// ReturnCoreInfo rather than ReturnCore.
    /// </summary>
    public static ReturnCore Get(int returnCoreID, int returnStatusID)
    {
      if (!CanGetObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnCoreInfo"));

      return DataPortal.Fetch<ReturnCore>(new Criteria(returnCoreID, returnStatusID));
    }

    /// <summary>
    /// Saves the object to the database.
    /// </summary>
    public ReturnCore Save()
    {
      // The checks run in order: delete, then add, then edit. The edit check applies to every
      // save, including new and deleted objects. base.Save returns the object that comes back from
      // the data portal, so callers must use the returned instance.
      if (IsDeleted && !CanDeleteObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "ReturnCore"));

      if (IsNew && !CanAddObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "ReturnCore"));

      if (!CanEditObject())
        throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "ReturnCore"));

      return base.Save();
    }

    #endregion

    #region Data Access

    [RunLocal()]
    protected override void DataPortal_Create()
    {
      // The current identity must be a ZENNOTIAIdentity. Any other identity type makes this cast
      // throw, and no object is created.
      LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
      // Runs the object-level rules at once, so a new object's broken-rule state reflects its
      // default values before any property is set.
      CheckObjectRules();
    }

    [RunLocal()]
    protected override void Child_Create()
    {
      // Child version of DataPortal_Create. It has the same identity requirement: the cast throws
      // for any other identity type.
      LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
      CheckObjectRules();
    }

    //Data Portal calls this method.
    private void DataPortal_Fetch(int criteria)
    {
      // The connection manager is created with a null argument and disposed after the read.
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnCoreGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnCoreID", criteria));
          // Only the first row is used. An empty result throws a DataPortalException with the
          // ReturnCoreGet message instead of leaving an object with default values.
          using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
            if (rdr.Read())
              Fetch(rdr);
            else
              throw new DataPortalException(ExceptionResources.ReturnCoreGet, this);
        }
      }
    }

    //Data Portal calls this method.
    private void DataPortal_Fetch(Criteria criteria)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnCoreGet"))
        {
          // Sends both ReturnCoreID and ReturnStatusID to the same procedure, so the row must
          // match both for the fetch to succeed.
          cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnCoreID", criteria.ReturnCoreID));
          cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnStatusID", criteria.ReturnStatusID));
          using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
            if (rdr.Read())
              Fetch(rdr);
            else
              throw new DataPortalException(ExceptionResources.ReturnCoreGet, this);
        }
      }
    }

    //Data Portal calls this method.
    private void DataPortal_Fetch(PartIssueCriteria partIssueCriteria)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnCoreGet"))
        {
          // Only the part issue id is sent, so the procedure selects by part issue. If several
          // rows match, only the first one read is loaded.
          cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueID", partIssueCriteria.PartIssueID));
          using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (rdr.Read())
              Fetch(rdr);
            else
              throw new DataPortalException(ExceptionResources.ReturnCoreGet, this);
          }
        }
      }
    }

    /// <summary>
    /// Maps one result row onto the properties with LoadProperty, so a freshly fetched object is
    /// not dirty. Some column names differ from the property names: ReturnQty feeds ReturnQuantity
    /// and RmaNumber feeds RmaRgaNumber. Columns read with the Nullable getters may be null, while
    /// Storeroom, the dates and the decimals are read as required values.
    /// </summary>
    private void Fetch(NullableDataReader rdr)
    {
      LoadProperty(ReturnCoreIDProperty,   rdr.GetInt32("ReturnCoreID"));
      LoadProperty(DocumentIDProperty,     rdr.GetInt32("DocumentID"));
      LoadProperty(PartIssueIDProperty,    rdr.GetNullableInt32("PartIssueID"));
      LoadProperty(PartIDProperty,         rdr.GetInt32("PartID"));
      LoadProperty(PartNameProperty,       rdr.GetNullableString("PartName"));
      LoadProperty(VendorIDProperty,       rdr.GetInt32("VendorID"));
      LoadProperty(VendorNameProperty,     rdr.GetNullableString("VendorName"));
      LoadProperty(ReturnQuantityProperty, rdr.GetDecimal("ReturnQty"));
      LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
      LoadProperty(ReturnedDateProperty, rdr.GetNullableDateTime("ReturnedDate"));
      LoadProperty(ShippedDateProperty, rdr.GetNullableDateTime("ShippedDate"));
      LoadProperty(ReturnStatusIDProperty, rdr.GetInt32("ReturnStatusID"));
      LoadProperty(InvoiceIDProperty, rdr.GetNullableInt32("InvoiceID"));
      LoadProperty(VendorPartIDProperty, rdr.GetNullableInt32("VendorPartID"));
      LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
      LoadProperty(CreatedUserIDProperty,  rdr.GetInt32("CreatedUserID"));
      LoadProperty(CreatedDateProperty,    rdr.GetDateTime("CreatedDate"));
      LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
      LoadProperty(ModifiedDateProperty,   rdr.GetDateTime("ModifiedDate"));
      LoadProperty(RmaRgaNumberProperty, rdr.GetNullableString("RmaNumber"));
      LoadProperty(CreditIDProperty, rdr.GetNullableInt32("CreditID"));
      // Must come after CreditID is loaded, because it copies that value.
      LoadProperty(OriginalCreditIDProperty, ReadProperty(CreditIDProperty));
      LoadProperty(TaxCostProperty, rdr.GetDecimal("TaxCost"));
      LoadProperty(PartIssueOtherChargeIDProperty, rdr.GetNullableInt32("PartIssueOtherChargeID"));
      // Must stay last, so the checksum covers every value loaded above, including
      // OriginalCreditID.
      LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
    }

    /// <summary>
    /// The insert runs inside a TransactionScope, so if the row-count check throws, the statement
    /// is rolled back.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Insert()
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnCoreInsert"))
        {
          // An output parameter through which the procedure returns the new ReturnCoreID, read
          // back further down.
          cmd.Parameters.Add(ctx.CreateOutParameter("@p_ReturnCoreID", DbType.Int32));
          // Besides the editable columns, SetParameters adds the @p_ModifiedDate output parameter
          // that is read below.
          SetParameters(ctx, cmd);
          cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
          cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueOtherChargeID", ReadProperty(PartIssueOtherChargeIDProperty)));
          // Passes the affected-row count to Function.CheckRowsAffected together with the
          // ReturnCoreNew message and this object.
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ReturnCoreNew, this);
          // The direct cast requires the procedure to fill the output parameter; a DBNull value
          // would make it throw InvalidCastException.
          var CreatedDateDB = (DateTime) cmd.Parameters
                                            ["@p_CreatedDate"].
                                              Value;
          LoadProperty(CreatedDateProperty, CreatedDateDB);
          
          var ModifiedDateDB = (DateTime)cmd.Parameters
                                            ["@p_ModifiedDate"].
                                              Value;
          LoadProperty(ModifiedDateProperty, ModifiedDateDB);

          // Replaces the default id with the one the database assigned, so a later update or
          // delete targets the new row.
          LoadProperty(ReturnCoreIDProperty, (int) cmd.Parameters["@p_ReturnCoreID"].Value);
          // Recorded after the insert so that OriginalCreditID matches what was just stored.
          LoadProperty(OriginalCreditIDProperty, ReadProperty(CreditIDProperty));
          // Recomputed after the server-side values are loaded, so a later CheckConcurrency read
          // of this same row produces the same checksum.
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }
    }

    private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
    {
      cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueID", ReadProperty(PartIssueIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnQty", ReadProperty(ReturnQuantityProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_UnitPrice", ReadProperty(UnitPriceProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnedDate ", ReadProperty(ReturnedDateProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_ShippedDate", ReadProperty(ShippedDateProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnStatusID", ReadProperty(ReturnStatusIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", ReadProperty(InvoiceIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPartID", ReadProperty(VendorPartIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", ReadProperty(StoreroomProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_RmaNumber", ReadProperty(RmaRgaNumberProperty)));
      cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
      cmd.Parameters.Add(ctx.CreateParameter("@p_CreditID", ReadProperty(CreditIDProperty)));
      cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", ReadProperty(TaxCostProperty)));
    }

    /// <summary>
    /// Runs inside a TransactionScope. The concurrency check, the update and the reload of values
    /// happen in this order.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_Update()
    {
      Logger.Info("ReturnCore DataPortal_Update");
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        // Runs before the command is built. If the row is gone or its checksum differs from this
        // object's Crc32, it throws and nothing is written.
        CheckConcurrency(ReadProperty(ReturnCoreIDProperty));
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnCoreUpdate"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnCoreID", ReadProperty(ReturnCoreIDProperty)));
          // Loaded into the object before it is added as a parameter, so the object and the
          // database record the same user.
          LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());
          cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
          // Sends the current identity's name as a separate context value next to the numeric user
          // id.
          cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
          SetParameters(ctx, cmd);
          // Same row-count check as the insert, with the ReturnCoreUpdate message.
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ReturnCoreUpdate, this);
          var ModifiedDateDB = (DateTime) cmd.Parameters
                                            ["@p_ModifiedDate"].
                                              Value;
          // Takes the modification date the server set, instead of keeping a client clock value.
          LoadProperty(ModifiedDateProperty, ModifiedDateDB);
          LoadProperty(OriginalCreditIDProperty, ReadProperty(CreditIDProperty));
          // A fresh checksum lets the next save of this same instance pass CheckConcurrency
          // without a refetch.
          LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
      }
    }

    /// <summary>
    /// A child update runs the same code as a root update; only the entry point differs.
    /// </summary>
    private void Child_Update()
    {
      DataPortal_Update();
    }

    /// <summary>
    /// A child insert runs the same code as a root insert, including the reload of the generated id
    /// and dates.
    /// </summary>
    private void Child_Insert()
    {
      DataPortal_Insert();
    }

    /// <summary>
    /// Deleting a child goes through DataPortal_DeleteSelf, so it gets the same concurrency check.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    private void Child_DeleteSelf()
    {
      DataPortal_DeleteSelf();
    }

    /// <summary>
    /// Deletes the row identified by this object's own ReturnCoreID.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    protected override void DataPortal_DeleteSelf()
    {
      Logger.Info("ReturnCore DataPortal_DeleteSelf");
      DataPortal_Delete(ReadProperty(ReturnCoreIDProperty));
    }

    /// <summary>
    /// CheckConcurrency compares the row against this instance's Crc32, so the instance must hold
    /// the checksum of the row being deleted for the delete to go ahead.
    /// </summary>
    [Transactional(TransactionalTypes.TransactionScope)]
    private void DataPortal_Delete(int criteria)
    {
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        CheckConcurrency(criteria);
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnCoreDelete"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnCoreID", criteria));
          // Same row-count check, with the ReturnCoreDelete message.
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ReturnCoreDelete, this);
        }
      }
    }

    /// <summary>
    /// Optimistic concurrency check by content rather than by timestamp. It rereads the row into a
    /// new snapshot object whose Fetch computes a checksum, then compares that with this object's
    /// stored checksum. Example: this object was loaded with ReturnQuantity 5, and another session
    /// later saved 3. The snapshot's checksum is built over 3, so it normally differs from the
    /// stored one and a ConcurrencyException is thrown.
    /// </summary>
    private void CheckConcurrency(int returnCoreID)
    {
      ReturnCore current = null;
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnCoreGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnCoreID", returnCoreID));
          using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
            if (rdr.Read())
              current = new ReturnCore(rdr);
        }            
      }
      // No row for the id means it was deleted since this object was loaded, which is reported as
      // EntityNotExist rather than a checksum mismatch.
      if (Equals(current, null))
        throw new DataPortalException(String.Format(StringResources.EntityNotExist, "ReturnCore"), this);
      
      // The chained Equals(false) means the branch throws when the two checksums are not equal.
      if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
        throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "ReturnCore"), this);
    }

    #endregion

    #region Criteria

    /// <summary>
    /// Serializable so that the data portal can send it to wherever the fetch runs; its type
    /// selects the DataPortal_Fetch(Criteria) overload.
    /// </summary>
    [Serializable]
    private class Criteria
    {
      private readonly int _returnStatusID;
      private readonly int _returnCoreID;
      public int ReturnStatusID
      {
        get { return _returnStatusID; }
      }

      public int ReturnCoreID
      {
        get { return _returnCoreID; }
      }

      public Criteria(int returnCoreID, int returnStatusID)
      {
        _returnStatusID = returnStatusID;
        _returnCoreID = returnCoreID;
      }
    }

    /// <summary>
    /// A separate type just for the part issue id, so the data portal can tell this lookup apart
    /// from the ReturnCoreID lookup.
    /// </summary>
    [Serializable]
    private class PartIssueCriteria
    {
      private readonly int _partIssueID;
      public int PartIssueID
      {
        get { return _partIssueID; }
      }

      public PartIssueCriteria(int partIssueID)
      {
        _partIssueID = partIssueID;
      }
    }

    /// <summary>
    /// Runs Maint.DocumentNumberIsExists directly rather than through the data portal, so it
    /// executes wherever it is called. Any scalar result other than null, including a zero count or
    /// DBNull, returns true.
    /// </summary>
    public static bool DocumentExists(int documentID, bool isWorkOrder)
    {
      var result = false;
      
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.DocumentNumberIsExists"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", documentID));
          cmd.Parameters.Add(ctx.CreateParameter("@p_IsWorkOrder", isWorkOrder));
          var numberOfPurchaseOrders = cmd.ExecuteScalar();
          if (!Equals(numberOfPurchaseOrders, null))
            result = true;
        }
      }
      return result;
    }

		#region Is Exists


    /// <summary>
    /// The three IsExist overloads are told apart by their parameter types: (int) and (int, bool)
    /// look up by part issue, while (int, int) looks up by part id and return status. For example,
    /// IsExist(7, true) runs IsExistCommand and IsExist(7, 2) runs IsPartIssueExistCommand.
    /// </summary>
    public static bool IsExist(int partIssueID)
    {
      return DataPortal.Execute(new IsExistCommand(partIssueID)).IsExist;
    }

    public static bool IsExist(int partIssueID, bool includeAll)
    {
      return DataPortal.Execute(new IsExistCommand(partIssueID, includeAll)).IsExist;
    }

    public static bool IsExist(int partID, int returnStatusID)
    {
      return DataPortal.Execute(new IsPartIssueExistCommand(partID, returnStatusID)).IsExistpart;
    }

    /// <summary>
    /// Executed through the data portal; the object, including _isExist, is serialized back to the
    /// caller after DataPortal_Execute runs.
    /// </summary>
    [Serializable]
    private class IsExistCommand : CommandBase<IsExistCommand>
    {
      private readonly int? _partIssueID;
      private readonly bool _includeAll;
      private bool _isExist;

      public bool IsExist
      {
        get { return _isExist; }
      }
      
      public IsExistCommand(int partIssueID, bool includeAll)
      {
        _partIssueID = partIssueID;
        _includeAll = includeAll;
        _isExist = false;
      }

      public IsExistCommand(int partIssueID)
      {
        _partIssueID = partIssueID;
        _isExist = false;
      }

      protected override void DataPortal_Execute()
      {
        using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
        {
          using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnCoreGet"))
          {
            // Both constructors assign a plain int, so this condition is true for every instance
            // built here.
            if(_partIssueID.HasValue)
            {
              cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueID", _partIssueID));
              cmd.Parameters.Add(ctx.CreateParameter("@p_IncludeAll", _includeAll));
            }
            // Any non-null scalar from the procedure counts as a match.
            _isExist = (!Equals(cmd.ExecuteScalar(), null));
          }
        }
      }
    }

    /// <summary>
    /// Answers whether a return core exists for a part at a given return status, using the same
    /// procedure with different parameters.
    /// </summary>
    [Serializable]
    private class IsPartIssueExistCommand : CommandBase<IsPartIssueExistCommand>
    {
      private readonly int _partID;
      private bool _isPartIssueExist;
      private readonly int _returnStatusID;

      public bool IsExistpart
      {
        get { return _isPartIssueExist; }
      }

      public IsPartIssueExistCommand(int partID, int returnStatusID)
      {
        _partID = partID;
        _isPartIssueExist = false;
        _returnStatusID = returnStatusID;
      }

      protected override void DataPortal_Execute()
      {
        using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
        {
          using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnCoreGet"))
          {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", _partID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnStatusID", _returnStatusID));
            // As in IsExistCommand, a non-null scalar counts as a match.
            _isPartIssueExist = (!Equals(cmd.ExecuteScalar(), null));
          }
        }
      }
    }
    
    #endregion
    #endregion
    #region Misc

    /// <summary>
    /// Adds this return's quantity to the related parts issue's TotalReturnToVendorQty and saves
    /// that issue; nothing happens when PartIssueID is null. The WorkOrder status selects
    /// PartsIssue, and any other status value selects DirectChargePartsIssue. Example: an issue
    /// with a total of 4 and a ReturnQuantity of 2 ends with a total of 6.
    /// </summary>
    private void UpdatePartIssueQty()
    {
      if (ReadProperty(PartIssueIDProperty).HasValue)
      {
        if (ReadProperty(ReturnCorePartIssueStatusProperty) == (int)PartIssueStatus.WorkOrder)
        {
          var partIssue = Maintenance.PartsIssue.GetPartsIssue(ReadProperty(PartIssueIDProperty).Value);
          partIssue.TotalReturnToVendorQty += ReadProperty(ReturnQuantityProperty);
          // Saving goes through the parts issue's own business object, so its rules and
          // persistence apply to the changed total.
          partIssue.Save();
        }
        else
        {
          // Any status other than WorkOrder, including the default 0 that
          // ReturnCorePartIssueStatus holds when never set, uses the direct-charge parts issue.
          var partIssue = Maintenance.DirectChargePartsIssue.GetPartsIssue(ReadProperty(PartIssueIDProperty).Value);
          partIssue.TotalReturnToVendorQty += ReadProperty(ReturnQuantityProperty);
          partIssue.Save();
        }
      }
    }

    #endregion
  }
}
