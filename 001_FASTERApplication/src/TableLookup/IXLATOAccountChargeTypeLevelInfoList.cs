/*
 * Builds a read-only list of account charge type levels from
 * faster.IXLATOAccountChargeTypeLevelGet, either with no parameter or filtered by an IsObsolete
 * flag. Both GetInfoList overloads call DataPortal.Fetch directly, and the data portal picks the
 * parameterless or bool DataPortal_Fetch from the criteria given. Each fetch opens the list for
 * adding with notifications off, adds one IXLATOAccountChargeTypeLevelInfo per row, then locks the
 * list and turns notifications back on.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Permissions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class IXLATOAccountChargeTypeLevelInfoList : ReadOnlyListBase<IXLATOAccountChargeTypeLevelInfoList, IXLATOAccountChargeTypeLevelInfo>
    {
        #region Constructors

        private IXLATOAccountChargeTypeLevelInfoList()
        { /* require use of factory methods */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can get an object.
        /// </summary>
        public static Boolean CanGetObject()
        {
            return true;

        }

        /// <summary>
        /// Gets all information on the desired Level.
        /// </summary>
        public static IXLATOAccountChargeTypeLevelInfoList GetInfoList()
        {

            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAccountChargeTypeLevelInfoList"));

            // Unlike the account activity and billing type lists, this goes straight to
            // DataPortal.Fetch rather than through DataPortalCache.
            return DataPortal.Fetch<IXLATOAccountChargeTypeLevelInfoList>();
        }

        public static IXLATOAccountChargeTypeLevelInfoList GetInfoList(Boolean isObsolete)
        {

            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAccountChargeTypeLevelInfoList"));

            // The bool criteria routes to DataPortal_Fetch(bool). For example, GetInfoList(true)
            // sends @p_IsObsolete as true.
            return DataPortal.Fetch<IXLATOAccountChargeTypeLevelInfoList>(isObsolete);
        }

        #endregion

        #region Server-side Code

        /// <summary>
        /// Load the list from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Add needs the list to be writable, and suppressing events avoids one notification
            // per row during the load.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAccountChargeTypeLevelGet"))
                {
                    // With no parameter sent, each row the procedure returns is added. If there
                    // are no rows, the list stays empty.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new IXLATOAccountChargeTypeLevelInfo(dr));
                        }
                    }
                }

            }
            // These lines run only after a load that did not throw, so the list is read-only again
            // by the time events resume.
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAccountChargeTypeLevelGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsObsolete", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new IXLATOAccountChargeTypeLevelInfo(dr));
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
