/*
 * Loads one labor shift record as a read-only CSLA object, looked up either by shift ID or by
 * technician ID. Each factory method checks CanGetObject and then calls DataPortal.Fetch, and the
 * argument's type decides which DataPortal_Fetch overload runs. Both overloads run a stored
 * procedure and pass only the first row to the shared Fetch routine, or throw if no row comes
 * back. Fetch also serves the internal reader constructor, so a list can build items from rows of
 * its own reader. Start and end times are converted with Function.ToLocalTime only when they are
 * read, not when they are stored.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using System.ComponentModel.DataAnnotations;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TL Labor Shift Info (read only object).
    /// </summary>
    [Serializable]
	public class TLLaborShiftInfo : ReadOnlyBase<TLLaborShiftInfo>
    {
        /// <summary>
        /// Private, so callers must go through the factory methods, while the data portal can still
        /// create an empty instance before calling DataPortal_Fetch on it.
        /// </summary>
        private TLLaborShiftInfo() { /* require use of factory method */ }

         /// <summary>
         /// Builds the object from whatever row the reader is on now. The caller must already have
         /// called Read, and it keeps ownership of the reader.
         /// </summary>
         internal TLLaborShiftInfo(FASTER.Application.Common.NullableDataReader dr)
        {
            Fetch(dr);
        }

        #region Security
        /// <summary>
        /// Always returns true, so the SecurityException branch in both factory methods is never
        /// taken as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Gets the TL Labor Shift Info object.
        /// </summary>
        /// <param name="laborShiftID">The LaborShiftID parameter of the TLLaborShift to fetch.</param>
        /// <returns>A reference to the fetched TL Labor Shift Info object.</returns>
        public static TLLaborShiftInfo GetInfo(int laborShiftID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborShiftInfo"));
            // The plain int argument makes the data portal pick DataPortal_Fetch(int), which looks
            // the shift up by its own ID.
            return DataPortal.Fetch<TLLaborShiftInfo>(laborShiftID);
        }

        /// <summary>
        /// Gets the TL Labor Shift Info by technician object.
        /// </summary>
        /// <param name="technicianID">Technician ID</param>
        public static TLLaborShiftInfo GetInfoByTechnician(int technicianID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborShiftInfo"));
            // Both IDs are ints, so the technician ID is wrapped in Criteria to give it a distinct
            // type. That makes the data portal pick DataPortal_Fetch(Criteria) instead of the
            // shift-ID overload.
            return DataPortal.Fetch<TLLaborShiftInfo>(new Criteria(technicianID));
        }
        #endregion

        #region Fetch
        /// <summary>
        /// Loads the shift assigned to a technician. Only the first returned row is used and any
        /// later rows are ignored. An empty result throws DataPortalException rather than returning
        /// an unfilled object.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var cn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborShiftByTechnicianGet"))
                {
                    cm.Parameters.Add(cn.CreateParameter("@p_TechnicianID", criteria.TechnicianID));
                    using (var dr = new FASTER.Application.Common.NullableDataReader(cm.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLLaborShiftInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the technician lookup, but it passes the shift ID to the TLLaborShiftGet
        /// procedure, which the list class also calls with other parameters.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var cn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborShiftGet"))
                {
					cm.Parameters.Add(cn.CreateParameter("@p_LaborShiftID", criteria));
                    using (var dr = new FASTER.Application.Common.NullableDataReader(cm.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLLaborShiftInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the reader's current row into the registered properties by column name. Each name
        /// used here must match a column the procedure returns.
        /// </summary>
        private void Fetch(FASTER.Application.Common.NullableDataReader rdr)
        {
            LoadProperty(LaborShiftIDProperty, rdr.GetInt32("LaborShiftID"));
            LoadProperty(LaborShiftDescProperty, rdr.GetString("LaborShiftDesc"));
            LoadProperty(LaborShiftStartTimeProperty, rdr.GetDateTime("LaborShiftStartTime"));
            LoadProperty(LaborShiftEndTimeProperty, rdr.GetDateTime("LaborShiftEndTime"));
            LoadProperty(IsLaborShiftSunProperty, rdr.GetBoolean("IsLaborShiftSun"));
            LoadProperty(IsLaborShiftMonProperty, rdr.GetBoolean("IsLaborShiftMon"));
            LoadProperty(IsLaborShiftTueProperty, rdr.GetBoolean("IsLaborShiftTue"));
            LoadProperty(IsLaborShiftWedProperty, rdr.GetBoolean("IsLaborShiftWed"));
            LoadProperty(IsLaborShiftThuProperty, rdr.GetBoolean("IsLaborShiftThu"));
            LoadProperty(IsLaborShiftFriProperty, rdr.GetBoolean("IsLaborShiftFri"));
            LoadProperty(IsLaborShiftSatProperty, rdr.GetBoolean("IsLaborShiftSat"));
            // isFirstday stays true until some day has been written into LaborShiftDays, so only
            // the first day is written without a leading comma. Days go in fixed Sun-to-Sat order.
            // For example, with Mon, Wed and Fri set, the value grows "Mon", then "Mon,Wed", then
            // "Mon,Wed,Fri". If no flag is set, LaborShiftDays is never loaded and keeps its
            // registered default.
            bool isFirstday = true;
            // These checks read the flags through the public getters, so the seven day flags must
            // be loaded above before this point.
            if(IsLaborShiftSun) { LoadProperty(LaborShiftDaysProperty, "Sun"); isFirstday=false; }
            if(IsLaborShiftMon) { if(isFirstday) { LoadProperty(LaborShiftDaysProperty, "Mon"); isFirstday=false; }
                else 
                { LoadProperty(LaborShiftDaysProperty, ReadProperty(LaborShiftDaysProperty) + ",Mon"); } }
            if(IsLaborShiftTue) { if(isFirstday) { LoadProperty(LaborShiftDaysProperty, "Tue"); isFirstday=false; }
                else 
                { LoadProperty(LaborShiftDaysProperty, ReadProperty(LaborShiftDaysProperty) + ",Tue"); } }
            if(IsLaborShiftWed) { if(isFirstday) { LoadProperty(LaborShiftDaysProperty, "Wed"); isFirstday=false; }
                else 
                { LoadProperty(LaborShiftDaysProperty, ReadProperty(LaborShiftDaysProperty) + ",Wed"); } }
            if(IsLaborShiftThu) { if(isFirstday) { LoadProperty(LaborShiftDaysProperty, "Thu"); isFirstday=false; }
                else 
                { LoadProperty(LaborShiftDaysProperty, ReadProperty(LaborShiftDaysProperty) + ",Thu"); } }
            if(IsLaborShiftFri) { if(isFirstday) { LoadProperty(LaborShiftDaysProperty, "Fri"); isFirstday=false; }
                else 
                { LoadProperty(LaborShiftDaysProperty, ReadProperty(LaborShiftDaysProperty) + ",Fri"); } }
            if(IsLaborShiftSat) { if(isFirstday) { LoadProperty(LaborShiftDaysProperty, "Sat"); isFirstday=false; }
                else 
                { LoadProperty(LaborShiftDaysProperty, ReadProperty(LaborShiftDaysProperty) + ",Sat"); } }
            // The overtime and obsolete flags are loaded after the day summary; their order does
            // not matter because the summary reads only the day flags.
            LoadProperty(IsLaborShiftChargeOverTimeProperty, rdr.GetBoolean("IsLaborShiftChargeOverTime"));
            LoadProperty(IsLaborShiftPromptOverTimeProperty, rdr.GetBoolean("IsLaborShiftPromptOverTime"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
        }
        #endregion

        #region Criteria
        /// <summary>
        /// Marked serializable because the data portal may carry criteria objects across a process
        /// boundary to wherever DataPortal_Fetch runs.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// Read-only and set once in the constructor, so the criteria cannot change between the
            /// factory call and the fetch.
            /// </summary>
            private readonly int _technicianID;
			public int TechnicianID { get { return _technicianID; } }

            public Criteria(int technicianID)
            { _technicianID = technicianID; }

        }
        #endregion

    #region Property Info Registration

    /// <summary>
    /// These registered PropertyInfo fields are the keys for LoadProperty, ReadProperty and
    /// GetProperty. LaborShiftDays has no column of its own and is filled only from the day flags
    /// in Fetch.
    /// </summary>
    private static readonly PropertyInfo<int> LaborShiftIDProperty = RegisterProperty<int>(c => c.LaborShiftID);
    private static readonly PropertyInfo<string> LaborShiftDaysProperty = RegisterProperty<string>(c => c.LaborShiftDays);
    private static readonly PropertyInfo<string> LaborShiftDescProperty = RegisterProperty<string>(c => c.LaborShiftDesc);
    private static readonly PropertyInfo<System.DateTime> LaborShiftStartTimeProperty = RegisterProperty<System.DateTime>(c => c.LaborShiftStartTime);
    private static readonly PropertyInfo<System.DateTime> LaborShiftEndTimeProperty = RegisterProperty<System.DateTime>(c => c.LaborShiftEndTime);
    private static readonly PropertyInfo<System.Boolean> IsLaborShiftSunProperty = RegisterProperty<System.Boolean>(c => c.IsLaborShiftSun);
    private static readonly PropertyInfo<System.Boolean> IsLaborShiftMonProperty = RegisterProperty<System.Boolean>(c => c.IsLaborShiftMon);
    private static readonly PropertyInfo<System.Boolean> IsLaborShiftTueProperty = RegisterProperty<System.Boolean>(c => c.IsLaborShiftTue);
    private static readonly PropertyInfo<System.Boolean> IsLaborShiftWedProperty = RegisterProperty<System.Boolean>(c => c.IsLaborShiftWed);
    private static readonly PropertyInfo<System.Boolean> IsLaborShiftThuProperty = RegisterProperty<System.Boolean>(c => c.IsLaborShiftThu);
    private static readonly PropertyInfo<System.Boolean> IsLaborShiftFriProperty = RegisterProperty<System.Boolean>(c => c.IsLaborShiftFri);
    private static readonly PropertyInfo<System.Boolean> IsLaborShiftSatProperty = RegisterProperty<System.Boolean>(c => c.IsLaborShiftSat);
    private static readonly PropertyInfo<System.Boolean> IsLaborShiftChargeOverTimeProperty = RegisterProperty<System.Boolean>(c => c.IsLaborShiftChargeOverTime);
    private static readonly PropertyInfo<System.Boolean> IsLaborShiftPromptOverTimeProperty = RegisterProperty<System.Boolean>(c => c.IsLaborShiftPromptOverTime);
    private static readonly PropertyInfo<System.Boolean> IsObsoleteProperty = RegisterProperty<System.Boolean>(c => c.IsObsolete);
    #endregion

    #region Properties

	public int LaborShiftID
    {
        get { return GetProperty(LaborShiftIDProperty); }
        }
    public string LaborShiftDays
    {
        get { return GetProperty(LaborShiftDaysProperty); }
        }
    public string LaborShiftDesc
    {
        get { return GetProperty(LaborShiftDescProperty); }
        }
    public System.DateTime LaborShiftStartTime
    {
        // The stored value stays exactly as loaded from the reader. Function.ToLocalTime is
        // applied on each read, so code inside the class that uses ReadProperty gets the
        // unconverted value.
        get { return Function.ToLocalTime(GetProperty(LaborShiftStartTimeProperty)); }
        }
    public System.DateTime LaborShiftEndTime
    {
        // Converted the same way as the start time, so the two stay consistent for callers that
        // compare them.
        get { return Function.ToLocalTime(GetProperty(LaborShiftEndTimeProperty)); }
        }
    public System.Boolean IsLaborShiftSun
    {
        get { return GetProperty(IsLaborShiftSunProperty); }
        }
    public System.Boolean IsLaborShiftMon
    {
        get { return GetProperty(IsLaborShiftMonProperty); }
        }
    public System.Boolean IsLaborShiftTue
    {
        get { return GetProperty(IsLaborShiftTueProperty); }
        }
    public System.Boolean IsLaborShiftWed
    {
        get { return GetProperty(IsLaborShiftWedProperty); }
        }
    public System.Boolean IsLaborShiftThu
    {
        get { return GetProperty(IsLaborShiftThuProperty); }
        }
    public System.Boolean IsLaborShiftFri
    {
        get { return GetProperty(IsLaborShiftFriProperty); }
        }
    public System.Boolean IsLaborShiftSat
    {
        get { return GetProperty(IsLaborShiftSatProperty); }
        }
    public System.Boolean IsLaborShiftChargeOverTime
    {
        get { return GetProperty(IsLaborShiftChargeOverTimeProperty); }
        }
    public System.Boolean IsLaborShiftPromptOverTime
    {
        get { return GetProperty(IsLaborShiftPromptOverTimeProperty); }
        }
    public System.Boolean IsObsolete
    {
        get { return GetProperty(IsObsoleteProperty); }
        }
    #endregion

    #region Id Value

    /// <summary>
    /// Supplies LaborShiftID to the base class as the object's identity value.
    /// </summary>
    protected override object GetIdValue()
    {
        return LaborShiftID;
    }

    #endregion

    }
}
