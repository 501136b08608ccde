using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Holds all state in statics that the static constructor fills once. It builds one connection
    /// string from appSettings and hands out connections and command parameters.
    /// </summary>
    public sealed class Database
    {
        private static DbProviderFactory _dbFactory;
        private static string _connectionstring = string.Empty;
        private static string _DataSource = string.Empty;
        private static string _InitialCatalog = string.Empty;
        private static string _dbProvider = string.Empty;

        /// <summary>
        /// Runs once per AppDomain, before first use. If it throws, the type stays unusable, and
        /// every later access throws a TypeInitializationException that wraps the
        /// ApplicationException raised here.
        /// </summary>
        static Database()
        {
            const string dbProviderKey = "dbProvider";

            try
            {
                _dbProvider = ConfigurationManager.AppSettings[dbProviderKey];
                if (_dbProvider == null)
                {
                    _dbProvider = "System.Data.SqlClient";
                    Logger.Warning(string.Format("Unable to locate key [{0}] within section [appSettings], defaulting to [{1}]", dbProviderKey, _dbProvider));
                }
            }
            catch (Exception ex)
            {
                _dbProvider = "System.Data.SqlClient";
                Logger.Warning(string.Format("Unable to locate key [{0}] within section [appSettings], defaulting to [{1}]", dbProviderKey, _dbProvider));
                Logger.Error(ex);
            }

            try
            {
                // The provider name must be registered under system.data DbProviderFactories. An
                // unknown name raises an ArgumentException, which is logged and rethrown so that
                // initialization stops.
                _dbFactory = DbProviderFactories.GetFactory(_dbProvider);
            }
            catch (ArgumentException ex)
            {
                Logger.Error(ex);
                throw new ApplicationException(string.Format("The data provider specified as [{0}] was not found in the machine.config's " +
                    "system.data\\DbProviderFactories section", _dbProvider));
            }

            try
            {
                DbConnectionStringBuilder dbConnBuilder = _dbFactory.CreateConnectionStringBuilder();

                // If Integrated Security is missing or empty, AddKey returns false and the User
                // and Password entries are added instead. They are also added when it is set to
                // false or no.
                string integratedSecurity = ConfigurationManager.AppSettings["Integrated Security"];
                if (AddKey(dbConnBuilder, "Integrated Security").Equals(false)
                    || integratedSecurity.Trim().Equals("false", StringComparison.OrdinalIgnoreCase)
                    || integratedSecurity.Trim().Equals("no", StringComparison.OrdinalIgnoreCase))
                {
                    AddKey(dbConnBuilder, "User");
                    AddKey(dbConnBuilder, "Password");
                }

                // Missing or empty entries are skipped rather than failing, so an incomplete
                // configuration still yields a connection string.
                AddKey(dbConnBuilder, "Data Source");
                AddKey(dbConnBuilder, "Initial Catalog");
                AddKey(dbConnBuilder, "MultipleActiveResultSets");
                // Max Pool Size is added only when Function.IsMaxPoolSizeValid() returns true.
                // Otherwise the provider's default pool size applies.
                if (Function.IsMaxPoolSizeValid())
                {
                    AddKey(dbConnBuilder, "Max Pool Size");
                }
                _connectionstring = dbConnBuilder.ConnectionString;
            }
            catch (Exception ex)
            {
                // Any failure while building is logged and rethrown carrying only the message,
                // including a key the provider's builder rejects.
                Logger.Error(ex);
                throw new ApplicationException(string.Format("General exception: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Copies one appSettings entry into the builder under the same key name. It returns false
        /// and adds nothing when the entry is missing or empty. It also captures Data Source and
        /// Initial Catalog for the matching properties, using an exact, case-sensitive key
        /// comparison.
        /// </summary>
        private static bool AddKey(DbConnectionStringBuilder dbConnBuilder, string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            dbConnBuilder.Add(key, value);

            if (key.Equals("Data Source"))
            {
                _DataSource = value;
            }
            if (key.Equals("Initial Catalog"))
            {
                _InitialCatalog = value;
            }

            return true;
        }

        /// <summary>
        /// Stays an empty string if Data Source was not configured; InitialCatalog behaves the same
        /// way.
        /// </summary>
        public static string DataSource
        {
            get
            {
                return _DataSource;
            }
        }

        public static string InitialCatalog
        {
            get
            {
                return _InitialCatalog;
            }
        }

        /// <summary>
        /// Gets the ConnectionString value from ConfigFile after it has been
        /// formatted with the key/value pairs from the DbConnectionStringBuilder.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                return _connectionstring;
            }
        }

        /// <summary>
        /// Gets the name of the Database provider from the App.Config file.
        /// This value is used as the connection type.
        /// </summary>
        public static string DbProvider
        {
            get
            {
                return _dbProvider;
            }
        }

        /// <summary>
        /// Gets a newly initialized DbConnection object for connecting to the database.
        /// </summary>
        [Obsolete("TODO: Replace with ZennotiaConnnectionManager() class")]
        public static DbConnection DBConnection
        {
            get
            {
                // Each read creates a new, unopened connection. The caller owns it and must open
                // and dispose it.
                DbConnection dbConn = _dbFactory.CreateConnection();
                dbConn.ConnectionString = _connectionstring;
                return dbConn;
            }
        }

        #region NULL Conversion functions
        /// <summary>
        /// ADO.NET needs DBNull.Value, not null, to send SQL NULL. A parameter whose Value is null
        /// is treated as not supplied.
        /// </summary>
        public static object DBNullConvert(object value)
        {
            return (value == null) ? DBNull.Value : value;
        }

        /// <summary>
        /// DateTime.MinValue means no date and is sent as NULL. An unset DateTime field equals
        /// MinValue, so it is sent as NULL too.
        /// </summary>
        public static object DBNullConvert(DateTime value)
        {
            return (value == DateTime.MinValue) ? DBNull.Value : (object)value;
        }

        #endregion

        /// <summary>
        /// This function sets an input parameter in a DbCommand object.  The name
        /// of the parameter will be set using the parameterName parameter.  The
        /// data type of the parameter in the database will be determined by the type
        /// of the value passed in via the value parameter.  For example if value is
        /// an instance of System.String then the DbType of the parameter will be
        /// set to AnsiString.  If value is an instance of System.Int32 the DbType of
        /// the parameter will set to Int, etc.
        /// </summary>
        /// <param name="cmd">Instance of DbCommand in which the parameter belongs to.</param>
        /// <param name="parameterName">Name of the parameter as defined in the database.</param>
        /// <param name="value">Value to be placed in the InputValue parameter.</param>
        /// <returns>Instance of DbParameter filled with supplied parameter information.</returns>
        public static DbParameter InputValue(DbCommand cmd, string parameterName, DateTime value)
        {
            DbParameter dbParam = cmd.CreateParameter();
            dbParam.ParameterName = parameterName;
            // The type is fixed to DateTime even when the value becomes DBNull, so the parameter
            // stays typed.
            dbParam.DbType = DbType.DateTime;
            dbParam.Direction = ParameterDirection.Input;
            dbParam.Value = DBNullConvert(value);
            return dbParam;
        }

        public static DbParameter InputValue(DbCommand cmd, string parameterName, object value)
        {
            DbParameter dbParam = cmd.CreateParameter();
            dbParam.ParameterName = parameterName;
            // A null value keeps the provider's default DbType and is sent as DBNull. A non-null
            // value of an unlisted type throws in DbTypeOf.
            if (value != null) dbParam.DbType = DbTypeOf(value);
            dbParam.Direction = ParameterDirection.Input;
            dbParam.Value = DBNullConvert(value);
            return dbParam;
        }

        /// <summary>
        /// Output parameters carry no input value. The caller reads Value after the command has
        /// executed.
        /// </summary>
        public static DbParameter OutputValue(DbCommand cmd, string parameterName, DbType dbType)
        {
            DbParameter dbParam = cmd.CreateParameter();
            dbParam.ParameterName = parameterName;
            dbParam.DbType = dbType;
            dbParam.Direction = ParameterDirection.Output;
            return dbParam;
        }

        /// <summary>
        /// Picks the DbType from the runtime type's short name. Strings map to AnsiString, so they
        /// are sent as non-Unicode text. Only the six listed types are supported; any other, such
        /// as Int64, Guid or Double, throws. A boxed int? arrives as Int32 and maps normally.
        /// </summary>
        private static DbType DbTypeOf(Object value)
        {
            Type t = value.GetType();
            DbType type = DbType.Object;
            switch (t.Name)
            {
                case "String": type = DbType.AnsiString; break;
                case "Int32": type = DbType.Int32; break;
                case "Boolean": type = DbType.Boolean; break;
                case "DateTime": type = DbType.DateTime; break;
                case "Byte[]": type = DbType.Binary; break;
                case "Decimal": type = DbType.Decimal; break;
                default: throw new Exception(string.Format("Case fall through: DbTypeOf({0}).  Add case for {0} with DbType.{0} to switch statement.", t.Name));
            }
            return type;
        }

    }
}
