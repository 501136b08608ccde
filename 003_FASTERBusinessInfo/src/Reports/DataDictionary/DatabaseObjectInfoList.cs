/*
 * Loads a read-only list of DatabaseObjectInfo items in one of two ways, which the CSLA data
 * portal chooses from the argument type. GetInfoList() with no arguments reaches the parameterless
 * DataPortal_Fetch, which runs one stored procedure and builds each item with a true flag.
 * GetInfoList(objectID, objectTypeID) wraps both values in the private Criteria class and reaches
 * the overload that runs another procedure with those parameters and builds items with a false
 * flag. Both paths wrap the load in the same suppress, add, restore sequence.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Security;
using System.Data;
using System.Data.SqlClient;

namespace FASTER.BusinessInfo.Reports.DataDictionary
{
    [Serializable()]
    public class DatabaseObjectInfoList : ReadOnlyListBase<DatabaseObjectInfoList, DatabaseObjectInfo>
    {
        #region ~ Constructors ~

        private DatabaseObjectInfoList() { }

        #endregion

        #region ~ Criteria ~

        /// <summary>
        /// Serializable so it can travel through the data portal; private, so only this class's
        /// factory can build a criteria fetch.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _objectID;
            /// <summary>
            /// Kept as short, the type the factory accepts and passes on as the object type
            /// parameter.
            /// </summary>
            private readonly short _objectTypeID;
            public int ObjectID
            {
                get { return _objectID; }
            }
            public short ObjectTypeID
            {
                get { return _objectTypeID; }
            }
            public Criteria(int objectID, short objectTypeID)
            {
                _objectID = objectID;
                _objectTypeID = objectTypeID;
            }
        }
        #endregion

        #region ~ Factory Methods ~

        public static bool CanGetObject()
        {
            return true;
        }

        public static DatabaseObjectInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "DatabaseObjectInfoList"));
            return DataPortal.Fetch<DatabaseObjectInfoList>();
        }
        public static DatabaseObjectInfoList GetInfoList(int objectID, short objectTypeID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "DatabaseObjectInfoList"));
            return DataPortal.Fetch<DatabaseObjectInfoList>(new Criteria(objectID, objectTypeID));
        }
        #endregion

        #region "DataPortal"

        private void DataPortal_Fetch()
        {
            // Events are off and the read-only flag lifted so that Add works during the load; both
            // flags are restored after the reader closes.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TreeInformationGet"))
                {
                    // CSLA's SafeDataReader returns default values in place of database nulls.
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new DatabaseObjectInfo(dr, true));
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

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.ObjectInformationGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_ObjectID", criteria.ObjectID));
                    // The procedure parameter is named @p_ObjectType but receives the object type
                    // ID.
                    cmd.Parameters.Add(cm.CreateParameter("@p_ObjectType", criteria.ObjectTypeID));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new DatabaseObjectInfo(dr, false));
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
