// Part of the MariaDbBridge provider (stands in for System.Data.SqlClient over MySqlConnector):
// the command. Before it runs, a stored-procedure call gets the procedure's omitted parameters
// as NULL and is refused, as SQL Server refuses it, when it passes one the procedure does not
// declare; an inline command's text gets MariaDB's forms of the T-SQL it uses (BridgeSql), and
// DataTable values become JSON.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MySqlConnector;
using Newtonsoft.Json;

namespace MariaDbBridge
{
    public sealed class BridgeCommand : DbCommand
    {
        /// <summary>The parameters (name, direction) of each procedure, by server, schema and name.</summary>
        private static readonly ConcurrentDictionary<string, IList<KeyValuePair<string, ParameterDirection>>> ProcedureParameters =
            new ConcurrentDictionary<string, IList<KeyValuePair<string, ParameterDirection>>>(StringComparer.OrdinalIgnoreCase);

        private readonly MySqlCommand _inner;
        private DbConnection _connection;
        private string _givenText;

        public BridgeCommand(MySqlCommand inner, BridgeConnection connection)
        {
            _inner = inner;
            _connection = connection;
        }

        public override string CommandText
        {
            get { return _inner.CommandText; }
            set { _inner.CommandText = value; }
        }

        public override int CommandTimeout
        {
            get { return _inner.CommandTimeout; }
            set { _inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return _inner.CommandType; }
            set { _inner.CommandType = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return _inner.UpdatedRowSource; }
            set { _inner.UpdatedRowSource = value; }
        }

