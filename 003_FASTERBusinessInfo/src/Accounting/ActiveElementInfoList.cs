/*
 * Builds read-only lists of ActiveElementInfo items through the CSLA data portal, with four ways
 * to filter: none, by the obsolete flag, by ActiveID with an optional obsolete flag, or by
 * ActiveID and a position with a comparison flag. Each GetInfoList overload passes a different
 * criteria type (none, bool, Criteria or PositionNoCriteria), so the data portal calls the
 * matching DataPortal_Fetch. Every fetch runs the same stored procedure with a different parameter
 * set and wraps each returned row through ActiveElementInfo's reader constructor. While loading,
 * the list is made writable with change events off, and both settings are switched back once the
 * reader is done.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Read-only list of ActiveElement data 
    /// </summary>
    [Serializable()]
    public class ActiveElementInfoList : ReadOnlyListBase<ActiveElementInfoList, ActiveElementInfo>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveElementInfoList"/> class.
        /// </summary>
        private ActiveElementInfoList()
        {
            // prevent direct creation
        }
        #endregion

        #region Factory Methods

        #region CanGetObject

        /// <summary>
        /// Determines whether this instance can get the object.
        /// </summary>
        /// <returns>Returns true if the user has permission to view a new ActiveElementInfoList. Returns false if the user does not have permission.</returns>
        public static bool CanGetObject()
        {
            // This method returns true unconditionally, so none of the four GetInfoList overloads
            // throws SecurityException as written.
            return true;
        }

        #endregion

        #region GetInfoList

        /// <summary>
        /// Gets the ActiveElementInfoList read only list.
        /// </summary>
        /// <returns>Returns a read only list of active elements.</returns>
        /// <exception cref="SecurityException">Thrown if user does not have permission to view the active elements.</exception>
        public static ActiveElementInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "ActiveElementInfoList"));
			
            // Passing no criteria routes to the parameterless DataPortal_Fetch, which sends no
            // parameters to the procedure.
            return DataPortal.Fetch<ActiveElementInfoList>();
        }
        public static ActiveElementInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "ActiveElementInfoList"));

            // A bare bool routes to DataPortal_Fetch(bool), so only @p_IsObsolete is sent.
            return DataPortal.Fetch<ActiveElementInfoList>(isObsolete);
        }
        public static ActiveElementInfoList GetInfoList(int activeID,bool? isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "ActiveElementInfoList"));

            // isObsolete may be null. Criteria keeps the null so that DataPortal_Fetch(Criteria)
            // can leave @p_IsObsolete out entirely.
            return DataPortal.Fetch<ActiveElementInfoList>(new Criteria(activeID,isObsolete));
        }
        public static ActiveElementInfoList GetInfoList(int activeID, int maxPoistionNo,bool isGreaterThan)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "ActiveElementInfoList"));

            // maxPoistionNo is stored as PositionNo and sent as @p_Position together with
            // isGreaterThan. How the two values combine is decided inside the stored procedure.
            return DataPortal.Fetch<ActiveElementInfoList>(new PositionNoCriteria(activeID,maxPoistionNo,isGreaterThan));
        }
        #region Nested criteria Class

        /// <summary>
        /// Each criteria type has a distinct CLR type, so each argument combination maps to its own
        /// DataPortal_Fetch overload. Both types are Serializable so the data portal can carry
        /// them.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _activeID;
            private readonly bool? _isObsolete;
            public int ActiveID
            {
                get
                {
                    return _activeID;
                }
            }
            public bool? IsObsolete
            {
                get
                {
                    return _isObsolete;
                }
            }
            public Criteria(int activeID,bool? isObsolete)
            {
                _activeID = activeID;
                _isObsolete = isObsolete;
            }
        }
        [Serializable]
        private class PositionNoCriteria
        {
            private readonly int _activeID;
            private readonly int _positionNo;
            private readonly bool _isGreaterThan;
            public int ActiveID
            {
                get
                {
                    return _activeID;
                }
            }
            public int PositionNo
            {
                get
                {
                    return _positionNo;
                }
            }
            /// <summary>
            /// DataPortal_Fetch(PositionNoCriteria) reads the comparison flag through this getter,
            /// which is named _IsGreaterThan.
            /// </summary>
            public bool _IsGreaterThan
            {
                get
                {
                    return _isGreaterThan;

                }
            }
            public PositionNoCriteria(int activeID,int positionNo, bool isGreaterThan)
            {
                _activeID = activeID;
                _positionNo = positionNo;
                _isGreaterThan = isGreaterThan;
            }
        }
        #endregion
        #endregion

        #endregion

        #region Data Access

        /// <summary>
        /// Gets a read-only collection of active elements.
        /// </summary>
        private void DataPortal_Fetch()
        {

            // Add is rejected while the list is read-only, so the list is unlocked for loading.
            // Change events are turned off so bound clients are not notified once per row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveElementGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        // Each row goes to the internal constructor, which reads the current row
                        // without advancing. An empty result gives an empty list, not an
                        // exception, unlike ActiveElementInfo.GetInfo.
                        while (dr.Read())
                            Add(new ActiveElementInfo(dr));
                    }
                }
                // These lines run only if reading finishes without throwing. They relock the list
                // and turn change events back on before it is returned.
                IsReadOnly = true;
                RaiseListChangedEvents = true;
            }
        }
        private void DataPortal_Fetch(bool criteria)
        {

            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveElementGet"))
                {

                    // The bool criteria is sent as-is, so both true and false filter; this
                    // overload cannot request all rows.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsObsolete", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        while (dr.Read())
                            Add(new ActiveElementInfo(dr));
                    }
                }
                IsReadOnly = true;
                RaiseListChangedEvents = true;
            }
        }
        private void DataPortal_Fetch(Criteria criteria)
        {

            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveElementGet"))
                {

                    cmd.Parameters.Add(mgr.CreateParameter("@p_ActiveID", criteria.ActiveID));
                    // A null IsObsolete leaves the parameter out. For example, Criteria(7, null)
                    // sends only @p_ActiveID = 7, while Criteria(7, false) sends both parameters.
                    if (criteria.IsObsolete.HasValue)
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    }
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        while (dr.Read())
                            Add(new ActiveElementInfo(dr));
                    }
                }
                IsReadOnly = true;
                RaiseListChangedEvents = true;
            }
        }
        private void DataPortal_Fetch(PositionNoCriteria criteria)
        {

            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveElementGet"))
                {

                    // All three parameters are always sent; unlike the Criteria path, none of them
                    // is optional here.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ActiveID", criteria.ActiveID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Position", criteria.PositionNo));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsGreaterThan", criteria._IsGreaterThan));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        while (dr.Read())
                            Add(new ActiveElementInfo(dr));
                    }
                }
                IsReadOnly = true;
                RaiseListChangedEvents = true;
            }
        }
        #endregion
    }
}
