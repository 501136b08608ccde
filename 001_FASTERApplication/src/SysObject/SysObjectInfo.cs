using System;
using System.Data;
using System.Security.Authentication;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.SysObject
{
    /// <summary>
    /// SysObjectInfo (read only object).<br/>
    /// This is a generated <see cref="SysObjectInfo"/> business object.
    /// </summary>
    [Serializable]
    public class SysObjectInfo : ReadOnlyBase<SysObjectInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="SchemaName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> SchemaNameProperty = RegisterProperty<string>(typeof(SysObjectInfo), new PropertyInfo<string>("SchemaName", "Schema Name"));
        /// <summary>
        /// Gets the schema name.
        /// </summary>
        /// <value>The schema name.</value>
        public string SchemaName
        {
            // Read with GetString, so the column is expected to be non-null.
            get { return GetProperty(SchemaNameProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TableName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> TableNameProperty = RegisterProperty<string>(typeof(SysObjectInfo), new PropertyInfo<string>("TableName", "Table Name"));
        /// <summary>
        /// Gets the table name.
        /// </summary>
        /// <value>The table name.</value>
        public string TableName
        {
            // May be null, because it is read with GetNullableString.
            get { return GetProperty(TableNameProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ColumnName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> ColumnNameProperty = RegisterProperty<string>(typeof(SysObjectInfo), new PropertyInfo<string>("ColumnName", "Column Name"));
        /// <summary>
        /// Gets the column name.
        /// </summary>
        /// <value>The column name.</value>
        public string ColumnName
        {
            // May be null, because it is read with GetNullableString.
            get { return GetProperty(ColumnNameProperty); }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SysObjectInfo"/> class.
        /// </summary>
        private SysObjectInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Initializes a new instance of the <see cref="SysObjectInfo"/> class.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        internal SysObjectInfo(NullableDataReader dr)
        {
            // The reader must already be on a row; only SysObjectInfoList creates these.
            Fetch(dr);
        }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether the user can get a <see cref="SysObjectInfo"/> object.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the object can be retrieved; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Always true; no factory here calls it.
            return true;
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Fetch all the information from a data reader populated with attrib and value pairs.
        /// </summary>
        /// <param name="dr">A <see cref="NullableDataReader"/> object containing the system object information.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(SchemaNameProperty, dr.GetString("SchemaName"));
            // Table and column may be null, for example in a row that describes only a schema.
            LoadProperty(TableNameProperty, dr.GetNullableString("TableName"));
            LoadProperty(ColumnNameProperty, dr.GetNullableString("ColumnName"));
        }
        #endregion
    }
}
