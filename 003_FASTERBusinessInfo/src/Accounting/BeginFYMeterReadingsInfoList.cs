/*
 * Builds a read-only list of BeginFYMeterReadingsInfo rows from the
 * Accounting.BeginFYMeterReadingHistoryGet stored procedure. Access requires the
 * AccountChargeTypeGet accounting permission.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable()]
    public class BeginFYMeterReadingsInfoList
        : ReadOnlyListBase<BeginFYMeterReadingsInfoList, BeginFYMeterReadingsInfo>
    {

        #region Constructors

        private BeginFYMeterReadingsInfoList() { }
        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            // Uses the AccountChargeTypeGet permission; no separate permission is checked for this
            // list.
            return AccountingPermission.Check(AccountingPerm.AccountChargeTypeGet);
        }
        public static BeginFYMeterReadingsInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "BeginFYMeterReadings"));

            return DataPortal.Fetch<BeginFYMeterReadingsInfoList>();
        }

        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.BeginFYMeterReadingHistoryGet"))
                {
                    // Uses CSLA's SafeDataReader, which returns default values instead of DBNull,
                    // so BeginFYMeterReadingsInfo is built from that reader type and not from
                    // NullableDataReader.
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new BeginFYMeterReadingsInfo(dr));
                        }
                    }
                }
            }
            // The list is locked again before events are re-enabled, in the same order as the
            // other list fetches.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
