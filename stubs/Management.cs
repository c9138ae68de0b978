// Stand-in for WMI's System.Management: Mono's throws NotImplementedException, and WMI is a
// Windows service. It parses the WQL query and answers the classes that the exam client asks
// for from this machine: Win32_NetworkAdapter, Win32_Process (by ProcessID), root\wmi's
// WmiMonitorBasicDisplayParams and Win32_ComputerSystem.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace System.Management
{
    public class ManagementScope
    {
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; private set; }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        /// <summary>
        /// The scope argument is ignored here, so every query is answered as one class name; real
        /// WMI runs the query in the namespace that the scope names, such as root\wmi.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString) : this(queryString)
        {
        }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) : this(query.QueryString)
        {
        }

        public ManagementObjectCollection Get()
        {
            var result = new ManagementObjectCollection();
            // Only the class name after FROM is read, and for Win32_Process also the ProcessID;
            // any other WHERE condition or selected-property list is ignored, whereas real WMI
            // filters and projects by it.
            string className = Regex.Match(queryString, @"\bfrom\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
            switch (className.ToLowerInvariant())
            {
                case "win32_networkadapter":
                    foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        result.Add(new ManagementObject { ["NetConnectionID"] = nic.Name });
                    }
                    break;
                case "win32_process":
                    int processId = int.Parse(Regex.Match(queryString, @"ProcessID\s*=\s*(\d+)", RegexOptions.IgnoreCase).Groups[1].Value);
                    if (Directory.Exists("/proc/" + processId))
                    {
                        result.Add(new ManagementObject { ["ProcessID"] = processId });
                    }
                    break;
                case "wmimonitorbasicdisplayparams":
                    foreach (var screen in Screen.AllScreens)
                    {
                        result.Add(new ManagementObject { ["Active"] = true, ["InstanceName"] = screen.DeviceName });
                    }
                    break;
                case "win32_computersystem":
                    result.Add(new ManagementObject { ["Manufacturer"] = ReadDmi("sys_vendor"), ["Model"] = ReadDmi("product_name") });
                    break;
                default:
                    throw new NotSupportedException("No stand-in for the WMI class " + className);
            }
            return result;
        }

        /// <summary>
        /// Nothing to release: the stand-in holds no WMI connection.
        /// </summary>
        public void Dispose()
        {
        }

        private static string ReadDmi(string name)
        {
            string path = "/sys/class/dmi/id/" + name;
            return File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>, IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class ManagementObject
    {
        public readonly Dictionary<string, PropertyData> Properties = new Dictionary<string, PropertyData>();

        public object this[string propertyName]
        {
            // A property that was never set throws KeyNotFoundException in this stub, unlike
            // System.Management, which throws ManagementException.
            get { return Properties[propertyName].Value; }
            set { Properties[propertyName] = new PropertyData { Value = value }; }
        }

        /// <summary>
        /// Win32_Process.GetOwner: the owner's user name and the machine's name go into args.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            if (methodName != "GetOwner")
            {
                throw new NotSupportedException("No stand-in for the WMI method " + methodName);
            }
            string uidLine = File.ReadLines("/proc/" + this["ProcessID"] + "/status").First(line => line.StartsWith("Uid:"));
            uint uid = uint.Parse(uidLine.Split(new[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);
            args[0] = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(getpwuid(uid)));
            args[1] = Environment.MachineName;
            return 0u;
        }

        [DllImport("libc")]
        private static extern IntPtr getpwuid(uint uid);
    }

    public class PropertyData
    {
        public object Value { get; set; }
    }
}
