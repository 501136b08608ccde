/*
 * Drives part purchasing against the database and checks the money on a purchase order's budget
 * line. NewPurchaseOrder creates an account, a 1000.00 budget, a vendor and a purchase order whose
 * single default budget line carries the funded amount and the purchase limit. NewOrder orders a
 * new part against that line, which encumbers it. ReceiveOnInvoice and ReceiveOnPackingSlip
 * receive that line, which moves the amount from encumbered to expended. The helpers chain in that
 * order, since each one reads ids set by the previous save. A refusal surfaces as a
 * DataPortalException whose BusinessException message is compared with a resource string.
 */
using System;
using System.Linq;
using Csla;
using FASTER.Application.Common;
using FASTER.Business.Accounting;
using FASTER.Business.Part;
using FASTER.Business.Vendor;
using FASTER.BusinessInfo.Part;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Purchasing and receiving: a part order whose line encumbers a purchase order's
    /// budget line, an invoice with a packing slip, and the receipt that brings the parts into
    /// stock and moves the money from encumbered to expended. Each test makes its own vendor,
    /// budget, purchase order and part under fresh codes.
    /// </summary>
    [Collection("Database")]
    public class PurchasingTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test signs in as admin; NewOrder
        /// also reads the current user id.
        /// </summary>
        public PurchasingTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        /// <summary>A purchase order of a new vendor with one default budget line on a 1000.00 budget.</summary>
        internal static VendorPurchaseOrder NewPurchaseOrder(decimal fundedAmount, decimal maxPurchaseLimit)
        {
            // The account gets a random number and name, so repeated runs do not collide.
            var account = Account.NewAccount();
            account.Number = "ACC-" + VendorTests.Code(10);
            account.Name = "Account " + VendorTests.Code(6);
            account.Organization = "MN";
            account.AccountTypeID = 1;
            account.AccountStatusID = (int)AccountStatus.A;
            account = account.Save();
            // The budget of 1000.00 sits on that account. Orders are checked against the line's
            // funded amount and purchase limit, which are passed in separately.
            var budget = Budget.NewBudget();
            budget.AccountID = account.AccountID;
            budget.BudgetYearID = 1;
            budget.BudgetStatus = "A";
            budget.BudgetAmount = 1000m;
            budget = budget.Save();

            var purchaseOrder = VendorPurchaseOrder.NewVendorPurchaseOrder();
            purchaseOrder.VendorID = VendorTests.NewVendor().VendorID;
            purchaseOrder.PurchaseOrderNumber = VendorTests.Code(10);
            purchaseOrder.StartDate = DateTime.Today;
            purchaseOrder.ExpirationDate = DateTime.Today.AddYears(1);
            // The single budget line is set through NewPurchaseOrderAccount. After the save its
            // PurchaseOrderAccountID is the id that orders charge and that the tests read back.
            purchaseOrder.NewPurchaseOrderAccount = PurchaseOrderAccount.NewPurchaseOrderAccount();
            purchaseOrder.NewPurchaseOrderAccount.BudgetID = budget.BudgetID;
            purchaseOrder.NewPurchaseOrderAccount.FundedAmount = fundedAmount;
            purchaseOrder.NewPurchaseOrderAccount.MaxPurchaseLimit = maxPurchaseLimit;
            purchaseOrder.NewPurchaseOrderAccount.IsDefault = true;
            // The saved copy is returned so that callers see the stored ids of the purchase order
            // and of its budget line.
            return purchaseOrder.Save();
        }

        /// <summary>An order on the purchase order with one line for a new part, as the order screen builds it.</summary>
        private static Order NewOrder(VendorPurchaseOrder purchaseOrder, decimal orderQty, decimal unitPrice)
        {
            // Each order gets a brand-new saved part, so its stock starts at zero and any quantity
            // found later comes from this order alone.
            var part = TestData.ActivePart("Brake pad").Save();

            var order = Order.NewOrder();
            order.VendorID = purchaseOrder.VendorID;
            order.PurchaseOrderID = purchaseOrder.PurchaseOrderID;
            // The order charges the purchase order's default budget line, which the tests then
            // read through PurchaseOrderAccount.Get.
            order.PurchaseOrderAccountID = purchaseOrder.NewPurchaseOrderAccount.PurchaseOrderAccountID;
            order.ShippingLocationID = 1;
            order.OrderDate = DateTime.Today;
            order.DeliveryDate = DateTime.Today.AddDays(7);
            order.OrderedByUserID = Function.GetCurrentUserID();
            order.OrderReceiveStatusID = (int)OrderReceiveStatus.Open;
            order.OrderDeliveryStatusID = (int)OrderDeliveryStatus.OnOrder;
            // Vendor part 0: the line saves the vendor's part number first.
            order.AddOrderLineItem(part.PartID, 1, 0, "Front axle", "MSR", orderQty, unitPrice, 1m, 0m, 0.8m,
                DateTime.Today.AddDays(7), order.PurchaseOrderAccountID, null, 0m, "VP-" + VendorTests.Code(6));
            // Saving the order is what encumbers the line amount, or what throws when the line is
            // over the limit or over the funds.
            return order.Save();
        }

        [Fact]
        public void OrderedPartsAreReceivedIntoStockAgainstTheBudgetLine()
        {
            // The line is funded with 400.00 and has a 100.00 purchase limit, enough for the 11.80
            // order.
            var purchaseOrder = NewPurchaseOrder(400m, 100m);
            var lineID = purchaseOrder.NewPurchaseOrderAccount.PurchaseOrderAccountID;
            var order = NewOrder(purchaseOrder, 4m, 2.5m);

            // 4 x 2.50 + 1.00 shipping + 0.80 tax is encumbered on the budget line.
            order = Order.GetOrder(order.OrderID);
            // The order is read back so the line shows the part name and vendor part number as
            // stored; it must have exactly one line.
            var line = Assert.Single(order.OrderLineItemList);
            Assert.Equal("Brake pad", line.PartName);
            Assert.StartsWith("VP-", line.VendorPartNumber);
            Assert.Equal(4m, line.OrderQty);
            Assert.Equal(purchaseOrder.PurchaseOrderNumber, OrderInfo.GetInfo(order.OrderID).PurchaseOrderNumber);
            Assert.Equal(11.8m, PurchaseOrderAccount.Get(lineID).Encumbered);

            var invoice = Invoice.NewInvoice();
            invoice.VendorID = order.VendorID;
            invoice.PurchaseOrderID = order.PurchaseOrderID;
            invoice.InvoiceNumber = "INV-" + VendorTests.Code(8);
            invoice.InvoiceType = InvoiceType.Final.ToString();
            invoice.OrderReceiveStatusID = (int)OrderReceiveStatus.Open;
            // The invoice total equals the 11.80 ordered, so receiving the whole line covers it in
            // full.
            invoice.TotalAmount = 11.8m;
            invoice.InvoiceDate = DateTime.Today;
            invoice.ReceiveDate = DateTime.Today;
            // One packing slip is added, and the receipt is attached to it by its id after the
            // invoice is saved.
            invoice.AddPackingSlip("PS-" + VendorTests.Code(8), (int)OrderReceiveStatus.Open, DateTime.Today, "Dock 2");
            invoice = invoice.Save();
            var packingSlipID = Assert.Single(invoice.PackingSlipList).PackingSlipID;

            // Receives all 4 at 2.50 on this invoice and packing slip against the same budget
            // line, with the same shipping and tax amounts the order had.
            order.OrderLineItemList.AddReceiveLineItem(line.OrderLineItemID, invoice.InvoiceID, "All in", 4m, 2.5m, 1m, 0m, 0.8m, 0.8m,
                DateTime.Today, true, packingSlipID, lineID, null, 0m, null);
            // Saving the order with the receive line is what posts stock and moves the money.
            order = order.Save();

            // In stock, spent instead of encumbered, the order received and the invoice closed.
            var receipt = Assert.Single(Order.GetOrder(order.OrderID).OrderLineItemList.Single().ReceiveLineItemList);
            // The receipt's extended amount is 4 x 2.50 + 1.00 + 0.80 = 11.80, the same as was
            // encumbered.
            Assert.Equal(11.8m, receipt.Extended);
            Assert.Equal(packingSlipID, Assert.Single(ReceiveLineItemInfoList.GetInfoListByInvoiceID(invoice.InvoiceID)).PackingSlipID);
            // The part is new, so the FIFO available quantity is just the 4 received.
            Assert.Equal(4m, TransactionInfoList.GetAvailableQty(line.PartID, (int)CostingMethodType.FIFO));
            var budgetLine = PurchaseOrderAccount.Get(lineID);
            Assert.Equal(0m, budgetLine.Encumbered);
            Assert.Equal(11.8m, budgetLine.Expended);
            Assert.Equal((int)OrderDeliveryStatus.Received, Order.GetOrder(order.OrderID).OrderDeliveryStatusID);
            // Receiving the full amount closes the invoice, and the order's delivery status
            // becomes Received.
            Assert.Equal((int)OrderReceiveStatus.Closed, Invoice.GetInvoice(invoice.InvoiceID).OrderReceiveStatusID);

            // An order with anything received cannot be cancelled.
            var ex = Assert.Throws<DataPortalException>(() => Order.CancelOrder(order.OrderID));
            // Cancelling is refused with the part-order-cancel message.
            Assert.Equal(ExceptionResources.PartOrderCancel, ex.BusinessException.Message);
        }

        [Fact]
        public void VendorTotalsFollowItsOrdersAndReceipts()
        {
            // These totals are read per vendor, and the vendor is new with one purchase order, so
            // only this test's order counts.
            var purchaseOrder = NewPurchaseOrder(400m, 100m);
            var vendorID = purchaseOrder.VendorID;
            // The lambdas read the totals again on each call, so the same checks run before and
            // after receiving.
            Func<decimal> encumbered = () => FASTER.BusinessInfo.Vendor.PurchaseOrderAccountInfo.GetTotalEncumbered(vendorID);
            Func<decimal> expended = () => FASTER.BusinessInfo.Vendor.PurchaseOrderAccountInfo.GetTotalExpended(vendorID);
            var order = NewOrder(purchaseOrder, 4m, 2.5m);

            // Ordered: 11.80 held on the purchase order, nothing spent, 388.20 left.
            Assert.Equal(11.8m, encumbered());
            Assert.Equal(0m, expended());
            // Available is 400.00 funded minus 11.80 encumbered, which gives 388.20.
            Assert.Equal(388.2m, FASTER.BusinessInfo.Vendor.PurchaseOrderAccountInfo.GetTotalAvailable(vendorID, purchaseOrder.PurchaseOrderID));

            // Receiving moves the 11.80 without changing what is left.
            ReceiveOnInvoice(order, purchaseOrder.NewPurchaseOrderAccount.PurchaseOrderAccountID);

            // Received on the invoice: spent instead of held; the same 388.20 left, also on the
            // vendor's purchase order list. A purchase order not expiring within 30 days is not
            // counted among those about to expire.
            Assert.Equal(0m, encumbered());
            Assert.Equal(11.8m, expended());
            Assert.Equal(388.2m, FASTER.BusinessInfo.Vendor.PurchaseOrderAccountInfo.GetTotalAvailable(vendorID, false));
            Assert.Equal(0m, FASTER.BusinessInfo.Vendor.PurchaseOrderAccountInfo.GetTotalAvailable(vendorID, true));
            var vendor = FASTER.BusinessInfo.Vendor.VendorInfo.GetInfo(vendorID);
            // The vendor's purchase order list, searched by its name and code, must hold exactly
            // this one line.
            var line = Assert.Single(FASTER.BusinessInfo.Vendor.VendorsPOGetInfoList.GetVendorsPOInfoList(vendor.VendorName, vendor.VendorCode));
            Assert.Equal(11.8m, line.Expended);
            Assert.Equal(388.2m, line.AvailableAmount);
        }

        /// <summary>
        /// Receives the order's one line (4 at 2.50, tax 0.80) on a new final invoice, charged to
        /// the given purchase order line.
        /// </summary>
        private static void ReceiveOnInvoice(Order order, int purchaseOrderAccountID)
        {
            // The invoice is saved without a packing slip and without a total.
            var invoice = Invoice.NewInvoice();
            invoice.VendorID = order.VendorID;
            invoice.PurchaseOrderID = order.PurchaseOrderID;
            invoice.InvoiceNumber = "INV-" + VendorTests.Code(8);
            invoice.InvoiceType = InvoiceType.Final.ToString();
            invoice.OrderReceiveStatusID = (int)OrderReceiveStatus.Open;
            invoice.InvoiceDate = DateTime.Today;
            invoice = invoice.Save();
            // The order is read again so the line and its id come from the database before the
            // receipt is added.
            order = Order.GetOrder(order.OrderID);
            // The receipt is for 4 at 2.50 with 1.00 shipping and 0.80 tax, so it expends 11.80 on
            // the given line; it passes 0 and false where the packing-slip receipt passes a slip
            // id and true.
            order.OrderLineItemList.AddReceiveLineItem(order.OrderLineItemList.Single().OrderLineItemID, invoice.InvoiceID, null, 4m, 2.5m,
                1m, 0m, 0.8m, 0.8m, DateTime.Today, false, 0, purchaseOrderAccountID, null, 0m, null);
            order.Save();
        }

        [Fact]
        public void OrderSearchFindsTheOrderOfItsPurchaseOrder()
        {
            // The first purchase order and its order are the ones the search should find.
            var purchaseOrder = NewPurchaseOrder(400m, 100m);
            var order = NewOrder(purchaseOrder, 4m, 2.5m);
            // A second purchase order under another random number gives an order that the search
            // should leave out.
            NewOrder(NewPurchaseOrder(400m, 100m), 4m, 2.5m);

            // A part of the purchase order's number, ordered into the MSR storeroom.
            var found = PartOrderSearchInfoList.GetInfoList(new PartOrderSearchCriteria(0, purchaseOrder.PurchaseOrderNumber.Substring(2, 6), string.Empty, 0, 0,
                false, "Storeroom", "MSR", null, null));
            // Six characters from the middle of the ten-character number find just the one order,
            // with its payment type and purchase order number.
            var line = Assert.Single(found);
            Assert.Equal(order.OrderID, line.OrderID);
            Assert.Equal("Purchase Order", line.PaymentType);
            Assert.Equal(purchaseOrder.PurchaseOrderNumber, line.POCardNumber);
        }

        /// <summary>The order's line received in full on a new invoice of its purchase order with one packing slip.</summary>
        private static void ReceiveOnPackingSlip(Order order, string packingSlipNumber)
        {
            var invoice = Invoice.NewInvoice();
            invoice.VendorID = order.VendorID;
            invoice.PurchaseOrderID = order.PurchaseOrderID;
            invoice.InvoiceNumber = "INV-" + VendorTests.Code(8);
            invoice.InvoiceType = InvoiceType.Final.ToString();
            invoice.OrderReceiveStatusID = (int)OrderReceiveStatus.Open;
            invoice.InvoiceDate = DateTime.Today;
            invoice.AddPackingSlip(packingSlipNumber, (int)OrderReceiveStatus.Open, DateTime.Today, "Dock 2");
            // The invoice is saved first, so its packing slip has the id that the receipt needs.
            invoice = invoice.Save();
            order = Order.GetOrder(order.OrderID);
            var line = order.OrderLineItemList.Single();
            // The whole ordered quantity is received against the order's own budget line and the
            // invoice's single packing slip.
            order.OrderLineItemList.AddReceiveLineItem(line.OrderLineItemID, invoice.InvoiceID, null, line.OrderQty, 2.5m, 1m, 0m, 0.8m, 0.8m,
                DateTime.Today, true, invoice.PackingSlipList.Single().PackingSlipID, order.PurchaseOrderAccountID, null, 0m, null);
            order.Save();
        }

        [Fact]
        public void ReceiveSearchFindsTheReceiptOfItsPackingSlip()
        {
            // Two orders on one purchase order, each received on its own packing slip.
            var purchaseOrder = NewPurchaseOrder(400m, 100m);
            // Two random slip numbers are used, one for each order.
            var packingSlips = new[] { "PS-" + VendorTests.Code(8), "PS-" + VendorTests.Code(8) };
            foreach (string packingSlip in packingSlips)
            {
                // Each order is placed and received in turn, so the purchase order ends with two
                // receipts.
                ReceiveOnPackingSlip(NewOrder(purchaseOrder, 4m, 2.5m), packingSlip);
            }

            // Searching the vendor by the first packing slip must give only that slip's receipt of
            // 4, not the receipt on the second slip.
            var found = PartReceiveSearchInfoList.GetInfoList(new PartReceiveSearchCriteria(purchaseOrder.VendorID, 0, string.Empty, string.Empty, 0,
                string.Empty, 0, true, "Packing Slip", packingSlips[0], null, null));
            var receipt = Assert.Single(found);
            Assert.Equal(packingSlips[0], receipt.PackingSlipNumber);
            Assert.Equal(purchaseOrder.PurchaseOrderNumber, receipt.PurchaseOrderNumber);
            Assert.Equal(4m, receipt.ReceiveQty);
        }

        [Fact]
        public void ReceiptChargeEditedAfterItsInsertPostsOnlyTheChange()
        {
            var purchaseOrder = NewPurchaseOrder(400m, 100m);
            var lineID = purchaseOrder.NewPurchaseOrderAccount.PurchaseOrderAccountID;
            var order = NewOrder(purchaseOrder, 4m, 2.5m);
            // The 11.80 for the parts is already expended before the charge is added.
            ReceiveOnInvoice(order, lineID);
            var receipt = Order.GetOrder(order.OrderID).OrderLineItemList.Single().ReceiveLineItemList.Single();

            // A charge of 4 x 0.50 on the receipt, raised to 4 x 0.75 on the same object.
            var charge = ReceiveOtherCharge.NewReceiveOtherCharge2();
            // The charge hangs on the existing receipt line and has a quantity of 4.
            charge.ReceiveLineItemID = receipt.ReceiveLineItemID;
            charge.OtherChargeTypeID = 1;
            charge.ReceiveQty = 4m;
            charge.UnitPrice = 0.5m;
            // Editing after the first save must use the object that Save returned.
            charge = charge.Save();
            charge.UnitPrice = 0.75m;
            // The charge ends at 4 x 0.75 = 3.00. A total that also kept the first 2.00 would read
            // 16.80, not 14.80.
            charge.Save();

            // 11.80 for the parts and 3.00 for the charge.
            Assert.Equal(14.8m, PurchaseOrderAccount.Get(lineID).Expended);
        }

        [Fact]
        public void CancellingAnOrderReleasesItsEncumbrance()
        {
            var purchaseOrder = NewPurchaseOrder(400m, 100m);
            // Two at 10.00 with 1.00 shipping and 0.80 tax encumber 21.80.
            var order = NewOrder(purchaseOrder, 2m, 10m);
            Assert.Equal(21.8m, PurchaseOrderAccount.Get(purchaseOrder.NewPurchaseOrderAccount.PurchaseOrderAccountID).Encumbered);

            // Nothing has been received, so the cancel goes through and the order is gone.
            Order.CancelOrder(order.OrderID);
            Assert.False(Order.OrderIsExists(order.OrderID));
            // The cancel releases the whole 21.80, leaving nothing encumbered.
            Assert.Equal(0m, PurchaseOrderAccount.Get(purchaseOrder.NewPurchaseOrderAccount.PurchaseOrderAccountID).Encumbered);
        }

        [Fact]
        public void NewOrderCanBeSavedAgain()
        {
            var order = NewOrder(NewPurchaseOrder(400m, 100m), 4m, 2.5m);
            order.DeliveryDate = DateTime.Today.AddDays(9);
            // Each save is made on the returned object, and the second save must not fail on a
            // stale copy.
            order = order.Save();
            order.DeliveryDate = DateTime.Today.AddDays(10);
            order.Save();
            // Reading back shows the date from the second save.
            Assert.Equal(DateTime.Today.AddDays(10), Order.GetOrder(order.OrderID).DeliveryDate);
        }

        [Fact]
        public void OrderOtherChargeSavedAgainIsEncumberedOnce()
        {
            var purchaseOrder = NewPurchaseOrder(400m, 100m);
            // The order is read back so the line has its database id before a charge is added to
            // it.
            var order = Order.GetOrder(NewOrder(purchaseOrder, 4m, 2.5m).OrderID);
            order.OrderLineItemList.Single().AddOrderOtherCharge(1, 5m, 0m, 0m, 4m);
            // The order is read again after the save, so the charge is edited on a loaded copy.
            order = Order.GetOrder(order.Save().OrderID);
            // Raised twice on the same order, to 4 x 7.00: 11.80 for the line and 28.00 for the charge.
            var charge = order.OrderLineItemList.Single().OrderOtherChargeList.Single();
            charge.UnitPrice = 6m;
            // The first raise saves, and its returned order is kept.
            order = order.Save();
            charge.UnitPrice = 7m;
            // The second raise changes the same charge object, which is still held from before the
            // first raise.
            order.Save();
            // 11.80 + 28.00 = 39.80; a charge posted again at each save would give more than that.
            Assert.Equal(39.8m, PurchaseOrderAccount.Get(purchaseOrder.NewPurchaseOrderAccount.PurchaseOrderAccountID).Encumbered);
        }

        [Theory]
        [InlineData(100, 50, "PurchaseOrderAmountExceedsMaxPurchaseLimit")]
        [InlineData(400, 200, "POInsufficientFunds")]
        public void OrderLineBeyondItsBudgetLineIsRefused(int maxPurchaseLimit, int orderQty, string message)
        {
            // 2.50 a unit: 125.00 is over a 100.00 limit; 500.00 is over the 400.00 funded.
            var purchaseOrder = NewPurchaseOrder(400m, maxPurchaseLimit);
            // Saving the order throws, and the expected message is looked up by the resource key
            // given in the test row.
            var ex = Assert.Throws<DataPortalException>(() => NewOrder(purchaseOrder, orderQty, 2.5m));
            Assert.Equal(StringResources.ResourceManager.GetString(message), ex.BusinessException.Message);
            // No order was left on the purchase order, and nothing was encumbered, so the refusal
            // leaves no partial state.
            Assert.Empty(OrderInfoList.GetInfoList(purchaseOrder.VendorID, purchaseOrder.PurchaseOrderID, null));
            Assert.Equal(0m, PurchaseOrderAccount.Get(purchaseOrder.NewPurchaseOrderAccount.PurchaseOrderAccountID).Encumbered);
        }

        [Fact]
        public void DuplicateInvoiceNumberOfAVendorIsRefused()
        {
            var vendorID = VendorTests.NewVendor().VendorID;
            // Both invoices use one number for one vendor.
            var number = "INV-" + VendorTests.Code(8);
            Func<Invoice> newInvoice = () =>
            {
                var invoice = Invoice.NewInvoice();
                invoice.VendorID = vendorID;
                invoice.InvoiceNumber = number;
                invoice.InvoiceType = InvoiceType.Final.ToString();
                invoice.OrderReceiveStatusID = (int)OrderReceiveStatus.Open;
                invoice.InvoiceDate = DateTime.Today;
                return invoice.Save();
            };
            // The first invoice saves and reads back with that number.
            Assert.Equal(number, Invoice.GetInvoice(newInvoice().InvoiceID).InvoiceNumber);
            // The second invoice with the same vendor and number is refused as existing.
            var ex = Assert.Throws<DataPortalException>(() => newInvoice());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        /// <summary>A non-stock part bought on the purchase order's budget line, as the non-stock purchase screen fills it.</summary>
        private static NonStockPart NewNonStockPart(VendorPurchaseOrder purchaseOrder, string partNumber)
        {
            // One save of this object creates the part, the order, the invoice and the receipt, as
            // the test after it checks.
            var nonStock = NonStockPart.NewNonStockPart();
            nonStock.PartNumber = partNumber;
            nonStock.Storeroom = "MSR";
            nonStock.PartName = "Wiper blade";
            nonStock.PartTypeID = 1;
            nonStock.VendorID = purchaseOrder.VendorID;
            nonStock.PurchaseOrderID = purchaseOrder.PurchaseOrderID;
            nonStock.PurchaseOrderAccountID = purchaseOrder.NewPurchaseOrderAccount.PurchaseOrderAccountID;
            nonStock.ShippingLocationID = 1;
            nonStock.Qty = 2m;
            nonStock.UnitPrice = 7.5m;
            nonStock.Shipping = 1m;
            nonStock.InvoiceNumber = "INV-" + VendorTests.Code(8);
            nonStock.InvoiceDate = DateTime.Today;
            // The invoice total is 2 x 7.50 + 1.00 = 16.00, so it equals the amount bought.
            nonStock.InvoiceTotal = 16m;
            return nonStock.Save();
        }

        [Fact]
        public void NonStockPartIsOrderedInvoicedAndReceivedInOneStep()
        {
            var purchaseOrder = NewPurchaseOrder(400m, 100m);
            // A fresh part number under the NS- prefix keeps the part new.
            var nonStock = NewNonStockPart(purchaseOrder, "NS-" + VendorTests.Code(8));

            // A non-stock part in EACH, on an order of the purchase order with its line received.
            var part = PartInfo.GetInfo(nonStock.PartNumber, "MSR");
            // The part is found by its number in the MSR storeroom and carries the non-stock type.
            Assert.Equal(nonStock.PartID, part.PartID);
            Assert.Equal((int)PartStockType.NonStock, part.PartStockTypeID);
            // Exactly one order was made on the purchase order, with one line for this part.
            var orderInfo = Assert.Single(OrderInfoList.GetInfoList(purchaseOrder.VendorID, purchaseOrder.PurchaseOrderID));
            var line = Assert.Single(Order.GetOrder(orderInfo.OrderID).OrderLineItemList);
            Assert.Equal(nonStock.PartID, line.PartID);
            // The line was already received, 2 at once, on one receipt.
            var receipt = Assert.Single(line.ReceiveLineItemList);
            Assert.Equal(2m, receipt.ReceiveQty);

            // 2 x 7.50 + 1.00 shipping matches the invoice total: spent on the budget line, the invoice closed.
            var budgetLine = PurchaseOrderAccount.Get(purchaseOrder.NewPurchaseOrderAccount.PurchaseOrderAccountID);
            // All 16.00 is expended and none is left encumbered.
            Assert.Equal(0m, budgetLine.Encumbered);
            Assert.Equal(16m, budgetLine.Expended);
            Assert.Equal((int)OrderReceiveStatus.Closed, Invoice.GetInvoice(receipt.InvoiceID).OrderReceiveStatusID);
        }

        [Fact]
        public void NonStockPartUnderAnExistingNumberIsRefusedWithNothingBought()
        {
            var purchaseOrder = NewPurchaseOrder(400m, 100m);
            // The part number comes from a non-stock part bought on another purchase order, so it
            // already exists.
            var number = NewNonStockPart(NewPurchaseOrder(400m, 100m), "NS-" + VendorTests.Code(8)).PartNumber;

            // Buying it again on the first purchase order is refused as existing.
            var ex = Assert.Throws<DataPortalException>(() => NewNonStockPart(purchaseOrder, number));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
            // Nothing of the refused purchase was kept: no order and no amount expended on this
            // purchase order.
            Assert.Empty(OrderInfoList.GetInfoList(purchaseOrder.VendorID, purchaseOrder.PurchaseOrderID, null));
            Assert.Equal(0m, PurchaseOrderAccount.Get(purchaseOrder.NewPurchaseOrderAccount.PurchaseOrderAccountID).Expended);
        }
    }
}
