// Stand-in for System.Data.OracleClient, with only the members DataAccess calls. No Oracle server
// can be had, so each class hands on to SQLite (Mono.Data.Sqlite): the connection string is an
// SQLite one, and the SQL with its :name bind variables goes to SQLite as it is written.
using Mono.Data.Sqlite;

namespace System.Data.OracleClient
{
    /// <summary>
    /// Unlike the real OracleConnection, this class is not disposable, so a using block cannot wrap
    /// it.
    /// </summary>
    public sealed class OracleConnection
    {
        private readonly SqliteConnection _connection;

        public OracleConnection(string connectionString)
        {
            _connection = new SqliteConnection(connectionString);
        }

        public ConnectionState State
        {
            get { return _connection.State; }
        }

        public void Open()
        {
            _connection.Open();
        }

        public void Close()
        {
            _connection.Close();
        }

        public OracleTransaction BeginTransaction()
        {
            return new OracleTransaction(_connection.BeginTransaction());
        }

        public OracleCommand CreateCommand()
        {
            return new OracleCommand(_connection.CreateCommand());
        }
    }

    public sealed class OracleTransaction
    {
        internal OracleTransaction(SqliteTransaction transaction)
        {
            Transaction = transaction;
        }

        internal SqliteTransaction Transaction { get; private set; }

        public void Commit()
        {
            Transaction.Commit();
        }

        public void Rollback()
        {
            Transaction.Rollback();
        }
    }

    public sealed class OracleCommand
    {
        private readonly SqliteCommand _command;
        private OracleTransaction _transaction;

        /// <summary>
        /// Commands here come only from CreateCommand; the real OracleCommand also has public
        /// constructors.
        /// </summary>
        internal OracleCommand(SqliteCommand command)
        {
            _command = command;
            Parameters = new OracleParameterCollection(command.Parameters);
        }

        public string CommandText
        {
            get { return _command.CommandText; }
            set { _command.CommandText = value; }
        }

        public OracleTransaction Transaction
        {
            get { return _transaction; }
            set
            {
                _transaction = value;
                _command.Transaction = value != null ? value.Transaction : null;
            }
        }

        public OracleParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            return _command.ExecuteNonQuery();
        }

        public OracleDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OracleDataReader(_command.ExecuteReader(behavior));
        }
    }

    public sealed class OracleParameterCollection
    {
        private readonly SqliteParameterCollection _parameters;

        internal OracleParameterCollection(SqliteParameterCollection parameters)
        {
            _parameters = parameters;
        }

        // Oracle names a bind variable without its colon.
        public void AddWithValue(string parameterName, object value)
        {
            _parameters.AddWithValue(":" + parameterName, value);
        }
    }

    /// <summary>
    /// This reader has no Close or Dispose, unlike the real OracleDataReader.
    /// </summary>
    public sealed class OracleDataReader
    {
        private readonly SqliteDataReader _reader;

        internal OracleDataReader(SqliteDataReader reader)
        {
            _reader = reader;
        }

        public object this[string name]
        {
            get { return _reader[name]; }
        }

        public bool Read()
        {
            return _reader.Read();
        }
    }
}
