/*
 * Immutable outcome of assigning one certification to one person: the person and certification
 * IDs, the expiry date reported for that outcome and a result message, all set once by the
 * constructor. AddPersonCertificationItem builds one of these per call when given a result list.
 */
using System;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class CertificationAssignmentResult
    {
        #region Object Defintion
        private readonly int _personID;
        private readonly int _certificationID;
        /// <summary>
        /// Null when the outcome reports an existing record that has no expiry date.
        /// </summary>
        private readonly Nullable<DateTime> _expiryDate;
        private readonly string _result = string.Empty;

        public int PersonID
        {
            get { return _personID; }
        }

        public int CertificationID
        {
            get { return _certificationID; }
        }

        public Nullable<DateTime> ExpiryDate
        {
            get { return _expiryDate; }
        }

        public string Result
        {
            get { return _result; }
        }
        #endregion

        #region Constructor
        public CertificationAssignmentResult(int personID, int certificationID, Nullable<DateTime> expiryDate, string result)
        {
            this._personID = personID;
            this._certificationID = certificationID;
            this._expiryDate = expiryDate;
            _result = result;
        }
        #endregion
    }
}
