/*
 * Read-only CSLA business object holding one user's saved grid configuration. The configuration is
 * stored as a JSON string and identified by the user ID and a grid GUID. GetInfo checks
 * permission, builds a cache key from both values and passes a DoubleCriteria to
 * DataPortalCache.DataPortalFetch. That criteria type is the one DataPortal_Fetch accepts.
 * DataPortal_Fetch runs the faster.UserGridSavePositionGet stored procedure and passes the first
 * row to Fetch, which copies each column into the registered properties.
 */
using System;
using System.Data.SqlClient;
using System.Data;

using Csla;
using Csla.Security;
using Csla.Data;
using System.Security.Principal;
using System.Linq.Expressions;
using System.Security.Cryptography;
using FASTER.Application.Common;

namespace FASTER.Application.FieldConfiguration
{
    [Serializable()]
    public class UserGridSavePositionInfo : ReadOnlyBase<UserGridSavePositionInfo>
    {
        #region Business Get Methods
        /// <summary>
        /// The private setters use LoadProperty, so values are written only while loading, and no
        /// authorization or validation rules run.
        /// </summary>
        public int UserGridSavePositionID
        {
            get
            {
                return GetProperty(UserGridSavePositionIDProperty);
            }
            private set
            {
                LoadProperty(UserGridSavePositionIDProperty, value);
            }
        }

        public Guid UserGridGuid
        {
            get
            {
                return GetProperty(UserGridGuidProperty);
            }
            private set
            {
                LoadProperty(UserGridGuidProperty, value);
            }
        }

        public int UserID
        {
            get
            {
                return GetProperty(UserIDProperty);
            }
            private set
            {
                LoadProperty(UserIDProperty, value);
            }
        }

        /// <summary>
        /// Holds the raw JSON text from the column; this class does not parse it.
        /// </summary>
        public string GridConfigurationsJson
        {
            get
            {
                return GetProperty(GridConfigurationsJsonProperty);
            }
            private set
            {
                LoadProperty(GridConfigurationsJsonProperty, value);
            }
        }

        public DateTime CreatedDate
        {
            get
            {
                return GetProperty(CreatedDateProperty);
            }
            private set
            {
                LoadProperty(CreatedDateProperty, value);
            }
        }

        public DateTime ModifiedDate
        {
            get
            {
                return GetProperty(ModifiedDateProperty);
            }
            private set
            {
                LoadProperty(ModifiedDateProperty, value);
            }
        }

        #endregion //Business Get Methods

        #region Property Registration
        /// <summary>
        /// Each property is registered with a lambda that names it, and the getters and setters
        /// above reach their stored values through these fields.
        /// </summary>
        public static readonly PropertyInfo<int> UserGridSavePositionIDProperty = RegisterProperty<int>(c => c.UserGridSavePositionID);
        public static readonly PropertyInfo<Guid> UserGridGuidProperty = RegisterProperty<Guid>(c => c.UserGridGuid);
        public static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);
        public static readonly PropertyInfo<string> GridConfigurationsJsonProperty = RegisterProperty<string>(c => c.GridConfigurationsJson);
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        #endregion //Property Registration

        #region Factory Methods
        /// <summary>
        /// Private parameterless constructor, so the data portal can create the instance before it
        /// calls DataPortal_Fetch.
        /// </summary>
        private UserGridSavePositionInfo()
        {
        }
        /// <summary>
        /// Lets other code in the assembly build an instance from a reader that is already
        /// positioned on a row; this constructor does not call Read.
        /// </summary>
        internal UserGridSavePositionInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }

        protected override object GetIdValue()
        {
            return ReadProperty(UserGridSavePositionIDProperty);  //Returns the Primary key value so that CSLA.net framework can uniquely identify the object instance
            // but we should ensure that the primary key datatype is unique in the system oitherwise duplicate object entries will be created 
        }
        #endregion //Factory Methods

        #region Authorization Rules
        /// <summary>
        /// Returns true unconditionally, so the security check in GetInfo always passes as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion //Authorization Rules

        #region Data Access

        public static UserGridSavePositionInfo GetInfo(int userID, Guid userGridGuid)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "UserGridSavePositionInfo"));
            }

            string cachekey;
            // The key embeds both the user ID and the grid GUID, so each user and grid pair is
            // cached separately.
            cachekey = string.Format(CacheKeyResources.UserGridSavePosition_Info_UserID_UserGridGuid, userID, userGridGuid);
            var criteria = new DoubleCriteria<int, Guid>(userID, userGridGuid);
            return DataPortalCache.DataPortalFetch<UserGridSavePositionInfo, DoubleCriteria<int, Guid>>(cachekey, criteria);
        }

        private void DataPortal_Fetch(DoubleCriteria<int, Guid> criteria)
        {
            // The connection manager, the command and the reader are each disposed by their using
            // blocks.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.UserGridSavePositionGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_UserID", criteria.Value1));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_UserGridGuid", criteria.Value2));

                    using (var dr = new SafeDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is read. When there is no row, Fetch never runs and
                        // the object keeps its default property values, such as an ID of 0.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        private void Fetch(SafeDataReader rdr)
        {
            // The column names must match the stored procedure's result set. SafeDataReader turns
            // database nulls into default values instead of throwing.
            this.UserGridSavePositionID = rdr.GetInt32("UserGridSavePositionID");
            this.UserGridGuid = rdr.GetGuid("UserGridGuid");
            this.UserID = rdr.GetInt32("UserID");
            this.GridConfigurationsJson = rdr.GetString("GridConfigurationsJson");
            // Both timestamps are converted with Function.ToLocalTime before they are stored.
            this.CreatedDate = Function.ToLocalTime(rdr.GetDateTime("CreatedDate"));
            this.ModifiedDate = Function.ToLocalTime(rdr.GetDateTime("ModifiedDate"));
        }

        #endregion //Data Access
    }
}
