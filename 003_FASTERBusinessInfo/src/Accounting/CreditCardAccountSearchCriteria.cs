/*
 * Immutable, serializable criteria for searching a card's accounts by account number. Passing it
 * to CreditCardAccountInfoList.GetInfoList selects that list's search fetch.
 */
using System;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class CreditCardAccountSearchCriteria
    {
        #region Member Variables
        private readonly int _creditCardID;
        private readonly string _accountNumber;
        private readonly bool _isExactMatch;
        #endregion

        #region Public Methods and Properties
        public string AccountNumber
        {
            get { return _accountNumber; }
        }

        public int CreditCardID
        {
            get { return _creditCardID; }
        }

        public bool IsExactMatch
        {
            get { return _isExactMatch; }
        }
        #endregion

        #region Constructor
        public CreditCardAccountSearchCriteria(int creditCardID, string accountNumber,bool isExactMatch)
        {
            _creditCardID = creditCardID;
            // An empty string is stored as null, so both "" and null reach @p_AccountNumber as
            // null. Whitespace is kept as given.
            if (accountNumber != string.Empty)
                _accountNumber = accountNumber;
            _isExactMatch = isExactMatch;
        }
        #endregion
    }
}
