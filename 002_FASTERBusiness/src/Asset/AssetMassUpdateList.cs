/*
 * Applies one mass edit to a list of assets in a single SQL batch. For every selected asset it
 * returns a descriptive row flagged with whether the edit touched it. UpdateAssets packs delimited
 * strings into an UpdateAssetsCommand and runs it through the data portal. DataPortal_Execute asks
 * GetSearchQuery for the SQL text, then SetParameters for its values, and reads each result row
 * into the shared AssetMassUpdateList. GetSearchQuery writes the DELETE, INSERT or UPDATE part and
 * delegates joins and the WHERE clause to GetParameters. Only the first field ID is acted on, and
 * all three methods must agree on every parameter name.
 */
using System;
using System.Data;
using System.Text;
using Csla;
using Csla.Data;
using System.Collections.Generic;
using FASTER.Business;
using System.Linq;
using FASTER.Application.Common;


namespace FASTER.Business.Asset
{
    /// <summary>
    /// List of assets affected by a mass update
    /// </summary>
    [Serializable()]
    public class AssetMassUpdateList : BusinessListBase<AssetMassUpdateList, AssetMassUpdate>
    {
        /// <summary>
        /// Non-public parameterless constructor, so instances come from the factory method, the
        /// CSLA data portal, or the command's field initializer inside this class rather than from
        /// outside callers.
        /// </summary>
        private AssetMassUpdateList()
            : base()
        {

            /* do nothing */
        }

        #region Factory Methods

        /// <summary>
        /// Factory method to create a new AssetMassUpdateList
        /// </summary>
        /// <returns>A new AssetMassUpdateList</returns>
        public static AssetMassUpdateList New()
        {
            // Creates the list through the CSLA data portal instead of with new, so the portal's
            // create path runs for this type.
            return DataPortal.Create<AssetMassUpdateList>();
        }

        /// <summary>
        /// Factory method help to fetch AssetMassUpdateList
        /// </summary>
        /// <param name="assetIDList">List of selected AssetIDs</param>
        /// <param name="fieldIDList">Field to update</param>
        /// <param name="fieldValueList">New field values</param>
        /// <param name="currentFieldValueList">Current field values</param>
        /// <param name="pmSaCycleTypeIDList">List of Pm SA Cycle Type IDs</param>
        /// <param name="pmSaCycleTypeList">List of Pm SA Cycle Type</param>
        /// <param name="meterTypeIDList">List of Meter Type</param>
        /// <param name="billMonthList">List of bill months</param>
        /// <param name="isDelete">Delete</param>
        /// <param name="advanceFilterQuery">Advance Filter Query</param>
        /// <param name="advanceFilterParameters">Advance Filter Parameters</param>
        /// <param name="isInsert">Is Insert</param>
        /// <returns>A AssetMassUpdateList list</returns>
        public static AssetMassUpdateList UpdateAssets(string assetIDList, string fieldIDList, string fieldValueList, string currentFieldValueList, string pmSaCycleTypeIDList, string pmSaCycleTypeList, string meterTypeIDList, string billMonthList
            , bool isDelete, string advanceFilterQuery, string advanceFilterParameters, bool isInsert)
        {
            // Arguments are passed by position in the constructor's order. currentFieldValueList
            // ends up in CurrentFieldIDList and is later split on the mass-update field separator.
            // fieldIDList, pmSaCycleTypeIDList, meterTypeIDList and billMonthList are split on
            // commas. Nothing is parsed yet, so malformed input only fails during execution.
            UpdateAssetsCommand assetDatabaseCommand = new UpdateAssetsCommand(assetIDList, fieldIDList, fieldValueList
                , currentFieldValueList, pmSaCycleTypeIDList, pmSaCycleTypeList, meterTypeIDList, billMonthList, isDelete, advanceFilterQuery, advanceFilterParameters, isInsert);
            // The command returned by Execute replaces the local one. A CSLA data portal can hand
            // back a different, deserialized instance, and only that instance carries the list
            // filled by DataPortal_Execute. Reading the list from the original object could give
            // an empty list when the portal runs out of process.
            assetDatabaseCommand = DeadlockRetryDataPortal.Execute(assetDatabaseCommand);
            // The list holds one AssetMassUpdate per row of the batch's final SELECT. That SELECT
            // covers every existing asset whose ID is in assetIDList, changed or not, and its
            // IsUpdatedAsset column tells the two groups apart.
            return assetDatabaseCommand.AssetMassUpdateList;
        }

        /// <summary>
        /// class to update massupdate details.
        /// </summary>
        [Serializable()]
        public class UpdateAssetsCommand : CommandBase<UpdateAssetsCommand>
        {
            #region Private fields

            /// <summary>
            /// Comma-separated asset IDs. They are sent unchanged as the last command parameter and
            /// split on the server by fx_Split_Inline, so C# never parses them.
            /// </summary>
            private string _assetIDList;
            /// <summary>
            /// New values, split on fieldSeparator with empty entries kept. Only element 0 is read,
            /// except for ModelID, which also reads element 1 as the make name.
            /// </summary>
            private string _fieldValueList;
            /// <summary>
            /// Comma-separated field IDs cast to the Fields enum. Only the first entry selects the
            /// SET and WHERE branches. An entry that is not an integer skips both switches.
            /// </summary>
            private string _fieldIDList;
            private string _currentFieldIDList;
            private string _pmSaCycleTypeIDList;
            /// <summary>
            /// Cycle kind letters split on fieldSeparator. Element 0 selects date, meter or fuel
            /// cycle tables through the values D, M and F.
            /// </summary>
            private string _pmSaCycleTypeList;
            /// <summary>
            /// When true the batch starts with DELETE FROM instead of UPDATE, and the AssetUsage
            /// and ContactRoles cases leave out their new-value parameter.
            /// </summary>
            private bool _isDelete;
            /// <summary>
            /// Comma-separated integers that restrict the meter flag updates to chosen meter types.
            /// They are parsed with int.Parse, so a non-numeric entry throws FormatException.
            /// </summary>
            private string _meterTypeIDList;
            /// <summary>
            /// Extra FROM/JOIN and WHERE text spliced into the statement. GetSearchQuery cuts it at
            /// the first occurrence of "WHERE ", which must be present and preceded by at least one
            /// character.
            /// </summary>
            private string _advanceFilterQuery;
            /// <summary>
            /// Comma-separated rules. Each rule joins a parameter name, a DbType name and a value
            /// with fieldSeparator, and SetParameters turns each into a command parameter.
            /// </summary>
            private string _advanceFilterParameters;
            /// <summary>
            /// Comma-separated month numbers cast to the Month enum. They pick which IsBill columns
            /// are set by GetSearchQuery and tested by GetParameters.
            /// </summary>
            private string _billMonthlist;
            /// <summary>
            /// When true and IsDelete is false, no UPDATE keyword is written. ContactRoles then
            /// builds an INSERT of new contact roles, and the batch tracks the inserted contacts in
            /// a second temp table.
            /// </summary>
            private bool _isInsert;
            #endregion

            #region Public properties

            /// <summary>
            /// Get the AssetIDs
            /// </summary>
            public string AssetIDList
            {
                get { return _assetIDList; }
            }

            /// <summary>
            /// Get the FieldValues
            /// </summary>
            public string FieldValueList
            {
                get { return _fieldValueList; }
            }

            /// <summary>
            /// Get the FieldIDs
            /// </summary>
            public string FieldIDList
            {
                get { return _fieldIDList; }
            }

            /// <summary>
            /// Get the CurrentFieldIDList
            /// </summary>
            public string CurrentFieldIDList
            {
                // Returns the stored current values, not IDs. Every reader splits the string on
                // fieldSeparator.
                get { return _currentFieldIDList; }
            }

            /// <summary>
            /// Get the PmSaCycleTypeIDList
            /// </summary>
            public string PmSaCycleTypeIDList
            {
                get { return _pmSaCycleTypeIDList; }
            }

            /// <summary>
            /// Get the PmSaCycleTypeList
            /// </summary>
            public string PmSaCycleTypeList
            {
                get { return _pmSaCycleTypeList; }
            }

            /// <summary>
            /// Get the IsDelete
            /// </summary>
            public bool IsDelete
            {
                // Checked before IsInsert wherever both matter, so a command with both flags set
                // takes the delete path in GetSearchQuery.
                get { return _isDelete; }
            }

            /// <summary>
            /// Get the MeterTypeIDList
            /// </summary>
            public string MeterTypeIDList
            {
                get { return _meterTypeIDList; }
            }

            /// <summary>
            /// Get the AdvanceFilterQuery
            /// </summary>
            public string AdvanceFilterQuery
            {
                get { return _advanceFilterQuery; }
            }

            /// <summary>
            /// Get the AdvanceFilterParameters
            /// </summary>
            public string AdvanceFilterParameters
            {
                get { return _advanceFilterParameters; }
            }

            /// <summary>
            /// Get the BillMonthlist
            /// </summary>
            public string BillMonthlist
            {
                get { return _billMonthlist; }
            }

            /// <summary>
            /// Get the IsInsert
            /// </summary>
            public bool IsInsert
            {
                // Read by GetSearchQuery to choose the INSERT path and skip the generic OUTPUT
                // clause, and by GetParameters to leave out the duplicate-role check.
                get { return _isInsert; }
            }

            /// <summary>
            /// Get the AssetMassUpdateList
            /// </summary>
            public AssetMassUpdateList AssetMassUpdateList
            {
                // Empty until DataPortal_Execute has run. Afterwards it holds the rows read from
                // the batch.
                get { return _assetMassUpdateList; }
            }

            #endregion

	        /// <summary>
	        /// Single-element array for the String.Split overload that takes string separators.
	        /// Combined with StringSplitOptions.None it keeps empty entries, so an empty value
	        /// still holds its position in the list.
	        /// </summary>
	        string[] fieldSeparator = new string[] { StringResources.MassUpdateFieldSeparator };
            /// <summary>
            /// Created with the private list constructor when the command is built.
            /// DataPortal_Execute adds rows to this instance, and the instance travels back inside
            /// the serialized command.
            /// </summary>
            private AssetMassUpdateList _assetMassUpdateList = new AssetMassUpdateList();

            #region Constructor

            /// <summary>
            /// Initializes a new instance of the <see cref="UpdateAssetsCommand"/> class.
            /// </summary>
            /// <param name="assetIDList">The asset ID list.</param>
            /// <param name="fieldIDList">The field ID list.</param>
            /// <param name="fieldValueList">The field value list.</param>
            /// <param name="currentFieldValueList">The current field value list.</param>
            /// <param name="pmSacycleTypeIDList">The preventive maintenance SA cycle type ID list.</param>
            /// <param name="pmSaCycleTypeList">The preventive maintenance SA cycle type list.</param>
            /// <param name="meterTypeIDList">The meter type ID list.</param>
            /// <param name="billMonthList">The bill month list.</param>
            /// <param name="isDelete">if set to <c>true</c> [is delete].</param>
            /// <param name="advanceFilterQuery">The advance filter query.</param>
            /// <param name="advanceFilterParameters">The advance filter parameters.</param>
            /// <param name="isInsert">if set to <c>true</c> [is insert].</param>
            public UpdateAssetsCommand(string assetIDList, string fieldIDList, string fieldValueList, string currentFieldValueList, string pmSacycleTypeIDList, string pmSaCycleTypeList, string meterTypeIDList, string billMonthList, bool isDelete, string advanceFilterQuery, string advanceFilterParameters, bool isInsert)
            {
                // The constructor only stores its arguments. Nothing is split, trimmed or
                // validated here, so bad input surfaces later in GetSearchQuery or SetParameters.
                _fieldIDList = fieldIDList;
                _assetIDList = assetIDList;
                _fieldValueList = fieldValueList;
                // currentFieldValueList is kept under the CurrentFieldIDList name. Every reader
                // treats it as values split on fieldSeparator.
                _currentFieldIDList = currentFieldValueList;
                // The ID list comes from pmSacycleTypeIDList and is split on commas. The letter
                // list comes from pmSaCycleTypeList on the next line and is split on
                // fieldSeparator.
                _pmSaCycleTypeIDList = pmSacycleTypeIDList;
                _pmSaCycleTypeList = pmSaCycleTypeList;
                _isDelete = isDelete;
                _billMonthlist = billMonthList;
	            _meterTypeIDList = meterTypeIDList;
                _advanceFilterQuery = advanceFilterQuery;
                _advanceFilterParameters = advanceFilterParameters;
                _isInsert = isInsert;
            }

            #endregion

            #region Service methods

            /// <summary>
            /// Find the rows.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                // Obtains the connection manager from GetMultiTennantManager and disposes it when
                // the block ends, together with the command and reader created inside.
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // GetSearchQuery is evaluated before SetParameters runs, so the SQL text is
                    // complete before any parameter exists. Both methods derive names from the
                    // same first field ID. A name used in the text but never added only fails when
                    // the server runs the batch.
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.Text, GetSearchQuery()))
                    {
                        // SetParameters runs outside the try block. A FormatException,
                        // OverflowException or IndexOutOfRangeException from converting a value
                        // therefore propagates unchanged instead of being turned into the
                        // DataPortalException below.
                        SetParameters(ctx, cmd);
                        try
                        {
                            // ExecuteReader runs the whole batch. The rows it yields come only
                            // from the final SELECT * FROM #TempAssetMassUpdate, because the
                            // CREATE, UPDATE, INSERT, DELETE and DROP statements return no result
                            // set, and their OUTPUT clauses write into temp tables.
                            using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                            {
                                // Each row becomes one AssetMassUpdate built from the reader. An
                                // empty or unmatched asset ID list yields an empty list, not an
                                // error.
                                while (dr.Read())
                                {
                                    this.AssetMassUpdateList.Add(new AssetMassUpdate(dr));
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Any failure while executing or reading, SQL errors included, is
                            // replaced by a DataPortalException carrying the resource message and
                            // this command. The caught exception is not passed to the new one.
                            throw new DataPortalException(ExceptionResources.AssetMassUpdateListUpdate, this);
                        }
                    }
                }
            }

