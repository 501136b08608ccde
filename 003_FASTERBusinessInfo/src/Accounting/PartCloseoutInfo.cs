/*
 * Holds one read-only part closeout record loaded by the Accounting.PartCloseoutGet stored
 * procedure. GetInfo checks CanGetObject and then asks the CSLA data portal for the object, which
 * routes the id to DataPortal_Fetch(int). That method opens the command, reads the first row and
 * hands it to Fetch, which copies each column into the registered properties. The internal reader
 * constructor builds an instance through the same Fetch from a reader a caller has already
 * positioned, without a second query. The two dates are stored as read and pass through
 * Function.ToLocalTime only when their getters are called.
 */
using System;
using System.Data;
using System.Linq.Expressions;
using Csla;
using CSLA = Csla;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
	/// Represents the PartCloseoutInfo object.
	/// </summary>
	[Serializable]
    public class PartCloseoutInfo : ReadOnlyBase<PartCloseoutInfo>
    {
        #region Constructors

        private PartCloseoutInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Used when rows are already being read elsewhere; the reader must be on a row that has
        /// every column Fetch reads.
        /// </summary>
        internal PartCloseoutInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Properties

        private static readonly PropertyInfo<Int32> PartCloseoutIDProperty = RegisterProperty<Int32>(c => c.PartCloseoutID);
        public Int32 PartCloseoutID
        {
            get { return GetProperty(PartCloseoutIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            // Function.ToLocalTime runs on every read, so the backing value stays exactly as
            // loaded from the database and each call converts it afresh.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> TransactionsPriorToDateProperty = RegisterProperty<DateTime>(c => c.TransactionsPriorToDate);
        public DateTime TransactionsPriorToDate
        {
            get { return Function.ToLocalTime(GetProperty(TransactionsPriorToDateProperty)); }
        }

        private static readonly PropertyInfo<Int32> PartCloseoutDaysProperty = RegisterProperty<Int32>(c => c.PartCloseoutDays);
        public Int32 PartCloseoutDays
        {
            get { return GetProperty(PartCloseoutDaysProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<string> CostingMethodProperty = RegisterProperty<string>(c => c.CostingMethod);
        public string CostingMethod
        {
            get { return GetProperty(CostingMethodProperty); }
        }

        private static readonly PropertyInfo<string> CreatedUserNameProperty = RegisterProperty<string>(c => c.CreatedUserName);
        public string CreatedUserName
        {
            get { return GetProperty(CreatedUserNameProperty); }
        }

        #endregion

        #region BusinessRules

        /// <summary>
        /// return Key
        /// </summary>
        /// <returns></returns>
        protected override object GetIdValue()
        {
            // Returns the closeout id as this object's identity value; ReadProperty reads it
            // without the authorization check that GetProperty applies.
            return ReadProperty(PartCloseoutIDProperty);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Check if the user has the permission to retrieve this object
        /// </summary>
        public static bool CanGetObject()
        {
            // GetInfo throws a SecurityException whenever this returns false; as written it
            // returns true for every caller.
            return true;
        }

        /// <summary>
        /// Retrieve the requested PartCloseoutInfo
        /// </summary>
        /// <param name="partCloseoutID">pascal case param sql type [Int] not null</param>
        /// <returns>An PartCloseoutInfo corresponding to the pameter inputted</returns>
        public static PartCloseoutInfo GetInfo(int partCloseoutID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(PartCloseoutInfo).Name));
            // The data portal passes partCloseoutID on to DataPortal_Fetch(int), which it matches
            // by the criteria's type.
            return DataPortal.Fetch<PartCloseoutInfo>(partCloseoutID);
        }

        #endregion

        #region Data Access
        /// <summary>
		/// Loads a PartCloseoutInfo object from the database, based on given criteria.
		/// </summary>
		/// <param name="criteria">The Criteria.</param>
		private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager _zennotiaConMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cm = _zennotiaConMgr.CreateCommand(CommandType.StoredProcedure, "Accounting.PartCloseoutGet"))
            {
                // Binds the requested id to the procedure's @p_PartCloseoutID parameter.
                cm.Parameters.Add(_zennotiaConMgr.CreateParameter("@p_PartCloseoutID", criteria));

                using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                {
                    // Only the first row is loaded and any further rows are ignored; an empty
                    // result raises a DataPortalException with the PartCloseoutInfoGet message
                    // rather than returning a blank object.
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                        throw new DataPortalException(ExceptionResources.PartCloseoutInfoGet, this);
                }
            }
        }

        /// <summary>
		/// Loads a PartCloseoutInfo object from the given NullableDataReader.
		/// </summary>
		/// <param name="dr">The NullableDataReader to use.</param>
		private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartCloseoutIDProperty, dr.GetInt32("PartCloseoutID"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(PartCloseoutDaysProperty, dr.GetInt32("PartCloseoutDays"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(TransactionsPriorToDateProperty, dr.GetDateTime("TransactionsPriorToDate"));
            LoadProperty(CostingMethodProperty, dr.GetString("CostingMethod"));
            // The display name is first and last name joined by one space: FirstName "Ann" and
            // LastName "Lee" give "Ann Lee", and if one part is empty the space still remains.
            LoadProperty(CreatedUserNameProperty, string.Format("{0} {1}", dr.GetString("FirstName"), dr.GetString("LastName")));
        }
        #endregion
    }
}
