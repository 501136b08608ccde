/*
 * Read-only CSLA object for one parts issue record, filled through the DataPortal from stored
 * procedures and then exposed only through getters. GetInfo(int) and GetInfo with IsChildCriteria
 * both run Maint.PartsIssueGet and call Fetch, while GetInfoForWebService runs
 * WebService.PartsIssueGet and calls FetchWebService alone. Fetch always runs FetchWebService
 * first, so the web-service object carries only the shared core columns and leaves the rest at
 * their defaults. Static helpers run small command objects on the portal: one returns the last
 * issue transaction for a part, and the other looks up a parts issue ID from part, repair and
 * document.
 */
using System;
using System.Text;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
  /// <summary>
  /// Every public property here has a getter only, or a private setter, so values enter solely
  /// through LoadProperty in the fetch methods and stay fixed after loading.
  /// </summary>
  [Serializable()]
  public class PartsIssueInfo : ReadOnlyBase<PartsIssueInfo>
  {
    #region Properties

    /// <summary>
    /// Properties registered with an explicit name string are looked up by that string, while the
    /// lambda form below takes the name from the property itself.
    /// </summary>
    private static readonly PropertyInfo<int> PartsIssueIDProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<int>("PartsIssueID", "Parts Issue ID"));
    public int PartsIssueID
    {
      get
      {
        return GetProperty(PartsIssueIDProperty);
      }
    }

    private static readonly PropertyInfo<int> PartsIDProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<int>("PartsID", "Parts ID"));
    public int PartsID
    {
      get
      {
        return GetProperty(PartsIDProperty);
      }
    }

    private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<string>("PartNumber", "Part Number"));
    public string PartNumber
    {
      get
      {
        return GetProperty(PartNumberProperty);
      }
    }

    private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<string>("PartName", "Part Name"));
    public string PartName
    {
      get
      {
        return GetProperty(PartNameProperty);
      }
    }

    /// <summary>
    /// Loaded in FetchWebService, so it is set on both read paths.
    /// </summary>
    private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
    public string Storeroom
    {
      get
      {
        return GetProperty(StoreroomProperty);
      }
    }

    private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<int>("RepairID", "Repair ID"));
    public int RepairID
    {
      get
      {
        return GetProperty(RepairIDProperty);
      }
    }

    private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<decimal>("Qty", "Quantity"));
    /// <summary>
    /// Gross issued quantity, and the base from which NetIssuedQty subtracts the returned amounts.
    /// </summary>
    public decimal Qty 
    { 
      get
      {
        return GetProperty(QtyProperty);
      }
    }

    /// <summary>
    /// Set only by Fetch, so an object from GetInfoForWebService keeps the decimal default of 0
    /// here.
    /// </summary>
    private static readonly PropertyInfo<decimal> AvailableQtyProperty = RegisterProperty<decimal>(c => c.AvailableQty);
    public decimal AvailableQty
    {
      get
      {
        return GetProperty(AvailableQtyProperty);
      }
    }

    /// <summary>
    /// Nullable because Fetch reads it with GetNullableInt32, so a database null stays null instead
    /// of becoming 0.
    /// </summary>
    private static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<int?>("TechnicianID", "Technician ID"));
    public int? TechnicianID
    {
      get
      {
        return GetProperty(TechnicianIDProperty);
      }
    }

    private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));
    /// <summary>
    /// Stored as read from the reader and passed through Function.ToLocalTime on each get, so the
    /// conversion runs on every access rather than once at load.
    /// </summary>
    public DateTime TransactionDate
    {
      get
      {
        return Function.ToLocalTime(GetProperty(TransactionDateProperty));
      }
    }

    private static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<int>("MaintShopID", "Maint Shop ID"));
    public int MaintShopID
    {
      get
      {
        return GetProperty(MaintShopIDProperty);
      }
    }

    private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<decimal>("TaxCost", "Tax Cost"));
    public decimal TaxCost
    {
      get
      {
        return GetProperty(TaxCostProperty);
      }
    }

    private static readonly PropertyInfo<decimal> ShippingCostProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<decimal>("ShippingCost", "Shipping Cost"));
    public decimal ShippingCost
    {
      get
      {
        return GetProperty(ShippingCostProperty);
      }
    }

    private static readonly PropertyInfo<decimal> UnitCostProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<decimal>("UnitCost", "Unit Cost"));
    public decimal UnitCost
    {
      get
      {
        return GetProperty(UnitCostProperty);
      }
    }

    private static readonly PropertyInfo<decimal> MarkupProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<decimal>("Markup", "Markup"));
    public decimal Markup
    {
      get
      {
        return GetProperty(MarkupProperty);
      }
    }

    /// <summary>
    /// Public, unlike most registrations here, so code outside the class can refer to this
    /// PropertyInfo directly.
    /// </summary>
    public static readonly PropertyInfo<bool> IsCostOverriddenProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<bool>("CostOverridden", "Cost Overridden"));
    public bool IsCostOverridden
    {
      get
      {
        return GetProperty(IsCostOverriddenProperty);
      }
    }

    private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
    public DateTime CreatedDate
    {
      get
      {
        // Same read-time conversion as TransactionDate; the raw loaded value is never converted in
        // place.
        return Function.ToLocalTime(GetProperty(CreatedDateProperty));
      }
    }

    private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
    public DateTime ModifiedDate
    {
      get
      {
        return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
      }
    }

    private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
    public int CreatedUserID
    {
      get
      {
        return GetProperty(CreatedUserIDProperty);
      }
    }

    private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
    public int ModifiedUserID
    {
      get
      {
        return GetProperty(ModifiedUserIDProperty);
      }
    }

    /// <summary>
    /// Protected static registrations such as this one are visible to derived types as well as to
    /// this class.
    /// </summary>
    protected static readonly PropertyInfo<bool> IsBilledProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<bool>("IsBilled", "Is Billed"));
    public bool IsBilled
    {
      get
      {
        return GetProperty(IsBilledProperty);
      }
    }

    protected static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<int>("DocumentID", "Document ID"));
    public int DocumentID
    {
      get
      {
        return GetProperty(DocumentIDProperty);
      }
    }

    protected static readonly PropertyInfo<int?> IssueWarrantyIDProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<int?>("IssueWarrantyID", "IssueWarranty ID"));
    public int? IssueWarrantyID
    {
      get
      {
        return GetProperty(IssueWarrantyIDProperty);
      }
    }

    private static readonly PropertyInfo<int?> StatementIDProperty = RegisterProperty<int?>(c => c.StatementID);
    public int? StatementID
    {
      get
      {
        return GetProperty(StatementIDProperty);
      }
    }

    private static readonly PropertyInfo<decimal> ReturnToInventoryQtyProperty = RegisterProperty<decimal>(c => c.ReturnToInventoryQty);
    public decimal ReturnToInventoryQty
    {
      get
      {
        return GetProperty(ReturnToInventoryQtyProperty);
      }
    }

    private static readonly PropertyInfo<decimal> ReturnToVendorQtyProperty = RegisterProperty<decimal>(c => c.ReturnToVendorQty);
    public decimal ReturnToVendorQty
    {
      get
      {
        return GetProperty(ReturnToVendorQtyProperty);
      }
    }

    /// <summary>
    /// Loaded as a raw integer in FetchWebService with no mapping applied.
    /// </summary>
    protected static readonly PropertyInfo<int> PartIssueStatusProperty = RegisterProperty<int>(c => c.PartIssueStatus);
    public int PartIssueStatus
    {
      get
      {
        return GetProperty(PartIssueStatusProperty);
      }
    }

    /// <summary>
    /// Not read from any column; FetchWebService computes it from Qty and the two return
    /// quantities.
    /// </summary>
    private static readonly PropertyInfo<decimal> NetIssuedQtyProperty = RegisterProperty<decimal>(c => c.NetIssuedQty);
    public decimal NetIssuedQty
    {
      get
      {
        return GetProperty(NetIssuedQtyProperty);
      }
    }

    protected static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(c => c.StoreroomDesc);
    public string StoreroomDesc
    {
      get
      {
        return GetProperty(StoreroomDescProperty);
      }
    }

    /// <summary>
    /// Loaded only when Fetch runs with isChild true; in any other case the property is never
    /// loaded.
    /// </summary>
    private static readonly PropertyInfo<PartIssueOtherChargeInfoList> PartIssueOtherChargeInfoListProperty = RegisterProperty<PartIssueOtherChargeInfoList>(c => c.PartIssueOtherChargeInfoList);
    public PartIssueOtherChargeInfoList PartIssueOtherChargeInfoList
    {
      get
      {
        return GetProperty(PartIssueOtherChargeInfoListProperty);
      }
    }

    protected static readonly PropertyInfo<int?> PartRequestIDProperty = RegisterProperty(typeof(PartsIssueInfo), new PropertyInfo<int?>("PartRequestID", "Part Request ID"));
    public int? PartRequestID
    {
      get
      {
        return GetProperty(PartRequestIDProperty);
      }
    }

    /// <summary>
    /// Read with GetNullableString, so it can be null when the column is null.
    /// </summary>
    public static readonly PropertyInfo<String> FirstNameProperty = RegisterProperty<String>(c => c.FirstName);
    public String FirstName
    {
      get
      {
        return GetProperty(FirstNameProperty);
      }
      private set { LoadProperty(FirstNameProperty, value); }
    }

    public static readonly PropertyInfo<String> LastNameProperty = RegisterProperty<String>(c => c.LastName);
    public String LastName
    {
      get
      {
        return GetProperty(LastNameProperty);
      }
      private set { LoadProperty(LastNameProperty, value); }
    }

    /// <summary>
    /// Built once in Fetch from the two name parts joined by a space, and not rebuilt later because
    /// both setters are private.
    /// </summary>
    public static readonly PropertyInfo<String> FullNameProperty = RegisterProperty<String>(c => c.FullName);
    public String FullName
    {
      get
      {
        return GetProperty(FullNameProperty);
      }
      private set { LoadProperty(FullNameProperty, value); }
    }

    #endregion  // Properties

    #region Factory Methods

    /// <summary>
    /// Private so callers must go through the static factories, while the DataPortal can still
    /// create the instance before it calls DataPortal_Fetch.
    /// </summary>
    private PartsIssueInfo()
    { /* Require use of factory methods */ }

    /// <summary>
    /// Lets a caller that already has a positioned reader build an instance from the current row.
    /// It passes isChild true, so each object made this way also runs its own GetInfoList query.
    /// </summary>
    internal PartsIssueInfo(NullableDataReader rdr)
    {
      Fetch(rdr, true);
    }

    /// <summary>
    /// Returns true unconditionally, so the SecurityException branches in the factories below
    /// cannot be reached as written.
    /// </summary>
    public static bool CanGetObject()
    {
      return true;
    }

    /// <summary>
    /// The DataPortal matches the int argument to DataPortal_Fetch(int), which throws
    /// DataPortalException when the procedure returns no row.
    /// </summary>
    public static PartsIssueInfo GetInfo(int partsIssueID)
    {
      if (!CanGetObject())
      {
        throw new System.Security.SecurityException(
        string.Format(ExceptionResources.ObjectViewNotAllowed, "PartsIssueInfo"));
      }

      return DataPortal.Fetch<PartsIssueInfo>(partsIssueID);
    }

    /// <summary>
    /// isLegacy defaults to true and then behaves like GetInfo(int) for missing rows. Passing false
    /// makes a missing row return an object whose properties are all defaults, for example
    /// PartsIssueID 0, rather than throwing.
    /// </summary>
    public static PartsIssueInfo GetInfo(int partsIssueID, bool isChild, bool isLegacy = true)
    {
      if (!CanGetObject())
      {
        throw new System.Security.SecurityException(
        string.Format(ExceptionResources.ObjectViewNotAllowed, "PartsIssueInfo"));
      }

      return DataPortal.Fetch<PartsIssueInfo>(new IsChildCriteria(partsIssueID, isChild, isLegacy));
    }

    /// <summary>
    /// Looks the record up by part, repair and document instead of by issue ID, and fills only the
    /// FetchWebService subset of properties.
    /// </summary>
    public static PartsIssueInfo GetInfoForWebService(int partID, int repairID, int documentID)
    {
      if (!CanGetObject())
      {
        throw new System.Security.SecurityException(
        string.Format(ExceptionResources.ObjectViewNotAllowed, "PartsIssueInfo"));
      }

      return DataPortal.Fetch<PartsIssueInfo>(new Criteria(partID, repairID, documentID));
    }

    /// <summary>
    /// Only the first row is consumed; any further rows from the procedure are ignored. The child
    /// charge list is always loaded on this path.
    /// </summary>
    private void DataPortal_Fetch(int criteria)
    {
      using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartsIssueGet"))
        {
          cmd.Parameters.Add(mgr.CreateParameter("@p_PartsIssueID", criteria));
          using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (rdr.Read())
            {
              Fetch(rdr, true);
            }
            else
            {
              throw new DataPortalException(ExceptionResources.PartsIssueInfoGet, this);
            }
          }
        }
      }
    }

    /// <summary>
    /// Same query as the int overload, but the caller chooses whether the charge list is loaded and
    /// how a missing row is handled.
    /// </summary>
    private void DataPortal_Fetch(IsChildCriteria criteria)
    {
      using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartsIssueGet"))
        {
          cmd.Parameters.Add(mgr.CreateParameter("@p_PartsIssueID", criteria.PartsIssueID));
          using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (rdr.Read())
            {
              Fetch(rdr, criteria.IsChild);
              // Returning here keeps a found row from reaching the missing-row handling below.
              return;
            }

            // With IsLegacy true a missing row is an error, as in the int overload; with false the
            // method returns and the object is left unfilled.
            if (criteria.IsLegacy)
            {
              throw new DataPortalException(ExceptionResources.PartsIssueInfoGet, this);
            }
            else
            {
              //return normally as the data does not exists for isLegacy = false
              return;
            }
          }
        }
      }
    }

    /// <summary>
    /// Sends three keys to a different procedure, and only the first returned row is read.
    /// </summary>
    private void DataPortal_Fetch(Criteria criteria)
    {
      using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.PartsIssueGet"))
        {
          cmd.Parameters.Add(mgr.CreateParameter("@p_PartID", criteria.PartID));
          cmd.Parameters.Add(mgr.CreateParameter("@p_RepairID", criteria.RepairID));
          cmd.Parameters.Add(mgr.CreateParameter("@p_DocumentID", criteria.DocumentID));
          using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (rdr.Read())
            {
              FetchWebService(rdr);
            }
            else
            {
              throw new DataPortalException(ExceptionResources.PartsIssueInfoGet, this);
            }
          }
        }
      }
    }

    /// <summary>
    /// Loads the columns both procedures return. Some column names differ from the property names,
    /// for example PartID goes into PartsID and ReturnToInventory into ReturnToInventoryQty.
    /// </summary>
    private void FetchWebService(NullableDataReader rdr)
    {
      LoadProperty(PartsIssueIDProperty, rdr.GetInt32("PartsIssueID"));
      LoadProperty(PartsIDProperty, rdr.GetInt32("PartID"));
      LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
      LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
      LoadProperty(UnitCostProperty, rdr.GetDecimal("UnitCost"));
      LoadProperty(TaxCostProperty, rdr.GetDecimal("TaxCost"));
      LoadProperty(ShippingCostProperty, rdr.GetDecimal("ShippingCost"));
      LoadProperty(PartIssueStatusProperty, rdr.GetInt32("PartIssueStatus"));
      LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
      LoadProperty(QtyProperty, rdr.GetDecimal("Qty"));
      LoadProperty(ReturnToInventoryQtyProperty, rdr.GetDecimal("ReturnToInventory"));
      LoadProperty(ReturnToVendorQtyProperty, rdr.GetDecimal("ReturnToVendor"));
      // Must run after the three quantities above are loaded, because it reads them back with
      // ReadProperty. For example, Qty 10, ReturnToInventory 3 and ReturnToVendor 2 give
      // NetIssuedQty 10 - (3 + 2) = 5.
      LoadProperty<decimal>(NetIssuedQtyProperty, ReadProperty<decimal>(QtyProperty) - (ReadProperty<decimal>(ReturnToInventoryQtyProperty) + ReadProperty<decimal>(ReturnToVendorQtyProperty)));
    }

    /// <summary>
    /// Calls FetchWebService first, so any reader passed here must also supply every core column
    /// that method reads, alongside the extra ones below.
    /// </summary>
    private void Fetch(NullableDataReader rdr, bool isChild)
    {
      FetchWebService(rdr);
      LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
      LoadProperty(PartNameProperty, rdr.GetString("PartName"));
      LoadProperty(PartNumberProperty, rdr.GetString("PartNumber"));
      // These nullable ID columns use GetNullableInt32 and keep null, while the plain GetInt32
      // columns have no null handling here.
      LoadProperty(TechnicianIDProperty, rdr.GetNullableInt32("TechnicianID"));
      LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
      LoadProperty(MarkupProperty, rdr.GetDecimal("Markup"));
      LoadProperty(IsCostOverriddenProperty, rdr.GetBoolean("IsCostOverridden"));
      LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
      LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
      LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
      LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
      LoadProperty(IsBilledProperty, rdr.GetBoolean("IsBilled"));
      LoadProperty(IssueWarrantyIDProperty, rdr.GetNullableInt32("IssueWarrantyID"));
      LoadProperty(StatementIDProperty, rdr.GetNullableInt32("StatementID"));
      LoadProperty(StoreroomDescProperty, rdr.GetString("StoreroomDesc"));
      LoadProperty(AvailableQtyProperty, rdr.GetDecimal("AvailableQty"));
      LoadProperty(PartRequestIDProperty, rdr.GetNullableInt32("PartRequestID"));

      // Both name parts must be loaded before FullName, which reads them back.
      LoadProperty(FirstNameProperty, rdr.GetNullableString("FirstName"));
      LoadProperty(LastNameProperty, rdr.GetNullableString("LastName"));
      // string.Format writes a null argument as an empty string, so FirstName null and LastName
      // "Lee" give " Lee", and two nulls give a single space.
      LoadProperty(FullNameProperty, string.Format("{0} {1}", this.ReadProperty(FirstNameProperty), this.ReadProperty(LastNameProperty)));

      // Loading the charge list makes a further data call for each object, which is why callers
      // can turn it off through IsChildCriteria.
      if (isChild)
      {
        // Keyed by the PartsIssueID already loaded in FetchWebService, so this step has to come
        // after that call.
        LoadProperty<PartIssueOtherChargeInfoList>(PartIssueOtherChargeInfoListProperty, PartIssueOtherChargeInfoList.GetInfoList(ReadProperty(PartsIssueIDProperty)));
      }
    }

    /// <summary>
    /// Serializable so it can travel across the DataPortal. Its type is also what routes the call
    /// to DataPortal_Fetch(Criteria).
    /// </summary>
    [Serializable()]
    private class Criteria
    {
      private readonly int _partID;
      private readonly int _repairID;
      private readonly int _documentID;
      public int PartID
      {
        get
        {
          return _partID;
        }
      }
      public int RepairID
      {
        get
        {
          return _repairID;
        }
      }
      public int DocumentID
      {
        get
        {
          return _documentID;
        }
      }
      public Criteria(int partID, int repairID, int documentID)
      {
        this._partID = partID;
        this._repairID = repairID;
        this._documentID = documentID;
      }
    }

    /// <summary>
    /// Carries the issue ID together with the two flags that DataPortal_Fetch(IsChildCriteria)
    /// checks. It is serializable for the same reason as Criteria.
    /// </summary>
    [Serializable()]
    private class IsChildCriteria
    {
      private readonly int _partsIssueID;
      private readonly bool _isChild;
      private bool _isLegacy;
      public int PartsIssueID
      {
        get
        {
          return _partsIssueID;
        }
      }
      public bool IsChild
      {
        get
        {
          return _isChild;
        }
      }
      public bool IsLegacy
      {
        get
        {
          return _isLegacy;
        }
      }
      public IsChildCriteria(int partsIssueID, bool isChild, bool isLegacy)
      {
        this._partsIssueID = partsIssueID;
        this._isChild = isChild;
        this._isLegacy = isLegacy;
      }
    }
    #endregion  // Factory Methods
    #region Get Last Transaction

    /// <summary>
    /// All three ref arguments are overwritten even when no transaction exists. In that case
    /// documentID and qty become 0, transactionDate becomes default(DateTime), and the method
    /// returns false, so any value the caller passed in is lost.
    /// </summary>
    public static bool GetLastTransaction(int partID, ref int documentID, ref DateTime transactionDate, ref decimal qty)
    {
      var cmd = DataPortal.Execute(new GetLastTransactionCommand(partID));
      documentID = cmd.DocumentID;
      transactionDate = cmd.TransactionDate;
      qty = cmd.Qty;
      return cmd.Result;
    }

    /// <summary>
    /// Filled on the data portal side in DataPortal_Execute. DataPortal.Execute hands back the
    /// executed command, whose getters then expose the results to the static wrappers.
    /// </summary>
    [Serializable()]
    private class GetLastTransactionCommand : CommandBase<GetLastTransactionCommand>
    {
      private readonly int _partID;
      /// <summary>
      /// Stays false unless a row is read, so it is the only reliable sign that the other fields
      /// hold real data.
      /// </summary>
      private bool _result;
      private DateTime _transactionDate;
      private int _documentID;
      private decimal _qty;
      /// <summary>
      /// Exposed only through the unitPrice overload of GetLastTransaction, and read from the
      /// UnitCost column.
      /// </summary>
      private decimal _unitPrice;

      public bool Result
      {
        get
        {
          return _result;
        }
      }

      public DateTime TransactionDate
      {
        get
        {
          return _transactionDate;
        }
      }

      public int DocumentID
      {
        get
        {
          return _documentID;
        }
      }

      public decimal Qty
      {
        get
        {
          return _qty;
        }
      }

      public decimal UnitPrice
      {
        get
        {
          return _unitPrice;
        }
      }

      public GetLastTransactionCommand(int partID)
      {
        _partID = partID;
      }

      protected override void DataPortal_Execute()
      {
        using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
        {
          // Only the part ID is sent. How the procedure picks the last transaction is decided in
          // the procedure and not here.
          using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.LastPartsIssueTransactionGet"))
          {
            cmd.Parameters.Add(mgr.CreateParameter("@p_PartID", _partID));
            using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
            {
              // Only the first row is read. When there is none, every result field keeps its
              // default and _result stays false.
              if (rdr.Read())
              {
                // The date is converted once at load here, unlike the info object's getters, which
                // convert on every read.
                this._transactionDate = Function.ToLocalTime(rdr.GetDateTime("TransactionDate"));
                this._documentID = rdr.GetInt32("DocumentID");
                this._qty = rdr.GetDecimal("Qty");
                this._unitPrice = rdr.GetDecimal("UnitCost");
                this._result = true;

              }
            }
          }
        }
      }


    }

    /// <summary>
    /// Runs the same command as the other overload but returns only the unit cost. unitPrice is set
    /// to 0 when no transaction is found, and the method returns false.
    /// </summary>
    public static bool GetLastTransaction(int partID, ref decimal unitPrice)
    {
      var crit = new GetLastTransactionCommand(partID);
      var cmd = DataPortal.Execute(crit);
      unitPrice = cmd.UnitPrice;
      return cmd.Result;
    }

    #endregion
    #region Subpart Code

    /// <summary>
    /// The transaction date narrows the lookup when one part, repair and document combination may
    /// match more than one issue.
    /// </summary>
    public static int GetPartIssueID(int partID, int repairID, int documentID, DateTime partIssueTransactionDate)
    {
      var crit = new GetPartIssueIDCommand(partID, repairID, documentID, partIssueTransactionDate);
      var cmd = DataPortal.Execute(crit);
      return cmd.PartIssueID;
    }

    public static int GetPartIssueID(int partID, int repairID, int documentID)
    {
      var crit = new GetPartIssueIDCommand(partID, repairID, documentID, null);
      var cmd = DataPortal.Execute(crit);
      return cmd.PartIssueID;
    }

    [Serializable()]
    private class GetPartIssueIDCommand : CommandBase<GetPartIssueIDCommand>
    {
      private readonly int _partID;
      private readonly int _repairID;
      private readonly int _documentID;
      /// <summary>
      /// Nullable so that one command class serves both GetPartIssueID overloads.
      /// </summary>
      private readonly DateTime? _partIssueTransactionDate;
      /// <summary>
      /// Left at 0 when nothing is found, so callers receive 0 rather than an exception.
      /// </summary>
      private int _partIssueID;

      public int PartIssueID
      {
        get
        {
          return _partIssueID;
        }
      }

      public GetPartIssueIDCommand(int partID, int repairID, int documentID, DateTime? partIssueTransactionDate)
      {
        this._partID = partID;
        this._repairID = repairID;
        this._documentID = documentID;
        this._partIssueTransactionDate = partIssueTransactionDate;
      }

      protected override void DataPortal_Execute()
      {
        using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
        {
          using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartIssueIDGet"))
          {
            cmd.Parameters.Add(mgr.CreateParameter("@p_partID", _partID));
            cmd.Parameters.Add(mgr.CreateParameter("@p_repairID", _repairID));
            cmd.Parameters.Add(mgr.CreateParameter("@p_documentID", _documentID));
            cmd.Parameters.Add(mgr.CreateParameter("@p_TransactionDate", _partIssueTransactionDate));
            // ExecuteScalar returns the first column of the first row, or null when there are no
            // rows. A database null comes back as DBNull.Value, so both cases must be tested.
            var result = cmd.ExecuteScalar();
            if (result != null && result != DBNull.Value)
            {
              // Convert.ToInt32 accepts any numeric type the procedure returns, such as a long or
              // a decimal, and would throw on a value outside the int range.
              _partIssueID = Convert.ToInt32(result);
            }
          }
        }
      }


    }
    #endregion
  }
}
