/*
 * Builds a map from each table name in the lanrotiadb schema to its row count. The public method
 * lists the tables through DBHandler.ExecuteTableUsingMySQL, then runs one count query per table
 * through DBHandler.ExecuteScalarUsingMySQL.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace DataOperationMySql8
{
    public class MySql8Class
    {
        public MySql8Class()
        { }        
        private List<string> GetAllTableNamesforMysql8()
        {
            List<string> lstTablenames = new List<string>();
            string query = "SELECT table_name FROM information_schema.tables WHERE table_schema = 'lanrotiadb'";
            // If the query fails, DBHandler shows a message and returns an empty table, so the
            // list and the final dictionary come back empty.
            DataTable dataTable = DBHandler.ExecuteTableUsingMySQL(query);
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                lstTablenames.Add(dataTable.Rows[i][0].ToString());
            }
            return lstTablenames;
        }

        private int GetRowsCountforMysql8(string tableName)
        {
            try
            {
                // Backticks are doubled so the name stays one quoted identifier, and null becomes
                // an empty name. A failed query gives null, which Convert.ToInt32 turns into 0.
                return Convert.ToInt32(DBHandler.ExecuteScalarUsingMySQL("SELECT count(*) as rowcount FROM `" + (tableName ?? string.Empty).Replace("`", "``") + "`"));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public Dictionary<string, int> PopulateMysql8TableAndRowCountDictionary()
        {
            try
            {
                Dictionary<string, int> dictMysql8 = new Dictionary<string, int>();
                List<string> lstTablenames = GetAllTableNamesforMysql8();
                int tableRowsCount = 0;
                foreach (string tablename in lstTablenames)
                {
                    tableRowsCount = GetRowsCountforMysql8(tablename);
                    // Pauses 50 ms after each count, so 20 tables add about one second.
                    System.Threading.Thread.Sleep(50);
                    dictMysql8.Add(tablename, tableRowsCount);
                }
                return dictMysql8;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
