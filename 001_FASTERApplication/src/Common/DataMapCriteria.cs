/*
 * Holds the parameters for a data-map lookup as a CSLA criteria object: an integer integration ID
 * plus string values for status, table schema, table name, column name, column value and reference
 * record. Each value lives in CSLA's managed field store behind a static PropertyInfo. Callers set
 * the values through the setters, and the fetch code reads them back through the getters.
 */
using System;
using Csla;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Serializable lets the criteria be copied through the CSLA data portal to wherever the fetch
    /// runs.
    /// </summary>
    [Serializable]
    public class DataMapCriteria : CriteriaBase<DataMapCriteria>
    {
        /// <summary>
        /// Registered once as a static field, so every instance shares the same property metadata
        /// keyed to the IntegrationID name.
        /// </summary>
        public static readonly PropertyInfo<int> IntegrationIDProperty = RegisterProperty<int>(c => c.IntegrationID);
        public int IntegrationID
        {
            get { return ReadProperty(IntegrationIDProperty); }
            // LoadProperty writes the value straight into the field store without authorization or
            // business-rule checks.
            set { LoadProperty(IntegrationIDProperty, value); }
        }

        public static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        public string Status
        {
            get { return ReadProperty(StatusProperty); }
            set { LoadProperty(StatusProperty, value); }
        }

        public static readonly PropertyInfo<string> TableSchemaProperty = RegisterProperty<string>(c => c.TableSchema);
        public string TableSchema
        {
            get { return ReadProperty(TableSchemaProperty); }
            set { LoadProperty(TableSchemaProperty, value); }
        }

        public static readonly PropertyInfo<string> TableNameProperty = RegisterProperty<string>(c => c.TableName);
        public string TableName
        {
            get { return ReadProperty(TableNameProperty); }
            set { LoadProperty(TableNameProperty, value); }
        }

        public static readonly PropertyInfo<string> ColumnNameProperty = RegisterProperty<string>(c => c.ColumnName);
        public string ColumnName
        {
            get { return ReadProperty(ColumnNameProperty); }
            set { LoadProperty(ColumnNameProperty, value); }
        }

        public static readonly PropertyInfo<string> ColumnValueProperty = RegisterProperty<string>(c => c.ColumnValue);
        public string ColumnValue
        {
            get { return ReadProperty(ColumnValueProperty); }
            set { LoadProperty(ColumnValueProperty, value); }
        }

        public static readonly PropertyInfo<string> ReferenceRecordProperty = RegisterProperty<string>(c => c.ReferenceRecord);
        public string ReferenceRecord
        {
            get { return ReadProperty(ReferenceRecordProperty); }
            set { LoadProperty(ReferenceRecordProperty, value); }
        }

        /// <summary>
        /// CSLA creates the object through this parameterless constructor when it deserializes it
        /// on the other side of the data portal.
        /// </summary>
        public DataMapCriteria()
        {
        }
    }
}
