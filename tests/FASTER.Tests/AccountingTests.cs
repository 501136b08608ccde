/*
 * Integration tests of the accounting business objects against the loaded database. Tests build
 * rows through the private factories here or inline, then read them back through info objects and
 * lists. Each factory sets the minimum fields and returns the saved object, whose generated IDs
 * later steps use. Database refusals are checked by catching DataPortalException and comparing its
 * BusinessException message with a resource string; broken object rules surface as
 * ValidationException and missing rights as SecurityException. The Database collection keeps these
 * tests from running in parallel with the other tests of that collection, so counts and newest-row
 * reads are not disturbed by them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Business.Accounting;
using FASTER.Business.Helper;
using FASTER.BusinessInfo.Accounting;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Accounting: accounts with their budgets and amendments, activities with their
    /// charges, credit cards with their budget lines, billing types and statement runs, against
    /// the loaded database (db/start).
    /// Each test makes its own rows under fresh account numbers, card holders and organizations.
    /// </summary>
    [Collection("Database")]
    public class AccountingTests
    {
        /// <summary>
        /// Budget year ID used for every budget made here. Since one budget per account and year is
        /// allowed, a second NewBudget call for the same account is refused, which
        /// DuplicatesAreRefused relies on.
        /// </summary>
        private const int BudgetYear2024 = 1;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts signed in as admin, even
        /// after a test that signed in without rights. BeginFiscalMonthIsKeptInItsHistory expects
        /// the user name admin from this.
        /// </summary>
        public AccountingTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        /// <summary>
        /// Saves an active account of type 1 in organization MN. The returned object carries the
        /// database AccountID, so callers use it rather than the unsaved one.
        /// </summary>
        private static Account NewAccount()
        {
            var account = Account.NewAccount();
            account.Number = "ACC-" + Code(10);
            account.Name = "Account " + Code(6);
            account.Organization = "MN";
            account.AccountTypeID = 1;
            account.AccountStatusID = (int)AccountStatus.A;
            return account.Save();
        }

        /// <summary>
        /// Saves an active budget of the given amount for the account under the shared budget year.
        /// The 1000 passed by most callers is the figure the funds and search checks compute
        /// against.
        /// </summary>
        private static Budget NewBudget(int accountID, decimal amount)
        {
            var budget = Budget.NewBudget();
            budget.AccountID = accountID;
            budget.BudgetYearID = BudgetYear2024;
            budget.BudgetStatus = "A";
            budget.BudgetAmount = amount;
            return budget.Save();
        }

        /// <summary>
        /// Saves a type 1 card with last four digits 4242. Type and digits are fixed, so the holder
        /// name is what keeps two calls from being refused as the same card.
        /// </summary>
        private static CreditCard NewCard()
        {
            var card = CreditCard.NewCreditCard();
            card.CreditCardTypeID = 1;
            card.CardHolderName = "Holder " + Code(8);
            card.LastFourDigits = "4242";
            card.ExpirationDate = new DateTime(2030, 1, 31);
            return card.Save();
        }

        /// <summary>
        /// Saves a budget line for the card with a 500 purchase limit, marked as the card's
        /// default. A later default line on the same card is expected to clear the flag on earlier
        /// ones, as the first test checks.
        /// </summary>
        private static CreditCardAccount NewCardLine(int creditCardID, int budgetID)
        {
            var line = CreditCardAccount.NewCreditCardAccount();
            line.CreditCardID = creditCardID;
            line.BudgetID = budgetID;
            line.MaxPurchaseLimit = 500m;
            line.IsDefault = true;
            return line.Save();
        }

        /// <summary>
        /// Saves an activity of activity type 1 with two elements. Its new three-character
        /// organization keeps it apart from other activities of the same type.
        /// </summary>
        private static Active NewActivity()
        {
            var active = Active.NewActive();
            active.AccountActivityID = 1;
            active.Organization = Code(3);
            active.AccountSeparatorID = 1;
            active.NumberOfElements = 2;
            return active.Save();
        }

        /// <summary>
        /// Saves a level 0 charge on the activity. A second one on the same activity is refused, so
        /// each test calls this once per activity.
        /// </summary>
        private static Charge NewCharge(int activeID)
        {
            var charge = Charge.NewCharge();
            charge.ActiveID = activeID;
            charge.LevelID = 0;
            return charge.Save();
        }

        [Fact]
        public void AccountBudgetAndCardGiveBackWhatWasPutIn()
        {
            var account = NewAccount();
            // Looked up by number rather than ID, so this also shows the number was stored as it
            // was set.
            var info = AccountInfo.GetInfo(account.Number);
            Assert.Equal(account.AccountID, info.AccountID);
            Assert.Equal(account.Name, info.Name);

            // An amendment is posted to its budget's amended amount.
            var budget = NewBudget(account.AccountID, 1000m);
            // The 250 amendment leaves BudgetAmount at 1000 and shows up only in AmendedAmount.
            var amendment = BudgetAmendment.NewBudgetAmendMent();
            amendment.BudgetID = budget.BudgetID;
            amendment.BudgetAmendmentAmount = 250m;
            amendment.Comment = "Mid-year";
            amendment.Save();
            var budgetInfo = BudgetInfo.GetInfo(budget.BudgetID);
            Assert.Equal(1000m, budgetInfo.BudgetAmount);
            Assert.Equal(250m, budgetInfo.AmendedAmount);
            Assert.Contains(BudgetAmendmentInfoList.GetInfoList(budget.BudgetID), a => a.BudgetAmendmentAmount == 250m);

            // A card's budget line shows the budget's account; one default line per card.
            var card = NewCard();
            Assert.Equal(card.CardHolderName, CreditCard.GetCreditCard(card.CreditCardID).CardHolderName);
            var first = NewCardLine(card.CreditCardID, budget.BudgetID);
            // The second line goes on a budget of another account, so the card then has two lines
            // on two accounts.
            var second = NewCardLine(card.CreditCardID, NewBudget(NewAccount().AccountID, 10m).BudgetID);
            var lines = CreditCardAccountInfoList.GetInfoList(card.CreditCardID);
            Assert.Equal(2, lines.Count);
            // The first line is expected to have lost its default flag once the second default
            // line was saved, leaving one default per card. Its AccountNumber comes from the
            // budget's account.
            Assert.Contains(lines, l => l.CreditCardAccountID == first.CreditCardAccountID && l.AccountNumber == account.Number && !l.IsDefault);
            Assert.Contains(lines, l => l.CreditCardAccountID == second.CreditCardAccountID && l.IsDefault);

            // A charge of an activity comes back in the activity's charge list.
            var active = NewActivity();
            var charge = NewCharge(active.ActiveID);
            Assert.Contains(ChargeList.GetChargeList(active.ActiveID), c => c.ChargeID == charge.ChargeID);
        }

        [Fact]
        public void AdvancedSearchFindsAccountsByPartOfNumberAndComment()
        {
            // Both accounts share this number as prefix, with 0 and 1 appended from Select's
            // index, so one partial search can find both.
            string number = "ACC-" + Code(10);
            var budgets = new[] { "Fuel", "Parts" }.Select((comment, i) =>
            {
                var account = Account.NewAccount();
                account.Number = number + i;
                account.Name = "Account " + Code(6);
                account.Organization = "MN";
                account.AccountTypeID = 1;
                account.AccountStatusID = (int)AccountStatus.A;
                account.Comment = comment + " purchases";
                return NewBudget(account.Save().AccountID, 1000m);
            }).ToArray();
            // Records 150 of expenditure against the first budget only, written straight to the
            // table.
            Scalar("INSERT INTO accounting.BudgetExpenditure (BudgetID, Amount) VALUES (@p_0, 150)", budgets[0].BudgetID);

            // Searching by the number without its first two characters still finds both accounts,
            // so the number is matched on a part of it.
            var found = AccountSearchInfoList.GetAdvancedResultsInfoList(new AccountSearchCriteria(number.Substring(2), false, 0, 0, "MN", "", ""));
            // Sequence equality also checks order: the Fuel account must come before the Parts
            // account.
            Assert.Equal(budgets.Select(b => b.AccountID), found.Select(a => a.AccountID));
            Assert.Equal(150m, found[0].ExpendedAmount);
            // The 150 expended does not lower the unencumbered amount, which stays at the budget's
            // 1000.
            Assert.Equal(1000m, found[0].UnEncumberedAmount);
            // A comment search on a piece cut from the middle of the words matches Fuel purchases
            // and not Parts purchases.
            Assert.Equal(budgets[0].AccountID, Assert.Single(AccountSearchInfoList.GetAdvancedResultsInfoList(new AccountSearchCriteria(number, false, 0, 0, "", "Comments", "uel purch"))).AccountID);
            // The full number of the second account, with the other criteria set, returns that
            // account alone.
            Assert.Equal(budgets[1].AccountID, Assert.Single(AccountSearchInfoList.GetAdvancedResultsInfoList(new AccountSearchCriteria(number + 1, true, 1, 1, "MN", "", ""))).AccountID);
        }

        [Fact]
        public void AccountSearchInfoIsFoundByItsID()
        {
            var account = NewAccount();
            // The search info is fetched by account ID, and its AccountNumber holds the account's
            // Number.
            Assert.Equal(account.Number, AccountSearchInfo.GetInfo(account.AccountID).AccountNumber);
        }

        [Fact]
        public void DuplicatesAreRefused()
        {
            var account = NewAccount();
            // Only the number is copied; the different name does not stop the refusal.
            var sameNumber = Account.NewAccount();
            sameNumber.Number = account.Number;
            sameNumber.Name = "Other " + Code(6);
            // The data portal wraps the server-side exception, so the message is read from
            // BusinessException rather than from the outer exception.
            var ex = Assert.Throws<DataPortalException>(() => sameNumber.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // One budget per account and year.
            NewBudget(account.AccountID, 100m);
            // Same account and same budget year with a different amount is still refused.
            ex = Assert.Throws<DataPortalException>(() => NewBudget(account.AccountID, 200m));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // A card of the same type, holder and last four digits.
            var card = NewCard();
            var sameCard = CreditCard.NewCreditCard();
            sameCard.CreditCardTypeID = card.CreditCardTypeID;
            sameCard.CardHolderName = card.CardHolderName;
            sameCard.LastFourDigits = card.LastFourDigits;
            // A different expiry date does not make it a different card.
            sameCard.ExpirationDate = new DateTime(2031, 1, 31);
            ex = Assert.Throws<DataPortalException>(() => sameCard.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // One activity per organization and activity type, one level-wide charge per activity.
            var active = NewActivity();
            var sameActivity = Active.NewActive();
            sameActivity.AccountActivityID = active.AccountActivityID;
            sameActivity.Organization = active.Organization;
            sameActivity.AccountSeparatorID = 1;
            // A different element count does not make it a different activity. This refusal has
            // its own message rather than EntityExist.
            sameActivity.NumberOfElements = 1;
            ex = Assert.Throws<DataPortalException>(() => sameActivity.Save());
            Assert.Equal(StringResources.ActivityTypeAndOrganizationAlreadyExist, ex.BusinessException.Message);

            NewCharge(active.ActiveID);
            // The second level 0 charge on the same activity is refused.
            ex = Assert.Throws<DataPortalException>(() => NewCharge(active.ActiveID));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void EditOfAStaleAccountIsRefused()
        {
            var saved = NewAccount();
            // Both copies read the same version before either is saved.
            var first = Account.Get(saved.AccountID);
            var second = Account.Get(saved.AccountID);
            first.Comment = "Changed first";
            first.Save();

            second.Comment = "Changed second";
            // The second copy was read before the first save, so its save is refused, with the
            // entity name Account filled into the message.
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "Account"), ex.BusinessException.Message);
            // Read afresh, the stored comment is still the first copy's, so the refused save
            // changed nothing.
            Assert.Equal("Changed first", AccountInfo.GetInfo(saved.AccountID).Comment);
        }

        [Fact]
        public void ElementTypeEditedAtAnEmptyPositionIsAdded()
        {
            var active = Active.Get(NewActivity().ActiveID);
            // Position 1 is empty on this new two-element activity, so the call is expected to add
            // an element rather than change one.
            active.AddOrUpdateActiveElement(1, 1, false, true);
            active.Save();

            var element = Assert.Single(Active.Get(active.ActiveID).ActiveElementList);
            Assert.Equal(1, element.Position);
            Assert.Equal(1, element.AccountElementTypeID);
        }

        [Fact]
        public void EditOfAStaleChargeElementIsRefused()
        {
            var active = Active.NewActive();
            active.AccountActivityID = 1;
            active.Organization = Code(3);
            active.AccountSeparatorID = 1;
            active.NumberOfElements = 1;
            // One element is added before the activity is saved, so the charge percent made below
            // gets exactly one charge element, which Assert.Single checks.
            active.ActiveElementList.Add(1, 1);
            var percent = ChargePercent.NewChargePercent();
            percent.ChargeID = NewCharge(active.Save().ActiveID).ChargeID;
            percent.PercentOfCharge = 50m;
            percent.Save();
            int elementID = Assert.Single(percent.ChargeElementList).ChargeElementID;

            // Two copies of the same charge element are read before either save, so the second
            // becomes stale once the first is saved.
            var first = ChargeElement.Get(percent.ChargePercentID, elementID);
            var second = ChargeElement.Get(percent.ChargePercentID, elementID);
            first.StaticText = "Changed first";
            first.Save();
            second.StaticText = "Changed second";
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "ChargeElement"), ex.BusinessException.Message);
            Assert.Equal("Changed first", ChargeElement.Get(percent.ChargePercentID, elementID).StaticText);
        }

        [Fact]
        public void CardLineBeyondTheBudgetIsRefused()
        {
            var budget = NewBudget(NewAccount().AccountID, 1000m);
            var line = CreditCardAccount.Get(NewCardLine(NewCard().CreditCardID, budget.BudgetID).CreditCardAccountID);

            // 1000 available; raising the encumbered amount from 100 to 1200 needs 1100.
            line.OldEncumbered = 100m;
            line.Encumbered = 1200m;
            // The refused line object is not reused; the next step reads the line afresh before
            // setting new amounts.
            var ex = Assert.Throws<DataPortalException>(() => line.Save());
            Assert.Equal(StringResources.CreditCardInsufficientAvailableFunds, ex.BusinessException.Message);

            // Within the budget the line is saved and the cost is encumbered on the budget.
            line = CreditCardAccount.Get(line.CreditCardAccountID);
            line.OldEncumbered = 100m;
            // Worked numbers: 600 - 100 = 500 more is needed, within the 1000 available, so this
            // save goes through.
            line.Encumbered = 600m;
            line.LineItemCost = 500m;
            line.Save();
            Assert.Equal(600m, CreditCardAccount.Get(line.CreditCardAccountID).Encumbered);
            // The budget's encumbrances equal the line item cost of 500, not the line's encumbered
            // total of 600.
            Assert.Equal(500m, BudgetInfo.GetInfo(budget.BudgetID).EncumbrancesAmount);
        }

        [Fact]
        public void AdjustmentIsKeptAndItsReasonRequired()
        {
            var adjustment = Adjustment.NewAdjustment();
            adjustment.Organization = Code(3);
            adjustment.AccountChargeTypeID = 1;
            adjustment.AdjustmentDocumentID = 1;
            adjustment.DepartmentID = 1;
            adjustment.Reason = "Credit for " + Code(6);
            adjustment.Amount = -42.5m;
            // Rebinding to the saved object gives the generated AdjustmentID used by the reads
            // below.
            adjustment = adjustment.Save();

            var saved = Adjustment.GetAdjustmentByID(adjustment.AdjustmentID);
            Assert.Equal(adjustment.Reason, saved.Reason);
            Assert.Equal(-42.5m, saved.Amount);
            saved.Amount = -40m;
            saved.Save();
            Assert.Equal(-40m, Adjustment.GetAdjustmentByID(adjustment.AdjustmentID).Amount);

            var noReason = Adjustment.GetAdjustmentByID(adjustment.AdjustmentID);
            noReason.Reason = string.Empty;
            // The empty reason breaks a rule on the object itself, so CSLA's Save throws
            // ValidationException instead of a DataPortalException.
            var ex = Assert.Throws<ValidationException>(() => noReason.Save());
            Assert.Contains("Reason required", ex.Message);
        }

        [Fact]
        public void CardInUseCannotBeDeleted()
        {
            var card = NewCard();
            // The card's budget line refers to the card, so deleting the card must be refused by
            // the database's foreign key.
            NewCardLine(card.CreditCardID, NewBudget(NewAccount().AccountID, 10m).BudgetID);

            var inUse = CreditCard.GetCreditCard(card.CreditCardID);
            // Delete only marks the object for deletion; the refusal comes at Save.
            inUse.Delete();
            var ex = Assert.Throws<DataPortalException>(() => inUse.Save());
            Assert.Equal(ExceptionResources.DatabaseForeignKeyError, ex.BusinessException.Message);

            var unused = CreditCard.GetCreditCard(NewCard().CreditCardID);
            unused.Delete();
            unused.Save();
            // A card with no lines is removed and no longer listed.
            Assert.DoesNotContain(CreditCardInfoList.GetInfoList(), c => c.CreditCardID == unused.CreditCardID);
        }

        [Fact]
        public void CardVendorLinkMovedToAnotherVendorIsStored()
        {
            var card = NewCard();
            var links = CreditCardVendorList.GetList(card.CreditCardID);
            links.AddCreditCardVendorItem(VendorTests.NewVendor().VendorID, card.CreditCardID, false);
            links.Save();

            int otherVendorID = VendorTests.NewVendor().VendorID;
            var edited = CreditCardVendorList.GetList(card.CreditCardID);
            // The one link is moved to a second vendor.
            edited.Single().VendorID = otherVendorID;
            // The returned list is kept because the later save below works on it and must carry
            // the state from this save.
            edited = edited.Save();
            Assert.Equal(otherVendorID, CreditCardVendorList.GetList(card.CreditCardID).Single().VendorID);

            // The same list saved again after the move is not taken for a stale or duplicate link.
            edited.Single().IsObsolete = true;
            edited.Save();
            // The flag set on that second save is stored on the single link.
            Assert.True(CreditCardVendorList.GetList(card.CreditCardID).Single().IsObsolete);
        }

        [Fact]
        public void AdjustmentIsNotChangedWithoutTheAdjustmentRight()
        {
            // Read while still signed in as admin; only the save comes after the rights are
            // dropped.
            var adjustment = Adjustment.GetAdjustmentByID(NewAdjustment(-5m).AdjustmentID);
            TestConfiguration.SignInWithoutRights();
            adjustment.Amount = -50m;
            // Thrown directly rather than wrapped in DataPortalException, with the type name
            // Adjustment filled into the message.
            var refused = Assert.Throws<System.Security.SecurityException>(() => adjustment.Save());
            Assert.Equal(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Adjustment"), refused.Message);
        }

        /// <summary>
        /// Saves an adjustment of the given amount under a new organization, in department 1 unless
        /// another is passed. The billing tests then find it in their time window.
        /// </summary>
        private static Adjustment NewAdjustment(decimal amount, int departmentID = 1)
        {
            var adjustment = Adjustment.NewAdjustment();
            adjustment.Organization = Code(3);
            adjustment.AccountChargeTypeID = 1;
            adjustment.AdjustmentDocumentID = 1;
            adjustment.DepartmentID = departmentID;
            adjustment.Reason = "Billed " + Code(6);
            adjustment.Amount = amount;
            return adjustment.Save();
        }

        [Fact]
        public void BillingTypeIsKeptOncePerOrganization()
        {
            var organization = Code(3);
            // Charge type 1 is expected to read back with the description Expense.
            BusinessHelper.AddOrganizationAndBillingType(1, organization, "Fuel");
            var info = BillingInfo.GetInfo(organization, "Fuel");
            Assert.Equal(1, info.AccountChargeTypeID);
            Assert.Equal("Expense", info.ChargeTypeDesc);

            // A different charge type under the same organization and billing name is refused.
            var ex = Assert.Throws<DataPortalException>(() => BusinessHelper.AddOrganizationAndBillingType(2, organization, "Fuel"));
            Assert.Equal(StringResources.BillingTypeAlreadyExistForOrganization, ex.BusinessException.Message);

            // Another type is added; the organization-wide add refuses an organization that has billing.
            BusinessHelper.AddOrganizationAndBillingType(2, organization, "Maintenance");
            Assert.Equal(2, BillingInfoList.GetInfoList(organization).Count);
            // With null as first argument the call is refused with EntityExist, since this
            // organization already has billing types.
            ex = Assert.Throws<DataPortalException>(() => BusinessHelper.AddOrganizationAndBillingType(null, 1, organization));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void BillingRunBillsTheAdjustmentsOfItsRange()
        {
            var adjustment = NewAdjustment(-12.5m);
            var process = ProcessBilling.NewProcessBilling();
            Assert.Equal(StringResources.Billing, process.StatementType);
            // A two-minute window around now, so the adjustment just saved falls inside it.
            process.ProcessStartDate = DateTime.Now.AddMinutes(-1);
            process.ProcessEndDate = DateTime.Now.AddMinutes(1);
            // Process returns the new statement's ID, which the adjustment is expected to carry
            // once billed.
            var statementID = process.Process("WebApi");

            var billed = Adjustment.GetAdjustmentByID(adjustment.AdjustmentID);
            Assert.True(billed.IsBilled);
            Assert.Equal(statementID, billed.StatementID);
            var statement = StatementInfo.GetInfo(statementID);
            // The test asks for at least one line rather than exactly one, so it does not depend
            // on other adjustments in the window.
            Assert.True(statement.TotalLineItems >= 1);
            Assert.Contains(StatementInfoList.GetInfoList(StringResources.Billing), s => s.StatementID == statementID);

            // The billing rule accepts the statement; taking it back unbills the adjustment.
            process.CheckBusinessRules("WebApiBillingRule");
            // Pointing the rule check at this statement, which has line items, must leave the
            // object valid.
            process.StatementID = statementID;
            process.CheckAllRules();
            Assert.True(process.IsValid);
            // Deleting the statement is expected to clear IsBilled on its adjustment.
            BusinessHelper.DeleteStatement(statementID);
            Assert.False(Adjustment.GetAdjustmentByID(adjustment.AdjustmentID).IsBilled);
        }

        [Fact]
        public void StatementRunsAreChecked()
        {
            // A range that ends before it starts is refused before anything runs.
            var process = ProcessBilling.NewProcessBilling();
            process.ProcessStartDate = DateTime.Now;
            process.ProcessEndDate = DateTime.Now.AddDays(-1);
            // The end date is a day before the start, so Process throws from the rule check.
            var ex = Assert.Throws<ValidationException>(() => process.Process("WebApi"));
            Assert.Contains("Process End Date must be greater than or equal to Process Start Date", ex.Message);

            // A statement needs its type.
            var statement = ProcessStatement.NewProcessStatement();
            statement.ProcessStartDate = new DateTime(2001, 1, 1);
            statement.ProcessEndDate = new DateTime(2001, 1, 2);
            // StatementType is still unset here, so the rule check throws.
            Assert.Throws<ValidationException>(() => statement.Process());

            // A run over a range with nothing to bill makes an empty statement, which the billing rule fails.
            statement.StatementType = StringResources.Billing;
            // Process returns the saved statement, whose ID is used below. The 2001 range has
            // nothing to bill, so its total is 0.
            statement = statement.Process();
            Assert.Equal(0, StatementInfo.GetInfo(statement.StatementID).TotalLineItems);
            process = ProcessBilling.NewProcessBilling();
            process.CheckBusinessRules("WebApiBillingRule");
            // The rule is run for both the empty statement and ID 0, and each must give the
            // BillingProcessFail broken rule.
            foreach (var statementID in new[] { statement.StatementID, 0 })
            {
                process.StatementID = statementID;
                process.CheckAllRules();
                Assert.Contains(process.BrokenRulesCollection, r => r.Description == FASTER.WebApi.Models.Common.StringResource.BillingProcessFail);
            }
            BusinessHelper.DeleteStatement(statement.StatementID);
        }

        private static Credit NewCredit(decimal actual)
        {
            var credit = Credit.NewCredit();
            // Invoice 1 and a non-positive credit meet the two rules the theory below checks. Part
            // is set to the same amount as the actual credit.
            credit.InvoiceID = 1;
            credit.EstimatedCredit = -20m;
            credit.ActualCredit = actual;
            credit.Part = actual;
            credit.Comment = "Returned " + Code(6);
            return credit.Save();
        }

        [Fact]
        public void CreditIsKeptAndRefusesDeleteWhileAnAdjustmentRefersToIt()
        {
            var credit = NewCredit(-18m);
            var saved = Credit.Get(credit.CreditID);
            Assert.Equal(-18m, saved.ActualCredit);
            Assert.Equal(credit.Comment, CreditInfo.GetInfo(credit.CreditID).Comment);

            var adjustment = Adjustment.NewAdjustment();
            adjustment.Organization = Code(3);
            adjustment.AccountChargeTypeID = 1;
            adjustment.AdjustmentDocumentID = 1;
            adjustment.DepartmentID = 1;
            // The adjustment refers to the credit by CreditID, which is what makes the later
            // delete hit a foreign key.
            adjustment.CreditID = credit.CreditID;
            adjustment.Reason = "Credit " + Code(6);
            adjustment.Amount = -18m;
            adjustment.Save();
            saved.Delete();
            var ex = Assert.Throws<DataPortalException>(() => saved.Save());
            Assert.Equal(ExceptionResources.DatabaseForeignKeyError, ex.BusinessException.Message);

            var unused = Credit.Get(NewCredit(-1m).CreditID);
            unused.Delete();
            unused.Save();
            // Reading a deleted credit is expected to throw rather than return an empty object.
            Assert.Throws<DataPortalException>(() => Credit.Get(unused.CreditID));
        }

        [Theory]
        [InlineData(0, -5)]
        [InlineData(1, 5)]
        public void CreditNeedsAnInvoiceAndNoPositiveAmount(int invoiceID, int actual)
        {
            // Each row breaks one rule: invoice 0 with a negative credit, or invoice 1 with a
            // positive credit of 5.
            var credit = Credit.NewCredit();
            credit.InvoiceID = invoiceID;
            credit.ActualCredit = actual;
            Assert.Throws<ValidationException>(() => credit.Save());
        }

        [Fact]
        public void PostedReceivableIsPaidUpToItsBalance()
        {
            // PARKS is looked up by name, so the test needs no fixed department ID.
            var department = Convert.ToInt32(Scalar("SELECT DepartmentID FROM faster.TLDepartment WHERE Department = @p_0", "PARKS"));
            NewAdjustment(100m, department);
            int statementID;
            // Receivables are posted only while PostReceivables is True. The finally block sets it
            // back to False even if Process throws, so later tests see the setting as before.
            Scalar("UPDATE faster.ApplicationSettings SET Value = @p_0 WHERE Setting = @p_1", "True", "PostReceivables");
            try
            {
                statementID = ProcessBilling.Process(StringResources.Billing, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
            finally
            {
                Scalar("UPDATE faster.ApplicationSettings SET Value = @p_0 WHERE Setting = @p_1", "False", "PostReceivables");
            }
            // The statement may hold receivables of other departments; the PARKS one is expected
            // to be alone and carry the 100 adjustment.
            var receivable = Assert.Single(ReceivableInfoList.GetInfoList(statementID), r => r.DepartmentID == department);
            Assert.Equal(100m, receivable.Amount);

            // Payments of 60 and 40 are taken; 50 after the 60, or 1 after both, would overpay.
            foreach (var amount in new[] { 60m, 50m, 40m, 1m })
            {
                var payment = ReceivablePayment.NewReceivablePayment();
                payment.ReceivableID = receivable.ReceivableID;
                payment.PaymentMethodID = 1;
                payment.PaymentAmount = amount;
                payment.Reference = "CHK-" + Code(6);
                // Worked numbers: after 60 the balance is 40, so 50 is refused; after 40 it is 0,
                // so 1 is refused. Only the refused amounts are expected to throw.
                if (amount == 50m || amount == 1m)
                    Assert.Equal(StringResources.BalanceDueMessage, Assert.Throws<DataPortalException>(() => payment.Save()).BusinessException.Message);
                else
                    payment.Save();
            }
            // Only the two accepted payments were stored: 60 + 40 = 100.
            Assert.Equal(100m, ReceivablePaymentInfoList.GetInfoList(receivable.ReceivableID).Sum(p => p.PaymentAmount));
            // With 100 paid of 100, the receivable reports itself paid in full.
            Assert.True(ReceivableInfo.GetInfo(receivable.ReceivableID).IsPaidInFull);
        }

        [Fact]
        public void ManualInvoiceMovesItsCardLineByTheInvoiceTotal()
        {
            // A card line on a 1000 budget, so the 80 and 100 totals stay within funds.
            var line = NewCardLine(NewCard().CreditCardID, NewBudget(NewAccount().AccountID, 1000m).BudgetID);
            var invoice = FASTER.Business.Part.Invoice.NewInvoice();
            invoice.VendorID = VendorTests.NewVendor().VendorID;
            invoice.InvoiceNumber = "MAN-" + Code(8);
            invoice.InvoiceType = InvoiceType.Final.ToString();
            invoice.OrderReceiveStatusID = (int)OrderReceiveStatus.Open;
            invoice.TotalAmount = 80m;
            invoice.InvoiceDate = DateTime.Today;
            var manual = ManualInvoice.NewManualInvoice();
            manual.ManualInvoiceTypeID = 1;
            manual.CreditCardAccountID = line.CreditCardAccountID;
            manual.Comments = "By hand " + Code(6);
            // The last argument is the total before this save: 0 for a new invoice, so the line's
            // Expended moves by the full 80.
            ManualInvoice.ManualInvoiceSave(invoice, manual, null, 0m);

            var info = Assert.Single(ManualInvoiceInfoList.GetInfoList(null, line.CreditCardAccountID));
            Assert.Equal(manual.Comments, info.Comments);
            Assert.Equal(80m, info.TotalAmount);
            Assert.Equal(80m, CreditCardAccount.Get(line.CreditCardAccountID).Expended);

            // Raising the total from 80 to 100 moves the line by 20; the manual invoice saved first is edited as it is.
            var edited = FASTER.Business.Part.Invoice.GetInvoice(info.InvoiceID);
            edited.TotalAmount = 100m;
            manual.Qty = 2;
            // Passing the old total of 80 with the new 100 moves Expended by 100 - 80 = 20, from
            // 80 to 100.
            ManualInvoice.ManualInvoiceSave(edited, manual, null, 80m);
            Assert.Equal(100m, CreditCardAccount.Get(line.CreditCardAccountID).Expended);

            // A manual invoice changed since it was read is not deleted.
            var stale = ManualInvoice.GetManualInvoice(info.ManualInvoiceID);
            var fresh = ManualInvoice.GetManualInvoice(info.ManualInvoiceID);
            fresh.Qty = 3;
            // This save changes the stored row after the stale copy was read, so the stale copy's
            // delete must be refused.
            fresh.Save();
            stale.Delete();
            var ex = Assert.Throws<DataPortalException>(() => stale.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "Manual Invoice"), ex.BusinessException.Message);
        }

        [Fact]
        public void MotorPoolReservationsAreBilledOnTheirStatement()
        {
            // A 2002 window with nothing else to bill, so the statement starts empty and only the
            // reservation counts.
            var statementID = ProcessBilling.Process(StringResources.Billing, new DateTime(2002, 1, 1), new DateTime(2002, 1, 2));
            var list = MotorPoolBillingList.NewMotorPoolBillingList();
            var reservation = MotorPoolBilling.NewChildMotorPoolBilling();
            reservation.StatementID = statementID;
            reservation.StatementType = StringResources.Billing;
            reservation.ReservationID = 1;
            reservation.ReservationNumber = 1001;
            reservation.TotalCharge = 40m;
            reservation.TotalTaxCharge = 2m;
            // The reservation is saved through the list, as a child of it.
            list.Add(reservation);
            list.Save();
            var statement = StatementInfo.GetInfo(statementID);
            Assert.Equal(1, statement.TotalLineItems);
            // Worked numbers: 40 charge + 2 tax = 42 billable, on one line item.
            Assert.Equal(42m, statement.BillableAmount);
            BusinessHelper.DeleteStatement(statementID);
        }

        [Fact]
        public void InventorySnapshotValuesTheStockOnHand()
        {
            // The snapshot procedure is looked up from the snapshot type named Inventory and
            // passed to both runs.
            var procedure = FASTER.Application.TableLookup.IXLATOSnapshotTypeInfo.GetInfo("Inventory").SnapshotProcedure;
            // A snapshot taken before the part exists gives the baseline the second snapshot is
            // compared against.
            Assert.True(ProcessInventorySnapshot.Process("Manual", procedure));
            var before = InventorySnapshotInfoList.GetInfoList().OrderByDescending(s => s.InventorySnapshotID).First();

            // An active part with 4 on hand at 2.50.
            var part = ActivePart("Wiper blade");
            part.SetBinLocation("A-02");
            part = part.Save();
            // Receives 4 at 2.50, so the part adds 4 x 2.50 = 10.00 to valuation and one active
            // line item.
            FASTER.Business.Inventory.TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.Date, part.PartID, 1, 4, 2.5m, 0, 0);

            Assert.True(ProcessInventorySnapshot.Process("Manual", procedure));
            var after = InventorySnapshotInfoList.GetInfoList().OrderByDescending(s => s.InventorySnapshotID).First();
            Assert.Equal("Manual", after.SnapshotFrom);
            Assert.Equal(before.ActiveLineItems + 1, after.ActiveLineItems);
            Assert.Equal(before.ActiveValuation + 10m, after.ActiveValuation);
            // An active part counts in both the active valuation and the all valuation.
            Assert.Equal(before.AllValuation + 10m, after.AllValuation);
        }

        [Fact]
        public void VeuScheduleKeepsItsSettingsAndRecipients()
        {
            // The lowest person ID is used as the recipient.
            var personID = Convert.ToInt32(Scalar("SELECT MIN(PersonID) FROM faster.Person"));
            var schedule = VeuAnalysisSchedule.Get();
            // Get is expected to return settings ID 0 when no schedule is stored yet, and a new
            // one is made then; otherwise the stored one is edited.
            if (schedule.VeuAnalysisSettingsID == 0)
            {
                schedule = VeuAnalysisSchedule.NewVeuAnalysisSchedule();
            }
            schedule.VeuBasedOn = "Meter";
            schedule.NextRunDateTime = new DateTime(2030, 1, 1, 6, 0, 0);
            schedule.EmailFrom = "veu-" + Code(6) + "@example.org";
            schedule.VeuEmailNotificationList.AddVeuEmailNotification(personID);
            schedule.Save();

            var saved = VeuAnalysisSchedule.Get();
            Assert.Equal(schedule.EmailFrom, saved.EmailFrom);
            // The person may already be a recipient from earlier runs, so the newest row of that
            // person is taken.
            var added = saved.VeuEmailNotificationList.Where(n => n.PersonID == personID).OrderBy(n => n.VeuEmailNotificationID).Last();

            // A recipient one session removed cannot be removed again by another.
            var other = VeuAnalysisSchedule.Get();
            // The other copy was read before this removal, so it still lists the recipient when it
            // removes it again.
            saved.VeuEmailNotificationList.RemoveVeuEmailNotification(added.VeuEmailNotificationID);
            saved.Save();
            Assert.DoesNotContain(VeuAnalysisSchedule.Get().VeuEmailNotificationList, n => n.VeuEmailNotificationID == added.VeuEmailNotificationID);
            other.VeuEmailNotificationList.RemoveVeuEmailNotification(added.VeuEmailNotificationID);
            other.NextRunDateTime = new DateTime(2031, 1, 1);
            // The second removal finds no row and is refused with EntityNotExist naming
            // VEUEmailNotification.
            var ex = Assert.Throws<DataPortalException>(() => other.Save());
            Assert.Equal(string.Format(StringResources.EntityNotExist, "VEUEmailNotification"), ex.BusinessException.Message);
        }

        [Fact]
        public void VeuRecipientIsStoredOnceAndRemovedAfterItsSave()
        {
            // A new person is inserted, with LAST_INSERT_ID giving its ID, so the row counts below
            // concern this recipient only.
            var personID = Convert.ToInt32(Scalar("INSERT INTO faster.Person (FirstName, LastName) VALUES ('Veu', @p_0); SELECT LAST_INSERT_ID();", Code(8)));
            var schedule = VeuAnalysisSchedule.Get();
            if (schedule.VeuAnalysisSettingsID == 0)
            {
                schedule = VeuAnalysisSchedule.NewVeuAnalysisSchedule();
            }
            schedule.VeuBasedOn = "Meter";
            schedule.NextRunDateTime = new DateTime(2030, 1, 1, 6, 0, 0);
            schedule.EmailFrom = "veu-" + Code(6) + "@example.org";
            schedule.VeuEmailNotificationList.AddVeuEmailNotification(personID);
            // The returned schedule is kept so the next save works from what was stored.
            schedule = schedule.Save();

            // The same schedule saved again keeps one row for the recipient, who can then be taken off.
            schedule.NextRunDateTime = new DateTime(2031, 1, 1, 6, 0, 0);
            schedule = schedule.Save();
            // Saving the schedule again must not insert the recipient a second time.
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM accounting.VeuEmailNotification WHERE PersonID = @p_0", personID)));
            var added = schedule.VeuEmailNotificationList.Single(n => n.PersonID == personID);
            schedule.VeuEmailNotificationList.RemoveVeuEmailNotification(added.VeuEmailNotificationID);
            schedule.Save();
            // Removal takes the one row out.
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM accounting.VeuEmailNotification WHERE PersonID = @p_0", personID)));
        }

        /// <summary>An open final parts invoice of the vendor, on the purchase order or the card given.</summary>
        private static Business.Part.Invoice NewPartsInvoice(int vendorID, int? purchaseOrderID, int? creditCardID)
        {
            var invoice = Business.Part.Invoice.NewInvoice();
            invoice.VendorID = vendorID;
            invoice.PurchaseOrderID = purchaseOrderID;
            invoice.CreditCardID = creditCardID;
            invoice.InvoiceNumber = "INV-" + Code(8);
            invoice.InvoiceType = InvoiceType.Final.ToString();
            invoice.OrderReceiveStatusID = (int)OrderReceiveStatus.Open;
            invoice.TotalAmount = 10m;
            invoice.InvoiceDate = DateTime.Today;
            return invoice.Save();
        }

        [Theory]
        [InlineData("Vendor")]
        [InlineData("CreditCardType")]
        public void PayableMarksOnlyTheNamedInvoicesPaid(string recordType)
        {
            // By vendor the key is the vendor and the list its purchase orders; by card type the
            // key is the card type and the list its cards.
            var purchaseOrder = PurchasingTests.NewPurchaseOrder(400m, 100m);
            // A purchase order and a card are both made in either case; only the one the record
            // type uses is put on the invoices.
            var card = NewCard();
            var byVendor = recordType == "Vendor";
            int? purchaseOrderID = byVendor ? purchaseOrder.PurchaseOrderID : (int?)null;
            int? cardID = byVendor ? (int?)null : card.CreditCardID;
            var paid = new[] { NewPartsInvoice(purchaseOrder.VendorID, purchaseOrderID, cardID), NewPartsInvoice(purchaseOrder.VendorID, purchaseOrderID, cardID) };
            var unpaid = NewPartsInvoice(purchaseOrder.VendorID, purchaseOrderID, cardID);
            var key = byVendor ? purchaseOrder.VendorID : card.CreditCardTypeID;
            // The payment method list holds the purchase order ID or the card ID as text,
            // whichever the record type uses.
            var methods = new List<string> { (purchaseOrderID ?? cardID).ToString() };

            var payable = Payable.NewPayable();
            // The key maps to a comma-joined list of invoice numbers; the third invoice is left
            // out, so it must stay unpaid.
            payable.InvoiceNumberDictonary = new Dictionary<int, string> { { key, paid[0].InvoiceNumber + "," + paid[1].InvoiceNumber } };
            payable.RecordType = new List<string> { recordType };
            payable.PaymentMethodList = methods;
            payable = payable.Save();

            // The payable records the signed-in user as its creator.
            Assert.Equal(Function.GetCurrentUserID(), Payable.Get(payable.PayableID).CreatedUserID);
            foreach (var invoice in paid.Select(i => Business.Part.Invoice.GetInvoice(i.InvoiceID)))
            {
                Assert.Equal(payable.PayableID, invoice.PayableID);
                Assert.Equal((int)OrderReceiveStatus.ClosedPaid, invoice.OrderReceiveStatusID);
            }
            // The invoice left out of the dictionary has no payable.
            Assert.Null(Business.Part.Invoice.GetInvoice(unpaid.InvoiceID).PayableID);

            // Marking unpaid takes the payable off and closes the invoice again.
            Payable.MarkInvoicesAsPaidOrUnpaid(new Dictionary<int, string> { { key, paid[0].InvoiceNumber } }, null, new List<string> { recordType }, methods);
            var reopened = Business.Part.Invoice.GetInvoice(paid[0].InvoiceID);
            Assert.Null(reopened.PayableID);
            Assert.Equal((int)OrderReceiveStatus.Closed, reopened.OrderReceiveStatusID);
            Assert.Equal(payable.PayableID, Business.Part.Invoice.GetInvoice(paid[1].InvoiceID).PayableID);
        }

        [Fact]
        public void UnknownPayableIsRefused()
        {
            // No payable has ID -1, so Get is refused with the PayableGet message.
            var ex = Assert.Throws<DataPortalException>(() => Payable.Get(-1));
            Assert.Equal(ExceptionResources.PayableGet, ex.BusinessException.Message);
        }

        [Fact]
        public void BeginFiscalMonthIsKeptInItsHistory()
        {
            var setting = BeginFYMeterReadings.NewBeginFYMeterReadings();
            // A new text on each run, so the newest history row can be matched to this save.
            setting.BeginFiscalMonth = Code(6);
            setting.Save();

            // The list is expected to put the newest row first.
            var latest = BeginFYMeterReadingsInfoList.GetInfoList().First();
            Assert.Equal(setting.BeginFiscalMonth, latest.BeginFiscalMonth);
            // admin is the user signed in by the constructor.
            Assert.Equal("admin", latest.UserName);
            Assert.Equal(Function.GetCurrentUserID(), latest.CreatedUserID);
        }

        /// <summary>A saved part of that status with the stock received at the unit cost on the date.</summary>
        private static Business.Part.Part StockedPart(string status, DateTime received, decimal qty, decimal unitCost)
        {
            // The part from ActivePart gets the status and is saved before its receipt. The
            // receipt date is what ages the stock for the closeout test.
            var part = ActivePart("Closeout " + Code(6));
            part.PartStatus = status;
            part = part.Save();
            Business.Inventory.TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, received, part.PartID, 1, qty, unitCost, 0, 0);
            return part;
        }

        [Fact]
        public void PartCloseoutTakesOutTheIdleStockOfObsoleteParts()
        {
            // An obsolete part idle for two years and an active one: only the first is closed out.
            var obsolete = StockedPart("O", DateTime.UtcNow.Date.AddYears(-2), 4, 2.5m);
            var active = StockedPart("A", DateTime.UtcNow.Date.AddYears(-2), 3, 1m);

            // 30 is the closeout days, which the stored closeout reports back; the date is passed
            // as text.
            Assert.True(ProcessPartCloseout.Process(30, DateTime.Today.ToString(), (int)CostingMethodType.FIFO));
            // The newest closeout is expected first in the list.
            var closeout = PartCloseoutInfoList.GetInfoList().First();
            Assert.Equal(closeout.PartCloseoutID, PartCloseoutInfo.GetInfo(closeout.PartCloseoutID).PartCloseoutID);
            Assert.Equal(30, closeout.PartCloseoutDays);
            Assert.Equal("FIFO", closeout.CostingMethod);

            // Its 4 on hand went out at 2.50 (10.00 in all); the active part kept its stock.
            Assert.Equal(0, BusinessInfo.Part.TransactionInfoList.GetAvailableQty(obsolete.PartID, (int)CostingMethodType.FIFO));
            // The stock taken out is recorded as one PerformInventory_Adjustment transaction under
            // this closeout, and qty x unit cost = 4 x 2.50 = 10.
            var taken = BusinessInfo.Part.TransactionInfoList.GetInfoList(obsolete.PartID, closeout.PartCloseoutID, (int)InventoryTransactionType.PerformInventory_Adjustment).Single();
            Assert.Equal(10m, taken.Qty * taken.UnitCost);
            // The active part, idle just as long, keeps its 3.
            Assert.Equal(3, BusinessInfo.Part.TransactionInfoList.GetAvailableQty(active.PartID, (int)CostingMethodType.FIFO));
        }

        [Fact]
        public void CostingMethodChangeHoldsTheStockAtTheNewMethodsCost()
        {
            var fifo = ((int)CostingMethodType.FIFO).ToString();
            var average = ((int)CostingMethodType.MovingAverage).ToString();
            var part = StockedPart("A", DateTime.UtcNow.Date.AddDays(-2), 3, 10m);
            // A second receipt a day later adds 1 at 14.00, so the part holds 4 units at two
            // prices.
            Business.Inventory.TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.Date.AddDays(-1), part.PartID, 2, 1, 14m, 0, 0);
            // Under FIFO, the cost asked for 1 unit is the older receipt's 10.00, not 14.00.
            Assert.Equal(10m, Business.Inventory.TransactionHelper.GetPartCost(part.PartID, 1).UnitCost);

            WithSetting(ApplicationSetting.CostingMethod, average, () =>
            {
                try
                {
                    // Into moving average: (3 x 10.00 + 1 x 14.00) / 4 = 11.00 for every unit.
                    Assert.True(ProcessCostingMethodChange.Process(fifo, average));
                    Assert.Equal(4, BusinessInfo.Part.TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.MovingAverage));
                    Assert.Equal(11m, Business.Inventory.TransactionHelper.GetPartCost(part.PartID, 1).UnitCost);
                }
                finally
                {
                    // The finally block converts back to FIFO even if an assertion fails, so later
                    // tests find FIFO stock.
                    Assert.True(ProcessCostingMethodChange.Process(average, fifo));
                }
            });

            // Back to FIFO the stock stays at the average it was held at.
            Assert.Equal(4, BusinessInfo.Part.TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.FIFO));
            // All 4 units now cost 11.00 under FIFO, so converting back did not bring the 10.00
            // and 14.00 prices back.
            Assert.Equal(11m, Business.Inventory.TransactionHelper.GetPartCost(part.PartID, 4).UnitCost);
        }

        [Fact]
        public void VeuAnalysisMeasuresTheLaborOfAnAssetByItsMeter()
        {
            // A pickup driven 4000 on its odometer with two hours of labor.
            var asset = NewAsset();
            var meter = Business.Asset.AssetMeter.NewAssetMeter();
            meter.AssetID = asset.AssetID;
            meter.MeterTypeID = 1;
            meter.Digit = 6;
            // Worked numbers: acquired at 1000 and read at 5000 gives 5000 - 1000 = 4000, with the
            // fiscal-year start reading also at 1000.
            meter.AcquireReading = 1000;
            meter.ActualReading = 5000;
            meter.BeginFYReading = 1000;
            meter.TransactionDate = DateTime.Today.AddDays(-10);
            meter.Save();
            var workOrder = OpenWorkOrder(asset.AssetID);
            workOrder.InDate = DateTime.Now.AddDays(-1);
            // InDate a day back leaves room for labor timed after it.
            workOrder = workOrder.Save();
            var repair = Business.Maintenance.Repair.GetRepair(OpenRepair(workOrder).Save().RepairID);
            var labor = Business.Maintenance.Labor.NewLabor();
            labor.RepairID = repair.RepairID;
            labor.AssetID = asset.AssetID;
            labor.TechnicianID = NewTechnician(Code(8), workOrder.MaintShopID);
            labor.MaintShopID = workOrder.MaintShopID;
            labor.LaborShiftID = 1;
            labor.LaborRateType = 1;
            labor.ChargeOvertime = (int)ChargeOvertimeOptions.NoHoursAsOvertime;
            // Labor runs from one to three hours after InDate, two hours in all, with none charged
            // as overtime.
            labor.TransactionDate = workOrder.InDate.AddHours(1);
            labor.LaborEndDateTime = workOrder.InDate.AddHours(3);
            labor.Save();

            var schedule = VeuAnalysisSchedule.Get();
            // A schedule is made only when none is stored, and only then are a run time and sender
            // set.
            if (schedule.VeuAnalysisSettingsID == 0)
            {
                schedule = VeuAnalysisSchedule.NewVeuAnalysisSchedule();
                schedule.NextRunDateTime = new DateTime(2030, 1, 1, 6, 0, 0);
                schedule.EmailFrom = "veu@example.org";
            }
            schedule.VeuBasedOn = "Meter";
            // Closed and disposed assets are left out, matching the Meter and False passed to the
            // labor-hours check below.
            schedule.IncludeClosedDisposedAssets = false;
            schedule.Save();
            Assert.True(BusinessInfo.Helper.BussinessInfoHelper.VeuLaborHoursIsExists("Meter", "False"));

            VeuAnalysisSchedule.PerformAnalysis();
            // The newest run is expected first in the history list.
            var run = VeuAnalysisHistoryInfoList.GetInfoList().First();
            Assert.Equal("Meter", run.VeuBasedOn);
            Assert.True(run.TotalNumberOfAssets >= 1 && run.AverageLaborHours > 0);
            // The pickup class row is found by the code P2, and the asset's own VEU value must
            // equal that class's unit.
            var pickups = VeuAnalysisHistoryDetailsInfoList.GetInfoList(run.VeuAnalysisHistoryID).Single(d => d.VehicleEquivalencyClassCode == "P2");
            Assert.Contains("PICKUP", pickups.ClassCodes);
            Assert.True(pickups.NumberOfAssets >= 1 && pickups.VehicleEquivalencyUnit > 0);
            Assert.Equal(pickups.VehicleEquivalencyUnit, BusinessInfo.Helper.BussinessInfoHelper.GetVeuValue(asset.AssetID));
        }
    }
}
