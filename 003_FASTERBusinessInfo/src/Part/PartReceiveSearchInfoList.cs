/*
 * Loads a read-only CSLA list of received part line items that match a PartReceiveSearchCriteria.
 * GetInfoList passes the criteria through the data portal to DataPortal_Fetch. DataPortal_Fetch
 * reads a row cap from Function.GetSearchMaxCount, asks GetSearchQuery for one SQL batch, and
 * binds a parameter for each criterion that is set. GetSearchQuery joins receive line items to
 * invoices, orders, parts, vendors, packing slips and credit cards, takes the shared WHERE clause
 * from GetConditionalParameters, and appends one extra filter chosen by OtherType. The batch
 * stages matches in a temporary table and returns their count and then the capped rows; the count
 * sets ExceedsMaxRecords before the list is filled.
 */
using System;
using System.Linq;
using System.Text;
using FASTER.Application.Common;
using Csla;
using System.Security.Permissions;
using System.Security;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Each item is a PartReceiveSearchInfo built from one result row. After the fetch the list is
    /// read-only, and ExceedsMaxRecords tells callers that more rows matched than the list holds.
    /// </summary>
    [Serializable()]
    public class PartReceiveSearchInfoList : ReadOnlyListBase<PartReceiveSearchInfoList, PartReceiveSearchInfo>
    {
        #region online

        /// <summary>
        /// Gets a value indicating whether this instance exceeds max records.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [exceeds max records]; otherwise, <c>false</c>.
        /// </value>
        public bool ExceedsMaxRecords { get; set; }

        /// <summary>
        /// The data portal needs this parameterless constructor to create the instance before it
        /// calls DataPortal_Fetch.
        /// </summary>
        private PartReceiveSearchInfoList() { /* require use of factory methods */ }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Returns true for every caller, so as the code stands GetInfoList never raises its
            // SecurityException.
            return true;
        }

        /// <summary>
        /// Method to get the received parts that match the search criteria.
        /// </summary>
        /// <returns>Part ReceiveSearch list.</returns>
        public static PartReceiveSearchInfoList GetInfoList(PartReceiveSearchCriteria partReceiveSearchCriteria)
        {
            // The permission check runs before any database work. The exception message names the
            // list type through the ExceptionResources format string.
            if (!CanGetObject())
                throw new SecurityException(string.Format(
                    ExceptionResources.ObjectViewNotAllowed, "PartReceiveSearchInfoList"));

            // The data portal creates the list and runs the private DataPortal_Fetch below with
            // this criteria object.
            return DataPortal.Fetch<PartReceiveSearchInfoList>(new object[] { partReceiveSearchCriteria });
        }

        /// <summary>
        /// Fills the list in one database round trip. Each parameter added here must pair with a
        /// clause that GetSearchQuery or GetConditionalParameters emits under the same test. If the
        /// two drift apart, the SQL either refers to an undeclared variable or carries an unused
        /// one.
        /// </summary>
        private void DataPortal_Fetch(PartReceiveSearchCriteria partReceiveSearchCriteria)
        {
            // Change events are suppressed and the read-only lock is lifted so that Add can be
            // called while loading. Both are restored after the reader block.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // The cap is looked up under the PartReceiveSearch key. GetSearchQuery uses it twice:
            // cap plus 10 as the staging limit, and cap as the TOP of the returned rows.
            int numberOfRecordToDisplay = Function.GetSearchMaxCount(SearchMaxLimitKeys.PartReceiveSearch.ToString());

            // The SQL text is built before any parameter exists. It refers to parameters only by
            // name, so the additions below just have to supply those names.
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = manager.CreateCommand(
                System.Data.CommandType.Text, GetSearchQuery(partReceiveSearchCriteria, numberOfRecordToDisplay)))
            {
                // Uses the same != string.Empty test that GetConditionalParameters uses before it
                // writes @p_InvoiceNumber, so the clause and the parameter always appear together.
                if (partReceiveSearchCriteria.InvoiceNumber != string.Empty)
                    cmd.Parameters.Add(manager.CreateParameter("@p_InvoiceNumber",
                        partReceiveSearchCriteria.InvoiceNumber));

                // A zero vendor means no vendor filter, matching the VendorID != 0 test that emits
                // the vendor clause.
                if (partReceiveSearchCriteria.VendorID != 0)
                    cmd.Parameters.Add(manager.CreateParameter("@p_VendorID",
                        partReceiveSearchCriteria.VendorID));

                if (partReceiveSearchCriteria.ShippingLocationID != 0)
                    cmd.Parameters.Add(manager.CreateParameter("@p_ShippingLocationID",
                        partReceiveSearchCriteria.ShippingLocationID));

                // A zero status ID means any invoice status.
                if (partReceiveSearchCriteria.InvoiceOrderReceiveStatusID != 0)
                    cmd.Parameters.Add(manager.CreateParameter("@p_InvoiceOrderReceiveStatusID",
                        partReceiveSearchCriteria.InvoiceOrderReceiveStatusID));

                // The raw purchase text is bound even when it parses as a number.
                // GetConditionalParameters decides whether it is also compared with card digits.
                if (partReceiveSearchCriteria.PurchaseNumber != string.Empty)
                    cmd.Parameters.Add(manager.CreateParameter("@p_PurchaseNumber",
                        partReceiveSearchCriteria.PurchaseNumber));

                // Part number is the one text criterion tested with IsNullOrEmpty, both here and
                // in GetConditionalParameters. A null part number therefore adds neither the
                // parameter nor the clause.
                if (!string.IsNullOrEmpty(partReceiveSearchCriteria.PartNumber))
                    cmd.Parameters.Add(manager.CreateParameter("@p_PartNumber",
                        partReceiveSearchCriteria.PartNumber));

                // A zero OrderID leaves orders unfiltered.
                if (partReceiveSearchCriteria.OrderID != 0)
                    cmd.Parameters.Add(manager.CreateParameter("@p_OrderID",
                        partReceiveSearchCriteria.OrderID));

                // OtherType picks at most one extra filter, whose value comes from OtherValueText
                // or from the date range. These case labels must match those in GetSearchQuery
                // exactly, spacing and case included. A null or unknown type binds nothing here.
                switch (partReceiveSearchCriteria.OtherType)
                {
                    case "Date Item Received":
                        // Date parameters are bound only for this type, so dates set in the
                        // criteria are ignored for every other OtherType.
                        if (partReceiveSearchCriteria.ReceiveDateStartRange != null)
                            cmd.Parameters.Add(manager.CreateParameter("@p_ReceiveDateStartRange",
                            partReceiveSearchCriteria.ReceiveDateStartRange));
                        if (partReceiveSearchCriteria.ReceiveDateEndRange != null)
                            cmd.Parameters.Add(manager.CreateParameter("@p_ReceiveDateEndRange",
                            partReceiveSearchCriteria.ReceiveDateEndRange));
                        break;
                    case "Order Notes":
                        // With empty text no parameter is added. GetSearchQuery then writes
                        // neither the notes join nor a notes filter.
                        if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                            cmd.Parameters.Add(manager.CreateParameter("@p_OrderNotes",
                           partReceiveSearchCriteria.OtherValueText));
                        break;
                    case "Packing Slip":
                        if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                            cmd.Parameters.Add(manager.CreateParameter("@p_PackingSlipNumber",
                      partReceiveSearchCriteria.OtherValueText));
                        break;
                    case "Packing Slip Status":
                        // The status is bound as an integer. A non-numeric OtherValueText makes
                        // Convert.ToInt32 throw a FormatException before the command runs.
                        if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                            cmd.Parameters.Add(manager.CreateParameter("@p_PackingSlipOrderReceiveStatusID",
                      Convert.ToInt32(partReceiveSearchCriteria.OtherValueText)));
                        break;
                    case "Part Name":
                        if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                            cmd.Parameters.Add(manager.CreateParameter("@p_PartName",
                      partReceiveSearchCriteria.OtherValueText));
                        break;
                    // Storeroom text is bound as given. GetSearchQuery compares it exactly
                    // whatever ExactMatchFlag says.
                    case "Storeroom":
                        if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                            cmd.Parameters.Add(manager.CreateParameter("@p_Storeroom",
                    partReceiveSearchCriteria.OtherValueText));
                        break;
                }

                // Logs the SQL text, which holds parameter names rather than the bound values.
                Logger.Info(cmd.CommandText.ToString());

                // The batch yields two result sets: first a single NumberOfRecord row, then the
                // capped rows from the temporary table.
                using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        // NumberOfRecord is the number of staged rows, which can reach cap plus
                        // 10. With a cap of 500, 510 staged rows gives true, while exactly 500
                        // gives false.
                        this.ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > numberOfRecordToDisplay;

                        // Only the second result set becomes list items. If the first set had no
                        // row, the list would stay empty and ExceedsMaxRecords would keep its
                        // default of false.
                        if (dr.NextResult())
                        {
                            // Rows arrive newest ReceiveDate first, as sorted by the final SELECT,
                            // and each one becomes a new PartReceiveSearchInfo.
                            while (dr.Read())
                                this.Add(new PartReceiveSearchInfo(dr));
                        }
                    }
                }
            }
            // Locks the list again and resumes change notifications for callers.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// this method returns the query based on the parameters
        /// </summary>
        /// <param name="partReceiveSearchCriteria">class members that will be needed in search</param>
        /// <param name="numberOfRecordToDisplay">number of records to be displayed</param>
        /// <returns>returns the query string</returns>
        private string GetSearchQuery(PartReceiveSearchCriteria partReceiveSearchCriteria, int numberOfRecordToDisplay)
        {
            // SET ROWCOUNT limits the staging SELECT INTO to cap plus 10 rows, and the ORDER BY
            // appended later makes those the most recent receipts. The extra rows let the count go
            // past the cap, so the fetch can report ExceedsMaxRecords without counting every
            // match. The setting stays in force for the rest of the batch, but the later TOP(cap)
            // is smaller.
            StringBuilder sqlQuery = new StringBuilder(string.Format("SET ROWCOUNT {0} ", numberOfRecordToDisplay + 10)); //Query to select and name the required columns

            // Unqualified names such as PackingSlipNumber and VendorName must be unique across the
            // joined tables, or SQL Server rejects the column as ambiguous.
            sqlQuery.Append(" SELECT InvoiceNumber, [Inventory].[Invoice].InvoiceID, PackingSlipNumber, [Inventory].[PackingSlip].PackingSlipID, ");
            sqlQuery.Append(" [Inventory].[Order].ShippingLocationID, ShippingLocationName, [Invoice].VendorID, VendorCode, [VendorName], ");
            sqlQuery.Append(" [Invoice].CreditCardID, [TLCreditCardType].CreditCardType, [Invoice].PurchaseOrderID, PurchaseOrderNumber, ");
            sqlQuery.Append(" LastFourDigits, VendorPartNumber, PartName, ReceiveQty, UnitMeasure, [ReceiveLineItem].ReceiveDate, ");
            sqlQuery.Append(" [OrderLineItem].Storeroom, PartNumber ");

            //Query to specify table name to insert data and select required columns
            sqlQuery.Append(" INTO #TempPartReceiveSearch ");


            //Query to specify the tables and conditions for matching them (primary and foreign keys)
            sqlQuery.Append(" FROM [Inventory].[ReceiveLineItem] ");
            // Every join is LEFT OUTER from ReceiveLineItem, so a missing order or part leaves
            // nulls rather than dropping the row. The IsOutSourced = 0 filter from
            // GetConditionalParameters still drops rows with no invoice.
            sqlQuery.Append(" LEFT OUTER JOIN [Inventory].[Invoice] ON [Inventory].[ReceiveLineItem].InvoiceID = [Inventory].[Invoice].InvoiceID ");
            sqlQuery.Append(" LEFT OUTER JOIN [Inventory].[OrderLineItem] ON [OrderLineItem].[OrderLineItemID] = [ReceiveLineItem].[OrderLineItemID] ");
            sqlQuery.Append(" LEFT OUTER JOIN [Inventory].[Order] ON [Inventory].[OrderLineItem].OrderID = [Inventory].[Order].OrderID");
            sqlQuery.Append(" LEFT OUTER JOIN [Inventory].[Part] ON [Inventory].[OrderLineItem].PartID = [Inventory].[Part].PartID ");
            sqlQuery.Append(" LEFT OUTER JOIN [faster].[TLUnit] ON [Inventory].[OrderLineItem].UnitID = [faster].[TLUnit].UnitID ");
            sqlQuery.Append(" LEFT OUTER JOIN [faster].[TLShippingLocation] ON [Inventory].[Order].ShippingLocationID = [faster].[TLShippingLocation].ShippingLocationID ");
            // PackingSlip is joined by invoice, so an invoice with several slips repeats each
            // receive line once per slip. The PackingSlipReceiveLineItem condition added in
            // GetConditionalParameters keeps only the slip linked to that line, or every slip when
            // the line has no link.
            sqlQuery.Append(" LEFT OUTER JOIN [Inventory].[PackingSlip] ON [Inventory].[Invoice].InvoiceID = [Inventory].[PackingSlip].InvoiceID ");
            sqlQuery.Append(" LEFT OUTER JOIN [Inventory].[VendorPart] ON [Inventory].[VendorPart].VendorPartID = [Inventory].[OrderLineItem].VendorPartID ");
            // The purchase order joins only when the invoice and the order name the same purchase
            // order; otherwise its columns are null for that row.
            sqlQuery.Append(" LEFT OUTER JOIN [Vendor].[PurchaseOrder] ON [Inventory].[Invoice].PurchaseOrderID = [Vendor].[PurchaseOrder].PurchaseOrderID " +
                            " AND [Order].PurchaseOrderID = [PurchaseOrder].PurchaseOrderID ");
            // Vendor details likewise appear only when the invoice vendor and the order vendor are
            // the same.
            sqlQuery.Append(" LEFT OUTER JOIN [Vendor].[Vendors] ON [Inventory].[Invoice].VendorID = [Vendor].[Vendors].VendorID " +
                            " AND [Order].[VendorID] = [Vendors].[VendorID] ");
            sqlQuery.Append(" LEFT OUTER JOIN [Accounting].[CreditCard] ON [Inventory].[Invoice].[CreditCardID] = [Accounting].[CreditCard].CreditCardID ");
            sqlQuery.Append(" LEFT OUTER JOIN [faster].[TLCreditCardType] ON [Accounting].[CreditCard].CreditCardTypeID = [faster].[TLCreditCardType].CreditCardTypeID ");
            // This link table lets GetConditionalParameters tie a receive line to its own packing
            // slip.
            sqlQuery.Append(" LEFT OUTER JOIN [Inventory].[PackingSlipReceiveLineItem] ON [Inventory].[PackingSlipReceiveLineItem].ReceiveLineItemId = inventory.ReceiveLineItem.ReceiveLineItemID ");

            string strConditionalParameters = string.Empty;//this is to get conditional parameters to create a query
            // Holds the common WHERE clause for the set criteria. The Other cases below add their
            // own filter after it with AND.
            strConditionalParameters = GetConditionalParameters(partReceiveSearchCriteria);

            // Each case writes the common clause first and its own filter after it. WHERE is used
            // only when the common clause is empty, so the SQL keeps a single WHERE.
            switch (partReceiveSearchCriteria.OtherType)//This switch is to check that what is search type: Date Item Rec. , Order Notes , Packing slip , Part Name, Storeroom, else
            {
                case "Date Item Received":
                    if (strConditionalParameters != string.Empty)
                    {
                        sqlQuery.Append(strConditionalParameters);
                        if (partReceiveSearchCriteria.ReceiveDateStartRange != null)
                        {
                            // With both bounds, a row matches when ReceiveDate lies between them
                            // or within 86400 seconds after either bound. If the end bound is
                            // midnight, a receipt 10 hours later is 36000 seconds past it, which
                            // is at least 0 and under 86400, so the whole end day is included.
                            if (partReceiveSearchCriteria.ReceiveDateEndRange != null)
                                sqlQuery.Append(" AND (([Inventory].[ReceiveLineItem].[ReceiveDate] BETWEEN  @p_ReceiveDateStartRange AND  @p_ReceiveDateEndRange) OR (DATEDIFF(SS, @p_ReceiveDateStartRange, [Inventory].[ReceiveLineItem].[ReceiveDate]) < 86400 AND DATEDIFF(SS, @p_ReceiveDateStartRange, [Inventory].[ReceiveLineItem].[ReceiveDate]) >= 0) OR (DATEDIFF(SS, @p_ReceiveDateEndRange, [Inventory].[ReceiveLineItem].[ReceiveDate]) < 86400 AND DATEDIFF(SS, @p_ReceiveDateEndRange, [Inventory].[ReceiveLineItem].[ReceiveDate]) >= 0) ) ");
                        }
                        else
                        {
                            // With only an end bound, the DATEDIFF from ReceiveDate to the end
                            // must be at least -86399. That keeps receipts up to 23:59:59 after
                            // the end; one more second gives -86400 and excludes the row.
                            if (partReceiveSearchCriteria.ReceiveDateEndRange != null)
                                sqlQuery.Append(" AND (DATEDIFF(SS, [Inventory].[ReceiveLineItem].[ReceiveDate], @p_ReceiveDateEndRange) >= -86399) ");
                        }
                        // Start-only searches keep receipts at or after the start. Together with
                        // the branch above, exactly one date form is added, and none when both
                        // bounds are null.
                        if (partReceiveSearchCriteria.ReceiveDateStartRange != null && partReceiveSearchCriteria.ReceiveDateEndRange == null)
                            sqlQuery.Append(" AND (DATEDIFF(SS, @p_ReceiveDateStartRange, [Inventory].[ReceiveLineItem].[ReceiveDate]) >= 0) ");
                    }
                    else
                    {
                        // Without common conditions the bounds are applied plainly, without the
                        // one-day allowance used above.
                        if (partReceiveSearchCriteria.ReceiveDateStartRange != null)
                        {
                            if (partReceiveSearchCriteria.ReceiveDateEndRange != null)//if the record is between the date start and and range then new string is appended in the query 
                                sqlQuery.Append(" WHERE ([Inventory].[ReceiveLineItem].[ReceiveDate] BETWEEN  @p_ReceiveDateStartRange AND  @p_ReceiveDateEndRange) ");
                        }
                        else
                        {
                            if (partReceiveSearchCriteria.ReceiveDateEndRange != null)//if the recoed is less equal to the date end range then new string is appended in the query 
                                sqlQuery.Append(" WHERE ([Inventory].[ReceiveLineItem].[ReceiveDate] <= @p_ReceiveDateEndRange) ");
                        }
                        if (partReceiveSearchCriteria.ReceiveDateStartRange != null && partReceiveSearchCriteria.ReceiveDateEndRange == null)//if the record is greater equal to the date start range then new string is appended in the query 
                            sqlQuery.Append(" WHERE ([Inventory].[ReceiveLineItem].[ReceiveDate] >=  @p_ReceiveDateStartRange) ");
                    }
                    break;
                case "Order Notes"://if searchh is by order notes then new query string is appended 
                    if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                    {
                        // The notes join must come before the WHERE clause, since SQL requires
                        // joins ahead of it. It is added only when note text is given, which is
                        // also the only time a TempOrderNote filter is written.
                        sqlQuery.Append(" LEFT OUTER JOIN (SELECT Inventory.OrderLineItem.OrderID,Inventory.OrderNote.NoteText,Inventory.OrderNote.NoteSubject FROM Inventory.OrderLineItem LEFT OUTER JOIN Inventory.ReceiveLineItem  ON Inventory.ReceiveLineItem.OrderLineItemID = Inventory.OrderLineItem.OrderLineItemID INNER JOIN Inventory.OrderNote ON Inventory.OrderNote.OrderID=Inventory.OrderLineItem.OrderID) AS TempOrderNote ON TempOrderNote.OrderID=[Inventory].[OrderLineItem].OrderID ");
                    }
                    if (strConditionalParameters != string.Empty)
                    {
                        sqlQuery.Append(strConditionalParameters);//this method returns the condition of query on basis of their condition
                        // ExactMatchFlag chooses between equality and a contains match with % on
                        // both sides. A match in either the note subject or the note text keeps
                        // the row.
                        if (partReceiveSearchCriteria.ExactMatchFlag)
                        {
                            if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                                sqlQuery.Append(" AND (CAST(TempOrderNote.NoteSubject as NVARCHAR(MAX)) = @p_OrderNotes OR CAST(TempOrderNote.NoteText as NVARCHAR(MAX)) = @p_OrderNotes) ");
                        }
                        else
                        {
                            if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                                sqlQuery.Append(" AND (CAST(TempOrderNote.NoteSubject as NVARCHAR(MAX)) LIKE '%' + @p_OrderNotes + '%' OR CAST(TempOrderNote.NoteText as NVARCHAR(MAX)) LIKE '%' + @p_OrderNotes + '%') ");
                        }
                    }
                    else
                    {
                        if (partReceiveSearchCriteria.ExactMatchFlag)
                        {
                            if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                                sqlQuery.Append(" WHERE (CAST(TempOrderNote.NoteSubject as NVARCHAR(MAX)) = @p_OrderNotes OR CAST(TempOrderNote.NoteText as NVARCHAR(MAX)) = @p_OrderNotes) ");
                        }
                        else
                        {
                            if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                                sqlQuery.Append(" WHERE (CAST(TempOrderNote.NoteSubject as NVARCHAR(MAX)) LIKE '%' + @p_OrderNotes + '%' OR CAST(TempOrderNote.NoteText as NVARCHAR(MAX)) LIKE '%' + @p_OrderNotes + '%') ");
                        }
                    }
                    break;
                case "Packing Slip"://if searchh is by packing slip then new query string is appended in the existing query
                    if (strConditionalParameters != string.Empty)
                    {
                        sqlQuery.Append(strConditionalParameters);//this method returns the condition of query on basis of their condition
                        // Uses the same exact-or-contains choice, applied to the number of the
                        // invoice's packing slip.
                        if (partReceiveSearchCriteria.ExactMatchFlag)
                        {
                            if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                                sqlQuery.Append(" AND ([Inventory].[PackingSlip].[PackingSlipNumber] = @p_PackingSlipNumber) ");
                        }
                        else
                        {
                            if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                                sqlQuery.Append(" AND [Inventory].[PackingSlip].[PackingSlipNumber] LIKE '%' +  @p_PackingSlipNumber + '%' ");
                        }
                    }
                    else
                    {
                        if (partReceiveSearchCriteria.ExactMatchFlag)
                        {
                            if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                                sqlQuery.Append(" WHERE ([Inventory].[PackingSlip].[PackingSlipNumber] = @p_PackingSlipNumber) ");
                        }
                        else
                        {
                            if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                                sqlQuery.Append(" WHERE [Inventory].[PackingSlip].[PackingSlipNumber] LIKE '%' +  @p_PackingSlipNumber + '%' ");
                        }
                    }
                    break;
                case "Packing Slip Status"://if search is by packing slip status then new query string is appended in the existing query
                    if (strConditionalParameters != string.Empty)
                    {
                        sqlQuery.Append(strConditionalParameters);//this method returns the condition of query on basis of their condition
                        // Status is always an exact match on the packing slip status ID, whatever
                        // ExactMatchFlag says.
                        if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                            sqlQuery.Append(" AND ([Inventory].[PackingSlip].[OrderReceiveStatusID] = @p_PackingSlipOrderReceiveStatusID) ");
                    }
                    else
                    {
                        if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                            sqlQuery.Append(" WHERE ([Inventory].[PackingSlip].[OrderReceiveStatusID] = @p_PackingSlipOrderReceiveStatusID) ");
                    }
                    break;
                case "Part Name":
                    if (strConditionalParameters != string.Empty)
                    {
                        sqlQuery.Append(strConditionalParameters);//this method returns the condition of query on basis of their condition
                        // Part name follows the exact-or-contains pattern on the part's own name.
                        if (partReceiveSearchCriteria.ExactMatchFlag)
                        {
                            if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                                sqlQuery.Append(" AND ([Inventory].[Part].[PartName] = @p_PartName) ");
                        }
                        else
                        {
                            if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                                sqlQuery.Append(" AND [Inventory].[Part].[PartName] LIKE '%' +  @p_PartName + '%'");
                        }
                    }
                    else
                    {
                        if (partReceiveSearchCriteria.ExactMatchFlag)
                        {
                            if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                                sqlQuery.Append(" WHERE ([Inventory].[Part].[PartName] = @p_PartName) ");
                        }
                        else
                        {
                            if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                                sqlQuery.Append(" WHERE [Inventory].[Part].[PartName] LIKE '%' +  @p_PartName + '%'");
                        }
                    }
                    break;
                case "Storeroom":
                    if (strConditionalParameters != string.Empty)
                    {
                        sqlQuery.Append(strConditionalParameters);//this method returns the condition of query on basis of their condition
                        // The order line's storeroom is always compared exactly.
                        if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                            sqlQuery.Append(" AND ([Inventory].[OrderLineItem].[Storeroom] = @p_Storeroom) ");
                    }
                    else
                    {
                        if (partReceiveSearchCriteria.OtherValueText != string.Empty)
                            sqlQuery.Append(" WHERE ([Inventory].[OrderLineItem].[Storeroom] = @p_Storeroom) ");
                    }
                    break;
                default:
                    // Any other OtherType, null or empty included, uses just the common clause.
                    // Calling GetConditionalParameters again gives the same text as
                    // strConditionalParameters.
                    sqlQuery.Append(GetConditionalParameters(partReceiveSearchCriteria));
                    break;
            }
            // This ORDER BY belongs to the SELECT INTO, so together with SET ROWCOUNT it decides
            // which rows are staged.
            sqlQuery.Append(" ORDER BY ReceiveDate DESC ");
            // @@ROWCOUNT must be read right after the SELECT INTO, because any statement in
            // between would reset it. TOP returns at most the cap, and the temporary table is
            // dropped within the same batch.
            sqlQuery.Append(string.Format(" SELECT @@ROWCOUNT AS NumberOfRecord SELECT TOP({0}) * FROM #TempPartReceiveSearch ORDER BY ReceiveDate DESC DROP Table #TempPartReceiveSearch ", numberOfRecordToDisplay));

            return sqlQuery.ToString();
        }

        /// <summary>
        /// Merhod that checks condition on query and return new query
        /// </summary>
        /// <param name="partReceiveSearchCriteria">class members that will be needed in search</param>
        /// <returns>returns the conditional query string</returns>
        private string GetConditionalParameters(PartReceiveSearchCriteria partReceiveSearchCriteria)
        {
            // Builds the WHERE clause shared by every OtherType, checking criteria in this order:
            // vendor, purchase number, part number, invoice status, order, invoice number,
            // shipping location. IsFirstCondition makes the first criterion written start with
            // WHERE and later ones with AND.
            StringBuilder strConditionalTables = new StringBuilder();
            bool IsFirstCondition = true;

            // Vendor is compared with the invoice's vendor, not the order's.
            if (partReceiveSearchCriteria.VendorID != 0)
            {
                strConditionalTables.Append(" WHERE ([Inventory].[Invoice].[VendorID] = @p_VendorID) ");
                IsFirstCondition = false;
            }
            if (partReceiveSearchCriteria.PurchaseNumber != string.Empty)
            {
                int iPerchaseNumValue = 0;
                // TryParse leaves 0 when the text is not an integer, so iPerchaseNumValue is
                // nonzero only for numeric text other than zero.
                int.TryParse(partReceiveSearchCriteria.PurchaseNumber, out iPerchaseNumValue);

                if (IsFirstCondition)
                {
                    if (partReceiveSearchCriteria.ExactMatchFlag)
                    {
                        // Exact numeric text such as 1234 may match either a purchase order number
                        // or a card's last four digits. Text such as PO-7 parses to 0 and is
                        // matched only against the purchase order number.
                        if (iPerchaseNumValue != 0)
                        {
                            strConditionalTables.Append(" WHERE ([Vendor].[PurchaseOrder].[PurchaseOrderNumber] = @p_PurchaseNumber OR [Accounting].[CreditCard].[LastFourDigits] = @p_PurchaseNumber) ");
                        }
                        else
                        {
                            strConditionalTables.Append(" WHERE ([Vendor].[PurchaseOrder].[PurchaseOrderNumber] = @p_PurchaseNumber ) ");
                        }
                    }
                    else
                    {
                        // A contains search always tries both the purchase order number and the
                        // card digits, whether the text is numeric or not.
                        strConditionalTables.Append(" WHERE ([Vendor].[PurchaseOrder].[PurchaseOrderNumber] LIKE '%' +  @p_PurchaseNumber + '%' OR [Accounting].[CreditCard].[LastFourDigits] LIKE '%' + @p_PurchaseNumber + '%') ");
                    }
                    IsFirstCondition = false;
                }
                else
                {
                    if (partReceiveSearchCriteria.ExactMatchFlag)
                    {
                        if (iPerchaseNumValue != 0)
                        {
                            strConditionalTables.Append(" AND ([Vendor].[PurchaseOrder].[PurchaseOrderNumber] = @p_PurchaseNumber OR [Accounting].[CreditCard].[LastFourDigits] = @p_PurchaseNumber) ");
                        }
                        else
                        {
                            strConditionalTables.Append(" AND ([Vendor].[PurchaseOrder].[PurchaseOrderNumber] = @p_PurchaseNumber ) ");
                        }
                    }
                    else
                    {
                        strConditionalTables.Append(" AND ([Vendor].[PurchaseOrder].[PurchaseOrderNumber] LIKE '%' +  @p_PurchaseNumber + '%' OR [Accounting].[CreditCard].[LastFourDigits] LIKE '%' + @p_PurchaseNumber + '%') ");
                    }
                }
            }
            if (!string.IsNullOrEmpty(partReceiveSearchCriteria.PartNumber))
            {
                if (IsFirstCondition)
                {
                    if (partReceiveSearchCriteria.ExactMatchFlag)
                    {
                        strConditionalTables.Append(" WHERE ([Inventory].[Part].[PartNumber] = @p_PartNumber OR [Inventory].[VendorPart].[VendorPartNumber] = @p_PartNumber ) ");
                    }
                    else
                    {
                        // In SQL Server, CAST to varchar with no length yields 30 characters. This
                        // part number match therefore uses at most the first 30 characters, while
                        // the vendor part number uses the full parameter.
                        strConditionalTables.Append(" WHERE([Inventory].[Part].[PartNumber] LIKE '%' + cast(@p_PartNumber as varchar) + '%' OR [Inventory].[VendorPart].[VendorPartNumber] LIKE '%' + @p_PartNumber + '%' ) ");
                    }
                    IsFirstCondition = false;
                }
                else
                {
                    if (partReceiveSearchCriteria.ExactMatchFlag)
                    {
                        strConditionalTables.Append(" AND ([Inventory].[Part].[PartNumber] = @p_PartNumber OR [Inventory].[VendorPart].[VendorPartNumber] = @p_PartNumber ) ");
                    }
                    else
                    {
                        strConditionalTables.Append(" AND ([Inventory].[Part].[PartNumber] LIKE '%' +  cast(@p_PartNumber as varchar)+ '%'  OR [Inventory].[VendorPart].[VendorPartNumber] LIKE '%' + @p_PartNumber + '%' ) ");
                    }
                }
            }
            // This compares the invoice's OrderReceiveStatusID, a different column from the
            // packing slip status filter in GetSearchQuery.
            if (partReceiveSearchCriteria.InvoiceOrderReceiveStatusID != 0)
            {
                if (IsFirstCondition)
                {
                    strConditionalTables.Append(" WHERE ([Inventory].[Invoice].[OrderReceiveStatusID] = @p_InvoiceOrderReceiveStatusID) ");
                    IsFirstCondition = false;
                }
                else
                {
                    strConditionalTables.Append(" AND ([Inventory].[Invoice].[OrderReceiveStatusID] = @p_InvoiceOrderReceiveStatusID) ");
                }
            }
            // OrderID filters on the order reached through the order line.
            if (partReceiveSearchCriteria.OrderID != 0)
            {
                if (IsFirstCondition)
                {
                    strConditionalTables.Append(" WHERE ([Inventory].[Order].OrderID =@p_OrderID) ");
                    IsFirstCondition = false;
                }
                else
                {
                    strConditionalTables.Append(" AND ([Inventory].[Order].OrderID = @p_OrderID) ");
                }
            }
            if (partReceiveSearchCriteria.InvoiceNumber != string.Empty)
            {
                if (IsFirstCondition)
                {
                    if (partReceiveSearchCriteria.ExactMatchFlag)
                    {
                        strConditionalTables.Append(" WHERE ([Inventory].[Invoice].[InvoiceNumber] = @p_InvoiceNumber) ");
                    }
                    else
                    {
                        strConditionalTables.Append(" WHERE [Inventory].[Invoice].[InvoiceNumber] LIKE '%' +  @p_InvoiceNumber + '%' ");
                    }
                    IsFirstCondition = false;
                }
                else
                {
                    if (partReceiveSearchCriteria.ExactMatchFlag)
                    {
                        strConditionalTables.Append(" AND ([Inventory].[Invoice].[InvoiceNumber] = @p_InvoiceNumber) ");
                    }
                    else
                    {
                        strConditionalTables.Append(" AND [Inventory].[Invoice].[InvoiceNumber] LIKE '%' +  @p_InvoiceNumber + '%' ");
                    }
                }
            }
            if (partReceiveSearchCriteria.ShippingLocationID != 0)
            {
                if (IsFirstCondition)
                {
                    strConditionalTables.Append(" WHERE ([Inventory].[Order].[ShippingLocationID] = @p_ShippingLocationID) ");
                    IsFirstCondition = false;
                }
                else
                {
                    strConditionalTables.Append(" AND ([Inventory].[Order].[ShippingLocationID] = @p_ShippingLocationID) ");
                }
            }
            // The outsourced filter is added in every case, so the returned text always starts
            // with WHERE. Rows whose invoice is outsourced are excluded, and so are rows with no
            // invoice, since a null IsOutSourced fails = 0.
            if (IsFirstCondition)
            {
                strConditionalTables.Append(" WHERE  [Inventory].[Invoice].[IsOutSourced] = 0 ");
            }
            else
            {
                strConditionalTables.Append(" AND [Inventory].[Invoice].[IsOutSourced] = 0 ");
            }
            // Logs the clause text, which contains parameter names, not their values.
            Logger.Info("Parameter list:" + strConditionalTables.ToString());
            if (strConditionalTables.ToString() != string.Empty)
            {
                // Ties each receive line to its own packing slip when a PackingSlipReceiveLineItem
                // link exists, and keeps lines that have no link.
                strConditionalTables.Append(" AND (inventory.PackingSlipReceiveLineItem.packingslipid = inventory.PackingSlip.packingslipid or inventory.PackingSlipReceiveLineItem.packingslipid is null)  ");
            }
            return strConditionalTables.ToString();//return the query based on the provided condition
        }
        #endregion
    }
}
