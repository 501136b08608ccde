using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.SysObject
{
    /// <summary>
    /// SysObjectInfoList (read only list).<br/>
    /// This is a generated <see cref="SysObjectInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// The items of this collection are <see cref="SysObjectInfo"/> objects.
    /// </remarks>
    [Serializable]
    public class SysObjectInfoList : ReadOnlyListBase<SysObjectInfoList, SysObjectInfo>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SysObjectInfoList"/> class.
        /// </summary>
        private SysObjectInfoList()
        { /* Require use of factory methods */ }
        #endregion

        #region Authorization Rules
        /// <summary>
        /// Determine whether the user can get a <see cref="SysObjectInfoList" /> object.
        /// </summary>
        /// <returns>A value indicating whether the user can get a <see cref="SysObjectInfoList" /> object.</returns>
        public static bool CanGetObject()
        {
            // Always true; every factory still checks it.
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        ///  Factory method. Loads a <see cref="SysObjectInfoList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="SysObjectInfoList" /> collection.</returns>
        public static SysObjectInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "SysObjectInfoList"));

            // With no criteria, the procedure is called without parameters and returns every
            // object it lists.
            return DataPortal.Fetch<SysObjectInfoList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="SysObjectInfoList" /> collection.
        /// </summary>
        /// <param name="schemaName">Name of the schema.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>A reference to the fetched <see cref="SysObjectInfoList" /> collection.</returns>
        public static SysObjectInfoList GetInfoList(string schemaName, string tableName)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "SysObjectInfoList"));

            // A Criteria object carries the two names, because DataPortal.Fetch takes a single
            // criteria argument.
            return DataPortal.Fetch<SysObjectInfoList>(new Criteria(schemaName, tableName));
        }

        /// <summary>
        /// Factory method. Loads a <see cref="SysObjectInfoList" /> collection.
        /// </summary>
        /// <param name="schemaName">Name of the schema.</param>
        /// <returns>A reference to the fetched <see cref="SysObjectInfoList" /> collection.</returns>
        public static SysObjectInfoList GetInfoList(string schemaName)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "SysObjectInfoList"));

            // A single string selects the schema-only overload of DataPortal_Fetch.
            return DataPortal.Fetch<SysObjectInfoList>(schemaName);
        }
        #endregion

        #region Criteria

        /// <summary>
        /// Sytem Object Info list criteria
        /// </summary>
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// Gets the name of the schema.
            /// </summary>
            /// <value>The name of the schema.</value>
            public string SchemaName
            {
                get { return _schemaName; }
            }

            /// <summary>
            /// Gets the name of the table.
            /// </summary>
            /// <value>The name of the table.</value>
            public string TableName
            {
                get { return _tableName; }
            }

            private readonly string _schemaName = string.Empty;
            private readonly string _tableName = string.Empty;

            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            /// <param name="schemaName">Name of the schema.</param>
            /// <param name="tableName">Name of the table.</param>
            public Criteria(string schemaName, string tableName)
            {
                // Stored as given, so a null argument overwrites the empty-string default.
                _schemaName = schemaName;
                _tableName = tableName;
            }
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Called by the server-side DataPortal to create a business object.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // The list is unlocked and notifications are muted while it is filled.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.SysObjectInfoGet"))
                {
                    using (var dr =
                        new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new SysObjectInfo(dr));
                        }
                    }
                }
            }

            // Unlike the other lists here, notifications resume before the list is locked.
            RaiseListChangedEvents = true;
            IsReadOnly = true;
        }

        /// <summary>
        /// Called by the server-side DataPortal to create a business object.
        /// </summary>
        /// <param name="criteria">Criteria for system object retrieval.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.SysObjectInfoGet"))
                {
                    // Both names are sent as given, including null.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SchemaName", criteria.SchemaName));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TableName", criteria.TableName));

                    using (var dr =
                        new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A schema and table with no rows give an empty list, not an error.
                        while (dr.Read())
                        {
                            Add(new SysObjectInfo(dr));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
            IsReadOnly = true;
        }

        private void DataPortal_Fetch(string criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.SysObjectInfoGet"))
                {
                    // Only the schema is sent, so all tables and columns in that schema are
                    // returned.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SchemaName", criteria));

                    using (var dr =
                        new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new SysObjectInfo(dr));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
            IsReadOnly = true;
        }
        #endregion
    }
}
