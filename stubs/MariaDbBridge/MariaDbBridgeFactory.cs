// Stands in for the SQL Server provider (System.Data.SqlClient) the code was written against: a
// thin ADO.NET provider over MySqlConnector for MariaDB. Registered under system.data
// DbProviderFactories with invariant "MariaDbBridge". What it adds to MySqlConnector:
// - a stored-procedure command gets every parameter the procedure declares and the caller left
//   out, as NULL (SQL Server would use the parameter's default; MySqlConnector refuses), with the
//   procedure's direction; the procedure's parameters are read once from
//   information_schema.parameters and kept;
// - a DataTable parameter value (a table-valued parameter on SQL Server) is handed on as JSON,
//   an array of row objects that the procedure reads with JSON_TABLE;
// - an inline (CommandType.Text) command's text, as written in T-SQL, gets the T-SQL forms it uses
//   that MariaDB lacks in MariaDB's own (BridgeSql.cs), and its connection allows user variables
//   (a batch's DECLARE @x); other forms stay as written.
// Parameters, transactions and readers are MySqlConnector's own.
using System;
using System.Data.Common;
using MySqlConnector;

namespace MariaDbBridge
{
    public sealed class MariaDbBridgeFactory : DbProviderFactory
    {
        /// <summary>The instance DbProviderFactories hands out.</summary>
        public static readonly MariaDbBridgeFactory Instance = new MariaDbBridgeFactory();

        private MariaDbBridgeFactory()
        {
        }

        public override DbConnection CreateConnection()
        {
            return new BridgeConnection(new MySqlConnection());
        }

        public override DbCommand CreateCommand()
        {
            return new BridgeCommand(new MySqlCommand(), null);
        }

        public override DbParameter CreateParameter()
        {
            return new MySqlParameter();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new MySqlConnectionStringBuilder();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new BridgeDataAdapter();
        }

        public override DbCommandBuilder CreateCommandBuilder()
        {
            return new MySqlCommandBuilder();
        }
    }

    /// <summary>
    /// Fills data sets from a bridge command; the base adapter needs nothing provider-specific.
    /// </summary>
    public sealed class BridgeDataAdapter : DbDataAdapter
    {
    }
}
