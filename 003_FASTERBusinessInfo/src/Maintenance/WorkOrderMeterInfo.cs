/*
 * Represents one meter reading attached to a work order document as a read-only CSLA object,
 * carrying the reading values, limits, validity and override flags, department, offset and audit
 * fields. WorkOrderMeterInfoList obtains instances by calling the internal reader constructor for
 * each row, and Fetch then copies the current row into the registered properties. The properties
 * expose getters only, so once loaded the values cannot be changed from outside. The date
 * properties are converted through Function.ToLocalTime each time they are read.
 */
using System;
using System.Data;
using System.ComponentModel;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
  [Serializable()]
  public class WorkOrderMeterInfo : ReadOnlyBase<WorkOrderMeterInfo>
  {
    /// <summary>
    /// The identity joins the document and meter transaction IDs, so document 40 with transaction
    /// 913 gives "40:913".
    /// </summary>
    protected override object GetIdValue()
    {
      return string.Format("{0}:{1}", this.DocumentID, this.MeterTransactionID);
    }
    #region # Business Properties and Methods #

    #region # Properties #
    /// <summary>
    /// Properties are registered against the type with an explicit name and a display name; their
    /// backing values are filled only by LoadProperty in Fetch.
    /// </summary>
    private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<int>("DocumentID", "DocumentID"));
    public int DocumentID
    {
      get { return GetProperty(DocumentIDProperty); }
    }
    private static readonly PropertyInfo<int> MeterTransactionIDProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<int>("Meter Transaction ID", "Meter Transaction ID"));
    public int MeterTransactionID
    {
      get { return GetProperty(MeterTransactionIDProperty); }
    }
    private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<int>("MeterTypeID", "MeterTypeID"));
    public int MeterTypeID
    {
      get { return GetProperty(MeterTypeIDProperty); }
    }
    private static readonly PropertyInfo<int> ReadingProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<int>("Reading", "Reading"));
    public int Reading
    {
      get { return GetProperty(ReadingProperty); }
    }
    private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<string>("MeterDesc", "Meter Description"));
    public string MeterDesc
    {
      get { return GetProperty(MeterDescProperty); }
    }
    private static readonly PropertyInfo<int> ActualReadingProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<int>("ActualReading", "Actual Reading"));
    public int ActualReading
    {
      get { return GetProperty(ActualReadingProperty); }
    }
    private static readonly PropertyInfo<int> MaxLimitProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<int>("MaxLimit", "Max Limit"));
    public int MaxLimit
    {
      get { return GetProperty(MaxLimitProperty); }
    }
    private static readonly PropertyInfo<int> AssetMeterIDProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<int>("AssetMeterID", "Asset Meter ID"));
    public int AssetMeterID
    {
      get { return GetProperty(AssetMeterIDProperty); }
    }
    private static readonly PropertyInfo<int> NewReadingProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<int>("NewReading", "New Reading"));
    public int NewReading
    {
      get { return GetProperty(NewReadingProperty); }
    }
    private static readonly PropertyInfo<int> MeterSourceIDProperty = RegisterProperty(typeof(WorkOrderMeterInfo), new PropertyInfo<int>("MeterSourceID", "MeterSource ID"));
    public int MeterSourceID
    {
      get { return GetProperty(MeterSourceIDProperty); }
    }
    private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));
    public DateTime TransactionDate
    {
      // The raw value from the row is stored unchanged and converted on every get, so repeated
      // reads call Function.ToLocalTime again instead of caching a converted value.
      get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
    }
    private static readonly PropertyInfo<bool> IsValidProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<bool>("IsValid", "Is Valid"));
    public bool IsValid
    {
      get { return GetProperty(IsValidProperty); }
    }
    private static readonly PropertyInfo<bool> IsOverrideProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<bool>("IsOverride", "Is Override"));
    public bool IsOverride
    {
      get { return GetProperty(IsOverrideProperty); }
    }
    private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<int>("DepartmentID", "DepartmentID"));
    public int DepartmentID
    {
      get { return GetProperty(DepartmentIDProperty); }
    }
    private static readonly PropertyInfo<int> OffsetProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<int>("Offset", "Offset"));
    public int Offset
    {
      get { return GetProperty(OffsetProperty); }
    }
    private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
    public DateTime CreatedDate
    {
      get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
    }
    private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
    public DateTime ModifiedDate
    {
      get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
    }
    private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<int>("CreatedUserID", "Created User ID"));
    public int CreatedUserID
    {
      get { return GetProperty(CreatedUserIDProperty); }
    }
    private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty(typeof(WorkOrderMeterInfo),new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
    public int ModifiedUserID
    {
      get { return GetProperty(ModifiedUserIDProperty); }
    }
    #endregion

    #region # Validation Rules #
    #endregion

    #region # Authorization Rules #
    private static void AddObjectAuthorizationRules()
    {
    }
    #endregion

    #region # Factory Methods #
    /// <summary>
    /// Always returns true, so any caller consulting it is never refused.
    /// </summary>
    public static bool CanGetObject()
    {
      return true;
    } 
    #endregion

    #region # Constructors #
    /// <summary>
    /// Private, so code outside the class has to go through the reader constructor.
    /// </summary>
    private WorkOrderMeterInfo() { }

    /// <summary>
    /// Builds the item from the reader's current row; the caller positions and owns the reader, as
    /// WorkOrderMeterInfoList does in its read loop.
    /// </summary>
    internal WorkOrderMeterInfo(NullableDataReader rdr)
    {
      Fetch(rdr);
    }
    #endregion

    #region # Data Access Portal #
    private void Fetch(NullableDataReader rdr)
    {

      // Each value comes from a named column of the current row, read with a non-nullable getter,
      // so the Maint.WorkOrderMeterGet result set has to supply every column named below.
      LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
      LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
      LoadProperty(MeterTransactionIDProperty, rdr.GetInt32("MeterTransactionID"));
      LoadProperty(MeterDescProperty, rdr.GetString("MeterDesc"));
      LoadProperty(ReadingProperty, rdr.GetInt32("Reading"));
      LoadProperty(ActualReadingProperty, rdr.GetInt32("ActualReading"));
      LoadProperty(MaxLimitProperty, rdr.GetInt32("MaxLimit"));
      // AssetMeterID is filled from the column named MeterID, not from a column with the same name
      // as the property.
      LoadProperty(AssetMeterIDProperty, rdr.GetInt32("MeterID"));
      // NewReading is loaded from the same Reading column as Reading, so both hold the same number
      // right after a fetch; with a stored reading of 15200, both properties return 15200.
      LoadProperty(NewReadingProperty, rdr.GetInt32("Reading"));
      LoadProperty(MeterTransactionIDProperty, rdr.GetInt32("MeterTransactionID"));
      LoadProperty(MeterSourceIDProperty, rdr.GetInt32("MeterSourceID"));
      // Dates are stored as read here; the conversion through Function.ToLocalTime happens later,
      // in the property getters.
      LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
      // IsValid and IsOverride come straight from the row's own columns; nothing in this class
      // compares Reading with MaxLimit to derive them.
      LoadProperty(IsValidProperty, rdr.GetBoolean("IsValid"));
      LoadProperty(IsOverrideProperty, rdr.GetBoolean("IsOverride"));
      LoadProperty(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
      LoadProperty(OffsetProperty, rdr.GetInt32("Offset"));
      LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
      LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
      // User IDs are read as plain ints, so these columns are expected to hold a value on every
      // row.
      LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
      LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
    } 
    #endregion
    #endregion
  }
}
