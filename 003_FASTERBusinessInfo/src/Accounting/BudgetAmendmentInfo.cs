/*
 * Loads one budget amendment as a read-only CSLA object, either by id through GetInfo or from the
 * current row of a reader a caller already holds. GetInfo passes the id to the CSLA data portal,
 * which runs DataPortal_Fetch. That method opens a tenant connection, runs the amendment stored
 * procedure and hands the first row to Fetch, the same mapper the reader constructor uses. The
 * date properties hold the values as loaded and convert them to local time each time they are
 * read.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class BudgetAmendmentInfo : ReadOnlyBase<BudgetAmendmentInfo>
    {
        /// <summary>
        /// Property metadata is static and shared by every instance; the getters below return the
        /// per-object values that Fetch loads.
        /// </summary>
        private static readonly PropertyInfo<int> AmendmentIDProperty = RegisterProperty<int>(typeof(BudgetAmendmentInfo), new PropertyInfo<int>("AmendmentID", "Amendment ID"));
        public int AmendmentID
        {
            get { return GetProperty<int>(AmendmentIDProperty); }
        }
        private static readonly PropertyInfo<int> BudgetIDProperty = RegisterProperty<int>(typeof(BudgetAmendmentInfo), new PropertyInfo<int>("BudgetID", "Budget ID"));
        public int BudgetID
        {
            get { return GetProperty<int>(BudgetIDProperty); }
        }
        private static readonly PropertyInfo<decimal> BudgetAmendmentAmountProperty = RegisterProperty(typeof(BudgetAmendmentInfo), new PropertyInfo<decimal>("AmendmentAmount ", "Budget Amendment Amount"));
        public decimal BudgetAmendmentAmount
        {
            get { return GetProperty<decimal>(BudgetAmendmentAmountProperty); }
        }
        private static readonly PropertyInfo<string> CommentProperty = RegisterProperty(typeof(BudgetAmendmentInfo), new PropertyInfo<string>("Comment", "Comment"));
        public string Comment
        {
            get { return GetProperty<string>(CommentProperty); }
        }
        private static readonly PropertyInfo<DateTime> DatePostedProperty = RegisterProperty(typeof(BudgetAmendmentInfo), new PropertyInfo<DateTime>("DatePosted", "Date Posted"));
        public DateTime DatePosted
        {
            // The conversion runs inside the getter, so the value held in the object stays exactly
            // as it came from the reader.
            get { return Application.Common.Function.ToLocalTime(GetProperty<DateTime>(DatePostedProperty)); }
        }
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty(typeof(BudgetAmendmentInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            get { return Application.Common.Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty(typeof(BudgetAmendmentInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }
        /// <summary>
        /// The data portal needs this to create an empty instance before it calls DataPortal_Fetch;
        /// outside code goes through GetInfo instead.
        /// </summary>
        private BudgetAmendmentInfo() { }

        /// <summary>
        /// For code that already has a reader positioned on a row; Fetch maps that row and never
        /// calls Read, so the caller stays in charge of advancing the reader.
        /// </summary>
        internal BudgetAmendmentInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        /// <summary>
        /// Returns true for every caller, so the SecurityException in GetInfo is not reached as the
        /// code stands.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static BudgetAmendmentInfo GetInfo(int amendmentID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "BudgetAmendmentInfo"));
            // The data portal picks DataPortal_Fetch(int) because the criteria passed is an int.
            return DataPortal.Fetch<BudgetAmendmentInfo>(amendmentID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmdWrapper = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.BudgetAmendmentGet"))
                {
                    cmdWrapper.Parameters.Add(ctx.CreateParameter("@p_AmendmentID", criteria));
                    using (var dr = new NullableDataReader(cmdWrapper.ExecuteReader(true)))
                    {
                        // Only the first row is used; if the procedure returns no row, a
                        // DataPortalException is thrown rather than handing back an empty object.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.BudgetAmendmentInfoGet, this);
                    }
                }
            }
        }
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(BudgetIDProperty, dr.GetInt32("BudgetID"));
            LoadProperty<int>(AmendmentIDProperty, dr.GetInt32("AmendmentID"));
            // The column is named Amount, while the property it fills is BudgetAmendmentAmount.
            LoadProperty<decimal>(BudgetAmendmentAmountProperty, dr.GetDecimal("Amount"));
            LoadProperty<string>(CommentProperty, dr.GetString("Comment"));
            LoadProperty<DateTime>(DatePostedProperty, dr.GetDateTime("DatePosted"));
            LoadProperty<DateTime>(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty<int>(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
        }
    }
}
