using System;
using System.Data;
using System.Security;
using System.Collections.Generic;
using Csla;
using FASTER.Application.Common;
using FASTER.Data.Caching;

namespace FASTER.BusinessInfo.Parts
{
    /// <summary>
    /// PartRequestInfoList (read only list).<br/>
    /// This class contains a list of PartRequestInfo objects.
    /// </summary>
    /// <remarks>
    /// <para>
    /// A read-only list object <see cref="PartRequestInfoList"/> is sent to the client from the server, 
    /// each item in the collection is subsequently filtered by the 
    /// user/business rules so that users may only see the objects by which 
    /// they are authorized to view. The items in the collection are 
    /// defined in this class which is a read-only object - only data 
    /// retrieval operations are allowed.
    /// </para>
    /// </remarks>
    [Serializable()]
    public class PartRequestInfoList : ReadOnlyListBase<PartRequestInfoList, PartRequestInfo>
    {
        #region Business Methods

        /// <summary>
        /// Gets or sets the exceeds max records.
        /// </summary>
        /// <value>The exceeds max records.</value>
        public bool ExceedsMaxRecords { get; set; }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <remarks>
        /// Return false if the user is not allowed to execute the method for creating the object. 
        /// </remarks>
        public static bool CanGetObject()
        {
            // Every caller gates on this check, so returning false here makes every factory method
            // in this class throw SecurityException before any data portal call.
            return true;
        }


        #endregion

        #region Factory Methods

        /// <summary>
        /// Private constructor to load the data.
        /// </summary>
        private PartRequestInfoList()
        {
        }

        /// <summary>
        /// Loads a PartRequestInfoList collection.
        /// </summary>
        public static PartRequestInfoList GetInfoList()
        {
            // The check runs before DataPortal.Fetch so an unauthorized caller never reaches the
            // database; the same guard repeats in each factory overload.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartRequestInfoList"));

            // With no criteria the data portal routes to the parameterless DataPortal_Fetch, which
            // passes no filter to the stored procedure.
            return DataPortal.Fetch<PartRequestInfoList>();
        }

        /// <summary>
        /// Loads the part requests for one repair; the int argument selects the
        /// DataPortal_Fetch(int) overload, so any other int-typed criteria would collide with it.
        /// </summary>
        public static PartRequestInfoList GetInfoList(int repairID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartRequestInfoList"));

            // The repair ID is boxed as the criteria object, and CSLA picks the fetch overload by
            // its runtime type, int.
            return DataPortal.Fetch<PartRequestInfoList>(repairID);
        }

        /// <summary>
        /// Loads a PartRequestInfoList collection.
        /// </summary>
        /// <param name="criteria"></param>
        public static PartRequestInfoList GetNonIssuedInfoList(PartRequestSearchCriteria criteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartRequestInfoList"));

            // Routes to DataPortal_Fetch(PartRequestSearchCriteria), which caps the rows and sets
            // ExceedsMaxRecords.
            return DataPortal.Fetch<PartRequestInfoList>(criteria);
        }

        /// <summary>
        /// Loads a PartRequestInfoList collection.
        /// </summary>
        /// <param name="beginDate">The Begin Date</param>
        /// <param name="endDate">The End Date</param>
        /// <param name="status">The Status.</param>
        /// <param name="storeroom">The storeroom.</param>
        /// <param name="checkCuPermission">if set to <c>true</c> check permission.</param>
        /// <param name="isWebApiRequest">if set to <c>true</c> is the request from WebApi.</param>
        /// <returns></returns>
        public static PartRequestInfoList GetInfoList(DateTime? beginDate, DateTime? endDate, string status, string storeroom, bool checkCuPermission = false, bool isWebApiRequest = false)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartRequestInfoList"));

            // The arguments are packed into a criteria object because the data portal passes a
            // single criteria value to the fetch method.
            ItemRequestInfoCriteria criteria = new ItemRequestInfoCriteria();
            criteria.BeginDate = beginDate;
            criteria.EndDate = endDate;
            criteria.Status = status;
            criteria.Storeroom = storeroom;
            // Stored on the criteria and later mapped to the 1 or 0 passed to each
            // PartRequestInfo; it never reaches the stored procedure.
            criteria.CheckCuPermission = checkCuPermission;
            criteria.IsWebApiRequest = isWebApiRequest;
            return DataPortal.Fetch<PartRequestInfoList>(criteria);
        }

        /// <summary>
        /// Loads a part request info list collection.
        /// </summary>
        public static PartRequestInfoList GetInfoListForWebService(string storeroom)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartRequestInfoList"));

