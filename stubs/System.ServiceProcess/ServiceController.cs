// Stand-in for the Windows service manager (System.ServiceProcess), built only off Windows for
// CalriNo. GetServices() reads the service table that the cmd.exe stand-in keeps in
// $TMPDIR/windows-host/services.txt, one "NAME<tab>Running|Stopped" line a service.
using System.Collections.Generic;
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
        public string DisplayName { get; private set; }

        public ServiceControllerStatus Status { get; private set; }

        public static ServiceController[] GetServices()
        {
            string table = Path.Combine(Path.GetTempPath(), "windows-host", "services.txt");
            List<ServiceController> services = new List<ServiceController>();
            if (!File.Exists(table)) return services.ToArray();
            foreach (string line in File.ReadAllLines(table))
            {
                string[] fields = line.Split('\t');
                if (fields.Length < 2) continue;
                ServiceController service = new ServiceController();
                service.DisplayName = fields[0];
                service.Status = fields[1] == "Running" ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
                services.Add(service);
            }
            return services.ToArray();
        }
    }
}
