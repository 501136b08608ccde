using System;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
	/// <summary>
	/// Search criteria for Account search
	/// </summary>
	[Serializable]
	public class AccountSearchCriteria
	{
		#region Searching Criteria
		/// <summary>
		/// These defaults hold only for the parameterless constructor; the full constructor stores
		/// whatever it is given, null included.
		/// </summary>
		private readonly string _searchString = string.Empty;
		private readonly string _organizationId = string.Empty;
        /// <summary>
        /// Controls both account number matching and the text match for Comments and External
        /// Account Code.
        /// </summary>
        private readonly bool _exactMatchFlag;
        /// <summary>
        /// Zero means no filter: the search omits the account type condition and its parameter.
        /// </summary>
        private readonly int _accountTypeID;
        /// <summary>
        /// Zero means no filter for account status, as with account type.
        /// </summary>
        private readonly int _accountStatusID;
        /// <summary>
        /// Must equal one of the case labels in AccountSearchInfoList exactly; any other value
        /// applies no extra filter.
        /// </summary>
        private readonly string _otherType = string.Empty;
        /// <summary>
        /// Numeric for every OtherType except Comments and External Account Code, since the search
        /// converts it with Convert.ToInt32 or Convert.ToDecimal.
        /// </summary>
        private readonly string _otherValueText = string.Empty;
		
		/// <summary>
		/// Property Search String
		/// </summary>
		public string SearchString
		{
			get
			{
                return _searchString;
			}
		}

        /// <summary>
		/// Property Exact Match Flag
		/// </summary>
		public bool ExactMatchFlag
		{
			get
			{
                return _exactMatchFlag;
			}
		}

        /// <summary>
        /// Property AccountStatusID
        /// </summary>
        public int AccountStatusID
        {
            get
            {
                return _accountStatusID;
            }
        }

        /// <summary>
        /// Property AccountTypeID
        /// </summary>
        public int AccountTypeID
        {
            get
            {
                return _accountTypeID;
            }
        }

        /// <summary>
        /// Property OrganizationId
        /// </summary>
        public string OrganizationId
        {
            get
            {
                return _organizationId;
            }
        }

        /// <summary>
        /// Property Other Type
        /// </summary>
        public string OtherType
        {
            get
            {
                return _otherType;
            }
        }

        /// <summary>
        /// Property Other Value Text
        /// </summary>
        public string OtherValueText
        {
            get
            {
                return _otherValueText;
            }
        }
		#endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountSearchCriteria"/> class.
        /// </summary>
        public AccountSearchCriteria()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountSearchCriteria"/> class.
        /// </summary>
        /// <param name="searchString">The Search String</param>
        /// <param name="exactMatchFlag">The Exact Match Flag</param>
        /// <param name="accountTypeID">The Account Type ID</param>
        /// <param name="accountStatusID">The Account Status ID</param>
        /// <param name="organizationID">The Organization</param>
        /// <param name="otherType">The Other Type</param>
        /// <param name="otherValueText">The Other Value Text</param>
        public AccountSearchCriteria(string searchString, bool exactMatchFlag, int accountTypeID, int accountStatusID, string organizationID, string otherType, string otherValueText)
        {
            _searchString = searchString;
            _exactMatchFlag = exactMatchFlag;
            _accountTypeID = accountTypeID;
            _accountStatusID = accountStatusID;
            _organizationId = organizationID;
            _otherType = otherType;
            _otherValueText = otherValueText;
        }
        #endregion
	}
}
