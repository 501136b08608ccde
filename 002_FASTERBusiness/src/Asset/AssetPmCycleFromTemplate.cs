/*
 * Holds one preventive-maintenance cycle copied from a template and saves it as a meter, fuel or
 * date cycle through stored procedures. New objects come from the factory methods with rule
 * checking suppressed. Rows read by the list's Fetch become old child objects through the data
 * reader constructor, so only the new objects are saved. Insert is called by
 * AssetPmCycleListFromTemplate.Insert with the owning asset, the PM record ID and the asset's
 * meter list. It turns the rules back on and runs them, picks the stored procedure from the first
 * of AssetMeterID, FuelID and DateCycleID that is set, computes the next due value and executes
 * it.
 */
using System;
using Csla;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Business.Asset {
  [Serializable()]
  public class AssetPmCycleFromTemplate : BusinessBase<AssetPmCycleFromTemplate> {
    #region Business Properties

    private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(c => c.AssetPmID);
    public int AssetPmID {
      get { return GetProperty(AssetPmIDProperty); }
      set { SetProperty(AssetPmIDProperty, value); }
    }

    private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
    public int AssetID {
      get { return GetProperty(AssetIDProperty); }
      set { SetProperty(AssetIDProperty, value); }
    }

    private static readonly PropertyInfo<string> PmProperty = RegisterProperty<string>(c => c.Pm);
    public string Pm {
      get { return GetProperty(PmProperty); }
      set { SetProperty(PmProperty, value); }
    }

    private static readonly PropertyInfo<int?> DateCycleIDProperty = RegisterProperty<int?>(c => c.DateCycleID);
    public int? DateCycleID {
      get { return GetProperty(DateCycleIDProperty); }
      set { SetProperty(DateCycleIDProperty, value); }
    }

    private static readonly PropertyInfo<int> PmLengthProperty = RegisterProperty<int>(c => c.PmLength);
    public int PmLength {
      get { return GetProperty(PmLengthProperty); }
      set { SetProperty(PmLengthProperty, value); }
    }

    /// <summary>
    /// The backing field holds the value after Function.ToUtc and the getter returns it through
    /// Function.ToLocalTime, so code that uses ReadProperty, as Insert does, sees the stored form
    /// rather than the getter's form.
    /// </summary>
    private static readonly PropertyInfo<DateTime?> PmDatePreviousDateProperty = RegisterProperty<DateTime?>(c => c.PmDatePreviousDate);
    public DateTime? PmDatePreviousDate {
      get { return Function.ToLocalTime(GetProperty(PmDatePreviousDateProperty)); }
      set { SetProperty(PmDatePreviousDateProperty, Function.ToUtc(value)); }
    }

    private static readonly PropertyInfo<int?> PmPreviousProperty = RegisterProperty<int?>(c => c.PmPrevious);
    public int? PmPrevious {
      get { return GetProperty(PmPreviousProperty); }
      set { SetProperty(PmPreviousProperty, value); }
    }

    private static readonly PropertyInfo<int?> AssetMeterIDProperty = RegisterProperty<int?>(c => c.AssetMeterID);
    public int? AssetMeterID {
      get { return GetProperty(AssetMeterIDProperty); }
      set { SetProperty(AssetMeterIDProperty, value); }
    }

    private static readonly PropertyInfo<int?> FuelIDProperty = RegisterProperty<int?>(c => c.FuelID);
    public int? FuelID {
      get { return GetProperty(FuelIDProperty); }
      set { SetProperty(FuelIDProperty, value); }
    }

    private static readonly PropertyInfo<bool> IsPmFuelCycleDueProperty = RegisterProperty<bool>(c => c.IsPmFuelCycleDue);
    public bool IsPmFuelCycleDue {
      get { return GetProperty(IsPmFuelCycleDueProperty); }
      set { SetProperty(IsPmFuelCycleDueProperty, value); }
    }

    /// <summary>
    /// PmCycleTypeDesc, PmCycleLength, Previous and Next have no setters and get their values only
    /// from Fetch.
    /// </summary>
    private static readonly PropertyInfo<string> PmCycleTypeDescProperty = RegisterProperty<string>(c => c.PmCycleTypeDesc);
    public string PmCycleTypeDesc {
      get { return GetProperty(PmCycleTypeDescProperty); }
    }

    private static readonly PropertyInfo<int> PmCycleLengthProperty = RegisterProperty<int>(c => c.PmCycleLength);
    public int PmCycleLength {
      get { return GetProperty(PmCycleLengthProperty); }
    }

    private static readonly PropertyInfo<string> PreviousProperty = RegisterProperty<string>(c => c.Previous);
    public string Previous {
      get { return GetProperty(PreviousProperty); }
    }

    private static readonly PropertyInfo<string> NextProperty = RegisterProperty<string>(c => c.Next);
    public string Next {
      get { return GetProperty(NextProperty); }
    }

    private static readonly PropertyInfo<int> PmCycleTypeProperty = RegisterProperty<int>(c => c.PmCycleType);
    public int PmCycleType {
      get { return GetProperty(PmCycleTypeProperty); }
      set { SetProperty(PmCycleTypeProperty, value); }
    }

    private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(c => c.MeterTypeID);
    public int MeterTypeID {
      get { return GetProperty(MeterTypeIDProperty); }
      set { SetProperty(MeterTypeIDProperty, value); }
    }

    #endregion

    #region Validation Rules

    protected override void AddBusinessRules() {
      base.AddBusinessRules();
      // Pm is required and may be at most one character long; for objects made by the factories
      // these rules stay off until Insert turns rule checking back on.
      BusinessRules.AddRule(new Required(PmProperty));
      BusinessRules.AddRule(new MaxLength(PmProperty, 1));
    }

    #endregion

    #region Constructors

    private AssetPmCycleFromTemplate() {
    }

    /// <summary>
    /// Builds an existing child from the reader's current row; MarkOld clears the new and dirty
    /// flags, so the list's Insert skips objects loaded this way.
    /// </summary>
    internal AssetPmCycleFromTemplate(NullableDataReader dr) {
      MarkAsChild();
      Fetch(dr);
      MarkOld();
    }

    #endregion

    /// <summary>
    /// CSLA identity comes from AssetPmID, which stays 0 on new objects because the create methods
    /// do not set it.
    /// </summary>
    protected override object GetIdValue() {
      return ReadProperty(AssetPmIDProperty);
    }

    #region Authorization Rules

    /// <summary>
    /// All four checks return true, so the security exceptions in the factory methods are never
    /// thrown as written.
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

    #endregion

    #region Factory Methods

    /// <summary>
    /// Creates a root object through the data portal; the list's AddPm uses this method, while
    /// NewChildAssetPmCycle goes through CreateChild instead.
    /// </summary>
    public static AssetPmCycleFromTemplate NewAssetPmCycle() {
      if (!CanAddObject()) {
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetPmCycleFromTemplate"));
      }
      return DataPortal.Create<AssetPmCycleFromTemplate>();
    }

    public static AssetPmCycleFromTemplate NewChildAssetPmCycle() {
      if (!CanAddObject()) {
        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetPmCycleFromTemplate"));
      }
      return DataPortal.CreateChild<AssetPmCycleFromTemplate>();
    }

    #endregion

    #region Data Access

    [RunLocal]
    protected override void DataPortal_Create() {
      // Rule checking is switched off so that an empty new cycle does not report Required on Pm
      // while it is being filled in; Insert switches it back on.
      BusinessRules.SuppressRuleChecking = true;
    }

    [RunLocal]
    protected override void Child_Create() {
      BusinessRules.SuppressRuleChecking = true;
    }

    /// <summary>
    /// Reads only the cycle type, cycle length, AssetPmID, the Previous and Next texts and the type
    /// description; Previous and Next may be null, and every other property keeps its default.
    /// </summary>
    private void Fetch(NullableDataReader rdr) {
      LoadProperty(PmCycleTypeProperty, rdr.GetInt32("PmCycleType"));
      LoadProperty(PmCycleLengthProperty, rdr.GetInt32("PmCycleLength"));
      LoadProperty(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
      LoadProperty(PreviousProperty, rdr.GetNullableString("Previous"));
      LoadProperty(NextProperty, rdr.GetNullableString("Next"));
      LoadProperty(PmCycleTypeDescProperty, rdr.GetString("PmCycleTypeDesc"));
    }

    #endregion

    #region Business Methods

    internal void Insert(int assetID, int assetPmID, AssetMeterListFromTemplate meterList) {
      using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager()) {
        // Rules suppressed at create time are switched on and checked before anything is written.
        BusinessRules.SuppressRuleChecking = false;
        CheckObjectRules();

        // The three branches are exclusive and ordered: a meter ID wins over a fuel ID, which wins
        // over a date cycle ID.
        if (ReadProperty(AssetMeterIDProperty) != null) {
          int metertypeid = ReadProperty(MeterTypeIDProperty);
          // Replaces AssetMeterID with the ID of the first meter in the asset's list whose
          // MeterTypeID matches this cycle's; with no match, the earlier value is sent unchanged.
          foreach (AssetMeterFromTemplate meter in meterList) {
            if (metertypeid.Equals(meter.MeterTypeID)) {
              LoadProperty(AssetMeterIDProperty, meter.AssetMeterFromTemplateID);
              break;
            }
          }
          using (CommandWrapper cmd = mgr.CreateCommand(
          System.Data.CommandType.StoredProcedure, "faster.AssetPmMeterCycleInsert")) {
            cmd.Parameters.Add(mgr.CreateParameter("@p_AssetPmID", assetPmID));
            cmd.Parameters.Add(mgr.CreateParameter("@p_PmLength", ReadProperty(PmLengthProperty)));
            cmd.Parameters.Add(mgr.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));

            cmd.Parameters.Add(mgr.CreateParameter("@p_PmPrevious", ReadProperty(PmPreviousProperty)));
            // The next due reading is the previous reading plus the length, e.g. PmPrevious 12000
            // and PmLength 3000 give 15000; a null PmPrevious makes the sum null.
            cmd.Parameters.Add(mgr.CreateParameter("@p_PmNext", ReadProperty(PmPreviousProperty) + ReadProperty(PmLengthProperty)));

            // The current user's name is passed to the procedure as context information.
            cmd.Parameters.Add(mgr.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
            // Function.CheckRowsAffected receives the affected row count, AssetPmMeterCycleNew as
            // its message resource and this object.
            Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                ExceptionResources.AssetPmMeterCycleNew, this);
          }
        }
        else if (ReadProperty(FuelIDProperty) != null) {
          using (CommandWrapper cmd = mgr.CreateCommand(
          System.Data.CommandType.StoredProcedure, "faster.AssetPmFuelCycleInsert")) {
            cmd.Parameters.Add(mgr.CreateParameter("@p_AssetPmID", assetPmID));
            cmd.Parameters.Add(mgr.CreateParameter("@p_PmLength", ReadProperty(PmLengthProperty)));
            cmd.Parameters.Add(mgr.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
            // Unlike the meter procedure, the fuel procedure also takes the asset ID.
            cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", assetID));
            cmd.Parameters.Add(mgr.CreateParameter("@p_PmPrevious", ReadProperty(PmPreviousProperty)));
            cmd.Parameters.Add(mgr.CreateParameter("@p_PmNext", ReadProperty(PmPreviousProperty) + ReadProperty(PmLengthProperty)));
            cmd.Parameters.Add(mgr.CreateParameter("@p_IsPmFuelCycleDue", ReadProperty(IsPmFuelCycleDueProperty)));
            cmd.Parameters.Add(mgr.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
            Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                ExceptionResources.AssetPmFuelCycleNew, this);
          }
        }
        else if (ReadProperty(DateCycleIDProperty) != null) {
          using (CommandWrapper cmd = mgr.CreateCommand(
          System.Data.CommandType.StoredProcedure, "faster.AssetPmDateCycleInsert")) {
            cmd.Parameters.Add(mgr.CreateParameter("@p_AssetPmID", assetPmID));
            cmd.Parameters.Add(mgr.CreateParameter("@p_PmLength", ReadProperty(PmLengthProperty)));
            cmd.Parameters.Add(mgr.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
            cmd.Parameters.Add(mgr.CreateParameter("@p_PmDatePreviousDate", ReadProperty(PmDatePreviousDateProperty)));
            // Function.CalculateNextDate computes the next date in local time from the date cycle
            // ID, the previous date and the length; the result then passes through
            // Convert.ToDateTime and Function.ToUtc before it is sent.
            cmd.Parameters.Add(mgr.CreateParameter("@p_PmDateNextDate",
              Function.ToUtc(Convert.ToDateTime(Function.CalculateNextDate(
              ReadProperty(DateCycleIDProperty), Function.ToLocalTime(ReadProperty(PmDatePreviousDateProperty)), ReadProperty(PmLengthProperty))))));
            cmd.Parameters.Add(mgr.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
            Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                ExceptionResources.AssetPmDateCycleNew, this);
          }
        }
        else {
          // With none of the three IDs set, the cycle cannot be saved and a DataPortalException is
          // thrown.
          throw new DataPortalException(ExceptionResources.AssetPmCycleInsert, this);
        }
      }
    }

    #endregion
  }
}
