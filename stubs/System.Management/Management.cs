// Stand-in for Windows WMI (System.Management), built only off Windows for CloudEVRegist and
// CloudEVCmdPlus. It answers the two classes they query: Win32_PhysicalMedia gives one disk,
// \\.\PHYSICALDRIVE0, whose serial number is this machine's identity (/etc/machine-id), and
// Win32_OperatingSystem gives one system running from Harddisk0.
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementClass
    {
        private readonly string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            ManagementObjectCollection instances = new ManagementObjectCollection();
            if (path == "Win32_PhysicalMedia")
            {
                ManagementObject disk = new ManagementObject();
                disk.Properties["Tag"] = new PropertyData("\\\\.\\PHYSICALDRIVE0");
                disk.Properties["SerialNumber"] = new PropertyData(File.ReadAllText("/etc/machine-id").Trim());
                instances.Add(disk);
            }
            else if (path == "Win32_OperatingSystem")
            {
                ManagementObject system = new ManagementObject();
                system.Properties["Name"] = new PropertyData(Environment.OSVersion.VersionString + "|/|\\Device\\Harddisk0\\Partition1");
                instances.Add(system);
            }
            return instances;
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObject
    {
        public Dictionary<string, PropertyData> Properties = new Dictionary<string, PropertyData>();
    }

    public class PropertyData
    {
        public PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
