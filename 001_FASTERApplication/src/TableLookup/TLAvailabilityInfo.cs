/*
 * Loads one read-only availability lookup record from the "faster.TLAvailabilityGet" stored
 * procedure through the CSLA DataPortal and exposes it as get-only properties. The GetInfo and
 * GetInfoByDesc factories pass DataPortal.Fetch either a plain string or a private Criteria
 * object, and the DataPortal routes each to the DataPortal_Fetch overload with the matching
 * parameter type. Both overloads read only the first row the procedure returns and hand it to
 * Fetch. Fetch loads the raw columns first, then derives AvailabilityDescEx and AvailableDays from
 * values it has already loaded. The internal reader constructor lets TLAvailabilityInfoList build
 * one item per row from a reader it is already advancing.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Security;
using System.Text;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

#endregion

/******************************************************
 * TLAvailabilityInfo - Readonly DataBased Object Pattern Used
 * 
 * In keeping with standard readonly templated criteria:
 * 
 * 1) Objects used for querying the database must conclude with the
 * "Criteria" suffix.
 * 2) Get (Availability) or GetInfo (Availability) overloaded factory methods, 
 * 
 *****************************************************/

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only CSLA business object: values are written only through LoadProperty inside this
    /// class, so callers see a fixed snapshot of the fetched row. The class is marked serializable
    /// so the DataPortal can serialize it.
    /// </summary>
    [Serializable()]
    public class TLAvailabilityInfo : ReadOnlyBase<TLAvailabilityInfo>
    {
        #region  Business Properties & Methods

        /// <summary>
        /// Each registered PropertyInfo is static metadata. The base class stores the actual value
        /// per instance, keyed by this object, and GetProperty and LoadProperty read and write
        /// through it.
        /// </summary>
        private static readonly PropertyInfo<int> AvailabilityIDProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<int>("AvailabilityID", "Availability ID"));
            
        /// <summary>
        /// Gets the Availability ID
        /// </summary>
        public int AvailabilityID
        {
            get { return GetProperty(AvailabilityIDProperty); }
        }

        private static readonly PropertyInfo<string> AvailabilityProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<string>("Availability", "Availability"));
            
        /// <summary>
        /// Gets the Availability
        /// </summary>
        public string Availability
        {
            get { return GetProperty(AvailabilityProperty); }
        }

        private static readonly PropertyInfo<string> AvailableDaysProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<string>("AvailableDays", "Available Days"));

        /// <summary>
        /// Not a database column. Fetch builds it from the seven day flags. For example, with only
        /// the Monday and Friday flags true, it holds the Monday abbreviation, ", ", then the
        /// Friday abbreviation.
        /// </summary>
        public string AvailableDays
        {
            get { return GetProperty(AvailableDaysProperty); }
        }

        private static readonly PropertyInfo<string> AvailabilityDescProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<string>("AvailabilityDesc", "Availability Description"));

        /// <summary>
        /// Gets the Availability Description
        /// </summary>
        public string AvailabilityDesc
        {
            get { return GetProperty(AvailabilityDescProperty); }
        }

        /// <summary>
        /// Registered with the lambda overload and declared public, unlike most fields here. The
        /// private setter exists so Fetch can assign it as an ordinary property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsAllHoursProperty = RegisterProperty<bool>(c => c.IsAllHours);

        public bool IsAllHours
        {
            get { return GetProperty(IsAllHoursProperty); }
            private set { LoadProperty(IsAllHoursProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> StartTimeProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<DateTime>("StartTime", "Start Time"));
        
        /// <summary>
        /// Gets the Start Time
        /// </summary>
        public DateTime StartTime
        {
            // The getter passes the stored value through Function.ToLocalTime on every read. The
            // backing field keeps the value exactly as it came from the reader.
            get { return Function.ToLocalTime(GetProperty(StartTimeProperty)); }
        }

        private static readonly PropertyInfo<DateTime> EndTimeProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<DateTime>("EndTime", "End Time"));
        
        /// <summary>
        /// Gets the End Time
        /// </summary>
        public DateTime EndTime
        {
            // Converted on read the same way as StartTime. Nothing in this class checks that
            // EndTime falls after StartTime.
            get { return Function.ToLocalTime(GetProperty(EndTimeProperty)); }
        }

        /// <summary>
        /// Each of the seven day flags maps to one reader column. SetAvailableDays reads them, in
        /// Sunday-to-Saturday order, to build AvailableDays.
        /// </summary>
        private static readonly PropertyInfo<Boolean> IsAvailableSunProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<Boolean>("IsAvailableSun", "Is Available Sunday"));
        
        /// <summary>
        /// Gets if Available on Sunday
        /// </summary>
        public Boolean IsAvailableSun
        {
            get { return GetProperty(IsAvailableSunProperty); }
        }

        private static readonly PropertyInfo<Boolean> IsAvailableMonProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<Boolean>("IsAvailableMon", "Is Available Monday"));
        
        /// <summary>
        /// Gets if Available on Monday
        /// </summary>
        public Boolean IsAvailableMon
        {
            get { return GetProperty(IsAvailableMonProperty); }
        }

        private static readonly PropertyInfo<Boolean> IsAvailableTueProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<Boolean>("IsAvailableTue", "Is Available Tuesday"));
        
        /// <summary>
        /// Gets if available on Tuesday
        /// </summary>
        public Boolean IsAvailableTue
        {
            get { return GetProperty(IsAvailableTueProperty); }
        }

        private static readonly PropertyInfo<Boolean> IsAvailableWedProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<Boolean>("IsAvailableWed", "Is Available Wednesday"));
        
        /// <summary>
        /// Gets if available on Wednesday
        /// </summary>
        public Boolean IsAvailableWed
        {
            get { return GetProperty(IsAvailableWedProperty); }
        }

        private static readonly PropertyInfo<Boolean> IsAvailableThuProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<Boolean>("IsAvailableThu", "Is Available Thursday"));

        /// <summary>
        /// Gets if available on Thursday
        /// </summary>
        public Boolean IsAvailableThu
        {
            get { return GetProperty(IsAvailableThuProperty); }
        }

        private static readonly PropertyInfo<Boolean> IsAvailableFriProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<Boolean>("IsAvailableFri", "Is Available Friday"));

        /// <summary>
        /// Gets if available on Friday
        /// </summary>
        public Boolean IsAvailableFri
        {
            get { return GetProperty(IsAvailableFriProperty); }
        }

        private static readonly PropertyInfo<Boolean> IsAvailableSatProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<Boolean>("IsAvailableSat", "Is Available Saturday"));

        /// <summary>
        /// Gets if available on Saturday
        /// </summary>
        public Boolean IsAvailableSat
        {
            get { return GetProperty(IsAvailableSatProperty); }
        }

        private static readonly PropertyInfo<Boolean> IsExcludeHolidayProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<Boolean>("IsExcludeHoliday", "Is Exclude Holiday"));

        /// <summary>
        /// Loaded straight from the IsExcludeHoliday column. No other logic in this class reads it.
        /// </summary>
        public Boolean IsExcludeHoliday
        {
            get { return GetProperty(IsExcludeHolidayProperty); }
        }

        /// <summary>
        /// Apart from being exposed, this column is compared in DataPortal_Fetch(Criteria) against
        /// a requested value to reject a row with the wrong obsolete state.
        /// </summary>
        private static readonly PropertyInfo<Boolean> IsObsoleteProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<Boolean>("IsObsolete", "Is Obsolete"));
        
        /// <summary>
        /// Gets if object is obsolete
        /// </summary>
        public Boolean IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        private static readonly PropertyInfo<string> AvailabilityDescExProperty =
            RegisterProperty(typeof(TLAvailabilityInfo),
            new PropertyInfo<string>("AvailabilityDescEx", "Availability Description Extended"));

        /// <summary>
        /// Holds "Desc [Availability]", built in Fetch. For example, a description of "Day Shift"
        /// and an availability of "DS" give "Day Shift [DS]".
        /// </summary>
        public string AvailabilityDescEx
        {
            get { return GetProperty(AvailabilityDescExProperty); }
        }

        /// <summary>
        /// Declared as a nullable bool, but Fetch fills it through the reader's GetBoolean on the
        /// DowntimeTrack column.
        /// </summary>
        private static readonly PropertyInfo<Boolean?> DowntimeTrackProperty = RegisterProperty<Boolean?>(c => c.DowntimeTrack);

        public Boolean? DowntimeTrack
        {
            get { return GetProperty(DowntimeTrackProperty); }
        }

        #endregion

        #region  Constructors & Factory Methods

        /// <summary>
        /// Carries the optional filters for the object-based fetch. A null or empty string means
        /// its parameter is not sent, and a null IsObsolete means the obsolete state is not
        /// checked.
        /// </summary>
        [Serializable]
        private class Criteria : CriteriaBase<Criteria>
        {
            public static readonly PropertyInfo<string> AvailabilityProperty = RegisterProperty<string>(c => c.Availability);
            public string Availability
            {
                get { return ReadProperty(AvailabilityProperty); }
                set { LoadProperty(AvailabilityProperty, value); }
            }

            public static readonly PropertyInfo<string> AvailabilityDescProperty = RegisterProperty<string>(c => c.AvailabilityDesc);
            public string AvailabilityDesc
            {
                get { return ReadProperty(AvailabilityDescProperty); }
                set { LoadProperty(AvailabilityDescProperty, value); }
            }

            /// <summary>
            /// Nullable so the by-code and by-description factories without an obsolete argument
            /// can leave it null and accept either state.
            /// </summary>
            public static readonly PropertyInfo<bool?> IsObsoleteProperty = RegisterProperty<bool?>(c => c.IsObsolete);
            public bool? IsObsolete
            {
                get { return ReadProperty(IsObsoleteProperty); }
                set { LoadProperty(IsObsoleteProperty, value); }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TLAvailabilityInfo"/> class.
        /// </summary>
        private TLAvailabilityInfo()
        { 
            /* Require use of factory methods */ 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TLAvailabilityInfo"/> class.
        /// </summary>
        /// <param name="dr">DataReader</param>
        internal TLAvailabilityInfo(NullableDataReader dr)
        {
            // Reads the reader's current row, so the caller must already have called Read and got
            // true. TLAvailabilityInfoList uses this constructor once per row.
            Fetch(dr);
        }

        /// <summary>
        /// Returns true if the user has row(s) to view
        /// </summary>
        /// <returns>True if Authroized</returns>
        public static bool CanGetObject()
        {
            // Always returns true, so the guard in GetInfo(string) never throws as written.
            return true;
        }

        /// <summary>
        /// Factory method. Returns a readonly TLAvailabilityInfo object.
        /// </summary>
        public static TLAvailabilityInfo GetInfo(string availability)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(
                    ExceptionResources.ObjectViewNotAllowed, "TLAvailabilityInfo"));

            // Passing a bare string routes to DataPortal_Fetch(String), which always sends it as
            // @p_Availability, including when it is null or empty.
            return DataPortal.Fetch<TLAvailabilityInfo>(availability);
        }

        
        /// <summary>
        /// Returns a readonly TLAvailabilityInfo object.
        /// </summary>
        public static TLAvailabilityInfo GetInfo(string availability, bool? isObsolete)
        {
            // Unlike GetInfo(string), this overload calls no CanGetObject check. A null isObsolete
            // accepts the row whatever its IsObsolete column holds.
            return DataPortal.Fetch<TLAvailabilityInfo>(new Criteria()
            {
                Availability = availability,
                IsObsolete = isObsolete
            });
        }

        /// <summary>
        /// Returns a readonly TLAvailabilityInfo object.
        /// </summary>
        public static TLAvailabilityInfo GetInfoByDesc(string availabilityDesc)
        {
            // Only the description is set. Availability stays null so it is not sent, and
            // IsObsolete stays null so the obsolete state is not filtered.
            return DataPortal.Fetch<TLAvailabilityInfo>(new Criteria()
            {
                AvailabilityDesc = availabilityDesc,
            });
        }

        /// <summary>
        /// Returns a readonly TLAvailabilityInfo object.
        /// </summary>
        public static TLAvailabilityInfo GetInfoByDesc(string availabilityDesc, bool? isObsolete)
        {
            // Same lookup by description, but a non-null isObsolete makes the fetch throw when the
            // first returned row has a different obsolete flag.
            return DataPortal.Fetch<TLAvailabilityInfo>(new Criteria()
            {
                AvailabilityDesc = availabilityDesc,
                IsObsolete = isObsolete
            });
        }

        #endregion

        #region  DataPortal (internal) methods

        /// <summary>
        /// Handles the string form of the fetch. The parameter is added unconditionally, unlike the
        /// Criteria overload, which skips empty values.
        /// </summary>
        private void DataPortal_Fetch(String criteria)
        {
            // The using blocks dispose the connection manager, the command and the reader even
            // when the fetch throws.
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper wrapper = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLAvailabilityGet"))
                {
                    wrapper.Parameters.Add(cm.CreateParameter("@p_Availability", criteria));

                    using (NullableDataReader dr = new NullableDataReader(wrapper.ExecuteReader()))
                    {
                        // Only the first row is used; any further rows are ignored. No row at all
                        // raises DataPortalException, so callers never get an empty object.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLAvailabilityInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper wrapper = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLAvailabilityGet"))
                {
                    // Each parameter is added only when it is non-empty. If both are empty, the
                    // procedure runs with no parameters, which is the same call the list uses to
                    // return every row, and the first of those rows is taken.
                    if (!String.IsNullOrEmpty(criteria.Availability))
                        wrapper.Parameters.Add(cm.CreateParameter("@p_Availability", criteria.Availability));

                    if (!String.IsNullOrEmpty(criteria.AvailabilityDesc))
                        wrapper.Parameters.Add(cm.CreateParameter("@p_AvailabilityDesc", criteria.AvailabilityDesc));

                    using (NullableDataReader dr = new NullableDataReader(wrapper.ExecuteReader()))
                    {
                        // As in the string overload, only the first row is examined.
                        if (dr.Read())
                        {
                            // The obsolete filter is applied here, after the read, not in the
                            // procedure, and a mismatch throws rather than moving to the next row.
                            // For example, IsObsolete = false with a first row flagged obsolete
                            // gives an exception even if a later row would match.
                            if (criteria.IsObsolete == null || (dr.GetBoolean("IsObsolete") == criteria.IsObsolete.Value))
                                Fetch(dr);
                            else
                                throw new DataPortalException(ExceptionResources.TLAvailabilityInfoGet, this);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLAvailabilityInfoGet, this);
                        }
                    }
                }
            }
        }
        #endregion

        #region  Common Routines

        /// <summary>
        /// Order matters. The raw column loads must come first, because the AvailabilityDescEx
        /// format reads back the loaded description and code, and SetAvailableDays reads the
        /// day-flag properties loaded just before it.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AvailabilityIDProperty, dr.GetInt32("AvailabilityID"));
            LoadProperty(AvailabilityProperty, dr.GetString("Availability"));
            LoadProperty(AvailabilityDescProperty, dr.GetString("AvailabilityDesc"));
            LoadProperty(StartTimeProperty, dr.GetDateTime("StartTime"));
            LoadProperty(EndTimeProperty, dr.GetDateTime("EndTime"));
            LoadProperty(IsAvailableSunProperty, dr.GetBoolean("IsAvailableSun"));
            LoadProperty(IsAvailableMonProperty, dr.GetBoolean("IsAvailableMon"));
            LoadProperty(IsAvailableTueProperty, dr.GetBoolean("IsAvailableTue"));
            LoadProperty(IsAvailableWedProperty, dr.GetBoolean("IsAvailableWed"));
            LoadProperty(IsAvailableThuProperty, dr.GetBoolean("IsAvailableThu"));
            LoadProperty(IsAvailableFriProperty, dr.GetBoolean("IsAvailableFri"));
            LoadProperty(IsAvailableSatProperty, dr.GetBoolean("IsAvailableSat"));
            LoadProperty(IsExcludeHolidayProperty, dr.GetBoolean("IsExcludeHoliday"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(DowntimeTrackProperty, dr.GetBoolean("DowntimeTrack"));

            // ReadProperty returns the values loaded a few lines above. A null description or code
            // formats as an empty string, for example " [DS]".
            LoadProperty(AvailabilityDescExProperty, string.Format("{0} [{1}]", ReadProperty(AvailabilityDescProperty), ReadProperty(TLAvailabilityInfo.AvailabilityProperty)));

            // Passes this object itself, so the days string reflects the flags Fetch has just
            // loaded.
            StringBuilder availableDays = SetAvailableDays(this);
            LoadProperty(AvailableDaysProperty, availableDays.ToString());

            // Set through the private setter, last, after the derived values. Nothing derived here
            // depends on it.
            IsAllHours = dr.GetBoolean("IsAllHours");

        }

        /// <summary>
        /// Method to create a Comma Seperated Value (CSV) string from all available days
        /// </summary>
        /// <param name="tLAvailabilityInfo">Business Object</param>
        /// <returns>StringBuilder containing a CSV string</returns>
        private StringBuilder SetAvailableDays(TLAvailabilityInfo tLAvailabilityInfo)
        {
            // Days are appended in a fixed order, Sunday through Saturday, whatever order the
            // flags come in.
            StringBuilder availableDays = new StringBuilder();

            if (tLAvailabilityInfo.IsAvailableSun)
            {
                AppendDay(availableDays, StringResources.SunAbbrev);
            }
            if (tLAvailabilityInfo.IsAvailableMon)
            {
                AppendDay(availableDays, StringResources.MonAbbrev);
            }
            if (tLAvailabilityInfo.IsAvailableTue)
            {
                AppendDay(availableDays, StringResources.TueAbbrev);
            }
            if (tLAvailabilityInfo.IsAvailableWed)
            {
                AppendDay(availableDays, StringResources.WedAbbrev);
            }
            if (tLAvailabilityInfo.IsAvailableThu)
            {
                AppendDay(availableDays, StringResources.ThuAbbrev);
            }
            if (tLAvailabilityInfo.IsAvailableFri)
            {
                AppendDay(availableDays, StringResources.FriAbbrev);
            }
            if (tLAvailabilityInfo.IsAvailableSat)
            {
                AppendDay(availableDays, StringResources.SatAbbrev);
            }
            return availableDays;
        }

        /// <summary>
        /// Method to append a day to a comma seperated string value
        /// </summary>
        /// <param name="availableDays">StringBuilder to append a day to</param>
        /// <param name="day">The day to append to the string</param>
        private void AppendDay(StringBuilder availableDays, string day)
        {
            // A separator goes in only once the builder already holds a day, so the result never
            // starts with a comma. With no day flags set, AvailableDays ends up as an empty
            // string.
            if (availableDays.Length > 0)
            {
                // Add Comma if previous value exists
                availableDays.Append(", ");
            }
            // Append Day Abbreviation
            availableDays.Append(day);
        }

        #endregion
    }
}
