/*
 * ForeignKeyInfo is a read-only CSLA object naming the table and column that faster.ForeignKeyGet
 * returns for a given column name. Only the first row returned is read; if there is none, both
 * properties keep their defaults. ToString joins the two values as table.column.
 */
namespace FASTER.Application.Security
{
  using System;
  using FASTER.Application.Common;
  using Csla;
  using Csla.Data;
  using Csla.Rules;
  using System.Data;

  [Serializable()]
  public class ForeignKeyInfo : ReadOnlyBase<ForeignKeyInfo>
  {
    #region ATTRIBUTES

    private static PropertyInfo<string> ColumnNameProperty = RegisterProperty(typeof(ForeignKeyInfo), new PropertyInfo<string>("ColumnName", "Column Name"));

    private static PropertyInfo<string> TableNameProperty = RegisterProperty(typeof(ForeignKeyInfo), new PropertyInfo<string>("TableName", "Table Name"));

    #endregion

    #region PROPERTIES

    public string ColumnName
    {
      get { return GetProperty<string>(ColumnNameProperty); }
    }

    public string TableName
    {
      get { return GetProperty<string>(TableNameProperty); }
    }
    #endregion

    #region CONSTRUCTORS

    #region Authorization Rules

    /// <summary>
    /// Add additional object authorization rules.
    /// </summary>
    private static void AddObjectAuthorizationRules()
    {
    }

    /// <summary>
    /// Logs each method name checked through Logger.Bug, then returns the base CSLA result
    /// unchanged.
    /// </summary>
    public override bool CanExecuteMethod(string methodName)
    {
      Logger.Bug(methodName);
      return base.CanExecuteMethod(methodName);
    }
    #endregion

    #region Factory Methods

    public static ForeignKeyInfo GetForeignKeyInfo(string columnName)
    {
      BusinessRules.HasPermission(AuthorizationActions.GetObject, typeof(ForeignKeyInfo));
      // Failures are logged and then rethrown with a bare throw, which keeps the original stack
      // trace.
      try
      {
        return DataPortal.Fetch<ForeignKeyInfo>(columnName);
      }
      catch (System.Exception ex)
      {
        Logger.Error(ex);
        throw;
      }
    }

    #endregion

    #region Constructor

    private ForeignKeyInfo()
    {
      /* require use of factory methods */
    }

    #endregion

    #endregion

    #region SAFEDATAREADER

    internal ForeignKeyInfo(SafeDataReader rdr)
    {
      Fetch(rdr);
    }

    #endregion

    #region ToString

    public override string ToString()
    {
      // Formats as "Table.Column", for example "Orders.CustomerID"; a fetch that found no row
      // gives just ".".
      return String.Format("{0}.{1}", ReadProperty<string>(TableNameProperty), ReadProperty<string>(ColumnNameProperty));
    }
    #endregion

    #region DataPortal

    #region SELECT

    private void DataPortal_Fetch(string criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
      {
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ForeignKeyGet"))
        {
          cmd.Parameters.Add(ctx.CreateParameter("@p_ColumnName", criteria));

          using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader()))
          {
            if (rdr.Read())
            {
              Fetch(rdr);
            }
          }
        }
      }
    }

    private void Fetch(SafeDataReader rdr)
    {
      // Reads the Column_Name and Table_Name columns of the procedure's result.
      LoadProperty<string>(ColumnNameProperty, rdr.GetString("Column_Name"));
      LoadProperty<string>(TableNameProperty, rdr.GetString("Table_Name"));
    }
    #endregion
    #endregion
  }
}
