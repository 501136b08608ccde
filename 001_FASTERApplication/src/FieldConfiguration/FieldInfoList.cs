/*
 * Read-only list of FieldInfo items for a field domain, with three ways to narrow it. Each public
 * GetInfoList overload wraps its arguments in a different criteria type: a plain string,
 * CriteriaCategory or Criteria. The data portal then runs the DataPortal_Fetch whose parameter
 * type matches. All three fetches follow the same pattern: unlock the list and mute change events,
 * run a stored procedure, add one FieldInfo per row in reader order, then lock and unmute again.
 * The domain-only and flag-filtered fetches share FieldGetByFieldDomain; the flag version just
 * adds two parameters.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.Application.FieldConfiguration
{
    /// <summary>
    /// FieldInfo
    /// </summary>
    [Serializable]
    public class FieldInfoList : ReadOnlyListBase<FieldInfoList, FieldInfo>
    {
        #region Factory Methods
        /// <summary>
        /// Private so lists come only from the GetInfoList factories.
        /// </summary>
        private FieldInfoList() { }

        /// <summary>
        /// Checks if the current user can get a FieldInfoList object.
        /// </summary>
        /// <returns>A value indicating if the current user can retrieve the object.</returns>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so none of the three factories throws its
            // SecurityException as written.
            return true;
        }
        /// <summary>
        /// A bare string as criteria routes to the string overload of DataPortal_Fetch.
        /// </summary>
        public static FieldInfoList GetInfoList(string fieldDomain)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FieldInfoList"));

            return DataPortal.Fetch<FieldInfoList>(fieldDomain);
        }

        /// <summary>
        /// Domain and category travel together in CriteriaCategory so the data portal picks the
        /// category fetch.
        /// </summary>
        public static FieldInfoList GetInfoList(string fieldDomain, string fieldCategory)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FieldInfoList"));

            return DataPortal.Fetch<FieldInfoList>(new CriteriaCategory(fieldDomain, fieldCategory));
        }

        /// <summary>
        /// Both flags are nullable, and null values are handed to CreateParameter unchanged rather
        /// than replaced with a default.
        /// </summary>
        public static FieldInfoList GetInfoList(string fieldDomain, bool? isAllowMassUpdate, bool? isAllowAdvanceSearch)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FieldInfoList"));

            return DataPortal.Fetch<FieldInfoList>(new Criteria(fieldDomain, isAllowMassUpdate, isAllowAdvanceSearch));
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(string criteria)
        {
            // Events are muted and the list unlocked so Add works during loading; both are
            // reversed after the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.FieldGetByFieldDomain"))
                {
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_FieldDomain", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new FieldInfo(dr));
                    }
                }
            }
            // Locking before re-enabling events means listeners only ever observe the finished
            // read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Sends both domain and category to FieldGetByFieldCategory.
        /// </summary>
        private void DataPortal_Fetch(CriteriaCategory criteriaCategory)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.FieldGetByFieldCategory"))
                {
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_FieldDomain", criteriaCategory.FieldDomain));
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_FieldCategory", criteriaCategory.FieldCategory));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new FieldInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Uses the same procedure as the domain-only fetch, adding the two flags as extra
        /// parameters.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager dalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = dalManager.CreateCommand(CommandType.StoredProcedure, "faster.FieldGetByFieldDomain"))
                {
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_FieldDomain", criteria.FieldDomain));
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_AllowMassUpdate", criteria.IsAllowMassUpdate));
                    cmd.Parameters.Add(dalManager.CreateParameter("@p_AllowAdvanceSearch", criteria.IsAllowAdvanceSearch));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new FieldInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

        #region CriteriaCategory
        /// <summary>
        /// Criteria Category
        /// </summary>
        [Serializable]
        private class CriteriaCategory
        {
            /// <summary>
            /// The string.Empty initializers are overwritten by the constructor, so a null argument
            /// still yields null here.
            /// </summary>
            private readonly string _fieldDomain = string.Empty;
            private readonly string _fieldCategory = string.Empty;

            public string FieldDomain
            {
                get { return _fieldDomain; }
            }

            public string FieldCategory
            {
                get { return _fieldCategory; }
            }

            public CriteriaCategory(string fieldDomain, string fieldCategory)
            {
                _fieldDomain = fieldDomain;
                _fieldCategory = fieldCategory;
            }
        }
        #endregion

        #region Criteria
        /// <summary>
        /// Criteria
        /// </summary>
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// Fields are read-only, so the criteria cannot change after construction while it is
            /// passed through the data portal.
            /// </summary>
            private readonly string _fieldDomain = string.Empty;
            private readonly bool? _isAllowMassUpdate;            
            private readonly bool? _isAllowAdvanceSearch;

            public string FieldDomain
            {
                get { return _fieldDomain; }
            }
            public bool? IsAllowMassUpdate
            {
                get { return _isAllowMassUpdate; }
            }
            public bool? IsAllowAdvanceSearch
            {
                get { return _isAllowAdvanceSearch; }
            }

            /// <summary>
            /// Stores the three arguments exactly as given; nothing is validated or defaulted here.
            /// </summary>
            public Criteria(string fieldDomain, bool? isAllowMassUpdate, bool? isAllowAdvanceSearch)
            {
                _fieldDomain = fieldDomain;
                _isAllowMassUpdate = isAllowMassUpdate;
                _isAllowAdvanceSearch = isAllowAdvanceSearch;
            }
        }
        #endregion
    }
}
