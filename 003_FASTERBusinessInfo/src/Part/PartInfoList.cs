/*
 * Loads read-only collections of PartInfo rows through the CSLA data portal, with one public
 * factory method per filter: none, storeroom, bin location or user ID. Each factory passes a
 * differently typed argument to DataPortal.Fetch, and that type selects the matching
 * DataPortal_Fetch overload. Every overload calls the same stored procedure, Inventory.PartGet,
 * and sets at most one filter parameter. During the load the list is unlocked so rows can be
 * added, and it is locked again afterwards.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Part {
    [Serializable]
    public class PartInfoList : ReadOnlyListBase<PartInfoList, PartInfo> {
        #region   Constructor

        /// <summary>
        /// Callers obtain lists only through the static factory methods below, which hand
        /// construction to the data portal.
        /// </summary>
        private PartInfoList() {
            // prevent direct creation
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the current principal has permissions to retrieve the object.
        /// </summary>
        /// <returns>true if the user has permissions; otherwise false.</returns>
        public static bool CanGetObject() {
            // This returns true unconditionally, so the SecurityException branches in the factory
            // methods are never taken while this stays as it is.
            return true;
        }

        /// <summary>
        /// Retrieves the complete list of components from the database.
        /// </summary>
        /// <returns>PartInfoList</returns>
        public static PartInfoList GetInfoList() {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(PartInfoList).Name));

            // With no criteria argument, the data portal calls the parameterless DataPortal_Fetch,
            // which adds every row the procedure returns.
            return DataPortal.Fetch<PartInfoList>();
        }

        /// <summary>
        /// Retrieves a filtered list of components from the specified storeroom.
        /// </summary>
        /// <param name="storeroom">Storeroom containing filtered list</param>
        /// <returns>PartInfoList</returns>
        public static PartInfoList GetInfoList(string storeroom) {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(PartInfoList).Name));

            // A string argument routes to DataPortal_Fetch(string), which sends it as the
            // storeroom filter.
            return DataPortal.Fetch<PartInfoList>(storeroom);
        }

        /// <summary>
        /// Retrieves a filtered list of components from the specified bin location.
        /// </summary>
        /// <param name="binLocation">Bin location containing filtered list</param>
        /// <returns>PartInfoList</returns>
        public static PartInfoList GetInfoListByBinLocation(string binLocation) {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(PartInfoList).Name));

            // The bin location is wrapped in Criteria because a bare string would be routed to the
            // storeroom overload instead.
            var criteria = new Criteria(binLocation);

            return DataPortal.Fetch<PartInfoList>(criteria);
        }

        /// <summary>
        /// Retrieves a list of components the specified user has access to.
        /// </summary>
        /// <param name="userID">ID of the user with access to list</param>
        /// <returns>PartInfoList</returns>
        public static PartInfoList GetInfoListByUserID(int userID) {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(PartInfoList).Name));

            // An int argument routes to DataPortal_Fetch(int), which sends it as the user filter.
            return DataPortal.Fetch<PartInfoList>(userID);
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch() {
            // Change notifications are switched off so that adding rows does not raise one event
            // per row. IsReadOnly is cleared because Add is not permitted while the list is
            // locked.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartGet")) {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        while (dr.Read()) {
                            // Each row is turned into a PartInfo by its internal constructor,
                            // which reads the current reader row by column name.
                            Add(new PartInfo(dr));
                        }
                    }
                }
            }
            // The list is locked again before notifications are restored, so consumers only ever
            // see it read-only.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(string criteria) {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartGet")) {
                    // This is the only filter set for this call. An empty storeroom string is sent
                    // as-is rather than dropped.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        while (dr.Read()) {
                            Add(new PartInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(int criteria) {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartGet")) {
                    // The user ID is the only filter set here. A value of 0 is still sent as a
                    // parameter.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        while (dr.Read()) {
                            Add(new PartInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria) {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartGet")) {

                    // BinLocation comes from the Criteria wrapper and is the only parameter added
                    // for this call.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BinLocation", criteria.BinLocation));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        while (dr.Read()) {
                            Add(new PartInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Represents the criteria used to filter results.
        /// </summary>
        [Serializable]
        public class Criteria {
            /// <summary>
            /// The field is readonly and set only in the constructor, so a Criteria cannot change
            /// after it is passed to the data portal. The class is marked Serializable so it can be
            /// carried across the portal.
            /// </summary>
            private readonly string _binLocation;
            public string BinLocation{ get{ return _binLocation; } }

            public Criteria(string binLocation) {
                _binLocation = binLocation;
            }
        }
        #endregion
    }
}
