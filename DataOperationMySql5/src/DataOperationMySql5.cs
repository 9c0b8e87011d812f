/*
 * Counts the rows in every table of the lanrotiadb schema on a local MySQL server and returns them
 * as a map from table name to count. MySql5Class asks DBHandler for the table list from
 * information_schema, then runs one count query per table with a 50 ms pause between them.
 * DBHandler runs each statement on a new connection that its nested ConnectionClass builds from
 * fixed host, port and schema constants plus a login read from app settings, and closes that
 * connection afterwards. Database errors are not thrown to callers: the handlers show a message
 * box and return an empty table or null, which shows up further on as missing tables or zero
 * counts.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace DataOperationMySql5
{
    public class MySql5Class
    {
        public MySql5Class()
        {

        }


        /// <summary>
        /// Takes column 0 of each information_schema row for the fixed schema. If the query fails,
        /// the handler returns an empty table, so this returns an empty list instead of throwing.
        /// </summary>
        private List<string> GetAllTableNamesforMysql5()
        {
            List<string> tableNames = new List<string>();

            string sqlQuery = "SELECT table_name FROM information_schema.tables WHERE table_schema = 'lanrotiadb'";
            DataTable dataTable = DBHandler.ExecuteTableUsingMySQL(sqlQuery);
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                tableNames.Add(dataTable.Rows[i][0].ToString());
            }
            return tableNames;
        }
        private int GetRowsCountforMysql5(string tableName)
        {
            try
            {
                // The name is wrapped in backticks and any backtick inside it is doubled, so a`b
                // becomes `a``b`. ExecuteScalarUsingMySQL returns null after a failure, and
                // Convert.ToInt32 turns null into 0. MySQL returns count(*) as a 64-bit value, so
                // a count above int.MaxValue makes Convert.ToInt32 throw OverflowException.
                return Convert.ToInt32(DBHandler.ExecuteScalarUsingMySQL("SELECT count(*) as rowcount FROM `" + (tableName ?? string.Empty).Replace("`", "``") + "`"));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds the map in the order the table query returns the names. Each table costs one
        /// scalar query on its own connection, and the sleep adds at least 50 ms per table, so 40
        /// tables take two seconds or more.
        /// </summary>
        public Dictionary<string, int> PopulateMysql5TableAndRowCountDictionary()
        {
            try
            {
                Dictionary<string, int> tableAndRowCountsDictionary = new Dictionary<string, int>();
                List<string> allTableNames = GetAllTableNamesforMysql5();

                for (int i = 0; i < allTableNames.Count; i++)
                {
                    int tableRowCount = GetRowsCountforMysql5(allTableNames[i]);
                    Thread.Sleep(50);
                    // Dictionary.Add throws ArgumentException if a name repeats, and the catch
                    // rethrows it.
                    tableAndRowCountsDictionary.Add(allTableNames[i], tableRowCount);

                }

                return tableAndRowCountsDictionary;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


    }

    /// <summary>
    /// Holds only static members, and the private constructor keeps it from being instantiated.
    /// </summary>
    public sealed class DBHandler
    {
        // Static variables for the database
        public const string DB_NAME = "lanrotiadb";
        // The login is read from the application's configuration file, so none is built in.
        public static readonly string DB_USERID = ConfigurationManager.AppSettings["Mysql5UserId"];
        /// <summary>
        /// Both login values are read once, when the type is initialized. A missing key leaves the
        /// value null, and string.Format then writes it into the connection string as empty text.
        /// </summary>
        public static readonly string DB_USERPASS = ConfigurationManager.AppSettings["Mysql5Password"];
        public const string DB_HOST = "localhost";
        /// <summary>
        /// 3307 instead of the usual MySQL port 3306, so the server must listen on this port.
        /// </summary>
        public const string DB_PORT = "3307";
        public const string DB_SERVICE = "MySQLLanrotiaInsight";
        /// <summary>
        /// Goes into the connection string as the default command timeout, so one command may run
        /// for up to an hour.
        /// </summary>
        public const string DB_DEFAULT_CMD_TIMEOUT = "3600"; // In seconds: 3600 sec = 1 hour

        // These runtime-constants are relative to the bundled MySQL installation
        public static string DB_TOOL_MYSQL = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                                             + Path.DirectorySeparatorChar + "Lanrotia" + Path.DirectorySeparatorChar
                                             + "Lanrotia Insight" + Path.DirectorySeparatorChar + "Database" + Path.DirectorySeparatorChar
                                             + "MySQL" + Path.DirectorySeparatorChar + "MySQL Server 5.1" + Path.DirectorySeparatorChar
                                             + "bin" + Path.DirectorySeparatorChar + "mysql";

        /// <summary>
        /// Uses the same roaming ApplicationData bin folder as DB_TOOL_MYSQL and ends with the
        /// mysqldump executable name, without a file extension.
        /// </summary>
        public static string DB_TOOL_MYSQLDUMP = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                                                 + Path.DirectorySeparatorChar + "Lanrotia" + Path.DirectorySeparatorChar
                                                 + "Lanrotia Insight" + Path.DirectorySeparatorChar + "Database" + Path.DirectorySeparatorChar
                                                 + "MySQL" + Path.DirectorySeparatorChar + "MySQL Server 5.1" + Path.DirectorySeparatorChar
                                                  + "bin" + Path.DirectorySeparatorChar + "mysqldump";

        /// <summary>
        /// The bundled server's data folder, also under the per-user roaming ApplicationData.
        /// </summary>
        public static string DB_TOOL_MYSQLDATADIR = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                                                 + Path.DirectorySeparatorChar + "Lanrotia" + Path.DirectorySeparatorChar
                                                 + "Lanrotia Insight" + Path.DirectorySeparatorChar + "Database" + Path.DirectorySeparatorChar
                                                 + "MySQL" + Path.DirectorySeparatorChar + "MySQL Server 5.1"
                                                 + Path.DirectorySeparatorChar + "data";

        public static string LANROTIA_APP_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        /// <summary>
        /// Unlike the paths above, this one starts at CommonApplicationData, which is shared by all
        /// users, and names a text file inside that data folder.
        /// </summary>
        public static string DB_TOOL_MYSQLDATADIRFORTEXT = LANROTIA_APP_FOLDER
                                                            + Path.DirectorySeparatorChar + "Lanrotia" + Path.DirectorySeparatorChar
                                                             + "Lanrotia Insight" + Path.DirectorySeparatorChar + "Database" + Path.DirectorySeparatorChar
                                                             + "MySQL" + Path.DirectorySeparatorChar + "MySQL Server 5.1"
                                                             + Path.DirectorySeparatorChar + "data" + Path.DirectorySeparatorChar + "DbTextFileInfo.txt";


        /// <summary>
        /// Under LocalApplicationData\VirtualStore, where Windows file virtualization redirects
        /// writes to ProgramData made by processes that are not elevated.
        /// </summary>
        public static string DB_TOOL_MYSQLDATADIR_LOCAL_APP_DATA = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                                                       + Path.DirectorySeparatorChar + "VirtualStore" + Path.DirectorySeparatorChar
                                                       + "ProgramData" + Path.DirectorySeparatorChar
                                                       + "Lanrotia";
                                           

        /// <summary>
        /// Equal to the lowest value that SQL Server's datetime type can store.
        /// </summary>
        public static readonly DateTime SqlDateMinValue = new DateTime(1753, 1, 1, 0, 0, 0);
        /// <summary>
        /// The backslashes make '-', 'T', ':' and '.' literal characters, so the output never
        /// follows culture separators: four-digit year, month, day, a literal T, then 24-hour time
        /// with milliseconds.
        /// </summary>
        public const string SQL_DATETIME_FORMAT = @"yyyy\-MM\-dd\THH\:mm\:ss\.fff";

        private DBHandler()
        {
        }


        #region ********************  DB Function  *************************

        /// <summary>
        /// Escapes text for use inside a single-quoted MySQL literal. Backslashes are doubled
        /// first, then quotes, so O'Neil\x becomes O''Neil\\x. A null argument throws
        /// NullReferenceException, and the catch rethrows it unchanged.
        /// </summary>
        public static string ValidateSingleQuotes(string queryString)
        {
            try
            {

                queryString = queryString.Replace(@"\", @"\\");
                return queryString.Replace("'", "''");

            }

            catch
            {
                throw;
            }
        }

        public static DataTable ExecuteTableUsingMySQL(string commandText)
        {
            MySqlCommand dbCmd = null;
            DataTable dbTable = new DataTable();
            // An empty command only shows a prompt here, and execution carries on after it.
            if (string.IsNullOrEmpty(commandText))
            {
                MessageBox.Show("Please initialize the command.");
            }
            try
            {
                // Uses the retrieval connection, whose connection string has no charset setting.
                dbCmd = new MySqlCommand(commandText, ConnectionClass.GetMySQLConnectionForRetrieve());
                dbCmd.Connection.Open();
                // With CloseConnection, disposing the reader at the end of the using block also
                // closes the connection.
                using (MySqlDataReader dbReader = dbCmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    dbTable = new DataTable();
                    dbTable.Load(dbReader);
                }
                return dbTable;
            }
            catch (Exception)
            {
                // Returns an empty table, or one holding rows loaded before the failure, so
                // callers cannot tell a failure from a query with no rows.
                MessageBox.Show("An exception has occurred while executing the database command.");
                return dbTable;
            }
            finally
            {
                // Closes the connection here if the reader never took ownership of it, for example
                // when ExecuteReader threw.
                if (dbCmd.Connection.State == ConnectionState.Open)
                {
                    dbCmd.Connection.Close();
                }

                if (dbCmd != null)
                {
                    dbCmd.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null on failure after a message box.
        /// </summary>
        public static object ExecuteScalarUsingMySQL(string commandText)
        {
            MySqlTransaction dbTransaction = null;
            MySqlCommand dbCmd = null;
            object returnValue = null;
            if (string.IsNullOrEmpty(commandText))
            {
                MessageBox.Show("Please initialize the command.");
            }
            try
            {
                dbCmd = new MySqlCommand();
                dbCmd.Connection = ConnectionClass.GetMySQLConnection();
                dbCmd.CommandText = commandText;
                dbCmd.Connection.Open();
                // The statement runs inside an explicit transaction that is committed on success
                // and rolled back in the catch.
                dbTransaction = dbCmd.Connection.BeginTransaction();
                returnValue = dbCmd.ExecuteScalar();
                if (dbTransaction != null)
                {
                    dbTransaction.Commit();
                }
                return returnValue;
            }
            catch (Exception)
            {
                if (dbTransaction != null)
                {
                    dbTransaction.Rollback();
                }
                MessageBox.Show("An exception has occurred while executing the database command.");
                // Still null unless the failure came from Commit after the value had already been
                // read.
                return returnValue;
            }
            finally
            {
                if (dbCmd.Connection.State == ConnectionState.Open)
                {
                    dbCmd.Connection.Close();
                }

                if (dbCmd != null)
                {
                    dbCmd.Dispose();
                }

                if (dbTransaction != null)
                {
                    dbTransaction.Dispose();
                }

            }
        }
        #endregion

        #region *******************  Nested Class for Connections  **************

        /// <summary>
        /// Builds connections but never opens them; each caller opens and closes its own.
        /// </summary>
        internal class ConnectionClass
        {
            private ConnectionClass()
            {
            }

            public static MySqlConnection GetMySQLConnectionForRetrieve()
            {
                MySqlConnection mysqlConnection = null;

                try
                {
                    // Constructing MySqlConnection parses the connection string. If that throws,
                    // the catch shows a message and the method returns null.
                    mysqlConnection = new MySqlConnection(string.Format(
                                                                "server={0};" +
                                                                "port={1};" +
                                                                "database={2};" +
                                                                "userid={3};" +
                                                                "password={4};" +
                                                                "default command timeout = {5};",
                                                                DBHandler.DB_HOST,
                                                                DBHandler.DB_PORT,
                                                                DBHandler.DB_NAME,
                                                                DBHandler.DB_USERID,
                                                                DBHandler.DB_USERPASS,
                                                                DBHandler.DB_DEFAULT_CMD_TIMEOUT)
                                                            );

                    return mysqlConnection;
                }
                catch
                {
                    MessageBox.Show("Database connection failed.");
                }

                return mysqlConnection;
            }

            public static MySqlConnection GetMySQLConnection()
            {
                MySqlConnection mysqlConnection = null;

                try {
                    // The same string as the retrieval connection plus charset=utf8; the scalar
                    // path uses this one.
                    mysqlConnection = new MySqlConnection(string.Format(
                                                                "server={0};" +
                                                                "port={1};" +
                                                                "database={2};" +
                                                                "userid={3};" +
                                                                "password={4};" +
                                                                "default command timeout = {5};" +
                                                                "charset=utf8;",
                                                                DBHandler.DB_HOST,
                                                                DBHandler.DB_PORT,
                                                                DBHandler.DB_NAME,
                                                                DBHandler.DB_USERID,
                                                                DBHandler.DB_USERPASS,
                                                                DBHandler.DB_DEFAULT_CMD_TIMEOUT)
                                                            );

                    return mysqlConnection;
                }
                catch
                {
                    MessageBox.Show("Database connection failed.");
                }

                return mysqlConnection;
            }
        }
        #endregion

    }

}
