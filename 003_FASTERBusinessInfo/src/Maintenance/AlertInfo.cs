/*
 * Loads one read-only alert record from the database through the CSLA data portal and exposes its
 * columns as get-only properties. GetInfo checks the AlertGet maintenance permission, unless told
 * to skip it, and passes a criteria object to DataPortal.Fetch. CSLA then calls the
 * DataPortal_Fetch overload whose parameter type matches that criteria. Each fetch path runs a
 * stored procedure and passes its reader to Fetch, which copies one row into the registered
 * properties. The internal reader constructor lets a list build one instance per row from a reader
 * it already holds, with the same permission check.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Immutable snapshot of an alert joined with asset, repair, request and organization columns.
    /// Values are set only inside Fetch, through LoadProperty or the private setters, so code
    /// outside this class cannot change them after load.
    /// </summary>
    [Serializable]
    public class AlertInfo : ReadOnlyBase<AlertInfo>
    {
        private static readonly PropertyInfo<Int32> AlertIDProperty =
          RegisterProperty<Int32>(c => c.AlertID);
        protected static PropertyInfo<String> AlertProperty =
            RegisterProperty<String>(c => c.Alert);
        public Int32 AlertID
        {
            get { return GetProperty(AlertIDProperty); }
        }
        public String Alert
        {
            get { return GetProperty(AlertProperty); }
        }
        private static readonly PropertyInfo<Int32> AssetIDProperty =
            RegisterProperty<Int32>(c => c.AssetID);
        protected static PropertyInfo<String> AssetNumberProperty =
            RegisterProperty<String>(c => c.AssetNumber);
        protected static PropertyInfo<String> AssetOrganizationProperty =
            RegisterProperty<String>(c => c.AssetOrganization);
        public Int32 AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }
        public String AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }
        public String AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
        }
        private static readonly PropertyInfo<Int32> PendingRepairIDProperty =
           RegisterProperty<Int32>(c => c.PendingRepairID);
        public Int32 PendingRepairID
        {
            get { return GetProperty(PendingRepairIDProperty); }
        }
        private static readonly PropertyInfo<Boolean> IsClearedProperty =
            RegisterProperty<Boolean>(c => c.IsCleared);
        public Boolean IsCleared
        {
            get { return GetProperty(IsClearedProperty); }
        }
        /// <summary>
        /// Public, unlike most property descriptors here. The private ImportedDate setter calls
        /// LoadProperty with it, and that setter is how Fetch assigns the value.
        /// </summary>
        public static readonly PropertyInfo<DateTime> ImportedDateProperty =
            RegisterProperty<DateTime>(c => c.ImportedDate);
        public DateTime ImportedDate
        {
            // Returned exactly as loaded, without the Function.ToLocalTime conversion that the
            // occurrence, created, modified and alert dates get.
            get { return GetProperty(ImportedDateProperty); }
            private set { LoadProperty(ImportedDateProperty, value); }
        }

        protected static PropertyInfo<String> DescriptionProperty =
            RegisterProperty<String>(c => c.Description);
        public String Description
        {
            get { return GetProperty(DescriptionProperty); }
        }
        private static readonly PropertyInfo<DateTime> FirstOccurrenceDateProperty =
            RegisterProperty<DateTime>(c => c.FirstOccurrenceDate);

        /// <summary>
        /// The backing value stays as read from the reader. Conversion through Function.ToLocalTime
        /// is applied on each get, so this property never hands out the stored value directly.
        /// </summary>
        public DateTime FirstOccurrenceDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(FirstOccurrenceDateProperty));
            }
        }
        private static readonly PropertyInfo<DateTime> LastOccurrenceDateProperty =
            RegisterProperty<DateTime>(c => c.LastOccurrenceDate);
        public DateTime LastOccurrenceDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(LastOccurrenceDateProperty));
            }
        }
        private static readonly PropertyInfo<Int32> OccurrenceCountProperty =
            RegisterProperty<Int32>(c => c.OccurrenceCount);
        public Int32 OccurrenceCount
        {
            get { return GetProperty(OccurrenceCountProperty); }
        }
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }
        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }
        private static readonly PropertyInfo<Int32> ModifiedUserIDProperty =
            RegisterProperty<Int32>(c => c.ModifiedUserID);
        public Int32 ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }
        private static readonly PropertyInfo<Int32> CreatedUserIDProperty =
            RegisterProperty<Int32>(c => c.CreatedUserID);
        public Int32 CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }
        /// <summary>
        /// Filled from the reader's SerialNumber column, not from a column named VinSerial.
        /// </summary>
        public static readonly PropertyInfo<string> VinSerialProperty =
            RegisterProperty<string>(c => c.VinSerial);

        public string VinSerial
        {
            get { return GetProperty(VinSerialProperty); }
            private set { LoadProperty(VinSerialProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> AlertDateProperty =
            RegisterProperty<DateTime>(c => c.AlertDate);

        public DateTime AlertDate
        {
            get { return Function.ToLocalTime(GetProperty(AlertDateProperty)); }
        }
        /// <summary>
        /// Loaded from the same row as PendingRepairID. GetInfo with a DoubleCriteria looks an
        /// alert up by this pair of IDs.
        /// </summary>
        public static readonly PropertyInfo<Int32> RequestIDProperty =
            RegisterProperty<Int32>(c => c.RequestID);
        public Int32 RequestID
        {
            get { return GetProperty(RequestIDProperty); }
            private set { LoadProperty(RequestIDProperty, value); }
        }
        private static readonly PropertyInfo<Boolean> IsAssetHistoryProperty =
            RegisterProperty<Boolean>(c => c.IsAssetHistory);
        public bool IsAssetHistory
        {
            get { return GetProperty(IsAssetHistoryProperty); }
        }
        private static readonly PropertyInfo<String> OrganizationProperty =
            RegisterProperty<String>(c => c.Organization);
        public String Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }
        private static readonly PropertyInfo<String> OrganizationDescProperty =
            RegisterProperty<String>(c => c.OrganizationDesc);
        public String OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }
        /// <summary>
        /// Display text built in Fetch from OrganizationDesc and Organization rather than read from
        /// a column; see Fetch for the format.
        /// </summary>
        private static readonly PropertyInfo<String> OrganizationExProperty =
            RegisterProperty<String>(c => c.OrganizationEx);
        public String OrganizationEx
        {
            get
            {
                return GetProperty(OrganizationExProperty);
            }
        }
        /// <summary>
        /// Private constructor for the factory method to call
        /// </summary>
        private AlertInfo() { }

        /// <summary>
        /// Used when a caller already holds a reader positioned on a row; AlertInfoList builds one
        /// per row. The permission check runs for each instance. A list fetch without AlertGet
        /// permission therefore throws SecurityException on its first row, while an empty result
        /// never reaches the check.
        /// </summary>
        internal AlertInfo(SafeDataReader rdr)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AlertInfo"));
            Fetch(rdr);
        }

        /// <summary>
        /// Shared view gate, consulted by the reader constructor and by both GetInfo overloads.
        /// </summary>
        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.AlertGet);
        }
        /// <summary>
        /// Passing isAlertPermissionRequired as false skips the view check for this lookup only,
        /// and DataPortal_Fetch does not repeat it. Either ID may be null and is passed to the
        /// stored procedure as given.
        /// </summary>
        public static AlertInfo GetInfo(int? pendingRepairID, int? requestID, bool isAlertPermissionRequired = true)
        {
            if (isAlertPermissionRequired && !CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AlertInfo"));
            // Value1 carries the pending repair ID and Value2 the request ID.
            // DataPortal_Fetch(DoubleCriteria) maps them in that order to @p_PendingRepairID and
            // @p_RequestID, so swapping the arguments swaps the parameters.
            var criteria = new DoubleCriteria<int?, int?>(pendingRepairID, requestID);
            return DataPortal.Fetch<AlertInfo>(criteria);
        }
        /// <summary>
        /// Search-style lookup that routes to DataPortal_Fetch(AlertCriteria). That overload sends
        /// the same stored procedure and parameters as the AlertInfoList search.
        /// </summary>
        public static AlertInfo GetInfo(AlertCriteria alertCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AlertInfo"));
            return DataPortal.Fetch<AlertInfo>(alertCriteria);

        }

        /// <summary>
        /// Expects Maint.AlertGet to return a header result set first and the matching alert rows
        /// second. Each row of the second set is passed to Fetch and overwrites the values before
        /// it, so the object ends up holding the last row returned. If there is no second set, or
        /// it has no rows, the properties keep their defaults.
        /// </summary>
        private void DataPortal_Fetch(AlertCriteria alertCriteria)
        {
            // The configured search limit is sent as the row cap. Unlike AlertInfoList, this
            // overload never compares it with the header row's count.
            var recordCount = Function.GetSearchMaxCount(SearchMaxLimitKeys.Alert_RecordCount.ToString());
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AlertGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertID", alertCriteria.AlertID));
                    // Text filters are added only when non-empty. Null and empty strings both
                    // leave the parameter off the command entirely, while the ID, flag and cap
                    // parameters are always sent.
                    if(!string.IsNullOrEmpty(alertCriteria.Alert))
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Alert", alertCriteria.Alert));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", alertCriteria.AssetID));
                    if (!string.IsNullOrEmpty(alertCriteria.AssetNumber))
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", alertCriteria.AssetNumber));
                    if (!string.IsNullOrEmpty(alertCriteria.Description))
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Description", alertCriteria.Description));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExactMatch", alertCriteria.ExactMatch));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsCleared", alertCriteria.IsCleared));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_NumberOfRecordToDisplay", recordCount));

                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludePendingAlerts", alertCriteria.IncludePendingAlerts));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludePendingRepair", alertCriteria.IncludePendingRepair));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludeServiceRequest", alertCriteria.IncludeServiceRequest));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludeAssetHistory", alertCriteria.IncludeAssetHistory));

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // This first read only steps past the header row, and its values are not
                        // used here. If the header set has no row, the alert rows are never read.
                        if (dr.Read())
                        {
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    Fetch(dr);
                                }
                            }
                        }
                    }
                        
                }
            }
        }
        /// <summary>
        /// Looks up one alert by pending repair ID and request ID through Maint.AlertGetAll. Only
        /// the first row is read, and any further rows are ignored.
        /// </summary>
        private void DataPortal_Fetch(DoubleCriteria<int?, int?> criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AlertGetAll"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", criteria.Value1));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RequestID", criteria.Value2));

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // When no row matches, this raises DataPortalException with the
                        // AlertInfoGet message instead of returning an object with default values.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.AlertInfoGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Copies the current reader row into the properties by column name. The reader must
        /// already be positioned on a row, and every column named below must be present in the
        /// result set. Shared by both fetch overloads and the reader constructor.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(AlertIDProperty, rdr.GetInt32("AlertID"));
            LoadProperty(AlertProperty, rdr.GetString("Alert"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
            LoadProperty(PendingRepairIDProperty, rdr.GetInt32("PendingRepairID"));
            LoadProperty(IsAssetHistoryProperty, rdr.GetBoolean("IsAssetHistory"));
            LoadProperty(IsClearedProperty, rdr.GetBoolean("IsCleared"));
            ImportedDate = rdr.GetDateTime("ImportedDate");
            LoadProperty(DescriptionProperty, rdr.GetString("Description"));
            LoadProperty(FirstOccurrenceDateProperty, rdr.GetDateTime("FirstOccurrenceDate"));
            LoadProperty(LastOccurrenceDateProperty, rdr.GetDateTime("LastOccurrenceDate"));
            LoadProperty(OccurrenceCountProperty, rdr.GetInt32("OccurrenceCount"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
            LoadProperty(OrganizationDescProperty, rdr.GetString("OrganizationDesc"));
            // Must follow the two loads above, because it reads both back with ReadProperty. For
            // example, OrganizationDesc "North Yard" and Organization "NY" give "North Yard [NY]".
            LoadProperty(OrganizationExProperty, string.Format("{0} [{1}]", ReadProperty(OrganizationDescProperty), ReadProperty(OrganizationProperty)));
            // VinSerial and RequestID go through their private setters, which call LoadProperty
            // just as the lines above do.
            VinSerial = rdr.GetString("SerialNumber");
            RequestID = rdr.GetInt32("RequestID");
        }
    }
}
