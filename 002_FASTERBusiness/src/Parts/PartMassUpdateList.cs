/*
 * Applies one mass change to a list of parts and returns every listed part as a PartMassUpdate
 * row. UpdateParts wraps its arguments in an UpdatePartsCommand and runs it through the data
 * portal. DataPortal_Execute builds one T-SQL batch with GetSearchQuery, which calls GetParameters
 * for the joins and the WHERE text, binds values with SetParameters, and reads each result row
 * into the command's list. The SQL text and the bound parameters must name the same @p_ variables,
 * and both are chosen from the first entry of the field id list. The batch records touched part
 * IDs in a temp table and flags them in the returned rows.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Business.Part;
using Csla.Core;

namespace FASTER.Business.Parts
{
	/// <summary>
	/// Editable collection of <see cref="FASTER.Business.Part.PartMassUpdate"/> items returned by a parts mass update.
	/// </summary>
	[Serializable]
	public class PartMassUpdateList : BusinessListBase<PartMassUpdateList, FASTER.Business.Part.PartMassUpdate>
	{
		/// <summary>
		/// Private so callers go through New or UpdateParts. CSLA can still create the list through
		/// the data portal, and the nested UpdatePartsCommand calls this constructor directly for
		/// its result list.
		/// </summary>
		private PartMassUpdateList()
		{
		}

		#region Collection Business Methods

		/// <summary>
		/// Creates a new <see cref="PartMassUpdateList"/> collection.
		/// </summary>
		/// <returns>A reference to the created <see cref="PartMassUpdateList"/> collection.</returns>
		public static PartMassUpdateList New()
		{
			// Creation goes through the CSLA data portal, which builds the instance itself, so
			// callers never use the private constructor.
			return DataPortal.Create<PartMassUpdateList>();
		}

		#endregion

		#region Factory Methods
		/// <summary>
		/// partIDList is a comma-separated list of part IDs that the SQL splits with
		/// fx_Split_Inline. fieldIDList and fieldValueList are split on commas, but only their
		/// first entries drive the change, so a new value is cut at its first comma.
		/// currentFieldValueList holds the old values, separated by
		/// StringResources.MassUpdateFieldSeparator. advanceFilterQuery, when given, must contain
		/// "WHERE ". isDelete makes the statement a DELETE, and only the PartSubstituteID and
		/// PartUsage cases give that keyword a table name without a SET clause.
		/// </summary>
		public static PartMassUpdateList UpdateParts(string partIDList, string fieldIDList, string fieldValueList, string currentFieldValueList, string advanceFilterQuery, string advanceFilterParameters, bool isDelete)
		{
			// The result list is read from the command that Execute returns, after
			// DataPortal_Execute has filled it. Errors from running the SQL arrive as
			// DataPortalException. Errors from converting values in SetParameters arrive as the
			// conversion exception itself.
			return DeadlockRetryDataPortal.Execute(new UpdatePartsCommand(partIDList, fieldIDList, fieldValueList,currentFieldValueList, advanceFilterQuery, advanceFilterParameters, isDelete)).PartMassUpdateList;
		}
		#endregion

		#region Command Business Methods
		/// <summary>
		/// Serializable because the CSLA data portal moves the command, with its inputs and its
		/// filled result list, between caller and data access.
		/// </summary>
		[Serializable]
		public class UpdatePartsCommand : CommandBase<UpdatePartsCommand>
		{
			/// <summary>
			/// Separator for the current-values list and for the name, type and value parts of each
			/// advanced filter parameter. Its text comes from resources. Splitting with
			/// StringSplitOptions.None keeps empty entries, so each value stays at its position,
			/// including a blank current value at index 0.
			/// </summary>
			private readonly string[] fieldSeparator = new string[] { StringResources.MassUpdateFieldSeparator };
			/// <summary>
			/// Created with the command, so the property never returns null even when no rows come
			/// back. DataPortal_Execute appends one PartMassUpdate per result row. Creating it here
			/// uses the list's private constructor, which the nested class can reach.
			/// </summary>
			private PartMassUpdateList _partMassUpdateList = new PartMassUpdateList();

			#region Business Properties
			private string _partIDList;
			public string PartIDList
			{
				get
				{
					return _partIDList;
				}
			}

			/// <summary>
			/// Comma-separated new values; only index 0 is read. SetParameters converts it per
			/// field with Convert. Numeric fields therefore need text that Convert.ToDecimal or
			/// Convert.ToInt32 accepts under the current culture, and boolean fields need "true" or
			/// "false".
			/// </summary>
			private string _fieldValueList;
			public string FieldValueList
			{
				get
				{
					return _fieldValueList;
				}
			}

			/// <summary>
			/// Comma-separated field ids. SetParameters, GetSearchQuery and GetParameters each
			/// parse the first entry as an integer and switch on it against the Fields values, so
			/// all three make the same choice.
			/// </summary>
			private string _fieldIDList;
			public string FieldIDList
			{
				get
				{
					return _fieldIDList;
				}
			}

            private string _currentFieldIDList;
            public string CurrentFieldIDList
            {
                get
                {
                    return _currentFieldIDList;
                }
            }

            /// <summary>
            /// Switches GetSearchQuery from UPDATE to DELETE. For PartSubstituteID it makes
            /// SetParameters bind null as the new value, and for PartUsage it makes SetParameters
            /// leave the new value out.
            /// </summary>
            private bool _isDelete;
			public bool IsDelete
			{
				get 
				{
					return _isDelete; 
				}
			}

			/// <summary>
			/// Optional SQL fragment made of joins followed by a WHERE clause. GetSearchQuery
			/// splits it at "WHERE ": the joins go before the condition, and the WHERE text starts
			/// the condition.
			/// </summary>
			private string _advanceFilterQuery;
			public string AdvanceFilterQuery
			{
				get
				{
					return _advanceFilterQuery;
				}
			}

			/// <summary>
			/// Optional extra parameters for the advanced filter. Entries are separated by commas,
			/// and each entry holds a name, a DbType name and a value separated by fieldSeparator.
			/// </summary>
			private string _advanceFilterParameters;
			public string AdvanceFilterParameters
			{
				get
				{
					return _advanceFilterParameters;
				}
			}

			/// <summary>
			/// The list filled by DataPortal_Execute; UpdateParts returns it to the caller.
			/// </summary>
			public PartMassUpdateList PartMassUpdateList
			{
				get
				{
					return _partMassUpdateList;
				}
			}
			#endregion


			/// <summary>
			/// Only stores the inputs, with currentFieldValueList kept in _currentFieldIDList. No
			/// SQL is built or run until the data portal calls DataPortal_Execute.
			/// </summary>
			public UpdatePartsCommand(string partIDList, string fieldIDList, string fieldValueList, string currentFieldValueList, string advanceFilterQuery, string advanceFilterParameters, bool isDelete)
            {
				_fieldIDList = fieldIDList;
                _partIDList = partIDList;
				_fieldValueList = fieldValueList;
                _currentFieldIDList = currentFieldValueList;
                _advanceFilterQuery = advanceFilterQuery;
				_advanceFilterParameters = advanceFilterParameters;
				_isDelete = isDelete;
			}

			#region Data Access

			protected override void DataPortal_Execute()
			{
                // Nested using blocks dispose the reader, then the command, then the connection
                // manager, including when the catch rethrows.
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(CommandType.Text, GetSearchQuery()))
                    {
                        // Values are converted and bound here. A malformed number or boolean
                        // raises a FormatException before anything reaches the database, so
                        // nothing has been changed at that point.
                        SetParameters(ctx, cmd);

                        try
                        {
                            // The whole batch runs in this one call: temp tables, the UPDATE or
                            // DELETE, and the result SELECT. The rows read here are those of
                            // SELECT * FROM #TempPartsMassUpdateSearch.
                            using (var nullableDataReader = new NullableDataReader(cmd.ExecuteReader(true)))
                            {
                                while (nullableDataReader.Read())
                                {
                                    // One PartMassUpdate per row, built from the current reader
                                    // row. Listed parts the WHERE rejected are added too, with
                                    // IsUpdatedPart = 0.
                                    _partMassUpdateList.Add(new Part.PartMassUpdate(nullableDataReader));
                                }
                            }
                        }
                        catch
                        {
                            // Any failure while executing or reading becomes a DataPortalException
                            // carrying the PartsMassUpdateListUpdate resource text and this
                            // command.
                            throw new DataPortalException(ExceptionResources.PartsMassUpdateListUpdate, this);
                        }
                    }
                }
            }
            #endregion

            #region Parameter
            private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
			{
                int fieldTypeInt = 0;
                // A default of one blank entry keeps index 0 valid when a list is null. A blank
                // field id fails int.TryParse, so no field parameter is added.
                string[] fieldIDs = new string[] { " " };
                if (FieldIDList != null)
                {
                    fieldIDs = FieldIDList.Split(',');
                }

                string[] fieldValues = new string[] { " " };
                if (FieldValueList != null)
                {
                    fieldValues = FieldValueList.Split(',');
                }

                // Current values are split on fieldSeparator, not on commas, so one current entry
                // may itself hold a comma list. PartStatus and the two DateCycleID fields pass
                // such a list to SQL unchanged.
                string[] currentFieldValues = new string[] { " " };
                if (CurrentFieldIDList != null)
                {
                    currentFieldValues = CurrentFieldIDList.Split(fieldSeparator, StringSplitOptions.None);
                }

                // i stays 0 throughout, so only the first field id, value and current value are
                // ever bound.
                int i = 0;
                // Advanced parameters are added before, and apart from, the field case. Example:
                // an entry "@Status", "int32", "7" separated by fieldSeparator becomes a parameter
                // @Status of DbType Int32 with value "7". The type name is matched ignoring case.
                // An entry with fewer than three parts throws IndexOutOfRangeException, and an
                // unknown type name makes Enum.Parse throw ArgumentException.
                if (!string.IsNullOrEmpty(AdvanceFilterParameters))
                {
                    foreach (string s in AdvanceFilterParameters.Split(','))
                    {
                        string[] parameterArray = s.Split(fieldSeparator, StringSplitOptions.None);
                        DbType parameterType = (DbType)Enum.Parse(typeof(DbType), parameterArray[1], true);
                        cmd.Parameters.Add(ctx.CreateParameter(parameterArray[0], parameterType, parameterArray[2]));
                    }
                }

                // Parts Mass Update
                if (int.TryParse(fieldIDs[i], out fieldTypeInt))
                {
                    switch (fieldTypeInt)
                    {
                        // Text fields such as this one bind an empty new value as null, so
                        // clearing the field stores null. The current value is bound only when it
                        // is not blank after trimming. For a blank one, GetParameters tests the
                        // column for '' or NULL and never names @p_CurrentBinLocation.
                        case (int)Fields.BinLocation:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_BinLocation", String.IsNullOrEmpty(fieldValues[i]) ? null : fieldValues[i]));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentBinLocation", currentFieldValues[i]));
                            break;

                        case (int)Fields.AlternateLocation:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AlternateLocation", String.IsNullOrEmpty(fieldValues[i]) ? null : fieldValues[i]));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAlternateLocation", currentFieldValues[i]));
                            break;

                        // Stock levels are converted with Convert.ToDecimal under the current
                        // culture; an empty new value throws FormatException. GetParameters also
                        // uses the new value in its AutoOrder rule, comparing it with the row's
                        // LowLevel and ReorderPoint.
                        case (int)Fields.HighLevel:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_HighLevel", Convert.ToDecimal(fieldValues[i])));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentHighLevel", Convert.ToDecimal(currentFieldValues[i])));
                            break;

                        case (int)Fields.LowLevel:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_LowLevel", Convert.ToDecimal(fieldValues[i])));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentLowLevel", Convert.ToDecimal(currentFieldValues[i])));
                            break;

                        case (int)Fields.ReorderPoint:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ReorderPoint", Convert.ToDecimal(fieldValues[i])));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentReorderPoint", Convert.ToDecimal(currentFieldValues[i])));
                            break;

                        // An empty new value binds null and also binds
                        // @p_OrderLeadTimeDateCycleIDVal as null. GetSearchQuery adds SET
                        // OrderLeadTimeDateCycleID under the same empty test, so clearing the lead
                        // time also clears its cycle, and the extra name is bound only when it
                        // appears in the text.
                        case (int)Fields.OrderLeadTime:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLeadTime", String.IsNullOrEmpty(fieldValues[i]) ? null : (object)Convert.ToInt32(fieldValues[i])));
                            if (String.IsNullOrEmpty(fieldValues[i]))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLeadTimeDateCycleIDVal", null));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentOrderLeadTime", Convert.ToInt32(currentFieldValues[i])));
                            break;

                        // Same pairing as OrderLeadTime: an empty value clears MeanTimeFailure
                        // and, through @p_MeanTimeFailureDateCycleIDVal, its date cycle id.
                        case (int)Fields.MeanTimeFailure:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_MeanTimeFailure", String.IsNullOrEmpty(fieldValues[i]) ? null : (object)Convert.ToInt32(fieldValues[i])));
                            if (String.IsNullOrEmpty(fieldValues[i]))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_MeanTimeFailureDateCycleIDVal", null));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentMeanTimeFailure", Convert.ToInt32(currentFieldValues[i])));
                            break;

                        // MarkUp is given as a percentage and bound as a fraction. A new value
                        // "15" binds 0.15. A current value "12.5" binds 0.125 for comparison with
                        // the stored MarkUp.
                        case (int)Fields.MarkUp:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_MarkUp", Convert.ToDecimal(fieldValues[i]) / 100));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentMarkUp", Convert.ToDecimal(currentFieldValues[i]) / 100));
                            break;

                        case (int)Fields.MarkupBy:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_MarkupBy", Convert.ToInt32(fieldValues[i])));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentMarkupBy", Convert.ToInt32(currentFieldValues[i])));
                            break;

                        // This check skips the current value only when it is exactly empty,
                        // without trimming.
                        case (int)Fields.WarrantyDateLength:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyDateLength", Convert.ToInt32(fieldValues[i])));
                            if (i < currentFieldValues.Length && currentFieldValues[i] != string.Empty)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentWarrantyDateLength", Convert.ToInt32(currentFieldValues[i])));
                            break;

                        case (int)Fields.WarrantyMeterLength:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyMeterLength", Convert.ToInt32(fieldValues[i])));
                            if (i < currentFieldValues.Length && currentFieldValues[i] != string.Empty)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentWarrantyMeterLength", Convert.ToInt32(currentFieldValues[i])));
                            break;

                        // The current value is bound whenever an entry exists, even an empty one,
                        // because GetParameters compares PartCustomSpecName with
                        // @p_CurrentPartCustomSpecName without a blank case.
                        case (int)Fields.PartCustomSpecName:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecName", fieldValues[i]));
                            if (i < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentPartCustomSpecName", currentFieldValues[i]));
                            break;

                        case (int)Fields.PartCustomSpecNumber:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecNumber", fieldValues[i]));
                            if (i < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentPartCustomSpecNumber", currentFieldValues[i]));
                            break;

                        case (int)Fields.PartCustomSpecDesc:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecDesc", fieldValues[i]));
                            if (i < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentPartCustomSpecDesc", currentFieldValues[i]));
                            break;

                        // An empty new quantity binds decimal.Zero rather than null. For a blank
                        // current quantity, GetParameters treats 0.00000 and NULL alike.
                        case (int)Fields.PartCustomSpecQty:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecQty", String.IsNullOrEmpty(fieldValues[i]) ? decimal.Zero : Convert.ToDecimal(fieldValues[i])));
                            if (i < currentFieldValues.Length && currentFieldValues[i] != string.Empty)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentPartCustomSpecQty", Convert.ToDecimal(currentFieldValues[i])));
                            break;

                        // The current substitute is bound first. In delete mode
                        // @p_PartSubstituteID is still added, as null, because the NOT EXISTS test
                        // in GetParameters names it in both modes.
                        case (int)Fields.PartSubstituteID:
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentPartSubstituteID", Convert.ToInt32(currentFieldValues[i])));
                            if (!IsDelete)
                            {
                                cmd.Parameters.Add(ctx.CreateParameter("@p_PartSubstituteID", Convert.ToInt32(fieldValues[i])));
                            }
                            else
                            {
                                cmd.Parameters.Add(ctx.CreateParameter("@p_PartSubstituteID", null));
                            }
                            break;

                        // Only the new part number is bound; no current value is added for this
                        // field.
                        case (int)Fields.PartNumber:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", fieldValues[i]));
                            break;

                        // The current statuses are bound as one string, because GetParameters
                        // splits @p_CurrentPartStatus on commas and tests membership with IN.
                        case (int)Fields.PartStatus:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PartStatus", fieldValues[i]));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentPartStatus", currentFieldValues[i]));
                            break;

                        // Integer ids such as stock type, part type, unit ids and meter type use
                        // Convert.ToInt32, so an empty new value throws FormatException rather
                        // than binding null.
                        case (int)Fields.PartStockTypeID:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PartStockTypeID", Convert.ToInt32(fieldValues[i])));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentPartStockTypeID", Convert.ToInt32(currentFieldValues[i])));
                            break;

                        case (int)Fields.PartCategory:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategory", String.IsNullOrEmpty(fieldValues[i]) ? null : fieldValues[i]));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentPartCategory", currentFieldValues[i]));
                            break;

                        case (int)Fields.PartTypeID:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeID", Convert.ToInt32(fieldValues[i])));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentPartTypeID", Convert.ToInt32(currentFieldValues[i])));
                            break;

                        // An empty new vendor binds null, so the vendor can be cleared. A blank
                        // current vendor maps to the '' or NULL test in GetParameters.
                        case (int)Fields.VendorID:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", String.IsNullOrEmpty(fieldValues[i]) ? null : (object)Convert.ToInt32(fieldValues[i])));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentVendorID", Convert.ToInt32(currentFieldValues[i])));
                            break;

                        // The current usage is bound whenever an entry exists, because the WHERE
                        // always compares PartUsage with it. The new usage is bound only for an
                        // update, because the delete text has no SET clause.
                        case (int)Fields.PartUsage:
                            if (i < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentPartUsage", currentFieldValues[i]));
                            if (!IsDelete)
                            {
                                cmd.Parameters.Add(ctx.CreateParameter("@p_PartUsage", fieldValues[i]));
                            }
                            break;

                        // The current DateCycleID is bound as the raw string, and only when it is
                        // not exactly empty.
                        case (int)Fields.DateCycleID:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", Convert.ToInt32(fieldValues[i])));
                            if (i < currentFieldValues.Length && currentFieldValues[i] != string.Empty)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentDateCycleID", currentFieldValues[i]));
                            break;

                        // An empty new cycle id binds null and also binds @p_OrderLeadTimeVal as
                        // null, so OrderLeadTime is cleared together with its cycle. The current
                        // value stays a string because GetParameters passes it to
                        // Report.SplitItemString and tests it with IN, so it may list several ids.
                        case (int)Fields.OrderLeadTimeDateCycleID:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLeadTimeDateCycleID", String.IsNullOrEmpty(fieldValues[i]) ? null : (object)Convert.ToInt32(fieldValues[i])));
                            if (String.IsNullOrEmpty(fieldValues[i]))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLeadTimeVal", null));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentOrderLeadTimeDateCycleID", currentFieldValues[i]));
                            break;

                        // Same pattern as OrderLeadTimeDateCycleID, clearing MeanTimeFailure
                        // through @p_MeanTimeFailureVal.
                        case (int)Fields.MeanTimeFailureDateCycleID:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_MeanTimeFailureDateCycleID", String.IsNullOrEmpty(fieldValues[i]) ? null : (object)Convert.ToInt32(fieldValues[i])));
                            if (String.IsNullOrEmpty(fieldValues[i]))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_MeanTimeFailureVal", null));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentMeanTimeFailureDateCycleID", currentFieldValues[i]));
                            break;

                        // Storeroom and its description bind only the new value. GetParameters
                        // adds no condition for either, so every listed part is targeted.
                        case (int)Fields.Storeroom:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", fieldValues[i]));
                            break;

                        case (int)Fields.StoreroomDescription:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_StoreroomDesc", fieldValues[i]));
                            break;

                        case (int)Fields.IssueUnitID:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_IssueUnitID", Convert.ToInt32(fieldValues[i])));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentIssueUnitID", Convert.ToInt32(currentFieldValues[i])));
                            break;

                        case (int)Fields.OrderUnitID:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_OrderUnitID", Convert.ToInt32(fieldValues[i])));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentOrderUnitID", Convert.ToInt32(currentFieldValues[i])));
                            break;

                        // Convert.ToBoolean accepts "true" or "false" in any letter case, with
                        // surrounding whitespace. Other text, such as "1", throws FormatException.
                        case (int)Fields.AutoOrder:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AutoOrder", Convert.ToBoolean(fieldValues[i])));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAutoOrder", Convert.ToBoolean(currentFieldValues[i])));
                            break;

                        case (int)Fields.IsTaxExempt:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_IsTaxExempt", Convert.ToBoolean(fieldValues[i])));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentIsTaxExempt", Convert.ToBoolean(currentFieldValues[i])));
                            break;

                        case (int)Fields.PartName:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PartName", fieldValues[i]));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentPartName", currentFieldValues[i]));
                            break;

                        // The current meter type is bound as the raw string, and only when it is
                        // not exactly empty.
                        case (int)Fields.MeterTypeID:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", Convert.ToInt32(fieldValues[i])));
                            if (i < currentFieldValues.Length && currentFieldValues[i] != string.Empty)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentMeterTypeID", currentFieldValues[i]));
                            break;

                        case (int)Fields.PartCustomSpecCategoryID:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecCategoryID", Convert.ToInt32(fieldValues[i])));
                            if (i < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentPartCustomSpecCategoryID", Convert.ToInt32(currentFieldValues[i])));
                            break;

                        case (int)Fields.PartCustomSpecTypeID:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecTypeID", Convert.ToInt32(fieldValues[i])));
                            if (i < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentPartCustomSpecTypeID", Convert.ToInt32(currentFieldValues[i])));
                            break;

                        // Unit multiplier is a decimal like the stock levels but is bound as
                        // given, without the division by 100 used for MarkUp.
                        case (int)Fields.UnitMultiplier:
                            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitMultiplier", Convert.ToDecimal(fieldValues[i])));
                            if (i < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[i].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentUnitMultiplier", Convert.ToDecimal(currentFieldValues[i])));
                            break;
                    }
                }                            

                // Always bound last, whatever the field. Both OUTER APPLY clauses in the built
                // text split @p_PartIDs into the P rows that restrict the change and the result.
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartIDs", _partIDList));

			}

            private string GetSearchQuery()
			{
                int fieldTypeInt = 0;
                string[] fieldIDs = new string[] { " " };
                if (FieldIDList != null)
                {
                    fieldIDs = FieldIDList.Split(',');
                }
                string[] fieldValues = new string[] { " " };
                if (FieldValueList != null)
                {
                    fieldValues = FieldValueList.Split(',');
                }
				// Created first so that either OUTPUT form has a target. It is dropped at the end
				// of the batch with the other temp tables.
				System.Text.StringBuilder query = new System.Text.StringBuilder(" CREATE TABLE #UpdatedPartIDs (PartID INT); ");
				// Only the keyword is chosen here. The switch below supplies the table name, and
				// for PartSubstituteID and PartUsage in delete mode it leaves out the SET clause.
				if (IsDelete)
				{
					query.Append(" DELETE FROM ");
				}
				else
				{
					query.Append(" UPDATE ");
				}                
                // A first field id that is not an integer skips everything below, and the method
                // returns only the CREATE TABLE and the UPDATE or DELETE keyword.
                if (int.TryParse(fieldIDs[0], out fieldTypeInt))
                {
                    switch (fieldTypeInt)
                    {
                        // Targets in Inventory.Part output inserted.PartID and name Inventory.Part
                        // again in FROM. The OUTER APPLY and the WHERE that follow then act on the
                        // updated table itself.
                        case (int)Fields.PartStatus:
                            query.Append(" Inventory.Part SET Inventory.Part.PartStatus = @p_PartStatus ");
                            query.Append(" OUTPUT inserted.PartID INTO #UpdatedPartIDs FROM Inventory.Part ");
                            break;

                        case (int)Fields.BinLocation:
                            query.Append(" Inventory.Part SET Inventory.Part.BinLocation = @p_BinLocation ");
                            query.Append(" OUTPUT inserted.PartID INTO #UpdatedPartIDs FROM Inventory.Part ");
                            break;

                        case (int)Fields.AlternateLocation:
                            query.Append(" Inventory.Part SET Inventory.Part.AlternateLocation = @p_AlternateLocation ");
                            query.Append(" OUTPUT inserted.PartID INTO #UpdatedPartIDs FROM Inventory.Part ");
                            break;

                        case (int)Fields.PartName:
                            query.Append(" Inventory.Part SET Inventory.Part.PartName = @p_PartName ");
                            query.Append(" OUTPUT inserted.PartID INTO #UpdatedPartIDs FROM Inventory.Part ");
                            break;

                        case (int)Fields.PartNumber:
                            query.Append(" Inventory.Part SET Inventory.Part.PartNumber = @p_PartNumber ");
                            query.Append(" OUTPUT inserted.PartID INTO #UpdatedPartIDs FROM Inventory.Part ");
                            break;

                        // Fields in child tables name only the child table here. GetParameters
                        // later joins that table to Inventory.Part by PartID, and SQL Server binds
                        // the UPDATE target to that joined instance, so only rows belonging to the
                        // listed, matching parts change.
                        case (int)Fields.HighLevel:
                            query.Append(" Inventory.PartStockSetting SET Inventory.PartStockSetting.HighLevel = @p_HighLevel ");
                            break;

                        case (int)Fields.LowLevel:
                            query.Append(" Inventory.PartStockSetting SET Inventory.PartStockSetting.LowLevel = @p_LowLevel ");
                            break;

                        case (int)Fields.ReorderPoint:
                            query.Append(" Inventory.PartStockSetting SET Inventory.PartStockSetting.ReorderPoint = @p_ReorderPoint ");
                            break;

                        case (int)Fields.OrderLeadTime:
                            query.Append(" Inventory.PartStockSetting SET Inventory.PartStockSetting.OrderLeadTime = @p_OrderLeadTime ");
                            // The extra SET is added under the same empty-value test that
                            // SetParameters uses to bind @p_OrderLeadTimeDateCycleIDVal, so the
                            // name appears in the text only when it is bound.
                            if (string.IsNullOrEmpty(fieldValues[0].ToString()))
                                query.Append(" ,Inventory.PartStockSetting.OrderLeadTimeDateCycleID = @p_OrderLeadTimeDateCycleIDVal ");
                            break;

                        case (int)Fields.MeanTimeFailure:
                            query.Append(" Inventory.PartStockSetting SET Inventory.PartStockSetting.MeanTimeFailure = @p_MeanTimeFailure ");
                            // Same paired SET for MeanTimeFailure, keyed to
                            // @p_MeanTimeFailureDateCycleIDVal.
                            if (string.IsNullOrEmpty(fieldValues[0].ToString()))
                                query.Append(" ,Inventory.PartStockSetting.MeanTimeFailureDateCycleID = @p_MeanTimeFailureDateCycleIDVal ");
                            break;

                        case (int)Fields.MarkUp:
                            query.Append(" Inventory.PartPriceSetting SET Inventory.PartPriceSetting.MarkUp = @p_MarkUp ");
                            break;

                        case (int)Fields.MarkupBy:
                            query.Append(" Inventory.PartPriceSetting SET Inventory.PartPriceSetting.MarkupBy = @p_MarkupBy ");
                            break;

                        case (int)Fields.WarrantyDateLength:
                            query.Append(" Inventory.PartWarrantyDateCycle SET Inventory.PartWarrantyDateCycle.WarrantyDateCycleLength = @p_WarrantyDateLength ");
                            break;

                        case (int)Fields.WarrantyMeterLength:
                            query.Append(" Inventory.PartWarrantyMeterCycle SET Inventory.PartWarrantyMeterCycle.WarrantyMeterCycleLength = @p_WarrantyMeterLength ");
                            break;

                        case (int)Fields.DateCycleID:
                            query.Append(" Inventory.PartWarrantyDateCycle SET Inventory.PartWarrantyDateCycle.DateCycleID = @p_DateCycleID ");
                            break;

                        case (int)Fields.MeterTypeID:
                            query.Append(" Inventory.PartWarrantyMeterCycle SET Inventory.PartWarrantyMeterCycle.MeterTypeID = @p_MeterTypeID ");
                            break;

                        case (int)Fields.PartCustomSpecName:
                            query.Append(" Inventory.PartCustomSpec SET Inventory.PartCustomSpec.PartCustomSpecName = @p_PartCustomSpecName ");
                            break;

                        case (int)Fields.PartCustomSpecNumber:
                            query.Append(" Inventory.PartCustomSpec SET Inventory.PartCustomSpec.PartCustomSpecNumber = @p_PartCustomSpecNumber ");
                            break;

                        case (int)Fields.PartCustomSpecDesc:
                            query.Append(" Inventory.PartCustomSpec SET Inventory.PartCustomSpec.PartCustomSpecDesc = @p_PartCustomSpecDesc ");
                            break;

                        case (int)Fields.PartCustomSpecQty:
                            query.Append(" Inventory.PartCustomSpec SET Inventory.PartCustomSpec.PartCustomSpecQty = @p_PartCustomSpecQty ");
                            break;

                        // In delete mode only the table name follows DELETE FROM, giving DELETE
                        // FROM Inventory.PartSubstitute OUTPUT ... FROM Inventory.Part joined on
                        // PartID. Otherwise the substitute id is rewritten in place.
                        case (int)Fields.PartSubstituteID:
                            if (IsDelete)
                                query.Append(" Inventory.PartSubstitute ");
                            else
                                query.Append(" Inventory.PartSubstitute SET PartSubstituteID = @p_PartSubstituteID ");
                            break;

                        case (int)Fields.PartStockTypeID:
                            query.Append(" Inventory.Part SET Inventory.Part.PartStockTypeID = @p_PartStockTypeID ");
                            query.Append(" OUTPUT inserted.PartID INTO #UpdatedPartIDs FROM Inventory.Part ");
                            break;

                        case (int)Fields.PartCategory:
                            query.Append("  Inventory.Part SET Inventory.Part.PartCategory = @p_PartCategory ");
                            query.Append(" OUTPUT inserted.PartID INTO #UpdatedPartIDs FROM Inventory.Part ");
                            break;

                        case (int)Fields.PartTypeID:
                            query.Append("  Inventory.Part SET Inventory.Part.PartTypeID = @p_PartTypeID ");
                            query.Append(" OUTPUT inserted.PartID INTO #UpdatedPartIDs FROM Inventory.Part ");
                            break;

                        case (int)Fields.VendorID:
                            query.Append(" Inventory.Part SET Inventory.Part.VendorID = @p_VendorID ");
                            query.Append(" OUTPUT inserted.PartID INTO #UpdatedPartIDs FROM Inventory.Part ");
                            break;

                        // Same delete-or-update choice for PartUsage: a delete removes the
                        // matching usage rows of each listed part.
                        case (int)Fields.PartUsage:
                            if(IsDelete)
                            {
                                query.Append(" Inventory.PartUsage ");
                            }
                            else
                            {
                                query.Append(" Inventory.PartUsage SET Inventory.PartUsage.PartUsage = @p_PartUsage ");
                            }                            
                            break;

                        case (int)Fields.OrderLeadTimeDateCycleID:
                            query.Append(" Inventory.PartStockSetting SET Inventory.PartStockSetting.OrderLeadTimeDateCycleID = @p_OrderLeadTimeDateCycleID ");
                            // The paired SET of OrderLeadTime to @p_OrderLeadTimeVal follows the
                            // same empty test that SetParameters uses to bind it.
                            if (string.IsNullOrEmpty(fieldValues[0].ToString()))
                                query.Append(" ,Inventory.PartStockSetting.OrderLeadTime = @p_OrderLeadTimeVal ");
                            break;

                        case (int)Fields.MeanTimeFailureDateCycleID:
                            query.Append(" Inventory.PartStockSetting SET Inventory.PartStockSetting.MeanTimeFailureDateCycleID = @p_MeanTimeFailureDateCycleID ");
                            if (string.IsNullOrEmpty(fieldValues[0].ToString()))
                                query.Append(" ,Inventory.PartStockSetting.MeanTimeFailure = @p_MeanTimeFailureVal ");
                            break;

                        case (int)Fields.StoreroomDescription:
                            query.Append(" Inventory.Part SET Inventory.Part.StoreroomDesc = @p_StoreroomDesc ");
                            query.Append(" OUTPUT inserted.PartID INTO #UpdatedPartIDs FROM Inventory.Part ");
                            break;

                        case (int)Fields.OrderUnitID:
                            query.Append(" Inventory.PartPriceSetting SET Inventory.PartPriceSetting.UnitOfOrder = @p_OrderUnitID ");
                            break;

                        case (int)Fields.IssueUnitID:
                            query.Append(" Inventory.PartPriceSetting SET Inventory.PartPriceSetting.UnitOfIssue = @p_IssueUnitID ");
                            break;

                        case (int)Fields.UnitMultiplier:
                            query.Append(" Inventory.PartPriceSetting SET Inventory.PartPriceSetting.UnitMultiplier = @p_UnitMultiplier ");
                            break;

                        case (int)Fields.AutoOrder:
                            query.Append(" Inventory.PartStockSetting SET Inventory.PartStockSetting.AutoOrder = @p_AutoOrder ");
                            break;

                        case (int)Fields.IsTaxExempt:
                            query.Append(" Inventory.PartPriceSetting SET Inventory.PartPriceSetting.IsTaxExempt = @p_IsTaxExempt ");
                            break;

                        case (int)Fields.PartCustomSpecCategoryID:
                            query.Append(" Inventory.PartCustomSpec SET Inventory.PartCustomSpec.PartCustomSpecCategoryID = @p_PartCustomSpecCategoryID ");
                            break;

                        // Storeroom updates Inventory.Part but adds no OUTPUT clause here, so the
                        // check below supplies OUTPUT Inventory.Part.PartID for it.
                        case (int)Fields.Storeroom:
                            query.Append(" Inventory.Part SET Inventory.Part.Storeroom = @p_Storeroom ");
                            break;

                        case (int)Fields.PartCustomSpecTypeID:
                            query.Append(" Inventory.PartCustomSpec SET Inventory.PartCustomSpec.PartCustomSpecTypeID = @p_PartCustomSpecTypeID ");
                            break;
                    }

                    // Child-table targets and Storeroom still need their touched IDs recorded.
                    // This adds an OUTPUT of Inventory.Part.PartID, the Part row each changed or
                    // deleted row was joined to. The Contains test keeps the clause from being
                    // written a second time for Part targets that already output inserted.PartID.
                    if (!query.ToString().Contains("OUTPUT inserted.PartID INTO #UpdatedPartIDs FROM Inventory.Part") && !query.ToString().Contains("OUTPUT Inventory.Part.PartID INTO #UpdatedPartIDs FROM Inventory.Part"))
                    {
                        query.Append(" OUTPUT Inventory.Part.PartID INTO #UpdatedPartIDs FROM Inventory.Part ");
                    }

                    // Splits @p_PartIDs into rows P. The condition later ends with
                    // Inventory.Part.PartID = P.Value, which limits the statement to listed parts.
                    // If the split yields no rows, OUTER APPLY gives a NULL P.Value, which equals
                    // no PartID.
                    query.Append(" OUTER APPLY [faster].[fx_Split_Inline](@p_PartIDs,',') P ");

                    // The filter must contain "WHERE ". Everything before the character preceding
                    // it is appended as extra joins, and the WHERE part plus " AND " starts the
                    // condition. Example: " INNER JOIN X ON X.PartID = Inventory.Part.PartID WHERE
                    // X.Flag = @f" appends the join and starts the condition with "WHERE X.Flag =
                    // @f AND ". Without "WHERE ", IndexOf returns -1 and Substring throws
                    // ArgumentOutOfRangeException.
                    if (!String.IsNullOrEmpty(AdvanceFilterQuery))
                    {
                        string advanceQuery = AdvanceFilterQuery;
                        query.Append(advanceQuery.Substring(0, advanceQuery.IndexOf("WHERE ") - 1));
                        string advanceParamList = advanceQuery.Substring(advanceQuery.IndexOf("WHERE ")) + " AND ";
                        // The filter's joins are already in query here, so the Contains guards in
                        // GetParameters see them and do not join the same table again.
                        GetParameters(advanceParamList, ref query);
                    }
                    else
                    {
                        // Without a filter, the condition starts at a plain WHERE.
                        GetParameters(" WHERE ", ref query);
                    }

                    // Closes the fragment that every GetParameters case ends with,
                    // "Inventory.Part.PartID", into a comparison with the split part id.
                    query.Append(" = P.Value");
                    // After the change, on-hand quantity per part is summed from transactions with
                    // InOutStatus = 1. Parts with no such rows get no row here, so the later LEFT
                    // JOIN gives them a NULL AvailableQty.
                    query.Append(" SELECT Inventory.[Transaction].PartID, ISNULL(SUM(Inventory.[Transaction].QtyLeft), 0) AS AvailableQty INTO #TempInventoryPartTable FROM Inventory.[Transaction] WHERE Inventory.[Transaction].InOutStatus = 1 GROUP BY Inventory.[Transaction].PartID;");
                    query.Append(" DECLARE @CostingMethod INT");
                    // The costing mode is read once from faster.ApplicationSettings; it chooses
                    // which transaction supplies UnitPrice below.
                    query.Append(" SET @CostingMethod = (SELECT Value FROM faster.ApplicationSettings WHERE Setting = 'CostingMethod')");
                    // UnitPrice depends on @CostingMethod. When it is 3, UnitPrice is the UnitCost
                    // of the newest transaction (highest TransactionID) with InOutStatus 1 and
                    // InventoryTransactionTypeID 20. Otherwise it is the oldest one with
                    // InOutStatus 1 and QtyLeft > 0. With no matching transaction it is 0. This
                    // SELECT runs after the UPDATE in the same batch, so it shows the new values.
                    query.Append(" SELECT DISTINCT Inventory.Part.PartID, Inventory.Part.PartNumber, Inventory.Part.PartName, Inventory.Part.PartDesc, Inventory.Part.Storeroom, Inventory.Part.BinLocation, CASE WHEN (@CostingMethod = 3) THEN ISNULL((SELECT TOP 1 UnitCost FROM Inventory.[Transaction] WHERE ([Transaction].InOutStatus = 1 AND [Transaction].PartID = Inventory.Part.PartID AND InventoryTransactionTypeID = 20) ORDER BY TransactionID DESC) , 0) ELSE ISNULL((SELECT TOP 1 UnitCost FROM Inventory.[Transaction] WHERE ([Transaction].InOutStatus = 1 AND [Transaction].PartID = Inventory.Part.PartID AND [Transaction].QtyLeft > 0) ORDER BY TransactionID), 0) END AS UnitPrice, faster.TLStoreroom.StoreroomDesc, TempInventoryPartTable.AvailableQty ");
                    // IsUpdatedPart is 1 when the OUTPUT clause wrote the part's id into
                    // #UpdatedPartIDs, and 0 otherwise. It separates changed parts from listed
                    // parts the condition rejected.
                    query.Append(" , faster.TLUnit.UnitMeasure ,Inventory.PartStockSetting.OrderLeadTime , Inventory.PartStockSetting.OrderLeadTimeDateCycleID ,Inventory.PartStockSetting.MeanTimeFailure ,Inventory.PartStockSetting.MeanTimeFailureDateCycleID, CAST ((CASE WHEN #UpdatedPartIDs.PartID IS NOT NULL THEN 1 ELSE 0 END) AS BIT) AS IsUpdatedPart ");
                    // The result covers every part in @p_PartIDs, not only updated ones. The INNER
                    // JOINs to TLStoreroom and to TLUnit through PartPriceSetting.UnitOfIssue drop
                    // any part without a matching storeroom or issue unit. DISTINCT collapses
                    // duplicate rows from the LEFT JOINs, including several #UpdatedPartIDs
                    // entries when a child-table change touched more than one row of the same
                    // part.
                    query.Append(" INTO #TempPartsMassUpdateSearch FROM Inventory.Part OUTER APPLY [faster].[fx_Split_Inline](@p_PartIDs,',') P INNER JOIN faster.TLStoreroom ON faster.TLStoreroom.Storeroom = Inventory.Part.Storeroom LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.PartPriceSetting.PartID = Inventory.Part.PartID LEFT OUTER JOIN #TempInventoryPartTable TempInventoryPartTable ON TempInventoryPartTable.PartID = Inventory.Part.PartID INNER JOIN faster.TLUnit ON faster.TLUnit.UnitID = Inventory.PartPriceSetting.UnitOfIssue LEFT OUTER JOIN Security.UserStoreroom ON Security.UserStoreroom.Storeroom = Inventory.Part.Storeroom LEFT OUTER JOIN Security.RolePermission ON (Security.RolePermission.RoleID = Security.UserStoreroom.RoleID AND Security.RolePermission.PermissionID = 80055 ) LEFT OUTER JOIN #UpdatedPartIDs ON #UpdatedPartIDs.PartID = Inventory.Part.PartID WHERE Part.PartID = P.Value ");
                    // Rows are read from the temp table before it is dropped, and these become the
                    // rows DataPortal_Execute reads.
                    query.Append(" SELECT * FROM #TempPartsMassUpdateSearch; ");
					// All three temp tables are dropped at the end, so a later batch on the same
					// session can create them again without a name clash.
					query.Append(" DROP TABLE #TempInventoryPartTable; DROP TABLE #TempPartsMassUpdateSearch; DROP TABLE #UpdatedPartIDs; ");
				}
                return query.ToString();
			}

            /// <summary>
            /// helper to build the query with parameters
            /// </summary>
            private void GetParameters(string advanceParamList, ref System.Text.StringBuilder query)
            {
                // Appends the joins that the chosen field's condition needs, then the condition
                // itself. whereQuery starts with advanceParamList, which is either " WHERE " or
                // the filter's WHERE text plus " AND ". Each case ends with "AND
                // Inventory.Part.PartID" or "Inventory.Part.PartID", which the caller finishes
                // with " = P.Value". The current value is read from index 0 of the list split on
                // fieldSeparator, the same entry SetParameters binds.
                int fieldTypeInt = 0;
                string[] fieldIDs = new string[] { " " };
                if (FieldIDList != null)
                {
                    fieldIDs = FieldIDList.Split(',');
                }
                string[] currentFieldValues = new string[] { " " };
                if (CurrentFieldIDList != null)
                {
                    currentFieldValues = CurrentFieldIDList.Split(fieldSeparator, StringSplitOptions.None);
                }
                // The condition is collected apart from query, so the joins, which go straight
                // into query, land before the WHERE text.
                System.Text.StringBuilder whereQuery = new System.Text.StringBuilder(advanceParamList);
                int i = 0;
                if (int.TryParse(fieldIDs[i].Trim(), out fieldTypeInt))
                {
                    switch (fieldTypeInt)
                    {
                        case (int)Fields.PartStatus:
                            if (!query.ToString().Contains("Inventory.Part.PartStatus"))
                            {
                                query.Append(" INNER JOIN faster.IXLATOPartStatus ON faster.IXLATOPartStatus.PartStatus = Inventory.Part.PartStatus ");
                            }

                            // These derived tables, each joined on P.Value, total per part: the
                            // available quantity with InOutStatus 1; ReturnQty less
                            // ReturnedToInventory for ReturnItemFromInventory and for
                            // ReturnPartIssue rows with ReturnStatusID 1; QtyLeft of transactions
                            // of type 21; transferred quantity of PartTransfer rows with status
                            // 21; and OrderQty on orders with delivery status 1 or 3.
                            query.Append(" LEFT JOIN (SELECT [Inventory].[Transaction].PartID,ISNULL(SUM(Inventory.[Transaction].QtyLeft), 0) AS AvailableQty FROM Inventory.[Transaction] WHERE Inventory.[Transaction].InOutStatus = 1 GROUP BY Inventory.[Transaction].PartID) AQ ON P.Value=AQ.PartID ");
                            query.Append(" LEFT JOIN (SELECT [Inventory].[ReturnItemFromInventory].PartID,ISNULL(SUM([ReturnQty] - [ReturnedToInventory]), 0) AS ReturnedToInventoryQty FROM [Inventory].[ReturnItemFromInventory] WHERE [ReturnStatusID] = 1 GROUP BY [Inventory].[ReturnItemFromInventory].PartID) RTIQ ON P.Value=RTIQ.PartID ");
                            query.Append(" LEFT JOIN (SELECT [Inventory].[ReturnPartIssue].PartID,ISNULL(SUM([ReturnQty] - [ReturnedToInventory]), 0) AS ReturnPartIssueQty FROM [Inventory].[ReturnPartIssue] WHERE [ReturnStatusID] = 1 GROUP BY [Inventory].[ReturnPartIssue].PartID) RPIQ ON P.Value=RPIQ.PartID ");
                            query.Append(" LEFT JOIN (SELECT [Inventory].[Transaction].PartID,ISNULL(SUM(QtyLeft), 0) AS FillQty FROM [Inventory].[Transaction] WHERE [InventoryTransactionTypeID] = 21 GROUP BY [Inventory].[Transaction].PartID) FQ ON P.Value=FQ.PartID ");
                            query.Append(" LEFT JOIN (SELECT [Inventory].[PartTransfer].FromPartID as PartID,ISNULL(SUM(qty), 0) AS TransferQty FROM [Inventory].[PartTransfer] WHERE [PartTransferStatusID] = 21 GROUP BY [Inventory].[PartTransfer].FromPartID) TQ ON P.Value=TQ.PartID ");
                            query.Append(" LEFT JOIN (SELECT [Inventory].[OrderLineItem].PartID, ISNULL(SUM(OrderQty), 0) AS OrderedQty FROM [Inventory].[OrderLineItem] INNER JOIN [inventory].[Order] ON [Inventory].[OrderLineItem].OrderID = [inventory].[Order].OrderID WHERE [OrderDeliveryStatusID] = 1 OR [OrderDeliveryStatusID] = 3 GROUP BY [Inventory].[OrderLineItem].PartID ) OQ ON P.Value = OQ.PartID ");
                            // Received quantity is summed only for order lines on orders with
                            // delivery status 1 or 3, the same lines counted in OrderedQty, so the
                            // difference is the quantity still expected.
                            query.Append(" LEFT JOIN (SELECT OL.PartID AS PartID, ISNULL(SUM(ReceiveQty), 0) AS ReceivedQty" +
                                         " FROM Inventory.ReceiveLineItem RL" +
                                            " INNER JOIN Inventory.OrderLineItem OL" +
                                                " ON RL.OrderLineItemID = OL.OrderLineItemID" +
                                         " WHERE OL.OrderLineItemID IN (SELECT [Inventory].[OrderLineItem].OrderLineItemID" +
																	" FROM [Inventory].[OrderLineItem] INNER JOIN [inventory].[Order] ON [Inventory].[OrderLineItem].OrderID = [inventory].[Order].OrderID" +																	
																	" WHERE [OrderDeliveryStatusID] = 1 OR [OrderDeliveryStatusID] = 3)" +
                                         " GROUP BY OL.PartID) RQ" +
                                    " ON P.Value = RQ.PartID ");  
                            // The status changes only for parts whose status is in the comma list
                            // @p_CurrentPartStatus, whose five stock totals sum to 0, and whose
                            // ordered quantity equals the received quantity. Example: stock totals
                            // all 0, ordered 5, received 5 passes; received 3 leaves 2 outstanding
                            // and excludes the part.
                            whereQuery.Append(" (Inventory.Part.PartStatus IN (SELECT VALUE FROM [faster].[fx_Split_Inline](@p_CurrentPartStatus,','))) AND ((ISNULL(AQ.AvailableQty, 0) + ISNULL(RTIQ.ReturnedToInventoryQty, 0) + ISNULL(RPIQ.ReturnPartIssueQty, 0) + ISNULL(FQ.FillQty, 0) + ISNULL(TQ.TransferQty, 0) = 0) AND (ISNULL(OQ.OrderedQty, 0) - ISNULL(RQ.ReceivedQty, 0) = 0)) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.BinLocation:
                            // A blank first current value, which SetParameters leaves unbound, is
                            // matched as '' or NULL. Otherwise the stored location must equal
                            // @p_CurrentBinLocation.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                                whereQuery.Append(" (Inventory.Part.BinLocation = '' OR Inventory.Part.BinLocation IS NULL) AND Inventory.Part.PartID ");
                            else
                                whereQuery.Append(" (Inventory.Part.BinLocation = @p_CurrentBinLocation) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.AlternateLocation:
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                                whereQuery.Append(" (Inventory.Part.AlternateLocation = '' OR Inventory.Part.AlternateLocation IS NULL) AND Inventory.Part.PartID ");
                            else
                                whereQuery.Append(" (Inventory.Part.AlternateLocation = @p_CurrentAlternateLocation) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.PartName:
                            whereQuery.Append(" (Inventory.Part.PartName = @p_CurrentPartName) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.HighLevel:
                            // The guard searches the whole statement, so a join already added by
                            // the advanced filter is reused; T-SQL rejects the same table name
                            // joined twice without aliases. Joining PartStockSetting here is also
                            // what ties the UPDATE target to the listed parts.
                            if (!query.ToString().Contains("Inventory.PartStockSetting.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                            }
                            // With AutoOrder on, the new HighLevel must exceed both the row's
                            // LowLevel and its ReorderPoint. Example: LowLevel 5 and ReorderPoint
                            // 8: a new HighLevel of 10 passes and 8 fails. With AutoOrder 0, any
                            // new value is accepted.
                            whereQuery.Append(" (Inventory.PartStockSetting.HighLevel = @p_CurrentHighLevel) AND (Inventory.PartStockSetting.AutoOrder = 0 OR (Inventory.PartStockSetting.AutoOrder = 1 AND @p_HighLevel > Inventory.PartStockSetting.LowLevel AND @p_HighLevel > Inventory.PartStockSetting.ReorderPoint)) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.LowLevel:
                            if (!query.ToString().Contains("Inventory.PartStockSetting.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                            }
                            // With AutoOrder on, the new LowLevel must be below HighLevel and at
                            // most ReorderPoint. Example: HighLevel 20 and ReorderPoint 8: a new
                            // LowLevel of 8 passes and 9 fails.
                            whereQuery.Append(" (Inventory.PartStockSetting.LowLevel = @p_CurrentLowLevel) AND (Inventory.PartStockSetting.AutoOrder = 0 OR (Inventory.PartStockSetting.AutoOrder = 1 AND @p_LowLevel < Inventory.PartStockSetting.HighLevel AND @p_LowLevel <= Inventory.PartStockSetting.ReorderPoint)) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.ReorderPoint:
                            if (!query.ToString().Contains("Inventory.PartStockSetting.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                            }
                            // With AutoOrder on, the new ReorderPoint must be below HighLevel and
                            // at least LowLevel. With LowLevel 5 and HighLevel 20, values from 5
                            // up to but not including 20 pass.
                            whereQuery.Append(" (Inventory.PartStockSetting.ReorderPoint = @p_CurrentReorderPoint) AND (Inventory.PartStockSetting.AutoOrder = 0 OR (Inventory.PartStockSetting.AutoOrder = 1 AND @p_ReorderPoint < Inventory.PartStockSetting.HighLevel AND @p_ReorderPoint >= Inventory.PartStockSetting.LowLevel)) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.OrderLeadTime:
                            if (!query.ToString().Contains("Inventory.PartStockSetting.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                            }
                            // A blank current lead time matches '' or NULL instead of the unbound
                            // @p_CurrentOrderLeadTime.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                                whereQuery.Append(" (Inventory.PartStockSetting.OrderLeadTime = '' OR Inventory.PartStockSetting.OrderLeadTime IS NULL) AND Inventory.Part.PartID ");
                            else
                                whereQuery.Append(" (Inventory.PartStockSetting.OrderLeadTime = @p_CurrentOrderLeadTime) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.MeanTimeFailure:
                            if (!query.ToString().Contains("Inventory.PartStockSetting.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                                whereQuery.Append(" (Inventory.PartStockSetting.MeanTimeFailure = '' OR Inventory.PartStockSetting.MeanTimeFailure IS NULL) AND Inventory.Part.PartID ");
                            else
                                whereQuery.Append(" (Inventory.PartStockSetting.MeanTimeFailure = @p_CurrentMeanTimeFailure) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.MarkUp:
                            // PartPriceSetting is joined once, even when an advanced filter
                            // already joined it; the UPDATE of MarkUp binds to this joined
                            // instance.
                            if (!query.ToString().Contains("Inventory.PartPriceSetting.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.PartPriceSetting.PartID = Inventory.Part.PartID ");
                            }
                            whereQuery.Append(" (Inventory.PartPriceSetting.MarkUp = @p_CurrentMarkUp) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.MarkupBy:
                            if (!query.ToString().Contains("Inventory.PartPriceSetting.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.PartPriceSetting.PartID = Inventory.Part.PartID ");
                            }
                            whereQuery.Append(" (Inventory.PartPriceSetting.MarkupBy = @p_CurrentMarkupBy) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.WarrantyDateLength:
                            // The date cycle row is reached through PartWarranty.
                            // PartWarrantyDateCycle is INNER JOINed, so parts without such a row
                            // are left out of the change.
                            if (!query.ToString().Contains("Inventory.PartWarranty.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartWarranty ON Inventory.PartWarranty.PartID = Inventory.Part.PartID  ");
                            }
                            if (!query.ToString().Contains("Inventory.PartWarrantyDateCycle.PartWarrantyID"))
                            {
                                query.Append(" INNER JOIN Inventory.PartWarrantyDateCycle ON Inventory.PartWarrantyDateCycle.PartWarrantyID = Inventory.PartWarranty.PartWarrantyID ");
                            }
                            whereQuery.Append(" (Inventory.PartWarrantyDateCycle.WarrantyDateCycleLength = @p_CurrentWarrantyDateLength) ");
                            // Skips a cycle when the same part already has a cycle with the new
                            // length for the same DateCycleID and vendor, so the change cannot
                            // create a second identical entry. Example: a part has lengths 12 and
                            // 24 on one cycle and vendor; changing 12 to 24 leaves the 12 row as
                            // it is.
                            whereQuery.Append(" AND (NOT EXISTS (SELECT * FROM Inventory.PartWarrantyDateCycle PWDC INNER JOIN Inventory.PartWarranty PW ON PW.PartWarrantyID = PWDC.PartWarrantyID WHERE PWDC.WarrantyDateCycleLength = @p_WarrantyDateLength AND PW.PartID = Inventory.Part.PartID " +
                                                                            " AND PWDC.DateCycleID = Inventory.PartWarrantyDateCycle.DateCycleID AND PW.VendorID = Inventory.PartWarranty.VendorID)) ");
                            whereQuery.Append(" AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.WarrantyMeterLength:
                            if (!query.ToString().Contains("Inventory.PartWarranty.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartWarranty ON Inventory.PartWarranty.PartID = Inventory.Part.PartID ");
                            }
                            if (!query.ToString().Contains("Inventory.PartWarrantyMeterCycle.PartWarrantyID"))
                            {
                                query.Append(" INNER JOIN Inventory.PartWarrantyMeterCycle  ON Inventory.PartWarrantyMeterCycle.PartWarrantyID = Inventory.PartWarranty.PartWarrantyID ");
                            }
                            whereQuery.Append(" (Inventory.PartWarrantyMeterCycle.WarrantyMeterCycleLength = @p_CurrentWarrantyMeterLength) ");
                            // Same guard for meter cycles, keyed by MeterTypeID and vendor instead
                            // of DateCycleID.
                            whereQuery.Append(" AND (NOT EXISTS (SELECT * FROM Inventory.PartWarrantyMeterCycle PWMC INNER JOIN Inventory.PartWarranty PW ON PW.PartWarrantyID = PWMC.PartWarrantyID WHERE PWMC.WarrantyMeterCycleLength = @p_WarrantyMeterLength AND PW.PartID = Inventory.Part.PartID " +
                                                                            " AND PWMC.MeterTypeID = Inventory.PartWarrantyMeterCycle.MeterTypeID AND PW.VendorID = Inventory.PartWarranty.VendorID)) ");
                            whereQuery.Append(" AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.PartCustomSpecName:
                            if (!query.ToString().Contains("Inventory.PartCustomSpec.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartCustomSpec ON Inventory.PartCustomSpec.PartID = Inventory.Part.PartID ");
                            }
                            whereQuery.Append(" (Inventory.PartCustomSpec.PartCustomSpecName = @p_CurrentPartCustomSpecName) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.PartCustomSpecNumber:
                            if (!query.ToString().Contains("Inventory.PartCustomSpec.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartCustomSpec ON Inventory.PartCustomSpec.PartID = Inventory.Part.PartID ");
                            }
                            // A blank current spec number matches '' or NULL; otherwise it must
                            // equal @p_CurrentPartCustomSpecNumber, which SetParameters binds in
                            // both cases.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                                whereQuery.Append(" (Inventory.PartCustomSpec.PartCustomSpecNumber = '' OR Inventory.PartCustomSpec.PartCustomSpecNumber IS NULL) AND Inventory.Part.PartID ");
                            else
                                whereQuery.Append(" (Inventory.PartCustomSpec.PartCustomSpecNumber = @p_CurrentPartCustomSpecNumber) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.PartCustomSpecDesc:
                            if (!query.ToString().Contains("Inventory.PartCustomSpec.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartCustomSpec ON Inventory.PartCustomSpec.PartID = Inventory.Part.PartID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                                whereQuery.Append(" (Inventory.PartCustomSpec.PartCustomSpecDesc = '' OR Inventory.PartCustomSpec.PartCustomSpecDesc IS NULL) AND Inventory.Part.PartID ");
                            else
                                whereQuery.Append(" (Inventory.PartCustomSpec.PartCustomSpecDesc = @p_CurrentPartCustomSpecDesc) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.PartCustomSpecQty:
                            if (!query.ToString().Contains("Inventory.PartCustomSpec.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartCustomSpec ON Inventory.PartCustomSpec.PartID = Inventory.Part.PartID ");
                            }
                            // The blank case tests 0.00000 or NULL, matching the decimal.Zero that
                            // SetParameters binds for an empty new quantity.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                                whereQuery.Append(" (Inventory.PartCustomSpec.PartCustomSpecQty = 0.00000 OR Inventory.PartCustomSpec.PartCustomSpecQty IS NULL) AND Inventory.Part.PartID ");
                            else
                                whereQuery.Append(" (Inventory.PartCustomSpec.PartCustomSpecQty = @p_CurrentPartCustomSpecQty) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.PartSubstituteID:
                            if (!query.ToString().Contains("Inventory.PartSubstitute.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartSubstitute ON Inventory.PartSubstitute.PartID = Inventory.Part.PartID ");
                            }

                            // A substitute changes only where the current one matches and the part
                            // does not already list the new one. In delete mode
                            // @p_PartSubstituteID is bound as null, so under standard NULL
                            // comparison the NOT EXISTS finds no row and only the current id
                            // decides.
                            whereQuery.Append(" (Inventory.PartSubstitute.PartSubstituteID = @p_CurrentPartSubstituteID AND NOT EXISTS (SELECT * FROM [Inventory].[PartSubstitute] PS1 WHERE PS1.PartSubstituteID = @p_PartSubstituteID AND Inventory.PartSubstitute.PartID = PS1.PartID)) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.PartStockTypeID:
                            // The guards look for the aliases UFT and UVFSP, so each fuel table is
                            // joined once under a fixed name that the condition below refers to.
                            if (!query.ToString().Contains("UFT.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.FuelTransaction UFT ON UFT.PartID = Inventory.Part.PartID ");
                            }
                            if (!query.ToString().Contains("UVFSP.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Vendor.VendorFuelSitePump UVFSP ON UVFSP.PartID = Inventory.Part.PartID ");
                            }
                            // Stock type changes only for parts with no row in
                            // Inventory.FuelTransaction and no row in Vendor.VendorFuelSitePump;
                            // either link excludes the part.
                            whereQuery.Append(" (Inventory.Part.PartStockTypeID = @p_CurrentPartStockTypeID) AND (UFT.PartID IS NULL AND UVFSP.PartID IS NULL) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.PartCategory:
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                                whereQuery.Append(" (Inventory.Part.PartCategory = '' OR Inventory.Part.PartCategory IS NULL) AND Inventory.Part.PartID ");
                            else
                                whereQuery.Append(" (Inventory.Part.PartCategory = @p_CurrentPartCategory) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.PartTypeID:
                            whereQuery.Append(" (Inventory.Part.PartTypeID = @p_CurrentPartTypeID) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.VendorID:
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                                whereQuery.Append(" (Inventory.Part.VendorID = '' OR Inventory.Part.VendorID IS NULL) AND Inventory.Part.PartID ");
                            else
                                whereQuery.Append(" (Inventory.Part.VendorID = @p_CurrentVendorID) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.PartUsage:
                            if (!query.ToString().Contains("Inventory.PartUsage.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartUsage ON Inventory.PartUsage.PartID = Inventory.Part.PartID  ");
                            }
                            // The same condition serves both modes: an update rewrites matching
                            // usage rows and a delete removes them.
                            whereQuery.Append(" (Inventory.PartUsage.PartUsage = @p_CurrentPartUsage) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.OrderLeadTimeDateCycleID:
                            if (!query.ToString().Contains("Inventory.PartStockSetting.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                            }
                            // The current value may list several cycle ids; Report.SplitItemString
                            // splits it and IN tests membership. A blank value matches '' or NULL
                            // instead.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                                whereQuery.Append(" (Inventory.PartStockSetting.OrderLeadTimeDateCycleID = '' OR Inventory.PartStockSetting.OrderLeadTimeDateCycleID IS NULL) AND Inventory.Part.PartID ");
                            else
                                whereQuery.Append(" (Inventory.PartStockSetting.OrderLeadTimeDateCycleID IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentOrderLeadTimeDateCycleID))) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.MeanTimeFailureDateCycleID:
                            if (!query.ToString().Contains("Inventory.PartStockSetting.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                                whereQuery.Append(" (Inventory.PartStockSetting.MeanTimeFailureDateCycleID = '' OR Inventory.PartStockSetting.MeanTimeFailureDateCycleID IS NULL) AND Inventory.Part.PartID ");
                            else
                                whereQuery.Append(" (Inventory.PartStockSetting.MeanTimeFailureDateCycleID IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentMeanTimeFailureDateCycleID))) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.OrderUnitID:
                            if (!query.ToString().Contains("Inventory.PartPriceSetting.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.PartPriceSetting.PartID = Inventory.Part.PartID ");
                            }
                            // The condition compares the joined TLUnit.UnitID with the current id.
                            // With TLUnit joined on UnitOfOrder, this is a test of the part's
                            // order unit.
                            if (!query.ToString().Contains("faster.TLUnit.UnitID"))
                            {
                                query.Append(" INNER JOIN faster.TLUnit ON faster.TLUnit.UnitID = Inventory.PartPriceSetting.UnitOfOrder ");
                            }
                            whereQuery.Append(" (faster.TLUnit.UnitID = @p_CurrentOrderUnitID) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.AutoOrder:
                            if (!query.ToString().Contains("Inventory.PartStockSetting.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartStockSetting ON Inventory.PartStockSetting.PartID = Inventory.Part.PartID ");
                            }
                            whereQuery.Append(" (Inventory.PartStockSetting.AutoOrder = @p_CurrentAutoOrder) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.IsTaxExempt:
                            if (!query.ToString().Contains("Inventory.PartPriceSetting.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.PartPriceSetting.PartID = Inventory.Part.PartID ");
                            }
                            whereQuery.Append(" (Inventory.PartPriceSetting.IsTaxExempt = @p_CurrentIsTaxExempt) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.IssueUnitID:
                            if (!query.ToString().Contains("Inventory.PartPriceSetting.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.PartPriceSetting.PartID = Inventory.Part.PartID ");
                            }
                            // Here TLUnit is joined on UnitOfIssue, so the same UnitID test checks
                            // the part's issue unit.
                            if (!query.ToString().Contains("faster.TLUnit.UnitID"))
                            {
                                query.Append(" INNER JOIN faster.TLUnit ON faster.TLUnit.UnitID = Inventory.PartPriceSetting.UnitOfIssue ");
                            }
                            whereQuery.Append(" (faster.TLUnit.UnitID = @p_CurrentIssueUnitID) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.DateCycleID:
                            if (!query.ToString().Contains("Inventory.PartWarranty.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartWarranty ON Inventory.PartWarranty.PartID = Inventory.Part.PartID ");
                            }
                            if (!query.ToString().Contains("Inventory.PartWarrantyDateCycle.PartWarrantyID"))
                            {
                                query.Append(" INNER JOIN Inventory.PartWarrantyDateCycle ON Inventory.PartWarrantyDateCycle.PartWarrantyID = Inventory.PartWarranty.PartWarrantyID ");
                            }
                            // IXLATODateCycle is INNER JOINed, so only parts whose current cycle
                            // id exists there are changed.
                            if (!query.ToString().Contains("faster.IXLATODateCycle.DateCycleID"))
                            {
                                query.Append(" INNER JOIN faster.IXLATODateCycle ON faster.IXLATODateCycle.DateCycleID = Inventory.PartWarrantyDateCycle.DateCycleID ");
                            }
                            whereQuery.Append(" (Inventory.PartWarrantyDateCycle.DateCycleID = @p_CurrentDateCycleID) ");
                            // Skips the change when the part already has a date cycle with the new
                            // DateCycleID for the same vendor.
                            whereQuery.Append(" AND (NOT EXISTS (SELECT * FROM Inventory.PartWarrantyDateCycle PWDC INNER JOIN Inventory.PartWarranty PW ON PW.PartWarrantyID = PWDC.PartWarrantyID WHERE PWDC.DateCycleID = @p_DateCycleID AND PW.PartID = Inventory.Part.PartID " +
                                                                            " AND PW.VendorID = Inventory.PartWarranty.VendorID)) ");
                            whereQuery.Append(" AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.MeterTypeID:
                            if (!query.ToString().Contains("Inventory.PartWarranty.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartWarranty ON Inventory.PartWarranty.PartID = Inventory.Part.PartID ");
                            }
                            if (!query.ToString().Contains("Inventory.PartWarrantyMeterCycle.PartWarrantyID"))
                            {
                                query.Append(" INNER JOIN Inventory.PartWarrantyMeterCycle ON Inventory.PartWarrantyMeterCycle.PartWarrantyID = Inventory.PartWarranty.PartWarrantyID ");
                            }
                            // TLMeterType is INNER JOINed, so the current meter type must exist
                            // there. The NOT EXISTS below skips parts that already have a meter
                            // cycle with the new type for the same vendor.
                            if (!query.ToString().Contains("faster.TLMeterType.MeterTypeID"))
                            {
                                query.Append(" INNER JOIN faster.TLMeterType ON faster.TLMeterType.MeterTypeID = Inventory.PartWarrantyMeterCycle.MeterTypeID ");
                            }
                            whereQuery.Append(" (Inventory.PartWarrantyMeterCycle.MeterTypeID = @p_CurrentMeterTypeID) ");
                            whereQuery.Append(" AND (NOT EXISTS (SELECT * FROM Inventory.PartWarrantyMeterCycle PWMC INNER JOIN Inventory.PartWarranty PW ON PW.PartWarrantyID = PWMC.PartWarrantyID WHERE PWMC.MeterTypeID = @p_MeterTypeID AND PW.PartID = Inventory.Part.PartID " +
                                                                " AND PW.VendorID = Inventory.PartWarranty.VendorID)) ");
                            whereQuery.Append(" AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.PartCustomSpecCategoryID:
                            if (!query.ToString().Contains("Inventory.PartCustomSpec.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartCustomSpec ON Inventory.PartCustomSpec.PartID = Inventory.Part.PartID ");
                            }
                            // Category and type ids for custom specs are compared directly with
                            // the bound current id, with no blank case.
                            whereQuery.Append(" (Inventory.PartCustomSpec.PartCustomSpecCategoryID = @p_CurrentPartCustomSpecCategoryID) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.PartCustomSpecTypeID:
                            if (!query.ToString().Contains("Inventory.PartCustomSpec.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartCustomSpec ON Inventory.PartCustomSpec.PartID = Inventory.Part.PartID ");
                            }
                            whereQuery.Append(" (Inventory.PartCustomSpec.PartCustomSpecTypeID = @p_CurrentPartCustomSpecTypeID) AND Inventory.Part.PartID ");
                            break;

                        case (int)Fields.UnitMultiplier:
                            if (!query.ToString().Contains("Inventory.PartPriceSetting.PartID"))
                            {
                                query.Append(" LEFT OUTER JOIN Inventory.PartPriceSetting ON Inventory.PartPriceSetting.PartID = Inventory.Part.PartID ");
                            }
                            whereQuery.Append(" (Inventory.PartPriceSetting.UnitMultiplier = @p_CurrentUnitMultiplier) AND Inventory.Part.PartID ");
                            break;

                        // Storeroom fields add no condition, so every listed part is matched.
                        case (int)Fields.Storeroom:
                        case (int)Fields.StoreroomDescription:
                            whereQuery.Append(" Inventory.Part.PartID ");
                            break;
                    }
                }                
                // The joins appended above come before this WHERE text, which the caller closes
                // with " = P.Value".
                query.Append(whereQuery).ToString();
            }
            #endregion            
        }
        #endregion        
    }
}
