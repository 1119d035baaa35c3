// Stand-in for Enterprise Library Data Access (Microsoft.Practices.EnterpriseLibrary.Data), which no
// registry serves here, over MySqlConnector and MariaDB in place of SQL Server. Only the members the
// project calls: DatabaseFactory.CreateDatabase() and CreateDatabase(name), and Database with
// GetSqlStringCommand, AddInParameter, ExecuteDataSet, ExecuteScalar, ExecuteNonQuery and ExecuteReader.
// CreateDatabase() takes the <connectionStrings> entry that the appSetting "EntLib.Data.DefaultDatabase"
// names. As in Enterprise Library, a null value is sent as DBNull, all commands on one database inside an
// ambient TransactionScope share one connection, and outside a scope ExecuteReader closes its connection
// with the reader. Standing in for SQL Server too, it makes the given T-SQL run on MariaDB without the SQL
// text in the data part changing: SELECT TOP n becomes LIMIT n, '..' + @x + '..' becomes CONCAT, the
// column Condition is quoted, and 64-bit or decimal scalars (COUNT, LAST_INSERT_ID) that fit are returned
// as Int32. FULL OUTER JOIN is not emulated.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using System.Transactions;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        public static Database CreateDatabase()
        {
            return CreateDatabase(ConfigurationManager.AppSettings["EntLib.Data.DefaultDatabase"]);
        }

        public static Database CreateDatabase(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("The database name must not be empty.", nameof(name));
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
            if (settings == null) throw new ConfigurationErrorsException("No connection string named '" + name + "' in the configuration.");
            return new Database(settings.ConnectionString);
        }
    }

    public class Database
    {
        // The connections open in each ambient transaction, one per connection string.
        private static readonly Dictionary<Transaction, Dictionary<string, MySqlConnection>> TransactionConnections =
            new Dictionary<Transaction, Dictionary<string, MySqlConnection>>();

        private readonly string connectionString;

        public Database(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public DbCommand GetSqlStringCommand(string query)
        {
            return new MySqlCommand(ToMariaDb(query));
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            DataSet dataSet = new DataSet();
            Run(command, () => new MySqlDataAdapter((MySqlCommand)command).Fill(dataSet));
            return dataSet;
        }

        public object ExecuteScalar(DbCommand command)
        {
            object value = null;
            Run(command, () => value = command.ExecuteScalar());
            if (value is long l && l >= int.MinValue && l <= int.MaxValue) return (int)l;
            if (value is ulong u && u <= int.MaxValue) return (int)u;
            if (value is decimal d && d == decimal.Truncate(d) && d >= int.MinValue && d <= int.MaxValue) return (int)d;
            return value;
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            int rows = 0;
            Run(command, () => rows = command.ExecuteNonQuery());
            return rows;
        }

        public IDataReader ExecuteReader(DbCommand command)
        {
            if (Transaction.Current != null)
            {
                command.Connection = GetTransactionConnection(Transaction.Current);
                return command.ExecuteReader();
            }
            MySqlConnection connection = new MySqlConnection(connectionString);
            try
            {
                connection.Open();
                command.Connection = connection;
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        // Runs the action on the transaction's shared connection, or on a connection of its own.
        private void Run(DbCommand command, Action action)
        {
            if (Transaction.Current != null)
            {
                command.Connection = GetTransactionConnection(Transaction.Current);
                action();
                return;
            }
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                command.Connection = connection;
                action();
            }
        }

        private MySqlConnection GetTransactionConnection(Transaction transaction)
        {
            lock (TransactionConnections)
            {
                Dictionary<string, MySqlConnection> connections;
                if (!TransactionConnections.TryGetValue(transaction, out connections))
                {
                    connections = new Dictionary<string, MySqlConnection>();
                    TransactionConnections.Add(transaction, connections);
                    transaction.TransactionCompleted += OnTransactionCompleted;
                }
                MySqlConnection connection;
                if (!connections.TryGetValue(connectionString, out connection))
                {
                    connection = new MySqlConnection(connectionString);
                    connection.Open();
                    connections.Add(connectionString, connection);
                }
                return connection;
            }
        }

        private static void OnTransactionCompleted(object sender, TransactionEventArgs e)
        {
            Dictionary<string, MySqlConnection> connections;
            lock (TransactionConnections)
            {
                if (!TransactionConnections.TryGetValue(e.Transaction, out connections)) return;
                TransactionConnections.Remove(e.Transaction);
            }
            foreach (MySqlConnection connection in connections.Values) connection.Dispose();
        }

        // The T-SQL constructs of the given SQL that MariaDB lacks, rewritten.
        private static string ToMariaDb(string sql)
        {
            Match top = Regex.Match(sql, @"^(\s*SELECT\s+)TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
            if (top.Success)
                sql = top.Groups[1].Value + sql.Substring(top.Length).TrimEnd(' ', '\t', '\r', '\n', ';') + " LIMIT " + top.Groups[2].Value;
            sql = Regex.Replace(sql, @"('[^']*')\s*\+\s*(@\w+)\s*\+\s*('[^']*')", "CONCAT($1, $2, $3)");
            return Regex.Replace(sql, @"(?<=[(,]\s*)Condition(?=\s*[,)])", "`Condition`");
        }
    }
}
