/*
 * Builds a read-only list of account activities from faster.IXLATOAccountActivityGet, either
 * unfiltered or filtered by an IsObsolete flag. Each GetInfoList overload goes through
 * DataPortalCache.DataPortalFetch. The matching private DataPortal_Fetch reads every row and hands
 * it to the internal reader constructor of IXLATOAccountActivityInfo. Both fetch methods unlock
 * the list for adding, load it with change notifications off, then lock it and restore
 * notifications.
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
    public class IXLATOAccountActivityInfoList : ReadOnlyListBase<IXLATOAccountActivityInfoList, IXLATOAccountActivityInfo>
    {
        #region Constructors

        private IXLATOAccountActivityInfoList()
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
        /// Gets all information on the desired AccountActivity.
        /// </summary>
        public static IXLATOAccountActivityInfoList GetInfoList()
        {

            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAccountActivityInfoList"));

            // Unlike the single-item class, requests here go through
            // DataPortalCache.DataPortalFetch rather than DataPortal.Fetch.
            return DataPortalCache.DataPortalFetch<IXLATOAccountActivityInfoList>();
        }

        /// <summary>
        /// Gets all information on the desired AccountActivity.
        /// </summary>
        public static IXLATOAccountActivityInfoList GetInfoList(Boolean isObsolete)
        {

            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAccountActivityInfoList"));

            return DataPortalCache.DataPortalFetch<IXLATOAccountActivityInfoList, Boolean>(isObsolete);
        }

        #endregion

        #region Server-side Code

        /// <summary>
        /// Load the list from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Notifications are off while rows are added, so bound consumers see no per-item
            // events. IsReadOnly must be false because a read-only list rejects Add.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAccountActivityGet"))
                {
                    // No parameter is sent, so every row the procedure returns becomes an entry.
                    // An empty result leaves an empty list rather than throwing.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new IXLATOAccountActivityInfo(dr));
                        }
                    }
                }

            }
            // Restoring IsReadOnly before RaiseListChangedEvents leaves the list locked by the
            // time events resume. These two lines run only if loading finished without an
            // exception.
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        /// <summary>
        /// Load the list from the database.
        /// </summary>
        private void DataPortal_Fetch(Boolean criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAccountActivityGet"))
                {
                    // The flag is sent as @p_IsObsolete. For example, GetInfoList(false) passes
                    // false, and the list holds whatever rows the procedure returns for that
                    // value.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsObsolete", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new IXLATOAccountActivityInfo(dr));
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
