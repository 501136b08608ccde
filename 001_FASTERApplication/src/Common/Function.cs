using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Web;
using System.Web.Security;

using Csla;
using Csla.Core;
using Csla.Core.FieldManager;

using FASTER.Application.FieldConfiguration;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Shared helpers of the business objects: row-count checks, checksums for the concurrency
    /// checks, time zone conversions, change detection and the settings the objects read.
    /// </summary>
    public static class Function
    {
        #region Constants

        /// <summary>
        /// Name of the checksum property; it is left out of the checksum itself, so a checksum
        /// taken after a save matches one taken by a fresh fetch.
        /// </summary>
        private const string ChecksumPropertyName = "Crc32";

        /// <summary>
        /// Used when a search limit is not configured under its key in appSettings.
        /// </summary>
        private const int DefaultSearchMaxCount = 500;

        /// <summary>
        /// Used when a long-running command timeout is not configured in appSettings; the same
        /// number of seconds as the default transaction timeout.
        /// </summary>
        private const int DefaultLongCommandTimeout = GlobalConstants.DEFAULT_TRANSACTION_TIMEOUT;

        private const int MinYear = 1900;
        private const int MaxYear = 3000;

        #endregion

        #region Control BackColor

        /// <summary>
        /// Back color of the input controls whose value is required.
        /// </summary>
        public static readonly Color requiredBackColor = Color.LightYellow;

        #endregion

        #region Rows affected

        /// <summary>
        /// Fails on zero or negative counts and, when onlyOneRow is set, on any count other than
        /// one; for example, 2 rows with onlyOneRow gives the log text "2/1 rows affected".
        /// </summary>
        public static void CheckRowsAffected(this int rowsAffected, bool onlyOneRow, string message, object businessObject)
        {
            if ((onlyOneRow && rowsAffected != 1) || rowsAffected < 1)
            {
                Logger.Error(String.Format("Error: {0}{1} rows affected.", rowsAffected, onlyOneRow ? "/1" : ""));
                throw new DataPortalException(message, businessObject);
            }
        }

        /// <summary>
        /// Fails unless exactly the expected number of rows was affected.
        /// </summary>
        public static void CheckRowsAffected(int rowsAffected, int expectedRows, string message, object businessObject)
        {
            if (rowsAffected != expectedRows)
            {
                Logger.Error(String.Format("Error: {0}/{1} rows affected.", rowsAffected, expectedRows));
                throw new DataPortalException(message, businessObject);
            }
        }

        /// <summary>
        /// Fails when no row was affected.
        /// </summary>
        public static void CheckRowsAffected(int rowsAffected, string message, object businessObject)
        {
            CheckRowsAffected(rowsAffected, false, message, businessObject);
        }

        #endregion

        #region Checksum

        /// <summary>
        /// CRC-32 over the values held by the field manager, in property registration order. The
        /// Crc32 field itself is left out; child objects and lists held in fields add their own
        /// field values, so a change in a child changes the checksum too. A field never set counts
        /// as the property's default value.
        /// </summary>
        public static uint GetChecksum(this FieldDataManager fieldManager)
        {
            var text = new StringBuilder();
            AppendFieldManager(text, fieldManager, 0);
            return Crc32(Encoding.UTF8.GetBytes(text.ToString()));
        }

        private static void AppendFieldManager(StringBuilder text, FieldDataManager fieldManager, int depth)
        {
            if (fieldManager == null)
                return;

            foreach (IPropertyInfo property in fieldManager.GetRegisteredProperties())
            {
                if (property.Name == ChecksumPropertyName)
                    continue;

                object value = fieldManager.FieldExists(property)
                    ? fieldManager.GetFieldData(property).Value
                    : property.DefaultValue;

                AppendValue(text, value, depth);
                text.Append('\u001e');
            }
        }

        private static void AppendValue(StringBuilder text, object value, int depth)
        {
            if (value == null || value is DBNull)
                return;

            if (value is string)
            {
                text.Append((string)value);
            }
            else if (value is DateTime)
            {
                text.Append(((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fffffff", CultureInfo.InvariantCulture));
            }
            else if (value is decimal)
            {
                // G29 drops trailing zeros, so 1.5 and 1.50 give the same text.
                text.Append(((decimal)value).ToString("G29", CultureInfo.InvariantCulture));
            }
            else if (value is byte[])
            {
                text.Append(Convert.ToBase64String((byte[])value));
            }
            else if (value is IFormattable)
            {
                text.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
            }
            else if (depth < 8 && GetFieldManager(value) != null)
            {
                text.Append('{');
                AppendFieldManager(text, GetFieldManager(value), depth + 1);
                text.Append('}');
            }
            else if (depth < 8 && value is IEnumerable)
            {
                text.Append('[');
                foreach (object item in (IEnumerable)value)
                {
                    AppendValue(text, item, depth + 1);
                    text.Append('\u001f');
                }
                text.Append(']');
            }
            else
            {
                text.Append(value.ToString());
            }
        }

        /// <summary>
        /// The field manager of a child business object; it is not public, so it is read through
        /// reflection.
        /// </summary>
        private static FieldDataManager GetFieldManager(object businessObject)
        {
            System.Reflection.PropertyInfo property = businessObject.GetType().GetProperty("FieldManager",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (property == null || !typeof(FieldDataManager).IsAssignableFrom(property.PropertyType))
                return null;
            return (FieldDataManager)property.GetValue(businessObject, null);
        }

        private static uint[] _crcTable;

        private static uint Crc32(byte[] bytes)
        {
            if (_crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                _crcTable = table;
            }

            uint crc = 0xFFFFFFFFu;
            foreach (byte b in bytes)
                crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        #endregion

        #region Time zones

        /// <summary>
        /// The signed-in user's time zone; the server's own zone when nobody is signed in or the
        /// user's zone cannot be resolved.
        /// </summary>
        private static TimeZoneInfo UserTimeZone
        {
            get
            {
                var identity = Csla.ApplicationContext.User == null ? null : Csla.ApplicationContext.User.Identity as ZENNOTIAIdentity;
                if (identity != null && identity.IsAuthenticated)
                {
                    try
                    {
                        return identity.TimeZone ?? TimeZoneInfo.Local;
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning(ex);
                    }
                }
                return TimeZoneInfo.Local;
            }
        }

        /// <summary>
        /// DateTime.MinValue and MaxValue mean "no date" and are never shifted.
        /// </summary>
        private static bool IsNoDate(DateTime value)
        {
            return value == DateTime.MinValue || value == DateTime.MaxValue;
        }

        /// <summary>
        /// Converts a stored UTC time to the user's time zone.
        /// </summary>
        public static DateTime ToLocalTime(DateTime utcDateTime)
        {
            return ToLocalTime(utcDateTime, UserTimeZone);
        }

        public static DateTime? ToLocalTime(DateTime? utcDateTime)
        {
            return utcDateTime.HasValue ? ToLocalTime(utcDateTime.Value) : (DateTime?)null;
        }

        /// <summary>
        /// Converts a stored UTC time to the given zone; a null zone means the user's zone. A value
        /// of kind Local is a server-local time and is taken to UTC first.
        /// </summary>
        public static DateTime ToLocalTime(DateTime utcDateTime, TimeZoneInfo timeZone)
        {
            if (IsNoDate(utcDateTime))
                return utcDateTime;

            DateTime utc = utcDateTime.Kind == DateTimeKind.Local
                ? utcDateTime.ToUniversalTime()
                : DateTime.SpecifyKind(utcDateTime, DateTimeKind.Utc);
            return TimeZoneInfo.ConvertTimeFromUtc(utc, timeZone ?? UserTimeZone);
        }

        public static DateTime? ToLocalTime(DateTime? utcDateTime, TimeZoneInfo timeZone)
        {
            return utcDateTime.HasValue ? ToLocalTime(utcDateTime.Value, timeZone) : (DateTime?)null;
        }

        /// <summary>
        /// Converts a time in the user's time zone to UTC for storage.
        /// </summary>
        public static DateTime ToUtc(DateTime localDateTime)
        {
            return ToUtc(localDateTime, UserTimeZone);
        }

        public static DateTime? ToUtc(DateTime? localDateTime)
        {
            return localDateTime.HasValue ? ToUtc(localDateTime.Value) : (DateTime?)null;
        }

        /// <summary>
        /// Converts a time in the given zone to UTC; a null zone means the user's zone. A value of
        /// kind Utc is returned as it is and one of kind Local is a server-local time. A time that
        /// does not exist in the zone (skipped by a daylight saving change) is moved past the gap.
        /// </summary>
        public static DateTime ToUtc(DateTime localDateTime, TimeZoneInfo timeZone)
        {
            if (IsNoDate(localDateTime) || localDateTime.Kind == DateTimeKind.Utc)
                return localDateTime;
            if (localDateTime.Kind == DateTimeKind.Local)
                return localDateTime.ToUniversalTime();

            TimeZoneInfo zone = timeZone ?? UserTimeZone;
            DateTime value = DateTime.SpecifyKind(localDateTime, DateTimeKind.Unspecified);
            if (zone.IsInvalidTime(value))
                value = value.AddHours(1);
            return TimeZoneInfo.ConvertTimeToUtc(value, zone);
        }

        public static DateTime? ToUtc(DateTime? localDateTime, TimeZoneInfo timeZone)
        {
            return localDateTime.HasValue ? ToUtc(localDateTime.Value, timeZone) : (DateTime?)null;
        }

        /// <summary>
        /// Converts a time given in the source zone (for example a shop's opening time in the
        /// shop's zone) to the user's time zone.
        /// </summary>
        public static DateTime? ToUserTime(DateTime? dateTime, TimeZoneInfo sourceTimeZone)
        {
            if (!dateTime.HasValue || sourceTimeZone == null || IsNoDate(dateTime.Value))
                return dateTime;

            DateTime utc = ToUtc(DateTime.SpecifyKind(dateTime.Value, DateTimeKind.Unspecified), sourceTimeZone);
            return ToLocalTime(utc);
        }

        /// <summary>
        /// The time zone of a maintenance shop, from the shop's Windows or IANA zone id.
        /// </summary>
        public static TimeZoneInfo GetMaintShopTimeZone(int maintShopID)
        {
            return TimeZoneInfo.FindSystemTimeZoneById(TLMaintShopInfo.GetInfo(maintShopID).KeyName);
        }

        public static DateTime GetCurrentUtcDate()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// The current date and time in the user's time zone.
        /// </summary>
        public static DateTime GetCurrentLocalDate()
        {
            return ToLocalTime(GetCurrentUtcDate());
        }

        #endregion

        #region Dates and times

        /// <summary>
        /// Next due date of a date cycle: the previous date moved on by length days, weeks, months
        /// or years; an annual or monthly date cycle moves on by one year or one month. Gives null
        /// when the cycle or the previous date is missing.
        /// </summary>
        public static DateTime? CalculateNextDate(int? dateCycleID, DateTime? previousDate, int? length)
        {
            if (!dateCycleID.HasValue || !previousDate.HasValue)
                return null;

            int step = length.GetValueOrDefault();
            DateTime previous = previousDate.Value;
            switch ((PmCycle)dateCycleID.Value)
            {
                case PmCycle.Days:
                    return previous.AddDays(step);
                case PmCycle.Weeks:
                    return previous.AddDays(7 * step);
                case PmCycle.Months:
                    return previous.AddMonths(step);
                case PmCycle.Years:
                    return previous.AddYears(step);
                case PmCycle.AnnualDate:
                    return previous.AddYears(1);
                case PmCycle.MonthlyDate:
                    return previous.AddMonths(1);
                default:
                    return null;
            }
        }

        /// <summary>
        /// End of a span of the given hours starting at start.
        /// </summary>
        public static DateTime CalcEndDate(DateTime start, decimal hours)
        {
            return start.AddHours((double)hours);
        }

        /// <summary>
        /// The date part of date with the time of day of time.
        /// </summary>
        public static DateTime CombineDateTime(DateTime date, DateTime time)
        {
            return date.Date.Add(time.TimeOfDay);
        }

        /// <summary>
        /// Hours as "h:mm:ss", for example 1.5 gives "1:30:00".
        /// </summary>
        public static string DisplayHoursMinutesSeconds(decimal hours)
        {
            long totalSeconds = (long)Math.Round(Math.Abs(hours) * 3600m, MidpointRounding.AwayFromZero);
            return string.Format("{0}{1}:{2:00}:{3:00}", hours < 0 ? "-" : string.Empty,
                totalSeconds / 3600, totalSeconds / 60 % 60, totalSeconds % 60);
        }

        /// <summary>
        /// The time of day as decimal hours, for example 08:30 gives 8.5.
        /// </summary>
        public static decimal TimeToDecimal(DateTime time)
        {
            return time.Hour + time.Minute / 60m + time.Second / 3600m;
        }

        /// <summary>
        /// Throws when a given year lies outside 1900 to 3000; no year passes.
        /// </summary>
        public static void CheckYearRange(int? year, object businessObject)
        {
            if (year.HasValue && (year.Value < MinYear || year.Value > MaxYear))
            {
                throw new DataPortalException(string.Format(StringResources.RangeValidationInclusiveBothMessage,
                    "Year", MinYear, MaxYear), businessObject);
            }
        }

        #endregion

        #region Current user

        /// <summary>
        /// The signed-in user's ID, or 0 when the current identity is not a ZENNOTIAIdentity.
        /// </summary>
        public static int GetCurrentUserID()
        {
            var identity = Csla.ApplicationContext.User == null ? null : Csla.ApplicationContext.User.Identity as ZENNOTIAIdentity;
            return identity == null ? 0 : identity.UserId;
        }

        /// <summary>
        /// Signs the named user in as the current principal; false for an empty or unknown name.
        /// </summary>
        public static bool ValidateFasterWebUserWithName(string userName)
        {
            if (string.IsNullOrWhiteSpace(userName))
                return false;
            return ZENNOTIAPrincipal.GetUserByName(userName);
        }

        #endregion

        #region Change state

        /// <summary>
        /// NoChange when the value equals the original, otherwise Change.
        /// </summary>
        public static ChangeState GetChangeState(object original, object current)
        {
            return IsSame(original, current) ? ChangeState.NoChange : ChangeState.Change;
        }

        /// <summary>
        /// NoChange, ParamOneOnly or ParamTwoOnly when one of the two values changed, ParamBoth
        /// when both did.
        /// </summary>
        public static ChangeState GetChangeState(object originalOne, object currentOne, object originalTwo, object currentTwo)
        {
            bool oneChanged = !IsSame(originalOne, currentOne);
            bool twoChanged = !IsSame(originalTwo, currentTwo);

            if (oneChanged && twoChanged)
                return ChangeState.ParamBoth;
            if (oneChanged)
                return ChangeState.ParamOneOnly;
            if (twoChanged)
                return ChangeState.ParamTwoOnly;
            return ChangeState.NoChange;
        }

        /// <summary>
        /// For three or more original and current pairs, given one pair after the other:
        /// NoChange when none changed; ParamOneOnly to ParamFourOnly when only the first, second,
        /// third or fourth pair changed; Change otherwise.
        /// </summary>
        public static ChangeState GetChangeState(params object[] originalAndCurrentPairs)
        {
            int changedCount = 0;
            int changedPair = -1;
            for (int i = 0; i + 1 < originalAndCurrentPairs.Length; i += 2)
            {
                if (!IsSame(originalAndCurrentPairs[i], originalAndCurrentPairs[i + 1]))
                {
                    changedCount++;
                    changedPair = i / 2;
                }
            }

            if (changedCount == 0)
                return ChangeState.NoChange;
            if (changedCount > 1)
                return ChangeState.Change;
            switch (changedPair)
            {
                case 0: return ChangeState.ParamOneOnly;
                case 1: return ChangeState.ParamTwoOnly;
                case 2: return ChangeState.ParamThreeOnly;
                case 3: return ChangeState.ParamFourOnly;
                default: return ChangeState.Change;
            }
        }

        /// <summary>
        /// Text is compared without regard to case, as the database compares it for duplicates.
        /// </summary>
        private static bool IsSame(object original, object current)
        {
            if (original is string && current is string)
                return string.Equals((string)original, (string)current, StringComparison.OrdinalIgnoreCase);
            return object.Equals(original, current);
        }

        #endregion

        #region Strings

        public static string Trim(string value)
        {
            return value == null ? null : value.Trim();
        }

        /// <summary>
        /// True when the text is no longer than maxLength; a null text passes.
        /// </summary>
        public static bool CheckLength(string value, int maxLength)
        {
            return value == null || value.Length <= maxLength;
        }

        /// <summary>
        /// Drops the characters that break chart labels and scripts (quotes, backslashes, angle
        /// brackets and the like); letters, digits, spaces and plain punctuation stay.
        /// </summary>
        public static string RemoveSpecialCharacterFromString(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            return System.Text.RegularExpressions.Regex.Replace(value, @"[^\w\s\-.,/()#:+&]", string.Empty);
        }

        /// <summary>
        /// Character code of the first character, 0 for an empty text.
        /// </summary>
        public static int GetAsciiValue(string value)
        {
            return string.IsNullOrEmpty(value) ? 0 : (int)value[0];
        }

        /// <summary>
        /// The EnumMember text of the named member, or the name itself when it has none.
        /// </summary>
        public static string GetEnumMemberAttrValue(Type enumType, string memberName)
        {
            System.Reflection.FieldInfo field = enumType.GetField(memberName, BindingFlags.Public | BindingFlags.Static);
            if (field == null)
                return memberName;
            var attribute = (EnumMemberAttribute)Attribute.GetCustomAttribute(field, typeof(EnumMemberAttribute));
            return attribute != null && attribute.Value != null ? attribute.Value : memberName;
        }

        /// <summary>
        /// A password stored encrypted with the machine key of the membership provider.
        /// </summary>
        public static string UnEncodePassword(string encodedPassword)
        {
            return new FASTER.MembershipProvider.ZENNOTIAMembershipProvider(MembershipPasswordFormat.Encrypted).UnEncodePassword(encodedPassword);
        }

        /// <summary>
        /// The domain of a permission, from its ID: 10001 and up are Home, 20001 and up Assets,
        /// and so on in DomainName order; IDs below 10000 count by thousands.
        /// </summary>
        public static string DomainName(int permissionID)
        {
            int group = permissionID >= 10000 ? permissionID / 10000 : permissionID / 1000;
            int domain = group - 1;
            return Enum.IsDefined(typeof(FASTER.Application.Security.DomainName), domain)
                ? ((FASTER.Application.Security.DomainName)domain).ToString()
                : string.Empty;
        }

        /// <summary>
        /// True for a relative URL of this site ("/path" or "~/path"), false for anything that
        /// could lead to another host.
        /// </summary>
        public static bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;
            if (url[0] == '/')
                return url.Length == 1 || (url[1] != '/' && url[1] != '\\');
            if (url.Length > 1 && url[0] == '~' && url[1] == '/')
                return url.Length == 2 || (url[2] != '/' && url[2] != '\\');
            return false;
        }

        #endregion

        #region Settings

        /// <summary>
        /// The value of an application setting stored in the database.
        /// </summary>
        public static string ApplicationSettings(ApplicationSetting applicationSetting)
        {
            return ApplicationSettingsInfo.GetInfo(applicationSetting).Value;
        }

        /// <summary>
        /// True when the hosted authentication provider is switched on; a missing setting means
        /// off.
        /// </summary>
        public static bool IsAuth0Enabled
        {
            get
            {
                try
                {
                    return IsTrue(ApplicationSettings(ApplicationSetting.EnableAuthenticationProvider));
                }
                catch (Exception ex)
                {
                    Logger.Warning(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// True when the password strength setting asks for strong passwords.
        /// </summary>
        public static bool IsStrongPasswordRequired()
        {
            string value = ApplicationSettings(ApplicationSetting.PasswordStrength);
            return IsTrue(value) || string.Equals(Trim(value), "Strong", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsTrue(string value)
        {
            bool result;
            value = Trim(value);
            return value == "1" || (bool.TryParse(value, out result) && result);
        }

        /// <summary>
        /// The search limit configured in appSettings under the given key.
        /// </summary>
        public static int GetSearchMaxCount(string key)
        {
            return GetAppSettingInt(key, DefaultSearchMaxCount);
        }

        /// <summary>
        /// True when appSettings holds a positive whole "Max Pool Size".
        /// </summary>
        public static bool IsMaxPoolSizeValid()
        {
            int maxPoolSize;
            return int.TryParse(ConfigurationManager.AppSettings["Max Pool Size"], out maxPoolSize) && maxPoolSize > 0;
        }

        public static int DashboardKpiTimeout()
        {
            return GetAppSettingInt("DashboardKpiTimeout", DefaultLongCommandTimeout);
        }

        public static int PartIssueSearchTimeout()
        {
            return GetAppSettingInt("PartIssueSearchTimeout", DefaultLongCommandTimeout);
        }

        public static int PartCloseOutTimeout()
        {
            return GetAppSettingInt("PartCloseOutTimeout", DefaultLongCommandTimeout);
        }

        public static int ProcessInventorySnapshotTimeout()
        {
            return GetAppSettingInt("ProcessInventorySnapshotTimeout", DefaultLongCommandTimeout);
        }

        public static int IndirectLaborSearchTimeout()
        {
            return GetAppSettingInt("IndirectLaborSearchTimeout", DefaultLongCommandTimeout);
        }

        private static int GetAppSettingInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(ConfigurationManager.AppSettings[key], out value) && value > 0 ? value : defaultValue;
        }

        #endregion

        #region Cache and log

        /// <summary>
        /// The result of the static method methodName of T called with args, kept in the
        /// application cache under the connection, type, method and arguments.
        /// </summary>
        public static T GetCacheVaule<T>(string typeName, string methodName, params object[] args) where T : class
        {
            args = args ?? new object[0];
            string cacheKey = new StringBuilder(ZennotiaConnectionManager.ConnectionStringName)
                .Append(':').Append(typeName).Append(':').Append(methodName)
                .Append(':').Append(string.Join(":", args.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))))
                .ToString();

            var cacheManager = CacheManager.Instance;
            object cached = cacheManager?.Get(cacheKey);
            if (cached != null)
                return (T)cached;

            MethodInfo method = typeof(T).GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length
                    && m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
            if (method == null)
                throw new MissingMethodException(typeName, methodName);

            T value = (T)method.Invoke(null, args);
            cacheManager?.Add(cacheKey, value, true);
            return value;
        }

        /// <summary>
        /// Removes from the application cache every entry whose key starts with cacheName
        /// followed by key, so the pages build it again.
        /// </summary>
        public static void ClearDependentApplicationCache(string cacheName, string key)
        {
            string prefix = cacheName + key;
            var keys = new List<string>();
            foreach (DictionaryEntry entry in HttpRuntime.Cache)
            {
                string entryKey = entry.Key as string;
                if (entryKey != null && entryKey.StartsWith(prefix, StringComparison.Ordinal))
                    keys.Add(entryKey);
            }
            foreach (string entryKey in keys)
                HttpRuntime.Cache.Remove(entryKey);
        }

        /// <summary>
        /// Writes a debug message to the log; authentication provider messages are marked as
        /// such.
        /// </summary>
        public static void Debug(string message, bool isAuthenticationProvider = false)
        {
            Logger.Verbose(isAuthenticationProvider ? "[AuthenticationProvider] " + message : message);
        }

        #endregion
    }
}
