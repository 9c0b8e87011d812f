/*
 * Exercises DataMigrationTool and MainForm against the machine folder, its registry and its two
 * MySQL servers on ports 3307 and 3308. The registry test rewrites the installed product keys in
 * place and puts the saved values back in a finally block, so later tests see the original
 * installation. The export, import and script tests create tables on the servers and drop them on
 * both ports afterwards. TestMachine supplies direct SQL access and sets the working directory and
 * PATH that the tool expects. xUnit builds a fresh class instance for each test, so the tool field
 * is never shared between tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace InsightDataMigrationTool.Tests
{
    public class DataMigrationToolTests
    {
        private readonly DataMigrationTool tool = new DataMigrationTool();

        [Fact]
        public void MainFormResourcesHoldTheIconItsWindowReads()
        {
            // Loads the form's embedded resources and asserts that the entry under "$this.Icon"
            // deserialises to an Icon, so a missing or wrongly typed icon fails here.
            Assert.IsType<Icon>(new ComponentResourceManager(typeof(MainForm)).GetObject("$this.Icon"));
        }

        [Fact]
        public void CheckInstallationLocalPCNeedsTheRightVersionAndAnExistingFolder()
        {
            // Both product names pass with the registry as installed, and each later step changes
            // one value from this baseline.
            Assert.True(tool.CheckInstallationLocalPC("Lanrotia Insight"));
            Assert.True(tool.CheckInstallationLocalPC("Lanrotia Insight 2022"));

            // The first two keys open writable because the second argument is true. CreateSubKey
            // makes a third product key, which the finally block deletes.
            using (RegistryKey old = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Lanrotia Insight\insight\", true))
            using (RegistryKey newer = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Lanrotia Insight 2022\insight\", true))
            using (RegistryKey unknown = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\WOW6432Node\Lanrotia Insight 2021\insight\"))
            {
                // These are saved before any change so that finally can restore them. The newer
                // key's InstallDirectory is never touched, so it is not saved.
                object oldVersion = old.GetValue("VersionInfo");
                object oldFolder = old.GetValue("InstallDirectory");
                object newerVersion = newer.GetValue("VersionInfo");
                try
                {
                    // The version and folder are copied from the old product, yet the check still
                    // fails under the name "Lanrotia Insight 2021". So the result depends on the
                    // product name, not only on the values.
                    unknown.SetValue("VersionInfo", oldVersion);
                    unknown.SetValue("InstallDirectory", oldFolder);
                    Assert.False(tool.CheckInstallationLocalPC("Lanrotia Insight 2021"));

                    // Only the version differs from the baseline, so this false result comes from
                    // the version check alone.
                    old.SetValue("VersionInfo", "199.005.18.00");
                    Assert.False(tool.CheckInstallationLocalPC("Lanrotia Insight"));
                    old.SetValue("VersionInfo", oldVersion);
                    // The version is restored first, so only the missing folder causes the next
                    // false.
                    old.SetValue("InstallDirectory", Path.Combine(TestMachine.Folder, "no such folder"));
                    Assert.False(tool.CheckInstallationLocalPC("Lanrotia Insight"));

                    // For the 2022 key, the test expects a higher version to pass and a lower one
                    // to fail.
                    newer.SetValue("VersionInfo", "199.005.19.03");
                    Assert.True(tool.CheckInstallationLocalPC("Lanrotia Insight 2022"));
                    newer.SetValue("VersionInfo", "199.005.17.00");
                    Assert.False(tool.CheckInstallationLocalPC("Lanrotia Insight 2022"));
                }
                finally
                {
                    // Restoring in finally keeps a failed assertion from leaving the registry
                    // changed for later tests.
                    old.SetValue("VersionInfo", oldVersion);
                    old.SetValue("InstallDirectory", oldFolder);
                    newer.SetValue("VersionInfo", newerVersion);
                    Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\WOW6432Node\Lanrotia Insight 2021");
                }
            }
        }

        [Fact]
        public void CheckLocalMySQLServiceIsRunningSeesBothServers()
        {
            // ServiceController.Status reports Running only when the services pid file for the
            // name exists, parses as an integer and names a process that has not exited.
            Assert.True(tool.CheckLocalMySQLServiceIsRunning("Lanrotia Insight"));
            Assert.True(tool.CheckLocalMySQLServiceIsRunning("Lanrotia Insight 2022"));
        }

        [Fact]
        public void CompareDBAllowsThe18NewTablesAndNothingElse()
        {
            // The 8.0 map copies both tables with equal counts and adds exactly 18 more: 2 shared
            // plus 18 new gives 20 entries, and CompareDB accepts it.
            Dictionary<string, int> mysql5 = new Dictionary<string, int> { { "a", 1 }, { "b", 2 } };
            Dictionary<string, int> mysql8 = new Dictionary<string, int>(mysql5);
            for (int i = 0; i < 18; i++)
            {
                mysql8.Add("new" + i, 0);
            }
            Assert.True(tool.CompareDB(mysql5, mysql8));

            // The table set is unchanged, but one row count now differs.
            mysql8["b"] = 3;
            Assert.False(tool.CompareDB(mysql5, mysql8));

            mysql8["b"] = 2;
            // A 19th new table goes past the 18 that CompareDB allows.
            mysql8.Add("extra", 0);
            Assert.False(tool.CompareDB(mysql5, mysql8));

            // A table missing on the 8.0 side fails whether it comes first or after a match.
            mysql8.Remove("extra");
            // Swapping b for other keeps 20 entries, so the failure comes from b being absent, not
            // from the count.
            mysql8.Remove("b");
            mysql8.Add("other", 2);
            Assert.False(tool.CompareDB(mysql5, mysql8));
            Assert.False(tool.CompareDB(new Dictionary<string, int> { { "b", 2 }, { "a", 1 } }, mysql8));
        }

        [Fact]
        public void ExportAndImportCarryTheTablesAndRowsToMysql8()
        {
            // Sets PATH and the current directory as the tool expects before StartExport and
            // StartImport run.
            TestMachine.RunLikeTheTool();
            try
            {
                TestMachine.Execute("3307", "CREATE TABLE migrated_customers (id INT PRIMARY KEY, name VARCHAR(20))");
                // The name Bo'b checks that a quote survives the dump and load. The values are
                // bound as parameters, so the setup itself needs no escaping.
                TestMachine.Execute("3307", "INSERT INTO migrated_customers VALUES (@p0, @p1), (@p2, @p3)", 1, "Ann", 2, "Bo'b");
                TestMachine.Execute("3307", "CREATE TABLE migrated_orders (id INT)");
                TestMachine.Execute("3307", "INSERT INTO migrated_orders VALUES (@p0), (@p1), (@p2)", 1, 2, 3);

                // Called in this order because import is expected to load what export took from
                // 3307.
                tool.StartExport();
                tool.StartImport();

                Dictionary<string, int> mysql8 = tool.GetMySql8TableRowCount();
                Assert.True(tool.CompareDB(tool.GetMySql5TableRowCount(), mysql8));
                Assert.Equal(3, mysql8["migrated_orders"]);
                Assert.Equal("Bo'b", TestMachine.Execute("3308", "SELECT name FROM migrated_customers WHERE id = @p0", 2));
                // The dump and the load log in with the configuration file's settings.
                Assert.False(TestMachine.AssemblyHolds(typeof(DataMigrationTool), ConfigurationManager.AppSettings["Mysql5Password"]));
            }
            finally
            {
                // Drops the tables on both ports even after a failed assertion, so a rerun can
                // create them again.
                TestMachine.Execute("3307", "DROP TABLE IF EXISTS migrated_customers, migrated_orders");
                TestMachine.Execute("3308", "DROP TABLE IF EXISTS migrated_customers, migrated_orders");
            }
        }

        [Fact]
        public void ExecuteScriptsRunsTheScriptIntoMysql8AndLogsIt()
        {
            // The test runner's folder has no closing separator, unlike the tool's own folder, so
            // the script runs in a domain based where the tool expects.
            string path = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string script = path + "DBScripts/TestScript.sql";
            File.WriteAllText(script, "CREATE TABLE script_ran (id INT);\n");
            // The script goes under DBScripts of the base folder, which must already exist.
            // ApplicationBase ends in a separator, so BaseDirectory inside the new domain ends in
            // one too.
            AppDomain domain = AppDomain.CreateDomain("tool", null, new AppDomainSetup { ApplicationBase = path });
            try
            {
                // DoCallBack runs the static method inside the other domain, where BaseDirectory
                // is that domain's ApplicationBase.
                domain.DoCallBack(RunTestScript);

                // MySQL returns COUNT(*) as a 64-bit integer, hence 1L.
                Assert.Equal(1L, TestMachine.Execute("3308", "SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = @p0 AND table_name = @p1", "lanrotiadb", "script_ran"));
                Assert.Contains("TestScript.sql", File.ReadAllText(path + "logFile.log"));
            }
            finally
            {
                // The domain is unloaded before its script file is deleted.
                AppDomain.Unload(domain);
                File.Delete(script);
                TestMachine.Execute("3308", "DROP TABLE IF EXISTS script_ran");
            }
        }

        /// <summary>
        /// As MainForm passes a script: quoted, under DBScripts of the tool's folder.
        /// </summary>
        private static void RunTestScript()
        {
            // The surrounding double quotes are part of the string the tool receives.
            new DataMigrationTool().ExecuteScripts("\"" + AppDomain.CurrentDomain.BaseDirectory + @"DBScripts\TestScript.sql" + "\"");
        }
    }
}
