using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using FASTER.Application.Security;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Manages the database connection for the current application/request
    /// context.
    /// </summary>
    /// <remarks>
    /// This class uses the local context to enable a single connection for
    /// database access across all code in the current application/request
    /// context. The IDisposable interface on the object must be respected
    /// to ensure that the connection is always properly closed.
    /// It is typically used like:
    /// <code>
    /// using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
    /// {
    ///   using(CommandWrapper cmd = mgr.CreateCommand())
    ///   {
    ///     // use the cmd object here
    ///   }
    /// }
    /// </code>
    /// </remarks>
    public class ZennotiaConnectionManager : IDisposable
    {
        /// <summary>
        /// Factory and connection come from one provider, so parameters and adapters made here
        /// match the connection they are used with.
        /// </summary>
        private readonly DbProviderFactory _factory;
        private readonly DbConnection _cn;
        private readonly string _name;
        /// <summary>
        /// Counts the callers that got this manager and have not yet disposed it; the connection
        /// stays open while it is above zero.
        /// </summary>
        private int _refCount = 0;

        /// <summary>
        /// Return database name from the connection string
        /// </summary>
        public static string InitialCatalog => GetConnectionStringParameterValue("Initial Catalog");

        public static string DataSource => GetConnectionStringParameterValue("Data Source");

        public static string ConnectionStringName => GetConnectionStringName();

        private static string GetConnectionStringParameterValue(string parameter)
        {
            try
            {

                // Any failure, such as a name with no configured entry or a keyword absent from
                // the string, drops to the catch and yields an empty string.
                var connectionStringBuilder = new DbConnectionStringBuilder { ConnectionString = ConfigurationManager.ConnectionStrings[GetConnectionStringName()].ConnectionString };
                return (string)connectionStringBuilder[parameter];
            }
            catch (Exception ex)
            {
                Logger.Warning(ex);

                return string.Empty;
            }
        }

        private static string GetConnectionStringName()
        {
            try
            {
                // A user whose identity is not a ZENNOTIAIdentity, or has a blank name, falls back
                // to the default "FasterDB" entry.
                var identity = Csla.ApplicationContext.User.Identity as ZENNOTIAIdentity;
                var result = identity != null ? identity.ConnectionStringName : string.Empty;
                return string.IsNullOrWhiteSpace(result) ? "FasterDB" : result;
            }
            catch (Exception ex)
            {
                Logger.Warning(ex);

                return "FasterDB";
            }
        }

        private static readonly object _lock = new object();

        /// <summary>
        /// Used to obtain the <see cref="ZennotiaConnectionManager"/> for the
        /// current application context.
        /// </summary>
        /// <param name="reference">
        /// Object used for debugging - typically the Business/data object.
        /// Callers may not create a reference because it is possible that the
        /// object will be created on the client but the connection will be
        /// <see cref="DbConnection"/> from the data portal so the connection
        /// will be created on the server. In this case null will be passed.
        /// </param>
        /// <returns><see cref="ZennotiaConnectionManager"/> object</returns>
        /// <remarks>
        /// This information can be used to determine when the connection is
        /// being created and disposed.
        /// It is possible that this method will return an existing
        /// <see cref="ZennotiaConnectionManager"/> object if connections are
        /// being shared.
        /// </remarks>
        public static ZennotiaConnectionManager GetMultiTennantManager(object reference = null)
        {
            // One static lock serializes every lookup, create and count change for all tenants, so
            // two callers sharing a context cannot both create a manager. A slow open here blocks
            // other callers until it finishes.
            lock (_lock)
            {
                var connectionStringName = GetConnectionStringName();
                // One manager per connection string name per context: for "FasterDB" the key is
                // "__db:FasterDB", so different tenants in one context get separate connections.
                var mgr = (ZennotiaConnectionManager)Csla.ApplicationContext.LocalContext["__db:" + connectionStringName];

                if (mgr == null)
                {
                    // If the constructor throws while opening, nothing is stored and no count is
                    // taken, so the next call tries again.
                    mgr = new ZennotiaConnectionManager(connectionStringName, true);
                    Csla.ApplicationContext.LocalContext["__db:" + connectionStringName] = mgr;
                }
                // Each call must be matched by exactly one Dispose; otherwise the shared
                // connection stays open, or closes under another caller.
                mgr.AddRef();

                return mgr;
            }
        }

        /// <summary>Depricated, To be removed in future</summary>
        [Obsolete("GetManager() is depricated, use GetMultiTennantManager() instead.")]
        public static ZennotiaConnectionManager GetManager(string connectionStringName, bool isMultiTennant = false)
        {
            lock (_lock)
            {
                var mgr = (ZennotiaConnectionManager)Csla.ApplicationContext.LocalContext["__db:" + connectionStringName];

                if (mgr == null)
                {
                    mgr = new ZennotiaConnectionManager(connectionStringName, isMultiTennant);
                    Csla.ApplicationContext.LocalContext["__db:" + connectionStringName] = mgr;
                }
                mgr.AddRef();
                var stackTrace = new StackTrace();
                // Frame 1 is the method that called GetManager, so the log names the calling
                // class.
                var callerType = stackTrace.GetFrame(1).GetMethod().ReflectedType;
                Logger.Comment("Depricated-Calling class: " + callerType.Name + "(" + connectionStringName + ")");
                return mgr;
            }
        }

        private ZennotiaConnectionManager(string connectionStringName, bool isMultiTennant)
        {
            _name = connectionStringName;

            _factory = DbProviderFactories.GetFactory(Database.DbProvider);
            _cn = _factory.CreateConnection();
            
            // This name always reads its own configuration entry, whatever isMultiTennant says.
            if (connectionStringName.Equals("CustomReportUser"))
            {
                _cn.ConnectionString = ConfigurationManager.ConnectionStrings["CustomReportUser"].ConnectionString;
            }
            else
            {
                // Multi-tenant managers read the named entry; an unknown name throws here. Other
                // managers use Database.ConnectionString and ignore the name.
                _cn.ConnectionString = isMultiTennant ? ConfigurationManager.ConnectionStrings[connectionStringName].ConnectionString : Database.ConnectionString;
            }

            // Opened once here and shared by every command until the count drops to zero.
            _cn.Open();
        }

        /// <summary>
        /// Returns the active data connection.
        /// </summary>
        public DbConnection Connection => _cn;

        /// <summary>
        /// Returns the name of the managed connection.
        /// </summary>
        public string Name => _name;

        private void AddRef()
        {
            // Not locked itself; it is only called from inside the lock in the two getters.
            _refCount++;
        }

        private void DeRef()
        {
            lock (_lock)
            {
                _refCount--;
                /* Once we enable the connection manager we have to dispose the connection manager and get a new one. Otherwise in paralel environment issues are arising */
                if (_refCount == 0)
                {
                    // Disposing and removing the entry together make the next getter call open a
                    // fresh connection rather than reuse a closed one.
                    _cn.Dispose();
                    Csla.ApplicationContext.LocalContext.Remove("__db:" + _name);
                    GC.SuppressFinalize(this);
                }
            }
        }

        public CommandWrapper CreateCommand()
        {
            // Commands run on the shared connection, so they see the same session state as every
            // other command in the context.
            var command = _cn.CreateCommand();
            return new CommandWrapper(command);
        }

        public CommandWrapper CreateCommand(CommandType commandType, string commandText)
        {
            var command = _cn.CreateCommand();
            command.CommandType = commandType;
            command.CommandText = commandText;
            return new CommandWrapper(command);
        }

        public CommandWrapper CreateCommand(CommandType commandType)
        {
            var command = _cn.CreateCommand();
            command.CommandType = commandType;
            return new CommandWrapper(command);
        }

        /// <summary>
        /// Creates a new <see cref="DbParameter"/> object and sets its
        /// datatype, direction, size and value.
        /// </summary>
        public DbParameter CreateParameter(string name, DbType dbType, ParameterDirection direction, int size, object value)
        {
            var parameter = _factory.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Size = size;
            // Null is sent as DBNull so the provider passes SQL NULL rather than omitting the
            // value.
            parameter.Value = value ?? DBNull.Value;
            parameter.Direction = direction;
            return parameter;
        }

        /// <summary>
        /// Creates a new <see cref="DbParameter"/> object and sets its
        /// datatype and value.
        /// </summary>
        public DbParameter CreateParameter(string name, DbType dbType, object value)
        {
            var parameter = _factory.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Value = value ?? DBNull.Value;
            return parameter;
        }

        /// <summary>
        /// Creates a new <see cref="DbParameter"/> object and sets its
        /// value.
        /// </summary>
        public DbParameter CreateParameter(string name, object value)
        {
            var parameter = _factory.CreateParameter();
            parameter.ParameterName = name;
            if (value is DateTime)
            {
                // DateTime.MinValue is treated as "no date" and sent as NULL. It also lies outside
                // the range of a SQL Server datetime column.
                parameter.Value = ((DateTime)value) == DateTime.MinValue ? DBNull.Value : value;
            }
            else
            {
                parameter.Value = value ?? DBNull.Value;
            }
            return parameter;
        }

        /// <summary>
        /// Creates a new output <see cref="DbParameter"/> object with the
        /// specified datatype and size.
        /// </summary>
        public DbParameter CreateOutParameter(string name, DbType dbType, int size)
        {
            var parameter = _factory.CreateParameter();
            parameter.ParameterName = name;
            parameter.Size = size;
            parameter.DbType = dbType;
            parameter.Direction = ParameterDirection.Output;
            return parameter;
        }

        /// <summary>
        /// Creates a new output <see cref="DbParameter"/> object with the
        /// specified datatype.
        /// </summary>
        public DbParameter CreateOutParameter(string name, DbType dbType)
        {
            var parameter = _factory.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Direction = ParameterDirection.Output;
            return parameter;
        }

        public DataSet CreateDataSet(CommandWrapper command)
        {
            // Only the adapter is disposed; the caller still owns and disposes the command
            // wrapper.
            using (var adap = _factory.CreateDataAdapter())
                return command.ExecuteDataSet(adap);
        }

        public DataTable CreateDataTable(CommandWrapper command)
        {
            using (var adap = _factory.CreateDataAdapter())
                return command.ExecuteDataTable(adap);
        }

        public void Dispose()
        {
            DeRef();
        }
    }
    /// <summary>
    /// Wrap an object of type <see cref="DbCommand"/> to be able to
    /// intercept calls on the object.
    /// </summary>
    public class CommandWrapper : IDisposable
    {
        private readonly DbCommand _command;

        /// <summary>
        /// Creates a new instance of the <see cref="CommandWrapper"/> class.
        /// </summary>
        /// <param name="command">A <see cref="DbCommand"/> object to wrap.</param>
        public CommandWrapper(DbCommand command)
        {
            _command = command;
        }

        /// <summary>
        /// Gets or sets the command text.
        /// </summary>
        public string CommandText
        {
            get { return _command.CommandText; }
            set { _command.CommandText = value; }
        }

        /// <summary>
        /// Gets or sets the command timeout.
        /// </summary>
        public int CommandTimeout
        {
            get { return _command.CommandTimeout; }
            set { _command.CommandTimeout = value; }
        }

        /// <summary>
        /// Gets or sets the command type.
        /// </summary>
        public CommandType CommandType
        {
            get { return _command.CommandType; }
            set { _command.CommandType = value; }
        }

        /// <summary>
        /// Gets or sets if and how the command should be updated.
        /// </summary>
        public UpdateRowSource UpdatedRowSource
        {
            get { return _command.UpdatedRowSource; }
            set { _command.UpdatedRowSource = value; }
        }

        /// <summary>
        /// Gets the command parameters collection.
        /// </summary>
        public DbParameterCollection Parameters
        {
            get { return _command.Parameters; }
        }

        /// <summary>
        /// Cancels the command.
        /// </summary>
        public void Cancel()
        {
            _command.Cancel();
        }

        // Deadlock retry, retries the process if it fails due to a deadlock
        public int ExecuteNonQuery(bool enableDeadlockRetry = true)
        {
            // Deadlock error 1205 re-runs the same command at once, with no delay. Any other
            // error, or any error when retry is off, propagates unchanged. retryCount goes 1, 2,
            // 3; the third deadlock throws, so the command runs at most three times.
            int result = 0;
            var retryCount = 0;

            while (true)
            {
                try
                {
                    result = _command.ExecuteNonQuery();
                    break;
                }
                catch (SqlException sqlEx) when (enableDeadlockRetry && sqlEx.Number == GlobalConstants.SQL_SERVER_DEADLOCK_CODE) // SQL Server error code for deadlock
                {
                    retryCount++;

                    // Stop retrying after 3 attempts
                    if (retryCount > GlobalConstants.DEADLOCK_RETRY_LIMIT) { throw new Csla.DataPortalException(StringResources.DeadlockErrorMessage, this); }
                    // Retry
                    continue;
                }
            }
            return result;
        }

        // Deadlock retry, retries the process if it fails due to a deadlock
        public DbDataReader ExecuteReader(bool enableDeadlockRetry = true)
        {
            // Same loop with a limit of 3: the fourth deadlock throws, so the reader is attempted
            // at most four times.
            DbDataReader result;
            var retryCount = 0;

            while (true)
            {
                try
                {
                    // The reader uses default behaviour, so closing it leaves the shared
                    // connection open.
                    result = _command.ExecuteReader();
                    break;
                }
                catch (SqlException sqlEx) when (enableDeadlockRetry && sqlEx.Number == GlobalConstants.SQL_SERVER_DEADLOCK_CODE) // SQL Server error code for deadlock
                {
                    retryCount++;

                    // Stop retrying after 4 attempts
                    if (retryCount > GlobalConstants.DEADLOCK_RETRY_LIMIT_3) { throw new Csla.DataPortalException(StringResources.DeadlockErrorMessage, this); }
                    // Retry
                    continue;
                }
            }

            return result;
        }

        /// <summary>
        /// Sends the command text to the connection and builds a
        /// <see cref="DbDataReader"/>.
        /// </summary>
        public DbDataReader ExecuteReader(CommandBehavior behavior)
        {
            // This overload has no deadlock retry; a deadlock reaches the caller directly.
            return _command.ExecuteReader(behavior);
        }

        /// <summary>
        /// Executes the query and returns the first column of the first
        /// row in the resultset returned by the query. Extra columns
        /// or rows are ignored.
        /// </summary>
        public object ExecuteScalar()
        {
            return _command.ExecuteScalar();
        }

        /// <summary>
        /// Creates a prepared version of the command on a Sql Server.
        /// </summary>
        public void Prepare()
        {
            _command.Prepare();
        }

        internal DataSet ExecuteDataSet(DbDataAdapter adapter)
        {
            adapter.SelectCommand = _command;
            var result = new DataSet();
            adapter.Fill(result);
            return result;
        }

        internal DataTable ExecuteDataTable(DbDataAdapter adapter)
        {
            adapter.SelectCommand = _command;
            // Every table filled here gets this fixed name, whatever the query.
            var result = new DataTable("ZENNOTIAConnectionManageDatatable");
            adapter.Fill(result);
            return result;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The command is disposed only on an explicit Dispose; on the finalizer path it may
        /// already have been finalized, so it is left alone.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                _command.Dispose();
            }
        }

        #endregion

        #region Finalize

        ~CommandWrapper()
        {
            Dispose(false);
        }

        #endregion
    }
}
