using System;
using System.Management;

namespace Telderel.GameChanger.Exam.Engine.Modules.Security
{
    /// <summary>
    /// Tells whether the operating system runs in a virtual machine, from the computer's
    /// manufacturer and model.
    /// </summary>
    public static class VirtualMachineDetector
    {
        private static readonly string[] hypervisors = { "VMware", "VirtualBox", "Virtual Machine", "QEMU", "KVM", "Xen", "Parallels", "Bochs" };

        /// <summary>
        /// Returns true in a virtual machine, and names the hypervisor found in the verdict.
        /// </summary>
        public static bool Assert(ref string verdict)
        {
            var searcher = new ManagementObjectSearcher("Select * From Win32_ComputerSystem");
            foreach (ManagementObject system in searcher.Get())
            {
                string computer = system["Manufacturer"] + " " + system["Model"];
                foreach (string hypervisor in hypervisors)
                {
                    if (computer.IndexOf(hypervisor, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        verdict = hypervisor;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
