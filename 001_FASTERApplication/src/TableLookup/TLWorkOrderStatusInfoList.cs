/*
 * Builds a read-only list of work order statuses from faster.TLWorkOrderStatusGet with no filter,
 * with an IsObsolete flag, or with IsObsolete and IsDowntime together. The three GetInfoList
 * overloads call DataPortal.Fetch with nothing, a bool, or a nested Criteria object, and the data
 * portal runs the DataPortal_Fetch overload that matches that type. Each fetch adds one
 * TLWorkOrderStatusInfo per returned row while the list is writable and silent, then locks it and
 * restores notifications.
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
    public class TLWorkOrderStatusInfoList : ReadOnlyListBase<TLWorkOrderStatusInfoList, TLWorkOrderStatusInfo>
    {
        #region Criteria

        /// <summary>
        /// Criteria carries both flags as one object because the data portal takes a single
        /// criteria argument. It is marked serializable so it can travel with the data portal call.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            /// <summary>
            /// Both flags are readonly and set once in the constructor, so a Criteria cannot change
            /// after it is created.
            /// </summary>
            private readonly Boolean _isObsolete;
            private readonly Boolean _isDowntime;

            public Boolean IsObsolete
            {
                get { return _isObsolete; }
            }

            public Boolean IsDowntime
            {
                get { return _isDowntime; }
            }

            public Criteria(Boolean isObsolete, Boolean isDowntime)
            {
                _isObsolete = isObsolete;
                _isDowntime = isDowntime;
            }
        }

        #endregion

        #region Constructors

        private TLWorkOrderStatusInfoList()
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
        /// Gets all information on the desired View.
        /// </summary>
        public static TLWorkOrderStatusInfoList GetInfoList()
        {

            // CanGetObject returns true, so this guard and the guards in the other overloads pass
            // for every caller.
            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLWorkOrderStatusInfoList"));

            return DataPortal.Fetch<TLWorkOrderStatusInfoList>();
        }

        public static TLWorkOrderStatusInfoList GetInfoList(Boolean isObsolete)
        {

            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLWorkOrderStatusInfoList"));

            // A bool argument routes to DataPortal_Fetch(Boolean), which sends only @p_IsObsolete.
            return DataPortal.Fetch<TLWorkOrderStatusInfoList>(isObsolete);
        }

        public static TLWorkOrderStatusInfoList GetInfoList(Boolean isObsolete, Boolean isDowntime)
        {

            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLWorkOrderStatusInfoList"));

            // Wrapping the flags in Criteria routes to DataPortal_Fetch(Criteria). For example,
            // GetInfoList(false, true) sends @p_IsObsolete as false and @p_IsDowntime as true.
            return DataPortal.Fetch<TLWorkOrderStatusInfoList>(new Criteria(isObsolete, isDowntime));
        }

        #endregion

        #region Server-side Code

        /// <summary>
        /// Load the list from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Add requires IsReadOnly to be false, and events are suppressed so that no
            // notification fires for each added row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLWorkOrderStatusGet"))
                {
                    // No parameters are sent, so every row the procedure returns becomes an entry.
                    // An empty result gives an empty list.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLWorkOrderStatusInfo(dr));
                        }
                    }
                }

            }
            // These lines are reached only when loading did not throw. Locking the list before
            // events resume means it is read-only again once notifications restart.
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        private void DataPortal_Fetch(Boolean criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLWorkOrderStatusGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsObsolete", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLWorkOrderStatusInfo(dr));
                        }
                    }
                }

            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLWorkOrderStatusGet"))
                {
                    // Each flag is read from the Criteria and sent under its own parameter name in
                    // the same call.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsDowntime", criteria.IsDowntime));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // As in the other two fetches, each TLWorkOrderStatusInfo is built
                            // from the reader's current row by its reader constructor.
                            this.Add(new TLWorkOrderStatusInfo(dr));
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
