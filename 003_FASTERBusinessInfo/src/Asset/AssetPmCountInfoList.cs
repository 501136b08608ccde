/*
 * Loads a read-only list of per-PM asset counts for a date range and an obsolete flag. GetInfoList
 * wraps the arguments in a private Criteria object and passes it to the CSLA data portal, which
 * calls the matching DataPortal_Fetch. That method runs the stored procedure with the converted
 * dates, the flag and, when an identity is present, the user's ID. It builds one AssetPmCountInfo
 * per result row, lifting the read-only lock only while rows are added.
 */
using System;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// AssetPmCountInfoList SortedList BO
    /// </summary>
    [Serializable()]
    public class AssetPmCountInfoList : ReadOnlyListBase<AssetPmCountInfoList, AssetPmCountInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return ( true );
        }

        #endregion


        private AssetPmCountInfoList()
        { /* require use of factory method */ }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <returns></returns>
        public static AssetPmCountInfoList  GetInfoList(DateTime startDate , DateTime endDate, bool  isObsolete)
        {
            // CanGetObject returns true here, so the SecurityException path is taken only if that
            // method is changed to deny access.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPmCountInfoList"));

            return DataPortal.Fetch<AssetPmCountInfoList>(new Criteria(startDate, endDate, isObsolete));
        }
        #region Data Access
        /// <summary>
        /// Serializable so the data portal can carry the range and flag to wherever
        /// DataPortal_Fetch runs.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly DateTime _startDate = DateTime.MinValue;
            private readonly DateTime _endDate = DateTime.MinValue;
            private readonly bool  _isObsolete;
            /// <summary>
            /// The third argument is stored and exposed as IsObsolete.
            /// </summary>
            public Criteria(DateTime startDate, DateTime endDate , bool isCalendar)
            {
                _startDate = startDate;
                _endDate = endDate;
                _isObsolete = isCalendar;
            }
            public DateTime StartDate
            {
                get { return _startDate; }
            }
            public DateTime EndDate
            {
                get { return _endDate; }
            }
            public bool  IsObsolete
            {
                get { return _isObsolete; }
            }
        }
        /// <summary>
        /// DataPortal_Fetch
        /// </summary>
        /// <param name="criteria">criteria value</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // Change notifications are suppressed and the read-only lock lifted so Add can be
            // called for each row; both are restored at the end of the method.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmCountGet"))
                {

                    cmd.Parameters.Add(cm.CreateParameter("@p_StartDate", Function.ToUtc(criteria.StartDate)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_EndDate", Function.ToUtc(criteria.EndDate)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsObsolete", criteria.IsObsolete));

                    // The cast throws InvalidCastException if the current identity is of another
                    // type. A null identity skips the user parameter, so the procedure then runs
                    // without @p_UserID.
                    ZENNOTIAIdentity zennotiaCommonInfoExIdentity = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;

                    if (zennotiaCommonInfoExIdentity != null)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_UserID", zennotiaCommonInfoExIdentity.UserId));
                    }
                   
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes one item through the internal constructor, which
                            // reads AssetPmCount, Pm and PmDesc from the current reader position.
                            AssetPmCountInfo  curInfo = new AssetPmCountInfo(dr);
                            this.Add(curInfo);
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
       
        #endregion
    }

}
