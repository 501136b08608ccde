/*
 * Runs the part order search: GetInfoList passes the criteria through the CSLA data portal to
 * DataPortal_Fetch, which asks GetSearchQuery for one T-SQL batch and then binds the parameters
 * that batch refers to. GetSearchQuery builds a UNION of a purchase-order half and a credit-card
 * half. GetConditionalParameters returns the purchase-order filter text and hands back the
 * card-side text through its ref argument. The batch returns a count row first and then the capped
 * result rows, which become PartOrderSearchInfo items. Each @p_ parameter added in
 * DataPortal_Fetch must be added under the same tests that wrote its placeholder into the SQL, or
 * SQL Server rejects the batch for an undeclared variable.
 */
using System;
using System.Text;
using Csla;
using FASTER.Application.Common;
using System.Security;
using System.Data;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Part order search list class from ReadOnlyListBase.
    /// </summary>
    [Serializable()]
    public class PartOrderSearchInfoList : ReadOnlyListBase<PartOrderSearchInfoList, PartOrderSearchInfo>
    {
        /// <summary>
        /// Gets or sets a value indicating whether [exceeds max records].
        /// </summary>
        /// <value><c>true</c> if [exceeds max records]; otherwise, <c>false</c>.</value>
        public bool ExceedsMaxRecords { get; set; }
        /// <summary>
        /// Prevents a default instance of the <see cref="PartOrderSearchInfoList"/> class from being created.
        /// </summary>
        private PartOrderSearchInfoList() { }

        /// <summary>
        /// Determines whether the list may be retrieved.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            // Allows retrieval for every caller; GetInfoList throws a SecurityException whenever
            // this returns false.
            return true;
        }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <param name="partOrderSearchCriteria">The part order search criteria.</param>
        /// <returns>PartOrderSearchInfoList</returns>
        public static PartOrderSearchInfoList GetInfoList(PartOrderSearchCriteria partOrderSearchCriteria)
        {
            // The permission check runs before any database work, so a denied caller never reaches
            // DataPortal_Fetch.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartOrderSearchInfoList"));
            // The data portal creates the list through the private constructor and invokes
            // DataPortal_Fetch with the criteria, which fills it.
            return DataPortal.Fetch<PartOrderSearchInfoList>(new object[] { partOrderSearchCriteria });
        }

        /// <summary>
        /// Override default Data Portal_Fetch method (used in Get method) to add all matching part orders.
        /// </summary>
        /// <param name="partOrderSearchCriteria">Post data values get from Search Page.</param>
        private void DataPortal_Fetch(PartOrderSearchCriteria partOrderSearchCriteria)
        {
            // Notifications are suppressed and the read-only lock is lifted so that Add can fill
            // the list. Both are restored at the end of the method.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // maxCount is used three times: GetSearchQuery caps the stored rows at maxCount + 10,
            // the final select returns TOP(maxCount), and the count row is compared with it below.
            int maxCount = Function.GetSearchMaxCount(SearchMaxLimitKeys.OrderSearchMaxLimit.ToString());
            // The using blocks dispose the command and the context when the fetch finishes or
            // throws.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The SQL text is built before any parameter is added. The tests that follow
                // mirror the tests GetSearchQuery and GetConditionalParameters used to decide
                // which @p_ placeholders to write.
                using (var cmd = ctx.CreateCommand(CommandType.Text, GetSearchQuery(partOrderSearchCriteria, maxCount)))
                {
                    // Zero means the vendor filter is off, the same test GetConditionalParameters
                    // uses before it writes @p_VendorID.
                    if (partOrderSearchCriteria.VendorID != 0)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", partOrderSearchCriteria.VendorID));
                    }
                    if (partOrderSearchCriteria.OrderID != 0)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_OrderID", partOrderSearchCriteria.OrderID));
                    }
                    // PurchaseNumber is compared with string.Empty both here and in
                    // GetConditionalParameters, so the two agree on when @p_PurchaseNumber
                    // appears.
                    if (partOrderSearchCriteria.PurchaseNumber != string.Empty)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseNumber", partOrderSearchCriteria.PurchaseNumber));
                    }
                    if (!(string.IsNullOrEmpty(partOrderSearchCriteria.PartNumber)))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", partOrderSearchCriteria.PartNumber));
                    }
                    // LineItemDeliveryStatusID is bound under the name @p_OrderDeliveryStatusID,
                    // which is the placeholder GetConditionalParameters writes for it.
                    if (partOrderSearchCriteria.LineItemDeliveryStatusID != 0)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_OrderDeliveryStatusID", partOrderSearchCriteria.LineItemDeliveryStatusID));
                    }
                    // OtherType selects at most one extra filter, whose value comes from
                    // OtherValueText or from the date range. An unlisted type binds nothing more,
                    // and GetSearchQuery writes no placeholder for it either.
                    switch (partOrderSearchCriteria.OtherType)
                    {
                        case "Order Date Range":
                            // Each end of the range is bound separately because either end may be
                            // open. GetSearchQuery writes comparisons only for the ends that have
                            // values.
                            if (partOrderSearchCriteria.OrderDateStartRange.HasValue)
                            {
                                cmd.Parameters.Add(ctx.CreateParameter("@p_OrderDateStartRange", partOrderSearchCriteria.OrderDateStartRange));
                            }
                            if (partOrderSearchCriteria.OrderDateEndRange.HasValue)
                            {
                                cmd.Parameters.Add(ctx.CreateParameter("@p_OrderDateEndRange", partOrderSearchCriteria.OrderDateEndRange));
                            }
                            break;
                        // The status is passed as the raw text from OtherValueText, without the
                        // integer conversion that the shipping location gets.
                        case "Order Status":
                            if (!string.IsNullOrEmpty(partOrderSearchCriteria.OtherValueText))
                            {
                                cmd.Parameters.Add(ctx.CreateParameter("@p_OrderReceiveStatusID", partOrderSearchCriteria.OtherValueText));
                            }
                            break;
                        // The same value serves for both exact and partial name matches;
                        // GetSearchQuery adds the % wildcards in SQL, not here.
                        case "Part Name":
                            if (partOrderSearchCriteria.OtherValueText != string.Empty)
                            {
                                cmd.Parameters.Add(ctx.CreateParameter("@p_PartName", partOrderSearchCriteria.OtherValueText));
                            }
                            break;
                        case "Storeroom":
                            if (partOrderSearchCriteria.OtherValueText != string.Empty)
                            {
                                cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", partOrderSearchCriteria.OtherValueText));
                            }
                            break;
                        case "Shipping Location":
                            if (partOrderSearchCriteria.OtherValueText != string.Empty)
                            {
                                // Convert.ToInt32 throws when the text is not a valid Int32. In
                                // that case a non-numeric shipping location stops the search
                                // before the query runs.
                                cmd.Parameters.Add(ctx.CreateParameter("@p_ShippingLocationID", Convert.ToInt32(partOrderSearchCriteria.OtherValueText)));
                            }
                            break;
                    }
                    // Only the command text is logged; the parameter values are not part of it.
                    Logger.Info(cmd.CommandText.ToString());
                    // The batch yields two result sets: first a single row holding NumberOfRecord,
                    // then the rows selected from #TempPartOrderSearch.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // NumberOfRecord counts the rows stored under the maxCount + 10 cap,
                            // so it can exceed maxCount by at most ten. For example, with maxCount
                            // 500, any count from 501 to 510 sets the flag, while the list still
                            // receives at most 500 rows.
                            this.ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > maxCount;
                            // If the count row is missing, the second result set is not read and
                            // the list stays empty.
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    // PartOrderSearchInfo reads each row by column name from
                                    // #TempPartOrderSearch. The UNION's column names must
                                    // therefore keep OrderID, VendorName, VendorCode,
                                    // ShippingLocationName, OrderDate, POCardNumber and
                                    // PaymentType.
                                    Add(new PartOrderSearchInfo(dr));
                                }
                            }
                        }
                    }
                }
            }

            // Relocks the filled list and turns change notifications back on for callers.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Get the search query string of part based on selected search criteria.
        /// </summary>
        /// <param name="partOrderSearchCriteria"></param>
        /// <param name="numberOfRecordToDisplay"></param>
        /// <returns></returns>
        private string GetSearchQuery(PartOrderSearchCriteria partOrderSearchCriteria, int numberOfRecordToDisplay)
        {
            // paramList holds the purchase-order conditions and paramList2 the credit-card ones.
            // GetConditionalParameters gives both the same WHERE/AND shape.
            string paramList = string.Empty;
            string paramList2 = string.Empty;
            // SET ROWCOUNT 0 lifts any row limit, so the quantity table below receives every line
            // item group.
            StringBuilder querystring = new StringBuilder(string.Format("SET ROWCOUNT {0} ", 0));
            // For each line item, the received quantities are summed; a line item with no receipts
            // counts as 0 through the outer join and ISNULL. With IsPartiallyReceivedOrOnOrder,
            // only groups whose OrderQty is above the total stay: ordered 10 and received 4 stays,
            // ordered 10 and received 10 is dropped. Otherwise fully received groups stay too.
            // Groups with more received than ordered are dropped either way.
            querystring.AppendFormat(@" select OrderID, OrderLineItem.OrderLineItemID, OrderQty,
                SUM(ISNULL(ReceiveQty, 0)) AS TotalReceiveQty into #TempPartOrderQty from Inventory.OrderLineItem
                left outer join Inventory.ReceiveLineItem on OrderLineItem.OrderLineItemID = ReceiveLineItem.OrderLineItemID
                group by OrderID, OrderLineItem.OrderLineItemID, OrderQty
                HAVING OrderQty {0} SUM(ISNULL(ReceiveQty, 0)) ORDER BY OrderID DESC", partOrderSearchCriteria.IsPartiallyReceivedOrOnOrder ? ">" : ">=");
            // From here on, each statement stops after maxCount + 10 rows. The insert into
            // #TempPartOrderSearch can therefore hold up to ten rows more than will be shown,
            // which lets the count row reveal that matches were cut off.
            querystring.AppendFormat(@" SET ROWCOUNT {0} ", numberOfRecordToDisplay + 10);
            // The derived table OrderDetails, closed near the end of this method, is the UNION of
            // the purchase-order half started here and the credit-card half held in querystring2.
            querystring.Append(@" SELECT * INTO #TempPartOrderSearch FROM ( ");
            // Purchase-order half: POCardNumber is the purchase order number and PaymentType is
            // the literal 'Purchase Order'. Its columns must match the credit-card half in count
            // and order for the UNION to work.
            querystring.Append(@" SELECT distinct Inventory.[Order].OrderID, PurchaseOrderNumber POCardNumber, 'Purchase Order' PaymentType,Inventory.[Order].OrderReceiveStatusID,Inventory.[Order].OrderDeliveryStatusID,Inventory.[Order].VendorID
                ,VendorName,VendorCode,Inventory.[Order].ShippingLocationID,ShippingLocationName,OrderDate
                FROM Inventory.[Order] LEFT OUTER JOIN #TempPartOrderQty ON #TempPartOrderQty.OrderID = [Order].[OrderID] 
                LEFT OUTER JOIN Inventory.OrderLineItem ON Inventory.[Order].[OrderID] = Inventory.OrderLineItem.OrderID
                LEFT OUTER JOIN Vendor.Vendors ON Inventory.[Order].VendorID = Vendor.Vendors.VendorID
                LEFT OUTER JOIN faster.TLShippingLocation ON Inventory.[Order].ShippingLocationID = faster.TLShippingLocation.ShippingLocationID
                LEFT OUTER JOIN Vendor.PurchaseOrder ON Inventory.[Order].[PurchaseOrderID] = Vendor.PurchaseOrder.PurchaseOrderID ");
            // Part and VendorPart are joined through OrderLineItem so the part number and part
            // name filters can refer to them. An order with several matching lines produces
            // repeated rows, which DISTINCT collapses because no part column is selected.
            querystring.Append(@" LEFT OUTER JOIN Inventory.Part ON Inventory.Part.PartID = Inventory.OrderLineItem.PartID LEFT OUTER JOIN Inventory.VendorPart ON Inventory.Part.PartID = Inventory.VendorPart.PartID ");
            // Credit-card half: the same columns, with POCardNumber taken from the card's last
            // four digits and PaymentType set to 'Credit Card'. It joins Accounting.CreditCard
            // where the other half joins Vendor.PurchaseOrder.
            StringBuilder querystring2 = new StringBuilder(@" UNION SELECT distinct Inventory.[Order].OrderID, [LastFourDigits] POCardNumber, 'Credit Card' PaymentType,Inventory.[Order].OrderReceiveStatusID,Inventory.[Order].OrderDeliveryStatusID,Inventory.[Order].VendorID
                ,VendorName,VendorCode,Inventory.[Order].ShippingLocationID,ShippingLocationName,OrderDate
                FROM Inventory.[Order] LEFT OUTER JOIN #TempPartOrderQty ON #TempPartOrderQty.OrderID = [Order].[OrderID] 
                LEFT OUTER JOIN Inventory.OrderLineItem ON Inventory.[Order].[OrderID] = Inventory.OrderLineItem.OrderID
                LEFT OUTER JOIN Vendor.Vendors ON Inventory.[Order].VendorID = Vendor.Vendors.VendorID
                LEFT OUTER JOIN faster.TLShippingLocation ON Inventory.[Order].ShippingLocationID = faster.TLShippingLocation.ShippingLocationID
                LEFT OUTER JOIN Accounting.CreditCard ON Inventory.[Order].[CreditCardID] = Accounting.CreditCard.CreditCardID ");
            querystring2.Append(@" LEFT OUTER JOIN Inventory.Part ON Inventory.Part.PartID = Inventory.OrderLineItem.PartID LEFT OUTER JOIN Inventory.VendorPart ON Inventory.Part.PartID = Inventory.VendorPart.PartID ");
            // The returned string is the purchase-order side; paramList2 comes back filled through
            // the ref argument.
            paramList = GetConditionalParameters(partOrderSearchCriteria, ref paramList2);
            // Each case appends the shared conditions and then its own condition. Its own
            // condition starts with AND when paramList has already opened a WHERE, and with WHERE
            // otherwise.
            switch (partOrderSearchCriteria.OtherType)
            {
                case "Order Date Range":
                    if (paramList != string.Empty)
                    {
                        querystring.Append(paramList);
                        querystring2.Append(paramList2);
                        // With both ends set, the window runs from the start to one day after the
                        // end, inclusive. For an end date at midnight, this means every order on
                        // the end day matches.
                        if (partOrderSearchCriteria.OrderDateStartRange.HasValue
                            && partOrderSearchCriteria.OrderDateEndRange.HasValue)
                        {
                            // Equal ends describe a single day, so the window runs from that date
                            // to one day later.
                            if (partOrderSearchCriteria.OrderDateStartRange == partOrderSearchCriteria.OrderDateEndRange)
                            {
                                querystring.Append(" AND ([Inventory].[Order].[OrderDate] >= @p_OrderDateStartRange) AND ([Inventory].[Order].[OrderDate] <= DATEADD(d,1,@p_OrderDateStartRange)) ");
                                querystring2.Append(" AND ([Inventory].[Order].[OrderDate] >= @p_OrderDateStartRange) AND ([Inventory].[Order].[OrderDate] <= DATEADD(d,1,@p_OrderDateStartRange)) ");
                            }
                            else
                            {
                                querystring.Append(" AND ([Inventory].[Order].[OrderDate] >=  @p_OrderDateStartRange) AND ([Inventory].[Order].[OrderDate] <= DATEADD(d,1,@p_OrderDateEndRange)) ");
                                querystring2.Append(" AND ([Inventory].[Order].[OrderDate] >=  @p_OrderDateStartRange) AND ([Inventory].[Order].[OrderDate] <= DATEADD(d,1,@p_OrderDateEndRange)) ");
                            }
                        }
                        else
                        {
                            // With only one end set, only that bound is written. With neither end
                            // set, no date condition is added, and only the shared conditions
                            // apply.
                            if (!partOrderSearchCriteria.OrderDateStartRange.HasValue
                            && partOrderSearchCriteria.OrderDateEndRange.HasValue)
                            {
                                querystring.Append(" AND ([Inventory].[Order].[OrderDate] <=  DATEADD(d,1,@p_OrderDateEndRange)) ");
                                querystring2.Append(" AND ([Inventory].[Order].[OrderDate] <=  DATEADD(d,1,@p_OrderDateEndRange)) ");
                            }
                            else if (partOrderSearchCriteria.OrderDateStartRange.HasValue
                            && !partOrderSearchCriteria.OrderDateEndRange.HasValue)
                            {
                                querystring.Append(" AND ([Inventory].[Order].[OrderDate] >=  @p_OrderDateStartRange) ");
                                querystring2.Append(" AND ([Inventory].[Order].[OrderDate] >=  @p_OrderDateStartRange) ");
                            }
                        }
                    }
                    else
                    {
                        // The same date conditions as above, opened with WHERE because no shared
                        // condition comes before them.
                        if (partOrderSearchCriteria.OrderDateStartRange.HasValue
                            && partOrderSearchCriteria.OrderDateEndRange.HasValue)
                        {
                            if (partOrderSearchCriteria.OrderDateStartRange == partOrderSearchCriteria.OrderDateEndRange)
                            {
                                querystring.Append(" WHERE ([Inventory].[Order].[OrderDate] >= @p_OrderDateStartRange) AND ([Inventory].[Order].[OrderDate] <= DATEADD(d,1,@p_OrderDateStartRange)) ");
                                querystring2.Append(" WHERE ([Inventory].[Order].[OrderDate] >= @p_OrderDateStartRange) AND ([Inventory].[Order].[OrderDate] <= DATEADD(d,1,@p_OrderDateStartRange)) ");
                            }
                            else
                            {
                                querystring.Append(" WHERE ([Inventory].[Order].[OrderDate] >=  @p_OrderDateStartRange) AND ([Inventory].[Order].[OrderDate] <= DATEADD(d,1,@p_OrderDateEndRange)) ");
                                querystring2.Append(" WHERE ([Inventory].[Order].[OrderDate] >=  @p_OrderDateStartRange) AND ([Inventory].[Order].[OrderDate] <= DATEADD(d,1,@p_OrderDateEndRange)) ");
                            }
                        }
                        else
                        {
                            if (!partOrderSearchCriteria.OrderDateStartRange.HasValue
                            && partOrderSearchCriteria.OrderDateEndRange.HasValue)
                            {
                                querystring.Append(" WHERE ([Inventory].[Order].[OrderDate] <=  DATEADD(d,1,@p_OrderDateEndRange)) ");
                                querystring2.Append(" WHERE ([Inventory].[Order].[OrderDate] <=  DATEADD(d,1,@p_OrderDateEndRange)) ");
                            }
                            else if (partOrderSearchCriteria.OrderDateStartRange.HasValue
                            && !partOrderSearchCriteria.OrderDateEndRange.HasValue)
                            {
                                querystring.Append(" WHERE ([Inventory].[Order].[OrderDate] >=  @p_OrderDateStartRange) ");
                                querystring2.Append(" WHERE ([Inventory].[Order].[OrderDate] >=  @p_OrderDateStartRange) ");
                            }
                        }
                    }
                    break;
                case "Order Status":
                    if (paramList != string.Empty)
                    {
                        querystring.Append(paramList);
                        querystring2.Append(paramList2);
                        // The status condition is written only for a non-empty OtherValueText; an
                        // empty value leaves only the shared conditions.
                        if (partOrderSearchCriteria.OtherValueText != string.Empty)
                        {
                            querystring.Append(" AND ([Inventory].[Order].[OrderReceiveStatusID] = @p_OrderReceiveStatusID) ");
                            querystring2.Append(" AND ([Inventory].[Order].[OrderReceiveStatusID] = @p_OrderReceiveStatusID) ");
                        }
                    }
                    else
                    {
                        if (partOrderSearchCriteria.OtherValueText != string.Empty)
                        {
                            querystring.Append(" WHERE ([Inventory].[Order].[OrderReceiveStatusID] = @p_OrderReceiveStatusID) ");
                            querystring2.Append(" WHERE ([Inventory].[Order].[OrderReceiveStatusID] = @p_OrderReceiveStatusID) ");
                        }
                    }
                    break;
                case "Part Name":
                    if (paramList != string.Empty)
                    {
                        querystring.Append(paramList);
                        querystring2.Append(paramList2);
                        if (partOrderSearchCriteria.OtherValueText != string.Empty)
                        {
                            // ExactMatchFlag chooses equality. Otherwise the value may appear
                            // anywhere in PartName, because LIKE is used with % on both sides, so
                            // 'belt' finds 'Fan belt kit'.
                            if (partOrderSearchCriteria.ExactMatchFlag)
                            {
                                if (partOrderSearchCriteria.OtherValueText != string.Empty)
                                {
                                    querystring.Append(" AND ([Inventory].[Part].[PartName] = @p_PartName) ");
                                    querystring2.Append(" AND ([Inventory].[Part].[PartName] = @p_PartName) ");
                                }
                            }
                            else
                            {
                                if (partOrderSearchCriteria.OtherValueText != string.Empty)
                                {
                                    querystring.Append(" AND [Inventory].[Part].[PartName] LIKE '%' +  @p_PartName + '%'");
                                    querystring2.Append(" AND [Inventory].[Part].[PartName] LIKE '%' +  @p_PartName + '%'");
                                }
                            }
                        }
                    }
                    else
                    {
                        // The same part name test, opened with WHERE because there are no shared
                        // conditions.
                        if (partOrderSearchCriteria.ExactMatchFlag)
                        {
                            if (partOrderSearchCriteria.OtherValueText != string.Empty)
                            {
                                querystring.Append(" WHERE ([Inventory].[Part].[PartName] = @p_PartName) ");
                                querystring2.Append(" WHERE ([Inventory].[Part].[PartName] = @p_PartName) ");
                            }
                        }
                        else
                        {
                            if (partOrderSearchCriteria.OtherValueText != string.Empty)
                            {
                                querystring.Append(" WHERE [Inventory].[Part].[PartName] LIKE '%' +  @p_PartName + '%'");
                                querystring2.Append(" WHERE [Inventory].[Part].[PartName] LIKE '%' +  @p_PartName + '%'");
                            }
                        }
                    }
                    break;
                case "Storeroom":
                    // An order matches when any of its line items has that Storeroom value,
                    // because the filter is applied on the joined line item rows.
                    if (paramList != string.Empty)
                    {
                        querystring.Append(paramList);
                        querystring2.Append(paramList2);
                        if (partOrderSearchCriteria.OtherValueText != string.Empty)
                        {
                            querystring.Append(" AND ([Inventory].[OrderLineItem].[Storeroom] = @p_Storeroom) ");
                            querystring2.Append(" AND ([Inventory].[OrderLineItem].[Storeroom] = @p_Storeroom) ");
                        }
                    }
                    else
                    {
                        if (partOrderSearchCriteria.OtherValueText != string.Empty)
                        {
                            querystring.Append(" WHERE ([Inventory].[OrderLineItem].[Storeroom] = @p_Storeroom) ");
                            querystring2.Append(" WHERE ([Inventory].[OrderLineItem].[Storeroom] = @p_Storeroom) ");
                        }
                    }
                    break;
                // The shipping location is compared as an integer ID, using the parameter
                // DataPortal_Fetch converted with Convert.ToInt32.
                case "Shipping Location":
                    if (paramList != string.Empty)
                    {
                        querystring.Append(paramList);
                        querystring2.Append(paramList2);
                        if (partOrderSearchCriteria.OtherValueText != string.Empty)
                        {
                            querystring.Append(" AND ([Inventory].[Order].[ShippingLocationID] = @p_ShippingLocationID) ");
                            querystring2.Append(" AND ([Inventory].[Order].[ShippingLocationID] = @p_ShippingLocationID) ");
                        }
                    }
                    else
                    {
                        if (partOrderSearchCriteria.OtherValueText != string.Empty)
                        {
                            querystring.Append(" WHERE ([Inventory].[Order].[ShippingLocationID] = @p_ShippingLocationID) ");
                            querystring2.Append(" WHERE ([Inventory].[Order].[ShippingLocationID] = @p_ShippingLocationID) ");
                        }
                    }
                    break;
                // Any other OtherType adds only the shared conditions, which may be empty.
                default:
                    querystring.Append(paramList);
                    querystring2.Append(paramList2);
                    break;
            }
            // The fixed join text contains no WHERE, so this tests whether any condition was
            // added. The card half follows the purchase-order half because both always receive
            // conditions together and in the same shape.
            if (querystring.ToString().Contains("WHERE"))
            {
                // Each order is placed in one half only: the purchase-order half keeps orders
                // without a CreditCardID, and the card half keeps orders without a
                // PurchaseOrderID.
                querystring.Append(" AND CreditCardID IS NULL");
                querystring2.Append(" AND PurchaseOrderID IS NULL");
            }
            else
            {
                // With no filters, these become the only conditions, so every order with one
                // payment type is a candidate.
                querystring.Append(" WHERE CreditCardID IS NULL");
                querystring2.Append(" WHERE PurchaseOrderID IS NULL");
            }
            querystring.Append(querystring2);
            // The derived table needs the alias OrderDetails so that it can be selected into
            // #TempPartOrderSearch. UNION has already removed rows repeated across the two halves.
            querystring.Append(" ) OrderDetails");
            querystring.Append(@" ORDER BY OrderDate DESC");
            // @@ROWCOUNT must come directly after the insert so it reports the rows stored in
            // #TempPartOrderSearch; it becomes the first result set. The second result set returns
            // at most maxCount rows, newest first. Both temp tables are dropped at the end of the
            // batch.
            querystring.Append(string.Format(@" SELECT @@ROWCOUNT AS NumberOfRecord SELECT DISTINCT TOP({0}) * FROM #TempPartOrderSearch ORDER BY OrderDate DESC DROP Table #TempPartOrderQty 
                                            DROP Table #TempPartOrderSearch;", numberOfRecordToDisplay));
            return querystring.ToString();
        }

        /// <summary>
        /// Gets the conditional parameters.
        /// </summary>
        /// <param name="partOrderSearchCriteria">The part order search criteria.</param>
        /// <param name="paramList2">The conditions for the credit card part of the query.</param>
        /// <returns></returns>
        private string GetConditionalParameters(PartOrderSearchCriteria partOrderSearchCriteria, ref string paramList2)
        {
            // isBoolean stays true until the first condition is written. That condition starts
            // with WHERE, and every later one starts with AND, on both sides.
            bool isBoolean = true;
            StringBuilder querystring = new StringBuilder();

            // The status restriction is the same for both halves, and querystring holds nothing
            // else yet, so its whole text is copied to paramList2. The enum values are written
            // into the SQL as integers.
            if (partOrderSearchCriteria.IsPartiallyReceivedOrOnOrder)
            {
                querystring.Append(string.Format(@" WHERE ([Inventory].[Order].[OrderDeliveryStatusID] in({0},{1}))"
                    , (int)OrderDeliveryStatus.PartiallyReceived, (int)OrderDeliveryStatus.OnOrder));
                paramList2 = paramList2 + querystring.ToString();
                isBoolean = false;
            }
            // One search value is matched against a different column in each half: the purchase
            // order number on one side and the card's last four digits on the other.
            if (partOrderSearchCriteria.PurchaseNumber != string.Empty)
            {
                if (isBoolean)
                {
                    // ExactMatchFlag chooses equality; otherwise LIKE with % on both sides matches
                    // the value anywhere in the column.
                    if (partOrderSearchCriteria.ExactMatchFlag)
                    {
                        querystring.Append(@" WHERE ([Vendor].[PurchaseOrder].[PurchaseOrderNumber] = @p_PurchaseNumber) ");
                        paramList2 = paramList2 + @" WHERE ([Accounting].[CreditCard].[LastFourDigits] = @p_PurchaseNumber) ";
                    }
                    else
                    {
                        querystring.Append(@" WHERE ([Vendor].[PurchaseOrder].[PurchaseOrderNumber] LIKE '%' +  @p_PurchaseNumber + '%') ");
                        paramList2 = paramList2 + @" WHERE ([Accounting].[CreditCard].[LastFourDigits] LIKE '%' + @p_PurchaseNumber + '%') ";
                    }
                    isBoolean = false;
                }
                else
                {
                    if (partOrderSearchCriteria.ExactMatchFlag)
                    {
                        querystring.Append(@" AND ([Vendor].[PurchaseOrder].[PurchaseOrderNumber] = @p_PurchaseNumber) ");
                        paramList2 = paramList2 + @" AND ([Accounting].[CreditCard].[LastFourDigits] = @p_PurchaseNumber) ";
                    }
                    else
                    {
                        querystring.Append(@" AND ([Vendor].[PurchaseOrder].[PurchaseOrderNumber] LIKE '%' +  @p_PurchaseNumber + '%') ");
                        paramList2 = paramList2 + @" AND ([Accounting].[CreditCard].[LastFourDigits] LIKE '%' + @p_PurchaseNumber + '%') ";
                    }
                }
            }
            // Without ExactMatchFlag, the ID is compared as text, so OrderID 12 also finds orders
            // 112 and 1205.
            if (partOrderSearchCriteria.OrderID != 0)
            {
                if (isBoolean)
                {
                    if (partOrderSearchCriteria.ExactMatchFlag)
                    {
                        querystring.Append(@" WHERE ([Inventory].[Order].[OrderID] = @p_OrderID) ");
                        paramList2 = paramList2 + @" WHERE ([Inventory].[Order].[OrderID] = @p_OrderID) ";
                    }
                    else
                    {
                        querystring.Append(@" WHERE([Inventory].[Order].[OrderID] LIKE '%' + cast(@p_OrderID as varchar) + '%') ");
                        paramList2 = paramList2 + @" WHERE([Inventory].[Order].[OrderID] LIKE '%' + cast(@p_OrderID as varchar) + '%') ";
                    }
                    isBoolean = false;
                }
                else
                {
                    if (partOrderSearchCriteria.ExactMatchFlag)
                    {
                        querystring.Append(@" AND ([Inventory].[Order].[OrderID] = @p_OrderID) ");
                        paramList2 = paramList2 + @" AND ([Inventory].[Order].[OrderID] = @p_OrderID) ";
                    }
                    else
                    {
                        querystring.Append(@" AND ([Inventory].[Order].[OrderID] LIKE '%' +  cast(@p_OrderID as varchar)+ '%' ) ");
                        paramList2 = paramList2 + @" AND ([Inventory].[Order].[OrderID] LIKE '%' +  cast(@p_OrderID as varchar)+ '%' ) ";
                    }
                }
            }
            // VendorID is always matched exactly, whatever ExactMatchFlag says.
            if (partOrderSearchCriteria.VendorID != 0)
            {
                if (isBoolean)
                {
                    querystring.Append(@" WHERE ([Inventory].[Order].[VendorID] = @p_VendorID) ");
                    paramList2 = paramList2 + @" WHERE ([Inventory].[Order].[VendorID] = @p_VendorID) ";
                    isBoolean = false;
                }
                else
                {
                    querystring.Append(@" AND ([Inventory].[Order].[VendorID] = @p_VendorID) ");
                    paramList2 = paramList2 + @" AND ([Inventory].[Order].[VendorID] = @p_VendorID) ";
                }
            }
            // A part number matches either the internal PartNumber or the VendorPartNumber of any
            // line item on the order.
            if (!(string.IsNullOrEmpty(partOrderSearchCriteria.PartNumber)))
            {
                if (isBoolean)
                {
                    if (partOrderSearchCriteria.ExactMatchFlag)
                    {
                        querystring.Append(@" WHERE ([Inventory].[Part].[PartNumber] = @p_PartNumber OR [Inventory].[VendorPart].[VendorPartNumber] = @p_PartNumber ) ");
                        paramList2 = paramList2 + @" WHERE ([Inventory].[Part].[PartNumber] = @p_PartNumber OR [Inventory].[VendorPart].[VendorPartNumber] = @p_PartNumber ) ";
                    }
                    else
                    {
                        querystring.Append(@" WHERE([Inventory].[Part].[PartNumber] LIKE '%' + cast(@p_PartNumber as varchar) + '%' OR [Inventory].[VendorPart].[VendorPartNumber] LIKE '%' + @p_PartNumber + '%' ) ");
                        paramList2 = paramList2 + @" WHERE([Inventory].[Part].[PartNumber] LIKE '%' + cast(@p_PartNumber as varchar) + '%' OR [Inventory].[VendorPart].[VendorPartNumber] LIKE '%' + @p_PartNumber + '%' ) ";
                    }
                    isBoolean = false;
                }
                else
                {
                    if (partOrderSearchCriteria.ExactMatchFlag)
                    {
                        querystring.Append(@" AND ([Inventory].[Part].[PartNumber] = @p_PartNumber OR [Inventory].[VendorPart].[VendorPartNumber] = @p_PartNumber ) ");
                        paramList2 = paramList2 + @" AND ([Inventory].[Part].[PartNumber] = @p_PartNumber  OR [Inventory].[VendorPart].[VendorPartNumber] = @p_PartNumber ) ";
                    }
                    else
                    {
                        querystring.Append(@" AND ([Inventory].[Part].[PartNumber] LIKE '%' +  cast(@p_PartNumber as varchar)+ '%'  OR [Inventory].[VendorPart].[VendorPartNumber] LIKE '%' + @p_PartNumber + '%' ) ");
                        paramList2 = paramList2 + @" AND ([Inventory].[Part].[PartNumber] LIKE '%' +  cast(@p_PartNumber as varchar)+ '%'  OR [Inventory].[VendorPart].[VendorPartNumber] LIKE '%' + @p_PartNumber + '%' ) ";
                    }
                }
            }
            // Filters on the order's own OrderDeliveryStatusID. Without ExactMatchFlag, the status
            // is compared as text, so status 2 also matches 12 or 20. When
            // IsPartiallyReceivedOrOnOrder is also set, this condition is ANDed with the IN list.
            if (partOrderSearchCriteria.LineItemDeliveryStatusID != 0)
            {
                if (isBoolean)
                {
                    if (partOrderSearchCriteria.ExactMatchFlag)
                    {
                        querystring.Append(" WHERE ([Inventory].[Order].[OrderDeliveryStatusID] = @p_OrderDeliveryStatusID) ");
                        paramList2 = paramList2 + " WHERE ([Inventory].[Order].[OrderDeliveryStatusID] = @p_OrderDeliveryStatusID) ";
                    }
                    else
                    {
                        querystring.Append(" WHERE([Inventory].[Order].[OrderDeliveryStatusID] LIKE '%' + cast(@p_OrderDeliveryStatusID as varchar) + '%') ");
                        paramList2 = paramList2 + " WHERE([Inventory].[Order].[OrderDeliveryStatusID] LIKE '%' + cast(@p_OrderDeliveryStatusID as varchar) + '%') ";
                    }
                    isBoolean = false;
                }
                else
                {
                    if (partOrderSearchCriteria.ExactMatchFlag)
                    {
                        querystring.Append(" AND ([Inventory].[Order].[OrderDeliveryStatusID] = @p_OrderDeliveryStatusID) ");
                        paramList2 = paramList2 + " AND ([Inventory].[Order].[OrderDeliveryStatusID] = @p_OrderDeliveryStatusID) ";
                    }
                    else
                    {
                        querystring.Append(" AND ([Inventory].[Order].[OrderDeliveryStatusID] LIKE '%' + cast(@p_OrderDeliveryStatusID as varchar) + '%') ");
                        paramList2 = paramList2 + " AND ([Inventory].[Order].[OrderDeliveryStatusID] LIKE '%' + cast(@p_OrderDeliveryStatusID as varchar) + '%') ";
                    }
                }
            }
            // Both condition lists are logged. The purchase-order side is returned, while
            // paramList2 already holds the card side for the caller.
            Logger.Info("Parameter list:" + querystring.ToString());
            Logger.Info("Parameter list2:" + paramList2.ToString());
            return querystring.ToString();
        }
    }
}
