/*
 * Runs a pre-exam check window that decides whether this machine may open the exam form. On load
 * it records the names of up network interfaces in EnabledNetworks.txt, and when none is up it
 * re-enables the names saved earlier through netsh. Clicking the button first runs SecurityCheck,
 * which ends the process on a listed remote-desktop process, a remote session or more than one
 * monitor. It then may end other processes of the current user, depending on sSecureNetLevelK from
 * the ExamGateway built in the constructor. Checks gated on sSecurityLevel follow before
 * FormExamPlayerUrlAddress opens as a modal dialog; other helpers list or enable adapters and set
 * the time zone through tzutil.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Telderel.GameChanger.Exam.Common.DAO.Security;
using Telderel.GameChanger.Exam.Common.Enums;
using Telderel.GameChanger.Exam.Engine.Facade;
using Telderel.GameChanger.Exam.Engine.Modules.Security;
using Telderel.GameChanger.Exam.Framework;
using Telderel.GameChanger.Exam.Framework.Exceptions;
using Microsoft.WindowsAPICodePack.Net;

namespace Telderel.GameChanger.Exam.Presentation.Windows
{
    /// <summary>
    /// Enumeration for DisplaySwitch.
    /// </summary>
    enum DisplayMode
    {
        /// <summary>
        /// SetDisplayMode maps Internal, External and Extend to the DisplaySwitch switches of the
        /// same name, and Duplicate to /clone.
        /// </summary>
        Internal,
        External,
        Extend,
        Duplicate
    }

    /// <summary>
    /// Provides a collection of security options for the application.
    /// </summary>
    public class SecurityPatch : Form
    {
        #region Fields

        private const string loggerSource = "Telderel.GameChanger.Exam.Presentation.Windows.FormExamPlayerUrlAddress";

        /// <summary>
        /// Handle returned by SetWindowsHookEx; it is the value UnhookWindowsHookEx and
        /// CallNextHookEx take.
        /// </summary>
        private IntPtr ptrHook;
        /// <summary>
        /// A delegate given to SetWindowsHookEx has to stay referenced from a field while the hook
        /// is installed, because native code holds only a function pointer and the garbage
        /// collector could otherwise collect the delegate.
        /// </summary>
        private LowLevelKeyboardProc objKeyboardProcess;

        private ProgressBar progressBar1;
        private Button button2;
        private Label lblProgress;
        private Label label1;
        private Label lblBrowserVersion;

        /// <summary>
        /// Created in the constructor; its sSecureNetLevelK and sSecurityLevel strings decide which
        /// steps button2_Click runs.
        /// </summary>
        private ExamGateway examGateway = null;
        private Process secureBrowserProcess = null;
        /// <summary>
        /// Array of displays taken when the form is constructed; monitors attached later do not
        /// appear in it.
        /// </summary>
        private Screen[] screens = Screen.AllScreens;
        /// <summary>
        /// Target file for net_adapters; it has to hold a real path first, since the StreamWriter
        /// constructor rejects the empty default.
        /// </summary>
        public string fileName = "";
        public string directory = "";
        private IContainer components = null;

        #endregion

        #region Native Methods

        /// <summary>
        /// With SetLastError = true, Marshal.GetLastWin32Error reports why a zero handle came back.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowsHookEx", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int id, LowLevelKeyboardProc callback, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hook);

        [DllImport("user32.dll", EntryPoint = "CallNextHookEx", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr CallNextHookEx(IntPtr hook, int nCode, IntPtr wp, IntPtr lp);

        [DllImport("kernel32.dll", EntryPoint = "GetModuleHandle", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetModuleHandle(string name);

        /// <summary>
        /// The high bit of the result is set when the key is down at the moment of the call.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetAsyncKeyState", CharSet = CharSet.Auto)]
        private static extern short GetAsyncKeyState(Keys key);

        #endregion

        #region Constructor

        /// <summary>
        /// examGateway is built before InitializeComponent, so it already exists when the Load
        /// event and the button handler run.
        /// </summary>
        public SecurityPatch()
        {
            examGateway = new ExamGateway(PlatformType.Windows);
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Queries WMI for the Win32_NetworkAdapter rows and calls Enable with each
        /// NetConnectionID, the connection name netsh uses; adapters whose NetConnectionID is null
        /// are skipped.
        /// </summary>
        public void Networks()
        {
            // This is a system management query to fetch all the network adapter details.
            var scope = new ManagementScope();
            var query = new ObjectQuery("Select * From Win32_NetworkAdapter");
            var searcher = new ManagementObjectSearcher(scope, query);
            var result = searcher.Get();

            foreach (ManagementObject mo in result)
            {
                if (mo.Properties["NetConnectionID"].Value != null)
                {
                    Enable(mo.Properties["NetConnectionID"].Value.ToString());
                }
            }
        }

        /// <summary>
        /// This is a method that records the active network interfaces in a file and re-enables them when none is up.
        /// </summary>
        public void UpNetworks()
        {

            // Relative path, so the file lives in the process's current working directory.
            string filename = "EnabledNetworks.txt";
            var interfacesWithConnectivity = NetworkListManager.GetNetworks(NetworkConnectivityLevels.Connected);

            int flagCheck = 0;
            FileStream fs = null;

            // To check all the available network cards and record the active ones
            foreach (var singleNetwork in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Counts interfaces reported Up, ignoring the loopback by name; both sides are
                // upper-cased so case differences do not matter.
                if (singleNetwork.OperationalStatus.ToString().ToUpper() == "UP" && singleNetwork.Name.ToUpper() != "Loopback Pseudo-Interface 1".ToUpper())
                {
                    flagCheck = flagCheck + 1;

                    if (!(File.Exists(filename)))
                    {
                        using (fs = File.Create(filename))
                        {
                            fs.Close();
                        }
                    }
                    // The first up interface starts a fresh file: the old list is deleted and the
                    // name is written with a non-appending StreamWriter, and later interfaces
                    // append after it. Example: with Ethernet and Wi-Fi up, the file ends as those
                    // two lines in enumeration order, and names from a previous run are gone.
                    if (flagCheck == 1)
                    {
                        File.Delete(filename);
                        using (fs = File.Create(filename))
                        {
                            fs.Close();
                        }
                        StreamWriter SW = new StreamWriter(filename);
                        try
                        {
                            SW.WriteLine(singleNetwork.Name);
                            SW.Close();
                        }
                        finally
                        {
                            if (SW != null)
                            {
                                SW.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // AppendAllText adds the name plus a newline, matching the
                        // one-name-per-line format of the first write.
                        System.IO.File.AppendAllText(filename, singleNetwork.Name + Environment.NewLine);
                    }
                }
            }
            // With no interface up, the list saved by an earlier run is replayed through Enable
            // one line at a time; if no earlier run wrote the file, nothing is enabled.
            if (flagCheck == 0)
            {
                if (File.Exists(filename))
                {
                    StreamReader SR = new StreamReader(filename);
                    string str;

                    while (((str = SR.ReadLine()) != null))
                    {
                        Enable(str);
                    }
                    SR.Close();
                }
            }
        }

        /// <summary>
        /// This is a method that kills the secure browser process. 
        /// </summary>
        private void killProcess()
        {
            try
            {
                // A null process means nothing was launched and the method does nothing. A
                // failure, such as a process that has already exited, goes to AppExceptionPolicy
                // under PresentationPolicy and this method does not rethrow it.
                if (secureBrowserProcess != null)
                {
                    // The message box blocks until dismissed, so the kill happens only after the
                    // user closes it.
                    MessageBox.Show("Kill");
                    secureBrowserProcess.Kill();
                }
            }
            catch (Exception exception)
            {
                Exception customEx;
                var rethrow = AppExceptionPolicy.HandleException(exception, Policies.PresentationPolicy, out customEx);
            }
        }

        /// <summary>
        /// This is  ON load availability for TM to load Security Patch
        /// </summary>
        private void securitypatch_Load(object sender, EventArgs e)
        {
            // The progress UI stays hidden until button2_Click shows it; UpNetworks then runs on
            // the UI thread before the form is first displayed.
            progressBar1.Visible = false;
            lblProgress.Visible = false;
            UpNetworks();
        }

        /// <summary>
        /// This is a method that is used to enable a network interface in the network interface list
        /// </summary>
        private void Enable(string interfaceName)
        {
            // Double quotes are stripped so the name stays inside the one quoted argument passed
            // to netsh, and a null name becomes empty. Example: Wi"Fi becomes WiFi.
            string safeName = (interfaceName ?? string.Empty).Replace("\"", string.Empty);
            ProcessStartInfo startinfo = new ProcessStartInfo("netsh", "interface set interface \"" + safeName + "\" enable");
            using (Process process = new Process())
            {
                process.StartInfo = startinfo;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // netsh starts hidden and is not waited for, so the interface may still be
                // changing when Enable returns; disposing the Process object frees its handle
                // without stopping netsh.
                process.Start();
            }
        }

        /// <summary>
        /// This is a method that is used to get all the network details
        /// </summary>
        public List<string> net_adapters()
        {
            // Same Up and non-loopback filter as UpNetworks, but each name is also appended to
            // fileName, so repeated calls keep adding lines.
            List<string> liAdapters = new List<string>();
            foreach (NetworkInterface netif in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (netif.OperationalStatus.ToString().ToUpper() == "UP" && netif.Name.ToUpper() != "Loopback Pseudo-Interface 1".ToUpper())
                {
                    liAdapters.Add(netif.Name);
                    WriteNetworkDetailsInFile(fileName, netif.Name);
                }
            }
            return liAdapters;
        }


        /// <summary>
        /// This is a method that is used to get all the network adapter details
        /// </summary>
        public List<string> net_adaptersDesc()
        {
            List<string> liAdapters = new List<string>();
            // Takes connected networks from the Windows Network List Manager and adds one entry
            // per connection, so a network reached through two connections appears twice.
            var interfacesWithConnectivity = NetworkListManager.GetNetworks(NetworkConnectivityLevels.Connected);


            foreach (var network in interfacesWithConnectivity)
            {
                foreach (var connection in network.Connections)
                {
                    liAdapters.Add(connection.Network.Name);
                }
            }
            return liAdapters;
        }

        /// <summary>
        /// This is a method that is used to detect if the OS is running in a virtual machine.
        /// </summary>
        private bool VBDetector()
        {
            // The verdict text filled in by Assert is discarded; only its boolean result is
            // returned.
            string virtualMachineVerdict = "";
            if (VirtualMachineDetector.Assert(ref virtualMachineVerdict))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This is a method that is used to set the screen mode through DisplaySwitch
        /// </summary>
        private void SetDisplayMode(DisplayMode mode)
        {
            try
            {
                var setDisplay = new Process();
                // Sysnative is the alias through which a 32-bit process on 64-bit Windows reaches
                // the real System32 instead of the redirected SysWOW64; when it is absent, the
                // bare name is resolved through the normal search path.
                setDisplay.StartInfo.FileName = @"C:\Windows\Sysnative\DisplaySwitch.exe";

                if (File.Exists(@"C:\Windows\Sysnative\DisplaySwitch.exe"))
                {
                    setDisplay.StartInfo.FileName = @"C:\Windows\Sysnative\DisplaySwitch.exe";
                }
                else
                {
                    setDisplay.StartInfo.FileName = @"DisplaySwitch.exe";
                }


                // A value outside the four modes leaves Arguments empty, and DisplaySwitch then
                // starts with no switch.
                switch (mode)
                {
                    case DisplayMode.External:
                        setDisplay.StartInfo.Arguments = @"/external";
                        break;

                    case DisplayMode.Internal:
                        setDisplay.StartInfo.Arguments = @"/internal";
                        break;

                    case DisplayMode.Extend:
                        setDisplay.StartInfo.Arguments = @"/extend";
                        break;

                    case DisplayMode.Duplicate:
                        setDisplay.StartInfo.Arguments = @"/clone";
                        break;
                }

                setDisplay.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                setDisplay.Start();
                // Blocks the calling thread for five seconds so the display change can settle;
                // from button2_Click this is the UI thread. Any error in launching is swallowed
                // and the caller carries on.
                System.Threading.Thread.Sleep(5000);
            }
            catch (Exception)
            {


            }

        }

        /// <summary>
        ///  This is a method that is used to write the network details into a file
        /// </summary>
        public void WriteNetworkDetailsInFile(string filename, string EnableNetworkName)
        {
            // Opens the file in append mode, which creates it when missing, and writes the name as
            // one line. Example: calls with Ethernet and then Wi-Fi leave two lines.
            StreamWriter SW = new StreamWriter(filename, true);
            SW.WriteLine(string.Format("{0}", EnableNetworkName));
            SW.Close();
            FileStream fs = null;
            if (!(File.Exists(filename)))
            {
                using (fs = File.Create(filename))
                {
                    using (SW = new StreamWriter(filename))
                    {
                        SW.Write(EnableNetworkName);
                    }
                }
            }
        }

        /// <summary>
        ///  This is a method that is used to read the earlier stored network details
        /// </summary>
        public void ReadNetworkDetailsInFile(string filename)
        {
            // A missing file is not an error; nothing is enabled.
            if (File.Exists(filename))
            {
                using (TextReader tr = new StreamReader(filename))
                {
                    // Every recorded interface is enabled, one a line.
                    string str;
                    while ((str = tr.ReadLine()) != null)
                    {
                        Enable(str);
                    }
                }
            }
        }


        /// <summary>
        ///  This is a method that is used to build a system time from the ATC server date and time
        /// </summary>
        private static void ChangeDateTime(ATCServerDateTime dateTime)
        {
            // Copies each server field into a SystemTime with a narrowing cast to short; DayOfWeek
            // and Millisecond stay at zero.
            var newTime = new SecurityPatch.SystemTime();
            newTime.Year = (Int16)(dateTime.ServerYear);
            newTime.Month = (Int16)(dateTime.ServerMonth);
            newTime.Day = (Int16)(dateTime.ServerDate);
            newTime.Hour = (Int16)(dateTime.ServerHour);
            newTime.Minute = (Int16)(dateTime.ServerMinute);
            newTime.Second = (Int16)(dateTime.ServerSeconds);
        }

        /// <summary>
        ///  This is a method that is used to set the timezone of the system to the timezone of the ATC server
        /// </summary>
        private static void SetSystemTimeZone(string timeZoneId)
        {
            // Quotes are removed so the id stays one quoted argument to tzutil /s, which sets the
            // zone by its Windows time zone id.
            string safeTimeZoneId = (timeZoneId ?? string.Empty).Replace("\"", string.Empty);
            var process =
              Process.Start(
                new ProcessStartInfo
                {
                    FileName = "tzutil.exe",
                    Arguments = "/s \"" + safeTimeZoneId + "\"",
                    // Let tzutil.exe inherit current process permissions
                    UseShellExecute = false,
                    CreateNoWindow = true
                });

            if (process != null)
            {
                // Waiting first matters: ClearCachedData makes TimeZoneInfo.Local read the zone
                // again, and clearing before tzutil finishes could cache the old zone.
                process.WaitForExit();
                TimeZoneInfo.ClearCachedData();
            }
        }

        /// <summary>
        ///  Returns true when a removable drive is connected
        /// </summary>
        public bool USBBlocker()
        {
            // IsReady drops drives that cannot be read now, such as a card reader with no card, so
            // only mounted removable media count.
            var removableDrives = from drive in DriveInfo.GetDrives()
                                  where drive.IsReady == true && drive.DriveType ==
                                  DriveType.Removable
                                  select drive;

            if (removableDrives.Count() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Method to Handle Security Patch
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            // Order of steps: SecurityCheck can end the process before anything else; then,
            // depending on sSecureNetLevelK, other current-user processes are killed; then each
            // group gated on sSecurityLevel being 1 either stops the application or lets the bar
            // advance by 20.
            progressBar1.Visible = true;
            lblProgress.Visible = true;
            SecurityCheck();
            // An empty sSecureNetLevelK is treated like 2, so the sweep also runs when the level
            // was never set.
            if (examGateway.sSecureNetLevelK == "2" || examGateway.sSecureNetLevelK == string.Empty)
            {
                //For Back ground Process Handle
                string getPassValue = ConfigurationSettings.AppSettings["getPassValue"].ToLower();
                // getPassValue, lower-cased from the app setting of the same name, is an extra
                // name fragment that GetProcessOwner leaves running.
                string getPassVal = string.Empty;

                Process[] workingProcess = Process.GetProcesses();

                foreach (Process p in workingProcess)
                {
                    getPassVal = GetProcessOwner(p.Id, p.ProcessName, getPassValue);
                    // GetProcessOwner returns a non-empty string only for processes it marks; a
                    // kill that fails, for example on access denied or an exited process, is
                    // ignored and the sweep goes on.
                    if (!string.IsNullOrEmpty(getPassVal))
                    {
                        try
                        {
                            p.Kill();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            progressBar1.Value = 20;
            lblProgress.Text = "Process Completed 20%";

            if (examGateway.sSecurityLevel == "1")
            {
                //For Remote Access security Check
                try
                {
                    // The list is stored on ExamGateway as well as tested here; a non-empty result
                    // shows the found names and ends the process.
                    ExamGateway.RemoteAccessDeviceList = RemoteAccess();
                    if (ExamGateway.RemoteAccessDeviceList.Count > 0)
                    {
                        MessageBox.Show(string.Join(",", ExamGateway.RemoteAccessDeviceList), "Alert!!  RemoteDesk Application Found Running",
                                                        MessageBoxButtons.OK, MessageBoxIcon.Stop,
                                                        MessageBoxDefaultButton.Button1,
                                                        MessageBoxOptions.DefaultDesktopOnly);
                        Environment.Exit(Environment.ExitCode);
                        Application.Exit();
                    }
                }
                catch (Exception ex)
                {
                    // A failing RemoteAccessList type initializer is recognised by its exact
                    // message text and skipped silently, so the later checks still run; any other
                    // error is shown and does not stop the sequence either.
                    if (ex.Message == "The type initializer for 'RemoteAccessList' threw an exception.")
                    { }
                    else
                    {
                        MessageBox.Show(ex.Message);

                    }
                }
            }

            if (examGateway.sSecurityLevel == "1")
            {
                //For VM detector Security Check
                try
                {
                    if (VBDetector())
                    {
                        MessageBox.Show("ST06 : Virtual Machine Found", "", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        // Application.Exit only posts the shutdown, so the handler returns here
                        // and neither the remaining checks nor the exam form run.
                        Application.Exit();
                        return;
                    }
                    System.Threading.Thread.Sleep(100);
                }
                catch (Exception ex)
                {
                    // Same message-text test as the remote-access step: a VirtualMachineDetector
                    // that cannot initialise is skipped without a message.
                    if (ex.Message == "The type initializer for 'VirtualMachineDetector' threw an exception.")
                    { }
                    else
                    {
                        MessageBox.Show(ex.Message);

                    }
                }
            }
            progressBar1.Value = 40;
            lblProgress.Text = "Process Completed 40%";

            if (examGateway.sSecurityLevel == "1")
            {
                //For Multiple Screen Check
                if (ExamGateway.GetScreenCount() > 1)
                {
                    // More than one screen, counted by ExamGateway.GetScreenCount, stops the run
                    // the same way as the virtual machine check.
                    MessageBox.Show("ST07 : Multiple Screen Found", "", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    Application.Exit();
                    return;
                }
                System.Threading.Thread.Sleep(100);
            }
            progressBar1.Value = 60;
            lblProgress.Text = "Process Completed 60%";

            if (examGateway.sSecurityLevel == "1")
            {
                // Forces the picture onto the internal screen only; SetDisplayMode blocks here for
                // at least five seconds.
                SetDisplayMode(DisplayMode.Internal);
                System.Threading.Thread.Sleep(100);
            }

            progressBar1.Value = 80;
            lblProgress.Text = "Process Completed 80%";

            //Check for removable disks
            if (examGateway.sSecurityLevel == "1")
            {
                if (USBBlocker())
                {
                    // A ready removable drive also posts the exit and returns before the exam form
                    // opens.
                    MessageBox.Show("ST05 : Removal Disk Detected !!", "", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    Application.Exit();
                    return;
                }
            }
            progressBar1.Value = 100;
            lblProgress.Text = "Process Completed 100%";

            // Once its done 
            this.Hide();
            // The checker hides itself and shows the exam form modally; Close runs only after that
            // dialog returns, so this form stays alive for the whole session.
            var formExamPlayerUrlAddress = new FormExamPlayerUrlAddress();

            formExamPlayerUrlAddress.ShowDialog();
            this.Close();


        }

        /// <summary>
        /// Wired to FormClosed in InitializeComponent; it does nothing.
        /// </summary>
        private void SecurityPatch_FormClosed(object sender, FormClosedEventArgs e)
        {

        }


        private void lblBrowserVersion_Click(object sender, EventArgs e)
        {

        }

        private void progressBar1_Click(object sender, EventArgs e)
        {

        }

        // Get the remote access applications found running in the system
        public List<string> RemoteAccess()
        {
            // Compares running processes against three lists from RemoteAccessList: main window
            // title first, then process name, then the main module's file description.
            List<string> RemoteAccessFile = new List<string>();
            RemoteAccessList devicelist = new RemoteAccessList();
            ArrayList liRemoteAccessMainWinTitleList = new ArrayList();
            ArrayList liRemoteAccessProcessNameList = new ArrayList();
            ArrayList liRemoteAccessFileDescriptionList = new ArrayList();
            liRemoteAccessMainWinTitleList = devicelist.GetRemoteAccessMainWinTitleList();
            liRemoteAccessProcessNameList = devicelist.GetRemoteAccessProcessNameList();
            liRemoteAccessFileDescriptionList = devicelist.GetRemoteAccessFileDescriptionList();
            Process[] process = Process.GetProcesses();
            foreach (Process p in process)
            {
                try
                {
                    if (liRemoteAccessMainWinTitleList.Contains(p.MainWindowTitle) == true)
                    {
                        RemoteAccessFile.Add(p.MainWindowTitle);
                        // The loop breaks at the first match, so the returned list holds at most
                        // one name.
                        break;
                    }
                    else if (liRemoteAccessProcessNameList.Contains(p.ProcessName) == true)
                    {
                        RemoteAccessFile.Add(p.ProcessName);
                        break;
                    }
                    else if (liRemoteAccessFileDescriptionList.Contains(p.MainModule.FileVersionInfo.FileDescription) == true)
                    {
                        RemoteAccessFile.Add(p.MainModule.FileVersionInfo.FileDescription);
                        break;
                    }
                }
                catch
                {

                }
            }
            return RemoteAccessFile;
        }


        //Find Process Owner
        public string GetProcessOwner(int processId, string processName, string getPassValue)
        {
            string ProcessOwner = string.Empty;
            // WMI query for the one process with this id; the id is an int, so the text added here
            // is only digits.
            string query = "Select * From Win32_Process Where ProcessID = " + processId;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
            using (ManagementObjectCollection processList = searcher.Get())
            {
                foreach (ManagementObject obj in processList)
                {
                    try
                    {
                        ProcessOwner = string.Empty;
                        string[] argList = new string[] { string.Empty, string.Empty };
                        // GetOwner fills argList with the user name at index 0 and the domain at
                        // index 1 and returns 0 on success; any other return leaves the result
                        // empty.
                        int returnVal = Convert.ToInt32(obj.InvokeMethod("GetOwner", argList));
                        if (returnVal == 0)
                        {
                            string user = argList[0];
                            string curUser = System.Environment.UserName;
                            string currentProcessName = Process.GetCurrentProcess().ProcessName;
                            // Only processes whose owner has the current user's name, compared
                            // without case, can be marked; the domain is not compared.
                            if (user.ToLower() == curUser.ToLower())
                            {
                                //except the allowed processes
                                if (processName.ToLower().Contains("devenv") || processName.ToLower().Contains(getPassValue) || processName.ToLower().Contains("searchui") || processName.ToLower().Contains("cortana"))
                                {

                                }
                                else
                                {
                                    // A process is kept when its name contains one of the allowed
                                    // fragments or getPassValue, and an empty getPassValue is
                                    // contained in every name, so nothing is marked. The current
                                    // process is kept by name, so another process sharing its name
                                    // is kept too.
                                    if (currentProcessName.ToLower() != processName.ToLower()) // It will be excepting the current process
                                    {
                                        ProcessOwner = "To Kill";
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
            // Returns To Kill for a process to end and an empty string otherwise; a WMI error on
            // an object is swallowed. Example: notepad owned by the current user yields To Kill,
            // while a process owned by SYSTEM yields empty.
            return ProcessOwner;
        }

        /// <summary>
        /// Used to check Security Remote System Process
        /// </summary>
        private void SecurityCheck()
        {
            //For Remote Security Check
            try
            {
                // Each entry goes to GetProcessesByName, which matches the process name without
                // its .exe extension, so an entry with spaces or an extension matches only a
                // process named exactly that way.
                string[] processNames = new string[] { "chromoting","Chrome Remote Desktop", "remoting_host", "Skype","SkypeBackgroundHost","skypeapp","SkypeBridge", "DeskRoll.2.7.2.102", "Mikogo-host", "tv_x64", "uvnc_settings", "g2comm", "TiExpertStandalone", "host,portal.netop.com,0166b79244-4eeb-42e7-b54d-b7df41bcacef02", "desktopnow", "Wireshark", "FamItrfc", "strwinclt", "IperiusRemote", "SSUService", "strwinfile", "vncagent", "rserver3", "TeamViewer", "desktopnow", "RemotePCUI", "strwincmpt", "strwinchat", "apc_host", "crdphService", "g2pre", "apc_Admin", "apc_host", "Unite", "EzVpnSvc", "CrossLoopConnect", "V2cloud", "DeskRoll.2.7.2.102", "Radmin", "g2svc", "NHSTW32", "NHOSTSVC", "tv_w32", "LMIRTechConsole", "g2tray", "ISLLight", "LMIIgnition", "tvnserver", "vncviewer", "AppShare", "AnyDesk", "GovReachServerUI", "mstsc", "tlclient", "AnyDesk(1)", "bomgar-rep", "CloudRaService", "SMPCSetup", "AnyDesk", "sua-control", "crdphService", "BAConsoleApp", "CrossLoopService", "Mikogo-host", "Remote Assistant111", "tvnserver", "Screenleap", "Ammyy Admin", "Ammyy Admin(1)", "AA_v3", "AA_v3 (2).exe", "AA_v3 (2)", "ManageEngine Remote Access Plus", "Inuvika OVD Enterprise", "RemotePC", "Netop Remote Control", "Ericom Connect", "RemoteCall PC/Mobile/Visual", "Iperius Remote", "MSP360 Remote Desktop", "Action1 RMM", "Getscreen.me", "ASG-Remote Desktop", "DeskRoll Remote Desktop", "Goverlan Reach", "RPort", "mRemoteNG", "ShowMyPC", "RDCMan", "Impero Remote Manager (discontinued)", "Radmin Remote Administrator", "Oracle SGD", "Symantec pcAnywhere (Discontinued)", "NoMachine Enterprise Desktop", "NetSupport Manager", "SupportSoft", "TurboMeeting", "OpenText Connectivity (formerly Hummingbird)", "RemoteView", "FleetDeck", "Level", "Heimdal Remote Desktop", "Avast Business Remote Control", "Awingu", "GoTo Resolve", "ConnectWise Control", "Splashtop Enterprise", "TeamViewer", "Rescue", "BeyondTrust Remote Support (formerly Bomgar)", "Central", "SolarWinds Dameware Remote Support (DRS)", "GoToMyPC", "Remote Desktop Manager", "VNC Connect", "Kaseya VSA", "ISL Light", "GoToAssist", "Parallels Desktop", "Apple Remote Desktop", "Chrome Remote Desktop", "Remote Desktop Services", "Zoho Assist", "SolarWinds Dameware Remote Everywhere (DRE)", "Wayk Bastion (Discontinued)", "Cisco Webex Support", "N-able Take Control", "LogMeIn Pro", "FixMe.IT" };
                if (processNames.Length > 0)
                {
                    for (int i = 0; i < processNames.Length; i++)
                    {
                        Process[] processArr = Process.GetProcessesByName(processNames[i]);
                        // The first running match shows an alert and ends the process with
                        // Environment.Exit; the outer catch covers only errors from the lookups.
                        if (processArr.Length > 0)
                        {
                            MessageBox.Show("Alert : Found Remote-Desk Application (" + processNames[i] + " ) !", "Alert",
                                                                            MessageBoxButtons.OK, MessageBoxIcon.Stop,
                                                                            MessageBoxDefaultButton.Button1,
                                                                            MessageBoxOptions.DefaultDesktopOnly);
                            this.Close();
                            Environment.Exit(Environment.ExitCode);
                            Application.Exit();
                            return;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            //Code for Remote Desk Connection (mstsc.exe)

            try
            {
                // The session counts as remote when Windows reports a terminal-server session or
                // when SESSIONNAME holds anything other than console.
                bool isRemote = SystemInformation.TerminalServerSession;
                // An unset SESSIONNAME reads as an empty name, which is not "console".
                string session = (System.Environment.GetEnvironmentVariable("SESSIONNAME") ?? string.Empty).ToLower();
                if (isRemote || (session != "console"))
                {
                    MessageBox.Show("Alert : Found Remote-Desk Application (mstsc) !", "Alert",
                                                                    MessageBoxButtons.OK, MessageBoxIcon.Stop,
                                                                    MessageBoxDefaultButton.Button1,
                                                                    MessageBoxOptions.DefaultDesktopOnly);
                    this.Close();
                    Environment.Exit(Environment.ExitCode);
                    Application.Exit();
                    return;
                }
                else
                {
                    try
                    {

                        //******Find Process Details ********//
                        Process[] processList = Process.GetProcessesByName("mstsc");
                        // On a local session the first mstsc process is killed; with none running,
                        // indexing the empty array throws and the inner catch absorbs it, so at
                        // most one instance is ended per call.
                        int processID = processList[0].Id;
                        Process processDetail = Process.GetProcessById(processID);
                        processDetail.Kill();

                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
            catch (Exception ex)
            {

            }
            //For Multiple Screen Found Security Check
            try
            {
                // Asks WMI in root\wmi for WmiMonitorBasicDisplayParams rows, one per monitor;
                // with more than one row, the first row whose Active flag is true has its
                // InstanceName shown before the process ends.
                var searcher = new ManagementObjectSearcher("\\root\\wmi", "select * from WmiMonitorBasicDisplayParams");
                var output = searcher.Get();
                int c = searcher.Get().Count;  //(Multiple Screen Found - if more than one rows selected in Query)
                if (c > 1)
                {
                    string displayName = "";
                    foreach (ManagementObject p in output)
                    {
                        // A missing or non-boolean Active value throws into the empty catch, and
                        // the monitor check then passes.
                        bool isActive = (bool)p["Active"]; // If this is true, the monitor the property reflects is active
                        if (isActive)
                        {
                            displayName = (string)p["InstanceName"];
                            MessageBox.Show("Alert!! Multiple Screens Found (" + displayName.ToString() + ") !", "Alert",
                                                                            MessageBoxButtons.OK, MessageBoxIcon.Stop,
                                                                            MessageBoxDefaultButton.Button1,
                                                                            MessageBoxOptions.DefaultDesktopOnly);
                            this.Close();
                            Environment.Exit(Environment.ExitCode);
                            Application.Exit();
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region Designer

        /// <summary>
        /// Releases the designer components, then lets Form release its window and own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the window opens maximized, the anchors keep controls placed as it
        /// resizes, and the button is the one route into button2_Click.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SecurityPatch));
            this.progressBar1 = new ProgressBar();
            this.button2 = new Button();
            this.lblProgress = new Label();
            this.label1 = new Label();
            this.lblBrowserVersion = new Label();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar1.Location = new Point(15, 172);
            this.progressBar1.MarqueeAnimationSpeed = 50;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(354, 35);
            this.progressBar1.TabIndex = 0;
            this.progressBar1.Click += new EventHandler(this.progressBar1_Click);
            // 
            // button2
            // 
            this.button2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.button2.BackColor = Color.Maroon;
            this.button2.FlatStyle = FlatStyle.Flat;
            this.button2.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.button2.ForeColor = Color.White;
            this.button2.Location = new Point(106, 224);
            this.button2.Name = "button2";
            this.button2.Size = new Size(154, 29);
            this.button2.TabIndex = 2;
            this.button2.Text = "Security Check";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // lblProgress
            // 
            this.lblProgress.Anchor = AnchorStyles.Left;
            this.lblProgress.AutoSize = true;
            this.lblProgress.Location = new Point(22, 151);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new Size(0, 13);
            this.lblProgress.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Top;
            this.label1.BackColor = Color.LightBlue;
            this.label1.FlatStyle = FlatStyle.Flat;
            this.label1.Font = new Font("Microsoft Sans Serif", 22F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Image = ((Image)(resources.GetObject("label1.Image")));
            this.label1.ImageAlign = ContentAlignment.TopLeft;
            this.label1.Location = new Point(47, 123);
            this.label1.Name = "label1";
            this.label1.Size = new Size(291, 35);
            this.label1.TabIndex = 4;
            this.label1.Text = "Test Node Checker";
            // 
            // lblBrowserVersion
            // 
            this.lblBrowserVersion.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblBrowserVersion.AutoSize = true;
            this.lblBrowserVersion.BackColor = Color.DeepSkyBlue;
            this.lblBrowserVersion.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblBrowserVersion.Location = new Point(305, 22);
            this.lblBrowserVersion.Name = "lblBrowserVersion";
            this.lblBrowserVersion.Size = new Size(53, 15);
            this.lblBrowserVersion.TabIndex = 23;
            this.lblBrowserVersion.Text = "v9.0.3.w";
            this.lblBrowserVersion.Click += new EventHandler(this.lblBrowserVersion_Click);
            // 
            // SecurityPatch
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.LightBlue;
            this.BackgroundImage = ((Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ClientSize = new Size(378, 340);
            this.Controls.Add(this.lblBrowserVersion);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.progressBar1);
            this.Name = "SecurityPatch";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "SecurityPatch";
            this.WindowState = FormWindowState.Maximized;
            this.FormClosed += new FormClosedEventHandler(this.SecurityPatch_FormClosed);
            this.Load += new EventHandler(this.securitypatch_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Native Types

        /// <summary>
        /// Mirrors the Win32 KBDLLHOOKSTRUCT that a low-level keyboard hook receives through
        /// lParam: virtual key, scan code, flags, timestamp and extra info, in that order.
        /// </summary>
        private struct KBDLLHOOKSTRUCT
        {
            public Keys key;
            public int scanCode;
            public int flags;
            public int time;
            public IntPtr extra;
        }

        /// <summary>
        /// Signature a low-level keyboard hook callback must have; events it does not consume are
        /// passed on with CallNextHookEx.
        /// </summary>
        private delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Mirrors the Win32 SYSTEMTIME: eight 16-bit fields in this exact order.
        /// </summary>
        public struct SystemTime
        {
            [MarshalAs(UnmanagedType.U2)]
            public short Year;
            [MarshalAs(UnmanagedType.U2)]
            public short Month;
            [MarshalAs(UnmanagedType.U2)]
            public short DayOfWeek;
            [MarshalAs(UnmanagedType.U2)]
            public short Day;
            [MarshalAs(UnmanagedType.U2)]
            public short Hour;
            [MarshalAs(UnmanagedType.U2)]
            public short Minute;
            [MarshalAs(UnmanagedType.U2)]
            public short Second;
            [MarshalAs(UnmanagedType.U2)]
            public short Millisecond;
        }

        /// <summary>
        /// Mirrors the Win32 TIME_ZONE_INFORMATION; names are fixed 32-character Unicode buffers
        /// and biases are minutes, with UTC equal to local time plus bias.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TimeZoneInformation
        {
            public int bias;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string standardName;
            public SystemTime standardDate;
            public int standardBias;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string daylightName;
            public SystemTime daylightDate;
            public int daylightBias;
        }

        #endregion
    }
}