            // Wrapping the storeroom in WebServiceCriteria keeps this call apart from the other
            // overloads and sends it to the WebService stored procedure.
            var criteria = new WebServiceCriteria(storeroom);
            return DataPortal.Fetch<PartRequestInfoList>(criteria);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a CSLA PartRequestInfoList collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change events are off and the list is briefly writable so Add can run during the
            // load; both are restored at the end. An exception in between leaves them in their
            // load state.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotia = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameters are added, so the stored procedure receives only its own defaults.
                using (CommandWrapper cm = zennotia.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestGet"))
                {
                    using (var rdr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                            Add(new PartRequestInfo(rdr, 0));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        /// <summary>
        /// Loads a CSLA PartRequestInfoList collection from the database.
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotia = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = zennotia.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestGet"))
                {
                    cm.Parameters.Add(zennotia.CreateParameter("@p_RepairID", criteria));

                    using (var rdr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                            Add(new PartRequestInfo(rdr, 0));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a CSLA PartRequestInfoList collection from the database.
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(PartRequestSearchCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // The cap is read before the command is built because it is both sent to the procedure
            // and compared with the returned total.
            var maxRecord = Function.GetSearchMaxCount(SearchMaxLimitKeys.ItemRequestMaxRecord.ToString());

            using (var zennotia = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = zennotia.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestGet"))
                {
                    cm.Parameters.Add(zennotia.CreateParameter("@p_PartRequestID", criteria.PartRequestID));
                    cm.Parameters.Add(zennotia.CreateParameter("@p_PartNumber", criteria.PartNumber));
                    cm.Parameters.Add(zennotia.CreateParameter("@p_Storeroom", criteria.Storeroom));
                    cm.Parameters.Add(zennotia.CreateParameter("@p_PartName", criteria.PartName));
                    cm.Parameters.Add(zennotia.CreateParameter("@p_AssetNumber", criteria.AssetNumber));
                    cm.Parameters.Add(zennotia.CreateParameter("@p_RequestPartStatusID", criteria.RequestPartStatusID));
                    cm.Parameters.Add(zennotia.CreateParameter("@p_IsExactMatch", criteria.IsExactMatch));
                    // This search path always asks for non-issued requests, whatever the criteria
                    // hold.
                    cm.Parameters.Add(zennotia.CreateParameter("@p_IsNonIssuedRequests", true));
                    cm.Parameters.Add(zennotia.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    // The procedure is told how many rows to return; the first result set reports
                    // the true total, which may be larger.
                    cm.Parameters.Add(zennotia.CreateParameter("@p_NumberOfRecordToDisplay", maxRecord));

                    // A TechnicianID of 0 means no technician filter, so the parameter is left off
                    // and the procedure default applies.
                    if (criteria.TechnicianID != 0)
                    {
                        cm.Parameters.Add(zennotia.CreateParameter("@p_TechnicianID", criteria.TechnicianID));
                    }

                    // A null DocumentNumber omits the parameter entirely instead of sending a
                    // null.
                    if (criteria.DocumentNumber.HasValue)
                    {
                        cm.Parameters.Add(zennotia.CreateParameter("@p_DocumentNumber", criteria.DocumentNumber.GetValueOrDefault()));
                    }

                    // AssigneeID is always sent, even when null or 0, unlike the technician and
                    // document filters above.
                    cm.Parameters.Add(zennotia.CreateParameter("@p_AssigneeID", criteria.AssigneeID));
    

                    using (var rdr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        // The first result set is a single count row. If it is missing, the row
                        // set is never read and the list stays empty with ExceedsMaxRecords false.
                        if (rdr.Read())
                        {
                            // For example, a cap of 500 and a NumberOfRecord of 812 sets
                            // ExceedsMaxRecords true while only the capped rows are loaded. A
                            // total equal to the cap gives false.
                            ExceedsMaxRecords = rdr.GetInt32("NumberOfRecord") > maxRecord;
                            
                            // The request rows come from the second result set, so this fetch
                            // depends on the procedure returning the count set first.
                            if (rdr.NextResult())
                            {
                                while (rdr.Read())
                                    Add(new PartRequestInfo(rdr, 0));  // checkCuPermission false
                            }
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a CSLA PartRequestInfoList collection from the database by ItemRequestInfoCriteria.
        /// </summary>
        private void DataPortal_Fetch(ItemRequestInfoCriteria itemRequestInfoCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotia = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = zennotia.CreateCommand(CommandType.StoredProcedure, "maint.PartRequestGet"))
                {
                    FASTER.Application.TableLookup.IXLATORequestPartStatusInfo statusInfo = null;

                    cm.Parameters.Add(zennotia.CreateParameter("@p_BeginDateTime", itemRequestInfoCriteria.BeginDate.ToUtc()));
                    cm.Parameters.Add(zennotia.CreateParameter("@p_EndDateTime", itemRequestInfoCriteria.EndDate.ToUtc()));
                    cm.Parameters.Add(zennotia.CreateParameter("@p_Storeroom", itemRequestInfoCriteria.Storeroom));
                    cm.Parameters.Add(zennotia.CreateParameter("@p_IsNonIssuedRequests", true));
                    cm.Parameters.Add(zennotia.CreateParameter("@p_IsWebApiRequest", itemRequestInfoCriteria.IsWebApiRequest));

                    // A blank status means every status except canceled, so the non-canceled flag
                    // is sent with no status ID.
                    if (string.IsNullOrWhiteSpace(itemRequestInfoCriteria.Status))
                    {
                        cm.Parameters.Add(zennotia.CreateParameter("@p_IsNonCanceledRequests", true));
                    }
                    else
                    {
                        // The status text is looked up to its ID; a name that does not resolve
                        // leaves statusInfo null, and no status parameters are sent.
                        statusInfo = FASTER.Application.TableLookup.IXLATORequestPartStatusInfo.GetInfo(itemRequestInfoCriteria.Status);

                        if (statusInfo != null)
                        {
                            cm.Parameters.Add(zennotia.CreateParameter("@p_RequestPartStatusID", statusInfo.RequestPartStatusID));

                            // Canceled requests are excluded unless canceled is the status asked
                            // for; otherwise the non-canceled flag would hide every matching row.
                            if (statusInfo.RequestPartStatusID != (int)RequestPartStatus.Canceled)
                            {
                                cm.Parameters.Add(zennotia.CreateParameter("@p_IsNonCanceledRequests", true));
                            }
                        }
                    }

                    using (var rdr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // When a status was given but did not resolve to a positive ID, every
                            // row is skipped and the list is returned empty, even though the query
                            // ran.
                            if (string.IsNullOrWhiteSpace(itemRequestInfoCriteria.Status) || (statusInfo != null && statusInfo.RequestPartStatusID > 0))
                                Add(new PartRequestInfo(rdr, itemRequestInfoCriteria.CheckCuPermission ? 1 : 0));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(WebServiceCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotia = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = zennotia.CreateCommand(CommandType.StoredProcedure, "WebService.PartRequestGet"))
                {
                    // Both null and empty storerooms omit the parameter, so the procedure default
                    // applies rather than filtering on an empty string.
                    if (!string.IsNullOrEmpty(criteria.Storeroom))
                    {
                        cm.Parameters.Add(zennotia.CreateParameter("@p_Storeroom", criteria.Storeroom));
                    }

                    cm.Parameters.Add(zennotia.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    using (var rdr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                            Add(new PartRequestInfo(rdr, true));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #region TotalPartRequestCountCommand Class

        /// <summary>
        /// Runs on the data portal so the count query executes where the database connection is
        /// available, then returns the count to the caller.
        /// </summary>
        [Serializable()]
        private class TotalPartRequestCountCommand : CommandBase<TotalPartRequestCountCommand>
        {
            private int _totalPartRequestCount;
            private readonly int _requestPartStatusID;

            #region Properties

            /// <summary>
            /// Get the Total PartRequest Count.
            /// </summary>
            public int TotalPartRequestCount
            {
                get { return _totalPartRequestCount; }
            }

            #endregion

            #region Code Not Requiring Authorization

            /// <summary>
            /// Initializes a new instance of the <see cref="TotalPartRequestCountCommand"/> class.
            /// </summary>
            /// <param name="RequestPartStatusID">The RequestPartStatus ID.</param>
            public TotalPartRequestCountCommand(int RequestPartStatusID)
            {
                _requestPartStatusID = RequestPartStatusID;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Gets the Total PartRequest Count.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var zennotia = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cm = zennotia.CreateCommand(CommandType.StoredProcedure, "Maint.PartRequestCountGet"))
                    {
                        cm.Parameters.Add(zennotia.CreateParameter("@p_RequestPartStatusID", this._requestPartStatusID));
                        cm.Parameters.Add(zennotia.CreateParameter("@p_UserID", FASTER.Application.Common.Function.GetCurrentUserID()));
                        object count = cm.ExecuteScalar();

                        // A null scalar leaves the count at 0. A DBNull value or a non-int column
                        // type would make the cast below throw.
                        if (count != null)
                        {
                            _totalPartRequestCount = (int)count;
                        }
                    }
                }
            }

            #endregion
        }

        #endregion

        #endregion

        #region Data Access Static Methods

        /// <summary>
        /// Gets the total part request count.
        /// </summary>
        /// <param name="RequestPartStatusID">The RequestPartStatus ID.</param>
        public static int GetTotalPartRequestCount(int RequestPartStatusID)
        {
            // Unlike the list factories, this call does no CanGetObject check before querying.
            return DataPortal.Execute<TotalPartRequestCountCommand>(new TotalPartRequestCountCommand(RequestPartStatusID)).TotalPartRequestCount;
        }

        #endregion
    }

    /// <summary>
    /// The WebServiceCriteria class.
    /// </summary>
    [Serializable()]
    public class WebServiceCriteria
    {
        /// <summary>
        /// The string.Empty default is always overwritten by the constructor, so Storeroom may
        /// still be null.
        /// </summary>
        private readonly string _storeroom = string.Empty;

        /// <summary>
        /// Gets the Storeroom.
        /// </summary>
        public string Storeroom { get { return _storeroom; } }

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WebServiceCriteria"/> class.
        /// </summary>
        /// <param name="storeroom">The store room.</param>
        public WebServiceCriteria(string storeroom)
        {
            _storeroom = storeroom;
        }

        #endregion
    }

    /// <summary>
    /// Search filters for GetNonIssuedInfoList. Empty-string and zero inputs are normalized to "no
    /// filter" in the constructor.
    /// </summary>
    [Serializable()]
    public class PartRequestSearchCriteria
    {
        private readonly string _partNumber;
        private readonly string _storeroom;
        private readonly string _partName;
        private readonly string _assetNumber;
        private readonly int _requestPartStatusID = 0;
        private readonly bool _isExactMatch;
        private readonly int _technicianID = 0;
        /// <summary>
        /// These initial values are overwritten in the constructor, except AssigneeID, which keeps
        /// 0 when 0 is passed.
        /// </summary>
        private readonly int? _documentNumber = 0;
        private readonly int? _partRequestID = 0;
        private readonly int? _assigneeID = 0;
        #region Properties

        /// <summary>
        /// Gets the part request identifier.
        /// </summary>
        /// <value>The part request identifier.</value>
        public int? PartRequestID
        {
            get { return _partRequestID; }
        }

        /// <summary>
        /// Gets the part number.
        /// </summary>
        /// <value>The part number.</value>
        public string PartNumber
        {
            get { return _partNumber; }
        }

        /// <summary>
        /// Gets the storeroom.
        /// </summary>
        /// <value>The storeroom.</value>
        public string Storeroom
        {
            get { return _storeroom; }
        }

        /// <summary>
        /// Gets the name of the part.
        /// </summary>
        /// <value>The name of the part.</value>
        public string PartName
        {
            get { return _partName; }
        }

        /// <summary>
        /// Gets the asset number.
        /// </summary>
        /// <value>The asset number.</value>
        public string AssetNumber
        {
            get { return _assetNumber; }
        }

        /// <summary>
        /// Gets the request part status ID.
        /// </summary>
        /// <value>The request part status ID.</value>
        public int RequestPartStatusID
        {
            get { return _requestPartStatusID; }
        }


        /// <summary>
        /// Gets a value indicating whether this instance is exact match.
        /// </summary>
        /// <value><c>true</c> if this instance is exact match; otherwise, <c>false</c>.</value>
        public bool IsExactMatch
        {
            get { return _isExactMatch; }
        }

        /// <summary>
        /// Gets the technician identifier.
        /// </summary>
        /// <value>The technician identifier.</value>
        public int TechnicianID
        {
            get { return _technicianID; }
        }

        /// <summary>
        /// Gets the document number.
        /// </summary>
        /// <value>The document number.</value>
        public int? DocumentNumber
        {
            get { return _documentNumber; }
        }
        /// <summary>
        /// Assignee ID or the Issued By ID (the person who the Parts Request is issued to)
        /// </summary>
        public int? AssigneeID
        {
            get { return _assigneeID; }
        }

        #endregion Properties

        #region Constructor


        /// <summary>
        /// Initializes a new instance of the <see cref="PartRequestSearchCriteria"/> class.
        /// </summary>
        /// <param name="partNumber">The part number.</param>
        /// <param name="storeroom">The storeroom.</param>
        /// <param name="partName">Name of the part.</param>
        /// <param name="assetNumber">The asset number.</param>
        /// <param name="requestPartStatusID">The request part status ID.</param>
        /// <param name="isExactMatch">if set to <c>true</c> [is exact match].</param>
        /// <param name="technicianID">The technician identifier.</param>
        /// <param name="documentNumber">The document number.</param>
        /// <param name="partRequestID">The part request identifier.</param>
        /// <param name="assigneeID">The assignee identifier.</param>
        public PartRequestSearchCriteria(string partNumber, string storeroom, string partName, string assetNumber,
                                     int requestPartStatusID, bool isExactMatch, int technicianID = 0, int? documentNumber = null
                                    , int? partRequestID = null, int? assigneeID = 0)
        {
            // An empty string leaves the field null so the procedure treats it as no filter. Null
            // passes through as null; whitespace is kept as given.
            if (partNumber != String.Empty)
            {
                _partNumber = partNumber;
            }

            // "0" is treated like empty, so a storeroom selection of "0" means all storerooms.
            if (storeroom != String.Empty && storeroom != "0")
            {
                _storeroom = storeroom;
            }

            if (partName != String.Empty)
            {
                _partName = partName;
            }

            if (assetNumber != String.Empty)
            {
                _assetNumber = assetNumber;
            }

            if (requestPartStatusID != 0)
            {
                _requestPartStatusID = requestPartStatusID;
            }

            _isExactMatch = isExactMatch;

            if (technicianID != 0)
            {
                _technicianID = technicianID;
            }

            // DocumentNumber and PartRequestID are copied as given, so null means no filter and 0
            // is sent as a real value.
            _documentNumber = documentNumber;
            _partRequestID = partRequestID;
            // An assignee of 0 keeps the field's 0 default; null is stored as null. Both still
            // reach the procedure, because the fetch always adds this parameter.
            if (assigneeID != 0 )
            {
                _assigneeID = assigneeID;
            }
        }

        #endregion  //Constructor
    }

    /// <summary>
    /// The Item Request Info Criteria class.
    /// </summary>
    [Serializable()]
    public class ItemRequestInfoCriteria : CriteriaBase<ItemRequestInfoCriteria>
    {
        #region PropertyInfo Fields

        /// <summary>
        /// CSLA managed properties; the criteria's values travel through the data portal in these
        /// fields.
        /// </summary>
        public static readonly PropertyInfo<DateTime?> BeginDateProperty = RegisterProperty<DateTime?>(c => c.BeginDate);
        public static readonly PropertyInfo<DateTime?> EndDateProperty = RegisterProperty<DateTime?>(c => c.EndDate);
        public static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        public static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        public static readonly PropertyInfo<bool> CheckCuPermProperty = RegisterProperty<bool>(c => c.CheckCuPermission);
        public static readonly PropertyInfo<bool> IsWebApiRequestProperty = RegisterProperty<bool>(c => c.IsWebApiRequest);

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the begin date.
        /// </summary>
        /// <value>The begin date.</value>
        public DateTime? BeginDate
        {
            get { return ReadProperty(BeginDateProperty); }
            set { LoadProperty(BeginDateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        /// <value>The end date.</value>
        public DateTime? EndDate
        {
            get { return ReadProperty(EndDateProperty); }
            set { LoadProperty(EndDateProperty, value); }
        }


        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        public String Status
        {
            get { return ReadProperty(StatusProperty); }
            set { LoadProperty(StatusProperty, value); }
        }

        public String Storeroom
        {
            get { return ReadProperty(StoreroomProperty); }
            set { LoadProperty(StoreroomProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether [check cu permission].
        /// </summary>
        /// <value><c>true</c> if [check cu permission]; otherwise, <c>false</c>.</value>
        public bool CheckCuPermission
        {
            get { return ReadProperty(CheckCuPermProperty); }
            set { LoadProperty(CheckCuPermProperty, value); }
        }

        /// <summary>
        /// Determines whether this instance is request from WebApi.
        /// </summary>
        /// <value><c>true</c> if this instance is request from WebApi; otherwise, <c>false</c>.</value>
        public bool IsWebApiRequest
        {
            get { return ReadProperty(IsWebApiRequestProperty); }
            set { LoadProperty(IsWebApiRequestProperty, value); }
        }
        #endregion

        #region Constructor

     
        public ItemRequestInfoCriteria()
        { 
        }

        #endregion //Constructor


    }
}
