/*
 * Loads one read-only accounting element record through the CSLA data portal, either by its own ID
 * or by an ActiveID plus a position. The public GetInfo overloads pass either an int or a private
 * Criteria object to DataPortal.Fetch, and the data portal calls the DataPortal_Fetch overload
 * whose parameter type matches. Both fetch overloads call the same stored procedure with different
 * parameters, and both throw when no row comes back. The shared Fetch helper copies one reader row
 * into the registered properties. The internal constructor reuses Fetch, so list classes can build
 * items from a reader they already hold. The two date properties are converted through
 * Function.ToLocalTime each time they are read.
 */
using System;
using System.Security;
using Csla;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// This is a read only class and does not require authorization to view the object, except when view an object fails.
    /// </summary>
    /// <exception cref="SecurityException">Thrown if user does not have permision to get the Active Element.</exception>
    /// <exception cref="DataPortalException">Thrown if the Active Element fails to get.</exception>

    [Serializable()]
    public class ActiveElementInfo : ReadOnlyBase<ActiveElementInfo>
    {
        #region Properties

        /// <summary>
        /// Each property is registered once per type as a static PropertyInfo, and its value lives
        /// in the CSLA field manager rather than in an instance field. None of the properties has a
        /// setter, so values enter only through LoadProperty in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> ActiveElementIDProperty =
            RegisterProperty<int>(typeof(ActiveElementInfo), new PropertyInfo<int>("ActiveElementID", "Active Element ID"));
        public int ActiveElementID
        {
            get
            {
                return GetProperty<int>(ActiveElementIDProperty);
            }
        }
        private static readonly PropertyInfo<int> AccountElementTypeIDProperty =
            RegisterProperty<int>(typeof(ActiveElementInfo), new PropertyInfo<int>("AccountElementTypeID", "Account Element Type ID"));
        public int AccountElementTypeID
        {
            get
            {
                return GetProperty<int>(AccountElementTypeIDProperty);
            }
        }
        private static readonly PropertyInfo<int> ActiveIDProperty =
            RegisterProperty<int>(typeof(ActiveElementInfo), new PropertyInfo<int>("ActiveID", "Active ID"));
        public int ActiveID
        {
            get
            {
                return GetProperty<int>(ActiveIDProperty);
            }
        }
        private static readonly PropertyInfo<int> PositionProperty =
            RegisterProperty<int>(typeof(ActiveElementInfo), new PropertyInfo<int>("Position", "Position"));
        public int Position
        {
            get
            {
                return GetProperty<int>(PositionProperty);
            }
        }
        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(ActiveElementInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get
            {
                return GetProperty<bool>(IsObsoleteProperty);
            }
        }
        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(ActiveElementInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get
            {
                return GetProperty<int>(CreatedUserIDProperty);
            }
        }
        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(typeof(ActiveElementInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get
            {
                return GetProperty<int>(ModifiedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof(ActiveElementInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// The date is stored exactly as it came from the reader. Function.ToLocalTime is applied
        /// on every get, so callers see the converted value, while ReadProperty and LoadProperty
        /// work on the stored one.
        /// </summary>
        public DateTime CreatedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty));
            }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(typeof(ActiveElementInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        /// <summary>
        /// Like CreatedDate, the value is converted on each read, not when it is loaded.
        /// </summary>
        public DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty));
            }
        }
        private static readonly PropertyInfo<string> ElementTypeDescProperty =
            RegisterProperty<string>(typeof(ActiveElementInfo), new PropertyInfo<string>("ElementTypeDesc", "Element Type Description"));
        public string ElementTypeDesc
        {
            get
            {
                return GetProperty<string>(ElementTypeDescProperty);
            }
        }
        private static readonly PropertyInfo<string> OrganizationExProperty =
            RegisterProperty<string>(typeof(ActiveElementInfo), new PropertyInfo<string>("OrganizationEx", "Organization Extended"));
        /// <summary>
        /// No single column backs this value. Fetch builds it from two columns as
        /// "description[code]": an OrganizationDesc of "Finance" and an Organization of "FIN" give
        /// "Finance[FIN]".
        /// </summary>
        public string OrganizationEx
        {
            get
            {
                return GetProperty<string>(OrganizationExProperty);
            }
        }
        private static readonly PropertyInfo<int> NumberOfElementsProperty =
            RegisterProperty<int>(typeof(ActiveElementInfo), new PropertyInfo<int>("NumberOfElements", "Number Of Elements"));
        public int NumberOfElements
        {
            get
            {
                return GetProperty<int>(NumberOfElementsProperty);
            }
        }
        private static readonly PropertyInfo<string> ActivityTypeDescProperty =
            RegisterProperty<string>(typeof(ActiveElementInfo), new PropertyInfo<string>("ActivityTypeDesc", "Activity Type Description"));
        public string ActivityTypeDesc
        {
            get
            {
                return GetProperty<string>(ActivityTypeDescProperty);
            }
        }

        /// <summary>
        /// Here the property name comes from the lambda expression rather than from an explicit
        /// PropertyInfo. The Organization column it holds also appears, bracketed, inside
        /// OrganizationEx.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        public string Organization
        {
            get
            {
                return GetProperty<string>(OrganizationProperty);
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveElementInfo"/> class.
        /// </summary>
        private ActiveElementInfo()
        { /* Prevent direct creation */ }

        /// <summary>
        /// List classes use this constructor while their reader is already positioned on a row.
        /// Fetch does not advance the reader, so the caller must call Read before each
        /// construction.
        /// </summary>
        internal ActiveElementInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Gets the id value.
        /// </summary>
        /// <returns>Returns the id value as an object.</returns>
        protected override object GetIdValue()
        {
            // ReadProperty returns the stored ID without the read-authorization check that
            // GetProperty applies, so the object's identity is always available to the base class.
            return ReadProperty<int>(ActiveElementIDProperty);
        }
        #endregion

        #region Factory Methods

        #region CanGetObject

        /// <summary>
        /// Determines whether this instance can get the object.
        /// </summary>
        /// <returns>Returns true if the user has permission to view ActiveElementInfo. Returns false if the user does not have permission.</returns>
        public static bool CanGetObject()
        {
            // This method returns true unconditionally, so the permission checks in both GetInfo
            // overloads always pass.
            return true;
        }
        #endregion

        #region Get

        /// <summary>
        /// Gets an instance of ActiveElementInfo.
        /// </summary>
        /// <param name="activeElementID">ActiveElementID of the ActiveElementInfo</param>
        /// <returns>Returns an ActiveElementInfo based on the activeElementID.</returns>
        /// <exception cref="SecurityException">Thrown if user does not have permission to view ActiveElementInfo.</exception>
        /// <exception cref="DataPortalException">Thrown if ActiveElementInfo fails to get.</exception>
        public static ActiveElementInfo GetInfo(int activeElementID)
        {
            // The check runs before the data portal call, so no database work happens when
            // permission is refused.
            if (!CanGetObject())
                throw new SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "ActiveElementInfo"));

            // Passing a bare int makes the data portal choose DataPortal_Fetch(int), which looks
            // the record up by @p_ActiveElementID.
            return DataPortal.Fetch<ActiveElementInfo>(activeElementID);
        }
        public static ActiveElementInfo GetInfo(int activeElementID,int positionNo)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "ActiveElementInfo"));

            // The first argument is named activeElementID, but it becomes Criteria.ActiveID and is
            // sent as @p_ActiveID together with @p_Position. Wrapping the two values in Criteria
            // routes the call to DataPortal_Fetch(Criteria).
            return DataPortal.Fetch<ActiveElementInfo>(new Criteria(activeElementID,positionNo));
        }
        #region Nested criteria Class

        /// <summary>
        /// The class is Serializable so the data portal can carry it to wherever the fetch runs.
        /// Its readonly fields keep it fixed after construction.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _activeID;
            private readonly int _positionNo;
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
            public Criteria(int activeID,int positionNo)
            {
                _activeID = activeID;
                _positionNo = positionNo;
            }
        }
        #endregion
        #endregion

        #endregion
		
        #region Data Access Methods

        #region DataPortal_Fetch

        /// <summary>
        /// Called by the data portal to get a ActiveElementInfo.
        /// </summary>
        /// <param name="criteria">
        /// The Id value of the <see cref="ActiveElementInfo"/> to be retrieved.
        /// </param>
        /// <exception cref="DataPortalException">Thrown if cannot get a ActiveElementInfo.</exception>        
        private void DataPortal_Fetch(int criteria)
        {
            // The nested using blocks dispose the reader, the command and the connection manager
            // in reverse order of creation, including when the not-found exception is thrown.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveElementGet"))
                {

                    cmd.Parameters.Add(mgr.CreateParameter("@p_ActiveElementID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        // Only the first row is used and any further rows are ignored. An empty
                        // result raises DataPortalException, with this not-yet-loaded object
                        // attached.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(Application.Common.ExceptionResources.ActiveElementInfoGet, this);
                    }
                }
            }
        }
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveElementGet"))
                {

                    // This overload uses the same stored procedure as the ID lookup, but it
                    // filters by ActiveID and Position and sends no @p_ActiveElementID.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ActiveID", criteria.ActiveID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Position", criteria.PositionNo));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        // As in the ID lookup, the first row wins, and a missing row throws
                        // instead of returning an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(Application.Common.ExceptionResources.ActiveElementInfoGet, this);
                    }
                }
            }
        }
        #endregion

        #region Data Access Helper Method

        /// <summary>
        /// Updates the ActiveElementInfo properties from the specifed NullableDataReader.
        /// </summary>
        /// <param name="dr">NullableDataReader pointing to the current record.</param>
        private void Fetch(NullableDataReader dr)
        {
            // LoadProperty sets values without the authorization and rule checks that GetProperty
            // applies, which is how this setter-less type gets filled. The order of the loads does
            // not matter.
            LoadProperty(ActiveElementIDProperty, dr.GetInt32("ActiveElementID"));
            LoadProperty(AccountElementTypeIDProperty, dr.GetInt32("AccountElementTypeID"));
            LoadProperty(ActiveIDProperty, dr.GetInt32("ActiveID"));
            LoadProperty(PositionProperty, dr.GetInt32("Position"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Both dates are stored unconverted here; conversion to local time happens in the
            // property getters.
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ElementTypeDescProperty, dr.GetString("ElementTypeDesc"));
            // The Organization column is read twice: once inside this combined string and again
            // for OrganizationProperty below.
            LoadProperty(OrganizationExProperty, string.Format("{0}[{1}]", dr.GetString("OrganizationDesc"), dr.GetString("Organization")));
            LoadProperty(NumberOfElementsProperty, dr.GetInt32("NumberOfElements"));
            LoadProperty(ActivityTypeDescProperty, dr.GetString("ActivityTypeDesc"));
            LoadProperty(OrganizationProperty, dr.GetString("Organization"));
        }

        #endregion

        #endregion
    }
}
