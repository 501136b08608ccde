/*
 * Bundles a schema name, a table name and a column name into one serializable CSLA criteria
 * object.
 */
using Csla;
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;
using System.Security.Principal;
using Csla.Rules;

namespace FASTER.Application.Common
{
	[Serializable]
	public class InformationSchemaCriteria : CriteriaBase<InformationSchemaCriteria>
	{
		/// <summary>
		/// All three are strings that stay null until set. LoadProperty stores them exactly as
		/// given, with no trimming, casing or empty-string check.
		/// </summary>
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

		/// <summary>
		/// The public parameterless constructor lets callers create an empty criteria and fill in
		/// only the names they need.
		/// </summary>
		public InformationSchemaCriteria() { }
	}
}
