// Part of the MariaDbBridge provider (stands in for System.Data.SqlClient over MySqlConnector):
// the connection, a MySqlConnection whose commands are bridge commands.
using System.Data;
using System.Data.Common;
using System.Transactions;
using MySqlConnector;

namespace MariaDbBridge
{
    public sealed class BridgeConnection : DbConnection
    {
        private readonly MySqlConnection _inner;

        public BridgeConnection(MySqlConnection inner)
        {
            _inner = inner;
            _inner.StateChange += (sender, e) => OnStateChange(e);
        }

        /// <summary>The MySqlConnector connection underneath.</summary>
        public MySqlConnection Inner
        {
            get { return _inner; }
        }

        public override string ConnectionString
        {
            get { return _inner.ConnectionString; }
            // A T-SQL batch's DECLARE @x is a user variable here.
            set { _inner.ConnectionString = new MySqlConnectionStringBuilder(value) { AllowUserVariables = true }.ConnectionString; }
        }

        public override int ConnectionTimeout
        {
            get { return _inner.ConnectionTimeout; }
        }

        public override string Database
        {
            get { return _inner.Database; }
        }

        public override string DataSource
        {
            get { return _inner.DataSource; }
        }

        public override string ServerVersion
        {
            get { return _inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return _inner.State; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            _inner.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            _inner.Open();
        }

        public override void Close()
        {
            _inner.Close();
        }

        public override void EnlistTransaction(Transaction transaction)
        {
            _inner.EnlistTransaction(transaction);
        }

        protected override DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel)
        {
            // The transaction comes straight from MySqlConnector, so its Connection is the inner
            // MySqlConnection, not this bridge. Commands built from that connection are plain
            // MySqlCommands, unlike SqlTransaction.Connection, which gives back the SqlConnection
            // that began it.
            return _inner.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new BridgeCommand(_inner.CreateCommand(), this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
