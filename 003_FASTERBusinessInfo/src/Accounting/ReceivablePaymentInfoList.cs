/*
 * Loads the payments of one receivable, or every payment when no id is given, into a read-only
 * CSLA list. Each GetInfoList overload sends its criteria through the data portal. The portal
 * picks the DataPortal_Fetch whose parameters match. Both fetches run the same stored procedure
 * and turn each returned row into a ReceivablePaymentInfo through its reader constructor.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class ReceivablePaymentInfoList : ReadOnlyListBase<ReceivablePaymentInfoList, ReceivablePaymentInfo>
    {
        private ReceivablePaymentInfoList() { }

        /// <summary>
        /// Returns true for all callers, so neither GetInfoList overload throws.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static ReceivablePaymentInfoList GetInfoList(int receivableID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReceivablePaymentInfoList"));
            return DataPortal.Fetch<ReceivablePaymentInfoList>(receivableID);
        }

        public static ReceivablePaymentInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReceivablePaymentInfoList"));
            return DataPortal.Fetch<ReceivablePaymentInfoList>();
        }

        private void DataPortal_Fetch()
        {
            // A read-only list refuses Add, and with events on, each row would raise its own
            // ListChanged; both flags are set back once loading ends.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmdWrapper = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.ReceivablePaymentGet"))
                {
                    using (var rdr = new NullableDataReader(cmdWrapper.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // An empty result leaves the list empty instead of throwing, unlike
                            // the single-payment fetch.
                            Add(new ReceivablePaymentInfo(rdr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
            IsReadOnly = true;

        }

        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmdWrapper = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.ReceivablePaymentGet"))
                {
                    // Same procedure as the parameterless fetch, narrowed to the payments of one
                    // receivable.
                    cmdWrapper.Parameters.Add(ctx.CreateParameter("@p_ReceivableID", criteria));
                    using (var rdr = new NullableDataReader(cmdWrapper.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new ReceivablePaymentInfo(rdr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
            IsReadOnly = true;
        }
    }
}
