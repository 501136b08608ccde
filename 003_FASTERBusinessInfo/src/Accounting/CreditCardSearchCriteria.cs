/*
 * Immutable, serializable filter for CreditCardInfoList searches. The constructor turns "not set"
 * inputs into null: empty or null last four digits, zero type or vendor IDs, and an empty account
 * number. It also converts supplied expiration dates with ToUtc. For example, (true, "", "", 0, 0,
 * null, null, "") keeps CardHolderName as "" but leaves every other filter null.
 */
using System;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class CreditCardSearchCriteria
    {
        #region Criteria

        private readonly string _cardHolderName;
        private readonly bool _exactMatchFlag;
        private readonly string _lastFourDigits;
        private readonly int? _creditCardTypeID;
        private readonly DateTime? _startExpirationDate;
        private readonly DateTime? _endExpirationDate;
        private readonly int? _vendorID;
        private readonly string _accountNumber;

        public CreditCardSearchCriteria(bool exactMatchFlag, string cardHolderName, string lastFourDigits, int creditCardTypeID, int vendorID, DateTime? startExpirationDate, DateTime? endExpirationDate, string accountNumber)
        {
            _exactMatchFlag = exactMatchFlag;
            // The holder name is stored as given, so unlike the other strings an empty name stays
            // empty rather than becoming null.
            _cardHolderName = cardHolderName;

            if (!String.IsNullOrEmpty(lastFourDigits))
            {
                _lastFourDigits = lastFourDigits;
            }

            // Zero counts as "no filter" because the parameter is a plain int, so an ID of 0
            // cannot be searched for.
            if (creditCardTypeID != default(int))
            {
                _creditCardTypeID = creditCardTypeID;
            }

            if (vendorID != default(int))
            {
                _vendorID = vendorID;
            }

            if (startExpirationDate != null)
            {
                _startExpirationDate = startExpirationDate.ToUtc();
            }

            if (endExpirationDate != null)
            {
                _endExpirationDate = endExpirationDate.ToUtc();
            }

            // Checks only for the empty string. Null stays null anyway, and whitespace is kept.
            if (accountNumber != string.Empty)
                _accountNumber = accountNumber;
        }

        public bool ExactMatchFlag
        {
            get { return _exactMatchFlag; }
        }

        public string CardHolderName
        {
            get { return _cardHolderName; }
        }

        public string LastFourDigits
        {
            get { return _lastFourDigits; }
        }

        public int? CreditCardTypeID
        {
            get { return _creditCardTypeID; }
        }

        public DateTime? StartExpirationDate
        {
            get { return _startExpirationDate; }
        }

        public DateTime? EndExpirationDate
        {
            get { return _endExpirationDate; }
        }

        public int? VendorID
        {
            get { return _vendorID; }
        }

        public string AccountNumber
        {
            get { return _accountNumber; }
        }
        #endregion
    }
}
