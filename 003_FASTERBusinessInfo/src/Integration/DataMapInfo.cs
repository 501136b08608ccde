/*
 * Loads one read-only data map record, which holds a schema, table, column, column value and data
 * type together with an integration ID, a reference record, a status and a creation time. It can
 * be fetched either by its ID or by a full set of lookup values. Both GetInfo overloads go through
 * the CSLA data portal to the matching DataPortal_Fetch. Each of those calls the
 * integration.DatamapGet stored procedure and maps the first row returned through the shared Fetch
 * method, which DataMapInfoList also reaches through the internal reader constructor.
 */
using System;
using System.Security;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Integration
{
    /// <summary>
    /// All properties have private setters that use LoadProperty, so each instance is filled once,
    /// by Fetch, and stays read-only afterwards.
    /// </summary>
    [Serializable]
    public class DataMapInfo : ReadOnlyBase<DataMapInfo>
    {
        public static readonly PropertyInfo<int> DatamapIDProperty = RegisterProperty<int>(c => c.DatamapID);
        public int DatamapID
        {
            get { return GetProperty(DatamapIDProperty); }
            private set { LoadProperty(DatamapIDProperty, value); }
        }
        public static readonly PropertyInfo<string> TableSchemaProperty = RegisterProperty<string>(c => c.TableSchema);
        public string TableSchema
        {
            get { return GetProperty(TableSchemaProperty); }
            private set { LoadProperty(TableSchemaProperty, value); }
        }
        public static readonly PropertyInfo<string> TableNameProperty = RegisterProperty<string>(c => c.TableName);
        public string TableName
        {
            get { return GetProperty(TableNameProperty); }
            private set { LoadProperty(TableNameProperty, value); }
        }
        public static readonly PropertyInfo<string> ColumnNameProperty = RegisterProperty<string>(c => c.ColumnName);
        public string ColumnName
        {
            get { return GetProperty(ColumnNameProperty); }
            private set { LoadProperty(ColumnNameProperty, value); }
        }
        public static readonly PropertyInfo<string> ColumnValueProperty = RegisterProperty<string>(c => c.ColumnValue);
        public string ColumnValue
        {
            get { return GetProperty(ColumnValueProperty); }
            private set { LoadProperty(ColumnValueProperty, value); }
        }
        public static readonly PropertyInfo<string> DataTypeProperty = RegisterProperty<string>(c => c.DataType);
        public string DataType
        {
            get { return GetProperty(DataTypeProperty); }
            private set { LoadProperty(DataTypeProperty, value); }
        }
        public static readonly PropertyInfo<int> IntegrationIDProperty = RegisterProperty<int>(c => c.IntegrationID);
        public int IntegrationID
        {
            get { return GetProperty(IntegrationIDProperty); }
            private set { LoadProperty(IntegrationIDProperty, value); }
        }
        public static readonly PropertyInfo<string> ReferenceRecordProperty = RegisterProperty<string>(c => c.ReferenceRecord);
        public string ReferenceRecord
        {
            get { return GetProperty(ReferenceRecordProperty); }
            private set { LoadProperty(ReferenceRecordProperty, value); }
        }
        public static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        public string Status
        {
            get { return GetProperty(StatusProperty); }
            private set { LoadProperty(StatusProperty, value); }
        }
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        private DataMapInfo()
        {
        }

        internal DataMapInfo(SafeDataReader reader)
        {
            Fetch(reader);
        }

        /// <summary>
        /// The identity is built from schema, table and column only. For example, schema dbo, table
        /// Customer and column Code give "[dbo].[Customer].[Code]", so two rows that differ only in
        /// DatamapID or ColumnValue produce the same identity string.
        /// </summary>
        protected override object GetIdValue()
        {
            return "[" + ReadProperty(TableSchemaProperty) + "].[" + ReadProperty(TableNameProperty) + "].[" + ReadProperty(ColumnNameProperty) + "]";
        }

        /// <summary>
        /// Returns true unconditionally, so neither GetInfo overload throws its SecurityException
        /// as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Unlike the other factories in these classes, this one throws with a fixed message rather
        /// than a formatted ExceptionResources text.
        /// </summary>
        public static DataMapInfo GetInfo(int dataMapID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException("User is not allowed to view a DatamapInfo");
            }

            return DataPortal.Fetch<DataMapInfo>(dataMapID);
        }

        /// <summary>
        /// The data portal sends the DataMapInfoCriteria object to the second DataPortal_Fetch.
        /// referenceRecord defaults to null and is still added as a parameter, whereas the filtered
        /// list fetch leaves empty values off.
        /// </summary>
        public static DataMapInfo GetInfo(int integrationID, string tableSchema, string tableName, string columnName, string columnValue, string referenceRecord = null)
        {
            if (!CanGetObject())
            {
                throw new SecurityException("User is not allowed to view a DatamapInfo");
            }

            return DataPortal.Fetch<DataMapInfo>(new DataMapInfoCriteria { IntegrationID = integrationID, TableSchema = tableSchema, TableName = tableName, ColumnName = columnName, ColumnValue = columnValue, ReferenceRecord = referenceRecord });
        }

        /// <summary>
        /// Fetches this instance.
        /// </summary>
        /// <param name="dataMapID">The data map ID.</param>
        private void DataPortal_Fetch(int dataMapID)
        {
            // Only @p_DatamapID is sent. The first row is mapped, and an empty result leaves the
            // properties at their defaults without throwing.
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.DatamapGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_DatamapID", dataMapID));
                    using (var reader = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches this instance.
        /// </summary>
        /// <param name="dataMapInfoCriteria">The data map info criteria.</param>
        private void DataPortal_Fetch(DataMapInfoCriteria dataMapInfoCriteria)
        {
            // All six lookup values are added as parameters every time, including null or empty
            // ones. Only the first row returned is mapped, so when several records match, the
            // procedure's row order decides which one is loaded.
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.DatamapGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_IntegrationID", dataMapInfoCriteria.IntegrationID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_TableSchema", dataMapInfoCriteria.TableSchema));
                    cmd.Parameters.Add(manager.CreateParameter("@p_TableName", dataMapInfoCriteria.TableName));
                    cmd.Parameters.Add(manager.CreateParameter("@p_ColumnName", dataMapInfoCriteria.ColumnName));
                    cmd.Parameters.Add(manager.CreateParameter("@p_ColumnValue", dataMapInfoCriteria.ColumnValue));
                    cmd.Parameters.Add(manager.CreateParameter("@p_ReferenceRecord", dataMapInfoCriteria.ReferenceRecord));
                    using (var reader = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mapping by column name means the procedure's result set must use these exact names.
        /// SafeDataReader turns NULL columns into empty strings, 0 or DateTime.MinValue instead of
        /// failing.
        /// </summary>
        private void Fetch(SafeDataReader reader)
        {
            DatamapID = reader.GetInt32("DatamapID");
            TableSchema = reader.GetString("TableSchema");
            TableName = reader.GetString("TableName");
            ColumnName = reader.GetString("ColumnName");
            ColumnValue = reader.GetString("ColumnValue");
            DataType = reader.GetString("DataType");
            IntegrationID = reader.GetInt32("IntegrationID");
            ReferenceRecord = reader.GetString("ReferenceRecord");
            Status = reader.GetString("Status");
            // CreatedDate is stored only after conversion by Function.ToLocalTime, matching how
            // the import history classes treat their dates.
            CreatedDate = Function.ToLocalTime(reader.GetDateTime("CreatedDate"));
        }

    }
}
