/*
 * Loads one maintenance work order row into CSLA-registered read-only properties, and answers
 * yes/no questions about a work order, vendor or technician through stored procedures. Each public
 * factory passes a criteria object of a distinct type to DataPortal.Fetch. CSLA then picks the
 * DataPortal_Fetch overload whose parameter type matches. That overload runs a procedure, reads
 * only the first row and hands it to Fetch, FetchAvailability or FetchWebService. The loaders are
 * layered: FetchWebService fills the smallest set, and the other two call it and FetchDocument
 * before adding their own columns. The static checks run private CommandBase objects through
 * DataPortal.Execute and read their result fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Read-only work order snapshot. Every property is filled by the loaders below through
    /// LoadProperty. Only the meter list can be filled after loading, by its own getter.
    /// </summary>
    [System.Serializable]
    public class WorkOrderInfo : DocumentInfo<WorkOrderInfo>
    {
        #region Private Fields

        /// <summary>
        /// These descriptors are the keys under which the field manager stores each value, and both
        /// getters and loaders go through them. A property that a given fetch path never loads
        /// keeps its type's default.
        /// </summary>
        internal static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        internal static readonly PropertyInfo<DateTime?> OutDateProperty = RegisterProperty<DateTime?>(c => c.OutDate);
        internal static readonly PropertyInfo<DateTime?> PromiseDateProperty = RegisterProperty<DateTime?>(c => c.PromiseDate);
        internal static readonly PropertyInfo<int?> PriorityIDProperty = RegisterProperty<int?>(c => c.PriorityID);
        internal static readonly PropertyInfo<string> PriorityDescProperty = RegisterProperty<string>(c => c.PriorityDesc);
        internal static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        internal static readonly PropertyInfo<string> StatusDescProperty = RegisterProperty<string>(c => c.StatusDesc);
        /// <summary>
        /// Holds a composed display string, StatusDesc followed by Status in brackets, built during
        /// loading rather than read from a column.
        /// </summary>
        internal static readonly PropertyInfo<string> StatusDescExProperty = RegisterProperty<string>(c => c.StatusDescEx);
        internal static readonly PropertyInfo<bool> IsDisableDowntimeProperty = RegisterProperty<bool>(c => c.IsDisableDowntime);
        /// <summary>
        /// Only FetchAvailability builds this text; instances fetched by any other path leave it
        /// unloaded.
        /// </summary>
        internal static readonly PropertyInfo<string> AvailabilityDescProperty = RegisterProperty<string>(c => c.AvailabilityDesc);
        /// <summary>
        /// This is the only descriptor declared public, so code outside this class can reference
        /// its key. Its value is still loaded only by FetchAvailability.
        /// </summary>
        public static readonly PropertyInfo<bool> IsAllHoursProperty = RegisterProperty<bool>(c => c.IsAllHours);
        /// <summary>
        /// The availability start and end times are non-nullable and are loaded only by
        /// FetchAvailability; the other fetch paths leave them at their default.
        /// </summary>
        private static readonly PropertyInfo<DateTime> AvailabilityStartTimeProperty = RegisterProperty<DateTime>(c => c.AvailabilityStartTime);
        private static readonly PropertyInfo<DateTime> AvailabilityEndTimeProperty = RegisterProperty<DateTime>(c => c.AvailabilityEndTime);
        private static readonly PropertyInfo<bool> IsAvailableSunProperty = RegisterProperty<bool>(c => c.IsAvailableSun);
        private static readonly PropertyInfo<bool> IsAvailableMonProperty = RegisterProperty<bool>(c => c.IsAvailableMon);
        private static readonly PropertyInfo<bool> IsAvailableTueProperty = RegisterProperty<bool>(c => c.IsAvailableTue);
        private static readonly PropertyInfo<bool> IsAvailableWedProperty = RegisterProperty<bool>(c => c.IsAvailableWed);
        private static readonly PropertyInfo<bool> IsAvailableThuProperty = RegisterProperty<bool>(c => c.IsAvailableThu);
        private static readonly PropertyInfo<bool> IsAvailableFriProperty = RegisterProperty<bool>(c => c.IsAvailableFri);
        private static readonly PropertyInfo<bool> IsAvailableSatProperty = RegisterProperty<bool>(c => c.IsAvailableSat);
        private static readonly PropertyInfo<bool> IsExcludeHolidayProperty = RegisterProperty<bool>(c => c.IsExcludeHoliday);
        /// <summary>
        /// Raw image bytes copied from the reader. Fetch loads them only when the column is not
        /// DBNull, so a missing barcode leaves this null.
        /// </summary>
        private static readonly PropertyInfo<byte[]> BarcodeImageProperty = RegisterProperty<byte[]>(c => c.BarcodeImage);
        /// <summary>
        /// Nullable, but FetchAvailability fills it with GetBoolean, so on that path it always
        /// holds true or false; every other path leaves it null.
        /// </summary>
        private static readonly PropertyInfo<bool?> DowntimeTrackProperty = RegisterProperty<bool?>(c => c.DowntimeTrack);
        internal static readonly PropertyInfo<string> AssetStatusProperty = RegisterProperty<string>(c => c.AssetStatus);
        /// <summary>
        /// Declared LazyLoad, so the field stays absent from the field manager until the getter or
        /// Fetch with isChild loads it. The FieldExists test in the getter relies on that absence.
        /// </summary>
        internal static readonly PropertyInfo<WorkOrderMeterInfoList> WorkOrderMeterInfoListProperty = RegisterProperty<WorkOrderMeterInfoList>(c => c.WorkOrderMeterInfoList, RelationshipTypes.LazyLoad);
        #endregion

        #region Properties
        public int AssetID { get { return GetProperty(AssetIDProperty); } }
        /// <summary>
        /// The stored value is whatever the reader returned. Function.ToLocalTime is applied on
        /// each read rather than at load time; PromiseDate and the availability times follow the
        /// same pattern.
        /// </summary>
        public DateTime? OutDate { get { return Function.ToLocalTime(GetProperty(OutDateProperty)); } }
        public DateTime? PromiseDate { get { return Function.ToLocalTime(GetProperty(PromiseDateProperty)); } }
        public int? PriorityID { get { return GetProperty(PriorityIDProperty); } }
        public string PriorityDesc { get { return GetProperty(PriorityDescProperty); } }
        public string Status { get { return GetProperty(StatusProperty); } }
        public string StatusDesc { get { return GetProperty(StatusDescProperty); } }
        public string StatusDescEx { get { return GetProperty(StatusDescExProperty); } }
        public bool IsDisableDowntime { get { return GetProperty(IsDisableDowntimeProperty); } }
        public string AvailabilityDesc { get { return GetProperty(AvailabilityDescProperty); } }
        /// <summary>
        /// The private setter lets FetchAvailability assign this with ordinary property syntax,
        /// while still storing through LoadProperty like the other loaders.
        /// </summary>
        public bool IsAllHours
        {
            get { return GetProperty(IsAllHoursProperty); }
            private set { LoadProperty(IsAllHoursProperty, value); }
        }
        /// <summary>
        /// Converted on read like OutDate. For instances not loaded through FetchAvailability, the
        /// value converted is the type's default.
        /// </summary>
        public DateTime AvailabilityStartTime { get { return Function.ToLocalTime(GetProperty(AvailabilityStartTimeProperty)); } }
        public DateTime AvailabilityEndTime { get { return Function.ToLocalTime(GetProperty(AvailabilityEndTimeProperty)); } }
        public bool IsAvailableSun { get { return GetProperty(IsAvailableSunProperty); } }
        public bool IsAvailableMon { get { return GetProperty(IsAvailableMonProperty); } }
        public bool IsAvailableTue { get { return GetProperty(IsAvailableTueProperty); } }
        public bool IsAvailableWed { get { return GetProperty(IsAvailableWedProperty); } }
        public bool IsAvailableThu { get { return GetProperty(IsAvailableThuProperty); } }
        public bool IsAvailableFri { get { return GetProperty(IsAvailableFriProperty); } }
        public bool IsAvailableSat { get { return GetProperty(IsAvailableSatProperty); } }
        public bool IsExcludeHoliday { get { return GetProperty(IsExcludeHolidayProperty); } }
        public byte[] BarcodeImage { get { return GetProperty(BarcodeImageProperty); } }
        public bool? DowntimeTrack { get { return GetProperty(DowntimeTrackProperty); } }
        public string AssetStatus { get { return GetProperty(AssetStatusProperty); } }
        /// <summary>
        /// Loads the meter list on first access when no fetch path has already loaded it, and later
        /// reads return the stored list. Each access writes a log comment, but only the access that
        /// actually loads writes the info entry.
        /// </summary>
        public WorkOrderMeterInfoList WorkOrderMeterInfoList
        {
            get
            {
                Logger.Comment("Child Object WorkOrderMeterInfoList Called");
                if (!FieldManager.FieldExists(WorkOrderMeterInfoListProperty))
                {
                    Logger.Info("WorkOrderMeterInfoList Child Loaded");
                    // The list is keyed on this work order's DocumentID, read with ReadProperty,
                    // which skips the authorization check that GetProperty applies.
                    LoadProperty(WorkOrderMeterInfoListProperty, Maintenance.WorkOrderMeterInfoList.GetInfoList(ReadProperty(DocumentInfo<WorkOrderInfo>.DocumentIDProperty)));
                }
                return GetProperty(WorkOrderMeterInfoListProperty);
            }
        }
        #endregion

        #region Private Class

        /// <summary>
        /// Routes DataPortal.Fetch to the overload that runs Maint.LastWorkOrderByAssetIDGet, so
        /// the work order returned is chosen by asset rather than by document number.
        /// </summary>
        [Serializable]
        class Criteria
        {
            readonly int _assetID;
            public int AssetID { get { return _assetID; } }
            public Criteria(int assetID) { _assetID = assetID; }
        }

        /// <summary>
        /// Carries only a DocumentID, like the boxed int and WebServiceCriteria; its distinct type
        /// is what sends the fetch to the availability loader.
        /// </summary>
        [Serializable]
        class Criteria2
        {
            readonly int _documentID;
            public int DocumentID { get { return _documentID; } }
            public Criteria2(int documentID) { _documentID = documentID; }
        }
        
         /// <summary>
         /// Adds the isChild flag, which decides whether Fetch eagerly loads the meter list. This
         /// path also always asks the procedure to include obsolete work orders.
         /// </summary>
         [Serializable]
        class ChildCriteria
        {
            readonly int _documentID;
            readonly bool _isChild;
            public bool IsChild { get { return _isChild; } }
            public int DocumentID { get { return _documentID; } }
            public ChildCriteria(int documentID,bool isChild)
            {
                _documentID = documentID;
                _isChild = isChild;
            }
        }


        /// <summary>
        /// Pairs a DocumentID with an asset number. The overload that receives it passes both to
        /// Maint.WorkOrderGet and always loads the row as a child.
        /// </summary>
        [Serializable]
        class AssetNumberCriteria
        {
            readonly int _documentID;
            readonly string _assetNumber;
            public int DocumentID { get { return _documentID; } }
            public string AssetNumber { get { return _assetNumber; } }
            public AssetNumberCriteria(int documentID, string assetNumber)
            {
                _documentID = documentID;
                _assetNumber = assetNumber;
            }
        }
        #endregion

        #region Shared Factory Methods
        #region CanGetObject
        /// <summary>
        /// Returns true unconditionally, so the SecurityException branches in the factory methods
        /// below are not reached as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region GetInfo
        /// <summary>
        ///  Get a read only DocumentNumber Info  using documentID     
        /// </summary>
        /// <param name="documentID"></param>
        /// <returns></returns>
        public static WorkOrderInfo GetInfo(int documentID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderInfo"));
            // The plain int becomes the criteria itself and lands in DataPortal_Fetch(int). No
            // obsolete flag is sent, and the meter list is left to lazy loading.
            return DataPortal.Fetch<WorkOrderInfo>(documentID);
        }

        /// <summary>
        ///  Get a read only DocumentNumber Info  using documentID     
        /// </summary>
        /// <param name="documentID"></param>
        /// <param name="isChild"></param>
        /// <returns></returns>
        public static WorkOrderInfo GetInfo(int documentID, bool isChild)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderInfo"));
            // ChildCriteria always includes obsolete work orders. isChild true also loads the
            // meter list during the fetch; false leaves it to the getter.
            return DataPortal.Fetch<WorkOrderInfo>(new ChildCriteria(documentID, isChild));
        }

        /// <summary>
        /// Last WorkOrder info by assetID
        /// </summary>
        /// <param name="assetID"></param>
        /// <returns></returns>
        public static WorkOrderInfo GetLastWorkOrderByAssetID(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderInfo"));
            // Maint.LastWorkOrderByAssetIDGet selects the row. This path loads as a child, so the
            // meter list comes back already populated.
            return DataPortal.Fetch<WorkOrderInfo>(new Criteria(assetID));
        }

        /// <summary>
        ///   Get a read only DocumentNumber Info  using documentID and assetNumber
        /// </summary>
        /// <param name="documentID"></param>
        /// <param name="assetNumber"></param>
        /// <returns></returns>
        public static WorkOrderInfo GetInfo(int documentID, string assetNumber)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderInfo"));
            // Also loads as a child, so the meter list is populated eagerly, just as for the
            // asset-based lookup.
            return DataPortal.Fetch<WorkOrderInfo>(new AssetNumberCriteria(documentID, assetNumber));
        }

        /// <summary>
        /// Get availability info
        /// </summary>
        /// <param name="documentID"></param>
        /// <returns></returns>
        public static WorkOrderInfo GetAvailabilityInfo(int documentID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderInfo"));
            // Criteria2 sends the fetch through FetchAvailability. That loader fills the
            // availability fields and AvailabilityDesc but skips BarcodeImage and the eager meter
            // list.
            return DataPortal.Fetch<WorkOrderInfo>(new Criteria2(documentID));
        }

        /// <summary>
        /// Get Document Info for Web Servide
        /// </summary>
        /// <param name="documentID"></param>
        /// <returns></returns>
        public static WorkOrderInfo GetInfoForWebService(int documentID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderInfo"));
            // Loads only the fields FetchWebService sets: the base document's web-service fields
            // plus AssetID and OutDate. Everything else stays at its default.
            return DataPortal.Fetch<WorkOrderInfo>(new WebServiceCriteria(documentID));
        }

        /// <summary>
        /// Get WorkOrderInfo for advance search
        /// </summary>
        /// <param name="documentID"></param>
        /// <param name="includeObsoleteWorkOrder"></param>
        /// <returns></returns>
        public static WorkOrderInfo GetInfoForAdvanceSearch(int documentID, bool includeObsoleteWorkOrder = false)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderInfo"));
            // DoubleCriteria<int, Boolean> is the same closed type as DoubleCriteria<int, bool>,
            // so CSLA matches the overload taking it. Value1 is the DocumentID and Value2 the
            // obsolete flag, which defaults to false.
            return DataPortal.Fetch<WorkOrderInfo>(new DoubleCriteria<int, Boolean>(documentID, includeObsoleteWorkOrder));
        }
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Private parameterless constructor that the data portal uses to create an instance before
        /// calling a DataPortal_Fetch overload.
        /// </summary>
        private WorkOrderInfo(){}
        /// <summary>
        /// Builds an instance from a reader already positioned on a row and does not call Read, so
        /// the caller controls iteration. isChild means the same as in Fetch.
        /// </summary>
        internal WorkOrderInfo(NullableDataReader rdr, bool isChild)
        {
            Fetch(rdr, isChild);
        }
        # endregion

        #region DataPortal
        /// <summary>
        /// Reads at most one row: the first row is loaded, further rows are ignored, and an empty
        /// result throws DataPortalException instead of returning an empty object. The other fetch
        /// overloads follow the same pattern with different procedures, parameters and loaders.
        /// </summary>
        private void DataPortal_Fetch(ChildCriteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    // Always true here, whatever the caller wants, so obsolete work orders can be
                    // found through this path.
                    command.Parameters.Add(ctx.CreateParameter("@p_IncludeObsoleteWorkOrder", true));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Read must run before loading because the loaders take columns from the
                        // current row and never advance the reader themselves.
                        if (dr.Read())
                            Fetch(dr, criteria.IsChild);
                        else
                            throw new DataPortalException(ExceptionResources.WorkOrderInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Each fetch opens its own context with a null argument. The nested using blocks
            // dispose the reader, command and context in reverse order, even when the empty-result
            // exception is thrown.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr, false);
                        else
                            throw new DataPortalException(ExceptionResources.WorkOrderInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Asset-based lookup. The row is loaded with isChild true, which triggers the eager
        /// meter-list load in Fetch.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.LastWorkOrderByAssetIDGet"))
                {
                    command.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr, true);
                        else
                            throw new DataPortalException(ExceptionResources.WorkOrderInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(AssetNumberCriteria assetNumberCriteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", assetNumberCriteria.DocumentID));
                    // The asset number goes to the procedure alongside the document ID and is
                    // handed to CreateParameter as is.
                    command.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", assetNumberCriteria.AssetNumber));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr, true);
                        else
                            throw new DataPortalException(ExceptionResources.WorkOrderInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Same procedure and parameters as the ChildCriteria path, but the row goes to
        /// FetchAvailability instead of Fetch.
        /// </summary>
        private void DataPortal_Fetch(Criteria2 criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    command.Parameters.Add(ctx.CreateParameter("@p_IncludeObsoleteWorkOrder", true));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            FetchAvailability(dr);
                        else
                            throw new DataPortalException(ExceptionResources.WorkOrderInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(WebServiceCriteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            FetchWebService(dr);
                        else
                            throw new DataPortalException(ExceptionResources.WorkOrderInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(DoubleCriteria<int, bool> criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.Value1));
                    // Value2 carries the caller's includeObsoleteWorkOrder choice; this is the
                    // only fetch where the caller sets that flag.
                    command.Parameters.Add(ctx.CreateParameter("@p_IncludeObsoleteWorkOrder", criteria.Value2));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr, false);
                        else
                            throw new DataPortalException(ExceptionResources.WorkOrderInfoGet, this);
                    }
                }
            }
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Loads the same columns as Fetch except BarcodeImage and the meter list, then the
        /// availability columns, and then composes AvailabilityDesc. Example in an en-US culture,
        /// with IsAllHours false, times 8:00 and 17:00, Monday, Tuesday and Friday set,
        /// IsExcludeHoliday true and DowntimeTrack false: "8:00 AM to 5:00 PM; Monday Tuesday
        /// Friday; except Holidays; Downtime tracked".
        /// </summary>
        private void FetchAvailability(NullableDataReader rdr)
        {
            FetchWebService(rdr);
            FetchDocument(rdr);
            LoadProperty(PromiseDateProperty, rdr.GetNullableDateTime("PromiseDate"));
            LoadProperty(PriorityIDProperty, rdr.GetNullableInt32("PriorityID"));
            LoadProperty(PriorityDescProperty, rdr.GetNullableString("PriorityDesc"));
            LoadProperty(StatusProperty, rdr.GetString("Status"));
            LoadProperty(StatusDescProperty, rdr.GetNullableString("StatusDesc"));
            // Must follow the Status load above because it reads the Status property. StatusDesc
            // "Open" with Status "O" gives "Open [O]", and a null StatusDesc gives " [O]" because
            // string.Format renders null as empty.
            LoadProperty(StatusDescExProperty, string.Format("{0} [{1}]", rdr.GetNullableString("StatusDesc"), Status));
            LoadProperty(IsDisableDowntimeProperty, rdr.GetBoolean("IsDisableDowntime"));
            LoadProperty(AssetStatusProperty, rdr.GetString("AssetStatus"));
            // Stored as read; the local-time conversion happens later, when AvailabilityDesc reads
            // AvailabilityStartTime and AvailabilityEndTime.
            LoadProperty(AvailabilityStartTimeProperty,rdr.GetDateTime("AvailabilityStartTime"));
            LoadProperty(AvailabilityEndTimeProperty,rdr.GetDateTime("AvailabilityEndTime"));
            LoadProperty(IsAvailableSunProperty,rdr.GetBoolean("IsAvailableSun"));
            LoadProperty(IsAvailableMonProperty, rdr.GetBoolean("IsAvailableMon"));
            LoadProperty(IsAvailableTueProperty, rdr.GetBoolean("IsAvailableTue"));
            LoadProperty(IsAvailableWedProperty, rdr.GetBoolean("IsAvailableWed"));
            LoadProperty(IsAvailableThuProperty, rdr.GetBoolean("IsAvailableThu"));
            LoadProperty(IsAvailableFriProperty, rdr.GetBoolean("IsAvailableFri"));
            LoadProperty(IsAvailableSatProperty, rdr.GetBoolean("IsAvailableSat"));
            LoadProperty(IsExcludeHolidayProperty, rdr.GetBoolean("IsExcludeHoliday"));
            // GetBoolean feeds a bool? property, so the value loaded on this path is never null.
            LoadProperty(DowntimeTrackProperty, rdr.GetBoolean("DowntimeTrack"));
           
            //for availability
            IsAllHours = rdr.GetBoolean("IsAllHours");
            // IsAllHours has to be assigned just above because this branch reads it to choose
            // between the fixed 24-hour resource text and a start-to-end range.
            string result;
            if (IsAllHours)
            {
                result = StringResources.TwentyFourHours;
            }
            else
            {
                // Uses the converted getters and ToShortTimeString, so the wording follows the
                // current culture's short time pattern.
                result = string.Format("{0} to {1}", AvailabilityStartTime.ToShortTimeString(),AvailabilityEndTime.ToShortTimeString());
            }
            // The description is built by reloading the same property step by step; each step
            // reads the previous text with ReadProperty and appends to it.
            LoadProperty(AvailabilityDescProperty, result);
            // Only Monday is joined with "; ", and the other days with a single space. When Monday
            // is off, the first listed day follows the time range after just a space, e.g. "8:00
            // AM to 5:00 PM Tuesday". Days run Monday to Saturday, with Sunday last.
            if (IsAvailableMon)
                LoadProperty(AvailabilityDescProperty,string.Format("{0}; {1}",ReadProperty(AvailabilityDescProperty),"Monday"));
            if (IsAvailableTue)
                LoadProperty(AvailabilityDescProperty, string.Format("{0} {1}", ReadProperty(AvailabilityDescProperty), "Tuesday"));
            if (IsAvailableWed)
                LoadProperty(AvailabilityDescProperty, string.Format("{0} {1}", ReadProperty(AvailabilityDescProperty), "Wednesday"));
            if (IsAvailableThu)
                LoadProperty(AvailabilityDescProperty, string.Format("{0} {1}", ReadProperty(AvailabilityDescProperty), "Thursday"));
            if (IsAvailableFri)
                LoadProperty(AvailabilityDescProperty, string.Format("{0} {1}", ReadProperty(AvailabilityDescProperty), "Friday"));
            if (IsAvailableSat)
                LoadProperty(AvailabilityDescProperty, string.Format("{0} {1}", ReadProperty(AvailabilityDescProperty), "Saturday"));
            if (IsAvailableSun)
                LoadProperty(AvailabilityDescProperty, string.Format("{0} {1}", ReadProperty(AvailabilityDescProperty), "Sunday"));
            // Exactly one holiday phrase is always appended, and exactly one downtime phrase
            // below, so the text always ends with those two "; "-joined segments.
            if (IsExcludeHoliday)
                LoadProperty(AvailabilityDescProperty, string.Format("{0}; {1}", ReadProperty(AvailabilityDescProperty), "except Holidays"));
            else
                LoadProperty(AvailabilityDescProperty, string.Format("{0}; {1}", ReadProperty(AvailabilityDescProperty), "including Holidays"));
            // Convert.ToBoolean on the boxed bool? would give false for null. Here DowntimeTrack
            // was loaded just above, so the branch follows that column directly.
            if (Convert.ToBoolean(DowntimeTrack))
                LoadProperty(AvailabilityDescProperty, string.Format("{0}; {1}", ReadProperty(AvailabilityDescProperty), "No Downtime tracked"));
            else
                LoadProperty(AvailabilityDescProperty, string.Format("{0}; {1}", ReadProperty(AvailabilityDescProperty), "Downtime tracked"));
           
        }

        /// <summary>
        /// Smallest loader: the base-class web-service fields plus AssetID and OutDate. Fetch and
        /// FetchAvailability both call it first, so these columns must exist in every result set
        /// given to any of the three loaders.
        /// </summary>
        private void FetchWebService(NullableDataReader rdr)
        {
            FetchDocumentForWebService(rdr);
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(OutDateProperty, rdr.GetNullableDateTime("OutDate"));
        }

        /// <summary>
        /// Full loader used by most fetch paths and by the reader constructor. It loads base fields
        /// via FetchWebService and FetchDocument, then the work-order columns, the optional barcode
        /// and, for children, the meter list.
        /// </summary>
        private void Fetch(NullableDataReader rdr, bool isChild)
        {
            FetchWebService(rdr);
            FetchDocument(rdr);
            LoadProperty(PromiseDateProperty, rdr.GetNullableDateTime("PromiseDate"));
            LoadProperty(PriorityIDProperty, rdr.GetNullableInt32("PriorityID"));
            LoadProperty(PriorityDescProperty, rdr.GetNullableString("PriorityDesc"));
            LoadProperty(StatusProperty, rdr.GetString("Status"));
            LoadProperty(StatusDescProperty, rdr.GetNullableString("StatusDesc"));
            // Built the same way as in FetchAvailability, and likewise depends on Status being
            // loaded on the line before.
            LoadProperty(StatusDescExProperty, string.Format("{0} [{1}]", rdr.GetNullableString("StatusDesc"), Status));
            LoadProperty(IsDisableDowntimeProperty, rdr.GetBoolean("IsDisableDowntime"));
            LoadProperty(AssetStatusProperty, rdr.GetString("AssetStatus"));
            
            // Checked against DBNull first because casting DBNull.Value to byte[] would throw
            // InvalidCastException; the indexer is read a second time for the cast.
            if(rdr["BarcodeImage"] != DBNull.Value)
                LoadProperty(BarcodeImageProperty, (byte[])rdr["BarcodeImage"]);
            
            // Eager load for child instances, keyed on DocumentIDProperty as it stands after the
            // base-class loaders above. Once the field is present, the lazy getter's FieldExists
            // check skips its own load.
            if (isChild)
                LoadProperty(WorkOrderMeterInfoListProperty, WorkOrderMeterInfoList.GetInfoList(ReadProperty(DocumentInfo<WorkOrderInfo>.DocumentIDProperty)));
        }
        #endregion
        #region public static method
        
        /// <summary>
        /// Check whether maintenance labor,sublet ,other cost,or parts issued exist or not
        /// </summary>
        /// <param name="documentID"></param>
        /// <returns></returns>
        public static bool TransactionExist(int documentID)
        {
            // DataPortal.Execute returns the executed command, so results are read from the
            // returned instance rather than the one constructed here. The other static checks
            // below do the same.
            var result = DataPortal.Execute(new TransactionExistCommand(documentID));
            return result.Exist;
        }

        /// <summary>
        /// Transaction Date is Valid or not
        /// </summary>
        /// <param name="documentID"></param>
        /// <param name="outDate"></param>
        /// <param name="inDate"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool TransactionDateIsValid(int documentID, DateTime outDate, DateTime inDate, ref string message)
        {
            // Returns true when a conflict was found: a transaction dated after outDate or before
            // inDate. On return, message holds the conflict text, or the value passed in when
            // there is no conflict.
            var result = DataPortal.Execute(new TransactionDateIsValidCommand(documentID, outDate, inDate, message));
            message = result.Message;
            return result.Exist;
        }

        /// <summary>
        /// Is Part Req Exist ?
        /// </summary>
        /// <param name="documentID"></param>
        /// <returns></returns>
        public static bool PartRequestIsExist(int documentID)
        {
            // True when Maint.PartRequestIsExists returns any scalar for the document.
            var result = DataPortal.Execute(new PartRequestIsExistCommand(documentID));
            return result.IsExist;
        }

        public static bool WorkorderIsExists(int documentID)
        {
            // True when Maint.WorkorderIsExists returns any scalar for the document ID.
            var result = DataPortal.Execute(new WorkorderIsExistsCommand(documentID));
            return result.IsExist;
        }

        /// <summary>
        ///  is Valid to be assigned based on current status
        /// </summary>
        /// <param name="documentID"></param>
        /// <returns></returns>
        public static bool GetWorkOrderIsValidStatus(int documentID)
        {
            var result = DataPortal.Execute(new GetWorkOrderIsValidStatusCommand(documentID));
            // The Cancelled status, or no work order found, makes this return false. The status
            // text must match WorkOrderStatus.Cancelled.ToString() exactly, case included.
            return result.WorkOrderStatus != null && !result.WorkOrderStatus.Equals(WorkOrderStatus.Cancelled.ToString());
          
        }

        /// <summary>
        /// Is Open Adjustment Exists
        /// </summary>
        /// <param name="documentID"></param>
        /// <returns></returns>
        public static bool IsOpenAdjustmentExists(int documentID)
        {
            // True when Accounting.AdjustmentIsExists returns any scalar for the document ID.
            var result = DataPortal.Execute(new AdjustmentIsExistsCommand(documentID));
            return result.IsExist;
        }

        /// <summary>
        /// Is vendor open work order exist
        /// </summary>
        /// <param name="vendorID"></param>
        /// <returns></returns>
        public static bool IsVendorOpenWorkOrderExists(int vendorID)
        {
            // True when the vendor procedure returns any scalar; the argument is a vendor ID, not
            // a document ID.
            var result = DataPortal.Execute(new VendorOpenWorkOrderExistsCommand(vendorID));
            return result.IsExist;
        }

        /// <summary>
        /// Is technician assigned repair exist
        /// </summary>
        /// <param name="technicianID"></param>
        /// <returns></returns>
        public static bool IsTechnicianAssignedRepairExists(int technicianID)
        {
            // True when the technician procedure returns any scalar; the argument is a technician
            // ID.
            var result = DataPortal.Execute(new TechnicianIsAssignedRepairExistsCommand(technicianID));
            return result.IsExist;
        }
        #endregion
        #region Command Object
        /// <summary>
        /// Runs five existence procedures in order on one context: labor, sublet, parts issued,
        /// other cost, then warranty claim. It stops at the first that returns a value, so later
        /// procedures run only when earlier ones find nothing.
        /// </summary>
        [Serializable]
        private class TransactionExistCommand : CommandBase<TransactionExistCommand>
        {
            private readonly int _documentID;
            private bool _exist;
            public bool Exist { get { return _exist; } }
            public TransactionExistCommand(int documentID)
            {
                _exist = false;
                _documentID = documentID;
            }
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    #region labor
                    using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.LaborIsExists"))
                    {
                        command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        var isExists = command.ExecuteScalar();
                        // ADO.NET ExecuteScalar returns null when the result set has no rows. A
                        // row whose first column is NULL yields DBNull.Value, which is not null
                        // and so counts as existing. The other existence commands use the same
                        // test.
                        _exist = !Equals(isExists, null);
                        if (_exist) return;
                    }
                    #endregion

                    #region sublet
                    using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.SubletIsExists"))
                    {
                        command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        var isExists = command.ExecuteScalar();
                        _exist = !Equals(isExists, null);
                        if (_exist) return;
                    }
                    #endregion

                    #region part req
                    using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartsIssueIsExists"))
                    {
                        command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        var isExists = command.ExecuteScalar();
                        _exist = !Equals(isExists, null);
                        if (_exist) return;
                    }
                    #endregion

                    #region other cost
                    using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.OtherCostIsExists"))
                    {
                        command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        var isExists = command.ExecuteScalar();
                        _exist = !Equals(isExists, null);
                        if (_exist) return;
                    }
                    #endregion

                    // Last check, so no early return is needed; its result alone decides Exist
                    // when the four checks above found nothing.
                    using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimIsExists"))
                    {
                        command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        var isExists = command.ExecuteScalar();
                        _exist = !Equals(isExists, null);
                    }

                }
            }
        }

        /// <summary>
        /// Collects every LastTxnDate for the document and compares each one, converted by
        /// Function.ToLocalTime, against the caller's out and in dates.
        /// </summary>
        [Serializable]
        private class TransactionDateIsValidCommand : CommandBase<TransactionDateIsValidCommand>
        {
            private readonly int _documentID;
            private readonly DateTime _outDate;
            private readonly DateTime _inDate;
            private bool _exist;
            private string _message;
            /// <summary>
            /// Rebuilt at the start of each execution and used only within it.
            /// </summary>
            private List<DateTime> _transactionDateList;

            public bool Exist { get { return _exist; } }
            public string Message { get { return _message; } }
            public TransactionDateIsValidCommand(int documentID, DateTime outDate, DateTime inDate, string message)
            {
                _exist = false;
                _documentID = documentID;
                _outDate = outDate;
                _inDate = inDate;
                // The caller's message is kept so that it comes back unchanged when no conflict is
                // found.
                _message = message;
            }
            protected override void DataPortal_Execute()
            {
                _transactionDateList = new List<DateTime>();
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.DocumentTransactionDateGet"))
                    {
                        command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        // SafeDataReader turns a NULL LastTxnDate into DateTime.MinValue instead
                        // of throwing.
                        using (var sdr = new SafeDataReader(command.ExecuteReader(true)))
                        {
                            while (sdr.Read())
                            {
                                _transactionDateList.Add(sdr.GetDateTime("LastTxnDate"));
                            }
                        }
                    }

                    // The out-date test runs first and returns, so when both tests would fail only
                    // the out-date message is reported. Example: a transaction one hour after
                    // outDate sets Exist and the out-date message, even if another transaction
                    // falls before inDate.
                    if (_transactionDateList.Any(transactionDate => Function.ToLocalTime(transactionDate) > _outDate))
                    {
                        _exist = true;
                        _message = StringResources.DateOutBeforeTransactionDate;
                        return;
                    }
                    // Reached only when no transaction is later than outDate; any transaction
                    // earlier than inDate sets the in-date message. An empty list fails both tests
                    // and leaves Exist false.
                    if (_transactionDateList.Any(transactionDate => Function.ToLocalTime(transactionDate) < _inDate))
                    {
                        _exist = true;
                        _message = StringResources.DateInAfterTransactionDate;
                    }
                }
            }
        }

        /// <summary>
        /// Same scalar test as TransactionExistCommand, but against Maint.PartRequestIsExists only.
        /// </summary>
        [Serializable]
        private class PartRequestIsExistCommand : CommandBase<PartRequestIsExistCommand>
        {
            bool _isExist;
            public bool IsExist { get { return _isExist; } }
            readonly int _documentID;
            public PartRequestIsExistCommand(int documentID)
            {
                _isExist = false;
                _documentID = documentID;
            }
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestIsExists"))
                    {
                        command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        var id = command.ExecuteScalar();
                        _isExist = !Equals(id, null);
                    }
                }
            }
        }

        /// <summary>
        /// Single existence check against Maint.WorkorderIsExists, using the same non-null scalar
        /// test.
        /// </summary>
        [Serializable]
        private class WorkorderIsExistsCommand : CommandBase<WorkorderIsExistsCommand>
        {
            readonly int _documentID;
            bool _isExist;
            public bool IsExist { get { return _isExist; } }
            public WorkorderIsExistsCommand(int documentID)
            {
                _isExist = false;
                _documentID = documentID;
            }
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkorderIsExists"))
                    {
                        command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        var id = command.ExecuteScalar();
                        _isExist = !Equals(id, null);
                    }
                }
            }
        }
       
        /// <summary>
        /// A criteria class rather than a command, despite sitting among them; its type alone
        /// routes DataPortal.Fetch to the FetchWebService path.
        /// </summary>
        [Serializable]
        private class WebServiceCriteria
        {
            private readonly int _documentID;
            public int DocumentID { get { return _documentID; } }

            public WebServiceCriteria(int documentID)
            {
                _documentID = documentID;
            }
        }

        /// <summary>
        /// Returns the raw status text for the caller to compare. WorkOrderStatus stays null when
        /// the procedure returns no row.
        /// </summary>
        [Serializable]
        private class GetWorkOrderIsValidStatusCommand : CommandBase<GetWorkOrderIsValidStatusCommand>
        {
            readonly int _documentID;
            string _workOrderStatus;
            public string WorkOrderStatus { get { return _workOrderStatus; } }
            public GetWorkOrderIsValidStatusCommand(int documentID)
            {
                _documentID = documentID;
            }
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderStatusGet"))
                    {
                        command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        var status = command.ExecuteScalar();
                        // The null test does not catch DBNull.Value. Convert.ToString turns it
                        // into an empty string, which the caller then treats as a status other
                        // than Cancelled.
                        if (status != null)
                        {
                            _workOrderStatus = Convert.ToString(status);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same existence pattern, against Accounting.AdjustmentIsExists rather than a maintenance
        /// procedure.
        /// </summary>
        [Serializable]
        private class AdjustmentIsExistsCommand : CommandBase<AdjustmentIsExistsCommand>
        {
            readonly int _documentID;
            bool _isExist;
            public bool IsExist { get { return _isExist; } }
            public AdjustmentIsExistsCommand(int documentID)
            {
                _isExist = false;
                _documentID = documentID;
            }
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.AdjustmentIsExists"))
                    {
                        command.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        var id = command.ExecuteScalar();
                        _isExist = !Equals(id, null);
                    }
                }
            }
        }

        [Serializable]
        private class VendorOpenWorkOrderExistsCommand : CommandBase<VendorOpenWorkOrderExistsCommand>
        {
            readonly int _vendorID;
            bool _isExist;
            public bool IsExist { get { return _isExist; } }
            public VendorOpenWorkOrderExistsCommand(int vendorID)
            {
                _isExist = false;
                _vendorID = vendorID;
            }
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.VendorOpenWorkOrderExists"))
                    {
                        command.Parameters.Add(ctx.CreateParameter("@p_VendorID", _vendorID));
                        var id = command.ExecuteScalar();
                        _isExist = !Equals(id, null);
                    }
                }
            }
        }

        [Serializable]
        private class TechnicianIsAssignedRepairExistsCommand : CommandBase<TechnicianIsAssignedRepairExistsCommand>
        {
            readonly int _technicianID;
            bool _isExist;
            public bool IsExist { get { return _isExist; } }
            public TechnicianIsAssignedRepairExistsCommand(int technicianID)
            {
                _isExist = false;
                _technicianID = technicianID;
            }
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianIsAssignedRepairExists"))
                    {
                        command.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", _technicianID));
                        var id = command.ExecuteScalar();
                        _isExist = !Equals(id, null);
                    }
                }
            }
        }
        #endregion
    }
}
