using System;
using System.Data;
using FASTER.Application.Common;
using Csla;
using System.Security.Principal;
using System.Security;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Represents a readonly collection of <see cref="PartReceiveCountInfo"/> objects.
    /// </summary>
    [Serializable]
    public class PartReceiveCountInfoList : ReadOnlyListBase<PartReceiveCountInfoList, PartReceiveCountInfo>
    {
        #region Factory Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="PartReceiveCountInfoList"/> class.
        /// </summary>
        private PartReceiveCountInfoList() { }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Always true, so the check in GetInfoList never throws while this holds.
            return true;
        }

        /// <summary>
        /// Gets the info list.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="storeroom">The storeroom.</param>
        /// <returns></returns>
        public static PartReceiveCountInfoList GetInfoList(DateTime? startDate, DateTime? endDate, string storeroom)
        {
            // The message names PartIssueCountInfoList, not this class.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartIssueCountInfoList"));

            // Dates and storeroom are wrapped in a PartReceiveCriteria; null dates are passed on
            // unchanged, not converted to UTC.
            return DataPortal.Fetch<PartReceiveCountInfoList>(new object[] { new PartReceiveCriteria(startDate, endDate, storeroom) });
        }
        #endregion

        #region Data Access
        /// <summary>
        /// The data access method to fetch a list of part receive counts
        /// </summary>
        /// <param name="partReceiveCriteria">The part received criteria.</param>
        protected void DataPortal_Fetch(PartReceiveCriteria partReceiveCriteria)
        {

            // Events are off and the list is opened for edits while rows are added; both are
            // restored after the reader is read.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.PartReceiveStockNonStockCountGet"))
                {
                    // The current user id is sent with the filters as @p_UserID.
                    cmd.Parameters.Add(ccm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    cmd.Parameters.Add(ccm.CreateParameter("@p_StartDate", partReceiveCriteria.StartDate));
                    cmd.Parameters.Add(ccm.CreateParameter("@p_EndDate", partReceiveCriteria.EndDate));
                    cmd.Parameters.Add(ccm.CreateParameter("@p_Storeroom", partReceiveCriteria.Storeroom));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // One item per storeroom row returned; no match gives an empty list.
                            Add(new PartReceiveCountInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

        #region ===== INNER CLASS =====

        /// <summary>
        /// Represents a Part Received Info criteria
        /// </summary>
        [Serializable]
        public class PartReceiveCriteria
        {
            #region variabelen

            private readonly DateTime? _startDate;
            private readonly DateTime? _endDate;
            private readonly string _storeroom;

            #endregion
            #region Properties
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
            #endregion

            #region Constructor
            /// <summary>
            /// Initializes a new instance of the <see cref="PartReceiveCriteria"/> class.
            /// </summary>
            /// <param name="startDate">The start date.</param>
            /// <param name="endDate">The end date.</param>
            /// <param name="storeroom">The storeroom.</param>
            public PartReceiveCriteria(DateTime? startDate, DateTime? endDate, string storeroom)
            {
                _startDate = startDate;
                _endDate = endDate;
                _storeroom = storeroom;
            }

            #endregion
        }
        #endregion

    }
}
