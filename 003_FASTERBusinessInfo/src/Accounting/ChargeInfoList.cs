/*
 * Fetches a read-only list of charges from the Accounting.ChargeGet stored procedure, with one
 * ChargeInfo for each returned row. Three factory methods pick the query, and the data portal
 * chooses the matching DataPortal_Fetch overload by criteria type: none, Criteria, or
 * ManageDepartmentOverrideCriteria. The filtered overloads send the four optional IDs together
 * with the current user ID, and the override variant also sets an extra flag. Every overload opens
 * the list for writing, adds rows, and then locks it again.
 */
using System;
using System.Data;
using System.Security;
using System.Collections.Generic;
using FASTER.Application.Common;
using Csla;



namespace FASTER.BusinessInfo.Accounting 
{
    /// <summary>
    /// Charge Info List
    /// </summary>
    [Serializable]
    public class ChargeInfoList : ReadOnlyListBase<ChargeInfoList, ChargeInfo>
    {
    #region "Factory Methods"

        /// <summary>
        /// Private so that lists are only created through the factory methods and the data portal.
        /// </summary>
        private ChargeInfoList()
        { /* Require use of factory methods */ }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Calling with no criteria routes to the parameterless DataPortal_Fetch, which sends no
        /// filters.
        /// </summary>
        public static ChargeInfoList GetInfoList()
        {
            if (!ChargeInfoList.CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "ChargeInfoList"));

            return DataPortal.Fetch<ChargeInfoList>();
        }

        /// <summary>
        /// Each filter may be null; the values are passed on unchanged as stored-procedure
        /// parameters.
        /// </summary>
        public static ChargeInfoList GetInfoList(int? activeID, int? levelID, int? assetID, int? departmentID)
        {
            if (!ChargeInfoList.CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "ChargeInfoList"));

            return DataPortal.Fetch<ChargeInfoList>(new Criteria(activeID, levelID, assetID, departmentID));
        }

        /// <summary>
        /// Takes the same filters as GetInfoList, but wraps them in a different criteria type, so
        /// the portal runs the override overload.
        /// </summary>
        public static ChargeInfoList GetInfoListManageDepartmentOverride(int? activeID, int? levelID, int? assetID, int? departmentID)
        {
            if (!ChargeInfoList.CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "ChargeInfoList"));

            return DataPortal.Fetch<ChargeInfoList>(new ManageDepartmentOverrideCriteria(activeID, levelID, assetID, departmentID));
        }

    #endregion //Factory Methods

    #region "Data Access"

        private void DataPortal_Fetch()
        {
            // A read-only list rejects Add, so it is unlocked for loading, and change
            // notifications are muted so that each added row raises no event.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeGet"))
            using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
            { while (dr.Read()) { Add(new ChargeInfo(dr)); } }

            // Restores notifications and the read-only lock once all rows are in; an empty result
            // leaves an empty list and raises no error.
            this.RaiseListChangedEvents = true;
            this.IsReadOnly = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeGet"))
			{
				cmd.Parameters.Add(connectionManager.CreateParameter("@p_ActiveID", criteria.ActiveID));
				cmd.Parameters.Add(connectionManager.CreateParameter("@p_LevelID", criteria.LevelID));
				cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", criteria.AssetID));
				cmd.Parameters.Add(connectionManager.CreateParameter("@p_DepartmentID", criteria.DepartmentID));
				// The current user ID is sent with every filtered query, though not with the
				// parameterless one.
				cmd.Parameters.Add(connectionManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    while (dr.Read())
                        Add(new ChargeInfo(dr));
            }

            this.RaiseListChangedEvents = true;
            this.IsReadOnly = true;
        }

        private void DataPortal_Fetch(ManageDepartmentOverrideCriteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeGet"))
            {
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_ActiveID", criteria.ActiveID));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_LevelID", criteria.LevelID));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", criteria.AssetID));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_DepartmentID", criteria.DepartmentID));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                // This flag is the only parameter that separates this query from the plain
                // Criteria overload.
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_IsFormManageDepartmentOverride", true));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    while (dr.Read())
                        Add(new ChargeInfo(dr));
            }

            this.RaiseListChangedEvents = true;
            this.IsReadOnly = true;
        }

    #endregion //Data Access

    #region "Criteria"

        /// <summary>
        /// Criteria used to fetch the ChargeInfoList
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            #region "Criteria Attributes"
            /// <summary>
            /// Readonly fields set once in the constructor; the criteria object is only carried to
            /// the data access method.
            /// </summary>
            private readonly int? _activeID;
            private readonly int? _levelID;
            private readonly int? _assetID;
            private readonly int? _departmentID;
            #endregion

            #region "Criteria Properties"
            public int? ActiveID { get { return _activeID; } }
            public int? LevelID { get { return _levelID; } }
            public int? AssetID { get { return _assetID; } }
            public int? DepartmentID { get { return _departmentID; } }
            #endregion

            public Criteria(int? activeID, int? levelID, int? assetID, int? departmentID)
            {
                this._activeID = activeID;
                this._levelID = levelID;
                this._assetID = assetID;
                this._departmentID = departmentID;
            }
        }

        /// <summary>
        /// Has the same fields as Criteria; it exists as a separate type so that DataPortal.Fetch
        /// dispatches to the override overload, and it is serializable so that the portal can pass
        /// it along.
        /// </summary>
        [Serializable]
        private class ManageDepartmentOverrideCriteria
        {
            #region "Criteria Attributes"
            private readonly int? _activeID;
            private readonly int? _levelID;
            private readonly int? _assetID;
            private readonly int? _departmentID;
            #endregion

            #region "Criteria Properties"
            public int? ActiveID { get { return _activeID; } }
            public int? LevelID { get { return _levelID; } }
            public int? AssetID { get { return _assetID; } }
            public int? DepartmentID { get { return _departmentID; } }
            #endregion

            public ManageDepartmentOverrideCriteria(int? activeID, int? levelID, int? assetID, int? departmentID)
            {
                this._activeID = activeID;
                this._levelID = levelID;
                this._assetID = assetID;
                this._departmentID = departmentID;
            }
        }

        #endregion //Criteria
    }
}
