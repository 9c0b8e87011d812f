/*
 * Checks the two data-access libraries against the servers themselves: their table-and-row-count
 * maps, their query helpers and their quote escaping. The 5.x library is expected to reach port
 * 3307 and the 8.0 library port 3308, which @@port confirms. Test tables and a view are created
 * through TestMachine before each map is read and dropped right after.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using DataOperationMySql5;
using DataOperationMySql8;
using Xunit;
using Mysql5Handler = DataOperationMySql5.DBHandler;
using Mysql8Handler = DataOperationMySql8.DBHandler;

namespace InsightDataMigrationTool.Tests
{
    public class DataOperationTests
    {
        /// <summary>
        /// Makes a table, one whose name holds a backtick and a view on the server at port, reads the
        /// library's map, and drops them again.
        /// </summary>
        private static Dictionary<string, int> CountWithTestTables(string port, Func<Dictionary<string, int>> populate)
        {
            // The finally block drops everything even if populate throws. IF EXISTS keeps the
            // drops from failing when creation stopped partway.
            try
            {
                TestMachine.Execute(port, "CREATE TABLE count_plain (id INT)");
                TestMachine.Execute(port, "INSERT INTO count_plain VALUES (@p0), (@p1), (@p2)", 1, 2, 3);
                // The doubled backtick makes the table name count`tick, so the library has to
                // quote identifiers to count this table.
                TestMachine.Execute(port, "CREATE TABLE `count``tick` (id INT)");
                TestMachine.Execute(port, "INSERT INTO `count``tick` VALUES (@p0)", 1);
                // The view keeps ids above 1, so it counts 2 of the 3 rows.
                TestMachine.Execute(port, "CREATE VIEW count_view AS SELECT id FROM count_plain WHERE id > 1");
                return populate();
            }
            finally
            {
                TestMachine.Execute(port, "DROP VIEW IF EXISTS count_view");
                TestMachine.Execute(port, "DROP TABLE IF EXISTS count_plain, `count``tick`");
            }
        }

        [Fact]
        public void RowCountMapsHoldEveryTableAndViewOfTheirOwnServer()
        {
            // Each map is read while its own server's test tables exist. They are dropped before
            // the assertions run.
            Dictionary<string, int> mysql5 = CountWithTestTables("3307", () => new MySql5Class().PopulateMysql5TableAndRowCountDictionary());
            Dictionary<string, int> mysql8 = CountWithTestTables("3308", () => new MySql8Class().PopulateMysql8TableAndRowCountDictionary());

            foreach (Dictionary<string, int> map in new[] { mysql5, mysql8 })
            {
                Assert.Equal(3, map["count_plain"]);
                Assert.Equal(1, map["count`tick"]);
                Assert.Equal(2, map["count_view"]);
            }
            // Only the 8.0 server holds the 2022 product's tables.
            Assert.DoesNotContain("insight2022_table01", mysql5.Keys);
            // The 2022 table is expected on 3308 with a count of 0 rather than missing.
            Assert.Equal(0, mysql8["insight2022_table01"]);
        }

        [Fact]
        public void QueryHelpersRunOnTheirOwnServer()
        {
            // UNION ALL yields two rows, so the count of 2 shows the table helper returns every
            // row, not just the first.
            DataTable mysql5 = Mysql5Handler.ExecuteTableUsingMySQL("SELECT @@port AS port UNION ALL SELECT 0");
            DataTable mysql8 = Mysql8Handler.ExecuteTableUsingMySQL("SELECT @@port AS port UNION ALL SELECT 0");

            Assert.Equal(2, mysql5.Rows.Count);
            Assert.Equal("3307", mysql5.Rows[0]["port"].ToString());
            Assert.Equal("3308", mysql8.Rows[0]["port"].ToString());
            // The scalar helper returns the first column of the first row.
            Assert.Equal("3307", Mysql5Handler.ExecuteScalarUsingMySQL("SELECT @@port").ToString());
            Assert.Equal("3308", Mysql8Handler.ExecuteScalarUsingMySQL("SELECT @@port").ToString());

            // They log in with the configuration file's settings, which neither library holds.
            Assert.False(TestMachine.AssemblyHolds(typeof(Mysql5Handler), ConfigurationManager.AppSettings["Mysql5Password"]));
            Assert.False(TestMachine.AssemblyHolds(typeof(Mysql8Handler), ConfigurationManager.AppSettings["Mysql8Password"]));
        }

        [Fact]
        public void ValidateSingleQuotesEscapesTextForASingleQuotedLiteral()
        {
            // The input O'Brien\ becomes O''Brien\\: the quote is doubled and the trailing
            // backslash is doubled as well.
            Assert.Equal(@"O''Brien\\", Mysql5Handler.ValidateSingleQuotes(@"O'Brien\"));
            Assert.Equal(@"O''Brien\\", Mysql8Handler.ValidateSingleQuotes(@"O'Brien\"));
            // Null input throws rather than returning null or an empty string.
            Assert.Throws<NullReferenceException>(() => Mysql5Handler.ValidateSingleQuotes(null));
            Assert.Throws<NullReferenceException>(() => Mysql8Handler.ValidateSingleQuotes(null));
        }
    }
}
