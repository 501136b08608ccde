/*
 * Loads all permission rows for one role from Security.RolePermissionGet into a read-only list of
 * RolePermissionInfo. GetInfoList wraps the role ID in a private Criteria, and the data portal
 * hands it to DataPortal_Fetch. Each row is then turned into an item by RolePermissionInfo's
 * reader constructor. RoleInfo.Fetch calls GetInfoList once for every role it loads.
 */
using System;
using System.Security;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.Application.Security
{
    [Serializable()]
    public class RolePermissionInfoList : ReadOnlyListBase<RolePermissionInfoList, RolePermissionInfo>
    {

        #region Factory Methods

        private RolePermissionInfoList() { }

        public static bool CanGetObject()
        {
            return true;
        }

        public static RolePermissionInfoList GetInfoList(Int32 roleID)
        {
            if (!CanGetObject())
                throw new SecurityException("Not allowed to view RolePermissionInfoList");

            return DataPortal.Fetch<RolePermissionInfoList>(new Criteria(roleID));
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(Criteria criteria)
        {
            // Notifications and the read-only flag are lifted only for the load. Both are set back
            // after the connection closes, so callers receive a locked list.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager ctx =
              ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd =
                  ctx.CreateCommand(
                    System.Data.CommandType.StoredProcedure,
                    "Security.RolePermissionGet"))
                {
                    // Only @p_RoleID is sent, so the procedure may return several rows, one per
                    // permission. No rows gives an empty list.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", criteria.RoleID));

                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            RolePermissionInfo rolepermreturn = new RolePermissionInfo(rdr);
                            this.Add(rolepermreturn);
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion

        /// <summary>
        /// Serializable so the role ID can cross the data portal. Its type selects
        /// DataPortal_Fetch(Criteria).
        /// </summary>
        [Serializable()]
        class Criteria
        {
            #region Attributes

            private readonly int _roleID;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets the role ID used in the criteria.
            /// </summary>
            public int RoleID
            {
                get { return _roleID; }
            }

            #endregion

            #region Factory Methods
            /// <summary>
            /// Instantiates a new instance of a <see cref="Criteria"/> class.
            /// </summary>
            /// <param name="roleID">The role id.</param>
            public Criteria(int roleID)
            {
                _roleID = roleID;
            }

            #endregion
        }
    }
}
