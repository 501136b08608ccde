using System;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Business.Accounting;
using FASTER.BusinessInfo.Accounting;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Job 28, accounting: accounts with their budgets and amendments, activities with their
    /// charges, credit cards with their budget lines, against the loaded database (db/start).
    /// Each test makes its own rows under fresh account numbers, card holders and organizations.
    /// </summary>
    [Collection("Database")]
    public class AccountingTests
    {
        private const int BudgetYear2024 = 1;

        public AccountingTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        private static Account NewAccount()
        {
            var account = Account.NewAccount();
            account.Number = "ACC-" + Code(10);
            account.Name = "Account " + Code(6);
            account.Organization = "MAIN";
            account.AccountTypeID = 1;
            account.AccountStatusID = (int)AccountStatus.A;
            return account.Save();
        }

        private static Budget NewBudget(int accountID, decimal amount)
        {
            var budget = Budget.NewBudget();
            budget.AccountID = accountID;
            budget.BudgetYearID = BudgetYear2024;
            budget.BudgetStatus = "A";
            budget.BudgetAmount = amount;
            return budget.Save();
        }

        private static CreditCard NewCard()
        {
            var card = CreditCard.NewCreditCard();
            card.CreditCardTypeID = 1;
            card.CardHolderName = "Holder " + Code(8);
            card.LastFourDigits = "4242";
            card.ExpirationDate = new DateTime(2030, 1, 31);
            return card.Save();
        }

        private static CreditCardAccount NewCardLine(int creditCardID, int budgetID)
        {
            var line = CreditCardAccount.NewCreditCardAccount();
            line.CreditCardID = creditCardID;
            line.BudgetID = budgetID;
            line.MaxPurchaseLimit = 500m;
            line.IsDefault = true;
            return line.Save();
        }

        private static Active NewActivity()
        {
            var active = Active.NewActive();
            active.AccountActivityID = 1;
            active.Organization = Code(3);
            active.AccountSeparatorID = 1;
            active.NumberOfElements = 2;
            return active.Save();
        }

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
            var info = AccountInfo.GetInfo(account.Number);
            Assert.Equal(account.AccountID, info.AccountID);
            Assert.Equal(account.Name, info.Name);

            // An amendment is posted to its budget's amended amount.
            var budget = NewBudget(account.AccountID, 1000m);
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
            var second = NewCardLine(card.CreditCardID, NewBudget(NewAccount().AccountID, 10m).BudgetID);
            var lines = CreditCardAccountInfoList.GetInfoList(card.CreditCardID);
            Assert.Equal(2, lines.Count);
            Assert.Contains(lines, l => l.CreditCardAccountID == first.CreditCardAccountID && l.AccountNumber == account.Number && !l.IsDefault);
            Assert.Contains(lines, l => l.CreditCardAccountID == second.CreditCardAccountID && l.IsDefault);

            // A charge of an activity comes back in the activity's charge list.
            var active = NewActivity();
            var charge = NewCharge(active.ActiveID);
            Assert.Contains(ChargeList.GetChargeList(active.ActiveID), c => c.ChargeID == charge.ChargeID);
        }

        [Fact]
        public void DuplicatesAreRefused()
        {
            var account = NewAccount();
            var sameNumber = Account.NewAccount();
            sameNumber.Number = account.Number;
            sameNumber.Name = "Other " + Code(6);
            var ex = Assert.Throws<DataPortalException>(() => sameNumber.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // One budget per account and year.
            NewBudget(account.AccountID, 100m);
            ex = Assert.Throws<DataPortalException>(() => NewBudget(account.AccountID, 200m));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // A card of the same type, holder and last four digits.
            var card = NewCard();
            var sameCard = CreditCard.NewCreditCard();
            sameCard.CreditCardTypeID = card.CreditCardTypeID;
            sameCard.CardHolderName = card.CardHolderName;
            sameCard.LastFourDigits = card.LastFourDigits;
            sameCard.ExpirationDate = new DateTime(2031, 1, 31);
            ex = Assert.Throws<DataPortalException>(() => sameCard.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // One activity per organization and activity type, one level-wide charge per activity.
            var active = NewActivity();
            var sameActivity = Active.NewActive();
            sameActivity.AccountActivityID = active.AccountActivityID;
            sameActivity.Organization = active.Organization;
            sameActivity.AccountSeparatorID = 1;
            sameActivity.NumberOfElements = 1;
            ex = Assert.Throws<DataPortalException>(() => sameActivity.Save());
            Assert.Equal(StringResources.ActivityTypeAndOrganizationAlreadyExist, ex.BusinessException.Message);

            NewCharge(active.ActiveID);
            ex = Assert.Throws<DataPortalException>(() => NewCharge(active.ActiveID));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void EditOfAStaleAccountIsRefused()
        {
            var saved = NewAccount();
            var first = Account.Get(saved.AccountID);
            var second = Account.Get(saved.AccountID);
            first.Comment = "Changed first";
            first.Save();

            second.Comment = "Changed second";
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "Account"), ex.BusinessException.Message);
            Assert.Equal("Changed first", AccountInfo.GetInfo(saved.AccountID).Comment);
        }

        [Fact]
        public void CardLineBeyondTheBudgetIsRefused()
        {
            var budget = NewBudget(NewAccount().AccountID, 1000m);
            var line = CreditCardAccount.Get(NewCardLine(NewCard().CreditCardID, budget.BudgetID).CreditCardAccountID);

            // 1000 available; raising the encumbered amount from 100 to 1200 needs 1100.
            line.OldEncumbered = 100m;
            line.Encumbered = 1200m;
            var ex = Assert.Throws<DataPortalException>(() => line.Save());
            Assert.Equal(StringResources.CreditCardInsufficientAvailableFunds, ex.BusinessException.Message);

            // Within the budget the line is saved and the cost is encumbered on the budget.
            line = CreditCardAccount.Get(line.CreditCardAccountID);
            line.OldEncumbered = 100m;
            line.Encumbered = 600m;
            line.LineItemCost = 500m;
            line.Save();
            Assert.Equal(600m, CreditCardAccount.Get(line.CreditCardAccountID).Encumbered);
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
            adjustment = adjustment.Save();

            var saved = Adjustment.GetAdjustmentByID(adjustment.AdjustmentID);
            Assert.Equal(adjustment.Reason, saved.Reason);
            Assert.Equal(-42.5m, saved.Amount);
            saved.Amount = -40m;
            saved.Save();
            Assert.Equal(-40m, Adjustment.GetAdjustmentByID(adjustment.AdjustmentID).Amount);

            var noReason = Adjustment.GetAdjustmentByID(adjustment.AdjustmentID);
            noReason.Reason = string.Empty;
            var ex = Assert.Throws<ValidationException>(() => noReason.Save());
            Assert.Contains("Reason required", ex.Message);
        }

        [Fact]
        public void CardInUseCannotBeDeleted()
        {
            var card = NewCard();
            NewCardLine(card.CreditCardID, NewBudget(NewAccount().AccountID, 10m).BudgetID);

            var inUse = CreditCard.GetCreditCard(card.CreditCardID);
            inUse.Delete();
            var ex = Assert.Throws<DataPortalException>(() => inUse.Save());
            Assert.Equal(ExceptionResources.DatabaseForeignKeyError, ex.BusinessException.Message);

            var unused = CreditCard.GetCreditCard(NewCard().CreditCardID);
            unused.Delete();
            unused.Save();
            Assert.DoesNotContain(CreditCardInfoList.GetInfoList(), c => c.CreditCardID == unused.CreditCardID);
        }
    }
}
