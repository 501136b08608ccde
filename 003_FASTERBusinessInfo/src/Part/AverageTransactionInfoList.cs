using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// AverageTransactionInfoList (read only list)<br/>
    /// This is a generated base class of <see cref="AverageTransactionInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a root collection.
    /// </remarks>
    [Serializable]
    public class AverageTransactionInfoList : ReadOnlyListBase<AverageTransactionInfoList, AverageTransactionInfo>
    {
        #region Constructor

        /// <summary>
        /// Private so that collections come only from GetInfoList through the data portal.
        /// </summary>
        private AverageTransactionInfoList()
        { /* Require use of factory method */ }
        #endregion

        #region Business Methods

        /// <summary>
        /// Determines whether the collection can be retrieved.
        /// </summary>
        /// <returns>true if the collection can be retrieved; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="AverageTransactionInfoList"/> collection.
        /// </summary>
        /// <param name="transactionID">The transaction ID.</param>
        /// <returns>A reference to the fetched <see cref="AverageTransactionInfoList"/> collection.</returns>
        public static AverageTransactionInfoList GetInfoList(int transactionID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AverageTransactionInfoList"));

            // Returns an empty list when the transaction has no average-transaction rows. No
            // exception is raised for that case.
            return Csla.DataPortal.Fetch<AverageTransactionInfoList>(transactionID);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="AverageTransactionInfoList"/> collection from the database.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // The list is locked as read-only, so it must be opened before Add. Events are muted
            // during the load so that each row adds no notification.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cm = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.AverageTransactionGet"))
                {
                    // @p_AvgTransactionList is not sent, unlike the single-object fetch, which
                    // sends false. The procedure's own default for that parameter therefore
                    // applies.
                    cm.Parameters.Add(mgr.CreateParameter("@p_TransactionID", criteria));

                    using (var dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Every row is added in the order the procedure returns it. No
                            // duplicates are filtered out.
                            Add(new AverageTransactionInfo(dr));
                        }
                    }
                }
            }
            // The list is relocked before notifications resume, so listeners never see it as
            // editable.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
