// Stand-in for the Windows service control of System.ServiceProcess, which Mono lacks on Linux.
// Only the members DataMigrationTool calls. A service counts as running while the process whose
// id stands in services/<service name>.pid of the stand-in machine folder lives (stubs/machine
// writes these files for the two database servers).
using System.Diagnostics;
using System.IO;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    public class ServiceController
    {
        private readonly string serviceName;

        public ServiceController(string name)
        {
            serviceName = name;
        }

        public ServiceControllerStatus Status
        {
            get
            {
                string pidFile = Path.Combine(Path.GetTempPath(), "lanrotia-machine", "services", serviceName + ".pid");
                int pid;
                if (File.Exists(pidFile) && int.TryParse(File.ReadAllText(pidFile).Trim(), out pid))
                {
                    try
                    {
                        if (!Process.GetProcessById(pid).HasExited)
                        {
                            return ServiceControllerStatus.Running;
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                }
                return ServiceControllerStatus.Stopped;
            }
        }

        // The stand-in opens no service handle, so there is nothing to release.
        public void Close()
        {
        }
    }
}
