/*
 * Loads a read-only, capped list of work order search rows for the current user through the CSLA
 * data portal. The two factories choose a fetch path by criteria type. A simple text search runs
 * one of two stored procedures, picked by the exact-match flag. A full criteria object drives
 * GetSearchQuery, which builds one T-SQL batch from GetConditionalParameters and the other-type
 * filters, and may reshape it with GetQueryWithSearchParameterAssetNumber. Both paths read a
 * record count and then the rows, and set ExceedsMaxRecords when the count passes the configured
 * maximum.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;

using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Read-only CSLA list of search result rows. The data portal creates it on behalf of the two
    /// GetInfoList factories and fills it in the DataPortal_Fetch overload that matches the
    /// criteria type.
    /// </summary>
    [Serializable]
    public class WorkOrderSearchInfoList : ReadOnlyListBase<WorkOrderSearchInfoList, WorkOrderSearchInfo>
    {
        #region Properties

        /// <summary>
        /// Set by each fetch from the first result set. It is true when the count of matching rows
        /// is greater than the configured display maximum, so callers can tell the list was cut
        /// short. Example: a maximum of 100 and a count of 110 give true; a count of exactly 100
        /// gives false.
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Private so callers go through GetInfoList; the data portal creates the instance and then
        /// calls the matching DataPortal_Fetch.
        /// </summary>
        private WorkOrderSearchInfoList() { }

        #endregion

        #region Criteria

        /// <summary>
        /// Criteria for the simple text search. It is serializable because the data portal may
        /// carry criteria across a process boundary, and its type makes the portal pick
        /// DataPortal_Fetch(BasicSearchCriteria).
        /// </summary>
        [Serializable]
        private class BasicSearchCriteria
        {
            private readonly string _searchString = string.Empty;
            /// <summary>
            /// Chooses between the exact and the contains stored procedure in GetStoredProcedure.
            /// </summary>
            private readonly bool _exactMatchFlag;
            public string SearchString { get { return _searchString; } }
            public bool ExactMatchFlag { get { return _exactMatchFlag; } }
            
            public BasicSearchCriteria(string searchString, bool exactMatchFlag)
            {
                _searchString = searchString;
                _exactMatchFlag = exactMatchFlag;
            }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Authorization gate that both factories check before fetching. As written it returns true
        /// for every caller, so both factories go on to the data portal.
        /// </summary>
        public static bool CanGetObject()   
        {
            return true;
        }

        /// <summary>
        /// Simple search entry point. It wraps the text and flag in BasicSearchCriteria so the data
        /// portal routes the call to the stored-procedure fetch.
        /// </summary>
        public static WorkOrderSearchInfoList GetInfoList(string searchString, bool exactMatchFlag)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderSearchInfoList"));
            }

            return DataPortal.Fetch<WorkOrderSearchInfoList>(new BasicSearchCriteria(searchString, exactMatchFlag));
        }

        /// <summary>
        /// Full search entry point. The criteria object's type routes the data portal to the
        /// overload that builds SQL text with GetSearchQuery.
        /// </summary>
        public static WorkOrderSearchInfoList GetInfoList(WorkOrderSearchCriteria workOrderSearchCriteria)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderSearchInfoList"));
            }

            return DataPortal.Fetch<WorkOrderSearchInfoList>(workOrderSearchCriteria);
        }     

        #endregion

        #region Server Methods

        /// <summary>
        /// Runs the exact or the contains stored procedure and loads its second result set. The
        /// procedure has to return the record count first and the rows second. If the first set has
        /// no row, nothing is added and ExceedsMaxRecords stays false.
        /// </summary>
        private void DataPortal_Fetch(BasicSearchCriteria criteria)
        {
            // Change notification is turned off and the read-only lock is lifted so Add can run
            // while loading. Both are restored after the reader closes.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            // Configured display cap for maintenance work order searches. It is sent to the
            // procedure and later compared with the returned count.
            var numberOfRecordToDisplay = Function.GetSearchMaxCount(SearchMaxLimitKeys.MaintenanceWorkOrderMaxLimit.ToString());
            // The manager is obtained with a null argument, and the using block disposes it after
            // the command and reader are finished.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(criteria.ExactMatchFlag)))
                {
                    Int32 searchStringNumber;
                    // TryParse leaves searchStringNumber at 0 when the text is not an integer. So
                    // 'A12', an empty string and the text '0' all count as non-numeric here, while
                    // '4521' yields 4521.
                    Int32.TryParse(criteria.SearchString, out searchStringNumber);
                    // Direct cast. It throws if the current principal's identity is not a
                    // ZENNOTIAIdentity.
                    ZENNOTIAIdentity identity = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;
                    cmd.Parameters.Add(cm.CreateParameter("@p_UserID", identity.UserId));
                    // @p_DocumentID is sent only for non-zero numeric text such as '4521'. For any
                    // other text the procedure gets no document ID parameter, while the asset
                    // number below is sent in every case.
                    if (searchStringNumber != 0)
                        cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", criteria.SearchString));
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetNumber", criteria.SearchString));
                    // Sends the same cap that is used below for the ExceedsMaxRecords comparison.
                    cmd.Parameters.Add(cm.CreateParameter("@p_NumberOfRecordToDisplay", numberOfRecordToDisplay));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // The first result set holds a single NumberOfRecord row; NextResult then
                        // moves to the rows themselves.
                        if (dr.Read())
                        {
                            // Example: a cap of 100 and a count of 110 set the flag. Every row in
                            // the second set is still added, so this check does not trim the list.
                            this.ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > numberOfRecordToDisplay;
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    // Each row becomes one WorkOrderSearchInfo built from the
                                    // reader's current record.
                                    WorkOrderSearchInfo workOrderSearchInfo = new WorkOrderSearchInfo(dr);
                                    this.Add(workOrderSearchInfo);
                                }
                            }
                        }
                    }
                }
            }
            // Notifications resume and the list is locked again, so callers receive a read-only
            // list.
            this.RaiseListChangedEvents = true;
            this.IsReadOnly = true;
        }

        /// <summary>
        /// Builds the SQL batch first, then adds a parameter for each name the batch can reference.
        /// Both steps test the same criteria fields under the same conditions. A new filter added
        /// in GetSearchQuery or GetConditionalParameters therefore needs its parameter added here
        /// too, or the batch refers to an undeclared variable.
        /// </summary>
        private void DataPortal_Fetch(WorkOrderSearchCriteria workOrderSearchCriteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            // GetSearchQuery uses this cap in SET ROWCOUNT and in the final TOP, and the same
            // value is compared with NumberOfRecord below.
            var numberOfRecordToDisplay = Function.GetSearchMaxCount(SearchMaxLimitKeys.MaintenanceWorkOrderMaxLimit.ToString());
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // CommandType.Text because the command text is the whole generated batch: temp
                // tables, several selects, an update and the drops.
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.Text, GetSearchQuery(workOrderSearchCriteria, numberOfRecordToDisplay)))
                {
                    // @p_UserID feeds the user's organization and maintenance shop lookups at the
                    // top of the batch. Their inner joins keep only work orders in that user's
                    // organizations and shops.
                    ZENNOTIAIdentity identity = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;
                    if (identity != null)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_UserID", identity.UserId));
                    }
                    // Non-empty search text always produces @p_AssetNumber and a @p_DocumentID.
                    // @p_DocumentID is the text itself when it parses to a non-zero integer, and
                    // the number 0 otherwise. The batch references @p_DocumentID only in the
                    // numeric case.
                    if (workOrderSearchCriteria.SearchString != string.Empty)
                    {
                        Int32 searchStringNumber = 0;
                        Int32.TryParse(workOrderSearchCriteria.SearchString, out searchStringNumber);
                        if (searchStringNumber != 0)
                            cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", workOrderSearchCriteria.SearchString));
                        else
                            cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", searchStringNumber));
                        cmd.Parameters.Add(cm.CreateParameter("@p_AssetNumber", workOrderSearchCriteria.SearchString));
                    }
                    // Each general filter is added under the same condition
                    // GetConditionalParameters uses to reference it: a non-empty string, a present
                    // InDate, or a non-zero shop or technician ID. A zero ID therefore means no
                    // filter, not a match on ID 0.
                    if (workOrderSearchCriteria.AssetOrganization != string.Empty)
                        cmd.Parameters.Add(cm.CreateParameter("@p_AssetOrganization", workOrderSearchCriteria.AssetOrganization));
                    if (workOrderSearchCriteria.Status != string.Empty)
                        cmd.Parameters.Add(cm.CreateParameter("@p_Status", workOrderSearchCriteria.Status));
                    if (workOrderSearchCriteria.InDate.HasValue)
                        cmd.Parameters.Add(cm.CreateParameter("@p_InDate", workOrderSearchCriteria.InDate));
                    if (workOrderSearchCriteria.AssetClass != string.Empty)
                        cmd.Parameters.Add(cm.CreateParameter("@p_AssetClass", workOrderSearchCriteria.AssetClass));
                    if (workOrderSearchCriteria.MaintShopID != 0)
                        cmd.Parameters.Add(cm.CreateParameter("@p_MaintShopID", workOrderSearchCriteria.MaintShopID));
                    if (workOrderSearchCriteria.TechnicianID != 0)
                        cmd.Parameters.Add(cm.CreateParameter("@p_TechnicianID", workOrderSearchCriteria.TechnicianID));      
                    // The three date types share the range parameters. Each bound is sent only
                    // when it is present, matching the date blocks GetSearchQuery writes for the
                    // same bounds.
                    if (workOrderSearchCriteria.OtherType == "Date In" ||
                        (workOrderSearchCriteria.OtherType == "Date Out" ||
                        workOrderSearchCriteria.OtherType == "Date Promised"))
                    {
                        if (workOrderSearchCriteria.OtherDateFrom.HasValue)
                        {
                            // The raw bound and its local-time form are both sent, and the batch
                            // uses their minute difference to move the bound to the start of the
                            // local day. Example: a bound of 19:30 whose local form is 14:30 gives
                            // a difference of 300 minutes, so the bound becomes local midnight
                            // plus 300 minutes, which is 05:00.
                            cmd.Parameters.Add(cm.CreateParameter("@p_DateFrom", workOrderSearchCriteria.OtherDateFrom));
                            cmd.Parameters.Add(cm.CreateParameter("@p_LocalDateFrom", Function.ToLocalTime(workOrderSearchCriteria.OtherDateFrom)));
                        }
                        if (workOrderSearchCriteria.OtherDateTo.HasValue)
                        {
                            // The upper bound gets the same shift and is then moved to the last
                            // second of that day, so the whole day is included.
                            cmd.Parameters.Add(cm.CreateParameter("@p_DateTo", workOrderSearchCriteria.OtherDateTo));
                            cmd.Parameters.Add(cm.CreateParameter("@p_LocalDateTo", Function.ToLocalTime(workOrderSearchCriteria.OtherDateTo)));
                        }
                    }
                    else if (workOrderSearchCriteria.OtherType == "Fleet Number"
                        || workOrderSearchCriteria.OtherType == "Repair Reason"
                        || workOrderSearchCriteria.OtherType == "Repair Group"
                        || workOrderSearchCriteria.OtherType == "Repair Component"
                        || workOrderSearchCriteria.OtherType == "Department"
                        || workOrderSearchCriteria.OtherType == "Sublet Invoice"
                        || workOrderSearchCriteria.OtherType == "Sublet Vendor"
                        || workOrderSearchCriteria.OtherType == "Document Symptom"
                        || workOrderSearchCriteria.OtherType == "Notes"
                        || workOrderSearchCriteria.OtherType == "Priority"
                        || workOrderSearchCriteria.OtherType == "Usage"
                        || workOrderSearchCriteria.OtherType == "Vendor Asset Number")
                    {
                        // Each other type maps OtherValueText to one parameter, sent only when the
                        // text is non-empty. The names must match the clauses GetSearchQuery
                        // writes for the same type; for example, Vendor Asset Number uses
                        // @p_FuelNumber.
                        if (workOrderSearchCriteria.OtherType == "Fleet Number")
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            {
                                cmd.Parameters.Add(cm.CreateParameter("@p_FleetNumber", workOrderSearchCriteria.OtherValueText));
                            }
                        }
                        if (workOrderSearchCriteria.OtherType == "Repair Reason")
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            {
                                // The ID is passed as the raw text; it is not parsed here.
                                cmd.Parameters.Add(cm.CreateParameter("@p_RepairReasonID", workOrderSearchCriteria.OtherValueText));
                            }
                        }
                        if (workOrderSearchCriteria.OtherType == "Repair Group")
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            {
                                cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupID", workOrderSearchCriteria.OtherValueText));
                            }
                        }
                        if (workOrderSearchCriteria.OtherType == "Repair Component")
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            {
                                cmd.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", workOrderSearchCriteria.OtherValueText));
                            }
                        }
                        if (workOrderSearchCriteria.OtherType == "Department")
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            {
                                cmd.Parameters.Add(cm.CreateParameter("@p_DepartmentID", workOrderSearchCriteria.OtherValueText));
                            }
                        }
                        if (workOrderSearchCriteria.OtherType == "Sublet Invoice")
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            {
                                // The invoice number is compared with = or with a substring LIKE,
                                // depending on ExactMatchFlag in the generated query.
                                cmd.Parameters.Add(cm.CreateParameter("@p_InvoiceNumber", workOrderSearchCriteria.OtherValueText));
                            }
                        }
                        if (workOrderSearchCriteria.OtherType == "Sublet Vendor")
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            {
                                cmd.Parameters.Add(cm.CreateParameter("@p_VendorID", workOrderSearchCriteria.OtherValueText));
                            }
                        }
                        if (workOrderSearchCriteria.OtherType == "Document Symptom")
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            {
                                // Matched against Maint.Document.Description, exactly or as a
                                // substring, depending on ExactMatchFlag.
                                cmd.Parameters.Add(cm.CreateParameter("@p_Description", workOrderSearchCriteria.OtherValueText));
                            }
                        }
                        if (workOrderSearchCriteria.OtherType == "Notes")
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            {
                                // Matched against Maint.MaintNote.MaintNoteText, which the query
                                // joins only when this value is non-empty.
                                cmd.Parameters.Add(cm.CreateParameter("@p_MaintNoteText", workOrderSearchCriteria.OtherValueText));
                            }
                        }
                        if (workOrderSearchCriteria.OtherType == "Priority")
                            {
                                if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                    cmd.Parameters.Add(cm.CreateParameter("@p_PriorityID", workOrderSearchCriteria.OtherValueText));
                            }
                        if (workOrderSearchCriteria.OtherType == "Usage")
                            {
                                if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                {
                                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetUsage", workOrderSearchCriteria.OtherValueText));
                                }
                            }
                            if (workOrderSearchCriteria.OtherType == "Vendor Asset Number")
                            {
                                if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                {
                                    cmd.Parameters.Add(cm.CreateParameter("@p_FuelNumber", workOrderSearchCriteria.OtherValueText));
                                }
                            }
                        }                    
                    // Logs the generated SQL text; parameter values are not part of CommandText.
                    Logger.Info(cmd.CommandText.ToString(), new object[] { });

                    // The batch ends with a count select and then the capped rows, so the reading
                    // pattern is the same as on the stored-procedure path.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // NumberOfRecord is the number of rows inserted into the final temp
                            // table, which SET ROWCOUNT caps at the maximum plus 10. Example: a
                            // cap of 100 and 150 matches give 110, so the flag is set. With 80
                            // matches the count is 80 and the flag stays false.
                            this.ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > numberOfRecordToDisplay;
                            if (dr.NextResult())                            
                            {
                                while (dr.Read())
                                {
                                    // The final select returns at most the cap, so the list never
                                    // holds more rows than the maximum even when the flag is set.
                                    this.Add(new WorkOrderSearchInfo(dr));
                                }
                            }
                        }
                    }
                }
            }
            this.RaiseListChangedEvents = true;
            this.IsReadOnly = true;
        }

        /// <summary>
        /// Maps the flag to one of two stored procedure names. Both procedures have to accept the
        /// same parameters and return the count first, then the rows.
        /// </summary>
        private string GetStoredProcedure(bool exactMatchFlag)
        {
            if (exactMatchFlag) // Exact
            {
                return "Maint.WorkOrderSearchExactGetAll";
            }
            else // Contains
            {
                return "Maint.WorkOrderSearchContainsGetAll";
            }
        }

        /// <summary>
        /// Assembles one T-SQL batch in a fixed order. It starts with the row cap, optional date
        /// adjustment and the user scope temp tables. Next come the main select into #TB1 with its
        /// joins and WHERE text, then the per-document cost totals in #TB2 to #TB6. It ends with
        /// the combined #TempWorkOrderSearch, the count, the capped rows and the drops. Joins have
        /// to be appended before any WHERE text, and all filters before GROUP BY.
        /// </summary>
        private string GetSearchQuery(WorkOrderSearchCriteria workOrderSearchCriteria, int numberOfRecordToDisplay)
        {            
            // SET ROWCOUNT limits every later statement in the batch, including the inserts into
            // temp tables. Using the cap plus 10 lets more rows than the cap reach
            // #TempWorkOrderSearch, so the later count can exceed the cap. With a cap of 100 this
            // writes SET ROWCOUNT 110.
            StringBuilder sqlString = new StringBuilder(string.Format("SET ROWCOUNT {0} ", numberOfRecordToDisplay + 10));
            if (workOrderSearchCriteria.OtherType == "Date In" ||
                (workOrderSearchCriteria.OtherType == "Date Out" ||
                workOrderSearchCriteria.OtherType == "Date Promised"))
            {
                if (workOrderSearchCriteria.OtherDateFrom.HasValue)
                {
                    // Declares local variables and rewrites @p_DateFrom in place to the start of
                    // its local day, expressed on the clock of the original value. The range
                    // clauses written later then compare against the rewritten parameter.
                    sqlString.Append(" DECLARE @MinDateFromDiff INT, @DateFrom DATETIME " +
                        "IF @p_DateFrom IS NOT NULL " +
                        "BEGIN " +
                            "SET @MinDateFromDiff = DATEDIFF(mi, @p_LocalDateFrom, @p_DateFrom) " +
                            "SET @DateFrom = DATEADD(mi, @MinDateFromDiff, DATEADD(D, 0, DATEDIFF(D, 0, @p_LocalDateFrom))) " +
                        "END " +
                        "SET @p_DateFrom = @DateFrom ");
                }
                if (workOrderSearchCriteria.OtherDateTo.HasValue)
                {
                    // Uses different variable names from the from-bound block, so both blocks can
                    // be declared in one batch. After the shift, adding a day and subtracting a
                    // second makes the bound the last second of that day. For example, a shifted
                    // midnight of 05:00 becomes 04:59:59 on the following day.
                    sqlString.Append(" DECLARE @MinDateToDiff INT, @DateTo DATETIME " +
                        "IF @p_DateTo IS NOT NULL " +
                        "BEGIN " +
                        "SET @MinDateToDiff = DATEDIFF(mi, @p_LocalDateTo, @p_DateTo) " +
                        "SET @DateTo = DATEADD(mi, @MinDateToDiff, DATEADD(D, 0, DATEDIFF(D, 0, @p_LocalDateTo))) " +
                        "END " +
                        "SET @p_DateTo = DATEADD(SECOND,-1,DATEADD(DAY, 1, @DateTo)) ");
                }
            }

            // Collects the organizations this user belongs to. DISTINCT keeps duplicate rows from
            // multiplying results in the inner join below.
            sqlString.Append(" SELECT DISTINCT Security.UserOrganization.Organization " +
               "INTO #TempUserOrganization " +
               "FROM Security.UserOrganization " +
               "WHERE Security.UserOrganization.UserID = @p_UserID ");

            // Turns the user's maintenance shop codes into shop IDs through TLMaintShop, because
            // documents are joined on MaintShopID while the user table holds the shop code.
            sqlString.Append(" SELECT DISTINCT faster.TLMaintShop.MaintShopID " +
               "INTO #TempUserMaintShop " +
               "FROM Security.UserMaintShop " +
               "INNER JOIN faster.TLMaintShop ON Security.UserMaintShop.MaintShop = faster.TLMaintShop.MaintShop " +
               "WHERE Security.UserMaintShop.UserID = @p_UserID ");           

            // Main match into #TB1. The inner joins to the two user temp tables drop documents
            // outside the user's organizations and shops. The left joins to Repair, Labor,
            // PartsIssue and Sublet let technician and sublet filters reference those columns.
            // They also yield one row per child combination, which the GROUP BY below collapses to
            // one row per document.
            sqlString.Append("SELECT Asset.Asset.AssetNumber," +
                            "Asset.Asset.AssetOrganization," +
                            "faster.TLOrganization.OrganizationDesc " +
					        ",\tMaint.Document.DocumentID," +
                            "Maint.Document.Description," +
                            "Maint.WorkOrder.Status," +
							"faster.TLWorkOrderStatus.StatusDesc," +
							" faster.TLMaintShop.MaintShop," +
							" faster.TLMaintShop.MaintShopDesc," +
							"Maint.Document.InDate," +
							"Maint.WorkOrder.OutDate " +
					        "INTO #TB1 " +
                            "FROM Maint.WorkOrder " +
                            "INNER JOIN  Maint.Document on Maint.Document.DocumentID=Maint.WorkOrder.DocumentID " +
                            "INNER JOIN Asset.Asset ON Maint.WorkOrder.AssetID=Asset.Asset.AssetID " +
					        "INNER JOIN  faster.TLOrganization ON Asset.Asset.AssetOrganization = faster.TLOrganization.Organization " +
					        "INNER JOIN  faster.TLWorkOrderStatus ON Maint.WorkOrder.Status=faster.TLWorkOrderStatus.Status " +
                            "LEFT OUTER JOIN faster.TLMaintShop ON Maint.Document.MaintShopID=faster.TLMaintShop.MaintShopID " +
					        "LEFT OUTER JOIN Maint.Repair ON Maint.Repair.DocumentID=Maint.WorkOrder.DocumentID " +
					        "LEFT OUTER JOIN Maint.Labor ON Maint.Repair.RepairID =Maint.Labor.RepairID " +
					        "LEFT OUTER JOIN Maint.PartsIssue ON Maint.Repair.RepairID = Maint.PartsIssue.RepairID " +
					        "LEFT OUTER JOIN Maint.Sublet ON Maint.Repair.RepairID = Maint.Sublet.RepairID " +
                            " INNER JOIN #TempUserOrganization " +
                            " ON Asset.Asset.AssetOrganization  = #TempUserOrganization.Organization " +
                            " INNER JOIN #TempUserMaintShop " +
                            " ON Maint.Document.MaintShopID  = #TempUserMaintShop.MaintShopID ");

            // conditionalParameters holds the WHERE text from GetConditionalParameters.
            // orderByInDate stays empty except for Date In, where it adds InDate to the final
            // ordering.
            string conditionalParameters = string.Empty;
            string orderByInDate = string.Empty;
            // Each case appends its extra joins first, if it has any, then the general conditions,
            // then its own filter. That filter joins with AND when general conditions exist and
            // opens the WHERE itself when they do not. An empty other-type value adds no filter of
            // its own.
            switch (workOrderSearchCriteria.OtherType)
            {
                // Date Out filters Maint.WorkOrder.OutDate. Two bounds give an inclusive BETWEEN
                // plus an equality on @p_DateTo, one bound gives <= or >=, and no bounds add no
                // date filter.
                case "Date Out":
                    conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);
                    if (conditionalParameters != string.Empty)
                    {
                        sqlString.Append(conditionalParameters);

                        if (workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" AND ((Maint.WorkOrder.OutDate BETWEEN @p_DateFrom AND @p_DateTo) OR (Maint.WorkOrder.OutDate = @p_DateTo)) ");
                        else if (!workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" AND (Maint.WorkOrder.OutDate <= @p_DateTo) ");
                        else if (workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            !workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" AND (Maint.WorkOrder.OutDate >= @p_DateFrom) ");
                    }
                    else
                    {
                        if (workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" WHERE ((Maint.WorkOrder.OutDate BETWEEN @p_DateFrom AND @p_DateTo) OR (Maint.WorkOrder.OutDate = @p_DateTo))");
                        else if (!workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" WHERE (Maint.WorkOrder.OutDate <= @p_DateTo) ");
                        else if (workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            !workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" WHERE (Maint.WorkOrder.OutDate >= @p_DateFrom)");
                    }
                    break;
                // Priority is always an equality match and ignores ExactMatchFlag. Repair Reason,
                // Department, Sublet Vendor and Usage behave the same way.
                case "Priority":
                    conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);
                    if (conditionalParameters != string.Empty)
                    {
                        sqlString.Append(conditionalParameters);
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" AND (Maint.WorkOrder.PriorityID = @p_PriorityID) ");
                    }
                    else
                    {
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" WHERE (Maint.WorkOrder.PriorityID = @p_PriorityID) ");
                    }
                    break;
                // Date Promised applies the same bound rules as Date Out, but to
                // Maint.WorkOrder.PromiseDate.
                case "Date Promised":
                    conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);
                    if (conditionalParameters != string.Empty)
                    {
                        sqlString.Append(conditionalParameters);

                        if (workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" AND ((Maint.WorkOrder.PromiseDate BETWEEN @p_DateFrom AND @p_DateTo) OR (Maint.WorkOrder.PromiseDate = @p_DateTo)) ");
                        else if (!workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" AND (Maint.WorkOrder.PromiseDate <= @p_DateTo)");
                        else if (workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            !workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" AND (Maint.WorkOrder.PromiseDate >= @p_DateFrom)");
                    }
                    else
                    {
                        if (workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" WHERE ((Maint.WorkOrder.PromiseDate BETWEEN @p_DateFrom AND @p_DateTo) OR (Maint.WorkOrder.PromiseDate = @p_DateTo))");
                        else if (!workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" WHERE (Maint.WorkOrder.PromiseDate <= @p_DateTo) ");
                        else if (workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            !workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" WHERE (Maint.WorkOrder.PromiseDate >= @p_DateFrom) ");
                    }
                    break;
                // Repair Reason filters Maint.Repair, which the main select already left-joins, so
                // no extra join is needed.
                case "Repair Reason":
                    conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);
                    if (conditionalParameters != string.Empty)
                    {
                        sqlString.Append(conditionalParameters);
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" AND (Maint.Repair.RepairReasonID = @p_RepairReasonID) ");
                    }
                    else
                    {
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" WHERE (Maint.Repair.RepairReasonID = @p_RepairReasonID) ");
                    }
                    break;
                case "Repair Group":
                    // The three repair group joins are added only when a value is given, because
                    // only then does the filter reference TLRepairGroup. They come before the
                    // WHERE text because joins cannot follow it.
                    if (workOrderSearchCriteria.OtherValueText != string.Empty)
                    {
                        sqlString.Append(" LEFT OUTER JOIN faster.TLRepairGroupComponentAction " +
                              "ON Maint.Repair.RepairGroupComponentActionID = faster.TLRepairGroupComponentAction.RepairGroupComponentActionID ");
                        sqlString.Append(" LEFT OUTER JOIN faster.TLRepairGroupComponent " +
                                      "ON faster.TLRepairGroupComponentAction.RepairGroupComponentID = faster.TLRepairGroupComponent.RepairGroupComponentID");
                        sqlString.Append(" LEFT OUTER JOIN\tfaster.TLRepairGroup " +
                                      "ON faster.TLRepairGroupComponent.RepairGroupID = faster.TLRepairGroup.RepairGroupID");
                    }
                    // The general conditions are fetched after the joins so their WHERE text lands
                    // after them.
                    conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);
                    if (conditionalParameters != string.Empty)
                    {
                        sqlString.Append(conditionalParameters);
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" AND (faster.TLRepairGroup.RepairGroupID = @p_RepairGroupID) ");
                    }
                    else
                    {
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" WHERE (faster.TLRepairGroup.RepairGroupID = @p_RepairGroupID) ");
                    }
                    break;
                case "Repair Component":
                    // Same join chain as Repair Group, but it ends at TLRepairComponent instead of
                    // TLRepairGroup.
                    if (workOrderSearchCriteria.OtherValueText != string.Empty)
                    {
                        sqlString.Append(" LEFT OUTER JOIN faster.TLRepairGroupComponentAction " +
                              "ON Maint.Repair.RepairGroupComponentActionID = faster.TLRepairGroupComponentAction.RepairGroupComponentActionID ");
                        sqlString.Append(" LEFT OUTER JOIN faster.TLRepairGroupComponent " +
                                      "ON faster.TLRepairGroupComponentAction.RepairGroupComponentID = faster.TLRepairGroupComponent.RepairGroupComponentID");
                        sqlString.Append(" LEFT OUTER JOIN faster.TLRepairComponent " +
                                      "ON faster.TLRepairGroupComponent.RepairComponentID = faster.TLRepairComponent.RepairComponentID");
                    }
                    conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);
                    if (conditionalParameters != string.Empty)
                    {
                        sqlString.Append(conditionalParameters);
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" AND (faster.TLRepairComponent.RepairComponentID = @p_RepairComponentID) ");
                    }
                    else
                    {
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" WHERE (faster.TLRepairComponent.RepairComponentID = @p_RepairComponentID) ");
                    }
                    break;
                // Department filters the document's DepartmentID directly, so no join is needed.
                case "Department":
                    conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);
                    if (conditionalParameters != string.Empty)
                    {
                        sqlString.Append(conditionalParameters);
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" AND (Maint.Document.DepartmentID = @p_DepartmentID) ");
                    }
                    else
                    {
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" WHERE (Maint.Document.DepartmentID = @p_DepartmentID) ");
                    }
                    break;
                    // Sublet Invoice uses equality when ExactMatchFlag is set, and otherwise a
                    // LIKE with % on both sides, so 'INV7' also matches 'XINV78'. Maint.Sublet
                    // comes from the main select's left join.
                    case "Sublet Invoice":
                    conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);                    
                        if (conditionalParameters != string.Empty)
                        {
                            sqlString.Append(conditionalParameters);
                            if (workOrderSearchCriteria.ExactMatchFlag)
                            {
                                if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                    sqlString.Append(" AND (Maint.Sublet.InvoiceNumber = @p_InvoiceNumber) ");
                            }
                            else
                            {
                                if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                    sqlString.Append(" AND (Maint.Sublet.InvoiceNumber LIKE '%' + @p_InvoiceNumber + '%') ");
                            }
                        }
                        else
                        {
                            if (workOrderSearchCriteria.ExactMatchFlag)
                            {
                                if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                    sqlString.Append(" WHERE (Maint.Sublet.InvoiceNumber = @p_InvoiceNumber) ");
                            }
                            else
                            {
                                if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                    sqlString.Append(" WHERE (Maint.Sublet.InvoiceNumber LIKE '%' + @p_InvoiceNumber + '%') ");
                            }
                        }
                    break;
                // Compares the VenderID column with @p_VendorID. The parameter name has to stay
                // matched to the one the fetch adds for Sublet Vendor.
                case "Sublet Vendor":                    
                        conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);
                    if (conditionalParameters != string.Empty)
                    {
                        sqlString.Append(conditionalParameters);
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" AND (Maint.Sublet.VenderID = @p_VendorID) ");
                    }
                    else
                    {
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" WHERE (Maint.Sublet.VenderID = @p_VendorID) ");
                    }
                    break;
                // Document Symptom matches Maint.Document.Description, exactly or as a substring,
                // depending on ExactMatchFlag.
                case "Document Symptom":
                        conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);
                    if (conditionalParameters != string.Empty)
                    {
                        sqlString.Append(conditionalParameters);
                        if (workOrderSearchCriteria.ExactMatchFlag)
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                sqlString.Append(" AND (Maint.Document.Description = @p_Description ) ");
                        }
                        else
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                sqlString.Append(" AND (Maint.Document.Description LIKE '%' + @p_Description + '%') ");
                        }
                    }
                    else
                    {
                        if (workOrderSearchCriteria.ExactMatchFlag)
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                sqlString.Append(" WHERE (Maint.Document.Description = @p_Description ) ");
                        }
                        else
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                sqlString.Append(" WHERE (Maint.Document.Description LIKE '%' + @p_Description + '%') ");
                        }
                    }
                    break;
                // Notes joins Maint.MaintNote only when a value is given. A document with several
                // notes matches when any one note matches, and GROUP BY later folds its extra rows
                // back into one.
                case "Notes":
                    if (workOrderSearchCriteria.OtherValueText != string.Empty)
                    {
                        sqlString.Append(" LEFT OUTER JOIN Maint.MaintNote " +
                              "ON Maint.WorkOrder.DocumentID=Maint.MaintNote.DocumentID ");
                    }
                    conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);
                    if (conditionalParameters != string.Empty)
                    {
                        sqlString.Append(conditionalParameters);
                        // Exact mode compares the whole note text, so a partial phrase finds
                        // nothing unless ExactMatchFlag is off.
                        if (workOrderSearchCriteria.ExactMatchFlag)
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                sqlString.Append(" AND (Maint.MaintNote.MaintNoteText = @p_MaintNoteText) ");
                        }
                        else
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                sqlString.Append(" AND (Maint.MaintNote.MaintNoteText LIKE '%' + @p_MaintNoteText + '%') ");
                        }
                        
                    }
                    else
                    {
                        if (workOrderSearchCriteria.ExactMatchFlag)
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                sqlString.Append(" WHERE (Maint.MaintNote.MaintNoteText = @p_MaintNoteText) ");
                        }
                        else
                        {
                            if (workOrderSearchCriteria.OtherValueText != string.Empty)
                                sqlString.Append(" WHERE (Maint.MaintNote.MaintNoteText LIKE '%' + @p_MaintNoteText + '%') ");
                        }
                    }
                    break;
                // Usage joins Asset.Usage on the work order's asset only when a value is given,
                // then requires an exact AssetUsage match.
                case "Usage":                        
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" LEFT OUTER JOIN Asset.Usage " +
                                  "ON Maint.WorkOrder.AssetID=Asset.Usage.AssetID ");                    
                        conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);
                    if (conditionalParameters != string.Empty)
                    {
                        sqlString.Append(conditionalParameters);
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" AND (Asset.Usage.AssetUsage = @p_AssetUsage) ");
                    }
                    else
                    {
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                            sqlString.Append(" WHERE (Asset.Usage.AssetUsage = @p_AssetUsage) ");
                    }
                    break;
                // Date In filters Maint.Document.InDate with the same bound rules as Date Out.
                case "Date In":
                    conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);

                    if (conditionalParameters != string.Empty)
                    {
                        sqlString.Append(conditionalParameters);

                        if (workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" AND ((Maint.Document.InDate BETWEEN @p_DateFrom AND @p_DateTo) OR (Maint.Document.InDate = @p_DateTo))");
                        else if (!workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" AND (Maint.Document.InDate <=  @p_DateTo) ");
                        else if (workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            !workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" AND (Maint.Document.InDate >= @p_DateFrom) ");
                    }
                    else
                    {
                        if (workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" WHERE ((Maint.Document.InDate BETWEEN @p_DateFrom AND @p_DateTo) OR (Maint.Document.InDate = @p_DateTo)) ");
                        else if (!workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" WHERE (Maint.Document.InDate <=  @p_DateTo) ");
                        else if (workOrderSearchCriteria.OtherDateFrom.HasValue &&
                            !workOrderSearchCriteria.OtherDateTo.HasValue)
                            sqlString.Append(" WHERE (Maint.Document.InDate >=  @p_DateFrom) ");
                    }
                    // Added after the final ORDER BY list, so for this type #TempWorkOrderSearch
                    // is also ordered by InDate.
                    orderByInDate = ",#TB1.InDate";
                    break;
                // Fleet Number matches Asset.Asset.FleetNumber exactly or as a substring, and only
                // filters when a value is given.
                case "Fleet Number":
                    conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);
                    if (conditionalParameters != string.Empty)
                    {
                        sqlString.Append(conditionalParameters);
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                        {
                            if (workOrderSearchCriteria.ExactMatchFlag)
                                sqlString.Append(" AND (Asset.Asset.FleetNumber = @p_FleetNumber) ");
                            else
                                sqlString.Append(" AND (Asset.Asset.FleetNumber LIKE '%' + @p_FleetNumber + '%') ");
                        }
                    }
                    else
                    {
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                        {
                            if (workOrderSearchCriteria.ExactMatchFlag)
                                sqlString.Append(" WHERE (Asset.Asset.FleetNumber = @p_FleetNumber) ");
                            else
                                sqlString.Append(" WHERE (Asset.Asset.FleetNumber LIKE '%' + @p_FleetNumber + '%') ");
                        }
                    }
                    break;
                // Vendor Asset Number filters the FuelNumber column through @p_FuelNumber, the
                // name the fetch adds for this type.
                case "Vendor Asset Number":
                    conditionalParameters = GetConditionalParameters(workOrderSearchCriteria);
                    if (conditionalParameters != string.Empty)
                    {
                        sqlString.Append(conditionalParameters);
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                        {
                            if (workOrderSearchCriteria.ExactMatchFlag)
                                sqlString.Append(" AND (Asset.Asset.FuelNumber = @p_FuelNumber) ");
                            else
                                sqlString.Append(" AND (Asset.Asset.FuelNumber LIKE '%' + @p_FuelNumber + '%') ");
                        }
                    }
                    else
                    {
                        if (workOrderSearchCriteria.OtherValueText != string.Empty)
                        {
                            if (workOrderSearchCriteria.ExactMatchFlag)
                                sqlString.Append(" WHERE (Asset.Asset.FuelNumber = @p_FuelNumber) ");
                            else
                                sqlString.Append(" WHERE (Asset.Asset.FuelNumber LIKE '%' + @p_FuelNumber + '%') ");
                        }
                    }
                    break;
                // Empty or unlisted other types get only the general conditions. The fetch adds no
                // other-type parameter for them either.
                default:
                    sqlString.Append(GetConditionalParameters(workOrderSearchCriteria));
                    break;
            }

            if (sqlString.ToString().Contains("WHERE"))
            {
                // Template assets and incoming assets are left out of every result.
                sqlString.Append(" AND ([Asset].[Asset].[IsTemplate] != 1)" +
                                    " AND ([Asset].[Asset].[IsIncomingAsset] != 1)");
            }
            else
            {                
                    sqlString.Append(" WHERE ([Asset].[Asset].[IsTemplate] != 1)"+
                                        " AND ([Asset].[Asset].[IsIncomingAsset] != 1)");
            }

            // Obsolete documents are left out unless the criteria ask for them.
            if (!workOrderSearchCriteria.IncludeObsoleteWorkOrder.Equals(true))
            {
                sqlString.Append("AND ( Maint.Document.IsObsolete = 0)");
            }

            // True when the general conditions matched the search text against both asset number
            // and document ID. GetConditionalParameters does that only for text that parses to a
            // non-zero integer. Example: the exact search '4521' yields the OR form and is
            // reshaped, while 'A12' is not.
            if ((workOrderSearchCriteria.ExactMatchFlag && sqlString.ToString().IndexOf("[Asset].[Asset].[AssetNumber] = @p_AssetNumber OR [Maint].[Document].[DocumentID] = @p_DocumentID") != -1) ||
                (sqlString.ToString().IndexOf("[Asset].[Asset].[AssetNumber] LIKE '%' + @p_AssetNumber + '%' OR [Maint].[Document].[DocumentID] LIKE '%' + cast(@p_DocumentID as varchar) + '%')") != -1))
            {
                // Runs after every WHERE fragment and before GROUP BY, so both halves of the
                // resulting union carry the same filters.
                sqlString = GetQueryWithSearchParameterAssetNumber(sqlString);
            }
            // The grouping columns are the full select list of the main match, so each document
            // appears once in #TB1 however many repair, labor, part or sublet rows joined to it.
            sqlString.Append("GROUP BY Asset.Asset.AssetNumber," +
                            "Asset.Asset.AssetOrganization," +
                            "faster.TLOrganization.OrganizationDesc " +
					        ",Maint.Document.DocumentID," +
                            "Maint.Document.Description," +
                            "Maint.WorkOrder.Status," +
							"faster.TLWorkOrderStatus.StatusDesc," +
							"faster.TLMaintShop.MaintShop," +
							"faster.TLMaintShop.MaintShopDesc," +
							"Maint.Document.InDate," +
							"Maint.WorkOrder.OutDate");
            // Orders the main match by document InDate, newest first, as #TB1 is filled.
            sqlString.Append(" ORDER BY Maint.Document.InDate DESC");
            // Labor total per document. Without a flat rate, overtime hours with a positive
            // multiplier are priced at rate times multiplier, and otherwise at the plain rate.
            // Example: 2 hours plus 1 overtime hour at 50 with multiplier 1.5 give 100 + 75 = 175.
            // With a flat rate, type ID 1 takes Rate as the amount, and any other type multiplies
            // Rate by the hourly rate.
            sqlString.Append(" SELECT #TB1.DocumentID," +
                            "SUM(CASE WHEN LaborFlatRate.LaborFlatRateTypeID IS NULL THEN (CASE WHEN Labor.OvertimeHours > 0 THEN (CASE WHEN Labor.OvertimeMultiplier > 0 THEN ((Labor.[Hours] * Labor.HourlyRate) + (Labor.OvertimeHours * Labor.HourlyRate * Labor.OvertimeMultiplier)) ELSE ((Labor.[Hours] + Labor.OvertimeHours) * Labor.HourlyRate)  END) ELSE(Labor.[Hours] * Labor.HourlyRate) END) ELSE (CASE LaborFlatRate.LaborFlatRateTypeID WHEN 1 THEN LaborFlatRate.[Rate] ELSE (Labor.HourlyRate * LaborFlatRate.[Rate]) END)END) LaborSum " +
								"INTO #TB2 " +
								"FROM #TB1 " +
								"LEFT OUTER JOIN Maint.Repair ON Maint.Repair.DocumentID=#TB1.DocumentID " +
								"LEFT OUTER JOIN Maint.Labor ON Maint.repair.RepairID=maint.Labor.RepairID " +
								"LEFT OUTER JOIN maint.LaborFlatRate ON maint.LaborFlatRate.LaborID = maint.Labor.LaborID " +
								"GROUP BY #TB1.DocumentID");
            // Sublet total per document: subtotal plus tax, raised by the markup, with nulls
            // counted as zero. Example: a subtotal of 100, tax of 8 and markup of 0.1 give 108 ×
            // 1.1 = 118.8.
            sqlString.Append(" SELECT #TB1.DocumentID," +
                                "SUM((ISNULL(Maint.Sublet.SubTotalCost,0) + ISNULL(Maint.Sublet.TaxCost,0)) * (1 +  ISNULL(Maint.Sublet.Markup,0))) SubletSum " +
                                   "INTO #TB3 " +
                                   "FROM #TB1 " +
                                   "LEFT OUTER JOIN Maint.Repair ON Maint.Repair.DocumentID=#TB1.DocumentID " +
                                   "LEFT OUTER JOIN Maint.Sublet ON Maint.repair.RepairID=maint.Sublet.RepairID " +
                                   "GROUP BY #TB1.DocumentID");

            // Parts total per document, counting only issues whose quantity minus returns to
            // inventory and to vendor is positive. Example: 5 issued, 1 returned, unit cost 10,
            // shipping 2, tax 3 and markup 0.2 give (40 + 2 + 3) × 1.2 = 54.
            sqlString.Append(" SELECT #TB1.DocumentID, " +
                            "SUM(((ISNULL((PartsIssue.Qty - PartsIssue.ReturnToInventory - PartsIssue.ReturnToVendor) * PartsIssue.UnitCost, 0)) + ISNULL(PartsIssue.ShippingCost,0) + ISNULL(PartsIssue.TaxCost,0)) * (1 + ISNULL(Maint.PartsIssue.Markup,0))) PartSum " +
                                "INTO #TB4 FROM #TB1 " +
                                "LEFT OUTER JOIN Maint.Repair ON Maint.Repair.DocumentID=#TB1.DocumentID " +
                                "LEFT OUTER JOIN Maint.PartsIssue ON Maint.Repair.RepairID=Maint.PartsIssue.RepairID AND (PartsIssue.Qty - (PartsIssue.ReturnToInventory+PartsIssue.ReturnToVendor)) > 0 " +
                                "GROUP BY #TB1.DocumentID");            
            // Adds each document's other charges on those same issues, each raised by its parent
            // issue's markup. The correlated subquery runs once per #TB4 row.
            sqlString.Append(" UPDATE #TB4 " +
                    "SET PartSum = PartSum + " +
                    " (SELECT SUM((ISNULL(PartIssueOtherCharge.UnitCost * PartIssueOtherCharge.Qty,0) + ISNULL(PartIssueOtherCharge.TaxCost,0)) * (1 + ISNULL(Maint.PartsIssue.Markup, 0))) " +
                    " FROM #TB1 " +
                    " LEFT OUTER JOIN Maint.Repair ON Maint.Repair.DocumentID=#TB1.DocumentID " +
                    " LEFT OUTER JOIN Maint.PartsIssue ON Maint.Repair.RepairID=Maint.PartsIssue.RepairID AND (PartsIssue.Qty - (PartsIssue.ReturnToInventory + PartsIssue.ReturnToVendor)) > 0 " +
                    " LEFT OUTER JOIN Maint.PartIssueOtherCharge ON PartsIssue.PartsIssueID = PartIssueOtherCharge.PartIssueID " +
                    " WHERE #TB1.DocumentID=#TB4.DocumentID)");
            // Other costs per document, each raised by its own markup, counting only rows whose
            // IsObsolete is 'False'.
            sqlString.Append(" SELECT #TB1.DocumentID, SUM(ISNULL((Maint.OtherCost.Cost * (1 + ISNULL(Maint.OtherCost.Markup,0))),0)) OtherCostSum " +
                "INTO #TB5 " +
                "FROM #TB1 " +
                "LEFT OUTER JOIN Maint.OtherCost ON Maint.OtherCost.DocumentID=#TB1.DocumentID AND Maint.OtherCost.IsObsolete = 'False' " +
                "GROUP BY #TB1.DocumentID");
            // Adjustment amounts per document, joined from Accounting.Adjustment to #TB1. The
            // maintenance adjustment enum value is written into the SQL text as an integer.
            sqlString.Append(" SELECT #tb1.documentid, " +
                " SUM(ISNULL(Accounting.Adjustment.Amount, 0)) AS AdjustmentSum " +
                " INTO #TB6 " +
                " FROM\tAccounting.Adjustment " +
                " LEFT OUTER JOIN #tb1 ON Accounting.Adjustment.DocumentID = #tb1.documentid " +
                " AND Accounting.Adjustment.AdjustmentDocumentID = " + Convert.ToInt32(AdjustmentDocumentType.MaintenanceAdjustment) +
                " GROUP BY #tb1.documentid ");
            // Combines the match with the five totals. Every sum is wrapped in ISNULL, so a
            // document with no cost of some kind adds 0 for that kind. MeterDesc comes from the
            // fx_MeterReading database function, called once per document.
            sqlString.Append(" SELECT DISTINCT #TB1.AssetNumber," +
                            "#TB1.AssetOrganization," +
                            "#TB1.OrganizationDesc" +
                            ",#TB1.DocumentID," +
                            "#TB1.Description," +
                            "#TB1.Status," +
                            "#TB1.StatusDesc," +
                            "[faster].[fx_MeterReading](#TB1.DocumentID) as MeterDesc, " +
			                "#TB1.MaintShop,"+
			                "#TB1.MaintShopDesc,"+
                            "#TB1.InDate," +
                            "#TB1.OutDate," +
                            "ISNULL(#TB5.OtherCostSum,0) + ISNULL(#TB2.LaborSum,0) + ISNULL(#TB3.SubletSum,0) + ISNULL(#TB4.PartSum,0) + Isnull(#TB6.AdjustmentSum, 0) TotalCost " +
                            "INTO #TempWorkOrderSearch " +
                            "FROM #TB1 " +
                            "LEFT OUTER JOIN #TB2 ON #TB1.DocumentID = #TB2.DocumentID " 
                            + " LEFT OUTER JOIN #TB3 ON #TB2.DocumentID = #TB3.DocumentID " 
                            + " LEFT OUTER JOIN #TB4 ON #TB3.DocumentID = #TB4.DocumentID " 
                            + " LEFT OUTER JOIN #TB5 ON #TB4.DocumentID = #TB5.DocumentID " 
                            + " LEFT OUTER JOIN #TB6 ON #tb1.documentid = #TB6.documentid " 
                            + " ORDER BY #TB1.AssetNumber,#TB1.AssetOrganization,#TB1.MaintShop");
            // Empty for every type except Date In, where it adds InDate as a final sort key.
            sqlString.Append(orderByInDate);
            // @@ROWCOUNT reports the rows just inserted into #TempWorkOrderSearch, so this select
            // has to come directly after that statement. The second select returns at most the
            // cap, newest first. The fetch reads these two result sets in this order.
            sqlString.Append(string.Format(" SELECT @@ROWCOUNT AS NumberOfRecord " +
                            "SELECT DISTINCT TOP({0}) * FROM #TempWorkOrderSearch ORDER BY InDate Desc ", numberOfRecordToDisplay));
            // Drops all nine temp tables the batch created.
            sqlString.Append(" DROP TABLE #TB1; " +
                            "DROP TABLE #TB2; " +
                            "DROP TABLE #TB3; " +
                            "DROP TABLE #TB4; " +
                            "DROP TABLE #TB5; " +
                            "DROP TABLE #TB6; " +
                            "DROP TABLE #TempWorkOrderSearch; " +
                            "DROP TABLE #TempUserOrganization; " +
                            "DROP TABLE #TempUserMaintShop;");
            // The returned text becomes the command text, and the fetch then adds the parameters
            // it references.
            return sqlString.ToString();
        }

        /// <summary>
        /// Builds the general WHERE fragment. The first criterion that is set opens the WHERE, in
        /// this order: search text, asset organization, status, InDate, asset class, shop,
        /// technician. Later criteria follow with AND. With nothing set and closed work orders
        /// included, it returns an empty string, which callers test to choose between WHERE and
        /// AND.
        /// </summary>
        private string GetConditionalParameters(WorkOrderSearchCriteria workOrderSearchCriteria)
        {
            StringBuilder sqlString = new StringBuilder();
            if (workOrderSearchCriteria.SearchString != string.Empty)
            {
                Int32 searchStringNumber = 0;
                // Parsed the same way as in the fetch, so the document ID term appears exactly
                // when the fetch sends a non-zero @p_DocumentID.
                Int32.TryParse(workOrderSearchCriteria.SearchString, out searchStringNumber);
                if (workOrderSearchCriteria.ExactMatchFlag)
                {
                    // Exact mode: a number matches either the asset number or the document ID,
                    // while other text matches only the asset number.
                    if (searchStringNumber != 0)
                        sqlString.Append(" WHERE ([Asset].[Asset].[AssetNumber] = @p_AssetNumber OR [Maint].[Document].[DocumentID] = @p_DocumentID) ");
                    else
                        sqlString.Append(" WHERE ([Asset].[Asset].[AssetNumber] = @p_AssetNumber) ");
                }
                else
                {
                    // Contains mode casts the document ID to varchar so LIKE can find the digits
                    // inside longer IDs, for example '45' inside 14521.
                    if (searchStringNumber != 0)
                        sqlString.Append(" WHERE ([Asset].[Asset].[AssetNumber] LIKE '%' + @p_AssetNumber + '%' OR [Maint].[Document].[DocumentID] LIKE '%' + cast(@p_DocumentID as varchar) + '%') ");
                    else
                        sqlString.Append(" WHERE ([Asset].[Asset].[AssetNumber] LIKE '%' + @p_AssetNumber + '%' ) ");
                }

                if (workOrderSearchCriteria.AssetOrganization != string.Empty)
                {
                    sqlString.Append(" AND ([Asset].[Asset].[AssetOrganization] = @p_AssetOrganization) ");
                }

                // A chosen status is matched as given. With no status, closed work orders are
                // dropped unless IncludeClosedWorkOrder is true. The closed status name is written
                // into the text directly.
                if (workOrderSearchCriteria.Status != string.Empty)
                    sqlString.Append(" AND ([faster].[TLWorkOrderStatus].[Status] = @p_Status) ");
                else if (!Convert.ToBoolean(workOrderSearchCriteria.IncludeClosedWorkOrder) && workOrderSearchCriteria.Status == string.Empty)
                    sqlString.Append(" AND ([faster].[TLWorkOrderStatus].[Status] <> '"+ WorkOrderStatus.Closed.ToString() +"')");

                // Covers the whole day, from @p_InDate to one second before the next midnight; a
                // midnight value gives 00:00:00 to 23:59:59.
                if (workOrderSearchCriteria.InDate.HasValue)
                    sqlString.Append(" AND (Maint.Document.InDate BETWEEN @p_InDate AND DATEADD(SECOND,-1,DATEADD(DAY,1,@p_InDate))) ");

                if (workOrderSearchCriteria.AssetClass != string.Empty)
                    sqlString.Append(" AND ([Asset].[Asset].[Class] = @p_AssetClass) ");

                if (workOrderSearchCriteria.MaintShopID != 0)
                    sqlString.Append(" AND ([Maint].[Document].[MaintShopID] = @p_MaintShopID) ");

                // A technician matches through labor, parts issue or repair rows, which is why the
                // main select left-joins those tables.
                if (workOrderSearchCriteria.TechnicianID != 0)
                    sqlString.Append(" AND ([Maint].[Labor].[TechnicianID] = @p_TechnicianID OR [Maint].[PartsIssue].[TechnicianID] = @p_TechnicianID OR [Maint].[Repair].[TechnicianID] = @p_TechnicianID) ");               
            }
            else if (workOrderSearchCriteria.AssetOrganization != string.Empty)
            {
                // Same chain of filters as the search-text branch, without the search term.
                sqlString.Append(" WHERE ([Asset].[Asset].[AssetOrganization] = @p_AssetOrganization) ");
                if (workOrderSearchCriteria.Status != string.Empty)
                    sqlString.Append(" AND ([faster].[TLWorkOrderStatus].[Status] = @p_Status) ");
                else if (!Convert.ToBoolean(workOrderSearchCriteria.IncludeClosedWorkOrder) && workOrderSearchCriteria.Status == string.Empty)
                    sqlString.Append(" AND ([faster].[TLWorkOrderStatus].[Status] <> '"+ WorkOrderStatus.Closed.ToString() +"')");

                if (workOrderSearchCriteria.InDate.HasValue)
                    sqlString.Append(" AND (Maint.Document.InDate BETWEEN @p_InDate AND DATEADD(SECOND,-1,DATEADD(DAY,1,@p_InDate))) ");

                if (workOrderSearchCriteria.AssetClass != string.Empty)
                    sqlString.Append(" AND ([Asset].[Asset].[Class] = @p_AssetClass) ");

                if (workOrderSearchCriteria.MaintShopID != 0)
                    sqlString.Append(" AND ([Maint].[Document].[MaintShopID] = @p_MaintShopID) ");

                if (workOrderSearchCriteria.TechnicianID != 0)
                    sqlString.Append(" AND ([Maint].[Labor].[TechnicianID] = @p_TechnicianID OR [Maint].[PartsIssue].[TechnicianID] = @p_TechnicianID OR [Maint].[Repair].[TechnicianID] = @p_TechnicianID) ");
            }
            else if (workOrderSearchCriteria.Status != string.Empty)
            {
                // Status opens the WHERE here, so no closed-work-order exclusion is added in this
                // branch.
                sqlString.Append(" WHERE ([faster].[TLWorkOrderStatus].[Status] = @p_Status) ");

                if (workOrderSearchCriteria.InDate.HasValue)
                    sqlString.Append(" AND (Maint.Document.InDate BETWEEN @p_InDate AND DATEADD(SECOND,-1,DATEADD(DAY,1,@p_InDate))) ");

                if (workOrderSearchCriteria.AssetClass != string.Empty)
                    sqlString.Append(" AND ([Asset].[Asset].[Class] = @p_AssetClass) ");

                if (workOrderSearchCriteria.MaintShopID != 0)
                    sqlString.Append(" AND ([Maint].[Document].[MaintShopID] = @p_MaintShopID) ");

                if (workOrderSearchCriteria.TechnicianID != 0)
                    sqlString.Append(" AND ([Maint].[Labor].[TechnicianID] = @p_TechnicianID OR [Maint].[PartsIssue].[TechnicianID] = @p_TechnicianID OR [Maint].[Repair].[TechnicianID] = @p_TechnicianID) ");
            }
            else if (workOrderSearchCriteria.InDate.HasValue)
            {
                // From this branch on, status is known to be empty, so the closed exclusion is
                // appended last.
                sqlString.Append(" WHERE (Maint.Document.InDate BETWEEN @p_InDate AND DATEADD(SECOND,-1,DATEADD(DAY,1,@p_InDate))) ");

                if (workOrderSearchCriteria.AssetClass != string.Empty)
                    sqlString.Append(" AND ([Asset].[Asset].[Class] = @p_AssetClass) ");

                if (workOrderSearchCriteria.MaintShopID != 0)
                    sqlString.Append(" AND ([Maint].[Document].[MaintShopID] = @p_MaintShopID) ");

                if (workOrderSearchCriteria.TechnicianID != 0)
                    sqlString.Append(" AND ([Maint].[Labor].[TechnicianID] = @p_TechnicianID OR [Maint].[PartsIssue].[TechnicianID] = @p_TechnicianID OR [Maint].[Repair].[TechnicianID] = @p_TechnicianID) ");

                if (!Convert.ToBoolean(workOrderSearchCriteria.IncludeClosedWorkOrder))
                    sqlString.Append(" AND ([faster].[TLWorkOrderStatus].[Status] <> '" + WorkOrderStatus.Closed.ToString() + "')");
            }
            else if (workOrderSearchCriteria.AssetClass != string.Empty)
            {
                sqlString.Append(" WHERE ([Asset].[Asset].[Class] = @p_AssetClass) ");

                if (workOrderSearchCriteria.MaintShopID != 0)
                    sqlString.Append(" AND ([Maint].[Document].[MaintShopID] = @p_MaintShopID) ");

                if (workOrderSearchCriteria.TechnicianID != 0)
                    sqlString.Append(" AND ([Maint].[Labor].[TechnicianID] = @p_TechnicianID OR [Maint].[PartsIssue].[TechnicianID] = @p_TechnicianID OR [Maint].[Repair].[TechnicianID] = @p_TechnicianID) ");

                if (!Convert.ToBoolean(workOrderSearchCriteria.IncludeClosedWorkOrder))
                    sqlString.Append(" AND ([faster].[TLWorkOrderStatus].[Status] <> '" + WorkOrderStatus.Closed.ToString() + "')");
            }
            else if (workOrderSearchCriteria.MaintShopID != 0)
            {
                sqlString.Append(" WHERE ([Maint].[Document].[MaintShopID] = @p_MaintShopID) ");

                if (workOrderSearchCriteria.TechnicianID != 0)
                    sqlString.Append(" AND ([Maint].[Labor].[TechnicianID] = @p_TechnicianID OR [Maint].[PartsIssue].[TechnicianID] = @p_TechnicianID OR [Maint].[Repair].[TechnicianID] = @p_TechnicianID) ");

                if (!Convert.ToBoolean(workOrderSearchCriteria.IncludeClosedWorkOrder))
                    sqlString.Append(" AND ([faster].[TLWorkOrderStatus].[Status] <> '" + WorkOrderStatus.Closed.ToString() + "')");
            }
            else if (workOrderSearchCriteria.TechnicianID != 0)
            {
                sqlString.Append(" WHERE ([Maint].[Labor].[TechnicianID] = @p_TechnicianID OR [Maint].[PartsIssue].[TechnicianID] = @p_TechnicianID OR [Maint].[Repair].[TechnicianID] = @p_TechnicianID) " +
                    " ");
                if (!Convert.ToBoolean(workOrderSearchCriteria.IncludeClosedWorkOrder))
                    sqlString.Append(" AND ([faster].[TLWorkOrderStatus].[Status] <> '" + WorkOrderStatus.Closed.ToString() + "')");
            }
            else if (!Convert.ToBoolean(workOrderSearchCriteria.IncludeClosedWorkOrder))
            {
                // With no other filters, only the closed exclusion is added, and only when closed
                // work orders are left out.
                sqlString.Append(" WHERE ([faster].[TLWorkOrderStatus].[Status] <> '" + WorkOrderStatus.Closed.ToString() + "')");
            }

            // An empty string here tells each caller to open its own WHERE.
            return sqlString.ToString();
        }       
        
        /// <summary>
        /// Splits a search that matched the text against both asset number and document ID into a
        /// UNION of two selects, one per column. The copy has to be taken before the original is
        /// edited, because both edits look for text the two parts share.
        /// </summary>
        private StringBuilder GetQueryWithSearchParameterAssetNumber(StringBuilder query)
        {
            // Finds the main match appended by GetSearchQuery. Everything from there to the end,
            // including its joins and WHERE, becomes the copy.
            int workOrderEstimateIndex = query.ToString().IndexOf("SELECT Asset.Asset.AssetNumber,");
            int queryLength = query.ToString().Length - workOrderEstimateIndex;
            string workOrderEstimateQuery = query.ToString().Substring(workOrderEstimateIndex, queryLength);
            // INTO #TB1 is removed from the copy because only the first select of a UNION may
            // carry INTO.
            workOrderEstimateQuery = workOrderEstimateQuery.Replace("INTO #TB1", "");
            // Removing the document ID alternative leaves the copy filtering on asset number
            // alone. Both the LIKE and the exact form are tried, and only the one present changes
            // anything.
            workOrderEstimateQuery = workOrderEstimateQuery.Replace("OR [Maint].[Document].[DocumentID] LIKE '%' + cast(@p_DocumentID as varchar) + '%'", "");
            workOrderEstimateQuery = workOrderEstimateQuery.Replace("OR [Maint].[Document].[DocumentID] = @p_DocumentID", "");
            
            // In the original, removing the asset number term and its OR leaves only the document
            // ID term. For example, the exact form becomes WHERE ( [Maint].[Document].[DocumentID]
            // = @p_DocumentID).
            query = query.Replace("[Asset].[Asset].[AssetNumber] LIKE '%' + @p_AssetNumber + '%' OR", "");
            query = query.Replace("[Asset].[Asset].[AssetNumber] = @p_AssetNumber OR", "");   
            
            // UNION without ALL drops rows both halves return, so a document found by both ID and
            // asset number appears once.
            query.Append(" UNION ");
            query.Append(workOrderEstimateQuery);

            // StringBuilder.Replace edits in place, so the returned builder is the same object the
            // caller passed in.
            return query;
        }
                
        #endregion
    }
}
