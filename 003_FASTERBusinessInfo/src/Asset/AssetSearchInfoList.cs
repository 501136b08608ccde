/*
 * Fetches a capped, read-only list of asset search rows through the CSLA data portal from one of
 * three criteria shapes. A plain text search calls one of two stored procedures, chosen by its
 * exact-match flag. A part-list search calls a fixed procedure. The detailed search runs SQL text
 * built by GetSearchQuery and GetConditionalParameters, and DataPortal_Fetch adds the matching
 * parameters. Each fetch reads a count from the first result set to set ExceedsMaxRecords, then
 * adds one item per row of the second. Builder and parameter code must change together, because
 * every @p_ name in the text needs a bound parameter.
 */
using System;
using System.Data.SqlClient;
using System.Security;
using System.Text;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Read-only CSLA list whose items are AssetSearchInfo rows. It is filled only inside the
    /// DataPortal_Fetch overloads, which lift the read-only lock while adding and restore it
    /// afterwards. The data portal picks the overload whose parameter type matches the criteria
    /// object passed to DataPortal.Fetch, so each public GetInfoList overload pairs with exactly
    /// one fetch method.
    /// </summary>
    [Serializable]
    public class AssetSearchInfoList : ReadOnlyListBase<AssetSearchInfoList, AssetSearchInfo>
    {
        /// <summary>
        /// Set by each fetch from the count row: true when that count is greater than the
        /// configured asset search limit. For example, a count of 110 against a limit of 100 sets
        /// true, and a count of 100 sets false. It is left untouched when the first result set has
        /// no row.
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }

        #region "Constructor"

        /// <summary>
        /// The CSLA data portal creates the instance itself before calling the matching
        /// DataPortal_Fetch, so a private parameterless constructor is enough for it.
        /// </summary>
        private AssetSearchInfoList() { /* Require use of factory methods */ }

        #endregion

        #region "Methodology"

        /// <summary>
        /// Authorization gate that every GetInfoList overload consults before any data access. It
        /// returns true without inspecting the user or the criteria, and the factories throw
        /// SecurityException whenever it returns false.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Entry point for the plain text search. The text and flag are wrapped in the private
        /// BasicSearchCriteria, so callers cannot build that criteria themselves. The data portal
        /// routes it to the fetch overload that calls a stored procedure: the exact-match procedure
        /// when exactMatchFlag is true, the contains procedure otherwise.
        /// </summary>
        public static AssetSearchInfoList GetInfoList(string searchString, bool exactMatchFlag)
        {
            // The message comes from a resource format string, with the class name as its only
            // argument.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetSearchInfoList"));
            BasicSearchCriteria basicSearchCriteria = new BasicSearchCriteria(searchString, exactMatchFlag);
            return DataPortal.Fetch<AssetSearchInfoList>(basicSearchCriteria);
        }

        /// <summary>
        /// Entry point for the detailed search. The criteria object goes straight to the data
        /// portal and reaches the overload that builds SQL text, so every field it carries shapes
        /// both that text and the parameters bound to it.
        /// </summary>
        public static AssetSearchInfoList GetInfoList(AssetSearchCriteria assetSearchCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetSearchInfoList"));
            return DataPortal.Fetch<AssetSearchInfoList>(assetSearchCriteria);
        }

        /// <summary>
        /// Entry point for the part-list search, routed to the overload that calls the fixed
        /// part-list procedure. Unlike the other two paths, that fetch binds no user ID.
        /// </summary>
        public static AssetSearchInfoList GetInfoList(PartListAssetSearchCriteria partListAssetSearchCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetSearchInfoList"));
            return DataPortal.Fetch<AssetSearchInfoList>(partListAssetSearchCriteria);
        }

        /// <summary>
        /// Criteria holder used only by the plain text search. It is serializable because the data
        /// portal may carry criteria to a server-side process before the fetch runs. Both values
        /// are fixed at construction and exposed read-only.
        /// </summary>
        [Serializable]
        private class BasicSearchCriteria
        {
            public string SearchString { get { return _searchString; } }
            public bool ExactMatchFlag { get { return _exactMatchFlag; } }

            #region "Constructor"
            /// <summary>
            /// Stores both values unchanged. The empty-string default on the search field is
            /// overwritten even when searchString is null.
            /// </summary>
            public BasicSearchCriteria(string searchString, bool exactMatchFlag)
            {
                _searchString = searchString;
                _exactMatchFlag = exactMatchFlag;
            }
            private readonly string _searchString = string.Empty;
            private readonly bool _exactMatchFlag;
            #endregion
        }

        /// <summary>
        /// Plain text fetch. It runs one of two stored procedures with the current user's ID, the
        /// same search text for asset number, serial number and licence, and the row limit. It then
        /// reads the count row and the item rows. The list's lock and change events are switched
        /// off around the load and back on at the end.
        /// </summary>
        private void DataPortal_Fetch(BasicSearchCriteria basicSearchCriteria)
        {
            // Events are muted so that adding each row raises no change notification. The
            // read-only flag is lifted because a CSLA read-only list refuses Add while IsReadOnly
            // is true.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // The row limit is looked up under the asset key of SearchMaxLimitKeys. It is sent to
            // the procedure, and the returned count is compared against this same value.
            int searchMaxCount = Function.GetSearchMaxCount(SearchMaxLimitKeys.Asset.ToString());
            // The using blocks dispose the manager, the command and the reader nested in it, in
            // reverse order, whether the load finishes or throws.
            using (var ccgm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // GetStoredProcedure supplies the procedure name, so the exact-match flag decides
                // which procedure runs rather than being sent as a parameter.
                using (var cmd = ccgm.CreateCommand(System.Data.CommandType.StoredProcedure, GetStoredProcedure(basicSearchCriteria.ExactMatchFlag)))
                {
                    // The current principal's identity must be a ZENNOTIAIdentity. Any other
                    // identity type makes this cast throw InvalidCastException before the command
                    // runs.
                    ZENNOTIAIdentity user = (ZENNOTIAIdentity)ApplicationContext.User.Identity;
                    cmd.Parameters.Add(ccgm.CreateParameter("@p_UserID", user.UserId));
                    // One search string is bound to three parameters, so the procedure receives
                    // identical values for the asset number, serial number and licence tests.
                    cmd.Parameters.Add(ccgm.CreateParameter("@p_AssetNumber", basicSearchCriteria.SearchString));
                    cmd.Parameters.Add(ccgm.CreateParameter("@p_SerialNumber", basicSearchCriteria.SearchString));
                    cmd.Parameters.Add(ccgm.CreateParameter("@p_License", basicSearchCriteria.SearchString));
                    // Sends the row limit; the NumberOfRecord value that comes back is compared
                    // with it below.
                    cmd.Parameters.Add(ccgm.CreateParameter("@p_NumberOfRecordToDisplay", searchMaxCount));
                    // The wrapped reader is read by column name for the count and then handed, row
                    // by row, to the AssetSearchInfo constructor.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // The first result set must hold a count row with a NumberOfRecord column.
                        // If it has no row, no items are read even when a second set follows.
                        if (dr.Read())
                        {
                            ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > searchMaxCount;
                            // Items come only from the second result set. Each row becomes one
                            // AssetSearchInfo, built from the reader while it is positioned on
                            // that row.
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    AssetSearchInfo item = new AssetSearchInfo(dr);
                                    Add(item);
                                    item = null;
                                }
                            }
                        }
                    }
                }
            }
            // Relocks the list and re-enables change events once every row is in, so consumers see
            // the finished list as read-only.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Detailed search fetch. It first builds the SQL text from the criteria and the row limit.
        /// It then adds parameters under the same conditions the builder uses to write each
        /// placeholder, logs the command text and runs it. The result sets are read exactly as in
        /// the plain text fetch.
        /// </summary>
        private void DataPortal_Fetch(AssetSearchCriteria assetSearchCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // The limit serves twice: GetSearchQuery writes it into the SET ROWCOUNT and TOP
            // clauses, and the count row is compared with it after the batch runs.
            int searchMaxCount = Function.GetSearchMaxCount(SearchMaxLimitKeys.Asset.ToString());
            using (var ccgm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The command is created as text, not as a procedure, holding the full batch that
                // GetSearchQuery returns. The parameter additions that follow must cover every @p_
                // name in that batch.
                using (var cmd = ccgm.CreateCommand(System.Data.CommandType.Text, GetSearchQuery(assetSearchCriteria, searchMaxCount)))
                {
                    ZENNOTIAIdentity user = (ZENNOTIAIdentity)ApplicationContext.User.Identity;
                    // Always added, because GetSearchQuery always ends its WHERE clause with the
                    // user-organization filter on @p_UserID.
                    cmd.Parameters.Add(ccgm.CreateParameter("@p_UserID", user.UserId));
                    // The three search parameters are added only for non-empty text.
                    // GetConditionalParameters applies the same test before writing the asset
                    // number, serial number and licence predicate.
                    if (assetSearchCriteria.SearchString != string.Empty)
                    {
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_AssetNumber", assetSearchCriteria.SearchString));
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_SerialNumber", assetSearchCriteria.SearchString));
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_License", assetSearchCriteria.SearchString));
                    }
                    // Organization, year, make, model, class, shop and department each get a
                    // parameter only when set: non-empty for text, non-zero for numbers. These
                    // tests match the ones in GetConditionalParameters that decide whether each
                    // predicate appears.
                    if (assetSearchCriteria.AssetOrganization != string.Empty)
                    {
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_AssetOrganization", assetSearchCriteria.AssetOrganization));
                    }
                    if (assetSearchCriteria.Year != 0)
                    {
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_Year", assetSearchCriteria.Year));
                    }
                    if (assetSearchCriteria.MakeID != 0)
                    {
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_MakeID", assetSearchCriteria.MakeID));
                    }
                    if (assetSearchCriteria.ModelID != 0)
                    {
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_ModelID", assetSearchCriteria.ModelID));
                    }
                    if (assetSearchCriteria.AssetClass != string.Empty)
                    {
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_AssetClass", assetSearchCriteria.AssetClass));
                    }
                    if (assetSearchCriteria.AssetShop != string.Empty)
                    {
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_AssetShop", assetSearchCriteria.AssetShop));
                    }
                    if (assetSearchCriteria.AssetDepartment != string.Empty)
                    {
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_AssetDepartment", assetSearchCriteria.AssetDepartment));
                    }
                    // Parameters for the "other" attribute are added whenever text is set, even
                    // when it is empty, because the builder emits the free-text predicates for
                    // empty text. The ID-based cases skip empty or prompt text, as the builder
                    // skips its predicate for them.
                    if (assetSearchCriteria.OtherValueText != null)
                    {
                        // The case labels must match the OtherType labels in GetSearchQuery
                        // exactly, because that method writes the predicate each parameter feeds.
                        // An OtherType with no case here adds no parameter, and the builder's
                        // default branch writes no other-attribute predicate for it either.
                        switch (assetSearchCriteria.OtherType)
                        {
                            // ID-based cases hold a numeric ID from a pick list, converted with
                            // Convert.ToInt32: "12" is sent as 12, and non-numeric text throws
                            // FormatException. The prompt entry and empty text are skipped, and
                            // GetSearchQuery skips the predicate for the same two values.
                            case "Acquire Type":
                                if (assetSearchCriteria.OtherValueText != "Select Acquire Type" && assetSearchCriteria.OtherValueText != string.Empty)
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_AcquireTypeID", Convert.ToInt32(assetSearchCriteria.OtherValueText)));
                                break;
                            case "Acquire Vendor":
                                if (assetSearchCriteria.OtherValueText != "Select Acquire Vendor" && assetSearchCriteria.OtherValueText != string.Empty)
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_AcquireVendorID", Convert.ToInt32(assetSearchCriteria.OtherValueText)));
                                break;
                            // Free-text cases such as this one pass the text unchanged, even when
                            // it is empty. The builder compares it with = or with LIKE '%' + value
                            // + '%', depending on OtherExactMatchFlag.
                            case "Acquisition PO":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_AcquisitionPONumber", assetSearchCriteria.OtherValueText));
                                break;
                            // Sent as text on every call. GetSearchQuery writes the status
                            // predicate only when the text is neither empty nor "Select Asset
                            // Status".
                            case "Asset Status":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_AssetStatus", assetSearchCriteria.OtherValueText));
                                break;
                            case "Attachments Category":
                                if (assetSearchCriteria.OtherValueText != "Select Attach Category Type" && assetSearchCriteria.OtherValueText != string.Empty)
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_AttachCategoryID", Convert.ToInt32(assetSearchCriteria.OtherValueText)));
                                break;
                            // Code-valued cases such as availability, bill code, disposal status,
                            // drive train, monitor group, site, transmission and usage send the
                            // text as is. The builder compares each with = only and leaves the
                            // predicate out for empty text or the prompt entry.
                            case "Availability":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_Availability", assetSearchCriteria.OtherValueText));
                                break;
                            case "Bill Code":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_BillCode", assetSearchCriteria.OtherValueText));
                                break;
                            case "Body Serial Number":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_BodySerialNumber", assetSearchCriteria.OtherValueText));
                                break;
                            case "Color":
                                if (assetSearchCriteria.OtherValueText != "Select Color" && assetSearchCriteria.OtherValueText != string.Empty)
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_ColorID", Convert.ToInt32(assetSearchCriteria.OtherValueText)));
                                break;

                            case "Disposal Status":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_DisposeStatus", assetSearchCriteria.OtherValueText));
                                break;
                            case "Disposal Vendor":
                                if (assetSearchCriteria.OtherValueText != "Select Dispose Vendor" && assetSearchCriteria.OtherValueText != string.Empty)
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_DisposeVendorID", Convert.ToInt32(assetSearchCriteria.OtherValueText)));
                                break;
                            case "Drive Train":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_DriveTrain", assetSearchCriteria.OtherValueText));
                                break;
                            case "Engine":
                                if (assetSearchCriteria.OtherValueText != "Select Engine" && assetSearchCriteria.OtherValueText != string.Empty)
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_EngineID", Convert.ToInt32(assetSearchCriteria.OtherValueText)));
                                break;
                            case "Fuel":
                                // Fuel's parameter takes the text without conversion. The builder
                                // compares it with TLFuel.FuelID and leaves the predicate out for
                                // empty text or "Select Fuel".
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_FuelID", assetSearchCriteria.OtherValueText));
                                break;
                            case "Monitor Group":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_MonitorGroup", assetSearchCriteria.OtherValueText));
                                break;
                            // Priority binds OtherValueInteger rather than the text. The builder
                            // still decides whether to write the PriorityID predicate from the
                            // text, testing it against empty and "Select Priority".
                            case "Priority":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_PriorityID", assetSearchCriteria.OtherValueInteger));
                                break;
                            case "Site":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_Site", assetSearchCriteria.OtherValueText));
                                break;

                            case "State":
                                if (assetSearchCriteria.OtherValueText != "Select State" && assetSearchCriteria.OtherValueText != string.Empty)
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_StateID", Convert.ToInt32(assetSearchCriteria.OtherValueText)));
                                break;
                            case "Tire":
                                if (assetSearchCriteria.OtherValueText != "Select Tire" && assetSearchCriteria.OtherValueText != string.Empty)
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_TireID", Convert.ToInt32(assetSearchCriteria.OtherValueText)));
                                break;
                            case "Transmission":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_Transmission", assetSearchCriteria.OtherValueText));
                                break;
                            case "Usage":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_AssetUsage", assetSearchCriteria.OtherValueText));
                                break;
                            case "Vehicle Equivalency Class":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_VehicleEquivalencyClassCode", assetSearchCriteria.OtherValueText));
                                break;
                            case "Attachments Desc/Filename":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_DescFileName", assetSearchCriteria.OtherValueText));
                                break;
                            case "Attachments Posted By":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_PostedBy", assetSearchCriteria.OtherValueText));
                                break;
                            case "Comments":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_AssetComment", assetSearchCriteria.OtherValueText));
                                break;
                            case "Contact Name":
                                // The text is split on single spaces. "Jane Doe" gives first name
                                // Jane and last name Doe. "Doe" alone is sent as both first and
                                // last name. Three or more words, such as "Mary Ann Lee", send
                                // Mary as first name and Lee as last name. String.Split
                                // always returns at least one element, so the FirstName branch
                                // always reads element zero.
                                string[] contactPersonName = new string[2];
                                contactPersonName = assetSearchCriteria.OtherValueText.Split(' ');
                                if (contactPersonName.Length >= 1)
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_FirstName", contactPersonName[0].ToString()));
                                }
                                else
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_FirstName", string.Empty));
                                }
                                if (contactPersonName.Length >= 2)
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_LastName", contactPersonName[contactPersonName.Length - 1].ToString()));
                                }
                                else if (contactPersonName.Length == 1)
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_LastName", contactPersonName[0].ToString()));
                                }
                                else
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_LastName", string.Empty));
                                }
                                break;
                            // Splits the text exactly as the Contact Name case does. Only the
                            // builder differs: it adds a filter that keeps contacts whose end date
                            // is unset or not yet past.
                            case "Contact Name Current":
                                string[] contactPersonNameCurrent = assetSearchCriteria.OtherValueText.Split(' ');
                                if (contactPersonNameCurrent.Length >= 1)
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_FirstName", contactPersonNameCurrent[0].ToString()));
                                }
                                else
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_FirstName", string.Empty));
                                }
                                if (contactPersonNameCurrent.Length >= 2)
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_LastName", contactPersonNameCurrent[contactPersonNameCurrent.Length - 1].ToString()));
                                }
                                else if (contactPersonNameCurrent.Length == 1)
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_LastName", contactPersonNameCurrent[0].ToString()));
                                }
                                else
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_LastName", string.Empty));
                                }
                                break;
                            // Same split again. Here the builder pairs the name parameters with a
                            // filter that keeps only contacts whose end date falls before today.
                            case "Contact Name Past":
                                string[] contactPersonNamePast = assetSearchCriteria.OtherValueText.Split(' ');
                                if (contactPersonNamePast.Length >= 1)
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_FirstName", contactPersonNamePast[0].ToString()));
                                }
                                else
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_FirstName", string.Empty));
                                }
                                if (contactPersonNamePast.Length >= 2)
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_LastName", contactPersonNamePast[contactPersonNamePast.Length - 1].ToString()));
                                }
                                else if (contactPersonNamePast.Length == 1)
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_LastName", contactPersonNamePast[0].ToString()));
                                }
                                else
                                {
                                    cmd.Parameters.Add(ccgm.CreateParameter("@p_LastName", string.Empty));
                                }
                                break;
                            // Matched against EmployeeNumber, which the builder reaches through
                            // the asset's contacts and their Person rows.
                            case "Employee Number":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_EmployeeNumber", assetSearchCriteria.OtherValueText));
                                break;
                            // The one text is bound to both the category and the type parameter.
                            // The builder's OR predicate therefore matches an asset whose custom
                            // spec category or type matches it.
                            case "Custom Spec Category/Type":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_CustomSpecCategory", assetSearchCriteria.OtherValueText));
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_CustomSpecType", assetSearchCriteria.OtherValueText));
                                break;
                            // Likewise, one text fills both the name and the description parameter
                            // for an OR test across CustomSpecText and CustomSpecDesc.
                            case "Custom Spec Name/Desc":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_CustomSpecText", assetSearchCriteria.OtherValueText));
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_CustomSpecDesc", assetSearchCriteria.OtherValueText));
                                break;
                            case "Custom Spec: Related Number":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_CustomSpecNumber", assetSearchCriteria.OtherValueText));
                                break;
                            case "Location":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_Location", assetSearchCriteria.OtherValueText));
                                break;
                            case "Notes":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_AssetNote", assetSearchCriteria.OtherValueText));
                                break;

                            case "Title":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_AcquireTitle", assetSearchCriteria.OtherValueText));
                                break;
                            case "Fleet Number":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_FleetNumber", assetSearchCriteria.OtherValueText));
                                break;
                            // GVW binds OtherValueInteger. GetSearchQuery chooses the comparison
                            // (=, < or >) from RelationalOperator.
                            case "GVW":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_GrossVehicleWeight", assetSearchCriteria.OtherValueInteger));
                                break;
                            // This label is bound to @p_FuelNumber, which the builder compares
                            // with the FuelNumber column.
                            case "Vendor Asset Number":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_FuelNumber", assetSearchCriteria.OtherValueText));
                                break;
                            case "Zip Code":
                                cmd.Parameters.Add(ccgm.CreateParameter("@p_ZipCode", assetSearchCriteria.OtherValueText));
                                break;
                        }
                    }
                    else if (assetSearchCriteria.OtherType == "GVW")
                    {
                        // With no text set, GVW is still bound: its value comes from
                        // OtherValueInteger, and the builder writes its predicate without looking
                        // at the text.
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_GrossVehicleWeight", assetSearchCriteria.OtherValueInteger));
                    }
                    // Logs the generated SQL. Parameter values are not part of CommandText, so the
                    // log shows only the @p_ names.
                    Logger.Info(cmd.CommandText.ToString());
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // This count is @@ROWCOUNT from the batch, capped at the limit plus
                            // ten by SET ROWCOUNT. With a limit of 100 it reaches at most 110, and
                            // any value above 100 flags that matches were cut.
                            ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > searchMaxCount;
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    AssetSearchInfo item = new AssetSearchInfo(dr);
                                    Add(item);
                                    item = null;
                                }
                            }
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Part-list fetch against a fixed stored procedure. Optional filters are sent only when
        /// set, while organization, both flags and the row limit are always sent. No user ID is
        /// bound on this path, and rows are built with the two-argument AssetSearchInfo
        /// constructor.
        /// </summary>
        private void DataPortal_Fetch(PartListAssetSearchCriteria partListAssetSearchCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            int searchMaxCount = Function.GetSearchMaxCount(SearchMaxLimitKeys.Asset.ToString());
            using (var ccgm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ccgm.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartListAssetSearchGet"))
                {
                    // Asset number, class, year, make, model and part-list ID are each left off
                    // the command when empty or zero.
                    if (partListAssetSearchCriteria.AssetNumber != string.Empty)
                    {
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_AssetNumber", partListAssetSearchCriteria.AssetNumber));
                    }
                    // Organization is always bound, converted with ToString, even when it is
                    // empty.
                    cmd.Parameters.Add(ccgm.CreateParameter("@p_AssetOrganization", partListAssetSearchCriteria.AssetOrganization.ToString()));
                    if (partListAssetSearchCriteria.AssetClass != string.Empty)
                    {
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_Class", partListAssetSearchCriteria.AssetClass));
                    }
                    if (partListAssetSearchCriteria.Year != 0)
                    {
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_Year", partListAssetSearchCriteria.Year));
                    }
                    if (partListAssetSearchCriteria.MakeID != 0)
                    {
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_MakeID", partListAssetSearchCriteria.MakeID));
                    }
                    if (partListAssetSearchCriteria.ModelID != 0)
                    {
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_ModelID", partListAssetSearchCriteria.ModelID));
                    }
                    // Both flags are bound unconditionally, so the procedure always receives
                    // explicit true or false values for them.
                    cmd.Parameters.Add(ccgm.CreateParameter("@p_ExactMatchFlag", partListAssetSearchCriteria.ExactMatchFlag));
                    cmd.Parameters.Add(ccgm.CreateParameter("@p_IsFromTaskList", partListAssetSearchCriteria.IsFromTaskList));
                    if (partListAssetSearchCriteria.PartListID != 0)
                    {
                        cmd.Parameters.Add(ccgm.CreateParameter("@p_PartListID", partListAssetSearchCriteria.PartListID));
                    }
                    // Same limit as the other paths; the count row is compared with it below.
                    cmd.Parameters.Add(ccgm.CreateParameter("@p_NumberOfRecordToDisplay", searchMaxCount));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // The same two result sets are expected as in the other fetches: a count
                        // row first, then the item rows.
                        if (dr.Read())
                        {
                            ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > searchMaxCount;
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    // Passes true as the second constructor argument, unlike the
                                    // other two fetches, which use the single-argument
                                    // constructor.
                                    Add(new AssetSearchInfo(dr, true));
                                }
                            }
                        }
                    }
                }
            }
            // Change events are restored before the list is relocked, the reverse of the other
            // fetches; both flags end in the same state.
            RaiseListChangedEvents = true;
            IsReadOnly = true;
        }

        /// <summary>
        /// Maps the exact-match flag to a procedure name: true gives the exact procedure, false the
        /// contains procedure.
        /// </summary>
        private string GetStoredProcedure(bool exactMatchFlag)
        {
            if (exactMatchFlag)
                return "faster.AssetSearchExactGetAll";
            else
                return "faster.AssetSearchContainsGetAll";
        }

        private string GetSearchQuery(AssetSearchCriteria assetSearchCriteria, int numberOfRecordToDisplay)
        {
            // The cap is the limit plus ten, so the temp table can hold more rows than will be
            // shown. With a limit of 100, at most 110 rows are stored, and a stored count above
            // 100 tells the fetch that matches were cut.
            var searchQuery = new StringBuilder(string.Format("SET ROWCOUNT {0} ", (numberOfRecordToDisplay + 10)));
            // DISTINCT folds the duplicate asset rows that one-to-many joins added below, such as
            // attachments or contacts, would otherwise produce. The UserOrganization join links
            // each asset to the users of its organization, and the final WHERE narrows that to the
            // current user.
            searchQuery.Append(" SELECT DISTINCT " +
                "    Asset.Asset.AssetID, " +
                "	Asset.Asset.AssetNumber, " +
                "	Asset.Asset.AssetOrganization, " +
                "	faster.TLOrganization.OrganizationDesc, " +
                "	Asset.Asset.License, " +
                "	Asset.Asset.SerialNumber, " +
                "	Asset.Asset.ChassisSerialNumber, " +
                "	Asset.Asset.Year, " +
                "	faster.TLMake.Make, " +
                "	faster.TLModel.Model, " +
                "	Asset.Asset.Class, " +
                "	faster.TLClass.ClassDesc, " +
                "	Asset.Asset.AssetShop, " +
                "	faster.TLAssetShop.AssetShopDesc, " +
                "	Asset.Asset.AssetDepartment, " +
                "	faster.TLDepartment.DepartmentDesc " +
                "INTO #TempAssetSearch " +
                "FROM Asset.Asset " +
                "    LEFT OUTER JOIN faster.TLOrganization " +
                "        ON Asset.Asset.AssetOrganization = faster.TLOrganization.Organization " +
                "    LEFT OUTER JOIN faster.TLClass " +
                "        ON Asset.Asset.Class = faster.TLClass.Class " +
                "    LEFT OUTER JOIN faster.TLDepartment " +
                "        ON Asset.Asset.AssetDepartment = faster.TLDepartment.Department " +
                "    LEFT OUTER JOIN faster.TLMake " +
                "        ON Asset.Asset.MakeID = faster.TLMake.MakeID " +
                "    LEFT OUTER JOIN faster.TLModel " +
                "        ON Asset.Asset.ModelID = faster.TLModel.ModelID " +
                "    LEFT OUTER JOIN faster.TLAssetShop " +
                "        ON Asset.Asset.AssetShop = faster.TLAssetShop.AssetShop " +
                "    LEFT OUTER JOIN Security.UserOrganization " +
                "        ON Security.UserOrganization.Organization = Asset.Asset.AssetOrganization " );

            // Holds the text from GetConditionalParameters. When non-empty it always begins with
            // WHERE, so each case appends its own predicate with AND; otherwise the case opens the
            // clause with WHERE itself.
            string conditionalParams = string.Empty;
            // Each case may append extra joins for its attribute, then the general predicates,
            // then one predicate on the attribute. Labels are matched on their exact text, and
            // anything else falls to default.
            switch (assetSearchCriteria.OtherType)
            {
                // Acquire Type joins the asset's acquire rows and their type table. It filters on
                // the type ID only when the text is neither empty nor the prompt entry, the same
                // test DataPortal_Fetch applies before binding @p_AcquireTypeID.
                case "Acquire Type":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Acquire " +
                                       "    ON Asset.Asset.AssetID = Asset.Acquire.AssetID " +
                                       " LEFT OUTER JOIN faster.TLAcquireType " +
                                       "    ON Asset.Acquire.AcquireTypeID = faster.TLAcquireType.AcquireTypeID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Acquire Type" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLAcquireType].[AcquireTypeID] = @p_AcquireTypeID) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Acquire Type" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLAcquireType].[AcquireTypeID] = @p_AcquireTypeID) ");
                        }
                    }
                    break;
                // Acquisition PO reaches the purchase order through the acquire row, and
                // OtherExactMatchFlag picks = or a contains LIKE. Empty text under LIKE becomes
                // '%%', which every non-null PO number satisfies.
                case "Acquisition PO":
                    searchQuery.Append(" LEFT OUTER JOIN [Asset].[Acquire] " +
                                       "    ON [Asset].[Asset].[AssetID] = [Asset].[Acquire].[AssetID] " +
                                       " LEFT OUTER JOIN [Vendor].[PurchaseOrder] " +
                                       "    ON [Vendor].[PurchaseOrder].[PurchaseOrderID] = [Asset].[Acquire].[PurchaseOrderID] ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([Vendor].[PurchaseOrder].[PurchaseOrderNumber] = @p_AcquisitionPONumber) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([Vendor].[PurchaseOrder].[PurchaseOrderNumber] LIKE '%' + @p_AcquisitionPONumber + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([Vendor].[PurchaseOrder].[PurchaseOrderNumber] = @p_AcquisitionPONumber) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([Vendor].[PurchaseOrder].[PurchaseOrderNumber] LIKE '%' + @p_AcquisitionPONumber + '%') ");
                        }
                    }
                    break;
                // Acquire Vendor needs only the acquire join, since the vendor ID sits on the
                // acquire row itself.
                case "Acquire Vendor":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Acquire " +
                                       "    ON Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Acquire Vendor" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([Asset].[Acquire].[AcquireVendorID] = @p_AcquireVendorID) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Acquire Vendor" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([Asset].[Acquire].[AcquireVendorID] = @p_AcquireVendorID) ");
                        }
                    }
                    break;
                // Asset Status joins the status table on the asset's status code and compares it
                // with @p_AssetStatus. For this label GetConditionalParameters leaves out its
                // closed and deleted exclusion, so any status can be searched.
                case "Asset Status":
                    searchQuery.Append(" LEFT OUTER JOIN faster.TLAssetStatus " +
                                       "    ON Asset.Asset.AssetStatus = faster.TLAssetStatus.AssetStatus ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Asset Status" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([Asset].[Asset].[AssetStatus] = @p_AssetStatus) ");
                        }

                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Asset Status" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLAssetStatus].[AssetStatus] = @p_AssetStatus) ");
                        }
                    }
                    break;
                // Attachments Category joins every attachment of the asset and its category. An
                // asset with several attachments yields several rows, which DISTINCT folds.
                case "Attachments Category":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Attachment " +
                                       "    ON Asset.Asset.AssetID = Asset.Attachment.AssetID " +
                                       " LEFT OUTER JOIN faster.TLAttachCategory " +
                                       "    ON Asset.Attachment.AttachCategoryID  = faster.TLAttachCategory.AttachCategoryID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Attach Category Type" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                            searchQuery.Append(" AND ([faster].[TLAttachCategory].[AttachCategoryID] = @p_AttachCategoryID) ");
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Attach Category Type" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                            searchQuery.Append(" WHERE ([faster].[TLAttachCategory].[AttachCategoryID] = @p_AttachCategoryID) ");
                    }
                    break;
                // Availability joins its lookup on the asset's code and compares that code with =;
                // this label has no contains form.
                case "Availability":
                    searchQuery.Append(" LEFT OUTER JOIN faster.TLAvailability " +
                                       "    ON Asset.Asset.Availability = faster.TLAvailability.Availability ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Availability" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLAvailability].[Availability] = @p_Availability) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Availability" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLAvailability].[Availability] = @p_Availability) ");
                        }
                    }
                    break;
                // Bill Code goes through the asset's bill rows to the bill code table and compares
                // the code with =.
                case "Bill Code":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Bill " +
                                       "    ON Asset.Asset.AssetID = Asset.Bill.AssetID " +
                                       " LEFT OUTER JOIN faster.TLBillCode " +
                                       "    ON Asset.Bill.BillCode = faster.TLBillCode.BillCode ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Bill Code" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLBillCode].[BillCode] = @p_BillCode) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Bill Code" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLBillCode].[BillCode] = @p_BillCode) ");
                        }
                    }
                    break;
                // Color joins the color table on ColorID and compares IDs, so @p_ColorID carries
                // the integer that DataPortal_Fetch converted from the text.
                case "Color":
                    searchQuery.Append(" LEFT OUTER JOIN faster.TLColor " +
                                       "    ON Asset.Asset.ColorID = faster.TLColor.ColorID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Color" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLColor].[ColorID] = @p_ColorID) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Color" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLColor].[ColorID] = @p_ColorID) ");
                        }
                    }
                    break;
                // Disposal Status joins the dispose rows and the status table, then compares the
                // status code with =.
                case "Disposal Status":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Dispose " +
                                       "    ON Asset.Asset.AssetID = Asset.Dispose.AssetID " +
                                       " LEFT OUTER JOIN faster.TLDisposeStatus " +
                                       "    ON Asset.Dispose.DisposeStatus = faster.TLDisposeStatus.DisposeStatus ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Dispose Status" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLDisposeStatus].[DisposeStatus] = @p_DisposeStatus) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Dispose Status" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLDisposeStatus].[DisposeStatus] = @p_DisposeStatus) ");
                        }
                    }
                    break;
                // Disposal Vendor tests DisposeVendorID on the dispose row itself, so no vendor
                // table is joined.
                case "Disposal Vendor":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Dispose " +
                                       "    ON Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Dispose Vendor" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([Asset].[Dispose].[DisposeVendorID] = @p_DisposeVendorID) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Dispose Vendor" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([Asset].[Dispose].[DisposeVendorID] = @p_DisposeVendorID) ");
                        }
                    }
                    break;
                // Drive Train joins its lookup on the asset's DriveTrain code, so both sides of
                // the test are codes.
                case "Drive Train":
                    searchQuery.Append(" LEFT OUTER JOIN faster.TLDriveTrain " +
                                       "    ON Asset.Asset.DriveTrain = faster.TLDriveTrain.DriveTrain ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Drive Train" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLDriveTrain].[DriveTrain] = @p_DriveTrain) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Drive Train" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLDriveTrain].[DriveTrain] = @p_DriveTrain) ");
                        }
                    }
                    break;
                // Engine joins the asset's engine rows and the engine table, and the predicate
                // compares the integer engine ID.
                case "Engine":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Engine " +
                                       "    ON Asset.Asset.AssetID = Asset.Engine.AssetID " +
                                       " LEFT OUTER JOIN faster.TLEngine " +
                                       "    ON Asset.Engine.EngineID = faster.TLEngine.EngineID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Engine" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLEngine].[EngineID] = @p_EngineID) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Engine" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLEngine].[EngineID] = @p_EngineID) ");
                        }
                    }
                    break;
                // Fuel joins the asset's fuel rows and the fuel table and compares FuelID with
                // @p_FuelID.
                case "Fuel":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Fuel " +
                                       "    ON Asset.Asset.AssetID = Asset.Fuel.AssetID " +
                                       " LEFT OUTER JOIN faster.TLFuel " +
                                       "    ON Asset.Fuel.FuelID = faster.TLFuel.FuelID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Fuel" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLFuel].[FuelID] = @p_FuelID) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Fuel" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLFuel].[FuelID] = @p_FuelID) ");
                        }
                    }
                    break;
                // Monitor Group joins its lookup on the asset's MonitorGroup code.
                case "Monitor Group":
                    searchQuery.Append(" LEFT OUTER JOIN faster.TLMonitorGroup " +
                                       "    ON Asset.Asset.MonitorGroup = faster.TLMonitorGroup.MonitorGroup ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Monitor Group" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLMonitorGroup].[MonitorGroup] = @p_MonitorGroup) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Monitor Group" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLMonitorGroup].[MonitorGroup] = @p_MonitorGroup) ");
                        }
                    }
                    break;
                // Priority joins its lookup on PriorityID. Whether the predicate appears depends
                // on the text, while its value comes from OtherValueInteger.
                case "Priority":
                    searchQuery.Append(" LEFT OUTER JOIN faster.TLPriority " +
                                       "    ON Asset.Asset.PriorityID = faster.TLPriority.PriorityID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Priority" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLPriority].[PriorityID] = @p_PriorityID) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Priority" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLPriority].[PriorityID] = @p_PriorityID) ");
                        }
                    }
                    break;
                // Site joins the site table on the asset's Site code.
                case "Site":
                    searchQuery.Append(" LEFT OUTER JOIN faster.TLSite " +
                                       "    ON Asset.Asset.Site = faster.TLSite.Site ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Site" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLSite].[Site] = @p_Site) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Site" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLSite].[Site] = @p_Site) ");
                        }
                    }
                    break;
                // State joins faster.IXLATOState on StateID and compares the integer ID converted
                // from the text.
                case "State":
                    searchQuery.Append(" LEFT OUTER JOIN faster.IXLATOState " +
                                       "    ON Asset.Asset.StateID = faster.IXLATOState.StateID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select State" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[IXLATOState].[StateID] = @p_StateID) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select State" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[IXLATOState].[StateID] = @p_StateID) ");
                        }

                    }
                    break;
                // Tire joins the asset's tire rows and the tire table, comparing TireID.
                case "Tire":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Tire " +
                                       "    ON Asset.Asset.AssetID = Asset.Tire.AssetID " +
                                       " LEFT OUTER JOIN faster.TLTire " +
                                       "    ON Asset.Tire.TireID = faster.TLTire.TireID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Tire" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLTire].[TireID] = @p_TireID) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Tire" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLTire].[TireID] = @p_TireID) ");
                        }
                    }
                    break;
                // Transmission joins the asset's transmission rows and the lookup on the
                // transmission code.
                case "Transmission":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Transmission " +
                                       "    ON Asset.Asset.AssetID = Asset.Transmission.AssetID " +
                                       " LEFT OUTER JOIN faster.TLTransmission " +
                                       "    ON Asset.Transmission.Transmission = faster.TLTransmission.Transmission ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Transmission" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLTransmission].[Transmission] = @p_Transmission) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Transmission" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLTransmission].[Transmission] = @p_Transmission) ");
                        }
                    }
                    break;
                // Usage goes through the asset's usage rows to the usage lookup and compares the
                // usage code.
                case "Usage":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Usage " +
                                       "    ON Asset.Asset.AssetID = Asset.Usage.AssetID " +
                                       " LEFT OUTER JOIN faster.TLAssetUsage " +
                                       "    ON  Asset.Usage.AssetUsage = faster.TLAssetUsage.AssetUsage ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Asset Usage" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLAssetUsage].[AssetUsage] = @p_AssetUsage) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Asset Usage" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLAssetUsage].[AssetUsage] = @p_AssetUsage) ");
                        }
                    }
                    break;
                // Vehicle Equivalency Class joins from the class table already joined in the base
                // query. It follows the asset's class to its equivalency class code rather than
                // reading a column on the asset.
                case "Vehicle Equivalency Class":
                    searchQuery.Append(" LEFT OUTER JOIN faster.TLVehicleEquivalencyClass " +
                                       "    ON faster.TLClass.VehicleEquivalencyClassCode = faster.TLVehicleEquivalencyClass.VehicleEquivalencyClassCode ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherValueText != "Select Dispose Status" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" AND ([faster].[TLVehicleEquivalencyClass].[VehicleEquivalencyClassCode] = @p_VehicleEquivalencyClassCode) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherValueText != "Select Dispose Status" &&
                            assetSearchCriteria.OtherValueText != string.Empty)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLVehicleEquivalencyClass].[VehicleEquivalencyClassCode] = @p_VehicleEquivalencyClassCode) ");
                        }
                    }
                    break;
                // Attachments Desc/Filename searches four values at once: the attachment's
                // description, its file name, its category name, and the full name of the user who
                // last modified it. That name is built as first name, a space, then last name.
                case "Attachments Desc/Filename":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Attachment " +
                                       "    ON Asset.Asset.AssetID = Asset.Attachment.AssetID " +
                                       " LEFT OUTER JOIN faster.TLAttachCategory " +
                                       "    ON Asset.Attachment.AttachCategoryID  = faster.TLAttachCategory.AttachCategoryID " +
                                       " LEFT OUTER JOIN Security.Users " +
                                       "    ON Asset.Attachment.ModifiedUserID=Security.Users.UserID ");
                    // This INNER JOIN follows the left joins. Rows whose modifying user has no
                    // matching Person are therefore dropped, which also removes assets with no
                    // attachment at all from this search.
                    searchQuery.Append(" INNER JOIN faster.Person " +
                                       "    ON Security.Users.PersonID = faster.Person.PersonID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        // Exact mode needs one of the four values to equal the text, and contains
                        // mode needs one to contain it. Either way, "Jane Doe" matches an
                        // attachment posted by a person with that first and last name.
                        if (assetSearchCriteria.OtherExactMatchFlag)
                            searchQuery.Append(" AND ([Asset].[Attachment].[Description] = @p_DescFileName OR [Asset].[Attachment].[FileName] = @p_DescFileName " +
                                "OR [faster].[TLAttachCategory].[CategoryName] = @p_DescFileName " +
                                "OR ([faster].[Person].[FirstName]+' '+ [faster].[Person].[LastName]) = @p_DescFileName ) ");
                        else
                            searchQuery.Append(" AND ([Asset].[Attachment].[Description] LIKE '%' + @p_DescFileName + '%' OR [Asset].[Attachment].[FileName] LIKE '%' + @p_DescFileName + '%' " +
                                "OR [faster].[TLAttachCategory].[CategoryName] LIKE '%' + @p_DescFileName + '%' " +
                                "OR ([faster].[Person].[FirstName]+' '+ [faster].[Person].[LastName]) LIKE '%' + @p_DescFileName + '%' ) ");
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                            searchQuery.Append(" WHERE ([Asset].[Attachment].[Description] = @p_DescFileName OR [Asset].[Attachment].[FileName] = @p_DescFileName " +
                                "OR [faster].[TLAttachCategory].[CategoryName] = @p_DescFileName " +
                                "OR ([faster].[Person].[FirstName]+' '+ [faster].[Person].[LastName]) = @p_DescFileName ) ");
                        else
                            searchQuery.Append(" WHERE ([Asset].[Attachment].[Description] LIKE '%' + @p_DescFileName + '%' OR [Asset].[Attachment].[FileName] LIKE '%' + @p_DescFileName + '%' " +
                                "OR [faster].[TLAttachCategory].[CategoryName] LIKE '%' + @p_DescFileName + '%' " +
                                "OR ([faster].[Person].[FirstName]+' '+ [faster].[Person].[LastName]) LIKE '%' + @p_DescFileName + '%' ) ");
                    }
                    break;

                // Attachments Posted By joins only the attachments and the modifying user's Person
                // row, then compares the text with that person's "First Last" name. The INNER JOIN
                // again limits results to assets with such attachments.
                case "Attachments Posted By":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Attachment " +
                                       "    ON Asset.Asset.AssetID = Asset.Attachment.AssetID " +
                                       " LEFT OUTER JOIN Security.Users " +
                                       "    ON Asset.Attachment.ModifiedUserID=Security.Users.UserID ");
                    searchQuery.Append(" INNER JOIN faster.Person " +
                                       "    ON Security.Users.PersonID = faster.Person.PersonID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                            searchQuery.Append(" AND (([faster].[Person].[FirstName]+' '+ [faster].[Person].[LastName]) = @p_PostedBy) ");
                        else
                            searchQuery.Append(" AND (([faster].[Person].[FirstName]+' '+ [faster].[Person].[LastName]) LIKE '%' + @p_PostedBy + '%') ");
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                            searchQuery.Append(" WHERE (([faster].[Person].[FirstName]+' '+ [faster].[Person].[LastName]) = @p_PostedBy) ");
                        else
                            searchQuery.Append(" WHERE (([faster].[Person].[FirstName]+' '+ [faster].[Person].[LastName]) LIKE '%' + @p_PostedBy + '%') ");
                    }
                    break;
                // Body Serial Number adds no join and filters on the bare column name, which must
                // resolve to exactly one of the tables already joined.
                case "Body Serial Number":
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([BodySerialNumber] = @p_BodySerialNumber) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([BodySerialNumber] LIKE '%' + @p_BodySerialNumber + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([BodySerialNumber] = @p_BodySerialNumber) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([BodySerialNumber] LIKE '%' + @p_BodySerialNumber + '%') ");
                        }
                    }
                    break;
                // Comments likewise filters the bare AssetComment column without a join, using =
                // or a contains LIKE as OtherExactMatchFlag decides.
                case "Comments":
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([AssetComment] = @p_AssetComment) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([AssetComment] LIKE '%' + @p_AssetComment + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([AssetComment] = @p_AssetComment) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([AssetComment] LIKE '%' + @p_AssetComment + '%') ");
                        }
                    }
                    break;
                // Contact Name joins every contact of the asset with its Person row and does not
                // test the contact's dates, so past and current contacts both count.
                case "Contact Name":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Contact " +
                                       "    ON Asset.Asset.AssetID = Asset.Contact.AssetID " +
                                       " LEFT OUTER JOIN faster.Person " +
                                       "    ON Asset.Contact.PersonID = faster.Person.PersonID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        // Exact mode needs both split parts to match, while contains mode needs
                        // either. For "Doe" alone, exact mode finds only a person whose first and
                        // last names are both Doe. Contains mode finds anyone whose first or last
                        // name contains Doe.
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([FirstName] = @p_FirstName AND [LastName] = @p_LastName) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([FirstName] LIKE '%' + @p_FirstName + '%' OR [LastName] LIKE '%' + @p_LastName + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([FirstName] = @p_FirstName AND [LastName] = @p_LastName) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([FirstName] LIKE '%' + @p_FirstName + '%' OR [LastName] LIKE '%' + @p_LastName + '%') ");
                        }
                    }
                    break;
                // Same joins and name predicates as Contact Name, followed by a date filter on the
                // contact row.
                case "Contact Name Current":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Contact " +
                                       "    ON Asset.Asset.AssetID = Asset.Contact.AssetID " +
                                       " LEFT OUTER JOIN faster.Person " +
                                       "    ON Asset.Contact.PersonID = faster.Person.PersonID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([FirstName] = @p_FirstName AND [LastName] = @p_LastName) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([FirstName] LIKE '%' + @p_FirstName + '%' OR [LastName] LIKE '%' + @p_LastName + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([FirstName] = @p_FirstName AND [LastName] = @p_LastName) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([FirstName] LIKE '%' + @p_FirstName + '%' OR [LastName] LIKE '%' + @p_LastName + '%') ");
                        }
                    }
                    // Appended with AND because both branches above always write a name predicate
                    // first. It keeps a row only when a contact exists and either has no end date
                    // or ends today or later. Both dates are cut to the calendar day through the
                    // mm/dd/yyyy form (style 101), so a contact ending later today still counts as
                    // current.
                    searchQuery.Append(" AND ( ( ([Asset].[Contact].[ContactID] IS NOT NULL) AND" +
                                              "( [Asset].[Contact].[ContactEndDate] IS NULL OR " +
                                        "(CONVERT(DATETIME, CONVERT(VARCHAR(10), [Asset].[Contact].[ContactEndDate], 101))) >= " +
                                        "(CONVERT(DATETIME, CONVERT(VARCHAR(10), GETUTCDATE(), 101))) ) ) )");
                    break;
                // Same joins and name predicates again, with the opposite date filter.
                case "Contact Name Past":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Contact " +
                                       "    ON Asset.Asset.AssetID = Asset.Contact.AssetID " +
                                       " LEFT OUTER JOIN faster.Person " +
                                       "    ON Asset.Contact.PersonID = faster.Person.PersonID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([FirstName] = @p_FirstName AND [LastName] = @p_LastName) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([FirstName] LIKE '%' + @p_FirstName + '%' OR [LastName] LIKE '%' + @p_LastName + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([FirstName] = @p_FirstName AND [LastName] = @p_LastName) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([FirstName] LIKE '%' + @p_FirstName + '%' OR [LastName] LIKE '%' + @p_LastName + '%') ");
                        }
                    }
                    // Keeps only contacts with an end date whose calendar day falls before today's
                    // UTC day. A contact ending today is therefore current, not past.
                    searchQuery.Append(" AND ( ( ([Asset].[Contact].[ContactID] IS NOT NULL) AND" +
                                              "( [Asset].[Contact].[ContactEndDate] IS NOT NULL AND" +
                                        "(CONVERT(DATETIME, CONVERT(VARCHAR(10), [Asset].[Contact].[ContactEndDate], 101))) < " +
                                        "(CONVERT(DATETIME, CONVERT(VARCHAR(10), GETUTCDATE(), 101))) ) ) ) ");
                    break;
                // Employee Number uses the contact and Person joins and tests the bare
                // EmployeeNumber column.
                case "Employee Number":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Contact " +
                                       "    ON Asset.Asset.AssetID = Asset.Contact.AssetID " +
                                       " LEFT OUTER JOIN faster.Person " +
                                       "    ON Asset.Contact.PersonID = faster.Person.PersonID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([EmployeeNumber] = @p_EmployeeNumber) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([EmployeeNumber] LIKE '%' + @p_EmployeeNumber + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([EmployeeNumber] = @p_EmployeeNumber) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([EmployeeNumber] LIKE '%' + @p_EmployeeNumber + '%') ");
                        }
                    }
                    break;
                // Custom Spec Category/Type joins the asset's custom specs with their category and
                // type tables. It matches either name, using the two copies of the text that
                // DataPortal_Fetch bound.
                case "Custom Spec Category/Type":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.CustomSpec " +
                                       "    ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID " +
                                       " LEFT OUTER JOIN faster.TLCustomSpecCategory " +
                                       "    ON Asset.CustomSpec.CustomSpecCategoryID = faster.TLCustomSpecCategory.CustomSpecCategoryID " +
                                       " LEFT OUTER JOIN faster.TLCustomSpecType " +
                                       "    ON Asset.CustomSpec.CustomSpecTypeID = faster.TLCustomSpecType.CustomSpecTypeID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([faster].[TLCustomSpecCategory].[CustomSpecCategory] = @p_CustomSpecCategory OR [faster].[TLCustomSpecType].[CustomSpecType] = @p_CustomSpecType) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([faster].[TLCustomSpecCategory].[CustomSpecCategory] LIKE '%' + @p_CustomSpecCategory + '%' OR [faster].[TLCustomSpecType].[CustomSpecType] LIKE '%' + @p_CustomSpecType + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([faster].[TLCustomSpecCategory].[CustomSpecCategory] = @p_CustomSpecCategory OR [faster].[TLCustomSpecType].[CustomSpecType] = @p_CustomSpecType) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([faster].[TLCustomSpecCategory].[CustomSpecCategory] LIKE '%' + @p_CustomSpecCategory + '%' OR [faster].[TLCustomSpecType].[CustomSpecType] LIKE '%' + @p_CustomSpecType + '%') ");
                        }
                    }
                    break;
                // Name/Desc needs only the custom spec join, since text and description are
                // columns of that table.
                case "Custom Spec Name/Desc":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.CustomSpec " +
                                       "    ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([CustomSpecText] = @p_CustomSpecText OR [CustomSpecDesc] = @p_CustomSpecDesc) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([CustomSpecText] LIKE '%' + @p_CustomSpecText + '%' OR [CustomSpecDesc] LIKE '%' +  @p_CustomSpecDesc + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([CustomSpecText] = @p_CustomSpecText OR [CustomSpecDesc] = @p_CustomSpecDesc) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([CustomSpecText] LIKE '%' + @p_CustomSpecText + '%' OR [CustomSpecDesc] LIKE '%' +  @p_CustomSpecDesc + '%') ");
                        }
                    }
                    break;
                // Related Number tests CustomSpecNumber on the same custom spec join.
                case "Custom Spec: Related Number":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.CustomSpec " +
                                       "    ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([CustomSpecNumber] = @p_CustomSpecNumber) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([CustomSpecNumber] LIKE '%' + @p_CustomSpecNumber + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([CustomSpecNumber] = @p_CustomSpecNumber) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([CustomSpecNumber] LIKE '%' + @p_CustomSpecNumber + '%') ");
                        }
                    }
                    break;
                // Location adds no join and tests the bare Location column.
                case "Location":
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([Location] = @p_Location) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([Location] LIKE '%' + @p_Location + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([Location] = @p_Location) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([Location] LIKE '%' + @p_Location + '%') ");
                        }
                    }
                    break;
                // Notes joins the asset's notes and matches either the subject or the body.
                case "Notes":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Note " +
                                       "    ON Asset.Asset.AssetID = Asset.Note.AssetID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            // For equality the note body is cast to NVARCHAR(MAX) before
                            // comparing, while the LIKE forms compare it without a cast.
                            searchQuery.Append(" AND ([Asset].[Note].[AssetNoteSubject] = @p_AssetNote OR CAST([Asset].[Note].[AssetNoteText] as NVARCHAR(MAX)) = @p_AssetNote) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([Asset].[Note].[AssetNoteSubject] LIKE '%' + @p_AssetNote + '%' OR [Asset].[Note].[AssetNoteText] LIKE '%' + @p_AssetNote + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([Asset].[Note].[AssetNoteSubject] = @p_AssetNote OR CAST([Asset].[Note].[AssetNoteText] as NVARCHAR(MAX)) = @p_AssetNote) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([Asset].[Note].[AssetNoteSubject] LIKE '%' + @p_AssetNote + '%' OR [Asset].[Note].[AssetNoteText] LIKE '%' + @p_AssetNote + '%') ");
                        }
                    }
                    break;
                // Title reads AcquireTitle through the acquire join.
                case "Title":
                    searchQuery.Append(" LEFT OUTER JOIN Asset.Acquire " +
                                       "    ON Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([AcquireTitle] = @p_AcquireTitle) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([AcquireTitle] LIKE '%' + @p_AcquireTitle + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([AcquireTitle] = @p_AcquireTitle) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([AcquireTitle] LIKE '%' + @p_AcquireTitle + '%') ");
                        }
                    }
                    break;
                // Fleet Number adds no join and tests FleetNumber by its bare name.
                case "Fleet Number":
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([FleetNumber] = @p_FleetNumber) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([FleetNumber] LIKE '%' + @p_FleetNumber + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([FleetNumber] = @p_FleetNumber) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([FleetNumber] LIKE '%' + @p_FleetNumber + '%') ");
                        }
                    }
                    break;
                // Zip Code, like Fleet Number, filters a bare column with no join.
                case "Zip Code":
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([ZipCode] = @p_ZipCode) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([ZipCode] LIKE '%' + @p_ZipCode + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([ZipCode] = @p_ZipCode) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([ZipCode] LIKE '%' + @p_ZipCode + '%') ");
                        }
                    }
                    break;
                // GVW compares the integer weight using the operator named in RelationalOperator.
                case "GVW":
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        // Only "Equals", "Smaller Than" and "Greater Than" produce a predicate;
                        // any other operator text leaves the weight unfiltered. For example,
                        // "Greater Than" with 26000 keeps assets whose weight exceeds 26000.
                        if (assetSearchCriteria.RelationalOperator.Equals("Equals"))
                        {
                            searchQuery.Append(" AND ([GrossVehicleWeight] = @p_GrossVehicleWeight) ");
                        }
                        else if (assetSearchCriteria.RelationalOperator.Equals("Smaller Than"))
                        {
                            searchQuery.Append(" AND ([GrossVehicleWeight] < @p_GrossVehicleWeight) ");
                        }
                        else if (assetSearchCriteria.RelationalOperator.Equals("Greater Than"))
                        {
                            searchQuery.Append(" AND ([GrossVehicleWeight] > @p_GrossVehicleWeight) ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.RelationalOperator.Equals("Equals"))
                        {
                            searchQuery.Append(" WHERE ([GrossVehicleWeight] = @p_GrossVehicleWeight) ");
                        }
                        else if (assetSearchCriteria.RelationalOperator.Equals("Smaller Than"))
                        {
                            searchQuery.Append(" WHERE ([GrossVehicleWeight] < @p_GrossVehicleWeight) ");
                        }
                        else if (assetSearchCriteria.RelationalOperator.Equals("Greater Than"))
                        {
                            searchQuery.Append(" WHERE ([GrossVehicleWeight] > @p_GrossVehicleWeight) ");
                        }
                    }
                    break;
                // Vendor Asset Number searches the FuelNumber column with no join.
                case "Vendor Asset Number":
                    conditionalParams = GetConditionalParameters(assetSearchCriteria);
                    if (conditionalParams != string.Empty)
                    {
                        searchQuery.Append(conditionalParams);
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" AND ([FuelNumber] = @p_FuelNumber) ");
                        }
                        else
                        {
                            searchQuery.Append(" AND ([FuelNumber] LIKE '%' + @p_FuelNumber + '%') ");
                        }
                    }
                    else
                    {
                        if (assetSearchCriteria.OtherExactMatchFlag)
                        {
                            searchQuery.Append(" WHERE ([FuelNumber] = @p_FuelNumber) ");
                        }
                        else
                        {
                            searchQuery.Append(" WHERE ([FuelNumber] LIKE '%' + @p_FuelNumber + '%') ");
                        }
                    }
                    break;
                // When no label matches, including an empty one, only the general predicates are
                // added, with no extra join.
                default:
                    searchQuery.Append(GetConditionalParameters(assetSearchCriteria));
                    break;

            }
            // The base SELECT and the join text contain no WHERE, so finding one means a filter
            // was already written. The mandatory filters then join with AND; otherwise they open
            // the clause. The test is case-sensitive and scans the whole text.
            if (searchQuery.ToString().Contains("WHERE"))
            {
                // Mandatory on every detailed search: the asset's organization must be one the
                // current user belongs to, and templates and incoming assets are excluded. The
                // bare IsTemplate and IsIncomingAsset names must also resolve among the joined
                // tables.
                searchQuery.Append(" AND (Security.UserOrganization.UserID = @p_UserID) " +
                                    "AND ([IsTemplate] != 1) " +
                                    "AND ([IsIncomingAsset] != 1) ");
            }
            else
            {
                searchQuery.Append(" WHERE (Security.UserOrganization.UserID = @p_UserID) " +
                                    "AND ([IsTemplate] != 1) " +
                                    "AND ([IsIncomingAsset] != 1) ");
            }
            // Orders the SELECT INTO. SET ROWCOUNT applies to that statement, so at most the limit
            // plus ten rows are stored.
            searchQuery.Append(" ORDER BY AssetNumber");
            // Three statements follow. The count of rows just stored becomes the first result set,
            // read as NumberOfRecord. The first limit rows by asset number become the item set.
            // Then the temp table is dropped. The final SELECT sorts again because rows stored in
            // a table carry no order.
            searchQuery.Append(string.Format(" SELECT @@ROWCOUNT AS NumberOfRecord " +
                                            "SELECT TOP({0}) * FROM #TempAssetSearch ORDER BY AssetNumber ASC " +
                                            "DROP Table #TempAssetSearch;", numberOfRecordToDisplay));
            return searchQuery.ToString();
        }

        /// <summary>
        /// Writes the general predicates for search text, organization, year, make, model, class,
        /// shop and department, then the closed and deleted exclusion. The first field set in that
        /// order opens a WHERE clause, and every later set field adds an AND. Fields earlier in the
        /// order are empty by the time a branch runs. Returns an empty string only when no field is
        /// set and the exclusion is skipped.
        /// </summary>
        private string GetConditionalParameters(AssetSearchCriteria assetSearchCriteria)
        {
            StringBuilder searchQuery = new StringBuilder();
            // With search text present, the text is tested against asset number, serial number and
            // licence, each through its own parameter, and any other set field narrows the result
            // further.
            if (assetSearchCriteria.SearchString != string.Empty)
            {
                // ExactMatchFlag picks equality against each of the three columns or a contains
                // LIKE. With "AB" in contains mode, an asset number such as XAB1 matches.
                if (assetSearchCriteria.ExactMatchFlag)
                {
                    if (searchQuery.ToString().Contains("WHERE"))
                    {
                        searchQuery.Append(" AND ([AssetNumber] = @p_AssetNumber OR [SerialNumber] = @p_SerialNumber OR [License] = @p_License) ");
                    }
                    else
                    {
                        searchQuery.Append(" WHERE ([AssetNumber] = @p_AssetNumber OR [SerialNumber] = @p_SerialNumber OR [License] = @p_License) ");
                    }
                }
                else
                {
                    if (searchQuery.ToString().Contains("WHERE"))
                    {
                        searchQuery.Append(" AND ([AssetNumber] LIKE '%' + @p_AssetNumber + '%' OR [SerialNumber] LIKE '%' + @p_SerialNumber + '%'  OR [License] LIKE '%' + @p_License + '%') ");
                    }
                    else
                    {
                        searchQuery.Append(" WHERE ([AssetNumber] LIKE '%' + @p_AssetNumber + '%' OR [SerialNumber] LIKE '%' + @p_SerialNumber + '%' OR [License] LIKE '%' + @p_License + '%') ");
                    }
                }

                // Every remaining field is checked here, since the search text already opened the
                // clause; each set field joins with AND.
                if (assetSearchCriteria.AssetOrganization != string.Empty)
                {
                    searchQuery.Append(" AND ([AssetOrganization] = @p_AssetOrganization) ");
                }
                if (assetSearchCriteria.Year != 0)
                {
                    searchQuery.Append(" AND ([Year] = @p_Year) ");
                }
                if (assetSearchCriteria.MakeID != 0)
                {
                    searchQuery.Append(" AND ([faster].[TLMake].[MakeID] = @p_MakeID) ");
                }
                if (assetSearchCriteria.ModelID != 0)
                {
                    searchQuery.Append(" AND ([faster].[TLModel].[ModelID] = @p_ModelID) ");
                }
                if (assetSearchCriteria.AssetClass != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLClass].[Class] = @p_AssetClass) ");
                }
                if (assetSearchCriteria.AssetShop != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLAssetShop].[AssetShop] = @p_AssetShop) ");
                }
                if (assetSearchCriteria.AssetDepartment != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLDepartment].[Department] = @p_AssetDepartment) ");
                }
            }
            else if (assetSearchCriteria.AssetOrganization != string.Empty)
            {
                // Organization is the first set field here: it opens the clause, and the fields
                // after it in the order may add to it.
                if (searchQuery.ToString().Contains("WHERE"))
                {
                    searchQuery.Append(" AND ([AssetOrganization] = @p_AssetOrganization) ");
                }
                else
                {
                    searchQuery.Append(" WHERE ([AssetOrganization] = @p_AssetOrganization) ");
                }
                if (assetSearchCriteria.Year != 0)
                {
                    searchQuery.Append(" AND ([Year] = @p_Year) ");
                }
                if (assetSearchCriteria.MakeID != 0)
                {
                    searchQuery.Append(" AND ([faster].[TLMake].[MakeID] = @p_MakeID) ");
                }
                if (assetSearchCriteria.ModelID != 0)
                {
                    searchQuery.Append(" AND ([faster].[TLModel].[ModelID] = @p_ModelID) ");
                }
                if (assetSearchCriteria.AssetClass != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLClass].[Class] = @p_AssetClass) ");
                }
                if (assetSearchCriteria.AssetShop != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLAssetShop].[AssetShop] = @p_AssetShop) ");
                }
                if (assetSearchCriteria.AssetDepartment != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLDepartment].[Department] = @p_AssetDepartment) ");
                }
            }
            else if (assetSearchCriteria.Year != 0)
            {
                // Year opens the clause when text and organization are empty. With only Year and
                // AssetShop set, the result is WHERE ([Year] = @p_Year) AND
                // ([faster].[TLAssetShop].[AssetShop] = @p_AssetShop), followed by the status
                // exclusion.
                if (searchQuery.ToString().Contains("WHERE"))
                {
                    searchQuery.Append(" AND ([Year] = @p_Year) ");
                }
                else
                {
                    searchQuery.Append(" WHERE ([Year] = @p_Year) ");
                }
                if (assetSearchCriteria.MakeID != 0)
                {
                    searchQuery.Append(" AND ([faster].[TLMake].[MakeID] = @p_MakeID) ");
                }
                if (assetSearchCriteria.ModelID != 0)
                {
                    searchQuery.Append(" AND ([faster].[TLModel].[ModelID] = @p_ModelID) ");
                }
                if (assetSearchCriteria.AssetClass != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLClass].[Class] = @p_AssetClass) ");
                }
                if (assetSearchCriteria.AssetShop != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLAssetShop].[AssetShop] = @p_AssetShop) ");
                }
                if (assetSearchCriteria.AssetDepartment != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLDepartment].[Department] = @p_AssetDepartment) ");
                }
            }
            else if (assetSearchCriteria.MakeID != 0)
            {
                // Make opens the clause when text, organization and year are all unset. Make and
                // model are matched on the IDs of the joined lookup tables.
                if (searchQuery.ToString().Contains("WHERE"))
                {
                    searchQuery.Append(" AND ([faster].[TLMake].[MakeID] = @p_MakeID) ");
                }
                else
                {
                    searchQuery.Append(" WHERE ([faster].[TLMake].[MakeID] = @p_MakeID) ");
                }
                if (assetSearchCriteria.ModelID != 0)
                {
                    searchQuery.Append(" AND ([faster].[TLModel].[ModelID] = @p_ModelID) ");
                }
                if (assetSearchCriteria.AssetClass != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLClass].[Class] = @p_AssetClass) ");
                }
                if (assetSearchCriteria.AssetShop != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLAssetShop].[AssetShop] = @p_AssetShop) ");
                }
                if (assetSearchCriteria.AssetDepartment != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLDepartment].[Department] = @p_AssetDepartment) ");
                }
            }
            else if (assetSearchCriteria.ModelID != 0)
            {
                // Model opens the clause when every field before it is unset.
                if (searchQuery.ToString().Contains("WHERE"))
                {
                    searchQuery.Append(" AND ([faster].[TLModel].[ModelID] = @p_ModelID) ");
                }
                else
                {
                    searchQuery.Append(" WHERE ([faster].[TLModel].[ModelID] = @p_ModelID) ");
                }
                if (assetSearchCriteria.AssetClass != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLClass].[Class] = @p_AssetClass) ");
                }
                if (assetSearchCriteria.AssetShop != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLAssetShop].[AssetShop] = @p_AssetShop) ");
                }
                if (assetSearchCriteria.AssetDepartment != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLDepartment].[Department] = @p_AssetDepartment) ");
                }
            }
            else if (assetSearchCriteria.AssetClass != string.Empty)
            {
                // Class is compared on the joined class table's code.
                if (searchQuery.ToString().Contains("WHERE"))
                {
                    searchQuery.Append(" AND ([faster].[TLClass].[Class] = @p_AssetClass) ");
                }
                else
                {
                    searchQuery.Append(" WHERE ([faster].[TLClass].[Class] = @p_AssetClass) ");
                }
                if (assetSearchCriteria.AssetShop != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLAssetShop].[AssetShop] = @p_AssetShop) ");
                }
                if (assetSearchCriteria.AssetDepartment != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLDepartment].[Department] = @p_AssetDepartment) ");
                }
            }
            else if (assetSearchCriteria.AssetShop != string.Empty)
            {
                // Shop opens the clause here, and only department can follow it.
                if (searchQuery.ToString().Contains("WHERE"))
                {
                    searchQuery.Append(" AND ([faster].[TLAssetShop].[AssetShop] = @p_AssetShop) ");
                }
                else
                {
                    searchQuery.Append(" WHERE ([faster].[TLAssetShop].[AssetShop] = @p_AssetShop) ");
                }
                if (assetSearchCriteria.AssetDepartment != string.Empty)
                {
                    searchQuery.Append(" AND ([faster].[TLDepartment].[Department] = @p_AssetDepartment) ");
                }
            }
            else if (assetSearchCriteria.AssetDepartment != string.Empty)
            {
                // Department, last in the order, is the only general predicate when this branch
                // runs.
                if (searchQuery.ToString().Contains("WHERE"))
                {
                    searchQuery.Append(" AND ([faster].[TLDepartment].[Department] = @p_AssetDepartment) ");
                }
                else
                {
                    searchQuery.Append(" WHERE ([faster].[TLDepartment].[Department] = @p_AssetDepartment) ");
                }
            }

            // The closed and deleted exclusion applies unless OtherType is "Asset Status" or
            // IncludeClosedDeletedAssets converts to true. Because it runs after the field
            // branches, it can be the only predicate, and then it opens the WHERE clause.
            if (!assetSearchCriteria.OtherType.Equals("Asset Status") && !Convert.ToBoolean(assetSearchCriteria.IncludeClosedDeletedAssets))
            {
                if (searchQuery.ToString().Contains("WHERE"))
                {
                    // The two status names come from the AssetStatus enum through ToString and are
                    // quoted into the text rather than bound as parameters.
                    searchQuery.Append(string.Format("AND ([Asset].[Asset].[AssetStatus] not in ('{0}','{1}'))", AssetStatus.Closed.ToString(), AssetStatus.Deleted.ToString()));
                }
                else
                {
                    searchQuery.Append(string.Format("WHERE ([Asset].[Asset].[AssetStatus] not in ('{0}','{1}'))", AssetStatus.Closed.ToString(), AssetStatus.Deleted.ToString()));
                }
            }
            return searchQuery.ToString();
        }
        #endregion
    }
}
