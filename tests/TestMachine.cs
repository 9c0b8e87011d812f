using System;
using System.IO;
using System.Text;
using MySql.Data.MySqlClient;
using Xunit;

// The tests share the two servers of stubs/machine, so none runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InsightDataMigrationTool.Tests
{
    /// <summary>
    /// The stand-in machine of stubs/machine: its folder, and SQL run straight on one of its servers.
    /// </summary>
    internal static class TestMachine
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "lanrotia-machine");

        /// <summary>
        /// Runs sql on lanrotiadb at port with @p0, @p1, ... bound to values; returns the first
        /// column of the first row.
        /// </summary>
        public static object Execute(string port, string sql, params object[] values)
        {
            using (MySqlConnection connection = new MySqlConnection(
                "server=127.0.0.1;port=" + port + ";database=lanrotiadb;userid=root;password=YOUR_DB_PASSWORD"))
            using (MySqlCommand command = new MySqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Whether the built assembly of type holds text among its strings, which it keeps as UTF-16.
        /// </summary>
        public static bool AssemblyHolds(Type type, string text)
        {
            Encoding bytes = Encoding.GetEncoding(28591);
            return bytes.GetString(File.ReadAllBytes(type.Assembly.Location)).Contains(bytes.GetString(Encoding.Unicode.GetBytes(text)));
        }

        /// <summary>
        /// As stubs/start runs the tool: from the machine folder, with the stand-in cmd.exe on PATH.
        /// </summary>
        public static void RunLikeTheTool()
        {
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs"));
            if (!Environment.GetEnvironmentVariable("PATH").StartsWith(stubs))
            {
                Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            }
            Environment.CurrentDirectory = Folder;
        }
    }
}