            /// <summary>
            /// Adds the parameters that GetSearchQuery's text refers to: first those named by the
            /// advanced filter, then the new and current values for the first field, then the asset
            /// ID list. Values arrive as strings and are converted per field to DateTime, decimal,
            /// int, short, double or bool. A current-value parameter is left out exactly where
            /// GetParameters writes a blank-value test instead of referring to it.
            /// </summary>
            private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
            {
                // Receives the parsed first field ID. If parsing fails it stays 0 and the switch
                // is skipped.
                int fieldId = 0;
                // A null FieldIDList becomes a single-space entry, which int.TryParse rejects.
                // Only the filter parameters and the asset ID list are then added.
                string[] fieldIDs = FieldIDList != null ? FieldIDList.Split(',') : new string[] { " " };
                // For a null FieldValueList, element 0 is a single space. That passes
                // string.IsNullOrEmpty, so cases that test for empty would send the space rather
                // than null.
                string[] fieldValues = FieldValueList != null ? FieldValueList.Split(fieldSeparator, StringSplitOptions.None) : new string[] { " " };
                // For a null CurrentFieldIDList, element 0 is also a space. Cases that trim before
                // testing treat it as blank and skip their current-value parameter, matching the
                // blank form GetParameters writes.
                string[] currentFieldValues = CurrentFieldIDList != null ? CurrentFieldIDList.Split(fieldSeparator, StringSplitOptions.None) : new string[] { " " };
                // Comma-separated cycle type IDs. Only the PMCycleLength and SACycleLength cases
                // read element 0, converting it to int.
                string[] pmSaCycleTypeIds = PmSaCycleTypeIDList != null ? PmSaCycleTypeIDList.Split(',') : new string[] { " " };

                // Starts empty, so the meter cases add no @p_MeterTypeIDValue parameters when no
                // meter types are given. For example, "4,7" yields @p_MeterTypeIDValue0 = 4 and
                // @p_MeterTypeIDValue1 = 7, the names GetParameters writes into its OR list.
                int[] selectedMeterTypes = new int[0];
                if (!string.IsNullOrEmpty(MeterTypeIDList))
                    selectedMeterTypes = MeterTypeIDList.Split(',').Select(int.Parse).ToArray();
                // Stays 0. Every lookup below reads position 0 of each split list, so one command
                // applies one field. PmCycleType and SaCycleType also append it to their parameter
                // name, giving names ending in 0.
                int advanceFilterIndex = 0;

                // Parameters named by the advanced filter text are added first, before any field
                // parameter. Nothing is added when the string is null or empty.
                if (!String.IsNullOrEmpty(AdvanceFilterParameters))
                {
                    // Rules are split on commas first, so no part of a rule, value included, can
                    // contain a comma.
                    string[] criteria = AdvanceFilterParameters.Split(',');
                    foreach (string eachRule in criteria)
                    {
                        // Each rule needs at least three parts in the order name, DbType name,
                        // value. Fewer parts throw IndexOutOfRangeException. For example,
                        // "@p_Org{sep}String{sep}A1", with {sep} standing for the field separator,
                        // becomes a String parameter @p_Org with value "A1".
                        string[] paramDetails = eachRule.Split(fieldSeparator, StringSplitOptions.None);
                        // Enum.Parse with ignoreCase true, so "int32" and "Int32" both give
                        // DbType.Int32. A name that matches no DbType member throws
                        // ArgumentException.
                        DbType type = (DbType)(Enum.Parse(typeof(DbType), paramDetails[1], true));
                        // The value goes in as the raw string part, together with the parsed
                        // DbType.
                        cmd.Parameters.Add(ctx.CreateParameter(paramDetails[0], type, paramDetails[2]));
                    }
                }

                // Only the first field ID is used. A non-integer entry, including the space
                // produced for a null list, skips every field parameter and leaves only the filter
                // parameters and the asset ID list.
                if (int.TryParse(fieldIDs[advanceFilterIndex], out fieldId))
                {
                    // Each case must add exactly the names that GetSearchQuery and GetParameters
                    // write for the same field. Renaming a parameter in one method needs the same
                    // change in the others, otherwise the server reports an undeclared variable.
                    switch ((Fields)fieldId)
                    {
                        case Fields.AcquireDate:
                            // An empty new date goes as null, which GetParameters' date check
                            // accepts through its "@p_AcquireDate IS NULL" branch. A non-empty
                            // value is parsed by Convert.ToDateTime using the current culture.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireDate", String.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : Convert.ToDateTime(fieldValues[advanceFilterIndex])));
                            // The current date is sent only when it is non-blank after trimming.
                            // When it is blank, GetParameters writes "AcquireDate IS NULL" and
                            // never refers to @p_CurrentAcquireDate.
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAcquireDate", Convert.ToDateTime(currentFieldValues[advanceFilterIndex])));
                            break;
						
						case Fields.BaseRate:
                            // Both the new and the current rate must parse as decimals. The
                            // current value has no blank check here, so an empty one makes
                            // Convert.ToDecimal throw FormatException before the batch runs.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_BaseRate", Convert.ToDecimal(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentBaseRate", Convert.ToDecimal(currentFieldValues[advanceFilterIndex])));
                            break;

						case Fields.BaseRateDetail:
                            // An empty new value becomes null, clearing the column. A blank
                            // current value adds no parameter because GetParameters then tests for
                            // '' or NULL.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_BaseRateDetails", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentBaseRateDetails", currentFieldValues[advanceFilterIndex]));
                            break;

						case Fields.BillCode:
                            // Sent as strings. The current value may list several bill codes
                            // separated by commas, because GetParameters matches it with IN over
                            // fx_Split_Inline.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_BillCode", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentBillCode", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.CustomRate:
                            // Decimal conversion on both sides. GetParameters compares the stored
                            // rate with @p_CurrentCustomRate by plain equality.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRate", Convert.ToDecimal(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentCustomRate", Convert.ToDecimal(currentFieldValues[advanceFilterIndex])));
                            break;
						
						case Fields.CustomRateType:
                            // An empty new type becomes null. A non-blank current value may be a
                            // comma list, matched through fx_Split_Inline.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateType", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentCustomRateType", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.InsurPremiumRate:
                            // Sent as raw strings with no C# conversion. Any type conversion
                            // happens on the server when assigning and comparing.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_InsurPremiumRate", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentInsurPremiumRate", currentFieldValues[advanceFilterIndex]));
                            break;

                        case Fields.MeterRateOverride:
                            // An empty new value becomes decimal 0 rather than null. This matches
                            // GetParameters, which treats a blank current value as "0.00000 OR IS
                            // NULL".
                            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterRateOverride", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (decimal)0 : Convert.ToDecimal(fieldValues[advanceFilterIndex]))));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentMeterRateOverride", Convert.ToDecimal(currentFieldValues[advanceFilterIndex])));
                            break;
						
						case Fields.RepairRateOverride:
                            // An empty new value becomes null. A non-blank current value can be a
                            // comma list matched with IN over fx_Split_Inline.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRateOverride", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentRepairRateOverride", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.ReplaceFundRate:
                            // Raw strings for both new and current fund rate, compared by equality
                            // in GetParameters.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundRate", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentReplaceFundRate", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.AssetCustomSpecCategory:
							// The current value may hold several category IDs, because
							// GetParameters matches it with IN over Report.SplitItemString.
							cmd.Parameters.Add(ctx.CreateParameter("@p_AssetCustomSpecCategoryID", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAssetCustomSpecCategoryID", currentFieldValues[advanceFilterIndex]));
							break;
						
						case Fields.AssetCustomSpecType:
                            // The new and current type IDs go as strings. GetParameters compares
                            // the current one by plain equality.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetCustomSpecTypeID", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAssetCustomSpecTypeID", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.AssetCustomSpecText:
                            // Text values go through unchanged, empty strings included, so an
                            // empty new text sets the column to ''.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetCustomSpecText", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAssetCustomSpecText", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.AssetCustomSpecNumber:
						    // An empty new number becomes null. A blank current value is left out
						    // so that GetParameters' '' or NULL test applies.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetCustomSpecNumber", (string.IsNullOrEmpty( fieldValues[advanceFilterIndex])? (object)null:fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAssetCustomSpecNumber", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.AssetCustomSpecDesc:
						    // An empty new description becomes null. The current value is sent
						    // only when it is non-blank after trimming.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetCustomSpecDesc", (string.IsNullOrEmpty( fieldValues[advanceFilterIndex])? (object)null:fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAssetCustomSpecDesc", currentFieldValues[advanceFilterIndex]));
                            break;
                        case Fields.AssetCustomSpecQty:
						    // An empty new quantity becomes null, a non-empty one a decimal. The
						    // current quantity is also converted to decimal when it is present.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetCustomSpecQty", (string.IsNullOrEmpty( fieldValues[advanceFilterIndex])? (object)null:Convert.ToDecimal(fieldValues[advanceFilterIndex]))));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex]))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAssetCustomSpecQty", Convert.ToDecimal(currentFieldValues[advanceFilterIndex])));
                            break;
						case Fields.DisposeCost:
                            // Disposal cost values pass as strings. GetParameters compares the
                            // stored cost with @p_CurrentDisposeCost.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeCost", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentDisposeCost", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.DisposeDate:
                            // Same null handling as the acquire date. GetParameters requires the
                            // new disposal date to be on or after the in-service date, unless
                            // either of them is null.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeDate", String.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : Convert.ToDateTime(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentDisposeDate", Convert.ToDateTime(currentFieldValues[advanceFilterIndex])));
                            break;

						case Fields.DisposeStatus:
                            // An empty new status becomes null. A non-blank current value can list
                            // several statuses for the fx_Split_Inline match.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatus", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentDisposeStatus", currentFieldValues[advanceFilterIndex]));
                            break;

                        case Fields.EngineSerialNumber:
                            // An empty new serial number becomes an empty string, not null, so the
                            // column is blanked rather than nulled.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_EngineSerialNumber", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? string.Empty : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentEngineSerialNumber", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.FuelID:
                            // Both IDs are converted to int. @p_FuelID also feeds the NOT EXISTS
                            // check in GetParameters, which skips assets that already have a fuel
                            // row with the new ID.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", Convert.ToInt32(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentFuelID", Convert.ToInt32(currentFieldValues[advanceFilterIndex])));
                            break;
						
						case Fields.FuelCapacity:
						    // The new capacity must parse as a double. A blank current value is
						    // skipped, and GetParameters then matches 0.00000 or NULL capacities.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelCapacity", Convert.ToDouble(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentFuelCapacity", Convert.ToDouble(currentFieldValues[advanceFilterIndex])));
                            break;
						
						case Fields.Pm:
                            // Only the new value is sent. The WHERE for this field compares
                            // TLPm.Pm with @p_Pm using <>, so no current value is needed.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", fieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.ConditionFactor:
                            // The new factor is a decimal, but the current one stays a string.
                            // GetParameters splits it with fx_Split_Inline and casts each item to
                            // DECIMAL(18,5), so several factors can be given.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ConditionFactor", Convert.ToDecimal(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentConditionFactor", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.DeprecLifeExpect:
                            // An empty new value becomes null. A non-blank current value goes
                            // through as a string for the equality test.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_DeprecLifeExpect", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentDeprecLifeExpect", currentFieldValues[advanceFilterIndex]));
                            break;

						case Fields.InflationRate:
                            // The rate is entered as a percentage and stored as a fraction: 2.5
                            // becomes 0.025. The current value is divided the same way, so the
                            // equality in GetParameters compares fraction with fraction.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_InflationRate", (Convert.ToDecimal(fieldValues[advanceFilterIndex])) / 100));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentInflationRate", (Convert.ToDecimal(currentFieldValues[advanceFilterIndex])) / 100));
                            break;
						
						case Fields.ReplaceCollected:
                            // Both values go as strings. GetParameters compares the stored amount
                            // with @p_CurrentReplaceCollected.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceCollected", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentReplaceCollected", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.ReplaceID:
                            // The parameter is named @p_ReplaceFundID to match the ReplaceFundID
                            // column. A non-blank current value may list several IDs for
                            // Report.SplitItemString.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentReplaceFundID", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.ReplaceGroupID:
                            // The new group ID becomes an int, or null when empty. The current one
                            // stays a string because GetParameters splits it with
                            // Report.SplitItemString.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroupID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : Convert.ToInt32(fieldValues[advanceFilterIndex]))));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentReplaceGroupID", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.ResidualValue:
                            // Percentage to fraction, as for the inflation rate: 20 is stored as
                            // 0.20, and the current value is scaled identically.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ResidualValue", (Convert.ToDecimal(fieldValues[advanceFilterIndex])) / 100));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentResidualValue", (Convert.ToDecimal(currentFieldValues[advanceFilterIndex])) / 100));
                            break;
						
						case Fields.SalvageRate:
                            // Percentage to fraction for both sides: 15 becomes 0.15, keeping
                            // stored and compared values on the same scale.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_SalvageRate", (Convert.ToDecimal(fieldValues[advanceFilterIndex])) / 100));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentSalvageRate", (Convert.ToDecimal(currentFieldValues[advanceFilterIndex])) / 100));
                            break;
						
						case Fields.UsefulLife:
                            // An empty new value becomes null. A blank current value switches
                            // GetParameters to its '' or NULL test.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_UsefulLife", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentUsefulLife", currentFieldValues[advanceFilterIndex]));
                            break;

						case Fields.Comments:
                            // Named @p_AssetComment to match the AssetComment column. An empty
                            // comment becomes null.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetComment", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAssetComment", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.Priority:
                            // Named @p_AssetPriorityID to match the PriorityID column. The current
                            // value may list several IDs split by Report.SplitItemString.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPriorityID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAssetPriorityID", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.Shop:
                            // Shop codes go as strings. The current value may list several shops
                            // separated by commas for the fx_Split_Inline match.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetShop", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAssetShop", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.Status:
                            // The current status string may list several statuses separated by
                            // commas, matched with IN in GetParameters.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetStatus", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAssetStatus", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.Availability:
                            // Both values go as strings. The current one can be a comma list of
                            // availabilities.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Availability", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAvailability", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.Class:
                            // Both values go as strings. The current one can list several classes
                            // separated by commas.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Class", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentClass", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.DriveTrain:
                            // An empty new drive train becomes null. A non-blank current value can
                            // be a comma list.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrain", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentDriveTrain", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.GrossVehicleWeight:
                            // The parameters are named @p_GVW and @p_CurrentGVW, the names
                            // GetSearchQuery and GetParameters use for the GrossVehicleWeight
                            // column.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_GVW", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentGVW", currentFieldValues[advanceFilterIndex]));
                            break;
						
						
						case Fields.License:
                            // License values go as strings. GetParameters compares the stored
                            // license with @p_CurrentLicense by equality.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_License", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentLicense", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.Location:
                            // An empty new location becomes null. A non-blank current value is
                            // compared by equality.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Location", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentLocation", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.MonitorGroup:
                            // An empty new monitor group becomes null. A non-blank current value
                            // can list several groups for fx_Split_Inline.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroup", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentMonitorGroup", currentFieldValues[advanceFilterIndex]));
                            break;
						
						
						case Fields.SerialNumber:
                            // Serial numbers pass unchanged. GetParameters compares the stored
                            // serial with @p_CurrentSerialNumber.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_SerialNumber", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentSerialNumber", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.BodySerialNumber:
                            // An empty new body serial becomes null. A blank current value makes
                            // GetParameters match '' or NULL.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_BodySerialNumber", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentBodySerialNumber", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.ChassisSerialNumber:
                            // An empty new chassis serial becomes null, following the same pattern
                            // as the body serial.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ChassisSerialNumber", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentChassisSerialNumber", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.Site:
                            // An empty new site becomes null. A non-blank current value can be a
                            // comma list of sites.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Site", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentSite", currentFieldValues[advanceFilterIndex]));
                            break;
						
						case Fields.Year:
                            // Years are converted to Int16, so values outside -32768 to 32767
                            // throw OverflowException and non-numeric text throws FormatException.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Year", Convert.ToInt16(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentYear", Convert.ToInt16(currentFieldValues[advanceFilterIndex])));
                            break;
						case Fields.AirPressure:
						    // An empty new air pressure becomes a boxed int 0, not null.
						    // GetParameters treats a blank current value as "= 0 OR IS NULL".
						    cmd.Parameters.Add(ctx.CreateParameter("@p_AirPressure",(string.IsNullOrEmpty( fieldValues[advanceFilterIndex]))? (object)0:Convert.ToInt32( fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAirPressure",Convert.ToInt32(currentFieldValues[advanceFilterIndex])));
                            break;
						
						case Fields.TireSerialNumber:
						    // An empty new tire serial becomes an empty string, so the column is
						    // blanked rather than nulled.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_TireSerialNumber", (string.IsNullOrEmpty( fieldValues[advanceFilterIndex])? string.Empty:fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentTireSerialNumber", currentFieldValues[advanceFilterIndex]));
                            break;
						
						
						case Fields.TreadDepth:
						    // An empty new tread depth becomes decimal 0.000. A blank current
						    // value matches 0.000 or NULL in GetParameters.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_TreadDepth", (string.IsNullOrEmpty( fieldValues[advanceFilterIndex])? (decimal)0.000 : Convert.ToDecimal(fieldValues[advanceFilterIndex]))));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentTreadDepth", Convert.ToDecimal(currentFieldValues[advanceFilterIndex])));
                            break;
						
						case Fields.Transmission:
                            // Transmission codes go as strings. The current one can list several
                            // codes for the fx_Split_Inline match.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Transmission", fieldValues[advanceFilterIndex]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentTransmission", currentFieldValues[advanceFilterIndex]));
                            break;						
						
                        case Fields.TransmissionFluidCapacity:
                            // The parameters are named @p_FluidCapacity and
                            // @p_CurrentFluidCapacity, and both values must parse as decimals.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_FluidCapacity", Convert.ToDecimal(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentFluidCapacity", Convert.ToDecimal(currentFieldValues[advanceFilterIndex])));
                            break;
						
						case Fields.TransmissionSerialNumber:
						    // An empty new transmission serial becomes an empty string rather than
						    // null.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_TransmissionSerialNumber", (string.IsNullOrEmpty( fieldValues[advanceFilterIndex])? string.Empty:fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentTransmissionSerialNumber", currentFieldValues[advanceFilterIndex]));
                            break;
						// The current usage is sent first because both the update and the delete
						// form of the WHERE compare with it.
						case Fields.AssetUsage:
							
						    if (advanceFilterIndex < currentFieldValues.Length)
                               { cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAssetUsage", currentFieldValues[advanceFilterIndex])); }
						    // In delete mode GetSearchQuery writes only the table name with no
						    // SET, so the new usage value is not needed.
						    if (!IsDelete)
							 { cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsage", fieldValues[advanceFilterIndex]));}
                            break;
                        case Fields.EngineID:
                            // The new engine ID becomes an int. The current one stays a string for
                            // Report.SplitItemString, so it may list several IDs.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_EngineID", Convert.ToInt32(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentEngineID", currentFieldValues[advanceFilterIndex]));
                            break;

                        case Fields.EngineOilTypeID:
                            // Named @p_OilID to match the OilID column. An empty new value becomes
                            // null, and a non-empty one becomes an int.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_OilID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex])? (object)null :Convert.ToInt32(fieldValues[advanceFilterIndex]))));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentOilID", currentFieldValues[advanceFilterIndex]));
                            break;

                        case Fields.FuelUnitID:
                            // An empty new unit becomes null. The current unit string may list
                            // several IDs.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelUnitID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex])? (object)null :Convert.ToInt32(fieldValues[advanceFilterIndex]))));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentFuelUnitID", currentFieldValues[advanceFilterIndex]));
                            break;

                        case Fields.ColorID:
                            // An empty new color becomes null. A blank current value makes
                            // GetParameters match assets whose ColorID is NULL.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ColorID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex])? (object)null :Convert.ToInt32(fieldValues[advanceFilterIndex]))));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentColorID", currentFieldValues[advanceFilterIndex]));
                            break;

                        case Fields.MakeID:
                            // @p_MakeID is used twice in the batch: in the SET and in the TM2 join
                            // that finds the model of the same name under the new make.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", Convert.ToInt32(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentMakeID", currentFieldValues[advanceFilterIndex]));
                            break;
                        case Fields.ModelID:
                            // Adds the model ID as an int, and on the next line the make name
                            // taken from the second value.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", Convert.ToInt32(fieldValues[advanceFilterIndex])));
                            // The value list must carry the make name right after the model ID. It
                            // becomes @p_Make, which GetParameters uses to join TLMake by name. A
                            // one-element list throws IndexOutOfRangeException.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Make", fieldValues[advanceFilterIndex + 1]));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentModelID", currentFieldValues[advanceFilterIndex]));
                            break;

                        case Fields.TirePositionID:
                            // An empty new position becomes null. A non-blank current value may
                            // list several position IDs.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_TirePositionID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex])? (object)null :Convert.ToInt32(fieldValues[advanceFilterIndex]))));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentTirePositionID", currentFieldValues[advanceFilterIndex]));
                            break;

                        case Fields.AirPressureUnitTypeID:
                            // Named @p_AirPressureUnitID to match the column updated on
                            // Asset.Tire. An empty value becomes null.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AirPressureUnitID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex])? (object)null :Convert.ToInt32(fieldValues[advanceFilterIndex]))));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAirPressureUnitID", currentFieldValues[advanceFilterIndex]));
                            break;

                        case Fields.TireTypeID:
                            // Named @p_TireID to match the TireID column. The new value must parse
                            // as an int.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_TireID", Convert.ToInt32(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentTireID", currentFieldValues[advanceFilterIndex]));
                            break;

                        case Fields.TransmissionFluidTypeID:
                            // Named @p_FluidID to match the FluidID column. An empty new value
                            // becomes null.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_FluidID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex])? (object)null :Convert.ToInt32(fieldValues[advanceFilterIndex]))));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentFluidID", currentFieldValues[advanceFilterIndex]));
                            break;

                        case Fields.TransmissionFluidUnit:
                            // Named @p_FluidUnitID to match the FluidUnitID column. An empty new
                            // value becomes null.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_FluidUnitID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex])? (object)null :Convert.ToInt32(fieldValues[advanceFilterIndex]))));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentFluidUnitID", currentFieldValues[advanceFilterIndex]));
                            break;
						case Fields.AssetRoleID:
                            // Only the new role ID is sent. The WHERE for this field excludes rows
                            // whose role already differs through "<> @p_AssetRoleID".
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetRoleID", Convert.ToInt32(fieldValues[advanceFilterIndex])));
                            break;

                        case Fields.EngineLocationID:
                            // An empty new location becomes null. A non-blank current value may
                            // list several IDs.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_EngineLocationID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : Convert.ToInt32(fieldValues[advanceFilterIndex]))));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentEngineLocationID", currentFieldValues[advanceFilterIndex]));
                            break;

                        case Fields.AcquireType:
                            // An empty new acquire type becomes null. The current value is sent
                            // only when non-blank, for the Report.SplitItemString match.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireTypeID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]))? (object)null :Convert.ToInt32(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentAcquireTypeID", currentFieldValues[advanceFilterIndex]));
                            break;

		                case Fields.AssetFuelCardID:
						    // Named @p_FuelCardNumber to match the FuelCardNumber column. An empty
						    // value becomes null.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelCardNumber", (string.IsNullOrEmpty( fieldValues[advanceFilterIndex])? (object)null:fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentFuelCardNumber", currentFieldValues[advanceFilterIndex]));
                            break;
		                case Fields.StateID:
                            // The new state must parse as an int. The current value stays a string
                            // so it can list several IDs.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_StateID", Convert.ToInt32(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentStateID", currentFieldValues[advanceFilterIndex]));
                            break;
		                case Fields.ZIPCode:
						    // An empty new ZIP code becomes null. A blank current value makes
						    // GetParameters match '' or NULL.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_ZIPCode", (string.IsNullOrEmpty( fieldValues[advanceFilterIndex])? (object)null:fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentZIPCode", currentFieldValues[advanceFilterIndex]));
                            break;
		                case Fields.AssetFuelNumber:
						    // An empty new fuel number becomes null, and non-blank current values
						    // are compared by equality.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelNumber", (string.IsNullOrEmpty( fieldValues[advanceFilterIndex])? (object)null:fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentFuelNumber", currentFieldValues[advanceFilterIndex]));
                            break;
		                case Fields.AssetFleetNumber:
						    // An empty new fleet number becomes null, and non-blank current values
						    // are compared by equality.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_FleetNumber", (string.IsNullOrEmpty( fieldValues[advanceFilterIndex])? (object)null:fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentFleetNumber", currentFieldValues[advanceFilterIndex]));
                            break;
                        case Fields.EngineOilUnitTypeID:
                            // An empty new unit becomes null. The current value may list several
                            // unit IDs.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_EngineOilUnitID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : Convert.ToInt32(fieldValues[advanceFilterIndex]))));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentEngineOilUnitID", currentFieldValues[advanceFilterIndex]));
                            break;
		                case Fields.EngineOilCapacity:
						    // The new capacity is trimmed before conversion, so surrounding spaces
						    // are accepted. The current capacity is converted without trimming.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_EngineOilCapacity", Convert.ToDecimal(fieldValues[advanceFilterIndex].Trim())));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentEngineOilCapacity", Convert.ToDecimal(currentFieldValues[advanceFilterIndex])));
                            break;
		                case Fields.FuelHistoryQuantityReference:
						    // Both values become ints when present.
						    // @p_FuelHistoryQuantityReference also drives GetParameters' NOT
						    // EXISTS check, which skips assets that already use the new reference.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelHistoryQuantityReference", (string.IsNullOrEmpty( fieldValues[advanceFilterIndex])? (object)null:Convert.ToInt32(fieldValues[advanceFilterIndex]))));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentFuelHistoryQuantityReference", Convert.ToInt32(currentFieldValues[advanceFilterIndex])));
                            break;
		                case Fields.BillResidualValue:
						    // Convert.ToBoolean on a string accepts only "True" or "False" in any
						    // case. Other text such as "1" throws FormatException.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_IsAppliedPastResidualValue",Convert.ToBoolean( fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentIsAppliedPastResidualValue", Convert.ToBoolean(currentFieldValues[advanceFilterIndex])));
                            break;
						case Fields.BillMonth:
							// The month parameters are added only when BillMonthlist has at least
							// one character. A null BillMonthlist throws NullReferenceException
							// here.
							if (BillMonthlist.Length > advanceFilterIndex)
							{
							// One @p_BillMonthValue serves every month column in the SET, and one
							// @p_CurrentBillMonthValue serves every test in the WHERE.
							cmd.Parameters.Add(ctx.CreateParameter("@p_BillMonthValue",Convert.ToBoolean( fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentBillMonthValue", Convert.ToBoolean(currentFieldValues[advanceFilterIndex])));
							}
                            break;
						case Fields.InsurCoverAmount:
						    // Both amounts must parse as decimals. GetParameters compares the
						    // stored amount with @p_CurrentInsurCoverAmount.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_InsurCoverAmount", Convert.ToDecimal(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentInsurCoverAmount", Convert.ToDecimal(currentFieldValues[advanceFilterIndex])));
                            break;
                        case Fields.PMCycleLength:
                            // Adds the new length, the current length when non-empty, and the
                            // cycle type ID. The type ID chooses the DATEADD unit for date cycles
                            // and filters the rows for all three cycle kinds.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PMCycleLength", Convert.ToInt32(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex]))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentPMCycleLength", Convert.ToInt32(currentFieldValues[advanceFilterIndex])));
                            // A null PmSaCycleTypeIDList leaves a single space here, which
                            // Convert.ToInt32 rejects with FormatException.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PmCycleTypeID", Convert.ToInt32(pmSaCycleTypeIds[advanceFilterIndex])));
                            break;
                        case Fields.SACycleLength:
                            // Mirrors the PM case with the SA names. @p_SaCycleTypeID comes from
                            // the same cycle type ID list.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_SACycleLength", Convert.ToInt32(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex]))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentSACycleLength", Convert.ToInt32(currentFieldValues[advanceFilterIndex])));
                            cmd.Parameters.Add(ctx.CreateParameter("@p_SaCycleTypeID", Convert.ToInt32(pmSaCycleTypeIds[advanceFilterIndex])));
                            break;
                        case Fields.PmCycleType:
                            // The parameter name carries the index as a suffix, giving
                            // @p_PmCycleType0 for the first field.
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_PmCycleType{0}", advanceFilterIndex), Convert.ToInt32(fieldValues[advanceFilterIndex])));
							break;
                        case Fields.SaCycleType:
                            // The index is the name suffix here as well, so the first field gives
                            // @p_SaCycleType0.
                            cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_SaCycleType{0}", advanceFilterIndex), Convert.ToInt32(fieldValues[advanceFilterIndex])));
                            break;
                        case Fields.AssetMeterIsRequiredFuelPurchase:
                            // Adds one indexed parameter per selected meter type. GetParameters
                            // writes matching @p_MeterTypeIDValue0 to @p_MeterTypeIDValue(n-1)
                            // names in an OR group.
                            if (selectedMeterTypes.Any())
                            {
                                for (int i = 0; i < selectedMeterTypes.Count(); i++)
                                {
                                    cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_MeterTypeIDValue{0}", i), selectedMeterTypes[i]));
                                }
                            }
                            // The fuel-purchase flags must be "True" or "False" text for
                            // Convert.ToBoolean.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRequiredFuel", Convert.ToBoolean(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentIsRequiredFuel", Convert.ToBoolean(currentFieldValues[advanceFilterIndex])));
                            break;
                        case Fields.AssetMeterIsRequiredTelematicsInterface:
                            if (selectedMeterTypes.Any())
                            {
                                for (int i = 0; i < selectedMeterTypes.Count(); i++)
                                {
                                    cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_MeterTypeIDValue{0}", i), selectedMeterTypes[i]));
                                }
                            }
                            // The new and current telematics values are passed as raw strings
                            // without boolean conversion.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRequiredTelematics", fieldValues[advanceFilterIndex]));
                            cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentIsRequiredTelematics", currentFieldValues[advanceFilterIndex]));
                            break;
						case Fields.AssetMeterIsRequiredWorkOrder:
                            if (selectedMeterTypes.Any())
                            {
                                for (int i = 0; i < selectedMeterTypes.Count(); i++)
                                {
                                    cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_MeterTypeIDValue{0}", i), selectedMeterTypes[i]));
                                }
                            }
                            // As with fuel purchase: meter type parameters first, then the two
                            // work-order flags as booleans.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRequiredWorkOrder", Convert.ToBoolean(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentIsRequiredWorkOrder", Convert.ToBoolean(currentFieldValues[advanceFilterIndex])));
                            break;
                        case Fields.AssetMeterValidateOnImport:
                            if (selectedMeterTypes.Any())
                            {
                                for (int i = 0; i < selectedMeterTypes.Count(); i++)
                                {
                                    cmd.Parameters.Add(ctx.CreateParameter(string.Format("@p_MeterTypeIDValue{0}", i), selectedMeterTypes[i]));
                                }
                            }
                            // The validate-on-import flags are parsed with Convert.ToBoolean,
                            // after the meter type parameters.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ValidateOnImport", Convert.ToBoolean(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentValidateOnImport", Convert.ToBoolean(currentFieldValues[advanceFilterIndex])));
                            break;
                        case Fields.ContactPersonID:
                            // An empty new person becomes null. GetParameters uses
                            // @p_ContactPersonID both to join the new person's record and in its
                            // "> 0" test.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ContactPersonID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentContactPersonID", currentFieldValues[advanceFilterIndex]));
                            break;
						case Fields.ContactRoles:
							// In delete mode GetSearchQuery writes no SET or INSERT for contact
							// roles, so the new role is not sent.
							if (!IsDelete)
							{
								cmd.Parameters.Add(ctx.CreateParameter("@p_ContactRoleID", (string.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : fieldValues[advanceFilterIndex])));
							}
							if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
								cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentContactRoleID", currentFieldValues[advanceFilterIndex]));
							break;
						case Fields.ContactStartDate:
                            // An empty new start date becomes null. GetParameters' overlap checks
                            // handle a null start through their "IS NULL" branches.
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ContactStartDate", String.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : Convert.ToDateTime(fieldValues[advanceFilterIndex])));
						    if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentContactStartDate", Convert.ToDateTime(currentFieldValues[advanceFilterIndex])));
							break;
						case Fields.ContactEndDate:
						    // An empty new end date becomes null, which GetParameters' start-date
						    // check accepts.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_ContactEndDate", String.IsNullOrEmpty(fieldValues[advanceFilterIndex]) ? (object)null : Convert.ToDateTime(fieldValues[advanceFilterIndex])));
							if (advanceFilterIndex < currentFieldValues.Length && !string.IsNullOrEmpty(currentFieldValues[advanceFilterIndex].Trim()))
                                cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentContactEndDate", Convert.ToDateTime(currentFieldValues[advanceFilterIndex])));
							break;
						case Fields.CanEmailService:
						    // Flags must be "True" or "False". GetParameters requires a non-empty
						    // email on the person when the new flag is 1.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailService", Convert.ToBoolean(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                               cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentCanEmailService", Convert.ToBoolean(currentFieldValues[advanceFilterIndex])));
                            break;
						case Fields.CanEmailAlerts:
						    // Same flag handling as CanEmailService, for the alerts column.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailAlerts", Convert.ToBoolean(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                               cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentCanEmailAlerts", Convert.ToBoolean(currentFieldValues[advanceFilterIndex])));
                            break;
						case Fields.CanEmailPM:
						    // Same flag handling as CanEmailService, for the PM column.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailPM", Convert.ToBoolean(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
							cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentCanEmailPM", Convert.ToBoolean(currentFieldValues[advanceFilterIndex])));
                            break;
						case Fields.CanEmailAppointment:
						    // Same flag handling as CanEmailService, for the appointment column.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailAppointment", Convert.ToBoolean(fieldValues[advanceFilterIndex])));
							if (advanceFilterIndex < currentFieldValues.Length)
                            cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentCanEmailAppointment", Convert.ToBoolean(currentFieldValues[advanceFilterIndex])));
                            break;
						case Fields.CanTextService:
						    // When the new text flag is 1, GetParameters requires both a mobile
						    // phone and a carrier on the person.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_CanTextService", Convert.ToBoolean(fieldValues[advanceFilterIndex])));
                            if (advanceFilterIndex < currentFieldValues.Length)
                             cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentCanTextService", Convert.ToBoolean(currentFieldValues[advanceFilterIndex])));
                            break;
						case Fields.CanTextAlerts:
						    // Same text-flag handling as CanTextService, for the alerts column.
						    cmd.Parameters.Add(ctx.CreateParameter("@p_CanTextAlerts", Convert.ToBoolean(fieldValues[advanceFilterIndex])));
							if (advanceFilterIndex < currentFieldValues.Length)
                            cmd.Parameters.Add(ctx.CreateParameter("@p_CurrentCanTextAlerts", Convert.ToBoolean(currentFieldValues[advanceFilterIndex])));
							break;
                        // Fields without a case here add no field parameters. The statement still
                        // receives the filter parameters and the asset ID list.
                        default:
                            break;
                    }
                }
                // Added last on every call. The SQL reads it as @p_AssetIds in both OUTER APPLY
                // clauses, and its comma list decides which assets are changed and reported.
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetIDs", AssetIDList));
            }

            private string GetSearchQuery()
            {
                // Receives the first field ID. Parsing failure leaves it 0 and skips everything
                // after the statement keyword.
                int fieldId = 0;
                string[] fieldIDs = FieldIDList != null ? FieldIDList.Split(',') : new string[] { " " };
                // Cycle kind letters. Only element 0 is compared with "D", "M" and "F" when
                // writing cycle length updates.
                string[] pmSaCycleType = PmSaCycleTypeList != null ? PmSaCycleTypeList.Split(fieldSeparator, StringSplitOptions.None) : new string[] { " " };

                // Empty unless BillMonthlist has text. int.Parse throws FormatException on a
                // non-numeric month. With no months, the BillMonth case writes nothing.
                int[] selectedBillMonths = new int[0];
                if (!string.IsNullOrEmpty(BillMonthlist))
                    selectedBillMonths = BillMonthlist.Split(',').Select(int.Parse).ToArray();

	            // Created on every call. The OUTPUT clauses fill it, and the final SELECT
	            // left-joins it to compute IsUpdatedAsset.
	            StringBuilder query = new StringBuilder(" CREATE TABLE #UpdatedAssetIDs (AssetID INT); ");
                // Delete takes priority: when IsDelete is true the insert branch is never reached,
                // whatever IsInsert holds.
                if (IsDelete)
                {
                    query.Append(" DELETE FROM ");
                }
                else
                    if (IsInsert)
                    {
                        // Insert mode writes no statement keyword here. ContactRoles supplies its
                        // own INSERT INTO, and this temp table collects the contact IDs it
                        // outputs.
                        query.Append(" CREATE TABLE #UpdatedContactIDs (ContactID INT); ");
                    }
                    else
                    {
                        // UPDATE ... FROM form: the table named next is the target, and the FROM
                        // and joins built later, starting at Asset.Asset, decide which rows it
                        // touches.
                        query.Append(" UPDATE ");
                    }

                // A non-integer first ID returns only the prefix written so far, with no statement
                // body, OUTPUT, WHERE or reporting SELECT.
                if (int.TryParse(fieldIDs[0], out fieldId))
                {
                    // Each case writes the target table and SET list for one column, using the
                    // parameter name that SetParameters adds for the same field.
                    switch ((Fields)fieldId)
                    {
                        case Fields.AcquireDate:
                            // Targets Asset.Acquire. No OUTPUT clause is written here, so the
                            // generic OUTPUT of Asset.Asset.AssetID is appended after the switch.
                            query.Append(" Asset.Acquire SET [Asset].[Acquire].[AcquireDate] = @p_AcquireDate ");
                            break;
						case Fields.BaseRate:
                            // The Asset.Bill cases that follow differ only in the column they set.
                            // GetParameters adds the LEFT OUTER JOIN to Asset.Bill that ties these
                            // rows to the asset.
                            query.Append(" Asset.Bill SET [Asset].[Bill].[BaseRate] = @p_BaseRate ");
                            break;
						case Fields.BaseRateDetail:
                            query.Append(" Asset.Bill SET [Asset].[Bill].[BaseRateDetails] = @p_BaseRateDetails ");
                            break;
						case Fields.BillCode:
                            query.Append(" Asset.Bill SET [Asset].[Bill].[BillCode] = @p_BillCode ");
                            break;
						case Fields.CustomRate:
                            query.Append(" Asset.Bill SET [Asset].[Bill].[CustomRate] = @p_CustomRate ");
                            break;
						case Fields.CustomRateType:
                            query.Append(" Asset.Bill SET [Asset].[Bill].[CustomRateType] = @p_CustomRateType ");
                            break;
						
						// Insurance premium rate on Asset.Bill, set from the string parameter
						// SetParameters supplies unconverted.
						case Fields.InsurPremiumRate:
                            query.Append(" Asset.Bill SET [Asset].[Bill].[InsurPremiumRate] = @p_InsurPremiumRate ");
                            break;
                        case Fields.MeterRateOverride:
                            // Receives 0 rather than NULL when the new value was empty, as
                            // prepared by SetParameters.
                            query.Append(" Asset.Bill SET [Asset].[Bill].[MeterRateOverride] = @p_MeterRateOverride ");
                            break;
						case Fields.RepairRateOverride:
                            query.Append(" Asset.Bill SET [Asset].[Bill].[RepairRateOverride] = @p_RepairRateOverride ");
                            break;
						case Fields.ReplaceFundRate:
                            query.Append(" Asset.Bill SET [Asset].[Bill].[ReplaceFundRate] = @p_ReplaceFundRate ");
                            break;
						case Fields.AssetCustomSpecCategory:
                            // The Asset.CustomSpec cases update every custom spec row that the
                            // joins and WHERE tie to a selected asset.
                            query.Append(" Asset.CustomSpec SET [Asset].[CustomSpec].[CustomSpecCategoryID] = @p_AssetCustomSpecCategoryID ");
                            break;
						case Fields.AssetCustomSpecType:
                            query.Append(" Asset.CustomSpec SET [Asset].[CustomSpec].[CustomSpecTypeID] = @p_AssetCustomSpecTypeID ");
                            break;
						case Fields.AssetCustomSpecText:
                            query.Append(" Asset.CustomSpec SET [Asset].[CustomSpec].[CustomSpecText] = @p_AssetCustomSpecText ");
                            break;
						case Fields.AssetCustomSpecNumber:
                            query.Append(" Asset.CustomSpec SET [Asset].[CustomSpec].[CustomSpecNumber] = @p_AssetCustomSpecNumber ");
                            break;
						case Fields.AssetCustomSpecDesc:
                            query.Append(" Asset.CustomSpec SET [Asset].[CustomSpec].[CustomSpecDesc] = @p_AssetCustomSpecDesc ");
                            break;
						case Fields.DisposeCost:
                            // The Asset.Dispose cases rely on GetParameters joining Asset.Dispose
                            // on AssetID.
                            query.Append(" Asset.Dispose SET [Asset].[Dispose].[DisposeCost] = @p_DisposeCost ");
                            break;
						case Fields.DisposeDate:
                            query.Append(" Asset.Dispose SET [Asset].[Dispose].[DisposeDate] = @p_DisposeDate ");
                            break;
						case Fields.DisposeStatus:
                            query.Append(" Asset.Dispose SET [Asset].[Dispose].[DisposeStatus] = @p_DisposeStatus ");
                            break;
                        case Fields.EngineSerialNumber:
                            // Engine columns on Asset.Engine; the generic OUTPUT is added after
                            // the switch.
                            query.Append(" Asset.Engine SET [Asset].[Engine].[EngineSerialNumber] = @p_EngineSerialNumber ");
                            break;
						case Fields.FuelID:
                            // Changing FuelID is guarded in GetParameters, which skips assets that
                            // already have a row with the new fuel.
                            query.Append(" Asset.Fuel SET [Asset].[Fuel].[FuelID] = @p_FuelID ");
                            break;
						case Fields.FuelCapacity:
                            query.Append(" Asset.Fuel SET [Asset].[Fuel].[FuelCapacity] = @p_FuelCapacity ");
                            break;
						case Fields.Pm:
                            // The Pm column on Asset.Pm. The WHERE written for this field keeps
                            // only rows whose value differs from the new one.
                            query.Append(" Asset.Pm SET [Asset].[Pm].[Pm] = @p_Pm ");
                            break;
						case Fields.ConditionFactor:
                            // The Asset.Replace cases take percentage fields already divided by
                            // 100 in SetParameters.
                            query.Append(" Asset.Replace SET [Asset].[Replace].[ConditionFactor] = @p_ConditionFactor ");
                            break;
						case Fields.DeprecLifeExpect:
                            query.Append(" Asset.Replace SET [Asset].[Replace].[DeprecLifeExpect] = @p_DeprecLifeExpect ");
                            break;
						case Fields.InflationRate:
                            query.Append(" Asset.Replace SET [Asset].[Replace].[InflationRate] = @p_InflationRate ");
                            break;
						case Fields.ReplaceCollected:
                            query.Append(" Asset.Replace SET [Asset].[Replace].[ReplaceCollected] = @p_ReplaceCollected ");
                            break;
						case Fields.ReplaceID:
                            query.Append(" Asset.Replace SET [Asset].[Replace].[ReplaceFundID] = @p_ReplaceFundID ");
                            break;
						case Fields.ReplaceGroupID:
                            query.Append(" Asset.Replace SET [Asset].[Replace].[ReplaceGroupID] = @p_ReplaceGroupID ");
                            break;
						case Fields.ResidualValue:
                            query.Append(" Asset.Replace SET [Asset].[Replace].[ResidualValue] = @p_ResidualValue ");
                            break;
						case Fields.SalvageRate:
                            query.Append(" Asset.Replace SET [Asset].[Replace].[SalvageRate] = @p_SalvageRate ");
                            break;
						case Fields.UsefulLife:
                            query.Append(" Asset.Replace SET [Asset].[Replace].[UsefulLife] = @p_UsefulLife ");
                            break;
						case Fields.Comments:
                            // Asset.Asset is itself the target, so its OUTPUT clause is written
                            // here using inserted.AssetID from the updated row.
                            query.Append(" Asset.Asset SET [Asset].[Asset].[AssetComment] = @p_AssetComment ");
	                        // The text of this OUTPUT clause stops the generic OUTPUT after the
	                        // switch from being added a second time. It also opens the FROM
	                        // Asset.Asset that the OUTER APPLY attaches to.
	                        query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						case Fields.Priority:
                            query.Append(" Asset.Asset SET [Asset].[Asset].[PriorityID] = @p_AssetPriorityID ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						case Fields.Shop:
                            query.Append(" Asset.Asset SET [Asset].[Asset].[AssetShop] = @p_AssetShop ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						case Fields.Status:
                            query.Append(" Asset.Asset SET [Asset].[Asset].[AssetStatus] = @p_AssetStatus ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						case Fields.Availability:
                            query.Append(" Asset.Asset SET [Asset].[Asset].[Availability] = @p_Availability ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						case Fields.Class:
                            query.Append(" Asset.Asset SET [Asset].[Asset].[Class] = @p_Class ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						case Fields.DriveTrain:
                            query.Append(" Asset.Asset SET [Asset].[Asset].[DriveTrain] = @p_DriveTrain ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						case Fields.GrossVehicleWeight:
                            query.Append(" Asset.Asset SET [Asset].[Asset].[GrossVehicleWeight] = @p_GVW ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						
						case Fields.License:
                            query.Append(" Asset.Asset SET [Asset].[Asset].[License] = @p_License ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						case Fields.Location:
                            query.Append(" Asset.Asset SET [Asset].[Asset].[Location] = @p_Location ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						case Fields.MonitorGroup:
                            query.Append(" Asset.Asset SET [Asset].[Asset].[MonitorGroup] = @p_MonitorGroup ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						
						case Fields.SerialNumber:
                            query.Append(" Asset.Asset SET [Asset].[Asset].[SerialNumber] = @p_SerialNumber ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						case Fields.BodySerialNumber:
                            query.Append(" Asset.Asset SET [Asset].[Asset].[BodySerialNumber] = @p_BodySerialNumber ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						case Fields.ChassisSerialNumber:
                            query.Append(" Asset.Asset SET [Asset].[Asset].[ChassisSerialNumber] = @p_ChassisSerialNumber ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						case Fields.Site:
                            query.Append(" Asset.Asset SET [Asset].[Asset].[Site] = @p_Site ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						
						case Fields.Year:
                            // Bracketed table name. It is followed by the same inserted.AssetID
                            // OUTPUT as the other Asset.Asset columns.
                            query.Append(" [Asset].[Asset] SET [Asset].[Asset].[Year] = @p_Year ");
							query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
						case Fields.AirPressure:
						    // The [Asset].[Tire] cases rely on GetParameters joining Asset.Tire on
						    // AssetID, and on the generic OUTPUT appended later.
						    query.Append(" [Asset].[Tire] SET [Asset].[Tire].[AirPressure] = @p_AirPressure ");
                            break;
						
						case Fields.TireSerialNumber:
						    query.Append(" [Asset].[Tire] SET [Asset].[Tire].[TireSerialNumber] = @p_TireSerialNumber ");
                            break;
						
						
						case Fields.TreadDepth:
						    query.Append(" [Asset].[Tire] SET [Asset].[Tire].[TreadDepth] = @p_TreadDepth ");
                            break;
						
						case Fields.Transmission:
                            // The Asset.Transmission cases follow the same pattern with their own
                            // join, added by GetParameters.
                            query.Append(" Asset.Transmission SET [Asset].[Transmission].[Transmission] = @p_Transmission ");
                            break;
						
						case Fields.TransmissionFluidCapacity:
                            query.Append(" Asset.Transmission SET [Asset].[Transmission].[FluidCapacity] = @p_FluidCapacity ");
                            break;
						
						case Fields.TransmissionSerialNumber:
						    query.Append(" Asset.Transmission SET [Asset].[Transmission].[TransmissionSerialNumber] = @p_TransmissionSerialNumber ");
                            break;

                        
						case Fields.AssetUsage:
                            // In delete mode only the table name is written, giving "DELETE FROM
                            // [Asset].[Usage] OUTPUT Asset.Asset.AssetID ... FROM Asset.Asset
                            // ...". That form removes the usage rows matched by the WHERE from
                            // GetParameters.
                            if (IsDelete)
                            { query.Append(" [Asset].[Usage] "); }
                            else
                            { query.Append(" Asset.Usage SET [Asset].[Usage].[AssetUsage] = @p_AssetUsage "); }
                            break;

                        case Fields.EngineID:
                            query.Append(" Asset.Engine SET [Asset].[Engine].[EngineID] = @p_EngineID ");
                            break;

                        case Fields.EngineOilTypeID:
                            query.Append(" Asset.Engine SET [Asset].[Engine].[OilID] = @p_OilID ");
                            break;

                        case Fields.FuelUnitID:
                            query.Append(" Asset.Fuel SET [Asset].[Fuel].[FuelUnitID] = @p_FuelUnitID ");
                            break;

                        case Fields.ColorID:
                            // ColorID on Asset.Asset, with the inserted.AssetID OUTPUT written
                            // right after.
                            query.Append(" Asset.Asset SET [Asset].[Asset].[ColorID] = @p_ColorID ");
                            query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;

                        case Fields.MakeID:
                            // Changes the make and moves ModelID to TM2.ModelID, the model with
                            // the same name under the new make. TM1 and TM2 are INNER JOINs added
                            // by GetParameters, so an asset whose model name has no counterpart
                            // under the new make is not updated.
                            query.Append(" Asset.Asset SET [Asset].[Asset].[MakeID] = @p_MakeID, [Asset].[Asset].[ModelID] = TM2.[ModelID] ");
                            query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;

                        case Fields.ModelID:
                            // No trailing space is needed because the OUTPUT text that follows
                            // starts with one.
                            query.Append(" Asset.Asset SET [Asset].[Asset].[ModelID] = @p_ModelID");
                            query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;

                        case Fields.TirePositionID:
                            query.Append(" Asset.Tire SET [Asset].[Tire].[TirePositionID] = @p_TirePositionID");
                            break;

                        case Fields.AirPressureUnitTypeID:
                            query.Append(" Asset.Tire SET [Asset].[Tire].[AirPressureUnitID] = @p_AirPressureUnitID");
                            break;

                        case Fields.TireTypeID:
                            query.Append(" Asset.Tire SET [Asset].[Tire].[TireID] = @p_TireID");
                            break;

                        case Fields.TransmissionFluidTypeID:
                            query.Append(" Asset.Transmission SET [Asset].[Transmission].[FluidID] = @p_FluidID");
                            break;

                        case Fields.TransmissionFluidUnit:
                            query.Append(" Asset.Transmission SET [Asset].[Transmission].[FluidUnitID] = @p_FluidUnitID");
                            break;
						case Fields.AssetRoleID:
                            // AssetRoleID on Asset.ContactRole. GetParameters joins the contact
                            // and contact role tables to reach these rows.
                            query.Append(" Asset.ContactRole SET [Asset].[ContactRole].[AssetRoleID] = @p_AssetRoleID");
                            break;
						case Fields.AssetCustomSpecQty:
						    query.Append(" Asset.CustomSpec SET [Asset].[CustomSpec].[CustomSpecQty] = @p_AssetCustomSpecQty");
                            break;
                        case Fields.EngineLocationID:
                            query.Append(" Asset.Engine SET [Asset].[Engine].[EngineLocationID] = @p_EngineLocationID");
                            break;

                        case Fields.AcquireType:
                            query.Append(" Asset.Acquire SET [Asset].[Acquire].[AcquireTypeID] = @p_AcquireTypeID ");
                            break;

                        case Fields.SystemType:
                            // Updates the SaID of Asset.Sa rows, reached through GetParameters'
                            // join of Asset.Sa on AssetID.
                            query.Append(" Asset.Sa SET [Asset].[Sa].[SaID] = @p_SaID");
                            break;

		                case Fields.AssetFuelCardID:
		                    // Fuel card, state, ZIP, fuel and fleet numbers all live on
		                    // Asset.Asset and carry their own inserted.AssetID OUTPUT.
		                    query.Append(" Asset.Asset SET [Asset].[Asset].[FuelCardNumber] = @p_FuelCardNumber");
			                query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
		                case Fields.StateID:
		                    query.Append(" Asset.Asset SET [Asset].[Asset].[StateID] = @p_StateID");
			                query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
		                case Fields.ZIPCode:
		                    query.Append(" Asset.Asset SET [Asset].[Asset].[ZIPCode] = @p_ZIPCode");
			                query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
		                case Fields.AssetFuelNumber:
		                    query.Append(" Asset.Asset SET [Asset].[Asset].[FuelNumber] = @p_FuelNumber");
			                query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
		                case Fields.AssetFleetNumber:
		                    query.Append(" Asset.Asset SET [Asset].[Asset].[FleetNumber] = @p_FleetNumber");
			                query.Append(" OUTPUT inserted.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                            break;
                        case Fields.EngineOilUnitTypeID:
                            query.Append(" Asset.Engine SET [Asset].[Engine].[OilUnitID] = @p_EngineOilUnitID");
                            break;
		                case Fields.EngineOilCapacity:
		                    // Engine oil capacity on Asset.Engine, set from the trimmed decimal
		                    // prepared in SetParameters.
		                    query.Append(" Asset.Engine SET [Asset].[Engine].[OilCapacity] = @p_EngineOilCapacity");
                            break;
		                case Fields.FuelHistoryQuantityReference:
		                    query.Append(" Asset.Fuel SET [Asset].[Fuel].[HistoryQtyReference] = @p_FuelHistoryQuantityReference");
			                break;
		                case Fields.BillResidualValue:
		                    // Boolean column on Asset.Bill, set from the value parsed with
		                    // Convert.ToBoolean.
		                    query.Append(" Asset.Bill SET [Asset].[Bill].[IsAppliedPastResidualValue] = @p_IsAppliedPastResidualValue");
			                break;
						case Fields.InsurCoverAmount:
		                    query.Append(" Asset.Bill SET [Asset].[Bill].[InsurCoverAmount] = @p_InsurCoverAmount");
							break;

                        case Fields.PMCycleLength:
                            // Element 0 of the letter list selects the cycle table, and the
                            // comparison is exact. Any other value writes no target or SET text
                            // for this field.
                            if (pmSaCycleType[0].ToString() == "D")
                            {
                                query.Append(" Asset.PMDateCycle SET [Asset].[PMDateCycle].[PmDateLength] = @p_PMCycleLength, ");
                                // Date cycles also get their modification time reset to the
                                // server's UTC time.
                                query.Append(" [Asset].[PMDateCycle].[ModifiedDate] =  GETUTCDATE(), ");
                                // Recomputes the next due date from the previous one. For cycle
                                // type ID 1001 and length 3, the next date is the previous date
                                // plus 3 months. 1002 adds days, 1003 years, 1004 weeks, and 1005
                                // adds one year whatever the length. Any other ID gives NULL
                                // because the CASE has no ELSE.
                                query.Append(" [Asset].[PMDateCycle].[PmDateNextDate] = CASE WHEN @p_PmCycleTypeID = 1001 THEN (DATEADD(MM,@p_PMCycleLength,[Asset].[PMDateCycle].[PmDatePreviousDate] )) ");
                                query.Append(" WHEN @p_PmCycleTypeID = 1002 THEN (DATEADD(DD,@p_PMCycleLength,[Asset].[PMDateCycle].[PmDatePreviousDate] )) ");
                                query.Append(" WHEN @p_PmCycleTypeID = 1003 THEN (DATEADD(YY,@p_PMCycleLength,[Asset].[PMDateCycle].[PmDatePreviousDate] )) ");
                                query.Append(" WHEN @p_PmCycleTypeID = 1004 THEN (DATEADD(WK,@p_PMCycleLength,[Asset].[PMDateCycle].[PmDatePreviousDate] )) ");
                                query.Append(" WHEN @p_PmCycleTypeID = 1005 THEN (DATEADD(YY,1,[Asset].[PMDateCycle].[PmDatePreviousDate] ))  END ");
                            }
                            else if (pmSaCycleType[0].ToString() == "M")
                            {
                                // Meter cycles: next due equals previous reading plus length. For
                                // example, a previous reading of 12000 with a length of 5000 gives
                                // 17000.
                                query.Append(" Asset.PmMeterCycle SET [Asset].[PmMeterCycle].[PmMeterLength] = @p_PMCycleLength, ");
                                query.Append(" [Asset].[PmMeterCycle].[PmMeterNext] = [Asset].[PmMeterCycle].[PmMeterPrevious] +  @p_PMCycleLength ");
                            }
                            else if (pmSaCycleType[0].ToString() == "F")
                            {
                                // Fuel cycles use the same additive rule as meter cycles, on the
                                // fuel columns.
                                query.Append(" Asset.PmFuelCycle SET [Asset].[PmFuelCycle].[PmFuelLength] = @p_PMCycleLength, ");
                                query.Append(" [Asset].[PmFuelCycle].[PmFuelNext] = [Asset].[PmFuelCycle].[PmFuelPrevious] +  @p_PMCycleLength ");
                            }
                            break;
                        case Fields.SACycleLength:
                            // SA cycles mirror the PM branches on the SA tables, without touching
                            // ModifiedDate.
                            if (pmSaCycleType[0].ToString() == "D")
                            {
                                query.Append(" Asset.SADateCycle SET [Asset].[SADateCycle].[SaDateLength] = @p_SACycleLength, ");
                                // Same date arithmetic as the PM date cycle, driven by
                                // @p_SaCycleTypeID and @p_SACycleLength.
                                query.Append(" [Asset].[SADateCycle].[SaDateNextDate] = CASE WHEN @p_SaCycleTypeID = 1001 THEN (DATEADD(MM,@p_SACycleLength,[Asset].[SADateCycle].[SaDatePreviousDate] )) ");
                                query.Append(" WHEN @p_SaCycleTypeID = 1002 THEN (DATEADD(DD,@p_SACycleLength,[Asset].[SADateCycle].[SaDatePreviousDate] )) ");
                                query.Append(" WHEN @p_SaCycleTypeID = 1003 THEN (DATEADD(YY,@p_SACycleLength,[Asset].[SADateCycle].[SaDatePreviousDate] )) ");
                                query.Append(" WHEN @p_SaCycleTypeID = 1004 THEN (DATEADD(WK,@p_SACycleLength,[Asset].[SADateCycle].[SaDatePreviousDate] )) ");
                                query.Append(" WHEN @p_SaCycleTypeID = 1005 THEN (DATEADD(YY,1,[Asset].[SADateCycle].[SaDatePreviousDate] ))  END ");
                            }
                            else if (pmSaCycleType[0].ToString() == "M")
                            {
                                query.Append(" Asset.SaMeterCycle SET [Asset].[SaMeterCycle].[SaMeterLength] = @p_SACycleLength, ");
                                query.Append(" [Asset].[SaMeterCycle].[SaMeterNext] = [Asset].[SaMeterCycle].[SaMeterPrevious] +  @p_SACycleLength ");
                            }
                            else if (pmSaCycleType[0].ToString() == "F")
                            {
                                query.Append(" Asset.SaFuelCycle SET [Asset].[SaFuelCycle].[SaFuelLength] = @p_SACycleLength, ");
                                query.Append(" [Asset].[SaFuelCycle].[SaFuelNext] = [Asset].[SaFuelCycle].[SaFuelPrevious] +  @p_SACycleLength ");
                            }
                            break;
						case Fields.BillMonth:
							// Writes nothing when no months were parsed.
							if (selectedBillMonths.Any())
							{
							    // Writes the target and SET keyword unless the query text already
							    // contains "Asset.Bill.AssetID".
							    if (!query.ToString().Contains("Asset.Bill.AssetID"))
                                {
                                    query.Append(" Asset.Bill SET ");
                                }
								// One assignment per selected month, all to @p_BillMonthValue. Two
								// months give "[IsBill…] = @p_BillMonthValue ,  [IsBill…] =
								// @p_BillMonthValue". A number not covered by the Month cases adds
								// no column.
								foreach (int curr in selectedBillMonths)
								{
									switch ((Month)curr)
									{
										case Month.January:
											query.Append(" [Asset].[Bill].[IsBillJan] = @p_BillMonthValue ");
						                    break;
						                case Month.February:
											query.Append(" [Asset].[Bill].[IsBillFeb] = @p_BillMonthValue ");                            
						                    break;
						                case Month.March:
											query.Append(" [Asset].[Bill].[IsBillMar] = @p_BillMonthValue ");
						                    break;
						                case Month.April:
											query.Append(" [Asset].[Bill].[IsBillApr] = @p_BillMonthValue ");
						                    break;
						                case Month.May:
											query.Append(" [Asset].[Bill].[IsBillMay] = @p_BillMonthValue ");
						                    break;
						                case Month.June:
											query.Append(" [Asset].[Bill].[IsBillJun] = @p_BillMonthValue ");
						                    break;
						                case Month.July:
											query.Append(" [Asset].[Bill].[IsBillJul] = @p_BillMonthValue ");
						                    break;
						                case Month.August:
											query.Append(" [Asset].[Bill].[IsBillAug] = @p_BillMonthValue ");
						                    break;
						                case Month.September:
											query.Append(" [Asset].[Bill].[IsBillSep] = @p_BillMonthValue ");
						                    break;
						                case Month.October:
											query.Append(" [Asset].[Bill].[IsBillOct] = @p_BillMonthValue ");
						                    break;
						                case Month.November:
											query.Append(" [Asset].[Bill].[IsBillNov] = @p_BillMonthValue ");
						                    break;
						                case Month.December:
											query.Append(" [Asset].[Bill].[IsBillDec] = @p_BillMonthValue ");
                                        	break;
									}
									// A comma follows every month whose value differs from the
									// list's last element, which keeps a trailing comma off the
									// final assignment.
									if (selectedBillMonths.Last() != curr)
									{
										query.Append(", ");
								    }
								}
							}
							break;

                        case Fields.AssetMeterIsRequiredFuelPurchase:
                            // The meter flag cases update Asset.Meter rows. GetParameters joins
                            // them with an INNER JOIN and can narrow them to the selected meter
                            // types.
                            query.Append(" [Asset].[Meter] SET [Asset].[Meter].[IsRequiredFuel] = @p_IsRequiredFuel");
                            break;
                        case Fields.AssetMeterIsRequiredTelematicsInterface:
                            query.Append(" [Asset].[Meter] SET [Asset].[Meter].[IsRequiredTelematics] = @p_IsRequiredTelematics");
                            break;
						case Fields.AssetMeterIsRequiredWorkOrder:
                            query.Append(" [Asset].[Meter] SET [Asset].[Meter].[IsRequiredWorkOrder] = @p_IsRequiredWorkOrder");
                            break;
                        case Fields.AssetMeterValidateOnImport:
                            query.Append(" [Asset].[Meter] SET [Asset].[Meter].[ValidateOnImport] = @p_ValidateOnImport");
                            break;
                        case Fields.ContactPersonID:
                            // Replaces the person on Asset.Contact. GetParameters checks that the
                            // new person can receive the notifications the contact has turned on.
                            query.Append(" [Asset].[Contact] SET [Asset].[Contact].[PersonID] = @p_ContactPersonID ");
                            break;
						case Fields.ContactRoles:
							// Contact roles have three forms: a bare table for DELETE FROM, an
							// INSERT ... SELECT in insert mode, and an UPDATE otherwise.
							if (IsDelete)
							{
								query.Append(" Asset.ContactRole ");
							}
							else if (IsInsert) {
								// Inserts one role row for each contact reached through the joins,
								// using the new role ID.
								query.Append(" INSERT INTO Asset.ContactRole (ContactID, AssetRoleID) ");
                                // Records each inserted ContactID so the batch can later map the
                                // new roles back to their assets.
                                query.Append(" OUTPUT inserted.ContactID INTO #UpdatedContactIDs ");
								// The SELECT supplies its own FROM Asset.Asset, which is why the
								// generic OUTPUT ... FROM is skipped in insert mode.
								query.Append(" SELECT Asset.Contact.ContactID, @p_ContactRoleID FROM Asset.Asset ");
							} 
							else {
                                query.Append(" [Asset].[ContactRole] SET [Asset].[ContactRole].[AssetRoleID] = @p_ContactRoleID ");
							}
							break;
						
						case Fields.ContactStartDate:
                            // The contact date and notification-flag cases update Asset.Contact,
                            // reached through GetParameters' join on AssetID.
                            query.Append(" [Asset].[Contact] SET [Asset].[Contact].[ContactStartDate] = @p_ContactStartDate ");
                            break;
						case Fields.ContactEndDate:
                            query.Append(" [Asset].[Contact] SET [Asset].[Contact].[ContactEndDate] = @p_ContactEndDate ");
                            break;
						case Fields.CanEmailService:
                            query.Append(" [Asset].[Contact] SET [Asset].[Contact].[CanEmailService] = @p_CanEmailService ");
                            break;
						case Fields.CanEmailAlerts:
                            query.Append(" [Asset].[Contact] SET [Asset].[Contact].[CanEmailAlerts] = @p_CanEmailAlerts ");
                            break;
						case Fields.CanEmailPM:
                            query.Append(" [Asset].[Contact] SET [Asset].[Contact].[CanEmailPM] = @p_CanEmailPM ");
                            break;
						case Fields.CanEmailAppointment:
                            query.Append(" [Asset].[Contact] SET [Asset].[Contact].[CanEmailAppointment] = @p_CanEmailAppointment ");
                            break;
						case Fields.CanTextService:
                            query.Append(" [Asset].[Contact] SET [Asset].[Contact].[CanTextService] = @p_CanTextService ");
                            break;
						case Fields.CanTextAlerts:
                            query.Append(" [Asset].[Contact] SET [Asset].[Contact].[CanTextAlerts] = @p_CanTextAlerts ");
                            break;
                        default:
                            break;
                    }

                    // Adds the generic OUTPUT for targets other than Asset.Asset and for the
                    // DELETE form. It records Asset.Asset.AssetID for each affected row into
                    // #UpdatedAssetIDs and opens the FROM clause. It is skipped in insert mode and
                    // whenever a case already wrote either OUTPUT text.
                    if (!IsInsert && !query.ToString().Contains("OUTPUT Asset.Asset.AssetID INTO #UpdatedAssetIDs") && !query.ToString().Contains("OUTPUT inserted.AssetID INTO #UpdatedAssetIDs"))
                    {
                        query.Append(" OUTPUT Asset.Asset.AssetID INTO #UpdatedAssetIDs FROM Asset.Asset ");
                    }

					// Pairs each Asset.Asset row with every ID in the comma list. The closing "=
					// A.Value" then keeps only the pairs where the target's AssetID equals a
					// listed ID, so unlisted assets are never changed.
					query.Append(" OUTER APPLY [faster].[fx_Split_Inline](@p_AssetIds,',') A ");

                    // With an advanced filter, its text before "WHERE " is appended as extra
                    // FROM/JOIN text, minus the single character just before "WHERE ". The WHERE
                    // part plus " AND " becomes the start of the condition that GetParameters
                    // completes.
                    if (!string.IsNullOrEmpty(AdvanceFilterQuery))
                    {
                        string itemFilterQuery = AdvanceFilterQuery;
                        // IndexOf returns -1 when "WHERE " is absent, and Substring(0, -2) then
                        // throws ArgumentOutOfRangeException. The search is case-sensitive, so
                        // "where " does not count.
                        query.Append(itemFilterQuery.Substring(0, itemFilterQuery.IndexOf("WHERE ") - 1));
                        // The filter's own conditions come first, so the field condition added by
                        // GetParameters is ANDed onto them.
                        string param = itemFilterQuery.Substring(itemFilterQuery.IndexOf("WHERE ")) + " AND ";
                        GetParameters(param,ref query);
                    }
                    else
                    {
                        // Without a filter, the field condition directly follows a bare WHERE.
                        GetParameters(" WHERE ", ref query);
                    }

                    // Closes the trailing "<table>.AssetID" left by GetParameters into an equality
                    // with each split asset ID.
                    query.Append(" =  A.Value");

                    if (IsInsert)
                    {
                        // In insert mode the OUTPUT captured contact IDs only. This maps them back
                        // to their assets so IsUpdatedAsset is set for assets that gained a role.
                        query.Append(" INSERT INTO #UpdatedAssetIDs (AssetID) SELECT DISTINCT Asset.Contact.AssetID FROM #UpdatedContactIDs INNER JOIN Asset.Contact ON Asset.Contact.ContactID = #UpdatedContactIDs.ContactID; ");
                    }

	                // Builds one reporting row per listed asset, with organization, department,
	                // shop, make, model and class descriptions from LEFT OUTER JOINs, and
	                // IsUpdatedAsset set when the asset ID appears in #UpdatedAssetIDs. The number
	                // passed to string.Format becomes the PermissionID in the RolePermission join.
	                // DISTINCT collapses duplicate rows the security joins can produce, since none
	                // of their columns are selected.
	                query.Append(string.Format(" SELECT DISTINCT Asset.Asset.AssetID, Asset.Asset.AssetNumber, Asset.Asset.AssetOrganization, faster.TLOrganization.OrganizationDesc, Asset.Asset.AssetDepartment, faster.TLDepartment.DepartmentDesc, faster.TLAssetShop.AssetShopDesc, Asset.Asset.Year, faster.TLMake.Make, faster.TLModel.Model, Asset.Asset.Class, faster.TLClass.ClassDesc, Asset.Asset.License, Asset.Asset.ChassisSerialNumber, (CASE WHEN #UpdatedAssetIDs.AssetID IS NOT NULL THEN CAST(1 AS BIT) ELSE CAST(0 AS BIT) END) AS IsUpdatedAsset INTO #TempAssetMassUpdate FROM Asset.Asset OUTER APPLY [faster].[fx_Split_Inline](@p_AssetIds,',') A LEFT OUTER JOIN faster.TLOrganization ON Asset.Asset.AssetOrganization = faster.TLOrganization.Organization LEFT OUTER JOIN faster.TLClass ON Asset.Asset.Class = faster.TLClass.Class LEFT OUTER JOIN faster.TLDepartment ON Asset.Asset.AssetDepartment = faster.TLDepartment.Department LEFT OUTER JOIN faster.TLMake ON Asset.Asset.MakeID = faster.TLMake.MakeID LEFT OUTER JOIN faster.TLModel ON ( Asset.Asset.ModelID = faster.TLModel.ModelID AND faster.TLMake.MakeID = faster.TLModel.MakeID ) LEFT OUTER JOIN faster.TLAssetShop ON Asset.Asset.AssetShop = faster.TLAssetShop.AssetShop LEFT OUTER JOIN Security.UserOrganization ON Security.UserOrganization.Organization = Asset.Asset.AssetOrganization LEFT OUTER JOIN Security.RolePermission ON (Security.RolePermission.RoleID = Security.UserOrganization.RoleID AND Security.RolePermission.PermissionID = {0}) LEFT OUTER JOIN #UpdatedAssetIDs ON #UpdatedAssetIDs.AssetID = Asset.Asset.AssetID WHERE Asset.AssetID = A.Value ", 80054));
	                // The only result set the reader sees. Its columns feed the AssetMassUpdate
	                // constructor.
	                query.Append(" SELECT * FROM #TempAssetMassUpdate; ");
	                // Temp tables live as long as the session. Dropping them lets the same
	                // connection run this batch again without CREATE TABLE failing because the
	                // table already exists.
	                query.Append(" DROP TABLE #UpdatedAssetIDs; ");
	                query.Append(" DROP TABLE #TempAssetMassUpdate; ");
                    // The contact temp table exists only in insert mode, so it is dropped only
                    // then.
                    if (IsInsert)
                    {
                        query.Append(" DROP TABLE #UpdatedContactIDs; ");
                    }
                }

                // The text is used once, as the command text in DataPortal_Execute.
                return query.ToString();
            }

			/// <summary>
			/// Gets the parameters.
			/// </summary>
			/// <param name="advanceParamList">The advance parameter list.</param>
			/// <param name="query">The query.</param>
            private void GetParameters(string advanceParamList,ref StringBuilder query)
            {
                int fieldId = 0;
                // Split as in SetParameters. Only entry 0, trimmed, selects the case.
                string[] fieldIDs = FieldIDList != null ? FieldIDList.Split(',') : new string[] { " " };
                string oper = string.Empty;
                // Element 0 decides the blank form. When it trims to empty, including for a null
                // list, which yields a single space, many cases test for '' or NULL instead of
                // using a @p_Current parameter that SetParameters would then not add.
                string[] currentFieldValues = CurrentFieldIDList != null ? CurrentFieldIDList.Split(fieldSeparator, StringSplitOptions.None) : new string[] { " " };
                int[] selectedBillMonths = new int[0];
                // Months are parsed again here, independently of GetSearchQuery, to build the OR
                // list of current month flags.
                if (!string.IsNullOrEmpty(BillMonthlist))
                    selectedBillMonths = BillMonthlist.Split(',').Select(int.Parse).ToArray();
                int[] selectedMeterTypes = new int[0];
                // Meter types are parsed again to count the @p_MeterTypeIDValue names that
                // SetParameters adds in the same order.
                if (!string.IsNullOrEmpty(MeterTypeIDList))
                    selectedMeterTypes = MeterTypeIDList.Split(',').Select(int.Parse).ToArray();
                // Cycle kind letters. The PM and SA length cases compare element 0 after
                // upper-casing.
                string[] pmSaCycleType = PmSaCycleTypeList != null ? PmSaCycleTypeList.Split(fieldSeparator, StringSplitOptions.None) : new string[] { " " };

                // The condition is collected separately so that every join appended to query ends
                // up before the WHERE text, which is added only at the very end.
                StringBuilder advanceParameterList = new StringBuilder(advanceParamList);
                int fieldIndex = 0;

                // Trims before parsing, so an entry such as " 12" still selects its case here.
                if (int.TryParse(fieldIDs[fieldIndex].Trim(), out fieldId))
                {
                    switch ((Fields)fieldId)
                    {
                        // Joins Asset.Acquire and matches the stored cost against
                        // @p_CurrentAcquireCost.
                        case Fields.AcquireCost:
                            // The marker "Asset.Acquire.AssetID" appears in the join text itself,
                            // so later cases for the same table find it and skip the join.
                            if (!query.ToString().Contains("Asset.Acquire.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Acquire ON	Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                            }
                            advanceParameterList.Append(" ([Asset].[Acquire].[AcquireCost] = @p_CurrentAcquireCost) AND Asset.Acquire.AssetID ");
                            break;
                        case Fields.AcquireDate:
                            if (!query.ToString().Contains("Asset.Acquire.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Acquire ON	Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                            }
							// A blank current date selects rows with a NULL AcquireDate. Otherwise
							// both sides go through CONVERT style 101, the mm/dd/yyyy form, and
							// back to DATETIME, so only the calendar day is compared and time of
							// day is ignored.
							if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append(" ([Asset].[Acquire].[AcquireDate] IS NULL ");
                            }
							else
							{
	                            advanceParameterList.Append(" (CONVERT(DATETIME,CONVERT(VARCHAR(10),[Asset].[Acquire].[AcquireDate],101)) = CONVERT(DATETIME,CONVERT(VARCHAR(10),@p_CurrentAcquireDate,101)) ");
							}
							// Closes the parenthesis opened above. The new acquire date is allowed
							// only if it falls on or before the asset's in-service date, or if
							// either date is null.
							advanceParameterList.Append(" AND ([Asset].[Asset].[InServiceDate] IS NULL OR CONVERT(DATETIME,CONVERT(VARCHAR(10),@p_AcquireDate,101)) <= CONVERT(DATETIME,CONVERT(VARCHAR(10),[Asset].[Asset].[InServiceDate],101)) OR @p_AcquireDate IS NULL) ) AND Asset.Acquire.AssetID");
                            break;
                        case Fields.AcquirePurchaseOrderID:
                            if (!query.ToString().Contains("Asset.Acquire.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Acquire ON	Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                            }
                            // The purchase order join is added without a marker check, after the
                            // Acquire join it depends on.
                            query.Append(" LEFT OUTER JOIN Vendor.PurchaseOrder ON Vendor.PurchaseOrder.PurchaseOrderID = Asset.Acquire.PurchaseOrderID ");
                            // A blank current value selects rows with no purchase order. Otherwise
                            // the stored ID must equal @p_CurrentAcquirePurchaseOrderID.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append("  Asset.Acquire.PurchaseOrderID IS NULL AND Asset.Acquire.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" Asset.Acquire.PurchaseOrderID = @p_CurrentAcquirePurchaseOrderID AND Asset.Acquire.AssetID ");
							}
                            break;
                        case Fields.AcquireTitle:
                            if (!query.ToString().Contains("Asset.Acquire.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Acquire ON	Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                // A blank current title matches both empty strings and NULL, since
                                // either can mean no title.
                                advanceParameterList.Append(" ([Asset].[Acquire].[AcquireTitle] = '' OR [Asset].[Acquire].[AcquireTitle] IS NULL) AND Asset.Acquire.AssetID ");
                            }
							else
							{
	                            advanceParameterList.Append(" [Asset].[Acquire].[AcquireTitle] = @p_CurrentAcquireTitle AND Asset.Acquire.AssetID ");
							}
                            break;
                        case Fields.AcquireVendorID:
                            if (!query.ToString().Contains("Asset.Acquire.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Acquire ON	Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                            }
                            // The vendor table is joined under the alias AcquireVendors, so it can
                            // coexist with the DisposeVendors alias in the same statement.
                            if (!query.ToString().Contains("AcquireVendors.VendorID"))
                            {
                                query.Append(" LEFT OUTER JOIN Vendor.Vendors AcquireVendors ON AcquireVendors.VendorID = Asset.Acquire.AcquireVendorID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                // A blank current vendor matches '' or NULL vendor IDs through the
                                // aliased table.
                                advanceParameterList.Append(" (AcquireVendors.[VendorID] = '' OR AcquireVendors.[VendorID] IS NULL) AND Asset.Acquire.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" (AcquireVendors.[VendorID] IN (@p_CurrentAcquireVendorID)) AND Asset.Acquire.AssetID ");
							}
                            break;
                        case Fields.AssetDepartmentID:
                            if (!query.ToString().Contains("faster.TLDepartment.Department"))
                            {
                                // Joins the department lookup. The IN list holds a single
                                // parameter, so it behaves as equality with
                                // @p_CurrentAssetDepartment.
                                query.Append(" LEFT OUTER JOIN faster.TLDepartment ON Asset.Asset.AssetDepartment = faster.TLDepartment.Department ");
                            }
                            advanceParameterList.Append(" [Asset].[Asset].[AssetDepartment] IN (@p_CurrentAssetDepartment) AND Asset.Asset.AssetID ");
                            break;
                        case Fields.AssetNumber:
							// AssetNumber lives on Asset.Asset, so no join is needed. The IN list
							// again holds a single parameter.
							advanceParameterList.Append(" [Asset].[Asset].[AssetNumber] IN (@p_CurrentAssetNumber) AND Asset.Asset.AssetID ");
                            break;
                        case Fields.PmCycleType:
                            // Joins Asset.Pm, Asset.PMDateCycle and IXLATODateCycle under the
                            // alias IXLATOPmDateCycle. The alias is part of the marker, so the SA
                            // alias of the same table does not satisfy it.
                            if (!query.ToString().Contains("Asset.Pm.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Pm ON	Asset.Asset.AssetID = Asset.Pm.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.PMDateCycle.AssetPmID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.PMDateCycle ON	Asset.Pm.AssetPmID = Asset.PMDateCycle.AssetPmID ");
                            }
                            if (!query.ToString().Contains("faster.IXLATODateCycle AS IXLATOPmDateCycle"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.IXLATODateCycle AS IXLATOPmDateCycle ON IXLATOPmDateCycle.DateCycleID = Asset.PMDateCycle.DateCycleID ");
                            }
                            advanceParameterList.Append(" [Asset].[PMDateCycle].[DateCycleID] ");
							advanceParameterList.Append(oper);
                            advanceParameterList.Append(" @p_PMCycleType ");
                            break;
                        // Pulls in the disposal, PM, date cycle and purchase order tables, each
                        // guarded by its own marker.
                        case Fields.DisposeID:
                            if (!query.ToString().Contains("Asset.Dispose.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Dispose ON Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Pm.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Pm ON	Asset.Asset.AssetID = Asset.Pm.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.PMDateCycle.AssetPmID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.PMDateCycle ON	Asset.Pm.AssetPmID = Asset.PMDateCycle.AssetPmID ");
                            }
                            if (!query.ToString().Contains("faster.IXLATODateCycle.DateCycleID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.IXLATODateCycle ON faster.IXLATODateCycle.DateCycleID = Asset.PMDateCycle.DateCycleID ");
                            }
                            if (!query.ToString().Contains("Vendor.PurchaseOrder.PurchaseOrderNumber"))
                            {
                                query.Append(" LEFT OUTER JOIN Vendor.PurchaseOrder ON Vendor.PurchaseOrder.PurchaseOrderNumber = Asset.Dispose.DisposePurchaseOrder ");
                            }
                            // A blank current purchase order matches '' or NULL. Otherwise the
                            // stored order must equal @p_CurrentDisposePurchaseOrder.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append("  ([Asset].[Dispose].[DisposePurchaseOrder] = '' OR [Asset].[Dispose].[DisposePurchaseOrder] IS NULL) AND Asset.Dispose.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" [Asset].[Dispose].[DisposePurchaseOrder] = @p_CurrentDisposePurchaseOrder AND Asset.Dispose.AssetID ");
							}
                            break;
                        // Joins Asset.Dispose and the vendor table under the alias DisposeVendors.
                        case Fields.DisposeVendorID:
                            if (!query.ToString().Contains("Asset.Dispose.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Dispose ON	Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                            }
                            if (!query.ToString().Contains("DisposeVendors.VendorID"))
                            {
                                query.Append(" LEFT OUTER JOIN Vendor.Vendors DisposeVendors ON DisposeVendors.VendorID = Asset.Dispose.DisposeVendorID ");
                            }
                            advanceParameterList.Append(" [Vendor].[Vendors].[VendorID] ");
							advanceParameterList.Append(oper);
                            advanceParameterList.Append(" @p_DisposeVendorID ");
                            break;
                        case Fields.InServiceDate:
                            // Compares the in-service date by calendar day via CONVERT style 101,
                            // with no join needed.
                            advanceParameterList.Append(" CONVERT(DATETIME,CONVERT(VARCHAR(10),[Asset].[Asset].[InServiceDate],101)) ");
							advanceParameterList.Append(oper);
                            advanceParameterList.Append(" @p_InServiceDate ");
                            break;
						case Fields.Organization:
						    // Here the marker is the full join text, so only an identical join
						    // already present prevents a second one.
						    if (!query.ToString().Contains(" LEFT OUTER JOIN faster.TLOrganization ON Asset.Asset.AssetOrganization = faster.TLOrganization.Organization "))
						    {
						    query.Append(" LEFT OUTER JOIN faster.TLOrganization ON Asset.Asset.AssetOrganization = faster.TLOrganization.Organization ");													
						    }						    
							advanceParameterList.Append(" [faster].[TLOrganization].[Organization] ");
							advanceParameterList.Append(oper);
                            advanceParameterList.Append(" @p_Organization ");
                            break;
						case Fields.OutServiceDate:
                            // Joins Asset.Dispose to reach OutServiceDate, which is compared by
                            // calendar day.
                            if (!query.ToString().Contains("Asset.Dispose.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Dispose ON Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                            }
                            advanceParameterList.Append(" CONVERT(DATETIME,CONVERT(VARCHAR(10),[Asset].[Dispose].[OutServiceDate],101)) ");
                            advanceParameterList.Append(oper);
                            advanceParameterList.Append(" @p_OutServiceDate ");
                            break;
					    case Fields.PMPreviousDueBegins:
                            // Joins the PM date cycle chain, sharing markers with the PmCycleType
                            // and DisposeID cases.
                            if (!query.ToString().Contains("Asset.Pm.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Pm ON	Asset.Asset.AssetID = Asset.Pm.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.PMDateCycle.AssetPmID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.PMDateCycle ON	Asset.Pm.AssetPmID = Asset.PMDateCycle.AssetPmID ");
                            }
                            if (!query.ToString().Contains("faster.IXLATODateCycle AS IXLATOPmDateCycle"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.IXLATODateCycle AS IXLATOPmDateCycle ON IXLATOPmDateCycle.DateCycleID = Asset.PMDateCycle.DateCycleID ");
                            }
                            advanceParameterList.Append(" [Asset].[PMDateCycle].[PMDatePreviousDate] ");
							advanceParameterList.Append(oper);
                            advanceParameterList.Append(" @p_PMPreviousDueBegins ");
                            break;
                        case Fields.SAPreviousDueBegins:
                            // Joins Asset.Sa, Asset.SaDateCycle and IXLATODateCycle under the
                            // alias IXLATOSaDateCycle.
                            if (!query.ToString().Contains("Asset.Sa.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Sa ON	Asset.Asset.AssetID = Asset.Sa.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.SaDateCycle.AssetPmID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.SaDateCycle ON	Asset.Sa.AssetSaID = Asset.SaDateCycle.AssetSaID ");
                            }
                            if (!query.ToString().Contains("faster.IXLATODateCycle AS IXLATOSaDateCycle"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.IXLATODateCycle AS IXLATOSaDateCycle ON IXLATOSaDateCycle.DateCycleID = Asset.SADateCycle.DateCycleID ");
                            }
                            advanceParameterList.Append(" [Asset].[SaDateCycle].[SaDatePreviousDate] ");
							advanceParameterList.Append(oper);
                            advanceParameterList.Append(" @p_SAPreviousDueBegins ");
							break; 
						case Fields.SaleProceeds:
                            // Joins Asset.Dispose to reach SaleProceeds.
                            if (!query.ToString().Contains("Asset.Dispose.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Dispose ON	Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                            }
                            advanceParameterList.Append(" [Asset].[Dispose].[SaleProceeds] ");
							advanceParameterList.Append(oper);
                            advanceParameterList.Append(" @p_SaleProceeds ");
                            break;
                        case Fields.BaseRate:
                            // The Asset.Bill cases below share the "Asset.Bill.AssetID" marker, so
                            // the bill table is joined at most once.
                            if (!query.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            // Matches rows whose current base rate equals @p_CurrentBaseRate, then
                            // ties them to the listed asset IDs.
                            advanceParameterList.Append(" [Asset].[Bill].[BaseRate] = @p_CurrentBaseRate AND Asset.Bill.AssetID ");
                            break;
                        case Fields.BaseRateDetail:
                            if (!query.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                // A blank current value matches empty or NULL details.
                                advanceParameterList.Append(" ([Asset].[Bill].[BaseRateDetails] = '' OR  [Asset].[Bill].[BaseRateDetails] IS NULL) AND Asset.Bill.AssetID ");
                            }
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Bill].[BaseRateDetails] = @p_CurrentBaseRateDetails) AND Asset.Bill.AssetID ");
							}
                            break;
                        case Fields.BillCode:
                            if (!query.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            // The marker "Asset.Bill.BillCode" appears in the lookup join text,
                            // which keeps the lookup from being joined twice.
                            if (!query.ToString().Contains("Asset.Bill.BillCode"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLBillCode ON faster.TLBillCode.BillCode = Asset.Bill.BillCode ");
                            }
                            // The current bill code may be a comma list. fx_Split_Inline turns it
                            // into rows for IN.
                            advanceParameterList.Append(" (Asset.Bill.BillCode IN (SELECT VALUE FROM [faster].[fx_Split_Inline](@p_CurrentBillCode,','))) AND Asset.Bill.AssetID ");
                            break;
                        case Fields.BillMonth:
							// Writes nothing, not even the trailing AssetID column, when no months
							// were parsed.
							if (selectedBillMonths.Any())
							{
								if (!query.ToString().Contains("Asset.Bill.AssetID"))
								{
									query.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
								}
								// The month tests are grouped in parentheses. For two selected
								// months: "( [IsBill…] = @p_CurrentBillMonthValue OR [IsBill…] =
								// @p_CurrentBillMonthValue ) AND Asset.Bill.AssetID".
								advanceParameterList.Append(" ( ");
								foreach (int curr in selectedBillMonths)
								{
									switch ((Month)curr)
									{
										case Month.January:
											advanceParameterList.Append(" [Asset].[Bill].[IsBillJan] = @p_CurrentBillMonthValue ");
						                    break;
						                case Month.February:
											advanceParameterList.Append(" [Asset].[Bill].[IsBillFeb] = @p_CurrentBillMonthValue ");                            
						                    break;
						                case Month.March:
											advanceParameterList.Append(" [Asset].[Bill].[IsBillMar] = @p_CurrentBillMonthValue ");
						                    break;
						                case Month.April:
											advanceParameterList.Append(" [Asset].[Bill].[IsBillApr] = @p_CurrentBillMonthValue ");
						                    break;
						                case Month.May:
											advanceParameterList.Append(" [Asset].[Bill].[IsBillMay] = @p_CurrentBillMonthValue ");
						                    break;
						                case Month.June:
											advanceParameterList.Append(" [Asset].[Bill].[IsBillJun] = @p_CurrentBillMonthValue ");
						                    break;
						                case Month.July:
											advanceParameterList.Append(" [Asset].[Bill].[IsBillJul] = @p_CurrentBillMonthValue ");
						                    break;
						                case Month.August:
											advanceParameterList.Append(" [Asset].[Bill].[IsBillAug] = @p_CurrentBillMonthValue ");
						                    break;
						                case Month.September:
											advanceParameterList.Append(" [Asset].[Bill].[IsBillSep] = @p_CurrentBillMonthValue ");
						                    break;
						                case Month.October:
											advanceParameterList.Append(" [Asset].[Bill].[IsBillOct] = @p_CurrentBillMonthValue ");
						                    break;
						                case Month.November:
											advanceParameterList.Append(" [Asset].[Bill].[IsBillNov] = @p_CurrentBillMonthValue ");
						                    break;
						                case Month.December:
											advanceParameterList.Append(" [Asset].[Bill].[IsBillDec] = @p_CurrentBillMonthValue ");
                                        	break;
									}
									// OR follows every month except one equal to the list's last
									// value, matching the comma rule in GetSearchQuery.
									if (selectedBillMonths.Last() != curr)
									{
										advanceParameterList.Append("OR ");
								    }
								}
								advanceParameterList.Append(" ) AND Asset.Bill.AssetID ");
							}
                            break;
						case Fields.CustomRate:
                            if (!query.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            // Plain equality against the decimal current custom rate.
                            advanceParameterList.Append(" ([Asset].[Bill].[CustomRate] = @p_CurrentCustomRate) AND Asset.Bill.AssetID ");
                            break;
						case Fields.CustomRateType:
                            if (!query.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                // A blank current type matches '' or NULL. Otherwise the stored
                                // type must be one of the comma-separated values.
                                advanceParameterList.Append(" ([Asset].[Bill].[CustomRateType] = '' OR [Asset].[Bill].[CustomRateType] IS NULL) AND Asset.Bill.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Bill].[CustomRateType] IN (SELECT VALUE FROM [faster].[fx_Split_Inline](@p_CurrentCustomRateType,','))) AND Asset.Bill.AssetID ");
							}
                            break;
						case Fields.InsurCoverAmount:
                            if (!query.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            // Equality against the decimal current insurance cover amount.
                            advanceParameterList.Append(" [Asset].[Bill].[InsurCoverAmount] = @p_CurrentInsurCoverAmount AND Asset.Bill.AssetID ");
                            break;
                        case Fields.InsurPremiumRate:
                            if (!query.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            // Equality against the current premium rate string.
                            advanceParameterList.Append(" [Asset].[Bill].[InsurPremiumRate] = @p_CurrentInsurPremiumRate AND Asset.Bill.AssetID ");
                            break;
                        case Fields.MeterRateOverride:
                            if (!query.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                // A blank current value matches 0.00000 or NULL. This mirrors
                                // SetParameters, which writes 0 instead of NULL for an empty new
                                // override.
                                advanceParameterList.Append(" ([Asset].[Bill].[MeterRateOverride] = 0.00000 OR [Asset].[Bill].[MeterRateOverride] IS NULL) AND Asset.Bill.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Bill].[MeterRateOverride] = @p_CurrentMeterRateOverride) AND Asset.Bill.AssetID ");
							}
                            break;
						case Fields.RepairRateOverride:
                            if (!query.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append(" ([Asset].[Bill].[RepairRateOverride] = '' OR [Asset].[Bill].[RepairRateOverride] IS NULL) AND Asset.Bill.AssetID ");
							}
							else
							{
	                            // A non-blank current override can list several values separated
	                            // by commas.
	                            advanceParameterList.Append(" ([Asset].[Bill].[RepairRateOverride] IN (SELECT VALUE FROM [faster].[fx_Split_Inline](@p_CurrentRepairRateOverride,','))) AND Asset.Bill.AssetID ");
							}
                            break;
                        case Fields.ReplaceFundRate:
                            if (!query.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            // Equality against the current replacement fund rate.
                            advanceParameterList.Append(" ([Asset].[Bill].[ReplaceFundRate] = @p_CurrentReplaceFundRate) AND Asset.Bill.AssetID ");
                            break;
                        case Fields.AssetCustomSpecCategory:
                            // The CustomSpec cases share the "Asset.CustomSpec.AssetID" marker.
                            if (!query.ToString().Contains("Asset.CustomSpec.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.CustomSpec ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.CustomSpec.CustomSpecCategoryID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLCustomSpecCategory ON faster.TLCustomSpecCategory.CustomSpecCategoryID = Asset.CustomSpec.CustomSpecCategoryID ");
                            }
                            // The current category can list several IDs. Report.SplitItemString
                            // returns them in its ItemID column.
                            advanceParameterList.Append(" ([Asset].[CustomSpec].[CustomSpecCategoryID] IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentAssetCustomSpecCategoryID))) AND Asset.CustomSpec.AssetID ");
                            break;
                        case Fields.AssetCustomSpecType:
                            if (!query.ToString().Contains("Asset.CustomSpec.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.CustomSpec ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.CustomSpec.CustomSpecTypeID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLCustomSpecType ON faster.TLCustomSpecType.CustomSpecTypeID = Asset.CustomSpec.CustomSpecTypeID ");
                            }
                            // Plain equality on the current custom spec type ID.
                            advanceParameterList.Append(" ([Asset].[CustomSpec].[CustomSpecTypeID] = @p_CurrentAssetCustomSpecTypeID) AND Asset.CustomSpec.AssetID ");
                            break;
						case Fields.AssetCustomSpecText:
                            if (!query.ToString().Contains("Asset.CustomSpec.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.CustomSpec ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID ");
                            }
                            // Plain equality on the current custom spec text.
                            advanceParameterList.Append(" ([Asset].[CustomSpec].[CustomSpecText] = @p_CurrentAssetCustomSpecText) AND Asset.CustomSpec.AssetID ");
                            break;
						case Fields.AssetCustomSpecNumber:
                            if (!query.ToString().Contains("Asset.CustomSpec.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.CustomSpec ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                // A blank current number matches '' or NULL.
                                advanceParameterList.Append(" ([Asset].[CustomSpec].[CustomSpecNumber] = '' OR  [Asset].[CustomSpec].[CustomSpecNumber] IS NULL) AND Asset.CustomSpec.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[CustomSpec].[CustomSpecNumber] = @p_CurrentAssetCustomSpecNumber) AND Asset.CustomSpec.AssetID ");
							}
                            break;
						case Fields.AssetCustomSpecDesc:
                            if (!query.ToString().Contains("Asset.CustomSpec.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.CustomSpec ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                // A blank current description matches '' or NULL.
                                advanceParameterList.Append(" ([Asset].[CustomSpec].[CustomSpecDesc] = '' OR  [Asset].[CustomSpec].[CustomSpecDesc] IS NULL) AND Asset.CustomSpec.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[CustomSpec].[CustomSpecDesc] = @p_CurrentAssetCustomSpecDesc) AND Asset.CustomSpec.AssetID ");
							}
                            break;
                        case Fields.AssetCustomSpecQty:
                            if (!query.ToString().Contains("Asset.CustomSpec.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.CustomSpec ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                // A blank current quantity matches only NULL, since the column is
                                // numeric.
                                advanceParameterList.Append(" ([Asset].[CustomSpec].[CustomSpecQty] IS NULL) AND Asset.CustomSpec.AssetID ");
                            }
                            else
                            {
                                advanceParameterList.Append(" ([Asset].[CustomSpec].[CustomSpecQty] = @p_CurrentAssetCustomSpecQty) AND Asset.CustomSpec.AssetID ");
                            }
                            break;
						case Fields.DisposeCost:
                            if (!query.ToString().Contains("Asset.Dispose.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Dispose ON Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                            }
                            // Equality against the current disposal cost.
                            advanceParameterList.Append(" ([Asset].[Dispose].[DisposeCost] = @p_CurrentDisposeCost) AND Asset.Dispose.AssetID ");
                            break;
						case Fields.DisposeDate:
                            if (!query.ToString().Contains("Asset.Dispose.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Dispose ON Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                            }
							// Same day-level matching and NULL handling as the acquire date.
							if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append(" ([Asset].[Dispose].[DisposeDate] IS NULL ");
							}
							else
							{
	                            advanceParameterList.Append(" (CONVERT(DATETIME,CONVERT(VARCHAR(10),[Asset].[Dispose].[DisposeDate],101)) = CONVERT(DATETIME,CONVERT(VARCHAR(10),@p_CurrentDisposeDate,101)) ");
							}
							// The new disposal date must fall on or after the in-service date,
							// unless either date is null.
							advanceParameterList.Append(" AND ([Asset].[Asset].[InServiceDate] IS NULL OR CONVERT(DATETIME,CONVERT(VARCHAR(10),@p_DisposeDate,101)) >= CONVERT(DATETIME,CONVERT(VARCHAR(10),[Asset].[Asset].[InServiceDate],101)) OR @p_DisposeDate IS NULL) ) AND Asset.Dispose.AssetID ");
                            break;
						case Fields.DisposeStatus:
                            if (!query.ToString().Contains("Asset.Dispose.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Dispose ON Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Dispose.DisposeStatus"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLDisposeStatus ON faster.TLDisposeStatus.DisposeStatus = Asset.Dispose.DisposeStatus ");
                            }
                            // A blank current status matches NULL. Otherwise the status must be
                            // one of the comma-separated values.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{                           
                                advanceParameterList.Append(" (Asset.Dispose.DisposeStatus IS NULL) AND Asset.Dispose.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" (Asset.Dispose.DisposeStatus IN (SELECT VALUE FROM [faster].[fx_Split_Inline](@p_CurrentDisposeStatus,','))) AND Asset.Dispose.AssetID");
							}
                            break;
                        case Fields.EngineSerialNumber:
                            // Joins Asset.Engine to reach the engine serial number.
                            if (!query.ToString().Contains("Asset.Engine.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Engine ON Asset.Asset.AssetID = Asset.Engine.AssetID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" [Asset].[Engine].[EngineSerialNumber] = '' OR [Asset].[Engine].[EngineSerialNumber] IS NULL AND Asset.Engine.AssetID ");
                            }
                            else
                            {
                                advanceParameterList.Append(" ([Asset].[Engine].[EngineSerialNumber] = @p_CurrentEngineSerialNumber) AND Asset.Engine.AssetID ");
                            }
                            break;
                        case Fields.FuelID:
                            if (!query.ToString().Contains("Asset.Fuel.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Fuel ON Asset.Asset.AssetID = Asset.Fuel.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Fuel.FuelID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLFuel ON faster.TLFuel.FuelID = Asset.Fuel.FuelID ");
                            }
                            // Besides matching the current fuel, the NOT EXISTS check skips assets
                            // that already have a fuel row with the new FuelID, so the update
                            // cannot create a duplicate.
                            advanceParameterList.Append(" ([Asset].[Fuel].[FuelID] = @p_CurrentFuelID AND NOT EXISTS (SELECT * FROM [Asset].[Fuel] F1 WHERE F1.[FuelID] = @p_FuelID AND Asset.Fuel.AssetID = F1.[AssetID])) AND Asset.Fuel.AssetID ");
                            break;
						case Fields.FuelCapacity:
                            if (!query.ToString().Contains("Asset.Fuel.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Fuel ON Asset.Asset.AssetID = Asset.Fuel.AssetID ");
                            }
                            // A blank current capacity matches 0.00000 or NULL.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" ([Asset].[Fuel].[FuelCapacity] = 0.00000 OR [Asset].[Fuel].[FuelCapacity] IS NULL) AND Asset.Fuel.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Fuel].[FuelCapacity] = @p_CurrentFuelCapacity) AND Asset.Fuel.AssetID ");
							}
                            break;
                        case Fields.Pm:
                            if (!query.ToString().Contains("Asset.Pm.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Pm ON Asset.Asset.AssetID = Asset.Pm.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Pm.Pm"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLPm ON faster.TLPm.Pm = Asset.Pm.Pm ");
                            }
                            // Selects PM rows whose lookup value differs from the new one, so rows
                            // already holding it are skipped.
                            advanceParameterList.Append(" [faster].[TLPm].[Pm] <> @p_Pm AND Asset.Pm.AssetID ");
                            break;
						case Fields.ConditionFactor:
                            if (!query.ToString().Contains("Asset.Replace.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Replace.ConditionFactor"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.IXLATOConditionFactor ON Asset.Replace.ConditionFactor = faster.IXLATOConditionFactor.ConditionFactor ");
                            }
                            // Each comma-separated current factor is cast to DECIMAL(18,5) before
                            // IN, so textual forms such as "1" and "1.00000" match the same stored
                            // value.
                            advanceParameterList.Append(" (Asset.Replace.ConditionFactor IN (SELECT CAST(VALUE AS DECIMAL(18,5)) FROM [faster].[fx_Split_Inline](@p_CurrentConditionFactor,','))) AND Asset.Replace.AssetID ");
                            break;
                        case Fields.DeprecLifeExpect:
                            if (!query.ToString().Contains("Asset.Replace.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                            }
                            // A blank current value matches '' or NULL.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append(" ([Asset].[Replace].[DeprecLifeExpect] = '' OR [Asset].[Replace].[DeprecLifeExpect] IS NULL) AND Asset.Replace.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Replace].[DeprecLifeExpect] = @p_CurrentDeprecLifeExpect) AND Asset.Replace.AssetID ");
							}
                            break;
						case Fields.InflationRate:
                            if (!query.ToString().Contains("Asset.Replace.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                            }
                            // Compares against the current inflation rate already divided by 100
                            // in SetParameters.
                            advanceParameterList.Append(" ([Asset].[Replace].[InflationRate] = @p_CurrentInflationRate) AND Asset.Replace.AssetID ");
                            break;
                        case Fields.ReplaceCollected:
                            if (!query.ToString().Contains("Asset.Replace.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                            }
                            // Equality against the current replacement-collected value.
                            advanceParameterList.Append(" ([Asset].[Replace].[ReplaceCollected] = @p_CurrentReplaceCollected) AND Asset.Replace.AssetID ");
                            break;
                        case Fields.ReplaceID:
                            if (!query.ToString().Contains("Asset.Replace.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Replace.ReplaceFundID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLReplaceFund ON faster.TLReplaceFund.ReplaceFundID = Asset.Replace.ReplaceFundID ");
                            }
                            // A blank current fund matches '' or NULL. Otherwise the fund must be
                            // one of the listed IDs.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" (Asset.Replace.ReplaceFundID = '' OR Asset.Replace.ReplaceFundID IS NULL) AND Asset.Replace.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" (Asset.Replace.ReplaceFundID IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentReplaceFundID))) AND Asset.Replace.AssetID ");
							}
                            break;
                        case Fields.ReplaceGroupID:
                            if (!query.ToString().Contains("Asset.Replace.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Replace.ReplaceGroupID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLReplaceGroup ON faster.TLReplaceGroup.ReplaceGroupID = Asset.Replace.ReplaceGroupID ");
                            }
                            // A blank current group matches '' or NULL. Otherwise the group must
                            // be one of the listed IDs.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append(" (Asset.Replace.ReplaceGroupID = '' OR Asset.Replace.ReplaceGroupID IS NULL) AND Asset.Replace.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" (Asset.Replace.ReplaceGroupID IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentReplaceGroupID))) AND Asset.Replace.AssetID ");
							}
                            break;
						case Fields.ResidualValue:
                            if (!query.ToString().Contains("Asset.Replace.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                            }
                            // Compares against the current residual value scaled to a fraction in
                            // SetParameters.
                            advanceParameterList.Append(" ([Asset].[Replace].[ResidualValue] = @p_CurrentResidualValue) AND Asset.Replace.AssetID ");
                            break;
						case Fields.SalvageRate:
                            if (!query.ToString().Contains("Asset.Replace.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                            }
                            // Compares against the current salvage rate scaled to a fraction.
                            advanceParameterList.Append(" ([Asset].[Replace].[SalvageRate] = @p_CurrentSalvageRate) AND Asset.Replace.AssetID ");
                            break;
                        case Fields.UsefulLife:
                            if (!query.ToString().Contains("Asset.Replace.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                            }
                            // A blank current useful life matches '' or NULL.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" ([Asset].[Replace].[UsefulLife] = '' OR  [Asset].[Replace].[UsefulLife] IS NULL) AND Asset.Replace.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Replace].[UsefulLife] = @p_CurrentUsefulLife) AND Asset.Replace.AssetID ");
							}
                            break;
						case Fields.Comments:
                            // AssetComment is on Asset.Asset, so no join is needed. A blank
                            // current value matches '' or NULL.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append(" ([Asset].[Asset].[AssetComment] = '' OR [Asset].[Asset].[AssetComment] IS NULL) AND Asset.Asset.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Asset].[AssetComment] = @p_CurrentAssetComment) AND Asset.Asset.AssetID ");
							}
                            break; 
                        case Fields.Priority:
                            // Joins the priority lookup unless the marker "Asset.Asset.PriorityID"
                            // is already present.
                            if (!query.ToString().Contains("Asset.Asset.PriorityID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLPriority ON faster.TLPriority.PriorityID = Asset.Asset.PriorityID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" (Asset.Asset.PriorityID = '' OR Asset.Asset.PriorityID IS NULL) AND Asset.Asset.AssetID ");
							}
							else
							{
	                            // The current priority may list several IDs, split by
	                            // Report.SplitItemString.
	                            advanceParameterList.Append(" (Asset.Asset.PriorityID IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentAssetPriorityID))) AND Asset.Asset.AssetID ");
							}
                            break;
						
						case Fields.Shop:
						    if (!query.ToString().Contains(" LEFT OUTER JOIN faster.TLAssetShop ON Asset.Asset.AssetShop = faster.TLAssetShop.AssetShop "))
						    {
						    query.Append(" LEFT OUTER JOIN faster.TLAssetShop ON Asset.Asset.AssetShop = faster.TLAssetShop.AssetShop ");													
						    }
                            // The current shop may list several codes separated by commas.
                            advanceParameterList.Append(" (Asset.Asset.AssetShop IN (SELECT VALUE FROM [faster].[fx_Split_Inline](@p_CurrentAssetShop,','))) AND Asset.Asset.AssetID ");
                            break;
						case Fields.Status:
                            if (!query.ToString().Contains("Asset.Asset.AssetStatus"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLAssetStatus ON faster.TLAssetStatus.AssetStatus = Asset.Asset.AssetStatus ");
                            }
                            // The current status may list several codes for the IN test.
                            advanceParameterList.Append(" (Asset.Asset.AssetStatus IN (SELECT VALUE FROM [faster].[fx_Split_Inline](@p_CurrentAssetStatus,','))) AND Asset.Asset.AssetID ");
                            break;
                        case Fields.Availability:
                            if (!query.ToString().Contains("Asset.Asset.Availability"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLAvailability ON faster.TLAvailability.Availability = Asset.Asset.Availability ");
                            }
                            // The current availability may list several codes.
                            advanceParameterList.Append(" (Asset.Asset.Availability IN (SELECT VALUE FROM [faster].[fx_Split_Inline](@p_CurrentAvailability,','))) AND Asset.Asset.AssetID ");
                            break;
                        case Fields.Class:
                            // The marker includes surrounding spaces, so "Asset.Asset.ClassDesc"
                            // or a bracketed name does not count as the class join.
                            if (!query.ToString().Contains(" Asset.Asset.Class "))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLClass ON faster.TLClass.Class = Asset.Asset.Class ");
                            }
                            // The current class may list several codes separated by commas.
                            advanceParameterList.Append(" (Asset.Asset.Class IN (SELECT VALUE FROM [faster].[fx_Split_Inline](@p_CurrentClass,','))) AND Asset.Asset.AssetID ");
                            break;
                        case Fields.DriveTrain:
                            if (!query.ToString().Contains("Asset.Asset.DriveTrain"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLDriveTrain ON faster.TLDriveTrain.DriveTrain = Asset.Asset.DriveTrain ");
                            }
                            // A blank current drive train matches '' or NULL.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" (Asset.Asset.DriveTrain = '' OR Asset.Asset.DriveTrain IS NULL) AND Asset.Asset.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" (Asset.Asset.DriveTrain IN (SELECT VALUE FROM [faster].[fx_Split_Inline](@p_CurrentDriveTrain,','))) AND Asset.Asset.AssetID ");
							}
                            break;
                        case Fields.GrossVehicleWeight:
                            // GrossVehicleWeight is on Asset.Asset. A blank current value matches
                            // '' or NULL.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" ([Asset].[Asset].[GrossVehicleWeight] = '' OR [Asset].[Asset].[GrossVehicleWeight] IS NULL) AND Asset.Asset.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Asset].[GrossVehicleWeight] = @p_CurrentGVW) AND Asset.Asset.AssetID ");
							}
                            break;
						
						case Fields.License:
                            // Equality against @p_CurrentLicense, with no blank form.
                            advanceParameterList.Append(" ([Asset].[Asset].[License] = @p_CurrentLicense) AND Asset.Asset.AssetID ");
                            break;
                        case Fields.Location:
                            // A blank current location matches '' or NULL.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append(" ([Asset].[Asset].[Location] = '' OR [Asset].[Asset].[Location] IS NULL) AND Asset.Asset.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Asset].[Location] = @p_CurrentLocation) AND Asset.Asset.AssetID ");
							}
                            break;
                        case Fields.MonitorGroup:
                            if (!query.ToString().Contains("Asset.Asset.MonitorGroup"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLMonitorGroup ON faster.TLMonitorGroup.MonitorGroup = Asset.Asset.MonitorGroup ");
                            }
                            // A blank current monitor group matches '' or NULL. Otherwise the
                            // group must be one of the comma-separated values.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" (Asset.Asset.MonitorGroup = '' OR Asset.Asset.MonitorGroup IS NULL) AND Asset.Asset.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" (Asset.Asset.MonitorGroup IN (SELECT VALUE FROM [faster].[fx_Split_Inline](@p_CurrentMonitorGroup,','))) AND Asset.Asset.AssetID ");
							}
                            break;
                        case Fields.SerialNumber:
                            // Equality against @p_CurrentSerialNumber, with no blank form.
                            advanceParameterList.Append(" ([Asset].[Asset].[SerialNumber] = @p_CurrentSerialNumber) AND Asset.Asset.AssetID ");
                            break;
                        case Fields.BodySerialNumber:
                            // A blank current body serial matches '' or NULL.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append(" ([Asset].[Asset].[BodySerialNumber] = '' OR [Asset].[Asset].[BodySerialNumber] IS NULL) AND Asset.Asset.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Asset].[BodySerialNumber] = @p_CurrentBodySerialNumber) AND Asset.Asset.AssetID ");
							}
                            break;
                        case Fields.ChassisSerialNumber:
                            // A blank current chassis serial matches '' or NULL.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append(" ([Asset].[Asset].[ChassisSerialNumber] = '' OR [Asset].[Asset].[ChassisSerialNumber] IS NULL) AND Asset.Asset.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Asset].[ChassisSerialNumber] = @p_CurrentChassisSerialNumber) AND Asset.Asset.AssetID ");
							}
                            break;
                        case Fields.Site:
                            if (!query.ToString().Contains("Asset.Asset.Site"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLSite ON faster.TLSite.Site = Asset.Asset.Site ");
                            }
                            // A blank current site matches '' or NULL. Otherwise the site must be
                            // one of the comma-separated values.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append(" (Asset.Asset.Site = '' OR Asset.Asset.Site IS NULL) AND Asset.Asset.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" (Asset.Asset.Site IN (SELECT VALUE FROM [faster].[fx_Split_Inline](@p_CurrentSite,','))) AND Asset.Asset.AssetID ");
							}
                            break;
                        case Fields.Year:
							// Equality with the Int16 current year.
							advanceParameterList.Append(" ([Asset].[Asset].[Year] = @p_CurrentYear) AND Asset.Asset.AssetID ");
                            break;
						
						case Fields.AirPressure:
						    // The Tire cases share the "Asset.Tire.AssetID" marker.
						    if (!query.ToString().Contains("Asset.Tire.AssetID"))
						    {
						    query.Append(" LEFT OUTER JOIN Asset.Tire ON Asset.Tire.AssetID = Asset.Asset.AssetID ");													
						    }
						    if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                // A blank current air pressure matches 0 or NULL, in step with
                                // SetParameters writing 0 for an empty new value.
                                advanceParameterList.Append(" ([Asset].[Tire].[AirPressure] = 0 OR [Asset].[Tire].[AirPressure] IS NULL) AND Asset.Tire.AssetID ");
							}
							else
							{
							advanceParameterList.Append(" ([Asset].[Tire].[AirPressure] = @p_CurrentAirPressure) AND Asset.Tire.AssetID ");	
							}
                            break;
						
						case Fields.TireSerialNumber:
						    if (!query.ToString().Contains("Asset.Tire.AssetID"))
						    {
						    query.Append(" LEFT OUTER JOIN Asset.Tire ON Asset.Tire.AssetID = Asset.Asset.AssetID ");													
						    }
						    if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                // A blank current tire serial matches '' or NULL.
                                advanceParameterList.Append(" ([Asset].[Tire].[TireSerialNumber] = '' OR [Asset].[Tire].[TireSerialNumber] IS NULL) AND Asset.Tire.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Tire].[TireSerialNumber] = @p_CurrentTireSerialNumber) AND Asset.Tire.AssetID ");
							}
                            break;
					    case Fields.TreadDepth:
						    if (!query.ToString().Contains("Asset.Tire.AssetID"))
						    {
						    query.Append(" LEFT OUTER JOIN Asset.Tire ON Asset.Tire.AssetID = Asset.Asset.AssetID ");													
						    }
						    if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                // A blank current tread depth matches 0.000 or NULL.
                                advanceParameterList.Append(" ([Asset].[Tire].[TreadDepth] = 0.000 OR [Asset].[Tire].[TreadDepth] IS NULL) AND Asset.Tire.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Tire].[TreadDepth] = @p_CurrentTreadDepth) AND Asset.Tire.AssetID ");
							}
                            break;

						case Fields.Transmission:
                            if (!query.ToString().Contains("Asset.Transmission.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Transmission ON Asset.Transmission.AssetID = Asset.Asset.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Transmission.Transmission"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLTransmission ON faster.TLTransmission.Transmission = Asset.Transmission.Transmission ");
                            }
                            // The current transmission may list several codes separated by commas.
                            advanceParameterList.Append(" ([Asset].[Transmission].[Transmission] IN (SELECT VALUE FROM [faster].[fx_Split_Inline](@p_CurrentTransmission,','))) AND Asset.Transmission.AssetID ");
                            break;
                        
                        case Fields.TransmissionFluidCapacity:
                            if (!query.ToString().Contains("Asset.Transmission.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Transmission ON Asset.Transmission.AssetID = Asset.Asset.AssetID ");
                            }
                            // Equality against the decimal current fluid capacity.
                            advanceParameterList.Append(" ([Asset].[Transmission].[FluidCapacity] = @p_CurrentFluidCapacity) AND Asset.Transmission.AssetID ");
                            break;

						case Fields.TransmissionSerialNumber:
						    if (!query.ToString().Contains("Asset.Transmission.AssetID"))
						    {
						    query.Append(" LEFT OUTER JOIN Asset.Transmission ON Asset.Transmission.AssetID = Asset.Asset.AssetID ");													
						    }
							if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                // A blank current transmission serial matches '' or NULL.
                                advanceParameterList.Append(" ([Asset].[Transmission].[TransmissionSerialNumber] = '' OR [Asset].[Transmission].[TransmissionSerialNumber] IS NULL) AND Asset.Transmission.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Transmission].[TransmissionSerialNumber] = @p_CurrentTransmissionSerialNumber) AND Asset.Transmission.AssetID ");
							}
                            break;
						case Fields.AssetUsage:
							   // Used by both the update and the delete form, so the usage join
							   // and the current-value match apply in either mode.
							   if (!query.ToString().Contains("Asset.Usage.AssetID"))
							   {
								   query.Append(" LEFT OUTER JOIN Asset.Usage ON Asset.Usage.AssetID = Asset.Asset.AssetID ");
							   }

                            advanceParameterList.Append(" ([Asset].[Usage].[AssetUsage] = @p_CurrentAssetUsage) AND Asset.Usage.AssetID ");
                            break;
                        case Fields.EngineID:
                            if (!query.ToString().Contains("Asset.Engine.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Engine ON Asset.Asset.AssetID = Asset.Engine.AssetID ");
                            }
                            if (!query.ToString().Contains("faster.TLEngine.EngineID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLEngine ON Asset.Engine.EngineID = faster.TLEngine.EngineID ");
                            }
                            // The current engine ID may list several IDs, split by
                            // Report.SplitItemString.
                            advanceParameterList.Append(" ([Asset].[Engine].[EngineID] IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentEngineID))) AND Asset.Engine.AssetID ");
                            break;

                        case Fields.EngineOilTypeID:
                            if (!query.ToString().Contains("Asset.Engine.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Engine ON Asset.Asset.AssetID = Asset.Engine.AssetID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                // A blank current oil type matches NULL. Otherwise the oil ID must
                                // be one of the listed IDs.
                                advanceParameterList.Append(" ([Asset].[Engine].[OilID] IS NULL) AND Asset.Engine.AssetID ");
                            }
                            else
                            {
                                advanceParameterList.Append(" ([Asset].[Engine].[OilID] IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentOilID))) AND Asset.Engine.AssetID ");
                            }
                            break;

                        case Fields.FuelUnitID:
                            if (!query.ToString().Contains("Asset.Fuel.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Fuel ON Asset.Asset.AssetID = Asset.Fuel.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Fuel.FuelUnitID"))
                            {
                                // The unit lookup uses the alias FuelUnit, so other unit joins
                                // under different aliases can appear in the same statement.
                                query.Append(" LEFT OUTER JOIN faster.TLUnit FuelUnit ON Asset.Fuel.FuelUnitID = FuelUnit.UnitID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" ([Asset].[Fuel].[FuelUnitID] IS NULL) AND Asset.Fuel.AssetID ");
                            }
                            else
                            {
                                advanceParameterList.Append(" ([Asset].[Fuel].[FuelUnitID] IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentFuelUnitID))) AND Asset.Fuel.AssetID ");
                            }
                            break;

                        case Fields.ColorID:
                            if (!query.ToString().Contains("Asset.Asset.ColorID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLColor ON Asset.Asset.ColorID = faster.TLColor.ColorID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                // A blank current color matches NULL color IDs.
                                advanceParameterList.Append(" (Asset.Asset.ColorID IS NULL) AND Asset.Asset.AssetID ");
                            }
                            else
                            {
                                advanceParameterList.Append(" (Asset.Asset.ColorID IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentColorID))) AND Asset.Asset.AssetID ");
                            }
                            break;

                        case Fields.MakeID:
                            // TM1 is the asset's current model row. TM2 is the model with the same
                            // name under the new make, and it supplies the ModelID written by
                            // GetSearchQuery's SET. Both are INNER JOINs, so assets without such a
                            // model are excluded.
                            if (!query.ToString().Contains("TM1.[ModelID]"))
                            {
                                query.Append(" INNER JOIN [faster].[TLModel] TM1 ON [Asset].[Asset].[ModelID] = TM1.[ModelID]");
                            }
                            if (!query.ToString().Contains("TM2.Model"))
                            {
                                query.Append(" INNER JOIN [faster].[TLModel] TM2 ON TM1.Model = TM2.Model AND TM2.MakeID = @p_MakeID ");
                            }
                            // Joins the make lookup only if no earlier text mentions
                            // "Asset.Asset.MakeID".
                            if (!query.ToString().Contains("Asset.Asset.MakeID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLMake ON Asset.Asset.MakeID = faster.TLMake.MakeID ");
                            }
                            // The current make may list several IDs.
                            advanceParameterList.Append(" (Asset.Asset.MakeID IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentMakeID))) AND Asset.Asset.AssetID ");
                            break;
                        case Fields.ModelID:
                            // INNER JOIN on the make name given in @p_Make, so only assets whose
                            // make has that name are considered.
                            if (!query.ToString().Contains("Asset.Asset.MakeID"))
                            {
                                query.Append(" INNER JOIN faster.TLMake ON Asset.Asset.MakeID = faster.TLMake.MakeID AND faster.TLMake.Make = @p_Make ");
                            }
                            if (!query.ToString().Contains("Asset.Asset.ModelID"))
                            {
                                // INNER JOIN to the model table requires the asset's model to
                                // belong to the joined make.
                                query.Append(" INNER JOIN faster.TLModel ON ( Asset.Asset.ModelID = faster.TLModel.ModelID AND faster.TLMake.MakeID = faster.TLModel.MakeID ) ");
                            }
                            // The current model may list several IDs.
                            advanceParameterList.Append(" (Asset.Asset.ModelID IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentModelID))) AND Asset.Asset.AssetID ");
                            break;

                        case Fields.TirePositionID:
                            if (!query.ToString().Contains("Asset.Tire.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Tire ON Asset.Tire.AssetID = Asset.Asset.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Tire.TirePositionID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLTirePosition ON Asset.Tire.TirePositionID = faster.TLTirePosition.TirePositionID ");
                            }
                            // A blank current tire position matches NULL. This case ties rows
                            // through Asset.Asset.AssetID instead of the tire table's.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" ([Asset].[Tire].[TirePositionID] IS NULL) AND Asset.Asset.AssetID ");
                            }
                            else
                            {
                                advanceParameterList.Append(" ([Asset].[Tire].[TirePositionID] IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentTirePositionID))) AND Asset.Asset.AssetID ");
                            }
                            break;

                        case Fields.AirPressureUnitTypeID:
                            if (!query.ToString().Contains("Asset.Tire.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Tire ON Asset.Tire.AssetID = Asset.Asset.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Tire.AirPressureUnitID"))
                            {
                                // The unit lookup is aliased AirPressureUnit to keep it apart from
                                // the fuel, fluid and oil unit joins.
                                query.Append(" LEFT OUTER JOIN faster.TLUnit AirPressureUnit ON Asset.Tire.AirPressureUnitID = AirPressureUnit.UnitID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                // A blank current unit matches NULL air pressure units.
                                advanceParameterList.Append(" ([Asset].[Tire].[AirPressureUnitID] IS NULL) AND Asset.Tire.AssetID ");
                            }
                            else
                            {
                                advanceParameterList.Append(" ([Asset].[Tire].[AirPressureUnitID] IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentAirPressureUnitID))) AND Asset.Tire.AssetID ");
                            }
                            break;

                        case Fields.TireTypeID:
                            if (!query.ToString().Contains("Asset.Tire.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Tire ON Asset.Tire.AssetID = Asset.Asset.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Tire.TireID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLTire ON Asset.Tire.TireID = faster.TLTire.TireID ");
                            }
                            // The current tire type may list several IDs.
                            advanceParameterList.Append(" ([Asset].[Tire].[TireID] IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentTireID))) AND Asset.Tire.AssetID ");
                            break;

                        case Fields.TransmissionFluidTypeID:
                            if (!query.ToString().Contains("Asset.Transmission.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Transmission ON Asset.Transmission.AssetID = Asset.Asset.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Transmission.FluidID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLFluid ON Asset.Transmission.FluidID = faster.TLFluid.FluidID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                // A blank current fluid type matches NULL.
                                advanceParameterList.Append(" ([Asset].[Transmission].[FluidID] IS NULL) AND Asset.Transmission.AssetID ");
                            }
                            else
                            {
                                advanceParameterList.Append(" ([Asset].[Transmission].[FluidID] IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentFluidID))) AND Asset.Transmission.AssetID ");
                            }
                            break;

                        case Fields.TransmissionFluidUnit:
                            if (!query.ToString().Contains("Asset.Transmission.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Transmission ON Asset.Asset.AssetID = Asset.Transmission.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Transmission.FluidUnitID"))
                            {
                                // The unit lookup is aliased FluidUnit.
                                query.Append(" LEFT OUTER JOIN faster.TLUnit FluidUnit ON Asset.Transmission.FluidUnitID = FluidUnit.UnitID ");
                            }
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                // A blank current fluid unit matches NULL.
                                advanceParameterList.Append(" ([Asset].[Transmission].[FluidUnitID] IS NULL) AND Asset.Transmission.AssetID ");
                            }
                            else
                            {
                                advanceParameterList.Append(" ([Asset].[Transmission].[FluidUnitID] IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentFluidUnitID))) AND Asset.Transmission.AssetID ");
                            }
                            break;
						case Fields.AssetRoleID:
                            // Joins contacts, their roles and the role lookup, each guarded by its
                            // own marker, so the ContactRoles and AssetRoleID cases share them.
                            if (!query.ToString().Contains("Asset.Contact.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.ContactRole.ContactID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.ContactRole ON Asset.Contact.ContactID = Asset.ContactRole.ContactID ");
                            }
                            if (!query.ToString().Contains("Asset.ContactRole.AssetRoleID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLAssetRole ON Asset.ContactRole.AssetRoleID = faster.TLAssetRole.AssetRoleID ");
                            }
                            advanceParameterList.Append(" [faster].[TLAssetRole].[AssetRoleID] ");
							advanceParameterList.Append(oper);
                            advanceParameterList.Append(" <> @p_AssetRoleID AND Asset.Contact.AssetID ");
                            break;
						case Fields.EngineLocationID:
                            if (!query.ToString().Contains("Asset.Engine.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Engine ON Asset.Asset.AssetID = Asset.Engine.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Engine.EngineLocationID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLEngineLocation ON Asset.Engine.EngineLocationID = faster.TLEngineLocation.EngineLocationID ");
                            }
                            // A blank current engine location matches NULL. Otherwise the location
                            // must be one of the listed IDs.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" ([Asset].[Engine].[EngineLocationID] IS NULL) AND Asset.Engine.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Engine].[EngineLocationID] IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentEngineLocationID))) AND Asset.Engine.AssetID ");
							}
                            break;						
						case Fields.AcquireType:
                            if (!query.ToString().Contains("Asset.Acquire.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Acquire ON	Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Acquire.AcquireTypeID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLAcquireType ON Asset.Acquire.AcquireTypeID = faster.TLAcquireType.AcquireTypeID ");
                            }
                            // A blank current acquire type matches NULL. Otherwise the type must
                            // be one of the listed IDs.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" (Asset.Acquire.AcquireTypeID IS NULL) AND Asset.Acquire.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" (Asset.Acquire.AcquireTypeID IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentAcquireTypeID))) AND Asset.Acquire.AssetID ");
							}
                            break;

                        case Fields.SystemType:
                            // Joins Asset.Sa and the Sa lookup to reach SaID.
                            if (!query.ToString().Contains("Asset.Sa.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Sa ON	Asset.Asset.AssetID = Asset.Sa.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Sa.SaID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLSa ON Asset.Sa.SaID = faster.TLSa.SaID ");
                            }
                            advanceParameterList.Append(" [faster].[TLSa].[SaID] ");
							advanceParameterList.Append(oper);
                            advanceParameterList.Append(" @p_SaID ");
                            break;
		                case Fields.AssetFuelCardID:
							// FuelCardNumber is on Asset.Asset. A blank current value matches ''
							// or NULL.
							if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" ([Asset].[Asset].[FuelCardNumber] = '' OR [Asset].[Asset].[FuelCardNumber] IS NULL) AND Asset.Asset.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Asset].[FuelCardNumber] = @p_CurrentFuelCardNumber) AND Asset.Asset.AssetID ");
							}
                            break;
		                case Fields.StateID:
                            if (!query.ToString().Contains("Asset.Asset.StateID"))
                            {
                                // Joins the state lookup. The current state may list several IDs.
                                query.Append(" LEFT OUTER JOIN faster.IXLATOState ON Asset.Asset.StateID = faster.IXLATOState.StateID ");
                            }
                            advanceParameterList.Append(" (Asset.Asset.StateID IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentStateID))) AND Asset.Asset.AssetID ");
                            break;
		                case Fields.ZIPCode:
							// A blank current ZIP code matches '' or NULL.
							if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" ([Asset].[Asset].[ZIPCode] = '' OR [Asset].[Asset].[ZIPCode] IS NULL) AND Asset.Asset.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Asset].[ZIPCode] = @p_CurrentZIPCode) AND Asset.Asset.AssetID ");
							}
                            break;
		                case Fields.AssetFuelNumber:
							// A blank current fuel number matches '' or NULL.
							if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" ([Asset].[Asset].[FuelNumber] = '' OR [Asset].[Asset].[FuelNumber] IS NULL) AND Asset.Asset.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Asset].[FuelNumber] = @p_CurrentFuelNumber) AND Asset.Asset.AssetID ");
							}
                            break;
		                case Fields.AssetFleetNumber:
							// A blank current fleet number matches '' or NULL.
							if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" ([Asset].[Asset].[FleetNumber] = '' OR [Asset].[Asset].[FleetNumber] IS NULL) AND Asset.Asset.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Asset].[FleetNumber] = @p_CurrentFleetNumber) AND Asset.Asset.AssetID ");
							}
                            break;
                        case Fields.EngineOilUnitTypeID:
                            if (!query.ToString().Contains("Asset.Engine.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Engine ON Asset.Asset.AssetID = Asset.Engine.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.Engine.OilUnitID"))
                            {
                                // The unit lookup is aliased EngineOilUnit.
                                query.Append(" LEFT OUTER JOIN faster.TLUnit EngineOilUnit ON Asset.Engine.OilUnitID = EngineOilUnit.UnitID ");
                            }
                            // A blank current oil unit matches NULL.
                            if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
                            {
                                advanceParameterList.Append(" ([Asset].[Engine].[OilUnitID] IS NULL) AND Asset.Engine.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Engine].[OilUnitID] IN (SELECT ItemID FROM Report.SplitItemString(@p_CurrentEngineOilUnitID))) AND Asset.Engine.AssetID ");
							}
                            break;
		                case Fields.EngineOilCapacity:
                            if (!query.ToString().Contains("Asset.Engine.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Engine ON Asset.Asset.AssetID = Asset.Engine.AssetID ");
                            }
                            // Equality against the decimal current engine oil capacity.
                            advanceParameterList.Append(" ([Asset].[Engine].[OilCapacity] = @p_CurrentEngineOilCapacity) AND Asset.Engine.AssetID ");
                            break;
		                case Fields.FuelHistoryQuantityReference:
                            if (!query.ToString().Contains("Asset.Fuel.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Fuel ON Asset.Asset.AssetID = Asset.Fuel.AssetID ");
                            }
							// A blank current reference matches NULL. Otherwise the reference must
							// match, and the NOT EXISTS on the next branch skips assets already
							// holding the new reference.
							if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append(" ([Asset].[Fuel].[HistoryQtyReference] IS NULL) AND Asset.Fuel.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[Fuel].[HistoryQtyReference] = @p_CurrentFuelHistoryQuantityReference AND NOT EXISTS (SELECT * FROM [Asset].[Fuel] FH1 WHERE FH1.HistoryQtyReference = @p_FuelHistoryQuantityReference AND Asset.Fuel.AssetID = FH1.AssetID)) AND Asset.Fuel.AssetID ");
							}
                            break;
		                case Fields.BillResidualValue:
                            if (!query.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            // Equality against the boolean current residual-value flag.
                            advanceParameterList.Append(" ([Asset].[Bill].[IsAppliedPastResidualValue] = @p_CurrentIsAppliedPastResidualValue) AND Asset.Bill.AssetID ");
                            break;
                        case Fields.AssetMeterIsRequiredWorkOrder:
                            // INNER JOIN, so assets with no meter rows drop out of the update
                            // entirely.
                            if (!query.ToString().Contains("Asset.Meter.AssetID"))
                            {
                                query.Append(" INNER JOIN Asset.Meter ON Asset.Asset.AssetID = Asset.Meter.AssetID ");
                            }
                            if (!query.ToString().Contains("faster.TLMeterType.MeterTypeID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLMeterType ON Asset.Meter.MeterTypeID = faster.TLMeterType.MeterTypeID ");
                            }
                            // With meter types, the condition opens two parentheses and lists one
                            // test per type. For two types: "( ( … = @p_MeterTypeIDValue0  OR  … =
                            // @p_MeterTypeIDValue1  ) AND  [IsRequiredWorkOrder] =
                            // @p_CurrentIsRequiredWorkOrder) AND Asset.Meter.AssetID".
                            if (selectedMeterTypes.Any())
                            {
                                advanceParameterList.Append(" ( (");
                                for (int i = 0; i < selectedMeterTypes.Count(); i++)
                                {
                                    advanceParameterList.Append(string.Format(" [Asset].[Meter].[MeterTypeID] = @p_MeterTypeIDValue{0} ", i));

                                    // OR between types, and ") AND " after the last, so the flag
                                    // test follows the type group.
                                    if (i != selectedMeterTypes.Count() - 1)
                                    {
                                        advanceParameterList.Append(" OR ");
                                    }
                                    else
                                    {
                                        advanceParameterList.Append(" ) AND ");
                                    }
                                }
                            }
                            advanceParameterList.Append(" [Asset].[Meter].[IsRequiredWorkOrder] = @p_CurrentIsRequiredWorkOrder) AND Asset.Meter.AssetID ");
                            break;
                        case Fields.AssetMeterIsRequiredFuelPurchase:
                            if (!query.ToString().Contains("Asset.Meter.AssetID"))
                            {
                                query.Append(" INNER JOIN Asset.Meter ON Asset.Asset.AssetID = Asset.Meter.AssetID ");
                            }
                            if (!query.ToString().Contains("faster.TLMeterType.MeterTypeID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLMeterType ON Asset.Meter.MeterTypeID = faster.TLMeterType.MeterTypeID ");
                            }
                            // Same meter type grouping as the work-order case, ahead of the fuel
                            // flag test.
                            if (selectedMeterTypes.Any())
                            {
                                advanceParameterList.Append(" ( (");
                                for (int i = 0; i < selectedMeterTypes.Count(); i++)
                                {
                                    advanceParameterList.Append(string.Format(" [Asset].[Meter].[MeterTypeID] = @p_MeterTypeIDValue{0} ", i));

                                    if (i != selectedMeterTypes.Count()-1)
                                    {
                                        advanceParameterList.Append(" OR ");
                                    }
                                    else
                                    {
                                        advanceParameterList.Append(" ) AND ");
                                    }
                                }
                            }
                            advanceParameterList.Append(" [Asset].[Meter].[IsRequiredFuel] = @p_CurrentIsRequiredFuel) AND Asset.Meter.AssetID ");
                            break;
                        case Fields.AssetMeterValidateOnImport:
                            if (!query.ToString().Contains("Asset.Meter.AssetID"))
                            {
                                query.Append(" INNER JOIN Asset.Meter ON Asset.Asset.AssetID = Asset.Meter.AssetID ");
                            }
                            if (!query.ToString().Contains("faster.TLMeterType.MeterTypeID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLMeterType ON Asset.Meter.MeterTypeID = faster.TLMeterType.MeterTypeID ");
                            }
                            // Same meter type grouping, ahead of the validate-on-import test.
                            if (selectedMeterTypes.Any())
                            {
                                advanceParameterList.Append(" ( (");
                                for (int i = 0; i < selectedMeterTypes.Count(); i++)
                                {
                                    advanceParameterList.Append(string.Format(" [Asset].[Meter].[MeterTypeID] = @p_MeterTypeIDValue{0} ", i));

                                    if (i != selectedMeterTypes.Count()-1)
                                    {
                                        advanceParameterList.Append(" OR ");
                                    }
                                    else
                                    {
                                        advanceParameterList.Append(" ) AND ");
                                    }
                                }
                            }
                            advanceParameterList.Append(" [Asset].[Meter].[ValidateOnImport] = @p_CurrentValidateOnImport) AND Asset.Meter.AssetID ");
                            break;
                        case Fields.ContactPersonID:
                            if (!query.ToString().Contains("Asset.Contact.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                            }
                            if (!query.ToString().Contains("faster.Person.PersonID"))
                            {
                                // The first INNER JOIN reaches the contact's current person. The
                                // second joins the new person as CP, so if @p_ContactPersonID
                                // matches no person, no contact is changed.
                                query.Append(" INNER JOIN faster.Person ON Asset.Contact.PersonID = faster.Person.PersonID "
                                    + " INNER JOIN faster.Person CP ON CP.PersonID = @p_ContactPersonID ");
                            }
                            // Both the current and the new person ID must be positive.
                            advanceParameterList.Append(" ([Asset].[Contact].[PersonID] = @p_CurrentContactPersonID) AND (Asset.Contact.PersonID > 0 AND @p_ContactPersonID > 0 )  ");
                            // If the contact has any email notification turned on, the new person
                            // must have a non-empty email. Otherwise this test passes.
                            advanceParameterList.Append(" AND 1 = (CASE WHEN (Asset.Contact.CanEmailAlerts = 1 OR Asset.Contact.CanEmailAppointment = 1 OR Asset.Contact.CanEmailPM = 1 OR Asset.Contact.CanEmailService = 1) THEN (CASE WHEN CP.Email IS NOT NULL THEN (CASE WHEN LEN(CP.Email) > 0 THEN 1 ELSE 0 END) ELSE 0 END) ELSE 1 END) ");
					        // If any text notification is on, the new person must have a non-empty
					        // mobile phone.
					        advanceParameterList.Append(" AND 1 = (CASE WHEN (Asset.Contact.CanTextAlerts = 1  OR Asset.Contact.CanTextAppointment = 1 OR Asset.Contact.CanTextPM = 1 OR Asset.Contact.CanTextService = 1) THEN(CASE WHEN CP.MobilePhone IS NOT NULL then(CASE WHEN LEN(CP.MobilePhone) > 0 THEN 1 ELSE 0 END) ELSE 0 END) ELSE 1 END) ");
                            // The same text-notification rule also requires a non-empty mobile
                            // phone carrier.
                            advanceParameterList.Append(" AND 1 = (CASE WHEN (Asset.Contact.CanTextAlerts = 1  OR Asset.Contact.CanTextAppointment = 1 OR Asset.Contact.CanTextPM = 1 OR Asset.Contact.CanTextService = 1) THEN(CASE WHEN CP.MobilePhoneCarrierID IS NOT NULL THEN(CASE WHEN LEN(CP.MobilePhoneCarrierID) > 0 THEN 1 ELSE 0 END) ELSE 0 END) ELSE 1 END) ");
                            advanceParameterList.Append(" AND Asset.Contact.AssetID ");
							break; 
						case Fields.ContactRoles:
						    if (!query.ToString().Contains("Asset.Contact.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                            }
                            if (!query.ToString().Contains("Asset.ContactRole.ContactID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.ContactRole ON Asset.Contact.ContactID = Asset.ContactRole.ContactID ");
                            }
                            if (!query.ToString().Contains("Asset.ContactRole.AssetRoleID"))
                            {
                                query.Append(" LEFT OUTER JOIN faster.TLAssetRole ON Asset.ContactRole.AssetRoleID = faster.TLAssetRole.AssetRoleID ");
                            }
							// A blank current role matches contacts with no role row.
							if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append(" ([Asset].[ContactRole].[AssetRoleID] IS NULL) AND Asset.Contact.AssetID ");
							}
							else
							{
	                            advanceParameterList.Append(" ([Asset].[ContactRole].[AssetRoleID] = @p_CurrentContactRoleID) ");
								// For a plain update, the NOT EXISTS skips contacts that already
								// have the new role, so the update cannot produce two rows with
								// the same role. Delete and insert modes do not add this check.
								if (!IsDelete && !IsInsert)
								{
									advanceParameterList.Append(" AND NOT EXISTS (SELECT * FROM Asset.Asset AA INNER JOIN Asset.Contact AC ON AC.AssetID = AA.AssetID INNER JOIN Asset.ContactRole ACR ON AC.ContactID = ACR.ContactID WHERE AC.ContactID = Asset.Contact.ContactID AND ACR.AssetRoleID = @p_ContactRoleID) ");
								}
	                            advanceParameterList.Append(" AND Asset.Contact.AssetID ");
							}
							break;
						
						case Fields.ContactStartDate:
						    if (!query.ToString().Contains("Asset.Contact.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                            }
							// A blank current start date matches '' or NULL. Otherwise start dates
							// are compared by calendar day.
							if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append(" (([Asset].[Contact].[ContactStartDate] = '' OR [Asset].[Contact].[ContactStartDate] IS NULL) ");
							}
							else
							{
	                            advanceParameterList.Append(" (((CONVERT(DATETIME, CONVERT(VARCHAR(10),[Asset].[Contact].[ContactStartDate],101))) = (CONVERT(DATETIME, CONVERT(VARCHAR(10),@p_CurrentContactStartDate,101)))) ");
							}
							// Skips the asset when the same person already has another contact on
							// that asset with the new start date, or with no start date when the
							// new one is null.
							advanceParameterList.Append(" AND (NOT EXISTS (SELECT * FROM Asset.Contact AC WHERE AC.PersonID = Asset.Contact.PersonID AND ((@p_ContactStartDate IS NULL AND AC.ContactStartDate IS NULL) OR (@p_ContactStartDate IS NOT NULL AND (CONVERT(DATETIME, CONVERT(VARCHAR(10),AC.[ContactStartDate],101))) = (CONVERT(DATETIME, CONVERT(VARCHAR(10), @p_ContactStartDate,101))))) AND AC.AssetID = A.Value)) ");	
							// The new start date must not be after an existing end date, unless
							// the end date is empty or the new start is null.
							advanceParameterList.Append(" AND (([Asset].[Contact].[ContactEndDate] = '' OR [Asset].[Contact].[ContactEndDate] IS NULL) OR (@p_ContactStartDate IS NULL OR (CONVERT(DATETIME, CONVERT(VARCHAR(10),@p_ContactStartDate,101))) <= (CONVERT(DATETIME, CONVERT(VARCHAR(10),[Asset].[Contact].[ContactEndDate],101))))))  AND Asset.Contact.AssetID "); 
							break;
						case Fields.ContactEndDate:
						    if (!query.ToString().Contains("Asset.Contact.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                            }
							// A blank current end date matches '' or NULL. Otherwise end dates are
							// compared by calendar day.
							if (currentFieldValues.Length != 0 && string.IsNullOrEmpty(currentFieldValues[0].Trim()))
							{
                                advanceParameterList.Append(" (([Asset].[Contact].[ContactEndDate] = '' OR [Asset].[Contact].[ContactEndDate] IS NULL) ");
							}
							else
							{
	                            advanceParameterList.Append(" (((CONVERT(DATETIME, CONVERT(VARCHAR(10),[Asset].[Contact].[ContactEndDate],101))) = (CONVERT(DATETIME, CONVERT(VARCHAR(10),@p_CurrentContactEndDate,101)))) ");
							}
							// The new end date must be on or after the contact's start date,
							// unless the start is empty or the new end is null.
							advanceParameterList.Append(" AND ( ([Asset].[Contact].[ContactStartDate] = '' OR [Asset].[Contact].[ContactStartDate] IS NULL) OR (@p_ContactEndDate IS NULL OR (CONVERT(DATETIME, CONVERT(VARCHAR(10),@p_ContactEndDate,101)) >= (CONVERT(DATETIME, CONVERT(VARCHAR(10),[Asset].[Contact].[ContactStartDate],101)))))) ) AND Asset.Contact.AssetID ");
							break;
						case Fields.CanEmailService:
						    if (!query.ToString().Contains("Asset.Contact.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                            }
                            // INNER JOIN to the person, so contacts without a person row are not
                            // changed.
                            if (!query.ToString().Contains("faster.Person.PersonID"))
                            {
                                query.Append(" INNER JOIN faster.Person ON Asset.Contact.PersonID = faster.Person.PersonID ");
                            }
                            // Turning the flag on requires the person to have a non-empty email.
                            // Turning it off is always allowed.
                            advanceParameterList.Append(" ([Asset].[Contact].[CanEmailService] = @p_CurrentCanEmailService) AND (@p_CanEmailService = 0 OR (@p_CanEmailService = 1 AND faster.Person.Email IS NOT NULL AND faster.Person.Email <> '')) AND Asset.Contact.AssetID ");
							break;
						case Fields.CanEmailAlerts:
						    if (!query.ToString().Contains("Asset.Contact.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                            }
                            if (!query.ToString().Contains("faster.Person.PersonID"))
                            {
                                query.Append(" INNER JOIN faster.Person ON Asset.Contact.PersonID = faster.Person.PersonID ");
                            }
                            // Same email requirement as the service flag, for alerts.
                            advanceParameterList.Append(" ([Asset].[Contact].[CanEmailAlerts] = @p_CurrentCanEmailAlerts) AND (@p_CanEmailAlerts = 0 OR (@p_CanEmailAlerts = 1 AND faster.Person.Email IS NOT NULL AND faster.Person.Email <> '')) AND Asset.Contact.AssetID ");
                            break;
						case Fields.CanEmailPM:
						    if (!query.ToString().Contains("Asset.Contact.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                            }
                            if (!query.ToString().Contains("faster.Person.PersonID"))
                            {
                                query.Append(" INNER JOIN faster.Person ON Asset.Contact.PersonID = faster.Person.PersonID ");
                            }
                            // Same email requirement, for PM notices.
                            advanceParameterList.Append(" ([Asset].[Contact].[CanEmailPM] = @p_CurrentCanEmailPM) AND (@p_CanEmailPM = 0 OR (@p_CanEmailPM = 1 AND faster.Person.Email IS NOT NULL AND faster.Person.Email <> '')) AND Asset.Contact.AssetID ");
                            break;
						case Fields.CanEmailAppointment:
						    if (!query.ToString().Contains("Asset.Contact.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                            }
                            if (!query.ToString().Contains("faster.Person.PersonID"))
                            {
                                query.Append(" INNER JOIN faster.Person ON Asset.Contact.PersonID = faster.Person.PersonID ");
                            }
                            // Same email requirement, for appointments.
                            advanceParameterList.Append(" ([Asset].[Contact].[CanEmailAppointment] = @p_CurrentCanEmailAppointment) AND (@p_CanEmailAppointment = 0 OR (@p_CanEmailAppointment = 1 AND faster.Person.Email IS NOT NULL AND faster.Person.Email <> '')) AND Asset.Contact.AssetID ");
                            break;
						case Fields.CanTextService:
						    if (!query.ToString().Contains("Asset.Contact.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                            }
                            if (!query.ToString().Contains("faster.Person.PersonID"))
                            {
                                query.Append(" INNER JOIN faster.Person ON Asset.Contact.PersonID = faster.Person.PersonID ");
                            }
                            // Turning text service on requires both a non-empty mobile phone and a
                            // non-empty carrier on the person.
                            advanceParameterList.Append(" ([Asset].[Contact].[CanTextService] = @p_CurrentCanTextService) AND (@p_CanTextService = 0 OR (@p_CanTextService = 1 AND (faster.Person.MobilePhone IS NOT NULL AND faster.Person.MobilePhone <> '') AND (faster.Person.MobilePhoneCarrierID IS NOT NULL AND faster.Person.MobilePhoneCarrierID <> ''))) AND Asset.Contact.AssetID ");
                            break;
						case Fields.CanTextAlerts:
						    if (!query.ToString().Contains("Asset.Contact.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                            }
                            if (!query.ToString().Contains("faster.Person.PersonID"))
                            {
                                query.Append(" INNER JOIN faster.Person ON Asset.Contact.PersonID = faster.Person.PersonID ");
                            }
                            // Same phone and carrier requirement, for text alerts.
                            advanceParameterList.Append(" ([Asset].[Contact].[CanTextAlerts] = @p_CurrentCanTextAlerts) AND (@p_CanTextAlerts = 0 OR (@p_CanTextAlerts = 1 AND (faster.Person.MobilePhone IS NOT NULL AND faster.Person.MobilePhone <> '') AND (faster.Person.MobilePhoneCarrierID IS NOT NULL AND faster.Person.MobilePhoneCarrierID <> ''))) AND Asset.Contact.AssetID ");
                            break;
                        case Fields.PMCycleLength:
                            if (!query.ToString().Contains("Asset.Pm.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Pm ON Asset.Asset.AssetID = Asset.Pm.AssetID ");
                            }
                            // Writes no join or condition beyond Asset.Pm when the first letter is
                            // empty.
                            if (!string.IsNullOrEmpty(pmSaCycleType[0].ToString()))
                            {
                                // The letter is upper-cased here, so "d" and "D" both select the
                                // date cycle join.
                                if (pmSaCycleType[fieldIndex].ToString().ToUpper() == "D")
                                {
                                    
                                    if (!query.ToString().Contains("Asset.PMDateCycle.AssetPmID"))
                                    {
                                        query.Append(" INNER JOIN Asset.PMDateCycle ON	Asset.Pm.AssetPmID = Asset.PMDateCycle.AssetPmID ");
                                    }
                                    if (!query.ToString().Contains("faster.IXLATODateCycle AS IXLATOPmDateCycle"))
                                    {
                                        query.Append(" LEFT OUTER JOIN faster.IXLATODateCycle AS IXLATOPmDateCycle ON IXLATOPmDateCycle.DateCycleID = Asset.PMDateCycle.DateCycleID ");
                                    }
                                    // For date cycles, @p_PmCycleTypeID is compared with the
                                    // cycle's DateCycleID, and the current length must match.
                                    advanceParameterList.Append(" ([Asset].[PMDateCycle].[DateCycleID] = @p_PmCycleTypeID AND ");
                                    advanceParameterList.Append(" [Asset].[PMDateCycle].[PmDateLength] = @p_CurrentPMCycleLength) AND Asset.Pm.AssetID ");
                                       
                                }
                                else if (pmSaCycleType[fieldIndex].ToString().ToUpper() == "M")
                                {
                                    if (!query.ToString().Contains("Asset.PmMeterCycle.AssetPmID"))
                                    {
                                        query.Append(" INNER JOIN Asset.PmMeterCycle ON	Asset.Pm.AssetPmID = Asset.PmMeterCycle.AssetPmID ");
                                    }
                                    if (!query.ToString().Contains("Asset.Meter AS AssetPmMeter"))
                                    {
                                        query.Append(" LEFT OUTER JOIN Asset.Meter AS AssetPmMeter ON AssetPmMeter.MeterID = Asset.PmMeterCycle.AssetMeterID ");
                                    }
                                    if (!query.ToString().Contains("faster.TLMeterType AS TLPmMeterType"))
                                    {
                                        query.Append(" LEFT OUTER JOIN faster.TLMeterType AS TLPmMeterType ON TLPmMeterType.MeterTypeID = AssetPmMeter.MeterTypeID ");
                                    }
                                    // For meter cycles, the same parameter is compared with the
                                    // meter type of the cycle's meter, reached through the
                                    // AssetPmMeter alias.
                                    advanceParameterList.Append(" ([AssetPmMeter].[MeterTypeID] = @p_PmCycleTypeID AND ");
                                    advanceParameterList.Append(" [Asset].[PmMeterCycle].[PmMeterLength] = @p_CurrentPMCycleLength) AND Asset.Pm.AssetID ");
                                    
                                }
                                else if (pmSaCycleType[fieldIndex].ToString().ToUpper() == "F")
                                {
                                    
                                    // For fuel cycles, the cycle table is joined with INNER JOIN,
                                    // so assets without a PM fuel cycle drop out.
                                    if (!query.ToString().Contains("Asset.PmFuelCycle.AssetPmID"))
                                    {
                                        query.Append(" INNER JOIN Asset.PmFuelCycle ON	Asset.Pm.AssetPmID = Asset.PmFuelCycle.AssetPmID ");
                                    }
                                    if (!query.ToString().Contains("faster.TLFuel AS TLPmFuel"))
                                    {
                                        query.Append(" LEFT OUTER JOIN faster.TLFuel AS TLPmFuel ON TLPmFuel.FuelID = Asset.PmFuelCycle.FuelID ");
                                    }
                                    // For fuel cycles, the parameter is compared with the cycle's
                                    // FuelID.
                                    advanceParameterList.Append(" ([Asset].[PmFuelCycle].[FuelID] = @p_PmCycleTypeID AND ");
                                    advanceParameterList.Append(" [Asset].[PmFuelCycle].[PmFuelLength] = @p_CurrentPMCycleLength) AND Asset.Pm.AssetID ");
                                    
                                }
                            }
                            break;
                        case Fields.SACycleLength:
                            if (!query.ToString().Contains("Asset.Sa.AssetID"))
                            {
                                query.Append(" LEFT OUTER JOIN Asset.Sa ON	Asset.Asset.AssetID = Asset.Sa.AssetID ");
                            }
							// The SA branches mirror the PM ones on the SA tables, with their own
							// aliases so both can coexist in one statement.
							if (!string.IsNullOrEmpty(pmSaCycleType[0].ToString()))
							{
								if (pmSaCycleType[fieldIndex].ToString().ToUpper() == "D")
							    {
								
								    if (!query.ToString().Contains("Asset.SADateCycle.AssetSaID"))
									{
									    query.Append(" INNER JOIN Asset.SADateCycle ON	Asset.Sa.AssetSaID = Asset.SADateCycle.AssetSaID ");													
									}
									if (!query.ToString().Contains("faster.IXLATODateCycle AS IXLATOSaDateCycle"))
									{
									    query.Append(" LEFT OUTER JOIN faster.IXLATODateCycle AS IXLATOSaDateCycle ON IXLATOSaDateCycle.DateCycleID = Asset.SADateCycle.DateCycleID ");													
									}
								    // Date cycle match on DateCycleID and the current SA length.
								    advanceParameterList.Append(" ([Asset].[SADateCycle].[DateCycleID] = @p_SaCycleTypeID AND ");
                                    advanceParameterList.Append(" [Asset].[SADateCycle].[SaDateLength] = @p_CurrentSACycleLength) AND Asset.Sa.AssetID ");														   
								}
								else if (pmSaCycleType[fieldIndex].ToString().ToUpper() == "M")
								{
								    if (!query.ToString().Contains("Asset.SaMeterCycle.AssetSaID"))
								    {
								    query.Append(" INNER JOIN Asset.SaMeterCycle ON	Asset.Sa.AssetSaID = Asset.SaMeterCycle.AssetSaID ");													
								    }
								    if (!query.ToString().Contains("Asset.Meter AS AssetSaMeter"))
								    {
								    query.Append(" LEFT OUTER JOIN Asset.Meter AS AssetSaMeter ON AssetSaMeter.MeterID = Asset.SaMeterCycle.AssetMeterID ");													
								    }
								    if (!query.ToString().Contains("faster.TLMeterType AS TLSaMeterType"))
								    {
								    query.Append(" LEFT OUTER JOIN faster.TLMeterType AS TLSaMeterType ON TLSaMeterType.MeterTypeID = AssetSaMeter.MeterTypeID ");													
								    }
								    // Meter cycle match through the AssetSaMeter alias.
								    advanceParameterList.Append(" ([AssetSaMeter].[MeterTypeID] = @p_SaCycleTypeID AND ");
									advanceParameterList.Append(" [Asset].[SaMeterCycle].[SaMeterLength] = @p_CurrentSACycleLength) AND Asset.Sa.AssetID ");
								}
								else if (pmSaCycleType[fieldIndex].ToString().ToUpper() == "F")
								{
								    if (!query.ToString().Contains("Asset.SaFuelCycle.AssetSaID"))
								    {
								    query.Append(" INNER JOIN Asset.SaFuelCycle ON	Asset.Sa.AssetSaID = Asset.SaFuelCycle.AssetSaID ");													
								    }
								    if (!query.ToString().Contains("faster.TLFuel AS TLSaFuel"))
								    {
								    query.Append(" LEFT OUTER JOIN faster.TLFuel AS TLSaFuel ON TLSaFuel.FuelID = Asset.SaFuelCycle.FuelID ");													
								    }
									// Fuel cycle match on FuelID and the current SA length.
									advanceParameterList.Append(" ([Asset].[SaFuelCycle].[FuelID] = @p_SaCycleTypeID AND ");
									advanceParameterList.Append(" [Asset].[SaFuelCycle].[SaFuelLength] = @p_CurrentSACycleLength) AND Asset.Sa.AssetID ");
								}
							}
                            break;
                        case Fields.AssetMeterIsRequiredTelematicsInterface:
                            if (!query.ToString().Contains("Asset.Meter.AssetID"))
                            {
                                query.Append(" INNER JOIN Asset.Meter ON Asset.Asset.AssetID = Asset.Meter.AssetID ");
                            }
                            // The outer parenthesis is opened whether or not meter types were
                            // given, and the closing one comes with the flag test below.
                            advanceParameterList.Append(" ( ");
                            if (selectedMeterTypes.Any())
                            {
                                advanceParameterList.Append(" ( ");
                                for (int i = 0; i < selectedMeterTypes.Count(); i++)
                                {
                                    advanceParameterList.Append(string.Format(" [Asset].[Meter].[MeterTypeID] = @p_MeterTypeIDValue{0} ", i));
                                    // OR between meter type tests, and ") AND " after the last,
                                    // closing the inner group.
                                    advanceParameterList.Append(i != selectedMeterTypes.Count() - 1 ? " OR " : " ) AND ");
                                }
                            }
                            // Closes the outer group after the telematics flag test, leaving
                            // Asset.Meter.AssetID for the caller's "= A.Value".
                            advanceParameterList.Append(" [Asset].[Meter].[IsRequiredTelematics] = @p_CurrentIsRequiredTelematics) AND Asset.Meter.AssetID ");
                            break;
                        // Fields with no case here add no join or condition of their own.
                        default:
                            advanceParameterList.Append(" AND Asset.Asset.AssetID ");
                            break;
                    }
                }

                // Appends the condition after every join added above, so the FROM list is complete
                // before the WHERE text begins.
                query.Append(advanceParameterList);
            }

            #endregion

        }

        #endregion

    }
}
