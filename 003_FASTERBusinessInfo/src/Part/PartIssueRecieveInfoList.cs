/*
 * Loads a read-only list of either part issue or part receive rows, chosen by a flag and filtered
 * by dates, storeroom and part stock type. GetInfoList packs all five arguments into a
 * PartCriteria and calls DataPortal.Fetch, which runs DataPortal_Fetch. That method asks
 * GetStoreProcedureName for the procedure, adds the user ID from the current CSLA identity and
 * then the four filter values. It builds one PartIssueRecieveInfo per row while list events are
 * off and the list is unlocked.
 */
using System;

using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartIssueRecieveInfoList : ReadOnlyListBase<PartIssueRecieveInfoList, PartIssueRecieveInfo>
    {

        #region Constructors

        private PartIssueRecieveInfoList()
        { }

        #endregion

        #region Public Methods


        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The same method serves both issues and receives. isPartIssueType only picks the stored
        /// procedure; the other four arguments are passed to either one.
        /// </summary>
        public static PartIssueRecieveInfoList GetInfoList(DateTime? startDate, DateTime? endDate, string storeroom, string partStockType, bool isPartIssueType)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartIssueRecieveInfoList"));
            return DataPortal.Fetch<PartIssueRecieveInfoList>(new PartCriteria(startDate, endDate, storeroom, partStockType, isPartIssueType));
        }
        #endregion


        protected void DataPortal_Fetch(PartCriteria partCriteria)
        {
            // Events are turned off and the list is unlocked so that Add works during loading
            // without per-item notices. Both flags are restored at the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The flag picks the procedure. For example, true runs maint.PartIssueListGet and
                // false runs maint.PartReceiveListGet, with the same parameters either way.
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, GetStoreProcedureName(partCriteria.IsPartIssueType)))
                {
                    // The cast throws if the current identity is not a ZENNOTIAIdentity, so the
                    // null check only covers a missing identity.
                    ZENNOTIAIdentity identity = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;
                    // When there is no identity, @p_UserID is left out of the command entirely
                    // rather than sent as null.
                    if (identity != null)
                        cmd.Parameters.Add(cm.CreateParameter("@p_UserID", identity.UserId));

                    cmd.Parameters.Add(cm.CreateParameter("@p_StartDate", partCriteria.StartDate));
                    cmd.Parameters.Add(cm.CreateParameter("@p_EndDate", partCriteria.EndDate));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Storeroom", partCriteria.Storeroom));
                    // PartStockType goes last. Here, unlike PartIssueCountInfoList, the user ID is
                    // taken from the identity and not from Function.GetCurrentUserID.
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartStockType", partCriteria.PartStockType));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                        while (dr.Read())
                            Add(new PartIssueRecieveInfo(dr));
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// There are only two outcomes, one for each value of the flag, so no other procedure can
        /// be chosen.
        /// </summary>
        private string GetStoreProcedureName(bool isPartIssueType)
        {
            if (isPartIssueType)
                return "maint.PartIssueListGet";
            else
                return "maint.PartReceiveListGet";
        }

        #region Criteria
        [Serializable]
        public class PartCriteria
        {

            private readonly DateTime? _startDate;
            private readonly DateTime? _endDate;
            /// <summary>
            /// These string.Empty initializers are overwritten by the constructor, so a null
            /// storeroom or stock type passed in stays null.
            /// </summary>
            private readonly string _storeroom = string.Empty;
            private readonly string _partStockType = string.Empty;
            private readonly bool _isPartIssueType;

            public DateTime? StartDate
            {
                get { return _startDate; }
            }

            public DateTime? EndDate
            {
                get { return _endDate; }
            }

            public string Storeroom
            {
                get { return _storeroom; }
            }

            public string PartStockType
            {
                get { return _partStockType; }
            }

            public bool IsPartIssueType
            {
                get { return _isPartIssueType; }
            }

            /// <summary>
            /// No argument is checked; each one is stored exactly as given and read back through
            /// the getters.
            /// </summary>
            public PartCriteria(DateTime? startDate, DateTime? endDate, string storeroom, string partStockType, bool isPartIssueType)
            {
                _startDate = startDate;
                _endDate = endDate;
                _storeroom = storeroom;
                _partStockType = partStockType;
                _isPartIssueType = isPartIssueType;
            }
        }
        #endregion
    }
}
