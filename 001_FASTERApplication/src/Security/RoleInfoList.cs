/*
 * Loads every role returned by Security.Role_Get, called with no parameters, into a read-only list
 * of RoleInfo items. DataPortal_Fetch builds each item from the reader's current row, and through
 * RoleInfo's reader constructor each item then fetches its own permission list.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.Application.Security
{
    [Serializable()]
    public class RoleInfoList : ReadOnlyListBase<RoleInfoList, RoleInfo>
    {

        #region Factory Methods

        private RoleInfoList()
        { /* require use of factory methods */ }

        public static bool CanGetObject()
        {
            return true;
        }

        public static RoleInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException("Not allowed to view RoleInfoList");

            return DataPortal.Fetch<RoleInfoList>();
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch()
        {
            // List-changed events and the read-only flag are turned off so Add can fill the list
            // without notifications. Both are restored after the reader and connection are done.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager ctx =
              ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd =
                  ctx.CreateCommand(
                    System.Data.CommandType.StoredProcedure,
                    "Security.Role_Get"))
                {
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            RoleInfo rolereturn = new RoleInfo(rdr);
                            this.Add(rolereturn);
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
