/*
 * Moves a database from a MySQL 5.1 server to a MySQL 8.0 server and checks the result. It
 * validates each installation through the registry and the Windows service state, dumps the 5.1
 * database to a fixed SQL file with mysqldump, and loads that file into 8.0 with the mysql client.
 * Each tool runs through a cmd.exe child process that this class waits on. Table row counts from
 * both servers, gathered by the two handler objects, are then compared to confirm the copy.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using DataOperationMySql8;
using DataOperationMySql5; 
using Microsoft.Win32;
using System.ServiceProcess;

namespace InsightDataMigrationTool
{
    public class DataMigrationTool
    {
        /// <summary>
        /// Created once in the constructor and reused by every row-count call, so each instance
        /// keeps one handler per server version.
        /// </summary>
        private MySql5Class objMySql5Class;
        private MySql8Class objMySql8Class;

        public DataMigrationTool()
        {
           objMySql5Class = new MySql5Class();
           objMySql8Class = new MySql8Class();
        }

        /// <summary>
        /// Runs CreateProcUDF.exe from the application's base directory, passing the script file
        /// name and the quoted path of logFile.log in that same directory. It blocks until the tool
        /// exits and does not read its exit code.
        /// </summary>
        public void ExecuteScripts(string scriptsFileName)
        {
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory;
                
                string cmdArguments = scriptsFileName + " " + "\"" + path + "logFile.log\"";

                Process process = new Process();
                process.StartInfo = new ProcessStartInfo( path + "CreateProcUDF.exe", cmdArguments);
                process.StartInfo.UseShellExecute = false;
                process.Start();
                process.WaitForExit();
                process.Close();
            }
            catch (Exception objex)
            {
                throw objex;
            }
        }

        public Dictionary<String, int> GetMySql5TableRowCount()
        {
            try
            {
                 return objMySql5Class.PopulateMysql5TableAndRowCountDictionary();
            }
            catch (Exception objex)
            {
                throw objex;
            }
        }

        public Dictionary<String, int> GetMySql8TableRowCount()
        {
            try
            {
                return objMySql8Class.PopulateMysql8TableAndRowCountDictionary();
            }
            catch (Exception objex)
            {
                throw objex;
            }
        }

        /// <summary>
        /// True only if every MySQL 5.1 table is found in the MySQL 8.0 dictionary with the same
        /// row count there. A 5.1 table missing from the 8.0 side fails the check.
        /// </summary>
        public bool CompareDB(Dictionary<String, int> mysql5, Dictionary<String, int> mysql8)
        {
            // A 5.1 table whose name never appears in mysql8 leaves this false, so a missing table
            // fails the check. With an empty mysql5 and an 18-entry mysql8 the loop never runs, so
            // the method returns false.
            bool isEqual = false;
            
            //ignoring the 18 additional tables
            if (mysql5.Count != (mysql8.Count - 18))
            {
                return false;
            }

            // Looks up each 5.1 table by a linear scan of mysql8, so the work grows with the
            // product of the two sizes.
            foreach (KeyValuePair<String, Int32> mysql5Entry in mysql5)
            {
                isEqual = false;
                foreach (KeyValuePair<String, Int32> mysql8Entry in mysql8)
                {
                    if (mysql5Entry.Key == mysql8Entry.Key)
                    {
                        if (mysql5Entry.Value == mysql8Entry.Value)
                        {
                            isEqual = true;
                            break;
                        }
                        else
                        {
                            isEqual = false;
                            break;
                        }
                    }
                }

                // Stop at the first missing table or mismatched count, since one already decides the
                // result.
                if (isEqual == false)
                {
                    break;
                }
            }
            return isEqual;
        }

        public void StartExport()
        {
            try
            {
                // Writes the dump to a fixed file that StartImport later reads, so the export must
                // finish before the import starts.
                string cmdArguments = "mysqldump -P " + DataOperationMySql5.DBHandler.DB_PORT + " -u " + DataOperationMySql5.DBHandler.DB_USERID + " -p" + DataOperationMySql5.DBHandler.DB_USERPASS + " lanrotiadb > c:\\ProgramData\\LanrotiaV17DataBackup\\caselladb.sql";

                Process process = new Process();
                process.StartInfo.FileName = "cmd.exe";
                process.StartInfo.UseShellExecute = false;
                // The command names mysqldump without a path, so cmd.exe finds it because this is
                // the MySQL 5.1 bin directory.
                process.StartInfo.WorkingDirectory = @"C:\ProgramData\Lanrotia\Lanrotia Insight\Database\MySQL\MySQL Server 5.1\bin";
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.CreateNoWindow = true;
                process.Start();

                StreamWriter writer = process.StandardInput;
                writer.WriteLine(cmdArguments);
                // Closing standard input ends cmd.exe's input after the one command, so the shell
                // runs it and exits and WaitForExit can return.
                writer.Close();
                process.WaitForExit();
                process.Close();
            }
            catch(Exception objex) 
            {
                 throw objex;
            }
        }

        public void StartImport()
        {
            try
            {
                // Reads the file that StartExport wrote into the database of the same name on the
                // 8.0 server.
                string cmdArguments = "mysql -P " + DataOperationMySql8.DBHandler.DB_PORT + " -u " + DataOperationMySql8.DBHandler.DB_USERID + " -p" + DataOperationMySql8.DBHandler.DB_USERPASS + " lanrotiadb < c:\\ProgramData\\LanrotiaV17DataBackup\\caselladb.sql";

                Process process = new Process();
                process.StartInfo.FileName = "cmd.exe";
                process.StartInfo.UseShellExecute = false;
                // The mysql command has no path, so this MySQL 8.0 bin directory is where cmd.exe
                // finds it.
                process.StartInfo.WorkingDirectory = @"C:\ProgramData\Lanrotia2022\Lanrotia Insight\Database\MySQL\MySQL Server 8.0\bin";
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.CreateNoWindow = true;
                process.Start();

                StreamWriter writer = process.StandardInput;
                writer.WriteLine(cmdArguments);
                writer.Close();
                process.WaitForExit();
                process.Close();
            }
            catch(Exception objex) 
            {
                 throw objex;
            }
        }

        /// <summary>
        /// Returns true only when the registry key exists, its version passes InsightVersionCheck
        /// and InstallDirectory names an existing folder. Any exception yields false.
        /// </summary>
        public bool CheckInstallationLocalPC(string installerName)
        {
            try
            {
                bool success = false;
                bool isVersionValid = false;
                string installDir = string.Empty;
                string versionInfo = string.Empty;

                string substrKey = @"SOFTWARE\WOW6432Node\" + installerName + @"\insight\";
                // Opens the 64-bit view and then reads the WOW6432Node path explicitly, so the
                // 32-bit entries are found whatever the bitness of this process.
                RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey rkey = hive.OpenSubKey(substrKey);
                if (rkey != null)
                {
                    using (rkey)
                    {
                        if (rkey != null)
                        {
                            installDir = Convert.ToString(rkey.GetValue("InstallDirectory"));
                            versionInfo = Convert.ToString(rkey.GetValue("VersionInfo"));

                            // The version is checked when either value is present, but success
                            // below still needs a non-empty, existing install directory.
                            if ((!string.IsNullOrEmpty(installDir)) || (!string.IsNullOrEmpty(versionInfo)))
                            {                      
                                isVersionValid = InsightVersionCheck(installerName, versionInfo);                           
                            }

                            if (isVersionValid && (!string.IsNullOrEmpty(installDir)) && Directory.Exists(installDir))
                            {
                                success = true;
                            }
                        }
                    }
                }
                return success;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Expects exactly four dot-separated parts. A part that fails to parse counts as 0.
        /// Installer names other than the two compared here return false.
        /// </summary>
        private bool InsightVersionCheck(string installerName, string version)
        {
            try
            {
                bool isValid = false;
                int versionNumberMajor;
                int versionNumberMinor;
                int buildNumberMajor;
                int buildNumberMinor;

                if (!string.IsNullOrEmpty(version)) 
                {           
                    string[] details = version.Split('.');
                    if (details.Length == 4)
                    {
                        int.TryParse(details[0], out versionNumberMajor);
                        int.TryParse(details[1], out versionNumberMinor);
                        int.TryParse(details[2], out buildNumberMajor);
                        int.TryParse(details[3], out buildNumberMinor);
                      
                        if (installerName.Equals("Lanrotia Insight"))
                        {
                            isValid = ((versionNumberMajor == 199) && (versionNumberMinor == 5) && (buildNumberMajor == 17) && (buildNumberMinor == 00));
                        }

                        if (installerName.Equals("Lanrotia Insight 2022"))
                        {
                            isValid = ((versionNumberMajor == 199) && (versionNumberMinor == 5) && (buildNumberMajor >= 18) && (buildNumberMinor >= 0));
                        }
                    }
                }
                return isValid;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool CheckLocalMySQLServiceIsRunning(string installerName)
        {
            try
            {
                bool res = false;
                // Any installer name other than the two checked below keeps this default service
                // name.
                string serviceName = "MySQLLanrotiaInsight";
                if (installerName.Equals("Lanrotia Insight"))
                {
                    serviceName = "MySQLLanrotiaInsight";
                }

                if (installerName.Equals("Lanrotia Insight 2022"))
                {
                    serviceName = "MySQLLanrotiaInsight80";
                }

                ServiceController mysqlService = new ServiceController(serviceName);
                // Exceptions from ServiceController, such as one for a service that is not
                // installed, reach the caller through the rethrow below instead of returning
                // false.
                if (mysqlService.Status.Equals(ServiceControllerStatus.Running))
                {
                    res = true;
                }
                mysqlService.Close();
                return res;
            }
            catch
            {
                throw;
            }
        }
    }
}
