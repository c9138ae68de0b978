/*
 * Tests the security check window's public members against the running machine, using its network
 * interfaces, temporary folders and child processes. Expected interface names come from the same
 * up-and-not-loopback filter that the window is expected to apply, so no names are fixed in the
 * tests. Each test builds its own SecurityPatch. Tests that start a child process kill it in a
 * finally block, so a failed assertion leaves no process running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Telderel.GameChanger.Exam.Presentation.Windows;
using Xunit;

namespace Telderel.GameChanger.Exam.Tests
{
    /// <summary>
    /// What the security check window does, through its public calls. The Security Check button
    /// is never pressed here: its sweep ends the user's processes and its alerts are modal.
    /// </summary>
    public class SecurityPatchTests
    {
        /// <summary>
        /// The interfaces that the window records: up, loopback aside.
        /// </summary>
        private static string[] UpInterfaces()
        {
            string[] names = NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(nic => nic.Name)
                .ToArray();
            // Without this check, a machine with no up interface would let an empty result from
            // the window match, and the comparisons would pass without testing anything.
            Assert.NotEmpty(names);
            return names;
        }

        private static string NewFolder()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each call yields a new, empty
            // folder under the temp path; nothing here deletes it.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        }

        private static Process StartChild(string program)
        {
            // The argument "60" keeps the sleep binary alive for sixty seconds, long enough for
            // the assertions. With UseShellExecute off, the file is started directly.
            return Process.Start(new ProcessStartInfo(program, "60") { UseShellExecute = false });
        }

        [Fact]
        public void WindowOpensWithItsResourcesAndItsLoadReplacesTheRecordedInterfaces()
        {
            string previous = Environment.CurrentDirectory;
            // The window writes EnabledNetworks.txt relative to the current directory, so a fresh
            // folder keeps the test's file apart from any other.
            Environment.CurrentDirectory = NewFolder();
            try
            {
                // A stale line is written first: if loading appended instead of replacing, the
                // final comparison would find "stale" ahead of the interface names.
                File.WriteAllText("EnabledNetworks.txt", "stale" + Environment.NewLine);
                using (var form = new SecurityPatch())
                {
                    form.Show();
                    Assert.Equal("Test Node Checker", form.Controls["label1"].Text);
                    Assert.Equal("v9.0.3.w", form.Controls["lblBrowserVersion"].Text);
                    Assert.Equal("Security Check", form.Controls["button2"].Text);
                    Assert.NotNull(form.BackgroundImage);
                    Assert.False(form.Controls["progressBar1"].Visible);
                    Assert.False(form.Controls["lblProgress"].Visible);
                }
                Assert.Equal(UpInterfaces(), File.ReadAllLines("EnabledNetworks.txt"));
            }
            finally
            {
                // Restored in finally, so later tests get the original directory even when an
                // assertion fails.
                Environment.CurrentDirectory = previous;
            }
        }

        [Fact]
        public void NetAdaptersListsTheUpInterfacesAndAppendsThemToFileName()
        {
            var form = new SecurityPatch();
            // fileName is pointed at a temp file so that the append lands there and not in the
            // working directory.
            form.fileName = Path.Combine(NewFolder(), "adapters.txt");
            File.WriteAllText(form.fileName, "earlier" + Environment.NewLine);

            string[] upInterfaces = UpInterfaces();
            Assert.Equal(upInterfaces, form.net_adapters());
            // With one up interface named eth0, the file must read "earlier" then "eth0", which
            // shows the names are appended and the existing line is kept.
            Assert.Equal(new[] { "earlier" }.Concat(upInterfaces), File.ReadAllLines(form.fileName));
        }

        [Fact]
        public void NetAdaptersDescNamesTheConnectedNetworks()
        {
            Assert.Equal(UpInterfaces(), new SecurityPatch().net_adaptersDesc());
        }

        [Fact]
        public void GetProcessOwnerMarksAProcessOfTheUserAndSparesTheAllowedOnes()
        {
            var form = new SecurityPatch();
            using (Process child = StartChild("sleep"))
            {
                try
                {
                    // The same process id yields "To Kill" under a disallowed name and empty under
                    // the helper's name or the test runner's own name, so the verdict depends on
                    // the name passed in.
                    Assert.Equal("To Kill", form.GetProcessOwner(child.Id, "sleep", "securebrowser"));
                    Assert.Equal(string.Empty, form.GetProcessOwner(child.Id, "SecureBrowserHelper", "securebrowser"));
                    Assert.Equal(string.Empty, form.GetProcessOwner(child.Id, Process.GetCurrentProcess().ProcessName, "securebrowser"));
                }
                finally
                {
                    child.Kill();
                }
            }
        }

        [Fact]
        public void RemoteAccessNamesARunningToolOfTheShippedList()
        {
            string tool = Path.Combine(NewFolder(), "AnyDesk");
            // The copied sleep binary runs under a tool's name that the test expects in the
            // configured process-name list, so RemoteAccess should report it.
            File.Copy("/bin/sleep", tool);
            using (Process child = StartChild(tool))
            {
                try
                {
                    Assert.Contains("AnyDesk", new SecurityPatch().RemoteAccess());
                }
                finally
                {
                    child.Kill();
                }
            }
        }
    }
}
