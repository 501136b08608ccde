/*
 * Searches direct-charge records and loads the matches into a read-only CSLA list. Both static
 * factories pass a criteria object to DataPortal.Fetch, and the portal then runs the
 * DataPortal_Fetch overload whose parameter type matches that object. The BasicSearchCriteria path
 * calls one of two stored procedures. The DirectChargeSearchCriteria path sends a T-SQL batch
 * built by GetSearchQuery and GetConditionalParameters, and the fetch adds a parameter for each
 * @p_ name that text can refer to. Both paths read the same reply: a first result set with a total
 * row count that sets ExceedsMaxRecords, then a second result set of rows, each wrapped in a
 * DirectChargeSearchInfo.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Text;
using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Maintenance
{
	#region DirectChargeSearchInfoList

	/// <summary>
	/// Read-only list of DirectChargeSearchInfo items. Instances come only from the GetInfoList
	/// factories, because the constructor is private.
	/// </summary>
	[Serializable()]
	public class DirectChargeSearchInfoList : ReadOnlyListBase<DirectChargeSearchInfoList, DirectChargeSearchInfo>
	{
		/// <summary>
		/// True when the NumberOfRecord value from the database is above the configured search
		/// limit. For example, a limit of 500 and a count of 612 give true. It keeps its default of
		/// false when the first result set has no row.
		/// </summary>
		public bool ExceedsMaxRecords { get; set; }

		#region Constructors

		/// <summary>
		/// Private so that callers must use the GetInfoList factories. CSLA's data portal can still
		/// create the list by reflection.
		/// </summary>
		private DirectChargeSearchInfoList() { }

		#endregion

		#region Factory Conditions
        
		/// <summary>
		/// Returns true for every caller, so the SecurityException branches in both factories are
		/// not reached as the code stands.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Free-text search. Wraps the two arguments in a BasicSearchCriteria so that the first
		/// DataPortal_Fetch overload, which calls a stored procedure, handles the request.
		/// </summary>
		public static DirectChargeSearchInfoList GetInfoList(string searchString, bool exactMatchFlag)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "DirectChargeSearchInfoList"));

			// The criteria type decides which private DataPortal_Fetch overload the data portal
			// calls.
			return DataPortal.Fetch<DirectChargeSearchInfoList>(new BasicSearchCriteria(searchString, exactMatchFlag));
		}

		/// <summary>
		/// Search driven by a full criteria object. This goes to the overload that builds the SQL
		/// text dynamically.
		/// </summary>
		public static DirectChargeSearchInfoList GetInfoList(DirectChargeSearchCriteria directChargeSearchCriteria)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "DirectChargeSearchInfoList"));

			return DataPortal.Fetch<DirectChargeSearchInfoList>
				(directChargeSearchCriteria);
		}

        #endregion

        #region Private Constructs

        /// <summary>
        /// Serializable so that the data portal can carry it to wherever the fetch runs. Its
        /// private type means only this list's factory can create it, and only the matching fetch
        /// overload can receive it.
        /// </summary>
        [Serializable()]
        private class BasicSearchCriteria
        {
            private readonly string _searchString = string.Empty;
            private readonly bool _exactMatchFlag;

            public string SearchString
            {
                get { return _searchString; }
            }
            public bool ExactMatchFlag
            {
                get { return _exactMatchFlag; }
            }
            public BasicSearchCriteria(string searchString, bool exactMatchFlag)
            {
                _searchString = searchString;
                _exactMatchFlag = exactMatchFlag;
            }

        }

	    #endregion

		#region Data Access

		/// <summary>
		/// Runs the stored procedure chosen by ExactMatchFlag and fills the list from its two
		/// result sets.
		/// </summary>
		private void DataPortal_Fetch(BasicSearchCriteria criteria)
		{
			// ReadOnlyListBase rejects Add while IsReadOnly is true, so the flag is lowered before
			// loading and raised again afterwards. Events are muted so that binding does not see
			// one change per row.
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;

			// Get Max Record Limit
			var recordLimit = Function.GetSearchMaxCount(SearchMaxLimitKeys.DirectChargeList.ToString());

			using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// GetStoredProcedure turns the flag into the exact-match or contains-match
				// procedure name.
				using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(criteria.ExactMatchFlag)))
				{
					// The cast assumes the current principal carries a ZENNOTIAIdentity. Any other
					// identity type throws here.
					var userIdentity = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;
					cmd.Parameters.Add(cm.CreateParameter("@p_UserID", userIdentity.UserId));

					// A search string that does not parse leaves the out value at 0. So "ABC", ""
					// and "0" all skip @p_DocumentID, while "1234" adds it.
					int searchStringInteger;
					Int32.TryParse(criteria.SearchString, out searchStringInteger);
					if (searchStringInteger != 0)
					{
						cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", criteria.SearchString));
					}

					// The department parameter gets the raw search string in every case, whether
					// or not @p_DocumentID was also added.
					cmd.Parameters.Add(cm.CreateParameter("@p_Department", criteria.SearchString));
					// The limit is sent to the procedure so that it can cap how many rows it
					// returns. The same value is compared with NumberOfRecord below.
					cmd.Parameters.Add(cm.CreateParameter("@p_NumberOfRecordToDisplay", recordLimit));

					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// The first result set is expected to hold a single row with the total
						// match count. The row list is read only if that row exists.
						if (dr.Read())
						{
							ExceedsMaxRecords = dr.GetInt32("NumberOfRecord")>recordLimit;
							
							// NextResult moves to the second result set, which holds the rows to
							// show. Each row's reader state is handed to the
							// DirectChargeSearchInfo constructor.
							if (dr.NextResult())
							{
								while (dr.Read())
								{
									var directCharge = new DirectChargeSearchInfo(dr);
									Add(directCharge);
								}
							}
						}
					}
				}
			}

			// Restores the read-only state after the last Add. Consumers rely on this to receive a
			// list they cannot modify.
			this.RaiseListChangedEvents = true;
			this.IsReadOnly = true;
		}

		private void DataPortal_Fetch(DirectChargeSearchCriteria directChargeSearchCriteria)
		{
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;

			//Get Max Records
			var searchMaxRecords = Function.GetSearchMaxCount(SearchMaxLimitKeys.DirectChargeList.ToString());

			using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// The search limit goes straight into the SQL text as the TOP value, not as a
				// parameter.
				using (var cmd = cm.CreateCommand(CommandType.Text, GetSearchQuery(directChargeSearchCriteria, searchMaxRecords)))
				{
					var userIdentity = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;
					// The batch always refers to @p_UserID in its security filters. When there is
					// no identity, the parameter is not added.
					if (userIdentity != null)
					{
						cmd.Parameters.Add(cm.CreateParameter("@p_UserID", userIdentity.UserId));
					}

					// Matches GetConditionalParameters, which uses @p_Department, and
					// @p_DocumentID only for a non-zero integer, when SearchString is non-empty.
					if (directChargeSearchCriteria.SearchString != string.Empty)
					{
						int searchStringInteger = 0;
						Int32.TryParse(directChargeSearchCriteria.SearchString, out searchStringInteger);
						if (searchStringInteger != 0)
						{
							cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", directChargeSearchCriteria.SearchString));
						}

						cmd.Parameters.Add(cm.CreateParameter("@p_Department", directChargeSearchCriteria.SearchString));
					}

					// Each optional filter below gets a parameter under the same non-empty or
					// non-zero test that decides whether its predicate is written into the SQL.
					if (directChargeSearchCriteria.AssetOrganization != string.Empty)
					{
						cmd.Parameters.Add(cm.CreateParameter("@p_AssetOrganization", directChargeSearchCriteria.AssetOrganization));
					}

					if (directChargeSearchCriteria.Status != string.Empty)
					{
						cmd.Parameters.Add(cm.CreateParameter("@p_Status", directChargeSearchCriteria.Status));
					}

					if (directChargeSearchCriteria.InDate.HasValue)
					{
						cmd.Parameters.Add(cm.CreateParameter("@p_InDate", directChargeSearchCriteria.InDate.ToUtc()));
					}

					if (directChargeSearchCriteria.AssetNumber != string.Empty)
					{
						cmd.Parameters.Add(cm.CreateParameter("@p_AssetNumber", directChargeSearchCriteria.AssetNumber));
					}

					if (directChargeSearchCriteria.MaintShopID != 0)
					{
						cmd.Parameters.Add(cm.CreateParameter("@p_MaintShopID", directChargeSearchCriteria.MaintShopID));
					}

					// Sends the extra parameter for the selected OtherType. The case labels must
					// match the strings that GetSearchQuery switches on.
					switch (directChargeSearchCriteria.OtherType)
					{
						// The UTC parameter receives the converted value and the "local" parameter the
						// same time in the user's time zone. The SQL prefix derives the day offset
						// from the difference between them.
						case "Date In":
							cmd.Parameters.Add(cm.CreateParameter("@p_DateFrom", directChargeSearchCriteria.OtherDateFrom.ToUtc()));
							cmd.Parameters.Add(cm.CreateParameter("@p_LocalDateFrom", directChargeSearchCriteria.OtherDateFrom.ToUtc().ToLocalTime()));
							cmd.Parameters.Add(cm.CreateParameter("@p_DateTo", directChargeSearchCriteria.OtherDateTo.ToUtc()));
							cmd.Parameters.Add(cm.CreateParameter("@p_LocalDateTo", directChargeSearchCriteria.OtherDateTo.ToUtc().ToLocalTime()));
							break;
						case "Department":
							// When SearchString is non-empty, @p_Department was already added
							// above. This guard stops the name from being added twice, and
							// GetSearchQuery then uses the search-string department filter.
							if (directChargeSearchCriteria.OtherValueText != string.Empty && directChargeSearchCriteria.SearchString == string.Empty)
							{
								cmd.Parameters.Add(cm.CreateParameter("@p_Department", directChargeSearchCriteria.OtherValueText));
							}
							break;
						// The next cases add a parameter only for non-empty OtherValueText, which
						// matches the way GetSearchQuery emits the related predicate.
						case "Document Symptom":
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								cmd.Parameters.Add(cm.CreateParameter("@p_Description", directChargeSearchCriteria.OtherValueText));
							}
							break;
						// The part-number cases are filtered later in the batch, inside the EXISTS
						// subquery on the total-cost step, not in the first SELECT.
						case "FASTER Part Number":
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								cmd.Parameters.Add(cm.CreateParameter("@p_PartNumber", directChargeSearchCriteria.OtherValueText));
							}
							break;

						case "Notes":
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								cmd.Parameters.Add(cm.CreateParameter("@p_MaintNoteText", directChargeSearchCriteria.OtherValueText));
							}
							break;
						case "Usage":
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								cmd.Parameters.Add(cm.CreateParameter("@p_AssetUsage", directChargeSearchCriteria.OtherValueText));
							}
							break;
						case "Vendor Part Number":
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								cmd.Parameters.Add(cm.CreateParameter("@p_VendorPartNumber", directChargeSearchCriteria.OtherValueText));
							}
							break;
						case "Fleet Number":
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								cmd.Parameters.Add(cm.CreateParameter("@p_FleetNumber", directChargeSearchCriteria.OtherValueText));
							}
							break;
						// This OtherType maps to the FuelNumber column in GetSearchQuery, so the
						// parameter uses that column's name.
						case "Vendor Asset Number":
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								cmd.Parameters.Add(cm.CreateParameter("@p_FuelNumber", directChargeSearchCriteria.OtherValueText));
							}
							break;
					}

                    // Logs only the SQL text. Parameter values are not included.
                    Logger.Info(Convert.ToString(cmd.CommandText));

					// The batch ends with SELECT @@ROWCOUNT followed by the TOP query, so this
					// reader sees the same two result sets as the stored procedure path.
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
						{
							ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > searchMaxRecords;
							
							if (dr.NextResult())
							{
								while (dr.Read())
								{
									var directCharge = new DirectChargeSearchInfo(dr);
									Add(directCharge);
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
		/// Maps the exact-match flag to one of two stored procedure names for the basic search.
		/// </summary>
		private string GetStoredProcedure(bool exactMatchFlag)
		{
			if (exactMatchFlag)
			{
				return "Maint.DirectChargeSearchExactGetAll";
			}
			else
			{
				return "Maint.DirectChargeSearchContainsGetAll";
			}
		}

	/// <summary>
		/// Get SearchQuery for Direct Charge Search Panel
		/// </summary>
		private string GetSearchQuery(DirectChargeSearchCriteria directChargeSearchCriteria, int numberOfRecordToDisplay)
		{
			// Builds one multi-statement T-SQL batch. It fills #TempDirectChargeSearch with
			// matching documents, adds per-document cost totals, applies part-number filters, then
			// returns a count and a capped row set before dropping every temp table.
			var directChargeSearchQuery = new StringBuilder();

			// For "Date In", a prefix rewrites each date parameter to the UTC moment of local
			// midnight. For example, local 14:30 sent as UTC 19:30 gives a difference of 300
			// minutes. Truncating 14:30 to 00:00 and adding 300 minutes gives 05:00 UTC.
			if (directChargeSearchCriteria.OtherType == "Date In")
			{
				if (directChargeSearchCriteria.OtherDateFrom.HasValue)
				{
					directChargeSearchQuery.Append(" DECLARE @MinDateFromDiff INT, @DateFrom DATETIME IF @p_DateFrom IS NOT NULL BEGIN SET @MinDateFromDiff = DATEDIFF(mi, @p_LocalDateFrom, @p_DateFrom) SET @DateFrom = DATEADD(mi, @MinDateFromDiff, DATEADD(D, 0, DATEDIFF(D, 0, @p_LocalDateFrom))) END SET @p_DateFrom = @DateFrom ");
				}

				if (directChargeSearchCriteria.OtherDateTo.HasValue)
				{
					// The upper bound gets one extra day added after truncation, so documents from
					// any time on the chosen end day still fall within the range.
					directChargeSearchQuery.Append(" DECLARE @MinDateToDiff INT, @DateTo DATETIME IF @p_DateTo IS NOT NULL BEGIN SET @MinDateToDiff = DATEDIFF(mi, @p_LocalDateTo, @p_DateTo) SET @DateTo = DATEADD(mi, @MinDateToDiff, DATEADD(D, 0, DATEDIFF(D, 0, @p_LocalDateTo))) END SET @p_DateTo = DATEADD(DAY, 1, @DateTo) ");
				}
			}

			// The outer SELECT INTO creates #TempDirectChargeSearch from derived table TB1. Its
			// column list must match the later INSERT for asset-less documents column for column.
			directChargeSearchQuery.Append("SELECT TB1.AssetNumber,TB1.AssetOrganization,TB1.OrganizationDesc " +
				",TB1.DocumentID,TB1.Description,TB1.Status,TB1.StatusDesc " +
				",TB1.MaintShop,TB1.MaintShopDesc,TB1.InDate INTO #TempDirectChargeSearch FROM (");
			// This branch covers direct charges linked to an asset. Inner joins to Asset.Asset and
			// TLOrganization drop charges that have no asset. The two Security joins are filtered
			// later to the current user's organizations and maintenance shops.
			directChargeSearchQuery.Append("SELECT Asset.Asset.AssetNumber,Asset.Asset.AssetOrganization,faster.TLOrganization.OrganizationDesc,Maint.Document.DocumentID" +
				",Maint.Document.Description,Maint.DirectCharge.Status,faster.TLDirectChargeStatus.StatusDesc" +
				",faster.TLMaintShop.MaintShop," +
				"faster.TLMaintShop.MaintShopDesc,Maint.Document.InDate " +

				"FROM Maint.DirectCharge INNER JOIN  Maint.Document ON Maint.Document.DocumentID=Maint.DirectCharge.DocumentID " +
				"INNER JOIN  Asset.Asset ON Maint.DirectCharge.AssetID=Asset.Asset.AssetID " +
				"INNER JOIN  faster.TLOrganization ON Asset.Asset.AssetOrganization = faster.TLOrganization.Organization " +
				"INNER JOIN  faster.TLDirectChargeStatus ON Maint.DirectCharge.Status=faster.TLDirectChargeStatus.Status " +
				"LEFT OUTER JOIN faster.TLDepartment ON Maint.Document.DepartmentID=faster.TLDepartment.DepartmentID " +
				"LEFT OUTER JOIN faster.TLMaintShop ON Maint.Document.MaintShopID=faster.TLMaintShop.MaintShopID " +
				"LEFT OUTER JOIN Security.UserMaintShop ON Security.UserMaintShop.MaintShop=faster.TLMaintShop.MaintShop " +
				"LEFT OUTER JOIN Security.UserOrganization ON Security.UserOrganization.Organization = Asset.Asset.AssetOrganization");


			// Holds the WHERE text for the first SELECT. GetConditionalParameters returns either
			// an empty string or text that starts with " WHERE", so each case below appends with
			// AND when it has text and with WHERE when it does not.
			var conditionalParameters = string.Empty;

			switch (directChargeSearchCriteria.OtherType)
			{
				// A range with both ends uses BETWEEN. Only an upper bound uses <=, and only a
				// lower bound uses >=. With neither bound, no date predicate is added.
				case "Date In":
					conditionalParameters = GetConditionalParameters(directChargeSearchCriteria);
					if (conditionalParameters != string.Empty)
					{
						if (directChargeSearchCriteria.OtherDateFrom.HasValue)
						{
							if (directChargeSearchCriteria.OtherDateTo.HasValue)
							{
								conditionalParameters += " AND ((Maint.Document.InDate BETWEEN @p_DateFrom AND @p_DateTo) OR (Maint.Document.InDate = @p_DateTo))";
							}
						}
						else
						{
							if (directChargeSearchCriteria.OtherDateTo.HasValue)
							{
								conditionalParameters += " AND (Maint.Document.InDate <=  @p_DateTo) ";
							}
						}
						if (directChargeSearchCriteria.OtherDateFrom.HasValue)
						{
							if (directChargeSearchCriteria.OtherDateTo.HasValue == false)
							{
								conditionalParameters += " AND (Maint.Document.InDate >=  @p_DateFrom) ";
							}
						}
					}
					else
					{

						if (directChargeSearchCriteria.OtherDateFrom.HasValue)
						{
							 if (directChargeSearchCriteria.OtherDateTo.HasValue)
							{
								conditionalParameters += " WHERE ((Maint.Document.InDate BETWEEN @p_DateFrom AND @p_DateTo) OR (Maint.Document.InDate = @p_DateTo))";
								}
						}
						else
						{
							if (directChargeSearchCriteria.OtherDateTo.HasValue)
							{
							conditionalParameters += " WHERE (Maint.Document.InDate <=  @p_DateTo) ";
							}
						}

						if (directChargeSearchCriteria.OtherDateFrom.HasValue)
						{
							if (directChargeSearchCriteria.OtherDateTo.HasValue == false)
							{
								conditionalParameters += " WHERE (Maint.Document.InDate >=  @p_DateFrom) ";
							}
						}
					}
					break;
				// The OtherValueText department filter is used only when SearchString is empty.
				// Otherwise the search-string predicate already refers to @p_Department.
				case "Department":
					conditionalParameters = GetConditionalParameters(directChargeSearchCriteria);
					if (directChargeSearchCriteria.SearchString == string.Empty)
					{
						if (conditionalParameters != string.Empty)
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " AND ([Faster].[TLDepartment].[Department] = @p_Department) ";
							}
						}
						else
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " WHERE ([Faster].[TLDepartment].[Department] = @p_Department) ";
							}
						}
					}
					break;
				// Exact matching compares the description with =. Otherwise LIKE wraps the value
				// in % wildcards on both sides.
				case "Document Symptom":
					conditionalParameters = GetConditionalParameters(directChargeSearchCriteria);
					if (conditionalParameters != string.Empty)
					{
						if (directChargeSearchCriteria.ExactMatchFlag)
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " AND (Maint.Document.Description = @p_Description ) ";
							}
						}
						else
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " AND (Maint.Document.Description LIKE '%' + @p_Description + '%') ";
							}
						}
					}
					else
					{
						if (directChargeSearchCriteria.ExactMatchFlag)
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " WHERE (Maint.Document.Description = @p_Description ) ";
							}
						}
						else
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " WHERE (Maint.Document.Description LIKE '%' + @p_Description + '%') ";
							}
						}
					}
					break;
				// The MaintNote join is put in front of the WHERE text, because joins must come
				// before WHERE once this string is appended after the FROM clause.
				case "Notes":
					conditionalParameters = GetConditionalParameters(directChargeSearchCriteria);
					if (conditionalParameters != string.Empty)
					{
						if (directChargeSearchCriteria.OtherValueText != string.Empty)
						{
							conditionalParameters = " LEFT OUTER JOIN Maint.MaintNote ON Maint.DirectCharge.DocumentID=Maint.MaintNote.DocumentID " + conditionalParameters;
						}

						if (directChargeSearchCriteria.ExactMatchFlag)
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " AND (Maint.MaintNote.MaintNoteText = @p_MaintNoteText) ";
							}
						}
						else
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " AND (Maint.MaintNote.MaintNoteText LIKE '%' + @p_MaintNoteText + '%') ";
							}
						}
					}
					else
					{
						if (directChargeSearchCriteria.OtherValueText != string.Empty)
						{
							conditionalParameters = " LEFT OUTER JOIN Maint.MaintNote ON Maint.DirectCharge.DocumentID=Maint.MaintNote.DocumentID ";
						}

						if (directChargeSearchCriteria.ExactMatchFlag)
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " WHERE (Maint.MaintNote.MaintNoteText = @p_MaintNoteText) ";
							}
						}
						else
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " WHERE (Maint.MaintNote.MaintNoteText LIKE '%' + @p_MaintNoteText + '%') ";
							}
						}
					}
					break;

				// As with Notes, the Asset.Usage join goes in front of any WHERE text. The usage
				// filter always uses exact equality, whatever the match flag.
				case "Usage":
					conditionalParameters = GetConditionalParameters(directChargeSearchCriteria);
					if (conditionalParameters != string.Empty)
					{
						if (directChargeSearchCriteria.OtherValueText != string.Empty)
						{
							conditionalParameters = " LEFT OUTER JOIN Asset.Usage ON Maint.DirectCharge.AssetID=Asset.Usage.AssetID " + conditionalParameters;
						}

						if (directChargeSearchCriteria.OtherValueText != string.Empty)
						{
							conditionalParameters += " AND (Asset.Usage.AssetUsage = @p_AssetUsage) ";
						}
					}
					else
					{
						if (directChargeSearchCriteria.OtherValueText != string.Empty)
						{
							conditionalParameters = " LEFT OUTER JOIN Asset.Usage ON Maint.DirectCharge.AssetID=Asset.Usage.AssetID ";
						}

						if (directChargeSearchCriteria.OtherValueText != string.Empty)
						{
							conditionalParameters += " WHERE (Asset.Usage.AssetUsage = @p_AssetUsage) ";
						}
					}
					break;
				// The fleet and vendor asset number cases follow the same four-way pattern of AND
				// or WHERE combined with equality or LIKE.
				case "Fleet Number":
					conditionalParameters = GetConditionalParameters(directChargeSearchCriteria);
					if (conditionalParameters != string.Empty)
					{
						if (directChargeSearchCriteria.ExactMatchFlag)
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " AND ([Asset].[Asset].[FleetNumber] = @p_FleetNumber) ";
							}
						}
						else
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " AND ([Asset].[Asset].[FleetNumber] LIKE '%' + @p_FleetNumber + '%') ";
							}
						}
					}
					else
					{
						if (directChargeSearchCriteria.ExactMatchFlag)
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " WHERE ([Asset].[Asset].[FleetNumber] = @p_FleetNumber) ";
							}
						}
						else
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " WHERE ([Asset].[Asset].[FleetNumber] LIKE '%'+ @p_FleetNumber +'%') ";
							}
						}
					}
					break;
				case "Vendor Asset Number":
					conditionalParameters = GetConditionalParameters(directChargeSearchCriteria);
					if (conditionalParameters != string.Empty)
					{
						if (directChargeSearchCriteria.ExactMatchFlag)
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " AND ([Asset].[Asset].[FuelNumber] = @p_FuelNumber) ";
							}
						}
						else
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " AND ([Asset].[Asset].[FuelNumber] LIKE '%'+ @p_FuelNumber +'%') ";
							}
						}
					}
					else
					{
						if (directChargeSearchCriteria.ExactMatchFlag)
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " WHERE ([Asset].[Asset].[FuelNumber] = @p_FuelNumber) ";
							}
						}
						else
						{
							if (directChargeSearchCriteria.OtherValueText != string.Empty)
							{
								conditionalParameters += " WHERE ([Asset].[Asset].[FuelNumber] LIKE '%'+ @p_FuelNumber +'%') ";
							}
						}
					}
					break;
				// Other OtherType values, including both part-number types, use only the common
				// filters here. The part-number filters are added later.
				default:
					conditionalParameters = GetConditionalParameters(directChargeSearchCriteria);
					break;
			}

			// When neither organization nor asset number is filtered, a second statement inserts
			// direct charges that have no asset. These rows get blank asset columns and are
			// limited by the user's maintenance shops only.
			var orderByQuery = new StringBuilder(string.Empty);
			if (directChargeSearchCriteria.AssetOrganization.Equals(string.Empty) && (directChargeSearchCriteria.AssetNumber.Equals(string.Empty)))
			{
				orderByQuery.Append(" ORDER BY TB1.InDate DESC");
				// ORDER BY ends the first SELECT INTO. The INSERT that follows is a separate
				// statement aimed at the same temp table.
				orderByQuery.Append(" insert into #TempDirectChargeSearch SELECT '' AssetNumber,'' AssetOrganization,'' OrganizationDesc " +
					",TB1.DocumentID,TB1.Description,TB1.Status,TB1.StatusDesc " +
					",TB1.MaintShop,TB1.MaintShopDesc,TB1.InDate " +
					" FROM (");
				// Asset.Asset is LEFT joined here so that any asset columns named in
				// conditionalParameters still resolve. AssetID IS NULL then keeps only charges
				// with no asset.
				orderByQuery.Append("SELECT Maint.Document.DocumentID" +
					",Maint.Document.Description,Maint.DirectCharge.Status,faster.TLDirectChargeStatus.StatusDesc" +
					",faster.TLMaintShop.MaintShop, " +
					"faster.TLMaintShop.MaintShopDesc,Maint.Document.InDate " +

					"FROM Maint.DirectCharge INNER JOIN  Maint.Document ON Maint.Document.DocumentID=Maint.DirectCharge.DocumentID " +
					"LEFT OUTER JOIN  Asset.Asset ON Maint.DirectCharge.AssetID=Asset.Asset.AssetID " +
					"INNER JOIN  faster.TLDirectChargeStatus ON Maint.DirectCharge.Status=faster.TLDirectChargeStatus.Status " +
					"LEFT OUTER JOIN faster.TLDepartment ON Maint.Document.DepartmentID=faster.TLDepartment.DepartmentID " +
					"LEFT OUTER JOIN faster.TLMaintShop ON Maint.Document.MaintShopID=faster.TLMaintShop.MaintShopID " +
					"LEFT OUTER JOIN Security.UserMaintShop ON Security.UserMaintShop.MaintShop=faster.TLMaintShop.MaintShop ");

				if (conditionalParameters != string.Empty)
				{
					orderByQuery.Append(conditionalParameters);
					orderByQuery.Append(" AND Security.UserMaintShop.UserID=@p_UserID AND DirectCharge.AssetID IS NULL");
				}
				else
				{
					orderByQuery.Append(" WHERE Security.UserMaintShop.UserID=@p_UserID AND DirectCharge.AssetID IS NULL");
				}

				orderByQuery.Append(" GROUP BY Maint.Document.DocumentID" +
				",Maint.Document.Description,Maint.DirectCharge.Status,faster.TLDirectChargeStatus.StatusDesc" +
				",faster.TLMaintShop.MaintShop, " +
				"faster.TLMaintShop.MaintShopDesc,Maint.Document.InDate) " +
				"TB1");
			}

			// This finishes the first SELECT's WHERE with the user security filters and excludes
			// template and incoming assets. The INSERT built above was already completed, so these
			// filters do not apply to it.
			if (conditionalParameters != string.Empty)
			{
				directChargeSearchQuery.Append(conditionalParameters);
				directChargeSearchQuery.Append(" AND (Security.UserOrganization.UserID = @p_UserID AND Security.UserMaintShop.UserID=@p_UserID)  AND " +
					"([Asset].[Asset].[IsTemplate] != 1) AND ([Asset].[Asset].[IsIncomingAsset] != 1)");
			}
			else
			{
				directChargeSearchQuery.Append(" WHERE (Security.UserOrganization.UserID = @p_UserID AND Security.UserMaintShop.UserID=@p_UserID)  AND " +
					"([Asset].[Asset].[IsTemplate] != 1) AND ([Asset].[Asset].[IsIncomingAsset] != 1)");
			}

			// The obsolete-document filter is added only to the asset-linked SELECT. The
			// asset-less INSERT was built before this point.
			if (directChargeSearchCriteria.IncludeObsoleteDocument.Equals(true) == false)
			{
				directChargeSearchQuery.Append("AND ( Maint.Document.IsObsolete = 0)");
			}

			directChargeSearchQuery.Append(" GROUP BY Asset.Asset.AssetNumber,Asset.Asset.AssetOrganization,faster.TLOrganization.OrganizationDesc" +
				",Maint.Document.DocumentID,Maint.Document.Description,Maint.DirectCharge.Status,faster.TLDirectChargeStatus.StatusDesc" +
				",faster.TLMaintShop.MaintShop " +
				",faster.TLMaintShop.MaintShopDesc,Maint.Document.InDate) " +
				"TB1");

			// Places the asset-less INSERT, when one was built, after the first statement's
			// closing TB1 alias.
			if (orderByQuery.Equals(string.Empty) == false)
			{
				directChargeSearchQuery.Append(orderByQuery);
			}

			// The trailing ", (…) TB2 WHERE …" completes whichever SELECT was appended last. That
			// is the asset-less INSERT when one exists, and the first SELECT otherwise. Either
			// way, it keeps only TB1 documents that appear in Maint.DirectCharge.
			directChargeSearchQuery.Append(" , (SELECT Maint.DirectCharge.DocumentID, SUM((ISNULL(((Maint.PartsIssue.Qty - (PartsIssue.ReturnToInventory+PartsIssue.ReturnToVendor)) * Maint.PartsIssue.UnitCost),0) + ISNULL(Maint.PartsIssue.TaxCost,0) + ISNULL(Maint.PartsIssue.ShippingCost,0)) * (1 + ISNULL(Maint.PartsIssue.Markup,0))) PartSum FROM Maint.DirectCharge LEFT OUTER JOIN Maint.Repair ON Maint.Repair.DocumentID=Maint.DirectCharge.DocumentID LEFT OUTER JOIN Maint.PartsIssue ON Maint.Repair.RepairID=Maint.PartsIssue.RepairID AND (PartsIssue.Qty - (PartsIssue.ReturnToInventory+PartsIssue.ReturnToVendor)) > 0 GROUP BY Maint.DirectCharge.DocumentID) TB2 " +
				"WHERE TB1.DocumentID=TB2.DocumentID ORDER BY TB1.InDate DESC");

			// The three temp tables below each hold one row per DocumentID in
			// #TempDirectChargeSearch. Because of the LEFT joins, ISNULL and GROUP BY, a document
			// with no matching rows gets 0, not NULL.
			directChargeSearchQuery.Append(" SELECT D.DocumentID, SUM(ISNULL(((O.UnitCost * O.Qty) + O.TaxCost), 0) * (1 + ISNULL(P.Markup,0))) AS TotalOtherChargeCost INTO #OtherChargeTable FROM #TempDirectChargeSearch D " +
				" LEFT OUTER JOIN maint.PartsIssue P ON P.DocumentID = D.DocumentID AND (P.Qty - (P.ReturnToInventory + P.ReturnToVendor)) > 0 " +
				" LEFT OUTER JOIN maint.PartIssueOtherCharge O ON O.PartIssueID = P.PartsIssueID " +
				" GROUP BY D.DocumentID ");

			directChargeSearchQuery.Append(" SELECT D.DocumentID, SUM(ISNULL(OC.Cost * (1 + OC.Markup), 0)) AS TotalOtherCost INTO #OtherCostTable FROM #TempDirectChargeSearch D " +
				" LEFT OUTER JOIN maint.OtherCost OC ON OC.DocumentID = D.DocumentID GROUP BY D.DocumentID ");

			// The part cost uses net quantity, which is Qty minus both kinds of returns, and
			// counts only lines where that is positive. For example, Qty 5 minus 1 and 1 gives 3.
			// Times a unit cost of 10 that is 30, plus shipping 2 and tax 3 gives 35, and times
			// 1.1 for a 0.1 markup gives 38.5.
			directChargeSearchQuery.Append(" SELECT D.DocumentID," +
				" (SUM(((ISNULL((P.Qty - P.ReturnToInventory - P.ReturnToVendor) * P.UnitCost, 0) + ISNULL(P.ShippingCost,0) + ISNULL(P.TaxCost,0))* (1 + ISNULL(P.Markup,0))))) As TotalPartIssueCost INTO #PartIssueTable " +
				"FROM #TempDirectChargeSearch D  " +
					" LEFT OUTER JOIN maint.PartsIssue P ON P.DocumentID = D.DocumentID AND (P.Qty - (P.ReturnToInventory + P.ReturnToVendor)) > 0 GROUP BY D.DocumentID ");

			// Adds the three per-document totals into #TempTotalCost. Inner joins are safe here
			// because each table has a row for every document.
			directChargeSearchQuery.Append(" SELECT TempDirectCharge.DocumentID, SUM(PartIssueTable.TotalPartIssueCost + OtherChargeTable.TotalOtherChargeCost + OtherCostTable.TotalOtherCost) TotalCost INTO #TempTotalCost " +
				" FROM #TempDirectChargeSearch TempDirectCharge" +
				" INNER JOIN #PartIssueTable PartIssueTable ON PartIssueTable.DocumentID = TempDirectCharge.DocumentID" +
				" INNER JOIN #OtherChargeTable OtherChargeTable ON OtherChargeTable.DocumentID = TempDirectCharge.DocumentID" +
				" INNER JOIN #OtherCostTable OtherCostTable ON OtherCostTable.DocumentID = TempDirectCharge.DocumentID ");

			// The string is reused for part-number filters on the total-cost statement. EXISTS
			// refers to the PartIssueTable alias from the statement just appended.
			conditionalParameters = string.Empty;
			bool useInnerJoin = false;
			switch (directChargeSearchCriteria.OtherType)
			{
				// Keeps a document only if one of its part issues has a matching vendor part
				// number. useInnerJoin then removes documents without a total-cost row from the
				// final result.
				case "Vendor Part Number":
					if (directChargeSearchCriteria.OtherValueText != string.Empty)
					{
						conditionalParameters = " WHERE EXISTS (SELECT 1 FROM Maint.PartsIssue ";
					}
					if (directChargeSearchCriteria.ExactMatchFlag)
					{
						if (directChargeSearchCriteria.OtherValueText != string.Empty)
						{
							conditionalParameters += " INNER JOIN Inventory.VendorPart ON Inventory.VendorPart.PartID = Maint.PartsIssue.PartID WHERE Maint.PartsIssue.DocumentID = PartIssueTable.DocumentID AND Inventory.VendorPart.VendorPartNumber = @p_VendorPartNumber) ";
						}
					}
					else
					{
						if (directChargeSearchCriteria.OtherValueText != string.Empty)
						{
							conditionalParameters += " INNER JOIN Inventory.VendorPart ON Inventory.VendorPart.PartID = Maint.PartsIssue.PartID WHERE Maint.PartsIssue.DocumentID = PartIssueTable.DocumentID AND Inventory.VendorPart.VendorPartNumber LIKE '%' + @p_VendorPartNumber + '%') ";
						}
					}
					useInnerJoin = true;
					break;
				case "FASTER Part Number":
					if (directChargeSearchCriteria.OtherValueText != string.Empty)
					{
						conditionalParameters = " WHERE EXISTS (SELECT 1 FROM Maint.PartsIssue ";
					}
					if (directChargeSearchCriteria.ExactMatchFlag)
					{
						if (directChargeSearchCriteria.OtherValueText != string.Empty)
						{
							conditionalParameters += " INNER JOIN Inventory.Part ON Inventory.Part.PartID = Maint.PartsIssue.PartID WHERE Maint.PartsIssue.DocumentID = PartIssueTable.DocumentID AND Inventory.Part.PartNumber = @p_PartNumber) ";
						}
					}
					else
					{
						if (directChargeSearchCriteria.OtherValueText != string.Empty)
						{
							conditionalParameters += " INNER JOIN Inventory.Part ON Inventory.Part.PartID = Maint.PartsIssue.PartID WHERE Maint.PartsIssue.DocumentID = PartIssueTable.DocumentID AND Inventory.Part.PartNumber LIKE '%' + @p_PartNumber + '%') ";
						}
					}
					useInnerJoin = true;
					break;

			}

			// An empty string here leaves the total-cost statement unfiltered before its GROUP BY.
			directChargeSearchQuery.Append(conditionalParameters);
			directChargeSearchQuery.Append(" GROUP BY TempDirectCharge.DocumentID");
			// The join type is INNER for the part-number searches and LEFT OUTER otherwise. With
			// LEFT OUTER, documents with no total-cost row are kept with a NULL TotalCost.
			directChargeSearchQuery.AppendFormat(" SELECT AssetNumber,AssetOrganization,OrganizationDesc" +
				",TempDirectChargeSearch.DocumentID,TempDirectChargeSearch.Description,TempDirectChargeSearch.Status,TempDirectChargeSearch.StatusDesc" +
				",TempDirectChargeSearch.MaintShop,TempDirectChargeSearch.MaintShopDesc,TempDirectChargeSearch.InDate,TotalCost INTO #TempDirectChargeSearchFinal FROM #TempDirectChargeSearch TempDirectChargeSearch {0} JOIN #TempTotalCost TempTotalCost ON TempTotalCost.DocumentID=TempDirectChargeSearch.DocumentID", useInnerJoin ? "INNER" : "LEFT OUTER");
			// @@ROWCOUNT must come straight after the SELECT INTO so that it reports rows written
			// to #TempDirectChargeSearchFinal. That count is taken before DISTINCT and TOP, and it
			// becomes the NumberOfRecord the fetch compares with the limit.
			directChargeSearchQuery.Append(string.Format(" SELECT @@ROWCOUNT AS NumberOfRecord SELECT DISTINCT TOP({0}) * FROM #TempDirectChargeSearchFinal ORDER BY InDate DESC ", numberOfRecordToDisplay));

			// Drops all six temp tables at the end of the batch.
			directChargeSearchQuery.Append(" DROP Table #TempDirectChargeSearch; DROP Table #TempTotalCost; DROP Table #TempDirectChargeSearchFinal; DROP TABLE #PartIssueTable; DROP TABLE #OtherChargeTable; DROP TABLE #OtherCostTable; ");

			return directChargeSearchQuery.ToString();
		}

		/// <summary>
		/// Condition Parameters for Direct Charge Search Panel
		/// </summary>
		private string GetConditionalParameters(DirectChargeSearchCriteria directChargeSearchCriteria)
		{
			// Builds the shared filters. The first non-empty field, taken in the order search
			// string, organization, status, in-date, asset number, shop, opens the WHERE, and the
			// rest are added with AND. The result is empty only when every field is empty and
			// IncludeClosedWorkOrder is true.
			var conditionalParameters = new StringBuilder();

			var searchStringInteger = 0;
			// A non-numeric search string leaves searchStringInteger at 0, so only the department
			// predicate is written. This matches the fetch, which then adds no @p_DocumentID.
			Int32.TryParse(directChargeSearchCriteria.SearchString, out searchStringInteger);
			if (directChargeSearchCriteria.SearchString != string.Empty)
			{
				if (directChargeSearchCriteria.ExactMatchFlag)
				{
					if (searchStringInteger != 0)
					{
						conditionalParameters.Append(" WHERE ([Maint].[DirectCharge].[DocumentID] = @p_DocumentID " +
						"OR [faster].[TLDepartment].[Department] = @p_Department ) ");
					}
					else
					{
						conditionalParameters.Append(" WHERE ([faster].[TLDepartment].[Department] = @p_Department) ");
					}
				}
				else
				{
					if (searchStringInteger != 0)
					{
						// The contains search casts the numeric DocumentID to varchar so LIKE can
						// match it as text. For example, "12" matches documents 120 and 312.
						conditionalParameters.Append(" WHERE ([Maint].[DirectCharge].[DocumentID] LIKE "
							+ "'%' + cast(@p_DocumentID as varchar) + '%' OR [faster].[TLDepartment].[Department] LIKE '%' + @p_Department + '%') ");
					}
					else
					{
						conditionalParameters.Append(" WHERE ([faster].[TLDepartment].[Department] LIKE '%' + @p_Department + '%') ");
					}
				}

				if (directChargeSearchCriteria.AssetOrganization != string.Empty)
				{
					conditionalParameters.Append(" AND ([AssetOrganization] = @p_AssetOrganization) ");
				}

				if (directChargeSearchCriteria.Status != string.Empty)
				{
					conditionalParameters.Append(" AND ([faster].[TLDirectChargeStatus].[Status] = @p_Status) ");
				}

				// Closed documents are excluded unless IncludeClosedWorkOrder is set. An explicit
				// status filter replaces this rule. The status value is taken from the enum name,
				// not from user input.
				if (Convert.ToBoolean(directChargeSearchCriteria.IncludeClosedWorkOrder) == false && directChargeSearchCriteria.Status.Equals(string.Empty))
				{
					conditionalParameters.Append(" AND ([faster].[TLDirectChargeStatus].[Status] <> '" + DirectChargeStatus.Closed.ToString() + "')");
				}

				if (directChargeSearchCriteria.InDate.HasValue)
				{
					// DATEADD(D, 0, DATEDIFF(D, 0, x)) cuts both values to midnight, so any time
					// on the same calendar day matches.
					conditionalParameters.Append(" AND (DATEADD(D, 0, DATEDIFF(D, 0, Maint.Document.InDate)) = DATEADD(D, 0, DATEDIFF(D, 0, @p_InDate))) ");
				}

				if (directChargeSearchCriteria.AssetNumber != string.Empty)
				{
					if (directChargeSearchCriteria.ExactMatchFlag)
					{
						conditionalParameters.Append(" AND ([Asset].[Asset].[AssetNumber] = @p_AssetNumber) ");
					}
					else
					{
						conditionalParameters.Append(" AND ([Asset].[Asset].[AssetNumber] LIKE '%' + @p_AssetNumber + '%' ) ");
					}
				}

				if (directChargeSearchCriteria.MaintShopID != 0)
				{
					conditionalParameters.Append(" AND ([Maint].[Document].[MaintShopID] = @p_MaintShopID) ");
				}
			}
			else
			{
				// No search string, so the organization filter opens the WHERE. The branches below
				// go one level deeper each time a higher-ranked field is empty.
				if (directChargeSearchCriteria.AssetOrganization != string.Empty)
				{
					conditionalParameters.Append(" WHERE ([AssetOrganization] = @p_AssetOrganization) ");

					if (directChargeSearchCriteria.Status != string.Empty)
					{
						conditionalParameters.Append(" AND ([faster].[TLDirectChargeStatus].[Status] = @p_Status) ");
					}

					if (Convert.ToBoolean(directChargeSearchCriteria.IncludeClosedWorkOrder) == false && directChargeSearchCriteria.Status.Equals(string.Empty))
					{
						conditionalParameters.Append(" AND ([faster].[TLDirectChargeStatus].[Status] <> '" + DirectChargeStatus.Closed.ToString() + "')");
					}

					if (directChargeSearchCriteria.InDate.HasValue)
					{
						conditionalParameters.Append(" AND (DATEADD(D, 0, DATEDIFF(D, 0, Maint.Document.InDate)) = DATEADD(D, 0, DATEDIFF(D, 0, @p_InDate))) ");
					}

					if (directChargeSearchCriteria.AssetNumber != string.Empty)
					{
						if (directChargeSearchCriteria.ExactMatchFlag)
						{
							conditionalParameters.Append(" AND ([Asset].[Asset].[AssetNumber] = @p_AssetNumber) ");
						}
						else
						{
							conditionalParameters.Append(" AND ([Asset].[Asset].[AssetNumber] LIKE '%' + @p_AssetNumber + '%' ) ");
						}
					}

					if (directChargeSearchCriteria.MaintShopID != 0)
					{
						conditionalParameters.Append(" AND ([Maint].[Document].[MaintShopID] = @p_MaintShopID) ");
					}
				}
				else
				{
					// An explicit status is present, so this branch adds no closed-status
					// exclusion.
					if (directChargeSearchCriteria.Status != string.Empty)
					{
						conditionalParameters.Append(" WHERE ([faster].[TLDirectChargeStatus].[Status] = @p_Status) ");

						if (directChargeSearchCriteria.InDate.HasValue)
						{
							conditionalParameters.Append(" AND (DATEADD(D, 0, DATEDIFF(D, 0, Maint.Document.InDate)) = DATEADD(D, 0, DATEDIFF(D, 0, @p_InDate))) ");
						}

						if (directChargeSearchCriteria.AssetNumber != string.Empty)
						{
							if (directChargeSearchCriteria.ExactMatchFlag)
							{
								conditionalParameters.Append(" AND ([Asset].[Asset].[AssetNumber] = @p_AssetNumber) ");
							}
							else
							{
								conditionalParameters.Append(" AND ([Asset].[Asset].[AssetNumber] LIKE '%' + @p_AssetNumber + '%' ) ");
							}
						}

						if (directChargeSearchCriteria.MaintShopID != 0)
						{
							conditionalParameters.Append(" AND ([Maint].[Document].[MaintShopID] = @p_MaintShopID) ");
						}
					}
					else
					{
						// From here on, Status is known to be empty, so the closed-status
						// exclusion depends only on IncludeClosedWorkOrder.
						if (directChargeSearchCriteria.InDate.HasValue)
						{
							conditionalParameters.Append(" WHERE (DATEADD(D, 0, DATEDIFF(D, 0, Maint.Document.InDate)) = DATEADD(D, 0, DATEDIFF(D, 0, @p_InDate))) ");

							if (directChargeSearchCriteria.AssetNumber != string.Empty)
							{
								if (directChargeSearchCriteria.ExactMatchFlag)
								{
									conditionalParameters.Append(" AND ([Asset].[Asset].[AssetNumber] = @p_AssetNumber) ");
								}
								else
								{
									conditionalParameters.Append(" AND ([Asset].[Asset].[AssetNumber] LIKE '%' + @p_AssetNumber + '%' ) ");
								}
							}

							if (directChargeSearchCriteria.MaintShopID != 0)
							{
								conditionalParameters.Append(" AND ([Maint].[Document].[MaintShopID] = @p_MaintShopID) ");
							}

							if (Convert.ToBoolean(directChargeSearchCriteria.IncludeClosedWorkOrder) == false)
							{
								conditionalParameters.Append(" AND ([faster].[TLDirectChargeStatus].[Status] <> '" + DirectChargeStatus.Closed.ToString() + "')");
							}
						}
						else
						{
							// The asset number opens the WHERE, using equality or LIKE according
							// to the match flag.
							if (directChargeSearchCriteria.AssetNumber != string.Empty)
							{
								if (directChargeSearchCriteria.ExactMatchFlag)
								{
									conditionalParameters.Append(" WHERE ([Asset].[Asset].[AssetNumber] = @p_AssetNumber) ");
								}
								else
								{
									conditionalParameters.Append(" WHERE ([Asset].[Asset].[AssetNumber] LIKE '%' + @p_AssetNumber + '%' ) ");
								}

								if (directChargeSearchCriteria.MaintShopID != 0)
								{
									conditionalParameters.Append(" AND ([Maint].[Document].[MaintShopID] = @p_MaintShopID) ");
								}

								if (Convert.ToBoolean(directChargeSearchCriteria.IncludeClosedWorkOrder) == false)
								{
									conditionalParameters.Append(" AND ([faster].[TLDirectChargeStatus].[Status] <> '" + DirectChargeStatus.Closed.ToString() + "')");
								}
							}
							else
							{
								if (directChargeSearchCriteria.MaintShopID != 0)
								{
									conditionalParameters.Append(" WHERE ([Maint].[Document].[MaintShopID] = @p_MaintShopID) ");

									if (Convert.ToBoolean(directChargeSearchCriteria.IncludeClosedWorkOrder) == false)
									{
										conditionalParameters.Append(" AND ([faster].[TLDirectChargeStatus].[Status] <> '" + DirectChargeStatus.Closed.ToString() + "')");
									}
								}
								else
								{
									// With every filter field empty, the only possible condition
									// is the closed-status exclusion.
									if (Convert.ToBoolean(directChargeSearchCriteria.IncludeClosedWorkOrder) == false)
									{
										conditionalParameters.Append(" WHERE ([faster].[TLDirectChargeStatus].[Status] <> '" + DirectChargeStatus.Closed.ToString() + "')");
									}
								}
							}
						}
					}
				}
			}
			// Returns an empty string or text that starts with " WHERE". Callers rely on that
			// leading keyword when they decide whether to append AND or WHERE.
			return conditionalParameters.ToString();
		}

		#endregion
	}

	#endregion
}
