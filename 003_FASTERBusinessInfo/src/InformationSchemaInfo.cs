/*
 * Looks up the schema, table, column and data type of a single table column through the stored
 * procedure faster.InformationSchemaGet. GetInfo packs the three names into an
 * InformationSchemaCriteria and calls DataPortal.Fetch. That routes to DataPortal_Fetch, which
 * runs the procedure and loads the first returned row. The object's identity is the bracketed
 * three-part column name built from the loaded fields.
 */
using System;
using System.Linq;
using System.Text;
using Csla;
using Csla.Data;
using System.Security.Principal;
using FASTER.Application.Common;
using System.Security;
using System.Data;

namespace FASTER.BusinessInfo
{
  /// <summary>
  /// Read only class to return the schema, name and data type of a table column.
  /// </summary>
  [Serializable()]
  public class InformationSchemaInfo : ReadOnlyBase<InformationSchemaInfo>
  {
    #region Business Properties And Methods

    //owned Properties
    public static readonly PropertyInfo<string> TableSchemaProperty = RegisterProperty<string>(c => c.TableSchema);
    public static readonly PropertyInfo<string> TableNameProperty = RegisterProperty<string>(c => c.TableName);
    public static readonly PropertyInfo<string> ColumnNameProperty = RegisterProperty<string>(c => c.ColumnName);
    public static readonly PropertyInfo<string> DataTypeProperty = RegisterProperty<string>(c => c.DataType);

    //Public Properties

    public string TableSchema
    {
      get { return GetProperty(TableSchemaProperty); }
      private set { LoadProperty(TableSchemaProperty, value); }
    }

    public string TableName
    {
      get { return GetProperty(TableNameProperty); }
      private set { LoadProperty(TableNameProperty, value); }
    }

    public string ColumnName
    {
      get { return GetProperty(ColumnNameProperty); }
      private set { LoadProperty(ColumnNameProperty, value); }
    }

    public string DataType
    {
      get { return GetProperty(DataTypeProperty); }
      private set { LoadProperty(DataTypeProperty, value); }
    }

    /// <summary>
    /// Called from CSLA when an instance is created.
    /// </summary>
    private InformationSchemaInfo()
    { }

    /// <summary>
    /// Constructor for list child objects
    /// </summary>
    internal InformationSchemaInfo(SafeDataReader reader)
    {
      // Lets a list build an item from its reader's current row using the same mapping as a single
      // fetch.
      Fetch(reader);
    }

    protected override object GetIdValue()
    {
      // Builds the identity used by CSLA for equality; for schema "dbo", table "Parts" and column
      // "PartID" the result is "[dbo].[Parts].[PartID]".
      return "[" + ReadProperty(TableSchemaProperty) + "].[" + ReadProperty(TableNameProperty) + "].[" + ReadProperty(ColumnNameProperty) + "]";
    }
    #endregion

    #region Authorization

    public static bool CanGetObject()
    {
      // Always returns true, so GetInfo never throws the security exception.
      return true;
    }

    #endregion

    #region Factory Methods

    /// <summary>
    /// Retrieves the information of the given column.
    /// </summary>
    public static InformationSchemaInfo GetInfo(string tableSchema, string tableName, string columnName)
    {
      if (!CanGetObject())
        throw new SecurityException("User is not allowed to view a InformationSchemaInfo");
      return DataPortal.Fetch<InformationSchemaInfo>(new InformationSchemaCriteria() { TableSchema = tableSchema, TableName = tableName, ColumnName = columnName });
    }
    #endregion

    #region Data Access Portal

    /// <summary>
    /// Executes the InformationSchemaGet stored procedure to retrieve the column information.
    /// </summary>
    private void DataPortal_Fetch(InformationSchemaCriteria informationSchemaCriteria)
    {
      // Execute data access code inside using statement.
      using (ZennotiaConnectionManager ZennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = ZennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.InformationSchemaGet"))
        {
          cmd.Parameters.Add(ZennotiaConnectionManager.CreateParameter("@p_TableSchema", informationSchemaCriteria.TableSchema));
          cmd.Parameters.Add(ZennotiaConnectionManager.CreateParameter("@p_TableName", informationSchemaCriteria.TableName));
          cmd.Parameters.Add(ZennotiaConnectionManager.CreateParameter("@p_ColumnName", informationSchemaCriteria.ColumnName));

          using (SafeDataReader dataReader = new SafeDataReader(cmd.ExecuteReader(true)))
          {    
            // Only the first row is read. If the procedure returns no row, every property keeps
            // its registered default, and no error is raised.
            if(dataReader.Read())
              Fetch(dataReader);
          }
        }
      }
    }

    private void Fetch(SafeDataReader reader)
    {
      // The private setters call LoadProperty, which stores values without CSLA authorization
      // checks or marking the object changed.
      TableSchema = reader.GetString("TableSchema");
      TableName = reader.GetString("TableName");
      ColumnName = reader.GetString("ColumnName");        
      DataType = reader.GetString("DataType");
    }
    #endregion
  }
}
