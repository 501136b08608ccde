/*
 * Holds the search filters for AdjustmentInfoList.GetInfoList as plain read/write properties. It
 * travels through the DataPortal as the fetch criteria. Each property becomes one
 * AdjustmentSearchGet parameter.
 */
using System;
using System.Security;
using System.Data.SqlClient;
using System.Linq.Expressions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Marked serializable because the DataPortal carries it as the criteria object.
    /// </summary>
    [Serializable()]
    public class BillingAdjustmentSearchCriteria
    {
        /// <summary>
        /// Most fields are nullable so that a filter left unset stays null and is sent to the
        /// procedure as null.
        /// </summary>
        private int? _documentID;
        private string _assetNumber;
        private string _organization;
        private int? _accountChargeTypeID;
        private int? _departmentID;
        /// <summary>
        /// Not nullable, so a new instance sends false unless the caller sets it.
        /// </summary>
        private bool _exactMatchFlag;
        /// <summary>
        /// Billed and UnBilled are separate nullable flags; both are forwarded unchanged, with no
        /// check that they are consistent with each other.
        /// </summary>
        private bool? _billed;
        private bool? _unBilled;
        /// <summary>
        /// The range bounds are not checked here: a StartDate later than EndDate is passed through
        /// as given.
        /// </summary>
        private DateTime? _startDate;
        private DateTime? _endDate;

        public int? DocumentID
        {
            get { return _documentID; }
            set { _documentID = value;}
        }
        public string AssetNumber
        {
            get { return _assetNumber; }
            set { _assetNumber = value; }
        }
        public string Organization
        {
            get { return _organization; }
            set { _organization = value; }
        }
        public int? AccountChargeTypeID
        {
            get { return _accountChargeTypeID; }
            set { _accountChargeTypeID = value; }
        }
        public int? DepartmentID
        {
            get { return _departmentID; }
            set { _departmentID = value; }
        }
        public bool ExactMatchFlag
        {
            get { return _exactMatchFlag; }
            set { _exactMatchFlag = value; }
        }
        public bool? Billed
        {
            get { return _billed; }
            set { _billed = value; }
        }
        public bool? UnBilled
        {
            get { return _unBilled; }
            set { _unBilled = value; }
        }
        /// <summary>
        /// EndDate is declared before StartDate, but the order of declaration has no effect; each
        /// value goes to its own named parameter.
        /// </summary>
        public DateTime? EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }
        public DateTime? StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }
    }
}
