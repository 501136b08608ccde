/*
 * Holds one asset acquisition record (dates, costs, purchase order, vendor, acquire type) as a
 * CSLA child object that is either loaded from a data reader row or created empty through the data
 * portal. A row-based object is marked as an existing child, so a parent saves it and it starts
 * out not new. Setters run the validation rules added in AddBusinessRules, and the date properties
 * pass through Function conversions on both get and set. Insert writes the stored values through
 * the faster.AssetAcquireInsert procedure, taking the asset ID from its caller and the user name
 * from the CSLA application context.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Core;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Business.Inventory;

namespace FASTER.Business.Asset
{

  #region Asset Acquire

  [Serializable]
  public class IncomingAssetAcquire : BusinessBase<IncomingAssetAcquire>
  {

    #region Property Info

    /// <summary>
    /// AssetID is also the value GetIdValue returns, but Insert does not send it; the row's asset
    /// comes from Insert's argument.
    /// </summary>
    private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(IncomingAssetAcquire), new PropertyInfo<int>("AssetID", "Asset ID"));
    private static readonly PropertyInfo<int> AcquisitionIDProperty = RegisterProperty<int>(typeof(IncomingAssetAcquire), new PropertyInfo<int>("AcquisitionID", "Acquisition ID"));
    private static readonly PropertyInfo<DateTime?> AcquireDateProperty = RegisterProperty<DateTime?>(typeof(IncomingAssetAcquire), new PropertyInfo<DateTime?>("AcquireDate", "Acquire Date"));
    private static readonly PropertyInfo<DateTime?> InServiceDateProperty = RegisterProperty<DateTime?>(typeof(IncomingAssetAcquire), new PropertyInfo<DateTime?>("InServiceDate", "In Service Date"));
    private static readonly PropertyInfo<decimal> AcquireCostProperty = RegisterProperty<decimal>(typeof(IncomingAssetAcquire), new PropertyInfo<decimal>("AcquireCost", "Acquire Cost"));
    private static readonly PropertyInfo<decimal> AcquireCapitalizedCostProperty = RegisterProperty<decimal>(typeof(IncomingAssetAcquire), new PropertyInfo<decimal>("AcquireCapitalizedCost", "Acquire Capitalized Cost"));
    private static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(typeof(IncomingAssetAcquire), new PropertyInfo<int?>("PurchaseOrderID", "Purchase Order ID"));
    /// <summary>
    /// The purchase order number and description, vendor name and code, and acquire type text come
    /// with a loaded row, but Insert sends only the matching ID properties.
    /// </summary>
    private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(typeof(IncomingAssetAcquire), new PropertyInfo<string>("PurchaseOrderNumber", "Purchase Order Number"));
    private static readonly PropertyInfo<string> PurchaseOrderDescProperty = RegisterProperty<string>(typeof(IncomingAssetAcquire), new PropertyInfo<string>("PurchaseOrderDesc", "Purchase Order Description"));
    private static readonly PropertyInfo<string> AcquireTitleProperty = RegisterProperty<string>(typeof(IncomingAssetAcquire), new PropertyInfo<string>("AcquireTitle", "Acquire Title"));
    private static readonly PropertyInfo<int?> AcquireTypeIDProperty = RegisterProperty<int?>(typeof(IncomingAssetAcquire), new PropertyInfo<int?>("AcquireTypeID", "Acquire Type ID"));
    private static readonly PropertyInfo<string> AcquireTypeProperty = RegisterProperty<string>(typeof(IncomingAssetAcquire), new PropertyInfo<string>("AcquireType", "Acquire Type"));
    private static readonly PropertyInfo<int?> VendorIDProperty = RegisterProperty<int?>(typeof(IncomingAssetAcquire), new PropertyInfo<int?>("VendorID", "Vendor ID"));
    private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(IncomingAssetAcquire), new PropertyInfo<string>("VendorName", "Vendor Name"));
    private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(IncomingAssetAcquire), new PropertyInfo<string>("VendorCode", "Vendor Code"));
    private static readonly PropertyInfo<string> VendorDescProperty = RegisterProperty<string>(typeof(IncomingAssetAcquire), new PropertyInfo<string>("VendorDesc", "Vendor Description"));
    /// <summary>
    /// Registered by expression, so its name is taken from the AcquisitionNumber property and it
    /// has no separate display text like the others. It is loaded from the row but is not among
    /// Insert's parameters.
    /// </summary>
    private static readonly PropertyInfo<string> AcquisitionNumberProperty = RegisterProperty<string>(c => c.AcquisitionNumber);

    #endregion

    #region Properties

    public int AssetID
    {
      get { return GetProperty(AssetIDProperty); }
      set { SetProperty(AssetIDProperty, value); }
    }

    public int AcquisitionID
    {
      get { return GetProperty(AcquisitionIDProperty); }
      set { SetProperty(AcquisitionIDProperty, value); }
    }

    /// <summary>
    /// The getter passes the stored value through Function.ToLocalTime and the setter stores the
    /// result of Function.ToUtc. SetProperty therefore compares and marks dirty on the converted
    /// value. LoadProperty in the reader constructor skips the setter, so reader values are kept in
    /// stored form, and Insert sends that stored form through ReadProperty.
    /// </summary>
    public DateTime? AcquireDate
    {
      get { return Function.ToLocalTime(GetProperty(AcquireDateProperty)); }
      set { SetProperty(AcquireDateProperty, Function.ToUtc(value)); }
    }

    public DateTime? InServiceDate
    {
      get { return Function.ToLocalTime(GetProperty(InServiceDateProperty)); }
      set { SetProperty(InServiceDateProperty, Function.ToUtc(value)); }
    }

    public decimal AcquireCost
    {
      get { return GetProperty(AcquireCostProperty); }
      set { SetProperty(AcquireCostProperty, value); }
    }

    public decimal AcquireCapitalizedCost
    {
      get { return GetProperty(AcquireCapitalizedCostProperty); }
      set { SetProperty(AcquireCapitalizedCostProperty, value); }
    }

    public int? PurchaseOrderID
    {
      get { return GetProperty(PurchaseOrderIDProperty); }
      set { SetProperty(PurchaseOrderIDProperty, value); }
    }

    public string PurchaseOrderNumber
    {
      get { return GetProperty(PurchaseOrderNumberProperty); }
      set { SetProperty(PurchaseOrderNumberProperty, value); }
    }

    public string PurchaseOrderDesc
    {
      get { return GetProperty(PurchaseOrderDescProperty); }
      set { SetProperty(PurchaseOrderDescProperty, value); }
    }

    public string AcquireTitle
    {
      get { return GetProperty(AcquireTitleProperty); }
      set { SetProperty(AcquireTitleProperty, value); }
    }

    public int? AcquireTypeID
    {
      get { return GetProperty(AcquireTypeIDProperty); }
      set { SetProperty(AcquireTypeIDProperty, value); }
    }

    public string AcquireType
    {
      get { return GetProperty(AcquireTypeProperty); }
      set { SetProperty(AcquireTypeProperty, value); }
    }

    public int? VendorID
    {
      get { return GetProperty(VendorIDProperty); }
      set { SetProperty(VendorIDProperty, value); }
    }

    public string VendorName
    {
      get { return GetProperty(VendorNameProperty); }
      set { SetProperty(VendorNameProperty, value); }
    }

    public string VendorCode
    {
      get { return GetProperty(VendorCodeProperty); }
      set { SetProperty(VendorCodeProperty, value); }
    }

    public string VendorDesc
    {
      get { return GetProperty(VendorDescProperty); }
      set { SetProperty(VendorDescProperty, value); }
    }

    public string AcquisitionNumber
    {
      get { return GetProperty(AcquisitionNumberProperty); }
      set { SetProperty(AcquisitionNumberProperty, value); }
    }
    #endregion

    #region Business Methods

    /// <summary>
    /// Rules run when a property is set through SetProperty, not through LoadProperty. AcquireCost
    /// must lie within 0 to 9,999,999.99 inclusive, so -0.01 or 10,000,000 breaks a rule.
    /// PurchaseOrderNumber may hold at most 15 characters and AcquireTitle at most 20.
    /// AcquireCapitalizedCost has no range rule.
    /// </summary>
    protected override void AddBusinessRules()
    {
      base.AddBusinessRules();
      BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(AcquireCostProperty, 0));
      BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(AcquireCostProperty, 9999999.99m));
      BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(PurchaseOrderNumberProperty, 15));
      BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AcquireTitleProperty, 20));
    }

    /// <summary>
    /// Non-public, so new instances come from NewAssetAcquire through the data portal or from the
    /// reader constructor.
    /// </summary>
    private IncomingAssetAcquire() { }

    /// <summary>
    /// MarkAsChild ties saving to a parent object. MarkOld clears the new and dirty flags, so a row
    /// just read is not treated as an insert that is still pending.
    /// </summary>
    internal IncomingAssetAcquire(NullableDataReader rdr)
    {
      MarkAsChild();
      MarkOld();
      // The row's columns are those of faster.AssetAcquireGet, as AssetAcquire reads them.
      LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
      LoadProperty(AcquisitionIDProperty, rdr.GetInt32("AcquisitionID"));
      LoadProperty(AcquireDateProperty, rdr.GetNullableDateTime("AcquireDate"));
      LoadProperty(InServiceDateProperty, rdr.GetNullableDateTime("InServiceDate"));
      LoadProperty(AcquireCostProperty, rdr.GetDecimal("AcquireCost"));
      LoadProperty(AcquireCapitalizedCostProperty, rdr.GetDecimal("AcquireCapitalizedCost"));
      LoadProperty(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
      LoadProperty(PurchaseOrderNumberProperty, rdr.GetNullableString("PurchaseOrderNumber"));
      LoadProperty(PurchaseOrderDescProperty, rdr.GetNullableString("PurchaseOrderDesc"));
      LoadProperty(AcquireTitleProperty, rdr.GetNullableString("AcquireTitle"));
      LoadProperty(AcquireTypeIDProperty, rdr.GetNullableInt32("AcquireTypeID"));
      LoadProperty(AcquireTypeProperty, rdr.GetNullableString("AcquireType"));
      LoadProperty(VendorIDProperty, rdr.GetNullableInt32("AcquireVendorID"));
      LoadProperty(VendorNameProperty, rdr.GetNullableString("VendorName"));
      LoadProperty(VendorCodeProperty, rdr.GetNullableString("VendorCode"));
      LoadProperty(AcquisitionNumberProperty, rdr.GetNullableString("AcquisitionNumber"));
    }
    #endregion

    #region Factory Methods

    /// <summary>
    /// Identity rests on AssetID alone, so two acquisitions loaded for the same asset give the same
    /// id value.
    /// </summary>
    protected override object GetIdValue()
    {
      return ReadProperty(AssetIDProperty);
    }

    /// <summary>
    /// This check and the three after it return true with no condition; NewAssetAcquire consults
    /// only CanAddObject.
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

    /// <summary>
    /// It throws SecurityException before reaching the data portal only when CanAddObject returns
    /// false.
    /// </summary>
    public static IncomingAssetAcquire NewAssetAcquire()
    {
      if (!CanAddObject())
        throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetAcquire"));

      return DataPortal.Create<IncomingAssetAcquire>();
    }

    /// <summary>
    /// RunLocal keeps creation on the calling side. The base create is replaced by a single
    /// CheckObjectRules call, and properties keep their type defaults: zero for AssetID,
    /// AcquisitionID and both costs, null for the rest. A zero AcquireCost passes the MinValue
    /// rule.
    /// </summary>
    [RunLocal]
    protected override void DataPortal_Create()
    {
      CheckObjectRules();
    }

    #endregion

    #region Data Access

    /// <summary>
    /// The new row's asset is set from incomingAssetID rather than from the AssetID property, so
    /// the row belongs to whatever asset the caller passes even when AssetID holds another value.
    /// </summary>
    internal void Insert(int incomingAssetID)
    {
      // The using blocks dispose the command and the connection context when the insert ends, even
      // when it throws.
      using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAcquireInsert"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));
          cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionID", ReadProperty(AcquisitionIDProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireDate", ReadProperty(AcquireDateProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_InServiceDate", ReadProperty(InServiceDateProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireCost", ReadProperty(AcquireCostProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireCapitalizedCost", ReadProperty(AcquireCapitalizedCostProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", ReadProperty(PurchaseOrderIDProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireVendorID", ReadProperty(VendorIDProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireTitle", ReadProperty(AcquireTitleProperty)));
          cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireTypeID", ReadProperty(AcquireTypeIDProperty)));
          // The current CSLA user's identity name goes to the procedure as @p_ContextInfo.
          cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

          // The affected-row count from ExecuteNonQuery(true) is handed to
          // Function.CheckRowsAffected, together with the AssetAcquireNew resource message and
          // this object, to judge whether the insert took effect.
          Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetAcquireNew, this);
        }
      }
    }

    #endregion
  }
  #endregion

}