        public override bool DesignTimeVisible
        {
            get { return _inner.DesignTimeVisible; }
            set { _inner.DesignTimeVisible = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set
            {
                _connection = value;
                var bridge = value as BridgeConnection;
                _inner.Connection = bridge != null ? bridge.Inner : (MySqlConnection)value;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _inner.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _inner.Transaction; }
            set { _inner.Transaction = (MySqlTransaction)value; }
        }

        public override void Cancel()
        {
            _inner.Cancel();
        }

        public override void Prepare()
        {
            _inner.Prepare();
        }

        protected override DbParameter CreateDbParameter()
        {
            return _inner.CreateParameter();
        }

        public override int ExecuteNonQuery()
        {
            List<MySqlParameter> added = Bridge();
            try
            {
                return _inner.ExecuteNonQuery();
            }
            finally
            {
                Unbridge(added);
            }
        }

        /// <summary>SQL Server counts in int where MariaDB counts in bigint; a count that fits comes back as int.</summary>
        public override object ExecuteScalar()
        {
            List<MySqlParameter> added = Bridge();
            try
            {
                object value = _inner.ExecuteScalar();
                return value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue ? (object)(int)(long)value : value;
            }
            finally
            {
                Unbridge(added);
            }
        }

        /// <summary>
        /// The code reads child rows while the parent's reader is open (SQL Server's multiple active
        /// result sets); MariaDB has one result at a time per connection, so every result set is read
        /// at once and handed back from memory, leaving the connection free.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            List<MySqlParameter> added = Bridge();
            var tables = new List<DataTable>();
            try
            {
                using (MySqlDataReader reader = _inner.ExecuteReader(behavior & ~CommandBehavior.CloseConnection))
                {
                    do
                    {
                        // A statement of the batch that returns no rows (SET, CREATE, CALL) is no result set in T-SQL.
                        if (reader.FieldCount == 0)
                        {
                            continue;
                        }
                        var table = new DataTable();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            string name = reader.GetName(i);
                            // A DataTable cannot hold two columns of one name, so a repeated name
                            // gets underscores: a result with columns Id, Name, Id becomes Id,
                            // Name, Id_. Callers then see Id_ from GetName, where SqlDataReader
                            // reports both columns as Id.
                            while (table.Columns.Contains(name))
                            {
                                name += "_";
                            }
                            table.Columns.Add(name, reader.GetFieldType(i));
                        }
                        var values = new object[reader.FieldCount];
                        while (reader.Read())
                        {
                            reader.GetValues(values);
                            table.Rows.Add(values);
                        }
                        tables.Add(table);
                    }
                    while (reader.NextResult());
                }
            }
            finally
            {
                Unbridge(added);
            }
            if (tables.Count == 0)
            {
                tables.Add(new DataTable());
            }
            // The connection is closed here, before the reader is handed back. SqlDataReader
            // closes it only when the reader itself is closed.
            if ((behavior & CommandBehavior.CloseConnection) != 0)
            {
                _inner.Connection.Close();
            }
            return new DataTableReader(tables.ToArray());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Makes the command one MariaDB runs as SQL Server would; returns the parameters it added,
        /// which <see cref="Unbridge"/> takes off again so the caller can reuse the command.
        /// </summary>
        private List<MySqlParameter> Bridge()
        {
            var added = new List<MySqlParameter>();
            foreach (MySqlParameter parameter in _inner.Parameters)
            {
                // SqlClient would send a DataTable value as a table-valued parameter. Here it goes
                // as one JSON string, so the procedure receives text, not a table.
                var table = parameter.Value as DataTable;
                if (table != null)
                {
                    parameter.DbType = DbType.String;
                    parameter.Value = JsonConvert.SerializeObject(table);
                }
            }

            if (_inner.CommandType == CommandType.Text && _inner.CommandText != null)
            {
                _givenText = _inner.CommandText;
                _inner.CommandText = BridgeSql.Rewrite(_givenText);
            }
            if (_inner.CommandType != CommandType.StoredProcedure || _inner.Connection == null)
            {
                return added;
            }

            var given = new HashSet<string>(_inner.Parameters.Cast<MySqlParameter>().Select(p => Bare(p.ParameterName)), StringComparer.OrdinalIgnoreCase);
            IList<KeyValuePair<string, ParameterDirection>> procedureParameters = GetProcedureParameters();
            if (procedureParameters == null)
            {
                return added;
            }
            foreach (string name in given)
            {
                if (!procedureParameters.Any(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new ArgumentException(string.Format("@{0} is not a parameter for procedure {1}.", name, _inner.CommandText));
                }
            }
            // Each declared parameter the caller left out is sent as NULL. SQL Server would use
            // the parameter's declared default, or refuse the call when there is none. A procedure
            // whose default differs from NULL therefore behaves otherwise here.
            foreach (KeyValuePair<string, ParameterDirection> declared in procedureParameters)
            {
                if (!given.Contains(declared.Key))
                {
                    var parameter = new MySqlParameter("@" + declared.Key, DBNull.Value) { Direction = declared.Value };
                    _inner.Parameters.Add(parameter);
                    added.Add(parameter);
                }
            }
            return added;
        }

        private void Unbridge(List<MySqlParameter> added)
        {
            foreach (MySqlParameter parameter in added)
            {
                _inner.Parameters.Remove(parameter);
            }
            if (_givenText != null)
            {
                _inner.CommandText = _givenText;
                _givenText = null;
            }
        }

        private IList<KeyValuePair<string, ParameterDirection>> GetProcedureParameters()
        {
            string[] parts = _inner.CommandText.Split('.').Select(p => p.Trim().Trim('[', ']', '`')).ToArray();
            string schema = parts.Length > 1 ? parts[parts.Length - 2] : _inner.Connection.Database;
            string name = parts[parts.Length - 1];
            string key = _inner.Connection.DataSource + "|" + schema + "." + name;
            IList<KeyValuePair<string, ParameterDirection>> parameters;
            if (!ProcedureParameters.TryGetValue(key, out parameters))
            {
                parameters = ReadProcedureParameters(schema, name);
                // Not found may mean the procedure is not there yet (a reload); ask again next time.
                if (parameters != null)
                {
                    ProcedureParameters[key] = parameters;
                }
            }
            return parameters;
        }

        /// <summary>The procedure's parameters, none for one that takes none, or null when there is no such procedure.</summary>
        private IList<KeyValuePair<string, ParameterDirection>> ReadProcedureParameters(string schema, string name)
        {
            List<KeyValuePair<string, ParameterDirection>> result = null;
            using (var command = _inner.Connection.CreateCommand())
            {
                command.Transaction = _inner.Transaction;
                command.CommandText = "SELECT p.PARAMETER_NAME, p.PARAMETER_MODE FROM information_schema.ROUTINES r " +
                    "LEFT JOIN information_schema.PARAMETERS p ON p.SPECIFIC_SCHEMA = r.ROUTINE_SCHEMA AND p.SPECIFIC_NAME = r.ROUTINE_NAME " +
                    "AND p.ROUTINE_TYPE = 'PROCEDURE' AND p.ORDINAL_POSITION > 0 " +
                    "WHERE r.ROUTINE_SCHEMA = @schema AND r.ROUTINE_NAME = @name AND r.ROUTINE_TYPE = 'PROCEDURE' " +
                    "ORDER BY p.ORDINAL_POSITION";
                command.Parameters.AddWithValue("@schema", schema);
                command.Parameters.AddWithValue("@name", name);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result = result ?? new List<KeyValuePair<string, ParameterDirection>>();
                        if (reader.IsDBNull(0))
                        {
                            continue;
                        }
                        string mode = reader.IsDBNull(1) ? "IN" : reader.GetString(1);
                        ParameterDirection direction = mode.Equals("OUT", StringComparison.OrdinalIgnoreCase) ? ParameterDirection.Output
                            : mode.Equals("INOUT", StringComparison.OrdinalIgnoreCase) ? ParameterDirection.InputOutput
                            : ParameterDirection.Input;
                        result.Add(new KeyValuePair<string, ParameterDirection>(reader.GetString(0), direction));
                    }
                }
            }
            return result;
        }

        private static string Bare(string parameterName)
        {
            return (parameterName ?? string.Empty).Trim().TrimStart('@', '?');
        }
    }
}
