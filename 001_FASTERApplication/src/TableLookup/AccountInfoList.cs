/*
 * Loads every account lookup row into a read-only list. GetInfoList sends the request through the
 * data portal to DataPortal_Fetch. That method wraps each row of the stored procedure result in an
 * AccountInfo through its reader constructor.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class AccountInfoList : ReadOnlyListBase<AccountInfoList, AccountInfo>
    {
        #region Constructor
        private AccountInfoList()
        {
        }
        #endregion

        #region Authorization Rules
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Method
        public static AccountInfoList GetInfoList()
        {
            // CanGetObject returns true, so the call continues to the data portal.
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountInfoList"));
            }
            return DataPortal.Fetch<AccountInfoList>();
        }
        #endregion

        #region DataAccess
        private void DataPortal_Fetch()
        {
            // List-change events are switched off and the read-only lock is lifted so Add is
            // allowed during loading. Both settings are restored after the last row is added,
            // leaving the list read-only to callers.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.AccountGetAll"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new AccountInfo(dr));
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
