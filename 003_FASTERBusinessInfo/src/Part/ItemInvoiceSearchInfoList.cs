/*
 * Runs the item invoice search and holds its results as a read-only CSLA list of
 * ItemInvoiceSearchInfo rows. GetInfoList packs its arguments into an ItemInvoiceSearchCriteria
 * and hands it to DataPortal.Fetch, which invokes DataPortal_Fetch. That method calls the stored
 * procedure with a row cap taken from Function.GetSearchMaxCount. It reads a total-count row first
 * and then the capped result rows, and it sets ExceedsMaxRecords so callers can tell when the list
 * was cut short.
 */
using System;
using FASTER.Application.Common;
using Csla;
using Csla.Data;

namespace FASTER.BusinessInfo.Part
{

    /// <summary>
    ///   List of item invoice search states.
    /// </summary>
    [Serializable]
    public class ItemInvoiceSearchInfoList : ReadOnlyListBase<ItemInvoiceSearchInfoList, ItemInvoiceSearchInfo>
    {
        #region properties

        /// <summary>
        /// True when the procedure reports more matches than the cap it was given. It stays false
        /// by default, including when the count result set has no row.
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }

        #endregion

        #region Factory Methods

        private ItemInvoiceSearchInfoList()
        { /* require use of factory methods */ }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The criteria object is the only thing sent through the data portal, so every search
        /// argument reaches DataPortal_Fetch through it.
        /// </summary>
        public static ItemInvoiceSearchInfoList GetInfoList(int vendorID, string purchaseOrderNumber, int recordTypeID,
                                                            string invoiceNumber, int invoiceOrderReceiveStatusID,
                                                            bool exactMatch, DateTime? invoiceDateFrom,
                                                            DateTime? invoiceDateTo)
        {
            ItemInvoiceSearchCriteria itemInvoiceSearchCriteria = new ItemInvoiceSearchCriteria(vendorID, purchaseOrderNumber, recordTypeID,
                                                                        invoiceNumber, invoiceOrderReceiveStatusID, exactMatch, invoiceDateFrom, invoiceDateTo);
            return DataPortal.Fetch<ItemInvoiceSearchInfoList> (itemInvoiceSearchCriteria);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(ItemInvoiceSearchCriteria itemInvoiceSearchCriteria)
        {
            // List-change events are suppressed and the read-only lock is lifted so that Add can
            // run during loading. Both are restored after the reader and connection are closed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // The cap is looked up by the ItemInvoice key name. It is sent to the procedure as
            // @p_NumberOfRecordToDisplay and also compared with the reported total below.
            int maxCountToDisplay = Function.GetSearchMaxCount(SearchMaxLimitKeys.ItemInvoice.ToString());
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var ctm = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "inventory.InvoiceSearchGet"))
                {
                    ctm.Parameters.Add(ctx.CreateParameter("@p_VendorID", itemInvoiceSearchCriteria.VendorID));
                    ctm.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderNumber", itemInvoiceSearchCriteria.PurchaseOrderNumber));
                    ctm.Parameters.Add(ctx.CreateParameter("@p_RecordTypeID", itemInvoiceSearchCriteria.RecordTypeID));
                    ctm.Parameters.Add(ctx.CreateParameter("@p_InvoiceNumber", itemInvoiceSearchCriteria.InvoiceNumber));
                    ctm.Parameters.Add(ctx.CreateParameter("@p_InvoiceOrderReceiveStatusID", itemInvoiceSearchCriteria.InvoiceOrderReceiveStatusID));

                    // Each date bound is added only when it has a value, so a null bound is
                    // omitted from the call instead of being sent as a null parameter.
                    if (itemInvoiceSearchCriteria.InvoiceDateTo != null)
                    {
                        ctm.Parameters.Add(ctx.CreateParameter("@p_InvoiceDateTo", itemInvoiceSearchCriteria.InvoiceDateTo));
                    }
                    if (itemInvoiceSearchCriteria.InvoiceDateFrom != null )
                    {
                        ctm.Parameters.Add(ctx.CreateParameter("@p_InvoiceDateFrom", itemInvoiceSearchCriteria.InvoiceDateFrom));
                    }

                    ctm.Parameters.Add(ctx.CreateParameter("@p_ExactMatch", itemInvoiceSearchCriteria.ExactMatchFlag));
                    ctm.Parameters.Add(ctx.CreateParameter("@p_NumberOfRecordToDisplay", maxCountToDisplay));

                    using (var rdr = new SafeDataReader(ctm.ExecuteReader()))
                    {
                        // The first result set is expected to hold a single row with the total
                        // match count. With a cap of 500, a NumberOfRecord of 750 sets
                        // ExceedsMaxRecords to true, while 500 leaves it false.
                        if (rdr.Read())
                        {
                            this.ExceedsMaxRecords = rdr.GetInt32("NumberOfRecord") > maxCountToDisplay;
                            // The item rows come from the second result set. If the first set has
                            // no row, the second set is never read and the list stays empty.
                            if (rdr.NextResult())
                            {
                                while (rdr.Read())
                                {
                                    Add(new ItemInvoiceSearchInfo(rdr));
                                }
                            }
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
