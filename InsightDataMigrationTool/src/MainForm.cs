/*
 * Drives a one-click migration of the MySQL 5.1 database into the MySQL 8.0 one and logs progress
 * in a list box. A click runs checks through DataMigrationTool in a fixed order: both product
 * installations, then both MySQL services. It asks the user to confirm before anything is written.
 * It then exports, imports and compares per-table row counts, and runs the framework and plugin
 * SQL scripts only when the counts match. The check helpers show errors and turn them into false,
 * while an exception in the main sequence is shown in a message box and restores the button and
 * cursor.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace InsightDataMigrationTool
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// A single instance, created in the constructor, serves every step of every run.
        /// </summary>
        DataMigrationTool objDataMigrationTool; 
        /// <summary>
        /// Both dictionaries are replaced by fresh row counts on each run before CompareDB reads
        /// them, so the empty ones built in the constructor are never compared.
        /// </summary>
        Dictionary<String, int> MySql5Dictionary;
        Dictionary<String, int> MySql8Dictionary;
        /// <summary>
        /// Kept as a field across runs, but always set by CompareDB before it is read.
        /// </summary>
        bool isEqual = false;

        public MainForm()
        {
            InitializeComponent();
            objDataMigrationTool = new DataMigrationTool();
            MySql5Dictionary = new Dictionary<String, int>();
            MySql8Dictionary = new Dictionary<String, int>();
            labelDescription.Text = "This Migration Tool will perform a Data Migration from MySQL V5.1 to MySQL V8.0";
        }

        /// <summary>
        /// CheckInstallationLocalPC already turns its own failures into false, so a missing key or
        /// registry error normally leads to the caller's "not installed" message rather than this
        /// catch.
        /// </summary>
        private bool CheckInstallationStatusOfInsight(string installerName)
        {
            try
            {
                bool isInstalledStatus = false;
               
                if (objDataMigrationTool.CheckInstallationLocalPC(installerName))
                {
                    isInstalledStatus = true;
                }
                return isInstalledStatus;
            }
            catch(Exception objex)
            {
                MessageBox.Show(objex.Message);
                return false;
            }
        }

        /// <summary>
        /// Unlike the installation check, the service check lets exceptions through, for example
        /// when the named service is not installed. This catch shows that message and returns
        /// false, so the user then also sees the caller's "not running" message.
        /// </summary>
        private bool CheckMySQLServiceRunningStatus(string installerName)
        {
            try
            {
                bool isServiceRunning = false;

                if (objDataMigrationTool.CheckLocalMySQLServiceIsRunning(installerName))
                {
                    isServiceRunning = true;
                }
                return isServiceRunning;
            }
            catch (Exception objex)
            {
                MessageBox.Show(objex.Message);
                return false;
            }
        }

        private void buttonStartMigration_Click(object sender, EventArgs e)
        {          
            StartDataMigration();
        }

        /// <summary>
        /// Order matters: both installs and both services are checked before anything is written;
        /// then export, import, row-count check, and only after a successful check the upgrade
        /// scripts run.
        /// </summary>
        private void StartDataMigration()
        {
            try
            {
                // These exact name strings select the registry key, version rule and service name
                // inside DataMigrationTool, so any change must match the names it tests.
                string installerName = "Lanrotia Insight";
                // Check Lanrotia Insight v17 is Installed
                if (!CheckInstallationStatusOfInsight(installerName))
                {
                    MessageBox.Show("Lanrotia insight version 199.005.17.00 is not installed in the PC. Cannot continue with Data Migration!", "Data Migration Tool",  MessageBoxButtons.OK);
                    return;
                }

                installerName = "Lanrotia Insight 2022";
                // Check Lanrotia Insight 2022 is Installed
                if (!CheckInstallationStatusOfInsight(installerName))
                {
                    MessageBox.Show("Lanrotia insight 2022 version 199.005.18.00 or higher is required for the Data Migration. Cannot continue with Data Migration!", "Data Migration Tool",  MessageBoxButtons.OK);
                    return;
                }

                installerName = "Lanrotia Insight";
                // Check Lanrotia Insight mySQL5.1 service is running
                if (!CheckMySQLServiceRunningStatus(installerName))
                {
                    MessageBox.Show("MySQL service for MySQL V5.1 is not running in the PC. Cannot continue with Data Migration!", "Data Migration Tool",  MessageBoxButtons.OK);
                    return;
                }

                installerName = "Lanrotia Insight 2022";
                // Check Lanrotia Insight MySQL8.0 service is running
                if (!CheckMySQLServiceRunningStatus(installerName))
                {
                    MessageBox.Show("MySQL service for MySQL V8.0 is not running in the PC. Cannot continue with Data Migration!", "Data Migration Tool",  MessageBoxButtons.OK);
                    return;
               }

                // Get User Confirmation
                if (MessageBox.Show("Migration Tool will overwrite all records present in the current database with the records from Lanrotia Insight version 199.005.17.00. Do you want to continue?", "Data Migration Tool", MessageBoxButtons.YesNo) == DialogResult.No)
                { 
                    // Choosing No returns before the button is disabled or the log cleared, so the
                    // form stays as it was.
                    return; 
                }

                // Disabling the button prevents a second migration from starting while this one
                // runs. The whole run blocks the UI thread, so the log may not repaint until it
                // ends.
                buttonStartMigration.Enabled = false;
                this.Cursor = Cursors.WaitCursor;
               
                // Clears output from an earlier run, since the form can be used again after a
                // failure or a completed migration.
                listBoxLog.Items.Clear();
                listBoxLog.Items.Add("Data Migration Started...");
            
                listBoxLog.Items.Add("Exporting data from MySQL V5.1. This may take a few minutes depending on the size of the databse. Please wait..");
                // StartExport and StartImport block until their cmd.exe process exits, but read
                // neither exit code nor output. The "Completed" lines therefore only mean the
                // process ended; the row-count comparison below is the real test.
                objDataMigrationTool.StartExport();
                listBoxLog.Items.Add("Data Export from MySQL V5.1 is Completed.");

                listBoxLog.Items.Add("Importing data to MySQL V8.0. This may take a few minutes depending on the size of the databse. Please wait...");
                objDataMigrationTool.StartImport();
                listBoxLog.Items.Add("Data Import to MySQL 8.0 Completed.");

                listBoxLog.Items.Add("Verifying Data after migration. This may take a few minutes depending on the size of the databse. Please wait...");
                // Both counts are read after the import, so the comparison reflects the data as it
                // now stands in each server.
                MySql5Dictionary = objDataMigrationTool.GetMySql5TableRowCount();
                MySql8Dictionary = objDataMigrationTool.GetMySql8TableRowCount();
                // CompareDB requires the 8.0 side to have exactly 18 more tables than 5.1, and
                // every 5.1 table to have the same count there. For example, 120 tables on 5.1
                // need 138 on 8.0.
                isEqual = objDataMigrationTool.CompareDB(MySql5Dictionary, MySql8Dictionary);

                if (isEqual)
                {
                    listBoxLog.Items.Add("Data Migration from MySQL V5.1. to MySQL V8.0. is sucessfull");                   
                }
                else
                {
                    // A failed comparison stops here, before any upgrade scripts run, and restores
                    // the button and cursor for a retry.
                    listBoxLog.Items.Add("Data Migration from MySQL V5.1. to MySQL V8.0. is not sucessfull");
                    this.Cursor = Cursors.Default;
                    buttonStartMigration.Enabled = true;
                    return;
                }              

                listBoxLog.Items.Add("Updating Framework related Database Scripts. This may a few minutes. Please wait...");
                // BaseDirectory ends with a directory separator, so DBScripts is resolved as a
                // folder beside the executable.
                string path = AppDomain.CurrentDomain.BaseDirectory;
                // The quotes are part of the argument, because ExecuteScripts puts scriptsFileName
                // on the command line unchanged.
                string scriptsFileName = "\"" + path + @"DBScripts\LanrotiaInsightModifyDBTables.sql"+ "\"";
                // Every ExecuteScripts call writes to the same logFile.log in the application
                // folder, so that file holds the output of all the scripts of a run.
                objDataMigrationTool.ExecuteScripts(scriptsFileName);
                listBoxLog.Items.Add("Updating Framework related Database Scripts completed.");

                listBoxLog.Items.Add("Updating Plugins related Database Scripts. This may a few minutes. Please wait...");
                // Plugin scripts run one at a time in this fixed order, each waiting for the
                // previous one to finish; a later script may rely on changes made by an earlier
                // one, so keep the order when adding scripts.
                scriptsFileName = "\"" + path + @"DBScripts\LanrotiaCEL63XModifyDBTables4.sql" + "\"";
                objDataMigrationTool.ExecuteScripts(scriptsFileName);

                scriptsFileName = "\"" + path + @"DBScripts\LanrotiaCEL62XEnhancedUni.sql" + "\"";
                objDataMigrationTool.ExecuteScripts(scriptsFileName);

                scriptsFileName = "\"" + path + @"DBScripts\LanrotiaCEL62XEnhancedModifyDBTables.sql" + "\"";
                objDataMigrationTool.ExecuteScripts(scriptsFileName);

                scriptsFileName = "\"" + path + @"DBScripts\LanrotiaCEL62XEnhancedModifyDBTables1.sql" + "\"";
                objDataMigrationTool.ExecuteScripts(scriptsFileName);

                scriptsFileName = "\"" + path + @"DBScripts\LanrotiaCEL62XEnhancedModifyDBTables2.sql" + "\"";
                objDataMigrationTool.ExecuteScripts(scriptsFileName);

                scriptsFileName = "\"" + path + @"DBScripts\LanrotiaCEL62XEnhancedModifyDBTables2_1.sql" + "\"";
                objDataMigrationTool.ExecuteScripts(scriptsFileName);

                scriptsFileName = "\"" + path + @"DBScripts\LanrotiaCEL62XEnhancedModifyDBTables2_2.sql" + "\"";
                objDataMigrationTool.ExecuteScripts(scriptsFileName);

                scriptsFileName = "\"" + path + @"DBScripts\LanrotiaCEL62XEnhancedModifyDBTables3.sql" + "\"";
                objDataMigrationTool.ExecuteScripts(scriptsFileName);

                scriptsFileName = "\"" + path + @"DBScripts\CaselladBadge2ModifyDBTables.sql" + "\"";
                objDataMigrationTool.ExecuteScripts(scriptsFileName);

                scriptsFileName = "\"" + path + @"DBScripts\LanrotiaMicroDustModifyDBTables.sql" + "\"";
                objDataMigrationTool.ExecuteScripts(scriptsFileName);

                // Reached only after every script process has exited, whatever their results.
                listBoxLog.Items.Add("Updating Plugins related Database Scripts completed.");

                listBoxLog.Items.Add("Data Migration from MySQL V5.1. to MySQL V8.0. and updating Database is Completed!");
                // Restoring the button on success allows another run, which would import the 5.1
                // dump into the 8.0 database again.
                buttonStartMigration.Enabled = true;
                this.Cursor = Cursors.Default;
            }
            catch (Exception objex)
            {
                // Catches exceptions from export, import, counting or scripts. Steps already
                // finished are not undone, so the 8.0 database can be left partly imported or
                // partly upgraded.
                MessageBox.Show(objex.Message);
                this.Cursor = Cursors.Default;
                buttonStartMigration.Enabled = true;
            }
        }
    }
}
