/*
 * Loads every other-cost record for one document as a read-only list. GetInfoList passes the
 * document ID through the data portal to DataPortal_Fetch, which runs Maint.OtherCostGet with
 * @p_DocumentID. It builds one OtherCostInfo per row through that class's reader constructor.
 */
using System;
using Csla;
using System.Security;
using System.Data.SqlClient;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable()]
    public class OtherCostInfoList : ReadOnlyListBase<OtherCostInfoList, OtherCostInfo>
    {
        #region Constructor

        private OtherCostInfoList() { }// Prevent direct creation

        #endregion

        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }
        public static OtherCostInfoList GetInfoList(int documentID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "OtherCostInfoList"));

            return DataPortal.Fetch<OtherCostInfoList>(documentID);
        }
        /// <summary>
        /// The fetch runs inside a TransactionScope whose timeout is
        /// GlobalConstants.TRANSACTION_TIMEOUT.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events stay off, and the read-only lock is lifted, only while rows are
            // added; both are restored once the reader is done. A result with no rows leaves an
            // empty list.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = conn.CreateCommand(CommandType.StoredProcedure, "Maint.OtherCostGet"))
                {
                    cmd.Parameters.Add(conn.CreateParameter("@p_DocumentID", criteria));

                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            OtherCostInfo otherCost = new OtherCostInfo(reader);
                            this.Add(otherCost);
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
