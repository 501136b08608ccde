/*
 * Turns the parallel lists of an AssetMassUpdateSearchCriteria into SQL join and WHERE text for an
 * asset search, with one predicate per selected field. GetParameters first screens every operator
 * through IsComparisonOperator and every AND/OR condition through IsLogicalCondition. It then
 * fixes a base WHERE clause and opens one bracketed group for the user's criteria. AssetUsage
 * entries become IN subqueries linked by INTERSECT or UNION, and every other field ID adds
 * deduplicated joins plus a predicate naming a parameter @p_<name><position>. The method returns
 * the joins and filter without the separator-marked lookup joins, and gives back through
 * filterQuery the same text with those joins kept.
 */
using System; 
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Asset
{
    public partial class AssetMassUpdateInfoList : Csla.ReadOnlyListBase<AssetMassUpdateInfoList, AssetMassUpdateInfo>
    {
        /// <summary>
        /// Accepts op when its trimmed text equals one of the nine listed comparison texts,
        /// ignoring letter case. So ' like ' and '&lt;&gt;' pass, while 'IN', '=&gt;' or '=='
        /// return false. The test runs on a trimmed copy only; GetParameters still writes the
        /// operator into the SQL exactly as supplied, surrounding spaces included. op must not be
        /// null, because Trim is called on it directly, which is why GetParameters screens nulls
        /// with IsNullOrWhiteSpace before calling here.
        /// </summary>
        private static bool IsComparisonOperator(string op)
        {
            // Entries are matched as whole strings, so the two-word entry needs exactly one inner
            // space: 'not like' passes, while 'NOT  LIKE' with two spaces or a bare 'NOT' is
            // rejected. The array is built again on every call, and its order has no effect on the
            // result.
            string[] allowed = { "=", "<>", "!=", "<", ">", "<=", ">=", "LIKE", "NOT LIKE" };
            // Enumerable.Contains with OrdinalIgnoreCase compares character by character without
            // culture rules, so only letter case is ignored; '＝' or other look-alike characters
            // never match '='.
            return allowed.Contains(op.Trim(), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True only when the trimmed text is AND or OR in any letter case. So ' or ' and 'And'
        /// pass, while 'AND NOT', 'XOR' and '&amp;&amp;' do not. Like IsComparisonOperator it calls
        /// Trim without a null check, so the argument must not be null; GetParameters converts each
        /// condition to text and skips blank ones before asking.
        /// </summary>
        private static bool IsLogicalCondition(string condition)
        {
            string trimmed = condition.Trim();
            return trimmed.Equals("AND", StringComparison.OrdinalIgnoreCase) || trimmed.Equals("OR", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds the search SQL from criteria whose lists are all read at the same position i.
        /// AdvanceSearchFieldIDList picks the field, AdvanceSearchFieldValueList says whether a
        /// value was given, AdvanceSearchFieldOperatorList supplies the comparison and
        /// AdvanceSearchFieldConditionList the AND/OR text. Some fields also read
        /// PmSaCycleTypeIDList, PmSaCycleTypeList, Monthlist, Monthlistvalue or MeterTypeIDList at
        /// i, so every list a chosen field uses must be at least as long as the field ID list, or
        /// the indexing throws. Field values are not copied into the text: predicates name
        /// parameters, except MonthProfile, which writes a literal 1 or 0, and
        /// CurrentPastContactPerson, which uses the value only to pick fixed text.
        /// </summary>
        public static string GetParameters(AssetMassUpdateSearchCriteria assetMassUpdateSearchCriteria,out string filterQuery)
        {
            // Every operator in the list is checked, including those of fields that never read it,
            // and the check runs before any SQL is built. Operators are later pasted between a
            // column and a parameter name, so this loop limits what can reach the query to the
            // fixed texts of IsComparisonOperator. One bad entry anywhere aborts the whole call.
            foreach (string searchOperator in assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList)
            {
                // Null, empty and whitespace-only operators pass, because most cases below write '
                // = ' when the operator is the empty string. Example: ['', '>=', ' like '] passes,
                // while ['', 'BETWEEN'] throws on the second entry.
                if (!string.IsNullOrWhiteSpace(searchOperator) && !IsComparisonOperator(searchOperator))
                {
                    // Throwing here happens before any text exists. filterQuery is left unassigned
                    // and nothing is returned, so a caller never receives partly built SQL. The
                    // message does not say which entry failed.
                    throw new ArgumentException("Unsupported search operator.");
                }
            }

            // Conditions are iterated as object, so each element is turned into text before the
            // test. They are checked up front for the same reason as operators: the AND/OR text is
            // later written verbatim between predicates and between usage subqueries.
            foreach (object searchCondition in assetMassUpdateSearchCriteria.AdvanceSearchFieldConditionList)
            {
                // A null entry becomes a null string, which IsNullOrWhiteSpace below treats as
                // blank, so null conditions pass instead of failing on ToString. Example: [null,
                // 'OR', ''] passes, while ['AND', 'NOR'] throws on 'NOR'.
                string conditionText = searchCondition == null ? null : searchCondition.ToString();
                if (!string.IsNullOrWhiteSpace(conditionText) && !IsLogicalCondition(conditionText))
                {
                    // As with operators, the failure happens before any text is built, and both
                    // kinds of bad input raise ArgumentException, told apart only by the message.
                    throw new ArgumentException("Unsupported search condition.");
                }
            }

            // Collects every JOIN clause the chosen fields need. Before each append, the cases
            // search this builder's current text for a key fragment of the join, so each table is
            // joined once even when several fields need it. The search is ordinal and
            // case-sensitive, and any earlier join whose text contains the key counts as present,
            // whichever field wrote it.
            StringBuilder Selectjoin = new StringBuilder();    

            // Stays empty until the end. There it receives a copy of the joins plus filter and
            // becomes the filterQuery output, which keeps the separator-marked lookup joins that
            // the returned string drops.
            StringBuilder where = new StringBuilder();
            // Starts the WHERE clause with limits that hold for every search. Template assets and
            // incoming assets are excluded, and rows are tied to the current user's organization
            // link and to a granted role permission. The user ID from Function.GetCurrentUserID is
            // written into the text directly rather than as a parameter. Security.UserOrganization
            // and Security.RolePermission are referenced here, but no case in this method joins
            // them, so the text placed before the returned joins has to bring those tables in.
            StringBuilder Filter = new StringBuilder(" WHERE ([IsTemplate] != 1) AND ([IsIncomingAsset] != 1)"
                + " AND Security.UserOrganization.UserID = "
                + FASTER.Application.Common.Function.GetCurrentUserID()
                + " AND Security.RolePermission.HasPermission = 1 ");
            // Lists the lookup joins written with StringResources.MassUpdateFieldSeparator on both
            // sides: department, organization, shop, class, make and model. Each string is added
            // at most once, because it goes in only after an exact Contains check on this list. At
            // the end, every listed string is cut out of the returned text but kept in
            // filterQuery.
            List<string> outerJoinspresent = new List<string>();
            // Scratch holder for the separator-wrapped join text that each tracked case builds
            // before checking it against outerJoinspresent. Its value is always overwritten before
            // the next use, so nothing carries from one case to another through it.
            string sqlJoin = string.Empty;

            // Decides whether an AND links the fixed limits to the user's bracketed group. Only
            // the first entry is examined, and only when the value list has at least one element.
            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList.Count > 0  )
            {
                // The guard counts AdvanceSearchFieldValueList, but the switch reads
                // AdvanceSearchFieldIDList[0]. The code therefore relies on the ID list having an
                // entry whenever the value list does, which holds when both lists are kept
                // parallel.
                switch (assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList[0])
                {
                    // When the first field is any ID in this run of labels, the AND is written
                    // unconditionally, whatever the field's value. Most of these cases write a
                    // predicate even for a blank value, testing for an empty string or NULL
                    // instead, so text follows the AND either way.
                    case (int)FASTER.Application.Common.Fields.AcquireDate:
                    case (int)FASTER.Application.Common.Fields.AcquirePurchaseOrderNumber:            
                    case (int)FASTER.Application.Common.Fields.AcquireTitle:
                    case (int)FASTER.Application.Common.Fields.BaseRateDetails:
                    case (int)FASTER.Application.Common.Fields.CustomRateType:
                    case (int)FASTER.Application.Common.Fields.MeterRateOverride:
                    case (int)FASTER.Application.Common.Fields.RepairRateOverride:
                    case (int)FASTER.Application.Common.Fields.AssetCustomSpecNumber:
                    case (int)FASTER.Application.Common.Fields.AssetCustomSpecDescription:
                    case (int)FASTER.Application.Common.Fields.DisposeDate:
                    case (int)FASTER.Application.Common.Fields.DisposePurchaseOrderNumber:
                    case (int)FASTER.Application.Common.Fields.DisposeStatus:
                    case (int)FASTER.Application.Common.Fields.OutServiceDate:
                    case (int)FASTER.Application.Common.Fields.EngineSerialNumber:
                    case (int)FASTER.Application.Common.Fields.DeprecLifeExpect:
                    case (int)FASTER.Application.Common.Fields.ReplaceFundID:
                    case (int)FASTER.Application.Common.Fields.ReplaceGroupID:
                    case (int)FASTER.Application.Common.Fields.UsefulLife:
                    case (int)FASTER.Application.Common.Fields.AssetComment:
                    case (int)FASTER.Application.Common.Fields.AssetPriorityID:
                    case (int)FASTER.Application.Common.Fields.DriveTrain:
                    case (int)FASTER.Application.Common.Fields.GrossVehicleWeight:
                    case (int)FASTER.Application.Common.Fields.InServiceDate:
                    case (int)FASTER.Application.Common.Fields.Location:
                    case (int)FASTER.Application.Common.Fields.MonitorGroup:
                    case (int)FASTER.Application.Common.Fields.BodySerialNumber:
                    case (int)FASTER.Application.Common.Fields.ChassisSerialNumber:
                    case (int)FASTER.Application.Common.Fields.Site:
                    case (int)FASTER.Application.Common.Fields.AirPressure:
                    case (int)FASTER.Application.Common.Fields.TireSerialNumber:
                    case (int)FASTER.Application.Common.Fields.TreadDepth:
                    case (int)FASTER.Application.Common.Fields.TransmissionSerialNumber:
                    case (int)FASTER.Application.Common.Fields.AcquireVendorProfile:                                   
                    case (int)FASTER.Application.Common.Fields.DisposeVendorProfile:
                    case (int)FASTER.Application.Common.Fields.EngineOilID:
                    case (int)FASTER.Application.Common.Fields.FuelUnitID:
                    case (int)FASTER.Application.Common.Fields.ColorID:
                    case (int)FASTER.Application.Common.Fields.TirePositionID:
                    case (int)FASTER.Application.Common.Fields.AirPressureUnitID:
                    case (int)FASTER.Application.Common.Fields.FluidID:
                    case (int)FASTER.Application.Common.Fields.FluidUnitID:
                    case (int)FASTER.Application.Common.Fields.AssetCustomSpecQty:
                    case (int)FASTER.Application.Common.Fields.EngineLocationID:
                    case (int)FASTER.Application.Common.Fields.AcquireTypeID:
                    case (int)FASTER.Application.Common.Fields.FuelCardNumber:
                    case (int)FASTER.Application.Common.Fields.ZIPCode:
                    case (int)FASTER.Application.Common.Fields.FuelNumber:
                    case (int)FASTER.Application.Common.Fields.FleetNumber:
                    case (int)FASTER.Application.Common.Fields.FuelHistoryQtyReference:
                    case (int)FASTER.Application.Common.Fields.EngineOilUnitID:
                    case (int)FASTER.Application.Common.Fields.PmDateCycleDetailDueBegins:
                    case (int)FASTER.Application.Common.Fields.SaDateCycleDetailDueBegins:
                    case (int)FASTER.Application.Common.Fields.PersonID:
                    case (int)FASTER.Application.Common.Fields.ContactRoleID:
                    case (int)FASTER.Application.Common.Fields.ContactStartDate:   
                    case (int)FASTER.Application.Common.Fields.ContactEndDate:
                    case (int)FASTER.Application.Common.Fields.CanEmailService:
                    case (int)FASTER.Application.Common.Fields.CanEmailAlerts:
                    case (int)FASTER.Application.Common.Fields.CanEmailPM:
                    case (int)FASTER.Application.Common.Fields.CanEmailAppointment:
                    case (int)FASTER.Application.Common.Fields.CanTextService:
                    case (int)FASTER.Application.Common.Fields.CanTextAlerts:
                    case (int)FASTER.Application.Common.Fields.CurrentPastContactPerson:          
                        Filter.Append(" AND ");
                        break;
                    default:
                        // For any other first field, the AND is written only when its value has
                        // non-whitespace text, since most of those cases write nothing for a blank
                        // value. Example: a first value of '  ' trims to empty, so no AND is
                        // added; a first value of 'A100' adds ' AND '.
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[0].Trim() != string.Empty)
                        {
                            Filter.Append(" AND ");                           
                        }
                        break;
                }
            }
            
            // Opens the bracket that holds all user criteria. The ' ) ' appended after the main
            // loop closes it, so the AssetUsage block and every field predicate sit inside one
            // group after the fixed limits.
            Filter.Append(" ( ");

            // Becomes true once the first AssetUsage subquery has been written. Each later
            // AssetUsage entry is then prefixed with a set operator instead of starting a second
            // IN list.
            bool multiSelectionfield = false;
            // This first pass over all positions handles only AssetUsage entries, and writes them
            // ahead of every other predicate wherever they sit in the list. Their parameter names
            // still use their own position, so an AssetUsage entry at position 2 needs
            // @p_AssetUsage2 to be bound.
            for (int i = 0; i <= assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList.Count - 1; i++)
            {                
                if (assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList[i] == (int)FASTER.Application.Common.Fields.AssetUsage)
                {
                    // The link between two usage subqueries comes from the condition stored at
                    // position i-1, compared after ToUpper so that 'and' and 'or' work. AND keeps
                    // assets returned by both subqueries through INTERSECT; OR keeps assets
                    // returned by either through UNION.
                    if (multiSelectionfield)
                    {
                        // Example: usage entries at positions 0 and 1, condition[0] = 'or' and
                        // empty operators produce ' Asset.Asset.AssetID IN (  SELECT AssetID FROM
                        // Asset.Usage WHERE AssetUsage  =  @p_AssetUsage0  UNION  SELECT AssetID
                        // FROM Asset.Usage WHERE AssetUsage  =  @p_AssetUsage1 '. The IN list
                        // stays open until the count check below closes it.
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldConditionList[i - 1].ToString().ToUpper() == "AND")
                        {
                            Filter.Append(" INTERSECT ");
                        }
                        else if (assetMassUpdateSearchCriteria.AdvanceSearchFieldConditionList[i - 1].ToString().ToUpper() == "OR")
                        {
                            Filter.Append(" UNION ");
                        }
                    }
                    // Searches the whole filter text built so far, so ' Asset.Asset.AssetID IN ( '
                    // is written before the first usage subquery only; later ones continue the
                    // same IN list through INTERSECT or UNION. The check works because the fixed
                    // WHERE text never contains that phrase.
                    if(!Filter.ToString().Contains(" Asset.Asset.AssetID IN ("))
                    {
                        Filter.Append(" Asset.Asset.AssetID IN ( ");
                    }
                    // Every usage subquery selects AssetID from Asset.Usage, so the set operators
                    // combine lists of asset IDs. The IN test then keeps an asset when its ID
                    // appears in the combined list.
                    Filter.Append(" SELECT AssetID FROM Asset.Usage WHERE AssetUsage ");
                    // An empty operator means equality. The operator text is pasted between
                    // 'AssetUsage ' and ' @p_AssetUsageN ', whose own spaces keep the tokens
                    // apart, so operator '>=' at position 3 gives 'WHERE AssetUsage >=
                    // @p_AssetUsage3 '. Most cases in the main loop use the same pattern: column
                    // text ending in a space, the raw operator, then a parameter name starting
                    // with a space.
                    if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                    {
                        Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                    }
                    else
                    {
                        Filter.Append(" = ");
                    }
                    Filter.Append(" @p_AssetUsage" + i + " ");
                    multiSelectionfield = true;
                }
            }

            // Asks GetMultiSelectionFieldsCount how many entries of the criteria count as
            // multi-selection fields. The result decides whether the IN list is closed below.
            // Subtracted from the total field count, it also gives the number of ordinary fields
            // that follow.
            int multiSelectionFieldCount = GetMultiSelectionFieldsCount(assetMassUpdateSearchCriteria);

            if (multiSelectionFieldCount > 0)
            {
                // A positive count closes the IN ( list opened in the usage loop. This close
                // depends on the count rather than on the loop's own flag, so
                // GetMultiSelectionFieldsCount and the AssetUsage loop must agree on which entries
                // are multi-selection for the brackets to balance.
                Filter.Append(" ) ");

                // When ordinary fields remain besides the multi-selection ones, the closed IN
                // block needs an AND or OR before the next predicate. The connector is the
                // condition stored just before the first ordinary field.
                if ((assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList.Count - multiSelectionFieldCount) > 0)
                {
                    // GetIndexOfFirstNonMultiSelectionField supplies the position of that first
                    // ordinary field. The condition list is then read at the position before it.
                    int index = GetIndexOfFirstNonMultiSelectionField(assetMassUpdateSearchCriteria);

                    // Example: fields [AssetUsage, AssetNumber] with conditions ['OR', '']. If the
                    // index returned is 1, condition[0] is used and the text continues '... ) OR
                    // [Asset].[Asset].[AssetNumber] ...'. An index of 0 reads condition[0] itself,
                    // since there is no position -1.
                    Filter.Append(" " + assetMassUpdateSearchCriteria.AdvanceSearchFieldConditionList[index == 0 ? index : index - 1] + " ");
                }

            }
       
            // This second pass writes, in list order, one predicate per position plus any joins it
            // needs. After each case, the block at the end of the loop body appends the AND/OR
            // that links the predicate to the next ordinary field.
            for (int i = 0; i <= assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList.Count - 1; i++)
            {              
                // Each case below reads only the entries at position i. IDs with no case,
                // AssetUsage among them, add nothing in this switch, but the connector block after
                // the switch still evaluates them.
                switch (assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList[i])
                {
                    // Joins Asset.Bill and always opens a bracket, which either branch closes. At
                    // position 1, with a value and an empty operator, the text is '
                    // ([Asset].[Bill].[BaseRateDetails]  =  @p_BaseRateDetails1) '. With a blank
                    // value and operator '<>', it is ' ([Asset].[Bill].[BaseRateDetails]  != ''
                    // AND [Asset].[Bill].[BaseRateDetails] IS NOT NULL) '.
                    case (int)FASTER.Application.Common.Fields.BaseRateDetails:
                        // Ordinal substring check on the joins collected so far. The Asset.Bill
                        // join written by BaseRate, BillCode, MonthProfile or any other Bill field
                        // contains the same 'Asset.Bill.AssetID' text, so the table is joined only
                        // once however many Bill fields are chosen.
                        if (!Selectjoin.ToString().Contains("Asset.Bill.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                        }
                        Filter.Append(" ([Asset].[Bill].[BaseRateDetails] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_BaseRateDetails" + i + ") ");
                        }
                        else
                        {
                            // A blank value turns the predicate into an emptiness test. Only the
                            // exact operator text '<>' selects the not-empty form. '!=', '=', an
                            // empty operator or any other text falls to the empty-or-NULL form,
                            // because this Equals is case-sensitive and counts spaces.
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                // The AND form matches rows whose value is neither NULL nor the
                                // empty string. For a NULL, the '!=' comparison is unknown and the
                                // IS NOT NULL test is false, so the row is excluded.
                                Filter.Append(" != '' AND [Asset].[Bill].[BaseRateDetails] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Bill].[BaseRateDetails] IS NULL) ");
                            }
                        }
                        break;

                    // Adds nothing at all, not even the Asset.Acquire join, when the value is
                    // blank, so this field has no emptiness test. At position 0 with operator '<',
                    // the text is ' [Asset].[Acquire].[AcquireCost] < @p_AcquireCost0 ', without
                    // brackets.
                    case (int)FASTER.Application.Common.Fields.AcquireCost :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Acquire.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Acquire ON Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                            }
                            Filter.Append(" [Asset].[Acquire].[AcquireCost] ");

                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }

                            Filter.Append(" @p_AcquireCost" + i + " ");
                        }
                            break;
                        
                    // The Asset.Acquire join is needed in both branches, so each branch checks for
                    // it. A blank value gives a bare IS NULL test on the raw date, or IS NOT NULL
                    // for '<>', with no bracket around it.
                    case (int)FASTER.Application.Common.Fields.AcquireDate:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Acquire.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Acquire ON Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                            }
                            // SQL Server style 101 formats the date as mm/dd/yyyy text, and
                            // converting that text back to DATETIME drops the time of day. A
                            // stored time of 14:30 therefore compares as midnight of the same day,
                            // so equality with a midnight parameter matches any time on that day.
                            Filter.Append(" CONVERT(DATETIME,CONVERT(VARCHAR(10),[Asset].[Acquire].[AcquireDate],101)) ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AcquireDate" + i + " ");
                        }
                        else
                        {
                            // Repeated here because the blank-value test also names an
                            // Asset.Acquire column. Because the join is LEFT OUTER, an asset with
                            // no acquire row reads NULL and matches the IS NULL form.
                            if (!Selectjoin.ToString().Contains("Asset.Acquire.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Acquire ON Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                            }
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" [Asset].[Acquire].[AcquireDate] IS NOT NULL ");
                            }
                            else
                            {
                                Filter.Append(" [Asset].[Acquire].[AcquireDate] IS NULL ");
                            }
                        }

                        break;
                    
                    // Needs two joins in order. Asset.Acquire comes first, because the
                    // Vendor.PurchaseOrder join condition reads Asset.Acquire.PurchaseOrderID. The
                    // predicate compares Vendor.PurchaseOrder.PurchaseOrderID, and its parameter
                    // carries the position, e.g. @p_AcquirePurchaseOrderID4 at position 4.
                    case (int)FASTER.Application.Common.Fields.AcquirePurchaseOrderNumber:
                        if (!Selectjoin.ToString().Contains("Asset.Acquire.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Acquire ON Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                        }
                        // The key 'Asset.Acquire.PurchaseOrderID' appears in the ON clause of the
                        // join it guards, so a second entry for this field finds it and adds
                        // nothing.
                        if (!Selectjoin.ToString().Contains("Asset.Acquire.PurchaseOrderID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Vendor.PurchaseOrder ON Vendor.PurchaseOrder.PurchaseOrderID = Asset.Acquire.PurchaseOrderID ");
                        }
                        Filter.Append(" ([Vendor].[PurchaseOrder].[PurchaseOrderID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AcquirePurchaseOrderID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                // This blank-value form uses OR. For any non-NULL ID the IS NOT
                                // NULL test is already true, so '<>' matches every row that has a
                                // purchase order ID. The other branch matches an empty value or
                                // NULL.
                                Filter.Append(" != '' OR [Vendor].[PurchaseOrder].[PurchaseOrderID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Vendor].[PurchaseOrder].[PurchaseOrderID] IS NULL) ");
                            }
                        }

                        break;
                    case (int)FASTER.Application.Common.Fields.AcquireTitle:
                        if (!Selectjoin.ToString().Contains("Asset.Acquire.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Acquire ON Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                        }
                        Filter.Append(" ([Asset].[Acquire].[AcquireTitle] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AcquireTitle" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [Asset].[Acquire].[AcquireTitle] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Acquire].[AcquireTitle] IS NULL) ");
                            }
                        }

                        break;
                    // Vendor.Vendors is joined under the alias AcquireVendors on
                    // Asset.Acquire.AcquireVendorID, so the dispose-side vendor join, aliased
                    // DisposeVendors, can sit in the same query. The dedup key is the
                    // alias-qualified 'AcquireVendors.VendorID'.
                    case (int)FASTER.Application.Common.Fields.AcquireVendorProfile:
                        if (!Selectjoin.ToString().Contains("Asset.Acquire.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Acquire ON Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("AcquireVendors.VendorID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Vendor.Vendors AcquireVendors ON AcquireVendors.VendorID = Asset.Acquire.AcquireVendorID ");
                        }
                        Filter.Append(" (AcquireVendors.[VendorID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AcquireVendorID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR AcquireVendors.[VendorID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR AcquireVendors.[VendorID] IS NULL) ");
                            }
                        }

                        break;
                    
                    // Writes a predicate only when a value is given, but records the TLDepartment
                    // join even for a blank value. That join goes through outerJoinspresent
                    // instead of a substring check, so it is removed from the returned text later
                    // and kept only in filterQuery.
                    case (int)FASTER.Application.Common.Fields.AssetDepartment:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            Filter.Append(" [faster].[TLDepartment].[DepartmentID] ");

                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }

                            Filter.Append(" @p_AssetDepartment" + i + " ");
                        }

                        // The join is wrapped in StringResources.MassUpdateFieldSeparator on both
                        // sides. The list stores this exact marked string, and the final clean-up
                        // removes that same string from the returned text while stripping only the
                        // markers from filterQuery.
                        sqlJoin = StringResources.MassUpdateFieldSeparator
                            + " LEFT OUTER JOIN faster.TLDepartment ON Asset.Asset.AssetDepartment = faster.TLDepartment.Department "
                            + StringResources.MassUpdateFieldSeparator;

                        // Exact comparison against the list, so an identical department join built
                        // for a second department entry is neither listed nor appended again.
                        if (!outerJoinspresent.Contains(sqlJoin))
                        {
                            outerJoinspresent.Add(sqlJoin);
                            Selectjoin.Append(sqlJoin);
                        }
                        break;
                    // A column of Asset.Asset itself, so no join is needed, and a blank value
                    // writes nothing. Position 0 with operator 'LIKE' gives '
                    // [Asset].[Asset].[AssetNumber] LIKE @p_AssetNumber0 '. Any wildcard has to be
                    // inside the bound value, since none is added here.
                    case (int)FASTER.Application.Common.Fields.AssetNumber:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            Filter.Append(" [Asset].[Asset].[AssetNumber] ");

                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AssetNumber" + i + " ");
                        }
                        break;

                    // The letter in PmSaCycleTypeList[i] chooses which PM cycle table is compared.
                    // D compares the date cycle's DateCycleID, M the meter's MeterTypeID, and F
                    // the fuel cycle's FuelID. All three use the parameter name @p_PMCycleType
                    // plus the position, so the bound value must suit whichever letter is sent.
                    case (int)FASTER.Application.Common.Fields.PmDateCycle:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Pm.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Pm ON Asset.Asset.AssetID = Asset.Pm.AssetID ");
                            }

                            // Both cycle-type entries at this position must be non-empty before
                            // any cycle table is joined or named. In this method
                            // PmSaCycleTypeIDList is only ever tested for emptiness; its content
                            // is not used.
                            if (assetMassUpdateSearchCriteria.PmSaCycleTypeIDList[i] != string.Empty && assetMassUpdateSearchCriteria.PmSaCycleTypeList[i] != string.Empty)
                            {
                                // ToUpper lets 'd', 'm' and 'f' select the same branches as the
                                // capitals.
                                if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "D")
                                {
                                    if (!Selectjoin.ToString().Contains("Asset.PMDateCycle.AssetPmID"))
                                    {
                                        // INNER JOIN keeps only assets that have a PM date cycle
                                        // row. The dedup check looks only at the key, so whichever
                                        // field first adds Asset.PMDateCycle decides the join
                                        // type; DisposePurchaseOrderNumber adds the same table as
                                        // LEFT OUTER under the same key.
                                        Selectjoin.Append(" INNER JOIN Asset.PMDateCycle ON Asset.Pm.AssetPmID = Asset.PMDateCycle.AssetPmID ");
                                    }
                                    // The alias IXLATOPmDateCycle keeps this copy of
                                    // faster.IXLATODateCycle apart from the SA copy,
                                    // IXLATOSaDateCycle, and from the unaliased copy that
                                    // DisposePurchaseOrderNumber adds. Each is checked and joined
                                    // separately.
                                    if (!Selectjoin.ToString().Contains("faster.IXLATODateCycle AS IXLATOPmDateCycle"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN faster.IXLATODateCycle AS IXLATOPmDateCycle ON IXLATOPmDateCycle.DateCycleID = Asset.PMDateCycle.DateCycleID ");
                                    }
                                    Filter.Append(" [Asset].[PMDateCycle].[DateCycleID] ");
                                }
                                else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "M")
                                {
                                    // Meter-based cycles reach the meter through
                                    // Asset.PmMeterCycle.AssetMeterID. The meter and meter-type
                                    // tables are aliased AssetPmMeter and TLPmMeterType, so they
                                    // do not collide with the Sa branch or with the IsRequired
                                    // fields, which join Asset.Meter and faster.TLMeterType under
                                    // their plain names.
                                    if (!Selectjoin.ToString().Contains("Asset.PmMeterCycle.AssetPmID"))
                                    {
                                        Selectjoin.Append(" INNER JOIN Asset.PmMeterCycle ON Asset.Pm.AssetPmID = Asset.PmMeterCycle.AssetPmID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("Asset.Meter AS AssetPmMeter"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN Asset.Meter AS AssetPmMeter ON AssetPmMeter.MeterID = Asset.PmMeterCycle.AssetMeterID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("faster.TLMeterType AS TLPmMeterType"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN faster.TLMeterType AS TLPmMeterType ON TLPmMeterType.MeterTypeID = AssetPmMeter.MeterTypeID ");
                                    }
                                    // The comparison is on the meter's type, not on a meter ID.
                                    // Position 2 with an empty operator writes '
                                    // AssetPmMeter.MeterTypeID  =  @p_PMCycleType2 '.
                                    Filter.Append(" AssetPmMeter.MeterTypeID ");
                                }
                                else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "F")
                                {
                                    // Fuel cycles are filtered on Asset.PmFuelCycle.FuelID.
                                    // faster.TLFuel is joined under the alias TLPmFuel, so it
                                    // cannot clash with the unaliased TLFuel join that the FuelID
                                    // field adds.
                                    if (!Selectjoin.ToString().Contains("Asset.PmFuelCycle.AssetPmID"))
                                    {
                                         Selectjoin.Append(" INNER JOIN Asset.PmFuelCycle ON Asset.Pm.AssetPmID = Asset.PmFuelCycle.AssetPmID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("faster.TLFuel AS TLPmFuel"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN faster.TLFuel AS TLPmFuel ON TLPmFuel.FuelID = Asset.PmFuelCycle.FuelID ");
                                    }
                                     Filter.Append(" [Asset].[PmFuelCycle].[FuelID] ");
                                }
                            }

                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_PMCycleType" + i + " ");
                        }                       
                        break;

                    // Mirror of PmDateCycle over the Sa tables. It joins Asset.Sa, then
                    // Asset.SADateCycle, Asset.SaMeterCycle or Asset.SaFuelCycle chosen by the
                    // same D/M/F letter, using the aliases IXLATOSaDateCycle, AssetSaMeter,
                    // TLSaMeterType and TLSaFuel. The shared parameter is @p_SACycleType plus the
                    // position.
                    case (int)FASTER.Application.Common.Fields.SaDateCycle:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Sa.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Sa ON Asset.Asset.AssetID = Asset.Sa.AssetID ");
                            }

                            if (assetMassUpdateSearchCriteria.PmSaCycleTypeIDList[i] != string.Empty && assetMassUpdateSearchCriteria.PmSaCycleTypeList[i] != string.Empty)
                            {
                                // As in the PM case, the letter is upper-cased and the three
                                // branches are tried in the order D, M, F. Each branch adds INNER
                                // JOINs, so the first Sa field to add a cycle table narrows the
                                // whole search to assets that have such rows.
                                if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "D")
                                {
                                    if (!Selectjoin.ToString().Contains("Asset.SADateCycle.AssetSaID"))
                                    {
                                        Selectjoin.Append(" INNER JOIN Asset.SADateCycle ON Asset.Sa.AssetSaID = Asset.SADateCycle.AssetSaID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("faster.IXLATODateCycle AS IXLATOSaDateCycle"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN faster.IXLATODateCycle AS IXLATOSaDateCycle ON IXLATOSaDateCycle.DateCycleID = Asset.SADateCycle.DateCycleID ");
                                    }
                                    Filter.Append(" [Asset].[SADateCycle].[DateCycleID] ");
                                }
                                else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "M")
                                {
                                    if (!Selectjoin.ToString().Contains("Asset.SaMeterCycle.AssetSaID"))
                                    {
                                        Selectjoin.Append(" INNER JOIN Asset.SaMeterCycle ON Asset.Sa.AssetSaID = Asset.SaMeterCycle.AssetSaID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("Asset.Meter AS AssetSaMeter"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN Asset.Meter AS AssetSaMeter ON AssetSaMeter.MeterID = Asset.SaMeterCycle.AssetMeterID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("faster.TLMeterType AS TLSaMeterType"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN faster.TLMeterType AS TLSaMeterType ON TLSaMeterType.MeterTypeID = AssetSaMeter.MeterTypeID ");
                                    }
                                    Filter.Append(" AssetSaMeter.MeterTypeID ");
                                }
                                else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "F")
                                {
                                    if (!Selectjoin.ToString().Contains("Asset.SaFuelCycle.AssetSaID"))
                                    {
                                        Selectjoin.Append(" INNER JOIN Asset.SaFuelCycle ON Asset.Sa.AssetSaID = Asset.SaFuelCycle.AssetSaID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("faster.TLFuel AS TLSaFuel"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN faster.TLFuel AS TLSaFuel ON TLSaFuel.FuelID = Asset.SaFuelCycle.FuelID ");
                                    }
                                    Filter.Append(" [Asset].[SaFuelCycle].[FuelID] ");
                                }
                            }

                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_SACycleType" + i + " ");
                        }
                        break;

                    // Writes a bracketed pair: the chosen cycle key must equal @p_PMCycleType<i>,
                    // AND the cycle length column is compared with @p_PMCycleLength<i>. With
                    // letter D, position 1 and operator '>', the text is '
                    // ([Asset].[PMDateCycle].[DatecycleID] = @p_PMCycleType1  AND
                    // [Asset].[PMDateCycle].[PmDateLength] > @p_PMCycleLength1) '.
                    case (int)FASTER.Application.Common.Fields.PmDateCycleDetail :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Pm.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Pm ON Asset.Asset.AssetID = Asset.Pm.AssetID ");
                            }

                            if (assetMassUpdateSearchCriteria.PmSaCycleTypeIDList[i] != string.Empty && assetMassUpdateSearchCriteria.PmSaCycleTypeList[i] != string.Empty)
                            {
                                if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "D")
                                {
                                    if (!Selectjoin.ToString().Contains("Asset.PMDateCycle.AssetPmID"))
                                    {
                                        Selectjoin.Append(" INNER JOIN Asset.PMDateCycle ON Asset.Pm.AssetPmID = Asset.PMDateCycle.AssetPmID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("faster.IXLATODateCycle AS IXLATOPmDateCycle"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN faster.IXLATODateCycle AS IXLATOPmDateCycle ON IXLATOPmDateCycle.DateCycleID = Asset.PMDateCycle.DateCycleID ");
                                    }
                                    // The key comparison always uses '='; the user's operator
                                    // applies only to the length. The bracket opened here is
                                    // closed by the ') ' written after @p_PMCycleLength.
                                    Filter.Append(" ([Asset].[PMDateCycle].[DatecycleID] = @p_PMCycleType" + i + " ");
                                    Filter.Append(" AND ");

                                    Filter.Append(" [Asset].[PMDateCycle].[PmDateLength] ");
                                }
                                else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "M")
                                {
                                    if (!Selectjoin.ToString().Contains("Asset.PmMeterCycle.AssetPmID"))
                                    {
                                        Selectjoin.Append(" INNER JOIN Asset.PmMeterCycle ON Asset.Pm.AssetPmID = Asset.PmMeterCycle.AssetPmID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("Asset.Meter AS AssetPmMeter"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN Asset.Meter AS AssetPmMeter ON AssetPmMeter.MeterID = Asset.PmMeterCycle.AssetMeterID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("faster.TLMeterType AS TLPmMeterType"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN faster.TLMeterType AS TLPmMeterType ON TLPmMeterType.MeterTypeID = AssetPmMeter.MeterTypeID ");
                                    }
                                    Filter.Append(" (AssetPmMeter.MeterTypeID = @p_PMCycleType" + i + " ");
                                    Filter.Append(" AND ");

                                    // Meter cycles compare PmMeterLength and fuel cycles
                                    // PmFuelLength. The key part still tests the meter's type or
                                    // the fuel ID against @p_PMCycleType<i>, with the same aliases
                                    // and join keys as PmDateCycle, so choosing both fields joins
                                    // each table only once.
                                    Filter.Append(" [Asset].[PmMeterCycle].[PmMeterLength] ");
                                }
                                else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "F")
                                {
                                    if (!Selectjoin.ToString().Contains("Asset.PmFuelCycle.AssetPmID"))
                                    {
                                        Selectjoin.Append(" INNER JOIN Asset.PmFuelCycle ON Asset.Pm.AssetPmID = Asset.PmFuelCycle.AssetPmID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("faster.TLFuel AS TLPmFuel"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN faster.TLFuel AS TLPmFuel ON TLPmFuel.FuelID = Asset.PmFuelCycle.FuelID ");
                                    }
                                    Filter.Append(" ([Asset].[PmFuelCycle].[FuelID] = @p_PMCycleType" + i + " ");
                                    Filter.Append(" AND ");

                                    Filter.Append(" [Asset].[PmFuelCycle].[PmFuelLength] ");
                                }
                            }

                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_PMCycleLength" + i + ") ");
                        }                      
                        break;

                    // Same pairing as PmDateCycleDetail over the Sa cycle tables. It writes
                    // @p_SACycleType<i> for the key and @p_SACycleLength<i> for the compared
                    // length, which is SaDateLength, SaMeterLength or SaFuelLength depending on
                    // the letter.
                    case (int)FASTER.Application.Common.Fields.SaDateCycleDetail:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Sa.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Sa ON Asset.Asset.AssetID = Asset.Sa.AssetID ");
                            }

                            if (assetMassUpdateSearchCriteria.PmSaCycleTypeIDList[i] != string.Empty && assetMassUpdateSearchCriteria.PmSaCycleTypeList[i] != string.Empty)
                            {
                                if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "D")
                                {
                                    if (!Selectjoin.ToString().Contains("Asset.SADateCycle.AssetSaID"))
                                    {
                                        Selectjoin.Append(" INNER JOIN Asset.SADateCycle ON Asset.Sa.AssetSaID = Asset.SADateCycle.AssetSaID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("faster.IXLATODateCycle AS IXLATOSaDateCycle"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN faster.IXLATODateCycle AS IXLATOSaDateCycle ON IXLATOSaDateCycle.DateCycleID = Asset.SADateCycle.DateCycleID ");
                                    }
                                    // The date-cycle key column is written as DatecycleID here but
                                    // DateCycleID in the SaDateCycle case; both name the same
                                    // column of Asset.SADateCycle. The bracket opened here closes
                                    // after @p_SACycleLength.
                                    Filter.Append(" ([Asset].[SADateCycle].[DatecycleID] = @p_SACycleType" + i + " ");
                                    Filter.Append(" AND ");

                                    Filter.Append(" [Asset].[SADateCycle].[SaDateLength] ");
                                }
                                else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "M")
                                {
                                    if (!Selectjoin.ToString().Contains("Asset.SaMeterCycle.AssetSaID"))
                                    {
                                        Selectjoin.Append(" INNER JOIN Asset.SaMeterCycle ON Asset.Sa.AssetSaID = Asset.SaMeterCycle.AssetSaID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("Asset.Meter AS AssetSaMeter"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN Asset.Meter AS AssetSaMeter ON AssetSaMeter.MeterID = Asset.SaMeterCycle.AssetMeterID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("faster.TLMeterType AS TLSaMeterType"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN faster.TLMeterType AS TLSaMeterType ON TLSaMeterType.MeterTypeID = AssetSaMeter.MeterTypeID ");
                                    }
                                    Filter.Append(" (AssetSaMeter.MeterTypeID = @p_SACycleType" + i + " ");
                                    Filter.Append(" AND ");

                                    Filter.Append(" [Asset].[SaMeterCycle].[SaMeterLength] ");
                                }
                                else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "F")
                                {
                                    if (!Selectjoin.ToString().Contains("Asset.SaFuelCycle.AssetSaID"))
                                    {
                                        Selectjoin.Append(" INNER JOIN Asset.SaFuelCycle ON Asset.Sa.AssetSaID = Asset.SaFuelCycle.AssetSaID ");
                                    }
                                    if (!Selectjoin.ToString().Contains("faster.TLFuel AS TLSaFuel"))
                                    {
                                        Selectjoin.Append(" LEFT OUTER JOIN faster.TLFuel AS TLSaFuel ON TLSaFuel.FuelID = Asset.SaFuelCycle.FuelID ");
                                    }
                                     Filter.Append(" ([Asset].[SaFuelCycle].[FuelID] = @p_SACycleType" + i + " ");
                                     Filter.Append(" AND ");

                                    Filter.Append(" [Asset].[SaFuelCycle].[SaFuelLength] ");
                                }
                            }

                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_SACycleLength" + i + ") ");
                        }
                        break;                        

                    // Adds five LEFT OUTER joins in dependency order: Asset.Dispose, Asset.Pm,
                    // Asset.PMDateCycle (which needs Asset.Pm), the unaliased
                    // faster.IXLATODateCycle (which needs PMDateCycle), then Vendor.PurchaseOrder.
                    // Only Dispose and PurchaseOrder are referenced by the predicate. Because the
                    // other joins are LEFT OUTER, they do not remove assets.
                    case (int)FASTER.Application.Common.Fields.DisposePurchaseOrderNumber:
                        if (!Selectjoin.ToString().Contains("Asset.Dispose.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Dispose ON Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.Pm.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Pm ON Asset.Asset.AssetID = Asset.Pm.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.PMDateCycle.AssetPmID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.PMDateCycle ON Asset.Pm.AssetPmID = Asset.PMDateCycle.AssetPmID ");
                        }
                        if (!Selectjoin.ToString().Contains("faster.IXLATODateCycle.DateCycleID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.IXLATODateCycle ON faster.IXLATODateCycle.DateCycleID = Asset.PMDateCycle.DateCycleID ");
                        }
                        if (!Selectjoin.ToString().Contains("Vendor.PurchaseOrder.PurchaseOrderNumber"))
                        {
                            // The purchase order is matched by number,
                            // Vendor.PurchaseOrder.PurchaseOrderNumber =
                            // Asset.Dispose.DisposePurchaseOrder. The predicate then compares the
                            // matched PurchaseOrderID with @p_DisposePurchaseOrder<i>.
                            Selectjoin.Append(" LEFT OUTER JOIN Vendor.PurchaseOrder ON Vendor.PurchaseOrder.PurchaseOrderNumber = Asset.Dispose.DisposePurchaseOrder ");
                        }
                        Filter.Append(" (Vendor.PurchaseOrder.PurchaseOrderID ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_DisposePurchaseOrder" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                // For a blank value, the test switches to the raw
                                // Asset.Dispose.DisposePurchaseOrder column, so no matching
                                // purchase order row is needed for it to match. With '<>', the OR
                                // form accepts any non-NULL stored number.
                                Filter.Append(" != '' OR [Asset].[Dispose].[DisposePurchaseOrder] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Dispose].[DisposePurchaseOrder] IS NULL) ");
                            }
                        }

                        break;
                    // Vendor.Vendors is joined as DisposeVendors on Asset.Dispose.DisposeVendorID.
                    // The alias and the key 'DisposeVendors.VendorID' keep it separate from the
                    // AcquireVendors join. A blank value with '<>' writes '
                    // (DisposeVendors.[VendorID]  != '' OR DisposeVendors.[VendorID] IS NOT NULL)
                    // '.
                    case (int)FASTER.Application.Common.Fields.DisposeVendorProfile:
                        if (!Selectjoin.ToString().Contains("Asset.Dispose.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Dispose ON Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("DisposeVendors.VendorID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Vendor.Vendors DisposeVendors ON DisposeVendors.VendorID = Asset.Dispose.DisposeVendorID ");
                        }
                        Filter.Append(" (DisposeVendors.[VendorID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_DisposeVendorID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR DisposeVendors.[VendorID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR DisposeVendors.[VendorID] IS NULL) ");
                            }
                        }

                        break;

                    // A column on Asset.Asset, so no join is needed. A value compares the
                    // day-truncated date with @p_InServiceDate<i>. A blank value with '<>' gives '
                    // [Asset].[Asset].[InServiceDate] IS NOT NULL ', and any other operator gives
                    // IS NULL, with no bracket.
                    case (int)FASTER.Application.Common.Fields.InServiceDate:

                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            Filter.Append(" CONVERT(DATETIME,CONVERT(VARCHAR(10),[Asset].[Asset].[InServiceDate],101)) ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_InServiceDate" + i + " ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" [Asset].[Asset].[InServiceDate] IS NOT NULL ");
                            }
                            else
                            {
                                Filter.Append(" [Asset].[Asset].[InServiceDate] IS NULL ");
                            }
                        }
                        break;
                    
                    // Compares faster.TLOrganization.Organization, reached through a tracked join
                    // on Asset.Asset.AssetOrganization that is recorded even for a blank value.
                    // Like the department join, it is stripped from the returned string and kept
                    // in filterQuery.
                    case (int)FASTER.Application.Common.Fields.OrganizationProfile:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            Filter.Append(" [faster].[TLOrganization].[Organization] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_Organization"+ i + " ");
                        }

                        sqlJoin = StringResources.MassUpdateFieldSeparator
                            + " LEFT OUTER JOIN faster.TLOrganization ON Asset.Asset.AssetOrganization = faster.TLOrganization.Organization "
                            + StringResources.MassUpdateFieldSeparator;

                        if (!outerJoinspresent.Contains(sqlJoin))
                        {
                            outerJoinspresent.Add(sqlJoin);
                            Selectjoin.Append(sqlJoin);
                        }
                        break;
                        
                    // Asset.Dispose is joined before the value test, so a blank value still has
                    // the table it needs; it becomes an IS NULL or IS NOT NULL test on
                    // OutServiceDate. Because the join is LEFT OUTER, an asset with no dispose row
                    // reads NULL and matches the IS NULL form.
                    case (int)FASTER.Application.Common.Fields.OutServiceDate:
                        if (!Selectjoin.ToString().Contains("Asset.Dispose.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Dispose ON Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                        }
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            Filter.Append(" CONVERT(DATETIME,CONVERT(VARCHAR(10),[Asset].[Dispose].[OutServiceDate],101)) ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_OutServiceDate" + i + " ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" [Asset].[Dispose].[OutServiceDate] IS NOT NULL ");
                            }
                            else
                            {
                                Filter.Append(" [Asset].[Dispose].[OutServiceDate] IS NULL ");
                            }
                        }
                        break;
                    // Writes nothing beyond the Asset.Pm join unless both cycle-type entries are
                    // present. The text has two brackets: the outer one pairs the cycle key test
                    // with the start test, and the inner one holds the start comparison. With
                    // letter M, position 0 and operator '>=', the text is '
                    // (AssetPmMeter.MeterTypeID = @p_PMCycleType0  AND
                    // ([Asset].[PmMeterCycle].[PmMeterPrevious] >= @p_PMPreviousDueBegins0)) '.
                    case (int)FASTER.Application.Common.Fields.PmDateCycleDetailDueBegins:
        
                        if (!Selectjoin.ToString().Contains("Asset.Pm.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Pm ON Asset.Asset.AssetID = Asset.Pm.AssetID ");
                        }
                        if (assetMassUpdateSearchCriteria.PmSaCycleTypeIDList[i] != string.Empty && assetMassUpdateSearchCriteria.PmSaCycleTypeList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "D")
                            {
                                if (!Selectjoin.ToString().Contains("Asset.PMDateCycle.AssetPmID"))
                                {
                                    Selectjoin.Append(" INNER JOIN Asset.PMDateCycle ON Asset.Pm.AssetPmID = Asset.PMDateCycle.AssetPmID ");
                                }
                                if (!Selectjoin.ToString().Contains("faster.IXLATODateCycle AS IXLATOPmDateCycle"))
                                {
                                    Selectjoin.Append(" LEFT OUTER JOIN faster.IXLATODateCycle AS IXLATOPmDateCycle ON IXLATOPmDateCycle.DateCycleID = Asset.PMDateCycle.DateCycleID ");
                                }
                                Filter.Append(" ([Asset].[PMDateCycle].[DatecycleID] = @p_PMCycleType" + i + " ");
                                Filter.Append(" AND ");

                                // For date cycles, the previous date goes through the same
                                // style-101 round trip used elsewhere, so the start comparison
                                // ignores time of day. Meter and fuel cycles compare their
                                // previous readings as stored.
                                Filter.Append(" (CONVERT(DATETIME, CONVERT(VARCHAR(10),[Asset].[PMDateCycle].[PMDatePreviousDate], 101)) ");
                            }
                            else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "M")
                            {
                                if (!Selectjoin.ToString().Contains("Asset.PmMeterCycle.AssetPmID"))
                                {
                                    Selectjoin.Append(" INNER JOIN Asset.PmMeterCycle ON Asset.Pm.AssetPmID = Asset.PmMeterCycle.AssetPmID ");
                                }
                                if (!Selectjoin.ToString().Contains("Asset.Meter AS AssetPmMeter"))
                                {
                                    Selectjoin.Append(" LEFT OUTER JOIN Asset.Meter AS AssetPmMeter ON AssetPmMeter.MeterID = Asset.PmMeterCycle.AssetMeterID ");
                                }
                                if (!Selectjoin.ToString().Contains("faster.TLMeterType AS TLPmMeterType"))
                                {
                                    Selectjoin.Append(" LEFT OUTER JOIN faster.TLMeterType AS TLPmMeterType ON TLPmMeterType.MeterTypeID = AssetPmMeter.MeterTypeID ");
                                }
                                Filter.Append(" (AssetPmMeter.MeterTypeID = @p_PMCycleType" + i + " ");
                                Filter.Append(" AND ");

                                Filter.Append(" ([Asset].[PmMeterCycle].[PmMeterPrevious] ");
                            }
                            else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "F")
                            {
                                if (!Selectjoin.ToString().Contains("Asset.PmFuelCycle.AssetPmID"))
                                {
                                     Selectjoin.Append(" INNER JOIN Asset.PmFuelCycle ON Asset.Pm.AssetPmID = Asset.PmFuelCycle.AssetPmID ");
                                }
                                if (!Selectjoin.ToString().Contains("faster.TLFuel AS TLPmFuel"))
                                {
                                    Selectjoin.Append(" LEFT OUTER JOIN faster.TLFuel AS TLPmFuel ON TLPmFuel.FuelID = Asset.PmFuelCycle.FuelID ");
                                }
                                 Filter.Append(" ([Asset].[PmFuelCycle].[FuelID] = @p_PMCycleType" + i + " ");
                                Filter.Append(" AND ");

                                Filter.Append(" ([Asset].[PmFuelCycle].[PmFuelPrevious] ");
                            }
                            // The two ')' after the parameter close the inner comparison and then
                            // the outer pair. The blank-value branches below end with the same
                            // '))'.
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                            {
                                if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                                {
                                    Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                                }
                                else
                                {
                                    Filter.Append(" = ");
                                }
                                Filter.Append(" @p_PMPreviousDueBegins" + i + ")) ");
                            }
                            else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "D")
                            {
                                // With a blank value, the letter is read again to choose which
                                // previous-value column gets the emptiness test, because that
                                // column name must be repeated after the '!= ''' or '= ''' text.
                                if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                                {
                                    Filter.Append(" != '' OR [Asset].[PMDateCycle].[PMDatePreviousDate] IS NOT NULL)) ");
                                }
                                else
                                {
                                    Filter.Append(" = '' OR [Asset].[PMDateCycle].[PMDatePreviousDate] IS NULL)) ");
                                }
                            }
                            else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "M")
                            {
                                 if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                                {
                                    Filter.Append(" != '' OR [Asset].[PmMeterCycle].[PmMeterPrevious] IS NOT NULL)) ");
                                }
                                else
                                {
                                    Filter.Append(" = '' OR [Asset].[PmMeterCycle].[PmMeterPrevious] IS NULL)) ");
                                }
                            }
                            else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "F")
                            {
                                if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                                {
                                    Filter.Append(" != '' OR [Asset].[PmFuelCycle].[PmFuelPrevious] IS NOT NULL)) ");
                                }
                                else
                                {
                                    Filter.Append(" = '' OR [Asset].[PmFuelCycle].[PmFuelPrevious] IS NULL)) ");
                                }
                            }
                        }
                        break;

                    // Same two-bracket shape as the PM version, over the Sa tables. It uses the
                    // parameters @p_SACycleType<i> and @p_SAPreviousDueBegins<i>, and the
                    // previous-value column is SaDatePreviousDate, SaMeterPrevious or
                    // SaFuelPrevious depending on the letter.
                    case (int)FASTER.Application.Common.Fields.SaDateCycleDetailDueBegins:
                        if (!Selectjoin.ToString().Contains("Asset.Sa.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Sa ON Asset.Asset.AssetID = Asset.Sa.AssetID ");
                        }
                        if (assetMassUpdateSearchCriteria.PmSaCycleTypeIDList[i] != string.Empty && assetMassUpdateSearchCriteria.PmSaCycleTypeList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "D")
                            {
                                if (!Selectjoin.ToString().Contains("Asset.SADateCycle.AssetSaID"))
                                {
                                    Selectjoin.Append(" INNER JOIN Asset.SADateCycle ON Asset.Sa.AssetSaID = Asset.SADateCycle.AssetSaID ");
                                }
                                if (!Selectjoin.ToString().Contains("faster.IXLATODateCycle AS IXLATOSaDateCycle"))
                                {
                                    Selectjoin.Append(" LEFT OUTER JOIN faster.IXLATODateCycle AS IXLATOSaDateCycle ON IXLATOSaDateCycle.DateCycleID = Asset.SADateCycle.DateCycleID ");
                                }
                                Filter.Append(" ([Asset].[SADateCycle].[DatecycleID] = @p_SACycleType" + i + " ");
                                Filter.Append(" AND ");

                                Filter.Append(" (CONVERT(DATETIME, CONVERT(VARCHAR(10),[Asset].[SADateCycle].[SaDatePreviousDate], 101)) ");
                            }
                            else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "M")
                            {
                                if (!Selectjoin.ToString().Contains("Asset.SaMeterCycle.AssetSaID"))
                                {
                                    Selectjoin.Append(" INNER JOIN Asset.SaMeterCycle ON Asset.Sa.AssetSaID = Asset.SaMeterCycle.AssetSaID ");
                                }
                                if (!Selectjoin.ToString().Contains("Asset.Meter AS AssetSaMeter"))
                                {
                                    Selectjoin.Append(" LEFT OUTER JOIN Asset.Meter AS AssetSaMeter ON AssetSaMeter.MeterID = Asset.SaMeterCycle.AssetMeterID ");
                                }
                                if (!Selectjoin.ToString().Contains("faster.TLMeterType AS TLSaMeterType"))
                                {
                                    Selectjoin.Append(" LEFT OUTER JOIN faster.TLMeterType AS TLSaMeterType ON TLSaMeterType.MeterTypeID = AssetSaMeter.MeterTypeID ");
                                }
                                Filter.Append(" (AssetSaMeter.MeterTypeID = @p_SACycleType" + i + " ");
                                Filter.Append(" AND ");

                                Filter.Append(" ([Asset].[SaMeterCycle].[SaMeterPrevious] ");
                            }
                            else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "F")
                            {
                                if (!Selectjoin.ToString().Contains("Asset.SaFuelCycle.AssetSaID"))
                                {
                                    Selectjoin.Append(" INNER JOIN Asset.SaFuelCycle ON Asset.Sa.AssetSaID = Asset.SaFuelCycle.AssetSaID ");
                                }
                                if (!Selectjoin.ToString().Contains("faster.TLFuel AS TLSaFuel"))
                                {
                                    Selectjoin.Append(" LEFT OUTER JOIN faster.TLFuel AS TLSaFuel ON TLSaFuel.FuelID = Asset.SaFuelCycle.FuelID ");
                                }
                                Filter.Append(" ([Asset].[SaFuelCycle].[FuelID] = @p_SACycleType" + i + " ");
                                Filter.Append(" AND ");

                                Filter.Append(" ([Asset].[SaFuelCycle].[SaFuelPrevious] ");
                            }
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                            {
                                if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                                {
                                    Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                                }
                                else
                                {
                                    Filter.Append(" = ");
                                }
                                Filter.Append(" @p_SAPreviousDueBegins" + i + ")) ");
                            }
                            else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "D")
                            {
                                if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                                {
                                    Filter.Append(" != '' OR [Asset].[SaDateCycle].[SaDatePreviousDate] IS NOT NULL)) ");
                                }
                                else
                                {
                                    Filter.Append(" = '' OR [Asset].[SaDateCycle].[SaDatePreviousDate] IS NULL)) ");
                                }
                            }
                            else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "M")
                            {
                                if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                                {
                                    Filter.Append(" != '' OR [Asset].[SaMeterCycle].[SaMeterPrevious] IS NOT NULL)) ");
                                }
                                else
                                {
                                    Filter.Append(" = '' OR [Asset].[SaMeterCycle].[SaMeterPrevious] IS NULL)) ");
                                }
                            }
                            else if (assetMassUpdateSearchCriteria.PmSaCycleTypeList[i].ToUpper() == "F")
                            {
                                if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                                {
                                    Filter.Append(" != '' OR [Asset].[SaFuelCycle].[SaFuelPrevious] IS NOT NULL)) ");
                                }
                                else
                                {
                                    Filter.Append(" = '' OR [Asset].[SaFuelCycle].[SaFuelPrevious] IS NULL)) ");
                                }
                            }
                        }
                        break;
                    // Value-only predicate on Asset.Dispose.SaleProceeds. The Dispose join is
                    // added inside the value check, so a blank value leaves no trace. Position 5
                    // with operator '>' gives ' [Asset].[Dispose].[SaleProceeds] >
                    // @p_SaleProceeds5 '.
                    case (int)FASTER.Application.Common.Fields.SaleProceeds:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Dispose.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Dispose ON Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                            }
                            Filter.Append(" [Asset].[Dispose].[SaleProceeds] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_SaleProceeds" + i + " ");
                        }

                        break;

                    // Value-only, unbracketed comparison of Asset.Bill.BaseRate with
                    // @p_BaseRate<i>. Through the shared 'Asset.Bill.AssetID' key, this field and
                    // the other Bill fields use one join, whichever adds it first.
                    case (int)FASTER.Application.Common.Fields.BaseRate:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            Filter.Append(" [Asset].[Bill].[BaseRate] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_BaseRate" + i + " ");
                        }
                        break;
                    
                    // Goes through faster.TLBillCode joined on the bill's code, so the predicate
                    // reads the lookup table's BillCode. The dedup key 'Asset.Bill.BillCode' is a
                    // fragment that, among the joins built here, only this join's ON clause
                    // contains.
                    case (int)FASTER.Application.Common.Fields.BillCode:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }                           
                            if (!Selectjoin.ToString().Contains("Asset.Bill.BillCode"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLBillCode ON faster.TLBillCode.BillCode = Asset.Bill.BillCode ");
                            }
                            Filter.Append(" [faster].[TLBillCode].[BillCode] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_BillCode" + i + " ");
                        }
                        break;

                    // Reads Monthlist and Monthlistvalue at i instead of the field value list. The
                    // first holds the month number and the second says whether billing in that
                    // month is wanted. An empty month entry writes nothing.
                    case (int)FASTER.Application.Common.Fields.MonthProfile :
                        if (assetMassUpdateSearchCriteria.Monthlist[i] != string.Empty)
                        {                            
                            int month = 0;
                            // TryParse leaves month at 0 when the text is not a whole number. 0 is
                            // then treated like no month: no join and no predicate.
                            int.TryParse(assetMassUpdateSearchCriteria.Monthlist[i], out month);

                            int ismonth = 0;
                            // ismonth also falls back to 0 on unparsable text, which selects the
                            // literal 0 below. Only text that parses to exactly 1 selects 1: '1'
                            // gives 1, while 'true', '2' or '' give 0.
                            int.TryParse(assetMassUpdateSearchCriteria.Monthlistvalue[i], out ismonth);

                            if (month != 0)
                            {
                                if (!Selectjoin.ToString().Contains("Asset.Bill.AssetID"))
                                {
                                    Selectjoin.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                                }
                                // The parsed number is cast to Month, and each named month picks
                                // its own IsBill column on Asset.Bill.
                                switch ((Month)month)
                                {
                                    case Month.January:
                                        Filter.Append(" [Asset].[Bill].[IsBillJan] ");
                                        break;

                                    case Month.February:
                                        Filter.Append(" [Asset].[Bill].[IsBillFeb] ");
                                        break;

                                    case Month.March:
                                        Filter.Append(" [Asset].[Bill].[IsBillMar] ");
                                        break;

                                    case Month.April:
                                        Filter.Append(" [Asset].[Bill].[IsBillApr] ");
                                        break;

                                    case Month.May:
                                        Filter.Append(" [Asset].[Bill].[IsBillMay] ");
                                        break;

                                    case Month.June:
                                        Filter.Append(" [Asset].[Bill].[IsBillJun] ");
                                        break;

                                    case Month.July:
                                        Filter.Append(" [Asset].[Bill].[IsBillJul] ");
                                        break;

                                    case Month.August:
                                        Filter.Append(" [Asset].[Bill].[IsBillAug] ");
                                        break;
                                    
                                    case Month.September:
                                        Filter.Append(" [Asset].[Bill].[IsBillSep] ");
                                        break;

                                    case Month.October:
                                        Filter.Append(" [Asset].[Bill].[IsBillOct] ");
                                        break;

                                    case Month.November:
                                        Filter.Append(" [Asset].[Bill].[IsBillNov] ");
                                        break;

                                    case Month.December:
                                        Filter.Append(" [Asset].[Bill].[IsBillDec] ");
                                        break;
                                }

                                if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                                {
                                    Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                                }
                                else
                                {
                                    Filter.Append(" = ");
                                }
                                // The compared value is a literal 1 or 0 written into the text,
                                // not a parameter, so this case needs no binding. Example: an
                                // empty operator and Monthlistvalue '1' end the predicate with '
                                // =  1 '.
                                if (ismonth == 1)
                                {
                                    Filter.Append(" 1 ");
                                }
                                else
                                {
                                    Filter.Append(" 0 ");
                                }
                            }
                        }
                        break;

                    // Value-only, unbracketed comparison of Asset.Bill.CustomRate with
                    // @p_CustomRate<i>. A blank value writes nothing and adds no join.
                    case (int)FASTER.Application.Common.Fields.CustomRate:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            Filter.Append(" [Asset].[Bill].[CustomRate] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_CustomRate" + i + " ");
                        }
                        break;

                    // Always joins Asset.Bill and brackets its predicate. The blank-value test
                    // uses the OR form, so '<>' matches any non-NULL CustomRateType, the empty
                    // string included.
                    case (int)FASTER.Application.Common.Fields.CustomRateType:
                        if (!Selectjoin.ToString().Contains("Asset.Bill.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                        }
                        Filter.Append(" ([Asset].[Bill].[CustomRateType] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_CustomRateType" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [Asset].[Bill].[CustomRateType] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Bill].[CustomRateType] IS NULL) ");
                            }
                        }
                        break;

                    // Value-only comparison on Asset.Bill.InsurCoverAmount. Position 0 with '>='
                    // gives ' [Asset].[Bill].[InsurCoverAmount] >= @p_InsurCoverAmount0 '.
                    case (int)FASTER.Application.Common.Fields.InsurCoverAmount:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            Filter.Append(" [Asset].[Bill].[InsurCoverAmount] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_InsurCoverAmount" + i + " ");
                        }
                        break;

                    // Same value-only pattern for Asset.Bill.InsurPremiumRate and
                    // @p_InsurPremiumRate<i>. A blank value adds nothing, not even the join.
                    case (int)FASTER.Application.Common.Fields.InsurPremiumRate:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            Filter.Append(" [Asset].[Bill].[InsurPremiumRate] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_InsurPremiumRate" + i + " ");
                        }
                        break;

                    // Always joins Asset.Bill but writes no bracket. A blank value follows the
                    // column with only ' IS NOT NULL ' for '<>', or ' IS NULL ' otherwise, with no
                    // empty-string comparison.
                    case (int)FASTER.Application.Common.Fields.MeterRateOverride:
                        if (!Selectjoin.ToString().Contains("Asset.Bill.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                        }
                        Filter.Append(" [Asset].[Bill].[MeterRateOverride] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_MeterRateOverride" + i + " ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" IS NOT NULL ");
                            }
                            else
                            {
                                Filter.Append(" IS NULL ");
                            }
                        }

                        break;

                    // Unlike MeterRateOverride, this field brackets its predicate. For a blank
                    // value it uses the pair '= '' OR IS NULL' and '!= '' OR IS NOT NULL'.
                    case (int)FASTER.Application.Common.Fields.RepairRateOverride:
                        if (!Selectjoin.ToString().Contains("Asset.Bill.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                        }
                        Filter.Append(" ([Asset].[Bill].[RepairRateOverride] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_RepairRateOverride" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [Asset].[Bill].[RepairRateOverride] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Bill].[RepairRateOverride] IS NULL) ");
                            }
                        }
                        break;

                    // Value-only, unbracketed comparison of Asset.Bill.ReplaceFundRate with
                    // @p_ReplaceFundRate<i>. It shares the Asset.Bill join with the other Bill
                    // fields.
                    case (int)FASTER.Application.Common.Fields.ReplaceFundRate:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            Filter.Append(" [Asset].[Bill].[ReplaceFundRate] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_ReplaceFundRate" + i + " ");
                        }
                        break;

                    
                    // Joins Asset.CustomSpec, then faster.TLCustomSpecCategory on the spec's
                    // category ID, both LEFT OUTER and only when a value is given. The predicate
                    // compares the lookup table's CustomSpecCategoryID with
                    // @p_AssetCustomSpecCategoryID<i>.
                    case (int)FASTER.Application.Common.Fields.AssetCustomSpecCategoryID :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.CustomSpec.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.CustomSpec ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID ");
                            }
                            if (!Selectjoin.ToString().Contains("Asset.CustomSpec.CustomSpecCategoryID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLCustomSpecCategory ON faster.TLCustomSpecCategory.CustomSpecCategoryID = Asset.CustomSpec.CustomSpecCategoryID ");
                            }
                            Filter.Append(" [faster].[TLCustomSpecCategory].[CustomSpecCategoryID] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AssetCustomSpecCategoryID" + i + " ");
                        }
                        break;

                    // Same two-step join for the spec type through faster.TLCustomSpecType, keyed
                    // on 'Asset.CustomSpec.CustomSpecTypeID' and compared with
                    // @p_AssetCustomSpecTypeID<i>.
                    case (int)FASTER.Application.Common.Fields.AssetCustomSpecTypeID :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.CustomSpec.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.CustomSpec ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID ");
                            }
                            if (!Selectjoin.ToString().Contains("Asset.CustomSpec.CustomSpecTypeID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLCustomSpecType ON faster.TLCustomSpecType.CustomSpecTypeID = Asset.CustomSpec.CustomSpecTypeID ");
                            }
                            Filter.Append(" [faster].[TLCustomSpecType].[CustomSpecTypeID] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AssetCustomSpecTypeID" + i + " ");
                        }
                        break;

                    // Compares Asset.CustomSpec.CustomSpecText directly with
                    // @p_AssetCustomSpecText<i>. The LEFT OUTER spec join is added only when a
                    // value is given.
                    case (int)FASTER.Application.Common.Fields.AssetCustomSpecText :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.CustomSpec.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.CustomSpec ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID ");
                            }
                            Filter.Append(" [Asset].[CustomSpec].[CustomSpecText] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AssetCustomSpecText" + i + " ");
                        }
                        break;

                    // Joins Asset.CustomSpec with INNER JOIN under the same key that the LEFT
                    // OUTER spec fields use, so field order decides the join type. If this field
                    // adds the join first, assets without any custom spec row drop out of the
                    // whole search, even where other criteria are joined by OR, because the join
                    // removes rows before the WHERE clause is applied.
                    case (int)FASTER.Application.Common.Fields.AssetCustomSpecNumber :
                        if (!Selectjoin.ToString().Contains("Asset.CustomSpec.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.CustomSpec ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID ");
                        }
                        Filter.Append(" ([Asset].[CustomSpec].[CustomSpecNumber] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AssetCustomSpecNumber" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                // A blank value with '<>' uses the AND form, matching only numbers
                                // that are neither empty nor NULL. The space before each closing
                                // bracket has no effect on the SQL.
                                Filter.Append(" != '' AND [Asset].[CustomSpec].[CustomSpecNumber] IS NOT NULL ) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[CustomSpec].[CustomSpecNumber] IS NULL ) ");
                            }
                        }

                        break;


                    // Follows the number case: an INNER JOIN on Asset.CustomSpec, a bracketed
                    // predicate with @p_AssetCustomSpecDesc<i>, and the AND form for a blank value
                    // with '<>'.
                    case (int)FASTER.Application.Common.Fields.AssetCustomSpecDescription :
                        if (!Selectjoin.ToString().Contains("Asset.CustomSpec.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.CustomSpec ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID ");
                        }
                        Filter.Append(" ([Asset].[CustomSpec].[CustomSpecDesc] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AssetCustomSpecDesc" + i + " ) ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' AND [Asset].[CustomSpec].[CustomSpecDesc] IS NOT NULL ) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[CustomSpec].[CustomSpecDesc] IS NULL ) ");
                            }
                        }
                        break;

                    // Value-only comparison of Asset.Dispose.DisposeCost with @p_DisposeCost<i>,
                    // joining Asset.Dispose only when the value is given.
                    case (int)FASTER.Application.Common.Fields.DisposeCost  :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Dispose.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Dispose ON Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                            }
                            Filter.Append(" [Asset].[Dispose].[DisposeCost] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_DisposeCost" + i + " ");
                        }

                        break;
                    // A value gives a day-truncated comparison with @p_DisposeDate<i>. A blank
                    // value still joins Asset.Dispose and tests the raw DisposeDate, so assets
                    // without a dispose row match the IS NULL form.
                    case (int)FASTER.Application.Common.Fields.DisposeDate:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Dispose.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Dispose ON Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                            }
                            Filter.Append(" CONVERT(DATETIME,CONVERT(VARCHAR(10),[Asset].[Dispose].[DisposeDate],101)) ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_DisposeDate" + i + " ");
                        }
                        else
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Dispose.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Dispose ON Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                            }
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" [Asset].[Dispose].[DisposeDate] IS NOT NULL ");
                            }
                            else
                            {
                                Filter.Append(" [Asset].[Dispose].[DisposeDate] IS NULL ");
                            }
                        }

                        break;


                    // Compares the lookup column faster.TLDisposeStatus.DisposeStatus, joined by
                    // status text from Asset.Dispose. A status with no lookup row therefore reads
                    // NULL here even when Asset.Dispose holds one.
                    case (int)FASTER.Application.Common.Fields.DisposeStatus :
                        if (!Selectjoin.ToString().Contains("Asset.Dispose.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Dispose ON Asset.Asset.AssetID = Asset.Dispose.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.Dispose.DisposeStatus"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLDisposeStatus ON faster.TLDisposeStatus.DisposeStatus = Asset.Dispose.DisposeStatus ");
                        }
                        Filter.Append(" ([faster].[TLDisposeStatus].[DisposeStatus] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_DisposeStatus" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [faster].[TLDisposeStatus].[DisposeStatus] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [faster].[TLDisposeStatus].[DisposeStatus] IS NULL) ");
                            }
                        }
                        break;

                    

                    // INNER JOIN on Asset.Engine, so if this field adds the join first, assets
                    // without an engine row are excluded. A blank value with '<>' uses the AND
                    // form. The closing brackets here carry no trailing space, which works because
                    // every piece of text appended next starts with a space.
                    case (int)FASTER.Application.Common.Fields.EngineSerialNumber:
                        if (!Selectjoin.ToString().Contains("Asset.Engine.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.Engine ON Asset.Asset.AssetID = Asset.Engine.AssetID ");
                        }
                        Filter.Append(" ([Asset].[Engine].[EngineSerialNumber] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_EngineSerialNumber" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' AND [Asset].[Engine].[EngineSerialNumber] IS NOT NULL)");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Engine].[EngineSerialNumber] IS NULL)");
                            }
                        }

                        break;

                    // Joins Asset.Fuel, then the unaliased faster.TLFuel on the fuel ID, and
                    // compares TLFuel.FuelID with @p_FuelID<i>. The PM and SA fuel cycle cases
                    // alias their TLFuel copies, so this join can appear alongside them.
                    case (int)FASTER.Application.Common.Fields.FuelID :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Fuel.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Fuel ON Asset.Asset.AssetID = Asset.Fuel.AssetID ");
                            }
                            if (!Selectjoin.ToString().Contains("Asset.Fuel.FuelID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLFuel ON faster.TLFuel.FuelID = Asset.Fuel.FuelID ");
                            }
                            Filter.Append(" [faster].[TLFuel].[FuelID] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_FuelID" + i + " ");
                        }
                        break;
                    // Value-only comparison of Asset.Fuel.FuelCapacity with @p_FuelCapacity<i>.
                    // Its Asset.Fuel join is LEFT OUTER, whereas FuelUnitID and
                    // FuelHistoryQtyReference add the same table with INNER JOIN under the same
                    // key, so the first of them in the list decides the join type.
                    case (int)FASTER.Application.Common.Fields.FuelCapacity:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Fuel.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Fuel ON Asset.Asset.AssetID = Asset.Fuel.AssetID ");
                            }
                            Filter.Append(" [Asset].[Fuel].[FuelCapacity] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_FuelCapacity" + i + " ");
                        }
                        break;
                    // Joins Asset.Pm and faster.TLPm on Asset.Pm.Pm, then compares faster.TLPm.Pm
                    // with @p_Pm<i>. The key 'Asset.Pm.Pm' is not a fragment of the
                    // 'Asset.Pm.AssetPmID' text that the cycle joins contain, so those joins do
                    // not make it look present.
                    case (int)FASTER.Application.Common.Fields.PmID:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Pm.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Pm ON Asset.Asset.AssetID = Asset.Pm.AssetID ");
                            }
                            if (!Selectjoin.ToString().Contains("Asset.Pm.Pm"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLPm ON faster.TLPm.Pm = Asset.Pm.Pm ");
                            }
                            Filter.Append(" [faster].[TLPm].[Pm] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_Pm" + i + " ");
                        }
                        break;
                   

                    // Joins Asset.Replace, then faster.IXLATOConditionFactor on the condition
                    // factor value, and compares the lookup's ConditionFactor with
                    // @p_ConditionFactor<i>, all only when a value is given.
                    case (int)FASTER.Application.Common.Fields.ConditionFactor:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Replace.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                            }
                            if (!Selectjoin.ToString().Contains("Asset.Replace.ConditionFactor"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.IXLATOConditionFactor ON Asset.Replace.ConditionFactor = faster.IXLATOConditionFactor.ConditionFactor ");
                            }
                            Filter.Append(" [faster].[IXLATOConditionFactor].[ConditionFactor] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_ConditionFactor" + i + " ");
                        }
                        break;
                    
                    // Always joins Asset.Replace. It writes a bracketed predicate with
                    // @p_DeprecLifeExpect<i>, or the OR-form emptiness test for a blank value.
                    case (int)FASTER.Application.Common.Fields.DeprecLifeExpect:
                        if (!Selectjoin.ToString().Contains("Asset.Replace.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                        }

                        Filter.Append(" ([Asset].[Replace].[DeprecLifeExpect] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_DeprecLifeExpect" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [Asset].[Replace].[DeprecLifeExpect] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Replace].[DeprecLifeExpect] IS NULL) ");
                            }
                        }

                        break;

                    // Value-only comparison of Asset.Replace.InflationRate with
                    // @p_InflationRate<i>, sharing the 'Asset.Replace.AssetID' join key with the
                    // other Replace fields.
                    case (int)FASTER.Application.Common.Fields.InflationRate:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Replace.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                            }

                            Filter.Append(" [Asset].[Replace].[InflationRate] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_InflationRate" + i + " ");
                        }
                        break;
                    // Value-only comparison of Asset.Replace.ReplaceCollected with
                    // @p_ReplaceCollected<i>. The Asset.Replace join is added inside the value
                    // check.
                    case (int)FASTER.Application.Common.Fields.ReplaceCollected :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Replace.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                            }

                            Filter.Append(" [Asset].[Replace].[ReplaceCollected] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_ReplaceCollected" + i + " ");
                        }
                        break;

                    // Joins faster.TLReplaceFund after Asset.Replace, whose ReplaceFundID its ON
                    // clause reads. It compares the lookup ID with @p_ReplaceFundID<i>, so a fund
                    // ID with no lookup row reads as NULL.
                    case (int)FASTER.Application.Common.Fields.ReplaceFundID :
                        if (!Selectjoin.ToString().Contains("Asset.Replace.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.Replace.ReplaceFundID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLReplaceFund ON faster.TLReplaceFund.ReplaceFundID = Asset.Replace.ReplaceFundID ");
                        }
                        Filter.Append(" ([faster].[TLReplaceFund].[ReplaceFundID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_ReplaceFundID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [faster].[TLReplaceFund].[ReplaceFundID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [faster].[TLReplaceFund].[ReplaceFundID] IS NULL) ");
                            }
                        }
                        break;

                    // Same lookup pattern through faster.TLReplaceGroup on
                    // Asset.Replace.ReplaceGroupID, with @p_ReplaceGroupID<i> and the OR-form
                    // emptiness test for a blank value.
                    case (int)FASTER.Application.Common.Fields.ReplaceGroupID :
                        if (!Selectjoin.ToString().Contains("Asset.Replace.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.Replace.ReplaceGroupID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLReplaceGroup ON faster.TLReplaceGroup.ReplaceGroupID = Asset.Replace.ReplaceGroupID ");
                        }
                        Filter.Append(" ([faster].[TLReplaceGroup].[ReplaceGroupID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_ReplaceGroupID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [faster].[TLReplaceGroup].[ReplaceGroupID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [faster].[TLReplaceGroup].[ReplaceGroupID] IS NULL) ");
                            }
                        }
                        break;
                    // Value-only comparison of Asset.Replace.ResidualValue with
                    // @p_ResidualValue<i>.
                    case (int)FASTER.Application.Common.Fields.ResidualValue:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Replace.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                            }
                            Filter.Append(" [Asset].[Replace].[ResidualValue] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_ResidualValue" + i + " ");
                        }
                        break;
                    // Value-only comparison of Asset.Replace.SalvageRate with @p_SalvageRate<i>.
                    // The join is added only with a value.
                    case (int)FASTER.Application.Common.Fields.SalvageRate  :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Replace.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                            }

                            Filter.Append(" [Asset].[Replace].[SalvageRate] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_SalvageRate" + i + " ");
                        }
                        break;
                        
                    // Always joins Asset.Replace and brackets its predicate on UsefulLife. A blank
                    // value uses the OR form, so '<>' matches any non-NULL life.
                    case (int)FASTER.Application.Common.Fields.UsefulLife:
                        if (!Selectjoin.ToString().Contains("Asset.Replace.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Replace ON Asset.Asset.AssetID = Asset.Replace.AssetID ");
                        }
                        Filter.Append(" ([Asset].[Replace].[UsefulLife] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_UsefulLife" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [Asset].[Replace].[UsefulLife] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Replace].[UsefulLife] IS NULL) ");
                            }
                        }

                        break;

                    // A column on Asset.Asset, always bracketed and needing no join. A blank value
                    // with '<>' uses the AND form, so only comments with some text match;
                    // otherwise it matches '' or NULL.
                    case (int)FASTER.Application.Common.Fields.AssetComment :
                        Filter.Append(" ([Asset].[Asset].[AssetComment] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AssetComment" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' AND [Asset].[Asset].[AssetComment] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Asset].[AssetComment] IS NULL) ");
                            }
                        }

                        break;

                    // LEFT OUTER join to faster.TLPriority keyed on 'Asset.Asset.PriorityID'. The
                    // bracketed predicate compares the lookup PriorityID with
                    // @p_AssetPriorityID<i>.
                    case (int)FASTER.Application.Common.Fields.AssetPriorityID  :
                        if (!Selectjoin.ToString().Contains("Asset.Asset.PriorityID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLPriority ON faster.TLPriority.PriorityID = Asset.Asset.PriorityID ");
                        }
                        Filter.Append(" ([faster].[TLPriority].[PriorityID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AssetPriorityID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [faster].[TLPriority].[PriorityID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [faster].[TLPriority].[PriorityID] IS NULL) ");
                            }
                        }

                        break;

                    // Unlike department, organization and class, the shop join is tracked only
                    // when a value is given, so a blank shop entry adds neither predicate nor
                    // join. Position 1 with a value writes ' [faster].[TLAssetShop].[AssetShop]  =
                    // @p_AssetShop1 '.
                    case (int)FASTER.Application.Common.Fields.AssetShop:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            Filter.Append(" [faster].[TLAssetShop].[AssetShop] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AssetShop" + i + " ");
                            sqlJoin = StringResources.MassUpdateFieldSeparator
                                + " LEFT OUTER JOIN faster.TLAssetShop ON Asset.Asset.AssetShop = faster.TLAssetShop.AssetShop "
                                + StringResources.MassUpdateFieldSeparator;

                            if (!outerJoinspresent.Contains(sqlJoin))
                            {
                                outerJoinspresent.Add(sqlJoin);
                                Selectjoin.Append(sqlJoin);
                            }
                        }

                        break;

                    // A plain substring-checked join to faster.TLAssetStatus rather than a tracked
                    // one, so it stays in the returned text. The predicate compares the lookup
                    // AssetStatus with @p_AssetStatus<i>.
                    case (int)FASTER.Application.Common.Fields.AssetStatus:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Asset.AssetStatus"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLAssetStatus ON faster.TLAssetStatus.AssetStatus = Asset.Asset.AssetStatus ");
                            }
                            Filter.Append(" [faster].[TLAssetStatus].[AssetStatus] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AssetStatus" + i + " ");
                        }
                        break;

                    // Same pattern as AssetStatus for faster.TLAvailability, keyed on
                    // 'Asset.Asset.Availability' and compared with @p_Availability<i>.
                    case (int)FASTER.Application.Common.Fields.Availability :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Asset.Availability"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLAvailability ON faster.TLAvailability.Availability = Asset.Asset.Availability ");
                            }
                            Filter.Append(" [faster].[TLAvailability].[Availability] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_Availability" + i + " ");
                        }
                        break;

                    // Tracked join to faster.TLClass on Asset.Asset.Class, recorded even for a
                    // blank value and stripped from the returned text at the end. The predicate is
                    // written only with a value.
                    case (int)FASTER.Application.Common.Fields.Class :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            Filter.Append(" [faster].[TLClass].[Class] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_Class" + i + " ");
                        }

                        sqlJoin = StringResources.MassUpdateFieldSeparator
                            + " LEFT OUTER JOIN faster.TLClass ON Asset.Asset.Class = faster.TLClass.Class "
                            + StringResources.MassUpdateFieldSeparator;

                        if (!outerJoinspresent.Contains(sqlJoin))
                        {
                            outerJoinspresent.Add(sqlJoin);
                            Selectjoin.Append(sqlJoin);
                        }
                        break;

                    // LEFT OUTER join to faster.TLDriveTrain keyed on 'Asset.Asset.DriveTrain'. It
                    // writes a bracketed predicate with @p_DriveTrain<i>, or the OR-form emptiness
                    // test.
                    case (int)FASTER.Application.Common.Fields.DriveTrain :
                        if (!Selectjoin.ToString().Contains("Asset.Asset.DriveTrain"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLDriveTrain ON faster.TLDriveTrain.DriveTrain = Asset.Asset.DriveTrain ");
                        }
                        Filter.Append(" ([faster].[TLDriveTrain].[DriveTrain] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_DriveTrain" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [faster].[TLDriveTrain].[DriveTrain] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [faster].[TLDriveTrain].[DriveTrain] IS NULL) ");
                            }
                        }                        
                        break;

                    // The parameter name is shortened to @p_GVW<i> instead of following the column
                    // name, so binding must use that form. No join is needed, and a blank value
                    // uses the OR form.
                    case (int)FASTER.Application.Common.Fields.GrossVehicleWeight  :
                        Filter.Append(" ([Asset].[Asset].[GrossVehicleWeight] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_GVW" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [Asset].[Asset].[GrossVehicleWeight] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Asset].[GrossVehicleWeight] IS NULL) ");
                            }
                        }

                        break;


                    // Value-only comparison of Asset.Asset.License with @p_License<i>. It needs no
                    // join.
                    case (int)FASTER.Application.Common.Fields.License : 
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            Filter.Append(" [Asset].[Asset].[License] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_License" + i + " ");
                        }
                        break;

                    // Bracketed test on Asset.Asset.Location. A blank value with '<>' uses the AND
                    // form, matching only locations with text.
                    case (int)FASTER.Application.Common.Fields.Location  :
                        Filter.Append(" ([Asset].[Asset].[Location] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_Location" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' AND [Asset].[Asset].[Location] IS NOT NULL)");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Asset].[Location] IS NULL)");
                            }
                        }
                        break;

                    // LEFT OUTER join to faster.TLMonitorGroup. The predicate compares the
                    // lookup's MonitorGroup, so a group missing from the lookup reads NULL.
                    case (int)FASTER.Application.Common.Fields.MonitorGroup :
                        if (!Selectjoin.ToString().Contains("Asset.Asset.MonitorGroup"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLMonitorGroup ON faster.TLMonitorGroup.MonitorGroup = Asset.Asset.MonitorGroup ");
                        }
                        Filter.Append(" ([faster].[TLMonitorGroup].[MonitorGroup] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_MonitorGroup" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [faster].[TLMonitorGroup].[MonitorGroup] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [faster].[TLMonitorGroup].[MonitorGroup] IS NULL) ");
                            }
                        }
                        break;

                    // Value-only comparison of Asset.Asset.SerialNumber. It has no blank-value
                    // test, unlike the body, chassis, engine, tire and transmission serial number
                    // fields.
                    case (int)FASTER.Application.Common.Fields.SerialNumber :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            Filter.Append(" [Asset].[Asset].[SerialNumber] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_SerialNumber" + i + " ");
                        }

                        break;
                        
                    // Bracketed test on Asset.Asset.BodySerialNumber using @p_BodySerialNumber<i>.
                    // For a blank value with '<>' it uses the AND form.
                    case  (int)FASTER.Application.Common.Fields.BodySerialNumber :
                        Filter.Append(" ([Asset].[Asset].[BodySerialNumber] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_BodySerialNumber" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' AND [Asset].[Asset].[BodySerialNumber] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Asset].[BodySerialNumber] IS NULL) ");
                            }
                        }

                        break;

                    // Same as BodySerialNumber for Asset.Asset.ChassisSerialNumber and
                    // @p_ChassisSerialNumber<i>.
                    case (int)FASTER.Application.Common.Fields.ChassisSerialNumber :
                        Filter.Append(" ([Asset].[Asset].[ChassisSerialNumber] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_ChassisSerialNumber" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' AND [Asset].[Asset].[ChassisSerialNumber] IS NOT NULL)");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Asset].[ChassisSerialNumber] IS NULL)");
                            }
                        }
                        break;

                    // LEFT OUTER join to faster.TLSite on the asset's site. It writes a bracketed
                    // predicate with @p_Site<i>, or the OR-form emptiness test.
                    case (int)FASTER.Application.Common.Fields.Site  :
                        if (!Selectjoin.ToString().Contains("Asset.Asset.Site"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLSite ON faster.TLSite.Site = Asset.Asset.Site ");
                        }
                        Filter.Append(" ([faster].[TLSite].[Site] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_Site" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [faster].[TLSite].[Site] IS NOT NULL)");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [faster].[TLSite].[Site] IS NULL)");
                            }
                        }
                        break;

                    // Value-only comparison of Asset.Asset.Year with @p_Year<i>. Position 4 with
                    // '>=' gives ' [Asset].[Asset].[Year] >= @p_Year4 '.
                    case (int)FASTER.Application.Common.Fields.Year:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            Filter.Append(" [Asset].[Asset].[Year] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_Year" + i + " ");
                        }
                        break;

                    // INNER JOIN on Asset.Tire, with the tire table on the left of the ON clause.
                    // The key 'Asset.Tire.AssetID' still appears in that text, so the dedup check
                    // works either way round.
                    case (int)FASTER.Application.Common.Fields.AirPressure :
                        if (!Selectjoin.ToString().Contains("Asset.Tire.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.Tire ON Asset.Tire.AssetID = Asset.Asset.AssetID ");
                        }
                        Filter.Append(" ([Asset].[Tire].[AirPressure] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AirPressure" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [Asset].[Tire].[AirPressure] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Tire].[AirPressure] IS NULL) ");
                            }
                        }
                        break;

                    // INNER JOIN on Asset.Tire, so when this field adds it, assets without tire
                    // rows leave the result. A blank value with '<>' uses the AND form.
                    case (int)FASTER.Application.Common.Fields.TireSerialNumber:
                        if (!Selectjoin.ToString().Contains("Asset.Tire.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.Tire ON Asset.Tire.AssetID = Asset.Asset.AssetID ");
                        }
                        Filter.Append(" ([Asset].[Tire].[TireSerialNumber] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_TireSerialNumber" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' AND [Asset].[Tire].[TireSerialNumber] IS NOT NULL)");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Tire].[TireSerialNumber] IS NULL)");
                            }
                        }
                        break;

                    // INNER JOIN on Asset.Tire, then a bracketed comparison of TreadDepth with
                    // @p_TreadDepth<i>.
                    case (int)FASTER.Application.Common.Fields.TreadDepth:
                        if (!Selectjoin.ToString().Contains("Asset.Tire.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.Tire ON Asset.Tire.AssetID = Asset.Asset.AssetID ");
                        }
                        Filter.Append(" ([Asset].[Tire].[TreadDepth] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_TreadDepth" + i + ") ");
                        }                        
                        else
                        {
                            // A blank value ignores the operator entirely and always writes ' =
                            // 0.000 OR ... IS NULL)', so a depth of zero counts the same as no
                            // depth.
                            Filter.Append(" = 0.000 OR [Asset].[Tire].[TreadDepth] IS NULL)");
                        }                        
                        break;

                    // Joins Asset.Transmission, then faster.TLTransmission on the transmission
                    // value, both LEFT OUTER and only with a value. It compares the lookup's
                    // Transmission with @p_Transmission<i>.
                    case (int)FASTER.Application.Common.Fields.Transmission:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Transmission.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Transmission ON Asset.Transmission.AssetID = Asset.Asset.AssetID ");
                            }
                            if (!Selectjoin.ToString().Contains("Asset.Transmission.Transmission"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLTransmission ON faster.TLTransmission.Transmission = Asset.Transmission.Transmission ");
                            }
                            Filter.Append(" [faster].[TLTransmission].[Transmission] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_Transmission" + i + " ");
                        }
                        break;

                    // The column compared is Asset.Transmission.FluidCapacity and the parameter is
                    // @p_FluidCapacity<i>, names that differ from the field's own name.
                    case (int)FASTER.Application.Common.Fields.TransmissionCapacity :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Transmission.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Transmission ON Asset.Transmission.AssetID = Asset.Asset.AssetID ");
                            }
                            Filter.Append(" [Asset].[Transmission].[FluidCapacity] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_FluidCapacity" + i + " ");
                        }
                        break;

                    // INNER JOIN on Asset.Transmission, shared by key with the LEFT OUTER
                    // transmission fields, so field order decides the join type. A blank value
                    // with '<>' uses the AND form.
                    case (int)FASTER.Application.Common.Fields.TransmissionSerialNumber :
                        if (!Selectjoin.ToString().Contains("Asset.Transmission.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.Transmission ON Asset.Transmission.AssetID = Asset.Asset.AssetID ");
                        }
                        Filter.Append(" ([Asset].[Transmission].[TransmissionSerialNumber] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_TransmissionSerialNumber" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' AND [Asset].[Transmission].[TransmissionSerialNumber] IS NOT NULL)");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Transmission].[TransmissionSerialNumber] IS NULL)");
                            }
                        }
                        break;

                    // LEFT OUTER joins to Asset.Engine and faster.TLEngine, added only with a
                    // value. The Asset.Engine key is the same one the INNER engine fields check,
                    // so whichever field comes first sets the join type.
                    case (int)FASTER.Application.Common.Fields.EngineID :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Engine.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Engine ON Asset.Asset.AssetID = Asset.Engine.AssetID ");
                            }
                            if (!Selectjoin.ToString().Contains("Asset.Engine.EngineID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLEngine ON Asset.Engine.EngineID = faster.TLEngine.EngineID ");
                            }
                            Filter.Append(" [faster].[TLEngine].[EngineID] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_EngineID" + i + " ");
                        }

                        break;

                    // INNER JOIN on Asset.Engine, comparing the raw Asset.Engine.OilID with
                    // @p_OilID<i>; no oil lookup table is joined.
                    case (int)FASTER.Application.Common.Fields.EngineOilID:
                        if (!Selectjoin.ToString().Contains("Asset.Engine.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.Engine ON Asset.Asset.AssetID = Asset.Engine.AssetID ");
                        }
                        Filter.Append(" ([Asset].[Engine].[OilID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_OilID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [Asset].[Engine].[OilID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Engine].[OilID] IS NULL) ");
                            }
                        }
                        break;

                    // INNER JOIN on Asset.Fuel, then faster.TLUnit under the alias FuelUnit. The
                    // aliases FuelUnit, AirPressureUnit and FluidUnit let TLUnit be joined several
                    // times in one query.
                    case (int)FASTER.Application.Common.Fields.FuelUnitID:
                        if (!Selectjoin.ToString().Contains("Asset.Fuel.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.Fuel ON Asset.Asset.AssetID = Asset.Fuel.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.Fuel.FuelUnitID"))
                        {                            
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLUnit FuelUnit ON Asset.Fuel.FuelUnitID = FuelUnit.UnitID ");
                        }
                        Filter.Append(" (FuelUnit.[UnitID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_FuelUnitID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR FuelUnit.[UnitID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR FuelUnit.[UnitID] IS NULL) ");
                            }
                        }
                        break;

                    // LEFT OUTER join to faster.TLColor keyed on 'Asset.Asset.ColorID'. The
                    // bracketed predicate compares the lookup ColorID with @p_ColorID<i>.
                    case (int)FASTER.Application.Common.Fields.ColorID:
                        if (!Selectjoin.ToString().Contains("Asset.Asset.ColorID"))
                        {                            
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLColor ON Asset.Asset.ColorID = faster.TLColor.ColorID ");
                        }
                        Filter.Append(" ([faster].[TLColor].[ColorID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_ColorID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [faster].[TLColor].[ColorID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [faster].[TLColor].[ColorID] IS NULL) ");
                            }
                        }
                        break;

                    // Tracked join to faster.TLMake, recorded only when a value is given, so it
                    // leaves the returned text at the end and stays in filterQuery.
                    case (int)FASTER.Application.Common.Fields.MakeID:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {                          
                            Filter.Append(" [faster].[TLMake].[MakeID] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_MakeID" + i + " ");
                            sqlJoin = StringResources.MassUpdateFieldSeparator
                                + " LEFT OUTER JOIN faster.TLMake ON Asset.Asset.MakeID = faster.TLMake.MakeID "
                                + StringResources.MassUpdateFieldSeparator;

                            if (!outerJoinspresent.Contains(sqlJoin))
                            {
                                outerJoinspresent.Add(sqlJoin);
                                Selectjoin.Append(sqlJoin);
                            }
                        }
                        break;

                    // Compares faster.TLModel.ModelID with @p_ModelID<i> and needs two tracked
                    // joins, both added only with a value.
                    case (int)FASTER.Application.Common.Fields.ModelID:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {                            
                            Filter.Append(" [faster].[TLModel].[ModelID] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_ModelID" + i + " ");

                            // TLMake is added before TLModel because the TLModel ON clause reads
                            // faster.TLMake.MakeID. The string matches the MakeID case's character
                            // for character, so the list check stops a second copy when both
                            // fields are chosen.
                            sqlJoin = StringResources.MassUpdateFieldSeparator
                                + " LEFT OUTER JOIN faster.TLMake ON Asset.Asset.MakeID = faster.TLMake.MakeID "
                                + StringResources.MassUpdateFieldSeparator;

                            if (!outerJoinspresent.Contains(sqlJoin))
                            {
                                outerJoinspresent.Add(sqlJoin);
                                Selectjoin.Append(sqlJoin);
                            }

                            // A model matches only on both its own ID and the asset's make, so a
                            // model ID that belongs to a different make reads NULL here.
                            sqlJoin = StringResources.MassUpdateFieldSeparator
                                + " LEFT OUTER JOIN faster.TLModel ON ( Asset.Asset.ModelID = faster.TLModel.ModelID AND faster.TLMake.MakeID = faster.TLModel.MakeID ) "
                                + StringResources.MassUpdateFieldSeparator;

                            if (!outerJoinspresent.Contains(sqlJoin))
                            {
                                outerJoinspresent.Add(sqlJoin);
                                Selectjoin.Append(sqlJoin);
                            }    
                        }  
                        break;

                    // INNER JOIN on Asset.Tire, then LEFT OUTER to faster.TLTirePosition. It
                    // writes a bracketed predicate with @p_TirePositionID<i>, or the OR-form
                    // emptiness test.
                    case (int)FASTER.Application.Common.Fields.TirePositionID:
                        if (!Selectjoin.ToString().Contains("Asset.Tire.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.Tire ON Asset.Tire.AssetID = Asset.Asset.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.Tire.TirePositionID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLTirePosition ON Asset.Tire.TirePositionID = faster.TLTirePosition.TirePositionID ");
                        }
                        Filter.Append(" ([faster].[TLTirePosition].[TirePositionID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_TirePositionID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [faster].[TLTirePosition].[TirePositionID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [faster].[TLTirePosition].[TirePositionID] IS NULL) ");
                            }
                        }
                        break;

                    // INNER JOIN on Asset.Tire, then faster.TLUnit aliased AirPressureUnit. The
                    // dedup key 'Asset.Tire.AirPressureUnitID' keeps this unit join separate from
                    // the fuel, fluid and oil unit joins.
                    case (int)FASTER.Application.Common.Fields.AirPressureUnitID:
                        if (!Selectjoin.ToString().Contains("Asset.Tire.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.Tire ON Asset.Tire.AssetID = Asset.Asset.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.Tire.AirPressureUnitID"))
                        {                            
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLUnit AirPressureUnit ON Asset.Tire.AirPressureUnitID = AirPressureUnit.UnitID ");
                        }   
                         Filter.Append(" (AirPressureUnit.[UnitID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AirPressureUnitID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR AirPressureUnit.[UnitID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR AirPressureUnit.[UnitID] IS NULL) ");
                            }
                        }
                        break;

                    // LEFT OUTER joins to Asset.Tire and faster.TLTire, added only with a value.
                    // The tire join key is shared with the INNER tire fields.
                    case (int)FASTER.Application.Common.Fields.TireID:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Tire.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Tire ON Asset.Tire.AssetID = Asset.Asset.AssetID ");
                            }
                            if (!Selectjoin.ToString().Contains("Asset.Tire.TireID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLTire ON Asset.Tire.TireID = faster.TLTire.TireID ");
                            }
                            Filter.Append(" [faster].[TLTire].[TireID] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_TireID" + i + " ");
                        }
                        break;                    
                                       
                    // INNER JOIN on Asset.Transmission, then LEFT OUTER to faster.TLFluid. It
                    // compares the lookup FluidID with @p_FluidID<i>.
                    case (int)FASTER.Application.Common.Fields.FluidID:
                        if (!Selectjoin.ToString().Contains("Asset.Transmission.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.Transmission ON Asset.Transmission.AssetID = Asset.Asset.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.Transmission.FluidID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLFluid ON Asset.Transmission.FluidID = faster.TLFluid.FluidID ");
                        }
                        Filter.Append(" ([faster].[TLFluid].[FluidID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_FluidID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [faster].[TLFluid].[FluidID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [faster].[TLFluid].[FluidID] IS NULL) ");
                            }
                        }
                        break;

                    // Its ON clause lists the columns in the opposite order to FluidID's, but both
                    // contain 'Asset.Transmission.AssetID', so only one transmission join is
                    // added. faster.TLUnit is aliased FluidUnit.
                    case (int)FASTER.Application.Common.Fields.FluidUnitID:  
                        if (!Selectjoin.ToString().Contains("Asset.Transmission.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.Transmission ON Asset.Asset.AssetID = Asset.Transmission.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.Transmission.FluidUnitID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLUnit FluidUnit ON Asset.Transmission.FluidUnitID = FluidUnit.UnitID ");
                        }
                        Filter.Append(" (FluidUnit.[UnitID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_FluidUnitID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR FluidUnit.[UnitID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR FluidUnit.[UnitID] IS NULL) ");
                            }
                        }
                        break;

                    // Chains three LEFT OUTER joins: Asset.Contact, then Asset.ContactRole on the
                    // contact ID, then faster.TLAssetRole. It compares the lookup AssetRoleID,
                    // only when a value is given.
                    case (int)FASTER.Application.Common.Fields.AssetRoleID :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Contact.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                            }
                            if (!Selectjoin.ToString().Contains("Asset.ContactRole.ContactID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.ContactRole ON Asset.Contact.ContactID = Asset.ContactRole.ContactID ");
                            }
                            if (!Selectjoin.ToString().Contains("Asset.ContactRole.AssetRoleID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLAssetRole ON Asset.ContactRole.AssetRoleID = faster.TLAssetRole.AssetRoleID ");
                            }
                            Filter.Append(" [faster].[TLAssetRole].[AssetRoleID] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AssetRoleID" + i + " ");
                        }
                        break;

                    

                    // INNER JOIN on Asset.CustomSpec. A blank value writes only IS NOT NULL) or IS
                    // NULL) after the column, with no empty-string comparison.
                    case (int)FASTER.Application.Common.Fields.AssetCustomSpecQty :
                        if (!Selectjoin.ToString().Contains("Asset.CustomSpec.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.CustomSpec ON Asset.Asset.AssetID = Asset.CustomSpec.AssetID ");
                        }
                        Filter.Append(" ([Asset].[CustomSpec].[CustomSpecQty] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AssetCustomSpecQty" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" IS NULL) ");
                            }
                        }

                        break;

                    // INNER JOIN on Asset.Engine, then LEFT OUTER to faster.TLEngineLocation. It
                    // writes a bracketed predicate with @p_EngineLocationID<i>, or the OR-form
                    // emptiness test.
                    case (int)FASTER.Application.Common.Fields.EngineLocationID :
                        if (!Selectjoin.ToString().Contains("Asset.Engine.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.Engine ON Asset.Asset.AssetID = Asset.Engine.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.Engine.EngineLocationID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLEngineLocation ON Asset.Engine.EngineLocationID = faster.TLEngineLocation.EngineLocationID ");
                        }
                        Filter.Append(" ([faster].[TLEngineLocation].[EngineLocationID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_EngineLocationID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [faster].[TLEngineLocation].[EngineLocationID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [faster].[TLEngineLocation].[EngineLocationID] IS NULL) ");
                            }
                        }
                        break;

                    // Joins Asset.Acquire, then faster.TLAcquireType, always. The bracketed
                    // predicate compares the lookup AcquireTypeID; the extra space after the
                    // column name has no effect.
                    case (int)FASTER.Application.Common.Fields.AcquireTypeID :
                        if (!Selectjoin.ToString().Contains("Asset.Acquire.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Acquire ON Asset.Asset.AssetID = Asset.Acquire.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.Acquire.AcquireTypeID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLAcquireType ON Asset.Acquire.AcquireTypeID = faster.TLAcquireType.AcquireTypeID ");
                        }
                        Filter.Append(" ([faster].[TLAcquireType].[AcquireTypeID]  ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_AcquireTypeID" + i + " ) ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [faster].[TLAcquireType].[AcquireTypeID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [faster].[TLAcquireType].[AcquireTypeID] IS NULL) ");
                            }
                        }
                        break;

                    // Joins Asset.Sa and faster.TLSa, only with a value, and compares TLSa.SaID
                    // with @p_SaID<i>. It shares the Asset.Sa key with the Sa cycle fields.
                    case (int)FASTER.Application.Common.Fields.SaID:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Sa.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Sa ON Asset.Asset.AssetID = Asset.Sa.AssetID ");
                            }
                            if (!Selectjoin.ToString().Contains("Asset.Sa.SaID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLSa ON Asset.Sa.SaID = faster.TLSa.SaID ");
                            }
                            Filter.Append(" [faster].[TLSa].[SaID] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_SaID" + i + " ");
                        }
                        break;

                    // Bracketed test on Asset.Asset.FuelCardNumber. A blank value with '<>' uses
                    // the AND form.
                    case (int)FASTER.Application.Common.Fields.FuelCardNumber:
                        Filter.Append(" ([Asset].[Asset].[FuelCardNumber] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }

                            Filter.Append(" @p_FuelCardNumber" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' AND [Asset].[Asset].[FuelCardNumber] IS NOT NULL)");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Asset].[FuelCardNumber] IS NULL)");
                            }
                        }
                        break;

                    // Joins faster.IXLATOState on the asset's StateID, only with a value, and
                    // compares the lookup StateID with @p_StateID<i>.
                    case (int)FASTER.Application.Common.Fields.StateID:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Asset.StateID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.IXLATOState ON Asset.Asset.StateID = faster.IXLATOState.StateID ");
                            }
                            Filter.Append(" [faster].[IXLATOState].[StateID] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_StateID" + i + " ");
                        }
                        break;

                    // Bracketed test on Asset.Asset.ZIPCode with @p_ZIPCode<i>. A blank value with
                    // '<>' uses the AND form.
                    case (int)FASTER.Application.Common.Fields.ZIPCode:
                        Filter.Append(" ([Asset].[Asset].[ZIPCode] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_ZIPCode" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' AND [Asset].[Asset].[ZIPCode] IS NOT NULL)");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Asset].[ZIPCode] IS NULL)");
                            }
                        }

                        break;

                    // Bracketed test on Asset.Asset.FuelNumber with @p_FuelNumber<i>, using the
                    // same AND/OR blank forms as ZIPCode.
                    case (int)FASTER.Application.Common.Fields.FuelNumber:
                        Filter.Append(" ([Asset].[Asset].[FuelNumber] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_FuelNumber" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' AND [Asset].[Asset].[FuelNumber] IS NOT NULL)");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Asset].[FuelNumber] IS NULL)");
                            }
                        }

                        break;

                    // Bracketed test on Asset.Asset.FleetNumber with @p_FleetNumber<i>, using the
                    // same AND/OR blank forms.
                    case (int)FASTER.Application.Common.Fields.FleetNumber:
                        Filter.Append(" ([Asset].[Asset].[FleetNumber] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_FleetNumber" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' AND [Asset].[Asset].[FleetNumber] IS NOT NULL)");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Asset].[FleetNumber] IS NULL)");
                            }
                        }

                        break;

                    // Joins faster.TLUnit without an alias on Asset.Engine.OilUnitID and compares
                    // [faster].[TLUnit].[UnitID]. The other unit fields use aliases, so this plain
                    // name stays distinct from them.
                    case (int)FASTER.Application.Common.Fields.EngineOilUnitID:
                        if (!Selectjoin.ToString().Contains("Asset.Engine.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.Engine ON Asset.Asset.AssetID = Asset.Engine.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.Engine.OilUnitID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLUnit ON Asset.Engine.OilUnitID = faster.TLUnit.UnitID ");
                        }
                        Filter.Append(" ([faster].[TLUnit].[UnitID] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_EngineOilUnitID" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [faster].[TLUnit].[UnitID] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [faster].[TLUnit].[UnitID] IS NULL) ");
                            }
                        }
                        break;

                    // Value-only comparison of Asset.Engine.OilCapacity. Its engine join is LEFT
                    // OUTER, unlike the INNER engine joins of EngineOilID and EngineOilUnitID.
                    case (int)FASTER.Application.Common.Fields.EngineOilCapacity:
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Engine.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Engine ON Asset.Asset.AssetID = Asset.Engine.AssetID ");
                            }
                            Filter.Append(" [Asset].[Engine].[OilCapacity] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }

                            Filter.Append(" @p_EngineOilCapacity" + i + " ");
                        }
                        break;
                                        
                    // INNER JOIN on Asset.Fuel. The parameter is spelled out as
                    // @p_FuelHistoryQuantityReference<i>, although the column is
                    // HistoryQtyReference.
                    case (int)FASTER.Application.Common.Fields.FuelHistoryQtyReference:
                        if (!Selectjoin.ToString().Contains("Asset.Fuel.AssetID"))
                        {
                            Selectjoin.Append(" INNER JOIN Asset.Fuel ON Asset.Asset.AssetID = Asset.Fuel.AssetID ");
                        }
                        Filter.Append(" ([Asset].[Fuel].[HistoryQtyReference] ");
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_FuelHistoryQuantityReference" + i + ") ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [Asset].[Fuel].[HistoryQtyReference] IS NOT NULL) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Fuel].[HistoryQtyReference] IS NULL) ");
                            }
                        }                        
                        break;

                    // Value-only comparison of Asset.Bill.IsAppliedPastResidualValue with
                    // @p_IsAppliedPastResidualValue<i>.
                    case (int)FASTER.Application.Common.Fields.IsAppliedPastResidualValue :
                        if (assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i] != string.Empty)
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Bill.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Bill ON Asset.Asset.AssetID = Asset.Bill.AssetID ");
                            }
                            Filter.Append(" [Asset].[Bill].[IsAppliedPastResidualValue] ");
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i] != string.Empty)
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_IsAppliedPastResidualValue" + i + " ");
                        }
                        break;

                    // Uses IsNullOrWhiteSpace, so a value of spaces counts as blank and writes
                    // nothing. The INNER JOIN on Asset.Meter keeps only assets with meters, and
                    // yields one row per meter. faster.TLMeterType is joined too, though the
                    // predicate reads only Asset.Meter columns.
                    case (int)FASTER.Application.Common.Fields.IsRequiredWorkOrder:
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Meter.AssetID"))
                            {
                                Selectjoin.Append(" INNER JOIN Asset.Meter ON Asset.Asset.AssetID = Asset.Meter.AssetID ");
                            }
                            if (!Selectjoin.ToString().Contains("faster.TLMeterType.MeterTypeID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLMeterType ON Asset.Meter.MeterTypeID = faster.TLMeterType.MeterTypeID ");
                            }
                            // A MeterTypeIDList entry of 0 means no meter-type limit. Otherwise
                            // the meter type is compared first, with the same user operator as the
                            // flag. Example: position 2, entry 5 and operator '<>' write '
                            // [Asset].[Meter].[MeterTypeID] <> @p_MeterTypeID2  AND
                            // [Asset].[Meter].[IsRequiredWorkOrder] <>
                            // @p_IsRequiredWorkOrderValue2 '.
                            if (assetMassUpdateSearchCriteria.MeterTypeIDList[i] != 0)
                            {
                                Filter.Append(" [Asset].[Meter].[MeterTypeID] ");
                                if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                                {
                                    Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                                }
                                else
                                {
                                    Filter.Append(" = ");
                                }
                                Filter.Append(" @p_MeterTypeID" + i + " ");
                                Filter.Append(" AND ");
                            }

                            // The flag comparison is written in both cases. A whitespace-only
                            // operator also falls back to ' = ' here, because these fields test
                            // the operator with IsNullOrWhiteSpace.
                            Filter.Append(" [Asset].[Meter].[IsRequiredWorkOrder] ");
                            if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_IsRequiredWorkOrderValue" + i + " ");
                        }
                        break;

                    // Same shape as IsRequiredWorkOrder for IsRequiredFuel, with @p_MeterTypeID<i>
                    // and @p_IsRequiredFuelValue<i>. These fields share the Asset.Meter join key,
                    // so choosing several adds the join once.
                    case (int)FASTER.Application.Common.Fields.IsRequiredFuel:
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Meter.AssetID"))
                            {
                                Selectjoin.Append(" INNER JOIN Asset.Meter ON Asset.Asset.AssetID = Asset.Meter.AssetID ");
                            }
                            if (!Selectjoin.ToString().Contains("faster.TLMeterType.MeterTypeID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLMeterType ON Asset.Meter.MeterTypeID = faster.TLMeterType.MeterTypeID ");
                            }
                            if (assetMassUpdateSearchCriteria.MeterTypeIDList[i] != 0)
                            {
                                Filter.Append(" [Asset].[Meter].[MeterTypeID] ");
                                if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                                {
                                    Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                                }
                                else
                                {
                                    Filter.Append(" = ");
                                }
                                Filter.Append(" @p_MeterTypeID" + i + " ");
                                Filter.Append(" AND ");
                            }

                            Filter.Append(" [Asset].[Meter].[IsRequiredFuel] ");
                            if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_IsRequiredFuelValue" + i + " ");
                        }
                        break;

                    // Same shape for IsRequiredTelematics, with @p_IsRequiredTelematicsValue<i>.
                    // The meter-type part is skipped when MeterTypeIDList[i] is 0.
                    case (int)FASTER.Application.Common.Fields.IsRequiredTelematics:
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Meter.AssetID"))
                            {
                                Selectjoin.Append(" INNER JOIN Asset.Meter ON Asset.Asset.AssetID = Asset.Meter.AssetID ");
                            }
                            if (!Selectjoin.ToString().Contains("faster.TLMeterType.MeterTypeID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLMeterType ON Asset.Meter.MeterTypeID = faster.TLMeterType.MeterTypeID ");
                            }
                            if (assetMassUpdateSearchCriteria.MeterTypeIDList[i] != 0)
                            {
                                Filter.Append(" [Asset].[Meter].[MeterTypeID] ");
                                if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                                {
                                    Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                                }
                                else
                                {
                                    Filter.Append(" = ");
                                }
                                Filter.Append(" @p_MeterTypeID" + i + " ");
                                Filter.Append(" AND ");                               
                            }
                            Filter.Append(" [Asset].[Meter].[IsRequiredTelematics] ");
                            if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_IsRequiredTelematicsValue" + i + " ");
                        }
                        break;

                    // Same shape for ValidateOnImport, with @p_ValidateOnImportValue<i>. The
                    // meter-type parameter name is the same across these four fields, and only the
                    // position keeps the names apart.
                    case (int)FASTER.Application.Common.Fields.ValidateOnImport:
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Meter.AssetID"))
                            {
                                Selectjoin.Append(" INNER JOIN Asset.Meter ON Asset.Asset.AssetID = Asset.Meter.AssetID ");
                            }
                            if (!Selectjoin.ToString().Contains("faster.TLMeterType.MeterTypeID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN faster.TLMeterType ON Asset.Meter.MeterTypeID = faster.TLMeterType.MeterTypeID ");
                            }
                            if (assetMassUpdateSearchCriteria.MeterTypeIDList[i] != 0)
                            {
                                Filter.Append(" [Asset].[Meter].[MeterTypeID] ");
                                if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                                {
                                    Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                                }
                                else
                                {
                                    Filter.Append(" = ");
                                }
                                Filter.Append(" @p_MeterTypeID" + i + " ");
                                Filter.Append(" AND ");                               
                            }
                            Filter.Append(" [Asset].[Meter].[ValidateOnImport] ");
                            if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_ValidateOnImportValue" + i + " ");
                        }
                        break;


                    // Compares Asset.Contact.PersonID with @p_PersonID<i>, writing the operator
                    // text as given. The LEFT OUTER contact join yields one row per contact, so an
                    // asset with several contacts can match through any one of them.
                    case (int)FASTER.Application.Common.Fields.PersonID:
                        if (!Selectjoin.ToString().Contains("Asset.Contact.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                        }
                         Filter.Append(" ( [Asset].[Contact].[PersonID] ");
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                             
                            Filter.Append(" @p_PersonID" + i + " )");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [Asset].[Contact].[PersonID] IS NOT NULL ) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Contact].[PersonID] IS NULL ) ");
                            }
                        }
                        break;

                    // Joins Asset.Contact, Asset.ContactRole and faster.TLAssetRole, but compares
                    // Asset.ContactRole.AssetRoleID directly, unlike AssetRoleID, which reads the
                    // lookup table.
                    case (int)FASTER.Application.Common.Fields.ContactRoleID:
                        if (!Selectjoin.ToString().Contains("Asset.Contact.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.ContactRole.ContactID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.ContactRole ON Asset.Contact.ContactID = Asset.ContactRole.ContactID ");
                        }
                        if (!Selectjoin.ToString().Contains("Asset.ContactRole.AssetRoleID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN faster.TLAssetRole ON Asset.ContactRole.AssetRoleID = faster.TLAssetRole.AssetRoleID ");
                        }
                        // Opens two brackets. A value closes both after @p_ContactRoleID<i>. A
                        // blank value closes the inner one after the emptiness test and the outer
                        // one after the PersonID test below.
                        Filter.Append("( ([Asset].[ContactRole].[AssetRoleID] ");
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            if (!string.IsNullOrEmpty(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_ContactRoleID" + i + ") )");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [Asset].[ContactRole].[AssetRoleID] IS NOT NULL)");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[ContactRole].[AssetRoleID] IS NULL)");
                            }
                            // The blank-role test applies only to contact rows that have a person.
                            // With an empty operator the text is '(
                            // ([Asset].[ContactRole].[AssetRoleID]  = '' OR
                            // [Asset].[ContactRole].[AssetRoleID] IS NULL) AND
                            // [Asset].[Contact].[PersonID] IS NOT NULL )'.
                            Filter.Append(" AND [Asset].[Contact].[PersonID] IS NOT NULL )");
                        }
                        break;

                    // Compares the day-truncated start date of a contact row. As with
                    // ContactRoleID, a blank value also requires the row to have a person.
                    case (int)FASTER.Application.Common.Fields.ContactStartDate:
                        if (!Selectjoin.ToString().Contains("Asset.Contact.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                        }
                         // Leaves two brackets open: the outer one around the whole test, and the
                         // inner one around the date comparison. The style-101 round trip drops
                         // the time before comparing.
                         Filter.Append(" (( (CONVERT(DATETIME, CONVERT(VARCHAR(10),[Asset].[Contact].[ContactStartDate],101))) ");
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            if (!string.IsNullOrEmpty(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_ContactStartDate" + i + " )) ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [Asset].[Contact].[ContactStartDate] IS NOT NULL ) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Contact].[ContactStartDate] IS NULL ) ");
                            }
                            // Closes the outer bracket, so a blank start-date test reads '((
                            // date-test ) AND PersonID IS NOT NULL )'.
                            Filter.Append(" AND [Asset].[Contact].[PersonID] IS NOT NULL ) ");
                        }
                        break;

                    // Same structure as ContactStartDate for ContactEndDate, with
                    // @p_ContactEndDate<i>; a value closes both brackets after the parameter.
                    case (int)FASTER.Application.Common.Fields.ContactEndDate:
                        if (!Selectjoin.ToString().Contains("Asset.Contact.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                        }
                        Filter.Append(" (( (CONVERT(DATETIME, CONVERT(VARCHAR(10),[Asset].[Contact].[ContactEndDate],101))) ");
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            if (!string.IsNullOrEmpty(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_ContactEndDate" + i + ") ) ");
                        }
                        else
                        {
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>"))
                            {
                                Filter.Append(" != '' OR [Asset].[Contact].[ContactEndDate] IS NOT NULL ) ");
                            }
                            else
                            {
                                Filter.Append(" = '' OR [Asset].[Contact].[ContactEndDate] IS NULL ) ");
                            }
                            Filter.Append(" AND [Asset].[Contact].[PersonID] IS NOT NULL ) ");
                        }
                        break;

                    // Compares Asset.Contact.CanEmailService with @p_CanEmailService<i> through
                    // the LEFT OUTER contact join when the value has non-whitespace text.
                    case (int)FASTER.Application.Common.Fields.CanEmailService:
                        if (!Selectjoin.ToString().Contains("Asset.Contact.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                        }
                        Filter.Append(" ( [Asset].[Contact].[CanEmailService] ");
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            if (!string.IsNullOrEmpty(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_CanEmailService" + i + "  ) ");
                        }
                        break;

                    // Same pattern for Asset.Contact.CanEmailAlerts with @p_CanEmailAlerts<i>. An
                    // empty operator becomes ' = '.
                    case (int)FASTER.Application.Common.Fields.CanEmailAlerts:
                        if (!Selectjoin.ToString().Contains("Asset.Contact.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                        }
                        Filter.Append(" ( [Asset].[Contact].[CanEmailAlerts] ");
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            if (!string.IsNullOrEmpty(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_CanEmailAlerts" + i + "  ) ");
                        }
                        break;

                    // Same pattern for Asset.Contact.CanEmailPM with @p_CanEmailPM<i>.
                    case (int)FASTER.Application.Common.Fields.CanEmailPM:
                        if (!Selectjoin.ToString().Contains("Asset.Contact.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                        }
                        Filter.Append(" ( [Asset].[Contact].[CanEmailPM] ");
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            if (!string.IsNullOrEmpty(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_CanEmailPM" + i + "  ) ");
                        }
                        break;

                    // Same pattern for Asset.Contact.CanEmailAppointment with
                    // @p_CanEmailAppointment<i>.
                    case (int)FASTER.Application.Common.Fields.CanEmailAppointment:
                        if (!Selectjoin.ToString().Contains("Asset.Contact.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                        }
                        Filter.Append(" ( [Asset].[Contact].[CanEmailAppointment] ");
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            if (!string.IsNullOrEmpty(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_CanEmailAppointment" + i + " ) ");
                        }
                        break;

                    // Same pattern for Asset.Contact.CanTextService with @p_CanTextService<i>.
                    case (int)FASTER.Application.Common.Fields.CanTextService:
                        if (!Selectjoin.ToString().Contains("Asset.Contact.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                        }
                        Filter.Append(" ( [Asset].[Contact].[CanTextService] ");
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            if (!string.IsNullOrEmpty(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_CanTextService" + i + " ) ");
                        }
                        break;

                    // Same pattern for Asset.Contact.CanTextAlerts with @p_CanTextAlerts<i>.
                    case (int)FASTER.Application.Common.Fields.CanTextAlerts:
                        if (!Selectjoin.ToString().Contains("Asset.Contact.AssetID"))
                        {
                            Selectjoin.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                        }
                        Filter.Append(" ( [Asset].[Contact].[CanTextAlerts] ");
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            if (!string.IsNullOrEmpty(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]))
                            {
                                Filter.Append(assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i]);
                            }
                            else
                            {
                                Filter.Append(" = ");
                            }
                            Filter.Append(" @p_CanTextAlerts" + i + " ) ");
                        }
                        break;
                    // Uses the value only to choose fixed SQL; no parameter is bound. Value and
                    // operator are matched exactly and case-sensitively against 'All', 'Current',
                    // 'Past', '=' and '<>'.
                    case (int)FASTER.Application.Common.Fields.CurrentPastContactPerson:
                        if (!string.IsNullOrWhiteSpace(assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i]))
                        {
                            if (!Selectjoin.ToString().Contains("Asset.Contact.AssetID"))
                            {
                                Selectjoin.Append(" LEFT OUTER JOIN Asset.Contact ON Asset.Asset.AssetID = Asset.Contact.AssetID ");
                            }
                            // '= All' keeps assets that have at least one contact row.
                            if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("=") && assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i].ToString().Equals("All"))
                            {
                                Filter.Append(" ( [Asset].[Contact].[ContactID] IS NOT NULL )");
                            }
                            else if (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>") && assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i].ToString().Equals("All"))
                            {
                                // '<> All' keeps assets with no contact row at all, which through
                                // the LEFT OUTER join show a NULL ContactID.
                                Filter.Append(" ( [Asset].[Contact].[ContactID] IS NULL )");
                            }
                            else
                            {
                                // Every other combination first requires a contact row, then tests
                                // whether that contact is current or past.
                                Filter.Append(" (( [Asset].[Contact].[ContactID] IS NOT NULL ) AND ");
                                // '= Current' and '<> Past' both choose the current test. Every
                                // other pairing, including '= Past', '<> Current' or lower-case
                                // values, chooses the past test.
                                if ((assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("=") && assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i].ToString().Equals("Current")) || (assetMassUpdateSearchCriteria.AdvanceSearchFieldOperatorList[i].Equals("<>") && assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList[i].ToString().Equals("Past")))
                                {
                                    // A contact counts as current when it has no end date, or its
                                    // end date is today or later, with both sides truncated to the
                                    // day and today taken from GETUTCDATE.
                                    Filter.Append(" ( [Asset].[Contact].[ContactEndDate] IS NULL OR (CONVERT(DATETIME, CONVERT(VARCHAR(10),[Asset].[Contact].[ContactEndDate],101))) >= (CONVERT(DATETIME, CONVERT(VARCHAR(10),GETUTCDATE(),101))))) ");
                                }
                                else
                                {
                                    // A contact counts as past only when it has an end date
                                    // strictly before today's UTC date. Example: an end date
                                    // earlier today still counts as current, because both sides
                                    // compare as midnight.
                                    Filter.Append("( [Asset].[Contact].[ContactEndDate] IS NOT NULL AND (CONVERT(DATETIME, CONVERT(VARCHAR(10),[Asset].[Contact].[ContactEndDate],101))) < (CONVERT(DATETIME, CONVERT(VARCHAR(10),GETUTCDATE(),101))))) ");
                                }
                            }
                        }
                        break;


                    // These field IDs are recognized but contribute no join and no predicate. The
                    // connector block below still runs for their positions.
                    case (int)FASTER.Application.Common.Fields.BaseRateRun:
                    case (int)FASTER.Application.Common.Fields.BillDateRun:
                    case (int)FASTER.Application.Common.Fields.InspectionsRun:
                    case (int)FASTER.Application.Common.Fields.NotesRun:
                    case (int)FASTER.Application.Common.Fields.PmRun:
                    case (int)FASTER.Application.Common.Fields.SaRun:
                    case (int)FASTER.Application.Common.Fields.SettingsRun:
                    case (int)FASTER.Application.Common.Fields.ContactRun:
                    case (int)FASTER.Application.Common.Fields.ContactPerson:
                    case (int)FASTER.Application.Common.Fields.ContactRole:
                    case (int)FASTER.Application.Common.Fields.ContactStartDateRun:
                    case (int)FASTER.Application.Common.Fields.ContactEndDateRun:
                    case (int)FASTER.Application.Common.Fields.FileAttachmentRun:
                    case (int)FASTER.Application.Common.Fields.FileAttachmentType:
                    case (int)FASTER.Application.Common.Fields.FileAttachmentDescription:
                    case (int)FASTER.Application.Common.Fields.ImageAttachmentRun:
                    case (int)FASTER.Application.Common.Fields.ImageAttachmentType:
                    case (int)FASTER.Application.Common.Fields.ImageAttachmentDescription:
                    case (int)FASTER.Application.Common.Fields.LinkAttachmentRun:
                    case (int)FASTER.Application.Common.Fields.LinkAttachmentType:
                    case (int)FASTER.Application.Common.Fields.LinkAttachmentDescription:
                    case (int)FASTER.Application.Common.Fields.LinkText:
                    case (int)FASTER.Application.Common.Fields.LinkUrl:


                        break;

                }               

                // An AND/OR is written after a predicate only when more than one ordinary field
                // exists and CheckIfMultiSelectionField says this position is not a
                // multi-selection one. With a single ordinary field, nothing follows its
                // predicate, and the group's ' ) ' closes it directly.
                if (assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList.Count - multiSelectionFieldCount > 1 && !CheckIfMultiSelectionField(assetMassUpdateSearchCriteria, i))
                {
                    // At position 0, an empty or null condition defaults to AND. Example: fields
                    // [Year, License] with conditions ['', ''] put ' AND ' after the Year
                    // predicate.
                    if (i == 0 && string.IsNullOrEmpty(assetMassUpdateSearchCriteria.AdvanceSearchFieldConditionList[i]))
                    {
                        Filter.Append(" AND ");
                    }
                    else
                    {
                        // For any position but the last, the connector belongs to the next
                        // ordinary field.
                        if ((i + 1) != assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList.Count)
                        {
                            // GetIndexOfNextNonMultiSelectionField searches from i + 1, so
                            // multi-selection entries between two ordinary fields are skipped
                            // over.
                            int nonMultiSelectionFieldindex =  GetIndexOfNextNonMultiSelectionField(assetMassUpdateSearchCriteria,i + 1);

                            // The condition stored just before that next field is used. Example:
                            // fields [AssetNumber, Year] with conditions ['OR', ''] and both
                            // values given: if the index found is 1, condition[0] is written,
                            // giving ' [Asset].[Asset].[AssetNumber]  =  @p_AssetNumber0  OR
                            // [Asset].[Asset].[Year]  =  @p_Year1 '.
                            Filter.Append(" " + assetMassUpdateSearchCriteria.AdvanceSearchFieldConditionList[nonMultiSelectionFieldindex == 0 ? nonMultiSelectionFieldindex : nonMultiSelectionFieldindex - 1] + " ");
                        }
                        else
                        {
                            // At the last position, the field's own condition is appended, so the
                            // final condition entry lands just before the group's closing bracket;
                            // an empty entry there adds only spaces.
                            Filter.Append(" " + assetMassUpdateSearchCriteria.AdvanceSearchFieldConditionList[i] + " ");
                        }
                    }
                }
   
            }

            // Closes the group opened before the usage loop. After this, Filter holds the complete
            // WHERE text.
            Filter.Append(" ) ");
            
            // Joins come first and the WHERE text second. Because the joins reference Asset.Asset,
            // the text placed before the result must name that table. The next statement copies
            // this combined text into where, and since StringBuilder.Append copies characters,
            // later removals on Selectjoin do not reach where.
            Selectjoin.Append(Filter);

            where.Append(Selectjoin);

            // Only the tracked lookup joins are removed, and only from the returned text. Example:
            // with a Class field chosen, the returned string has no faster.TLClass join, while
            // filterQuery keeps ' LEFT OUTER JOIN faster.TLClass ON Asset.Asset.Class =
            // faster.TLClass.Class ' with its markers gone.
            if (outerJoinspresent.Count > 0)
            {
                foreach (string outerjoins  in  outerJoinspresent)
                {
                    // Removing the whole marked string removes its markers too, so no separator
                    // remains in the returned text. The where.Replace that follows strips every
                    // marker from filterQuery on the first pass and finds none on later passes.
                    Selectjoin.Replace(outerjoins, string.Empty);
                    where.Replace(StringResources.MassUpdateFieldSeparator, string.Empty);
                }
            }
           
            // filterQuery ends with one more ')' than the returned string, placed after the
            // group's own closing bracket.
            filterQuery = where.Append(")").ToString();

            // The returned text is the substring-checked joins plus the WHERE clause. Neither
            // output carries the criteria values; those must be bound under the @p_ names the
            // predicates use.
            return Selectjoin.ToString();
           
        }              
    }    
}
