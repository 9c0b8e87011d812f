using MySql.Data.MySqlClient;
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace DataOperationMySql8
{
    /// <summary>
    /// This class handles the retrieval of data from database.
    /// Contains the database configuration.
    /// </summary>
    public sealed class DBHandler
    {
        #region Configurations

        /// <summary>
        /// Contains database name. 
        /// </summary>
        public const string DB_NAME = "lanrotiadb";

        /// <summary>
        ///Contains database user ID, read from the application's configuration file.
        /// </summary>
        public static readonly string DB_USERID = ConfigurationManager.AppSettings["Mysql8UserId"];

        /// <summary>
        /// Contains database user password, read from the application's configuration file.
        /// </summary>
        public static readonly string DB_USERPASS = ConfigurationManager.AppSettings["Mysql8Password"];

        /// <summary>
        /// Contains database host.
        /// </summary>
        public const string DB_HOST = "localhost";

        /// <summary>
        /// Contains database port.
        /// </summary>
        public const string DB_PORT = "3308";

        /// <summary>
        /// Contains database service.
        /// </summary>
        public const string DB_SERVICE = "MySQLLanrotiaInsight80";

        /// <summary>
        /// Contains database default command timeout.
        /// </summary>
        public const string DB_DEFAULT_CMD_TIMEOUT = "3600";

        public static string DB_TOOL_MYSQL;
        public static string DB_TOOL_MYSQLDUMP;
        public static string DB_TOOL_MYSQLDATADIR;

        public static string LANROTIA_APP_FOLDER;
        public static string DB_TOOL_MYSQLDATADIRFORTEXT;
        public static string DB_TOOL_MYSQLDATADIR_LOCAL_APP_DATA;
        #endregion

        static DBHandler()
        {
            DB_TOOL_MYSQL = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + Path.DirectorySeparatorChar + "Lanrotia2022" + Path.DirectorySeparatorChar + "Lanrotia Insight" + Path.DirectorySeparatorChar + "Database" + Path.DirectorySeparatorChar + "MySQL" + Path.DirectorySeparatorChar + "MySQL Server 8.0" + Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar + "mysql";
            DB_TOOL_MYSQLDUMP = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + Path.DirectorySeparatorChar + "Lanrotia2022" + Path.DirectorySeparatorChar + "Lanrotia Insight" + Path.DirectorySeparatorChar + "Database" + Path.DirectorySeparatorChar + "MySQL" + Path.DirectorySeparatorChar + "MySQL Server 8.0" + Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar + "mysqldump";
            DB_TOOL_MYSQLDATADIR = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path.DirectorySeparatorChar + "Lanrotia2022" + Path.DirectorySeparatorChar + "Lanrotia Insight" + Path.DirectorySeparatorChar + "Database" + Path.DirectorySeparatorChar + "MySQL" + Path.DirectorySeparatorChar + "MySQL Server 8.0" + Path.DirectorySeparatorChar + "data";

            LANROTIA_APP_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            DB_TOOL_MYSQLDATADIRFORTEXT = LANROTIA_APP_FOLDER + Path.DirectorySeparatorChar + "Lanrotia2022" + Path.DirectorySeparatorChar + "Lanrotia Insight" + Path.DirectorySeparatorChar + "Database" + Path.DirectorySeparatorChar + "MySQL" + Path.DirectorySeparatorChar + "MySQL Server 8.0" + Path.DirectorySeparatorChar + "data" + Path.DirectorySeparatorChar + "DbTextFileInfo.txt";
            DB_TOOL_MYSQLDATADIR_LOCAL_APP_DATA = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)+ Path.DirectorySeparatorChar + "VirtualStore" + Path.DirectorySeparatorChar + "ProgramData" + Path.DirectorySeparatorChar+"Lanrotia2022";
        }
        /// <summary>
        /// Contains default SQL minimum value.
        /// </summary>
        public static readonly DateTime SqlDateMinValue = new DateTime(1753, 1, 1, 0,0,0);

        /// <summary>
        /// Contains standard SQL date time format.
        /// Standard ISO to match input huge output perf improvement
        /// Restricting milliseconds to 3 Decimal cause MSFT recommends scale of 3 decimal only. More decimal can causes Parsing Error
        /// </summary>
        public const string SQL_DATETIME_FORMAT =  @"yyyy\-MM\-dd\THH\:mm\:ss\.fff";

        #region Constructors
        /// <summary>
        /// DBHandler constructor.
        /// </summary>
        private DBHandler() { }
        #endregion

        #region Public Methods
        /// <summary>
        /// This replaces the single quote enclosing character and provides
        /// a single quote combination and also returns parameter queryString.
        /// </summary>
        /// <param name="queryString">queryString.</param>
        /// <returns>queryString.</returns>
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
        #endregion


        /// <summary>
        /// This returns result of a sql as datatable
        /// </summary>
        /// <param name="commandText">commandText of the SQL Command</param>
        /// <returns>datatable</returns>
        public static DataTable ExecuteTableUsingMySQL(string commandText)
        {
            MySqlCommand mySQLCommand = null;
            DataTable dataTableReturn = new DataTable();

            if (string.IsNullOrEmpty(commandText))
            {
                MessageBox.Show("Please initialize the command.");
            }

            try
            {
                mySQLCommand = new MySqlCommand(commandText, ConnectionClass.GetMySQLConnectionForRetrieve());
                mySQLCommand.Connection.Open();
                using (MySqlDataReader sqlDataReader = mySQLCommand.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    dataTableReturn = new DataTable();
                    dataTableReturn.Load(sqlDataReader);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("An exception has occurred while executing the database command.");
            }
            finally
            {
                if (mySQLCommand.Connection.State == ConnectionState.Open)
                {
                    mySQLCommand.Connection.Close();
                }
                if (mySQLCommand != null)
                {
                    mySQLCommand.Dispose();
                }
            }
            return dataTableReturn;
        }


        public static object ExecuteScalarUsingMySQL(string commandText)
        {
            MySqlTransaction mySQLTransaction = null;
            MySqlCommand mySQLCommand = null;
            object returnObject = null;
            if (string.IsNullOrEmpty(commandText))
            {
                MessageBox.Show("Please initialize the command.");
            }
            try
            {

                mySQLCommand = new MySqlCommand();
                mySQLCommand.Connection = ConnectionClass.GetMySQLConnection();
                mySQLCommand.CommandText = commandText;
                mySQLCommand.Connection.Open();
                mySQLTransaction = mySQLCommand.Connection.BeginTransaction();
                returnObject = mySQLCommand.ExecuteScalar();
                if (mySQLTransaction != null)
                {
                    mySQLTransaction.Commit();
                }
            }
            catch (Exception)
            {
                if (mySQLTransaction != null)
                {
                    mySQLTransaction.Rollback();
                }

                //display msg box
                MessageBox.Show("An exception has occurred while executing the database command.");
            }
            finally
            {
                if (mySQLCommand.Connection.State == ConnectionState.Open)
                {
                    mySQLCommand.Connection.Close();
                }
                if (mySQLCommand != null)
                {
                    mySQLCommand.Dispose();
                }
                if (mySQLTransaction != null)
                {
                    mySQLTransaction.Dispose();
                }
            }

            return returnObject;
        }



        #region Private Classes and Inner Classes

        /// <summary>
        /// Contains class necessary to provide implementation of the enclosed
        /// method/s.
        /// </summary>
        internal class ConnectionClass
        {
            #region Constructors
            /// <summary>
            /// ConnectionClass constructor.
            /// </summary>
            private ConnectionClass() { }
            #endregion

            #region Public Methods

            /// <summary>
            /// This will return a created mysql connection object for query retrieving.
            /// </summary>
            /// <returns>Mysql collection object.</returns>    
            public static MySqlConnection GetMySQLConnectionForRetrieve()
            {
                MySqlConnection mySQLConnection = null;
                try
                {
                    mySQLConnection = new MySqlConnection(string.Format(
"server={0};port={1};database={2};userid={3};password={4};default command timeout = {5};", DB_HOST, DB_PORT, DB_NAME, DB_USERID, DB_USERPASS, DB_DEFAULT_CMD_TIMEOUT));
                    return mySQLConnection;
                }
                catch
                {
                    MessageBox.Show("Database connection failed.");
                }
                return mySQLConnection;
            }

            /// <summary>
            /// This will return a created mysql connection object.
            /// </summary>
            /// <returns>Mysql collection object.</returns>
            public static MySqlConnection GetMySQLConnection()
            {
                MySqlConnection mySQLConnection = null;
                try
                {
                    mySQLConnection = new MySqlConnection(string.Format(
        "server={0};port={1};database={2};userid={3};password={4};default command timeout = {5};charset=utf8;", DB_HOST, DB_PORT, DB_NAME, DB_USERID, DB_USERPASS, DB_DEFAULT_CMD_TIMEOUT));
                    return mySQLConnection;
                }
                catch
                {
                    MessageBox.Show("Database connection failed.");
                }
                return mySQLConnection;
            }

            #endregion
        }
        #endregion
    }
}
