/*
 * Loads one maintenance shop's lookup row from the database into a read-only CSLA object and
 * exposes its settings, including appointment hours for each weekday. The static GetInfo factories
 * hand an int ID or a string code to DataPortal.Fetch, which routes to the DataPortal_Fetch
 * overload whose parameter type matches; both run the faster.TLMaintShopGet stored procedure and
 * pass the first row to Fetch. Fetch fills the registered properties with LoadProperty and also
 * derives values: a combined description, each day's times both as read and as passed through
 * Function.ToLocalTime with the shop's time zone, and a checked flag for each day. GetMaintshopID
 * takes a separate path, running a nested command that returns only the shop ID for a description.
 */
using System;
using System.Data;
using Csla;
using System.Security;
using System.Reflection;
using System.Data.SqlClient;
using FASTER.Application.Common;
using System.Linq.Expressions;

namespace FASTER.Application.TableLookup
{
  /// <summary>
  /// Read-only business object: values are set only through LoadProperty, either inside Fetch or in
  /// the private setters that Fetch calls, and consumers only read them.
  /// </summary>
  [Serializable]
  public class TLMaintShopInfo: ReadOnlyBase<TLMaintShopInfo>
  {

    #region Business Rules

    #region PreDeclarations

    /// <summary>
    /// Properties registered with an explicit PropertyInfo carry a friendly display name, and the
    /// string passed as the name must stay identical to the public property name or the
    /// registration will not line up with it.
    /// </summary>
    private static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(typeof(TLMaintShopInfo), new PropertyInfo<int>("MaintShopID", "Maint Shop ID"));
    private static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(typeof(TLMaintShopInfo), new PropertyInfo<string>("MaintShop", "Maint Shop Code"));
    private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(typeof(TLMaintShopInfo), new PropertyInfo<string>("MaintShopDesc", "Maint Shop Description"));
    /// <summary>
    /// The lambda form of RegisterProperty takes the property name from the expression, so renaming
    /// the property keeps the registration in step.
    /// </summary>
    private static readonly PropertyInfo<decimal> ProductivityPercentageProperty = RegisterProperty<decimal>(c => c.ProductivityPercentage);
    private static readonly PropertyInfo<decimal> ApprovalThresholdAmountProperty = RegisterProperty<decimal>(c => c.ApprovalThresholdAmount);
    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLMaintShopInfo), new PropertyInfo<bool>("IsObsolete", "Obsolete Flag"));
    private static readonly PropertyInfo<string> MaintShopDescExProperty = RegisterProperty<string>(typeof(TLMaintShopInfo), new PropertyInfo<string>("MaintShopDescEx", "Maint Shop With Description"));
    private static readonly PropertyInfo<int> AppointmentDefaultDurationProperty = RegisterProperty<int>(p => p.AppointmentDefaultDuration);
    private static readonly PropertyInfo<bool> IncludeHolidaysProperty = RegisterProperty<bool>(p => p.IncludeHolidays);
    private static readonly PropertyInfo<bool> AllowAfterHoursDropOffProperty = RegisterProperty<bool>(p => p.AllowAfterHoursDropOff);
    /// <summary>
    /// Raw weekday start and end times as read from the row; they stay null for a day whose column
    /// was empty, and their public getters pass the stored value through Function.ToLocalTime on
    /// every read.
    /// </summary>
    private static readonly PropertyInfo<DateTime?> MonStartTimeProperty = RegisterProperty<DateTime?>(p => p.MonStartTime);
    private static readonly PropertyInfo<DateTime?> MonEndTimeProperty = RegisterProperty<DateTime?>(p => p.MonEndTime);
    private static readonly PropertyInfo<DateTime?> TueStartTimeProperty = RegisterProperty<DateTime?>(p => p.TueStartTime);
    private static readonly PropertyInfo<DateTime?> TueEndTimeProperty = RegisterProperty<DateTime?>(p => p.TueEndTime);
    private static readonly PropertyInfo<DateTime?> WedStartTimeProperty = RegisterProperty<DateTime?>(p => p.WedStartTime);
    private static readonly PropertyInfo<DateTime?> WedEndTimeProperty = RegisterProperty<DateTime?>(p => p.WedEndTime);
    private static readonly PropertyInfo<DateTime?> ThuStartTimeProperty = RegisterProperty<DateTime?>(p => p.ThuStartTime);
    private static readonly PropertyInfo<DateTime?> ThuEndTimeProperty = RegisterProperty<DateTime?>(p => p.ThuEndTime);
    private static readonly PropertyInfo<DateTime?> FriStartTimeProperty = RegisterProperty<DateTime?>(p => p.FriStartTime);
    private static readonly PropertyInfo<DateTime?> FriEndTimeProperty = RegisterProperty<DateTime?>(p => p.FriEndTime);
    private static readonly PropertyInfo<DateTime?> SatStartTimeProperty = RegisterProperty<DateTime?>(p => p.SatStartTime);
    private static readonly PropertyInfo<DateTime?> SatEndTimeProperty = RegisterProperty<DateTime?>(p => p.SatEndTime);
    private static readonly PropertyInfo<DateTime?> SunStartTimeProperty = RegisterProperty<DateTime?>(p => p.SunStartTime);
    private static readonly PropertyInfo<DateTime?> SunEndTimeProperty = RegisterProperty<DateTime?>(p => p.SunEndTime);
    /// <summary>
    /// Copies of the weekday times already passed through Function.ToLocalTime with the shop's own
    /// time zone inside Fetch; unlike the raw set, their getters return the stored value unchanged.
    /// </summary>
    private static readonly PropertyInfo<DateTime?> MonStartTimeForShopProperty = RegisterProperty<DateTime?>(p => p.MonStartTimeForShop);
    private static readonly PropertyInfo<DateTime?> MonEndTimeForShopProperty = RegisterProperty<DateTime?>(p => p.MonEndTimeForShop);
    private static readonly PropertyInfo<DateTime?> TueStartTimeForShopProperty = RegisterProperty<DateTime?>(p => p.TueStartTimeForShop);
    private static readonly PropertyInfo<DateTime?> TueEndTimeForShopProperty = RegisterProperty<DateTime?>(p => p.TueEndTimeForShop);
    private static readonly PropertyInfo<DateTime?> WedStartTimeForShopProperty = RegisterProperty<DateTime?>(p => p.WedStartTimeForShop);
    private static readonly PropertyInfo<DateTime?> WedEndTimeForShopProperty = RegisterProperty<DateTime?>(p => p.WedEndTimeForShop);
    private static readonly PropertyInfo<DateTime?> ThuStartTimeForShopProperty = RegisterProperty<DateTime?>(p => p.ThuStartTimeForShop);
    private static readonly PropertyInfo<DateTime?> ThuEndTimeForShopProperty = RegisterProperty<DateTime?>(p => p.ThuEndTimeForShop);
    private static readonly PropertyInfo<DateTime?> FriStartTimeForShopProperty = RegisterProperty<DateTime?>(p => p.FriStartTimeForShop);
    private static readonly PropertyInfo<DateTime?> FriEndTimeForShopProperty = RegisterProperty<DateTime?>(p => p.FriEndTimeForShop);
    private static readonly PropertyInfo<DateTime?> SatStartTimeForShopProperty = RegisterProperty<DateTime?>(p => p.SatStartTimeForShop);
    private static readonly PropertyInfo<DateTime?> SatEndTimeForShopProperty = RegisterProperty<DateTime?>(p => p.SatEndTimeForShop);
    private static readonly PropertyInfo<DateTime?> SunStartTimeForShopProperty = RegisterProperty<DateTime?>(p => p.SunStartTimeForShop);
    private static readonly PropertyInfo<DateTime?> SunEndTimeForShopProperty = RegisterProperty<DateTime?>(p => p.SunEndTimeForShop);

    /// <summary>
    /// Derived weekday flags, never read from a column: Fetch sets one to true only when that day
    /// has both a start and an end time or is marked all-hours, otherwise it keeps the default
    /// false.
    /// </summary>
    private static readonly PropertyInfo<bool> IsMondayCheckedProperty = RegisterProperty<bool>(p => p.IsMondayChecked);
    private static readonly PropertyInfo<bool> IsTuesdayCheckedProperty = RegisterProperty<bool>(p => p.IsTuesdayChecked);
    private static readonly PropertyInfo<bool> IsWednesdayCheckedProperty = RegisterProperty<bool>(p => p.IsWednesdayChecked);
    private static readonly PropertyInfo<bool> IsThursdayCheckedProperty = RegisterProperty<bool>(p => p.IsThursdayChecked);
    private static readonly PropertyInfo<bool> IsFridayCheckedProperty = RegisterProperty<bool>(p => p.IsFridayChecked);
    private static readonly PropertyInfo<bool> IsSaturdayCheckedProperty = RegisterProperty<bool>(p => p.IsSaturdayChecked);
    private static readonly PropertyInfo<bool> IsSundayCheckedProperty = RegisterProperty<bool>(p => p.IsSundayChecked);

    /// <summary>
    /// All-hours flags are loaded straight from the row and must be loaded before the day blocks in
    /// Fetch, because each day's checked flag reads them.
    /// </summary>
    private static readonly PropertyInfo<bool> IsAllHoursMondayProperty = RegisterProperty<bool>(p => p.IsAllHoursMonday);
    private static readonly PropertyInfo<bool> IsAllHoursTuesdayProperty = RegisterProperty<bool>(p => p.IsAllHoursTuesday);
    private static readonly PropertyInfo<bool> IsAllHoursWednesdayProperty = RegisterProperty<bool>(p => p.IsAllHoursWednesday);
    private static readonly PropertyInfo<bool> IsAllHoursThursdayProperty = RegisterProperty<bool>(p => p.IsAllHoursThursday);
    private static readonly PropertyInfo<bool> IsAllHoursFridayProperty = RegisterProperty<bool>(p => p.IsAllHoursFriday);
    private static readonly PropertyInfo<bool> IsAllHoursSaturdayProperty = RegisterProperty<bool>(p => p.IsAllHoursSaturday);
    private static readonly PropertyInfo<bool> IsAllHoursSundayProperty = RegisterProperty<bool>(p => p.IsAllHoursSunday);

    /// <summary>
    /// The time zone key name is what Fetch hands to TimeZoneInfo.FindSystemTimeZoneById;
    /// TimeZoneID is only stored and exposed.
    /// </summary>
    private static readonly PropertyInfo<int> TimeZoneIDProperty = RegisterProperty<int>(c => c.TimeZoneID);
    private static readonly PropertyInfo<string> KeyNameProperty = RegisterProperty<string>(c => c.KeyName);

    

    private static readonly PropertyInfo<decimal> ShopDefaultSubletMarkupProperty = RegisterProperty<decimal>(c => c.ShopDefaultSubletMarkup);
    /// <summary>
    /// These two registrations are public, unlike the rest, so code outside the class can refer to
    /// them by their PropertyInfo.
    /// </summary>
    public static readonly PropertyInfo<int?> AppointmentCapacityProperty = RegisterProperty<int?>(c => c.AppointmentCapacity);
    public static readonly PropertyInfo<bool> IsAutoApproveAppointmentProperty = RegisterProperty<bool>(c => c.IsAutoApproveAppointment);
    
    #endregion
    
    #endregion

    #region Constructor

    /// <summary>
    /// CSLA's data portal creates instances through this constructor before calling
    /// DataPortal_Fetch; keeping it private forces callers through GetInfo.
    /// </summary>
    private TLMaintShopInfo()
    { /* Require use of factory methods */ }

    /// <summary>
    /// Lets code in the same assembly build an instance from a reader it already holds; Fetch does
    /// not call Read, so the reader must already sit on the row to load.
    /// </summary>
    internal TLMaintShopInfo(NullableDataReader dr)
    {
      Fetch(dr);
    }

    #endregion

    #region Properties

    public int MaintShopID
    {
      get { return GetProperty(MaintShopIDProperty); }
    }

    public string MaintShop
    {
      get { return GetProperty(MaintShopProperty); }
    }

    public string MaintShopDesc
    {
      get { return GetProperty(MaintShopDescProperty); }
    }

    public decimal ProductivityPercentage
    {
      get { return GetProperty(ProductivityPercentageProperty); }
    }

    public decimal ApprovalThresholdAmount
    {
      get { return GetProperty(ApprovalThresholdAmountProperty); }
    }

    public bool IsObsolete
    {
      get { return GetProperty(IsObsoleteProperty); }
    }

    public string MaintShopDescEx
    {
        get { return GetProperty(MaintShopDescExProperty); }
    }

    /// <summary>
    /// Gives the base class MaintShopID as this object's identity value.
    /// </summary>
    protected override object GetIdValue()
    {
      return MaintShopID;
    }

    public int AppointmentDefaultDuration
    {
      get { return GetProperty(AppointmentDefaultDurationProperty); }    
    }

    public bool IncludeHolidays
    {
        get { return GetProperty(IncludeHolidaysProperty); }
    }

    public bool AllowAfterHoursDropOff
    {
        get { return GetProperty(AllowAfterHoursDropOffProperty); }
    }

    /// <summary>
    /// The stored value is the raw time from the row; Function.ToLocalTime is applied here at each
    /// read rather than once at load, and the same pattern repeats for every weekday start and end
    /// below.
    /// </summary>
    public DateTime? MonStartTime
    {
        get { return Function.ToLocalTime((GetProperty(MonStartTimeProperty))); }
    }

    public DateTime? MonEndTime
    {
        get { return Function.ToLocalTime(GetProperty(MonEndTimeProperty)); }
    }

    public DateTime? TueStartTime
    {
        get { return Function.ToLocalTime(GetProperty(TueStartTimeProperty)); }
    }

    public DateTime? TueEndTime
    {
        get { return Function.ToLocalTime(GetProperty(TueEndTimeProperty)); }
    }

    public DateTime? WedStartTime
    {
        get { return Function.ToLocalTime(GetProperty(WedStartTimeProperty)); }
    }

    public DateTime? WedEndTime
    {
        get { return Function.ToLocalTime(GetProperty(WedEndTimeProperty)); }
    }

    public DateTime? ThuStartTime
    {
        get { return Function.ToLocalTime(GetProperty(ThuStartTimeProperty)); }
    }

    public DateTime? ThuEndTime
    {
        get { return Function.ToLocalTime(GetProperty(ThuEndTimeProperty)); }
    }

    public DateTime? FriStartTime
    {
        get { return Function.ToLocalTime(GetProperty(FriStartTimeProperty)); }
    }

    public DateTime? FriEndTime
    {
        get { return Function.ToLocalTime(GetProperty(FriEndTimeProperty)); }
    }

    public DateTime? SatStartTime
    {
        get { return Function.ToLocalTime(GetProperty(SatStartTimeProperty)); }
    }

    public DateTime? SatEndTime
    {
        get { return Function.ToLocalTime(GetProperty(SatEndTimeProperty)); }
    }

    public DateTime? SunStartTime
    {
        get { return Function.ToLocalTime(GetProperty(SunStartTimeProperty)); }
    }

    public DateTime? SunEndTime
    {
        get { return Function.ToLocalTime(GetProperty(SunEndTimeProperty)); }
    }

    /// <summary>
    /// Returns the value computed in Fetch with the shop's time zone; no further conversion happens
    /// on read, and the same holds for the other ForShop properties.
    /// </summary>
    public DateTime? MonStartTimeForShop
    {        
        get { return GetProperty(MonStartTimeForShopProperty); }
    }

    public DateTime? MonEndTimeForShop
    {
        get { return GetProperty(MonEndTimeForShopProperty); }
    }

    public DateTime? TueStartTimeForShop
    {
        get { return GetProperty(TueStartTimeForShopProperty); }
    }

    public DateTime? TueEndTimeForShop
    {
        get { return GetProperty(TueEndTimeForShopProperty); }
    }

    public DateTime? WedStartTimeForShop
    {
        get { return GetProperty(WedStartTimeForShopProperty); }
    }

    public DateTime? WedEndTimeForShop
    {
        get { return GetProperty(WedEndTimeForShopProperty); }
    }

    public DateTime? ThuStartTimeForShop
    {
        get { return GetProperty(ThuStartTimeForShopProperty); }
    }

    public DateTime? ThuEndTimeForShop
    {
        get { return GetProperty(ThuEndTimeForShopProperty); }
    }

    public DateTime? FriStartTimeForShop
    {
        get { return GetProperty(FriStartTimeForShopProperty); }
    }

    public DateTime? FriEndTimeForShop
    {
        get { return GetProperty(FriEndTimeForShopProperty); }
    }

    public DateTime? SatStartTimeForShop
    {
        get { return GetProperty(SatStartTimeForShopProperty); }
    }

    public DateTime? SatEndTimeForShop
    {
        get { return GetProperty(SatEndTimeForShopProperty); }
    }

    public DateTime? SunStartTimeForShop
    {
        get { return GetProperty(SunStartTimeForShopProperty); }
    }

    public DateTime? SunEndTimeForShop
    {
        get { return GetProperty(SunEndTimeForShopProperty); }
    }

    /// <summary>
    /// True only when Fetch found both Monday times or IsAllHoursMonday was set; a row with only a
    /// start time leaves this false.
    /// </summary>
    public bool IsMondayChecked
    {
        get { return GetProperty(IsMondayCheckedProperty); }   
    }

    public bool IsTuesdayChecked
    {
        get { return GetProperty(IsTuesdayCheckedProperty);}
    }

    public bool IsWednesdayChecked
    {
        get { return GetProperty(IsWednesdayCheckedProperty); }
    }

    public bool IsThursdayChecked
    {
        get { return GetProperty(IsThursdayCheckedProperty); }
    }

    public bool IsFridayChecked
    {
        get { return GetProperty(IsFridayCheckedProperty); }
    }

    public bool IsSaturdayChecked
    {
        get { return GetProperty(IsSaturdayCheckedProperty); }
    }

    public bool IsSundayChecked
    {
        get { return GetProperty(IsSundayCheckedProperty); }
    }

    /// <summary>
    /// Loaded directly from the IsAllHoursMonday column and also feeds IsMondayChecked during
    /// Fetch.
    /// </summary>
    public bool IsAllHoursMonday
    {
        get { return GetProperty(IsAllHoursMondayProperty); }   
    }

    public bool IsAllHoursTuesday
    {
        get { return GetProperty(IsAllHoursTuesdayProperty); }   
    }

    public bool IsAllHoursWednesday
    {
        get { return GetProperty(IsAllHoursWednesdayProperty); }   
    }

    public bool IsAllHoursThursday
    {
        get { return GetProperty(IsAllHoursThursdayProperty); }   
    }

    public bool IsAllHoursFriday
    {
        get { return GetProperty(IsAllHoursFridayProperty); }   
    }

    public bool IsAllHoursSaturday
    {
        get { return GetProperty(IsAllHoursSaturdayProperty); }   
    }

    public bool IsAllHoursSunday
    {
        get { return GetProperty(IsAllHoursSundayProperty); }   
    }

    /// <summary>
    /// Stored as read; nothing in this class uses the numeric ID to pick a time zone.
    /// </summary>
    public int TimeZoneID
    {
        get { return GetProperty(TimeZoneIDProperty); }
    }

    /// <summary>
    /// Time zone key from the row; Fetch looks it up with TimeZoneInfo.FindSystemTimeZoneById, so a
    /// key the system does not know makes the whole fetch throw.
    /// </summary>
    public string KeyName
    {
        get { return GetProperty(KeyNameProperty); }
    }

    #region ShopDefaultSublimit
    /// <summary>
    /// The private setter only wraps LoadProperty, so Fetch can assign it like a normal property
    /// without the authorization and change handling of SetProperty.
    /// </summary>
    public decimal ShopDefaultSubletMarkup
    {
        get { return GetProperty(ShopDefaultSubletMarkupProperty); }
        private set { LoadProperty(ShopDefaultSubletMarkupProperty, value); }
    }
    #endregion

    #region AppointmentCapacity Booked Count
    /// <summary>
    /// Nullable because Fetch reads it with GetNullableInt32, so a shop with no capacity value in
    /// the row keeps null rather than 0.
    /// </summary>
    public int? AppointmentCapacity
    {
        get { return GetProperty(AppointmentCapacityProperty); }
        private set { LoadProperty(AppointmentCapacityProperty, value); }
    }
    #endregion

    #region AppointmentCapacity Confirm
    /// <summary>
    /// IsAutoApproveAppointment
    /// </summary>
    public bool IsAutoApproveAppointment
    {
        // Loaded once at the end of Fetch through the private setter below.
        get { return GetProperty(IsAutoApproveAppointmentProperty); }
        private set { LoadProperty(IsAutoApproveAppointmentProperty, value); }
    }
    #endregion


    #endregion

    #region Factory Methods

    /// <summary>
    /// Authorization gate used by both GetInfo overloads; as written it returns true for every
    /// caller, so neither overload throws from it.
    /// </summary>
    public static bool CanGetObject()
    {
      return true;
    }

    public static TLMaintShopInfo GetInfo(int maintShopID)
    {
      if(!CanGetObject())
        throw new SecurityException(
          string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMaintShopInfo"));

      return DataPortal.Fetch<TLMaintShopInfo>(maintShopID); 
    }

    public static TLMaintShopInfo GetInfo(string maintShop)
    {
        if (!CanGetObject())
            throw new SecurityException(
              string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMaintShopInfo"));

        return DataPortal.Fetch<TLMaintShopInfo>(maintShop); 
    }

    #endregion Factory Methods

    #region Data Access

    // called to return a single instance object
    // the param passed in here - is used in the SQL statement
    // param name="criteria" is passed in to the SP as a parameter
    private void DataPortal_Fetch(int criteria)
    {
        // The connection manager, command and reader are each in a using block, so all three are
        // disposed even when Fetch or the not-found branch throws.
        using (ZennotiaConnectionManager cManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
        {
            using (CommandWrapper cm = cManager.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopGet"))
            {
                // Only the ID parameter is added here; the code-based overload runs the same
                // procedure with @p_MaintShop instead.
                cm.Parameters.Add(cManager.CreateParameter("@p_MaintShopID", criteria));

                using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                {
                    // Only the first row is read; any further rows the procedure returns are
                    // ignored.
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                    {
                        // No row means the ID matched nothing, and the fetch fails with a
                        // DataPortalException instead of returning an empty object.
                        throw new DataPortalException(ExceptionResources.TLMaintShopInfoGet, this);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same flow as the int overload, differing only in the parameter name and value sent to
    /// faster.TLMaintShopGet.
    /// </summary>
    private void DataPortal_Fetch(string criteria)
    {        
            using (ZennotiaConnectionManager cManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = cManager.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopGet"))
                {
                    // A null or unknown code reaches the procedure as given; a result with no row
                    // ends in the DataPortalException below.
                    cm.Parameters.Add(cManager.CreateParameter("@p_MaintShop", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLMaintShopInfoGet, this);
                        }
                    }
                }
            }        
    }

    /// <summary>
    /// Copies the reader's current row into the properties; the order of steps matters because
    /// later loads read properties set earlier in this method.
    /// </summary>
    private void Fetch(NullableDataReader rdr)
    {
        // Each typed Get call names its column, so a column missing from the procedure's result
        // fails here rather than leaving a default.
        LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
        LoadProperty(MaintShopProperty, rdr.GetString("MaintShop"));
        LoadProperty(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
        LoadProperty(ProductivityPercentageProperty, rdr.GetDecimal("ProductivityPercentage"));
        LoadProperty(ApprovalThresholdAmountProperty, rdr.GetDecimal("ApprovalThresholdAmount"));
        LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
        // Built from the two properties just loaded, so it must follow them; for example desc
        // "North Yard" and code "NY" give "North Yard [NY]".
        LoadProperty(MaintShopDescExProperty, string.Format("{0} [{1}]", MaintShopDesc, MaintShop));
        LoadProperty(AppointmentDefaultDurationProperty, rdr.GetInt32("AppointmentDefaultDuration"));
        LoadProperty(IncludeHolidaysProperty, rdr.GetBoolean("IncludeHolidays"));
        LoadProperty(AllowAfterHoursDropOffProperty, rdr.GetBoolean("AllowAfterHoursDropOff"));
        // All-hours flags are loaded ahead of the day blocks because each block's checked test
        // reads them through the public getters.
        LoadProperty(IsAllHoursMondayProperty, rdr.GetBoolean("IsAllHoursMonday"));
        LoadProperty(IsAllHoursTuesdayProperty, rdr.GetBoolean("IsAllHoursTuesday"));
        LoadProperty(IsAllHoursWednesdayProperty, rdr.GetBoolean("IsAllHoursWednesday"));
        LoadProperty(IsAllHoursThursdayProperty, rdr.GetBoolean("IsAllHoursThursday"));
        LoadProperty(IsAllHoursFridayProperty, rdr.GetBoolean("IsAllHoursFriday"));
        LoadProperty(IsAllHoursSaturdayProperty, rdr.GetBoolean("IsAllHoursSaturday"));
        LoadProperty(IsAllHoursSundayProperty, rdr.GetBoolean("IsAllHoursSunday"));
        // KeyName must be loaded before the time zone lookup that follows.
        LoadProperty(TimeZoneIDProperty,rdr.GetInt32("TimeZoneID"));
        LoadProperty(KeyNameProperty, rdr.GetString("KeyName"));

        // Resolved once and reused for all fourteen ForShop conversions below; an unknown key
        // throws here and stops the whole fetch.
        TimeZoneInfo timezone = TimeZoneInfo.FindSystemTimeZoneById(KeyName);
        // The day's columns are read as strings so that an empty result can stand for no time; the
        // two variables are reused for each later day.
        string fieldValue = rdr["MonStartTime"].ToString();
        string fieldValue2 = rdr["MonEndTime"].ToString();

        // A missing start time leaves both the raw and the ForShop start at null; the end time is
        // handled on its own, so a day can have one without the other.
        if (!string.IsNullOrEmpty(fieldValue))
        {
            // Convert.ToDateTime parses the text with the current culture, so the text must be in
            // a form that culture accepts.
            LoadProperty(MonStartTimeProperty, Convert.ToDateTime(fieldValue));
            // The same parsed value is passed with the shop's time zone to Function.ToLocalTime,
            // and the result is stored for the ForShop getter.
            LoadProperty(MonStartTimeForShopProperty, Function.ToLocalTime(Convert.ToDateTime(fieldValue), timezone));
        }
        if (!string.IsNullOrEmpty(fieldValue2))
        {
            LoadProperty(MonEndTimeProperty, Convert.ToDateTime(fieldValue2));
            LoadProperty(MonEndTimeForShopProperty, Function.ToLocalTime(Convert.ToDateTime(fieldValue2), timezone));
        }
        // Example: start "08:00" and end empty with IsAllHoursMonday false leaves Monday
        // unchecked; both present, or the all-hours flag alone, sets it true.
        if ((!string.IsNullOrEmpty(fieldValue) && !string.IsNullOrEmpty(fieldValue2)) || IsAllHoursMonday)
        {
            LoadProperty(IsMondayCheckedProperty, true);
        }

        // Tuesday through Sunday repeat the Monday steps with their own columns, properties and
        // all-hours flag, so a change to one day's rule must be copied to all seven.
        fieldValue = rdr["TueStartTime"].ToString();
        fieldValue2 = rdr["TueEndTime"].ToString();

        if (!string.IsNullOrEmpty(fieldValue))
        {
            LoadProperty(TueStartTimeProperty, Convert.ToDateTime(fieldValue));
            LoadProperty(TueStartTimeForShopProperty, Function.ToLocalTime(Convert.ToDateTime(fieldValue), timezone));
        }
        if (!string.IsNullOrEmpty(fieldValue2))
        {
            LoadProperty(TueEndTimeProperty, Convert.ToDateTime(fieldValue2));
            LoadProperty(TueEndTimeForShopProperty, Function.ToLocalTime(Convert.ToDateTime(fieldValue2), timezone));
        }
        if ((!string.IsNullOrEmpty(fieldValue) && !string.IsNullOrEmpty(fieldValue2)) || IsAllHoursTuesday)
        {
            LoadProperty(IsTuesdayCheckedProperty, true);
        }

        fieldValue = rdr["WedStartTime"].ToString();
        fieldValue2 = rdr["WedEndTime"].ToString();

        if (!string.IsNullOrEmpty(fieldValue))
        {
            LoadProperty(WedStartTimeProperty, Convert.ToDateTime(fieldValue));
            LoadProperty(WedStartTimeForShopProperty, Function.ToLocalTime(Convert.ToDateTime(fieldValue), timezone));
        }
        if (!string.IsNullOrEmpty(fieldValue2))
        {
            LoadProperty(WedEndTimeProperty, Convert.ToDateTime(fieldValue2));
            LoadProperty(WedEndTimeForShopProperty, Function.ToLocalTime(Convert.ToDateTime(fieldValue2), timezone));
        }
        if ((!string.IsNullOrEmpty(fieldValue) && !string.IsNullOrEmpty(fieldValue2)) || IsAllHoursWednesday)
        {
            LoadProperty(IsWednesdayCheckedProperty, true);
        }

        fieldValue = rdr["ThuStartTime"].ToString();
        fieldValue2 = rdr["ThuEndTime"].ToString();

        if (!string.IsNullOrEmpty(fieldValue))
        {
            LoadProperty(ThuStartTimeProperty, Convert.ToDateTime(fieldValue));
            LoadProperty(ThuStartTimeForShopProperty, Function.ToLocalTime(Convert.ToDateTime(fieldValue), timezone));
        }
        if (!string.IsNullOrEmpty(fieldValue2))
        {
            LoadProperty(ThuEndTimeProperty, Convert.ToDateTime(fieldValue2));
            LoadProperty(ThuEndTimeForShopProperty, Function.ToLocalTime(Convert.ToDateTime(fieldValue2), timezone));
        }
        if ((!string.IsNullOrEmpty(fieldValue) && !string.IsNullOrEmpty(fieldValue2)) || IsAllHoursThursday)
        {
            LoadProperty(IsThursdayCheckedProperty, true);
        }

        fieldValue = rdr["FriStartTime"].ToString();
        fieldValue2 = rdr["FriEndTime"].ToString();

        if (!string.IsNullOrEmpty(fieldValue))
        {
            LoadProperty(FriStartTimeProperty, Convert.ToDateTime(fieldValue));
            LoadProperty(FriStartTimeForShopProperty, Function.ToLocalTime(Convert.ToDateTime(fieldValue), timezone));
        }
        if (!string.IsNullOrEmpty(fieldValue2))
        {
            LoadProperty(FriEndTimeProperty, Convert.ToDateTime(fieldValue2));
            LoadProperty(FriEndTimeForShopProperty, Function.ToLocalTime(Convert.ToDateTime(fieldValue2), timezone));
        }
        if ((!string.IsNullOrEmpty(fieldValue) && !string.IsNullOrEmpty(fieldValue2)) || IsAllHoursFriday)
        {
            LoadProperty(IsFridayCheckedProperty, true);
        }

        fieldValue = rdr["SatStartTime"].ToString();
        fieldValue2 = rdr["SatEndTime"].ToString();

        if (!string.IsNullOrEmpty(fieldValue))
        {
            LoadProperty(SatStartTimeProperty, Convert.ToDateTime(fieldValue));
            LoadProperty(SatStartTimeForShopProperty, Function.ToLocalTime(Convert.ToDateTime(fieldValue), timezone));
        }
        if (!string.IsNullOrEmpty(fieldValue2))
        {
            LoadProperty(SatEndTimeProperty, Convert.ToDateTime(fieldValue2));
            LoadProperty(SatEndTimeForShopProperty, Function.ToLocalTime(Convert.ToDateTime(fieldValue2), timezone));
        }
        if ((!string.IsNullOrEmpty(fieldValue) && !string.IsNullOrEmpty(fieldValue2)) || IsAllHoursSaturday)
        {
            LoadProperty(IsSaturdayCheckedProperty, true);
        }

        // Sunday is the last day block; after it the variables are no longer used.
        fieldValue = rdr["SunStartTime"].ToString();
        fieldValue2 = rdr["SunEndTime"].ToString();

        if (!string.IsNullOrEmpty(fieldValue))
        {
            LoadProperty(SunStartTimeProperty, Convert.ToDateTime(fieldValue));
            LoadProperty(SunStartTimeForShopProperty, Function.ToLocalTime(Convert.ToDateTime(fieldValue), timezone));
        }
        if (!string.IsNullOrEmpty(fieldValue2))
        {
            LoadProperty(SunEndTimeProperty, Convert.ToDateTime(fieldValue2));
            LoadProperty(SunEndTimeForShopProperty, Function.ToLocalTime(Convert.ToDateTime(fieldValue2), timezone));
        }
        // Like every other day, the flag is only ever set to true here, never cleared, so it
        // relies on the new object's default false.
        if ((!string.IsNullOrEmpty(fieldValue) && !string.IsNullOrEmpty(fieldValue2)) || IsAllHoursSunday)
        {
            LoadProperty(IsSundayCheckedProperty, true);
        }


      // These last three use the private setters, which call LoadProperty, so the effect matches
      // the LoadProperty calls above.
      ShopDefaultSubletMarkup = rdr.GetDecimal("ShopDefaultSubletMarkup");
      // GetNullableInt32 lets a missing capacity stay null instead of becoming 0.
      AppointmentCapacity = rdr.GetNullableInt32("AppointmentCapacity");
      IsAutoApproveAppointment = rdr.GetBoolean("IsAutoApproveAppointment");
    }

    #endregion Data Access

    #region GetMaintshopID

    /// <summary>
    /// Runs GetMaintshopIDCommand through the data portal and returns the ID it found; a
    /// description that finds nothing yields 0, not an exception.
    /// </summary>
    public static int GetMaintshopID(string maintShopDesc)
    {
        var info = DataPortal.Execute(new GetMaintshopIDCommand(maintShopDesc));
        return info.MaintShopID;
    }

    #region Commands

    /// <summary>
    /// Nested command that holds its input and result in fields, so the data portal can carry it to
    /// DataPortal_Execute and back to GetMaintshopID.
    /// </summary>
    [Serializable]
    private class GetMaintshopIDCommand : CommandBase<GetMaintshopIDCommand>
    {
        private readonly string _maintShopDesc;

        /// <summary>
        /// Result field; it keeps its default 0 unless the scalar query returns a value.
        /// </summary>
        private int _maintShopID;
        public int MaintShopID { get { return _maintShopID; } }

        public GetMaintshopIDCommand(string maintShopDesc)
        {
            _maintShopDesc = maintShopDesc;
        }
        /// <summary>
        /// Runs faster.TLMaintShopIDGet and reads only the first column of the first row through
        /// ExecuteScalar.
        /// </summary>
        protected override void DataPortal_Execute()
        {
            using (ZennotiaConnectionManager cManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = cManager.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopIDGet"))
                {
                    cm.Parameters.Add(cManager.CreateParameter("@p_MaintShopDesc", _maintShopDesc));

                    // The scalar comes back as object, so it is converted with Convert.ToInt32
                    // rather than cast.
                    object id = cm.ExecuteScalar();
                    // A null result leaves _maintShopID at 0, which is what the caller of
                    // GetMaintshopID receives for an unmatched description.
                    if (id != null)
                    {
                        _maintShopID = Convert.ToInt32(id);
                    }
                }
            }
        }
    }

    #endregion  

    #endregion
  }
}
