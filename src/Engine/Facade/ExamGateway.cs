using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;
using Telderel.GameChanger.Exam.Common.Enums;

namespace Telderel.GameChanger.Exam.Engine.Facade
{
    /// <summary>
    /// Gives the presentation layer the security settings and the state that the checks share.
    /// </summary>
    public class ExamGateway
    {
        /// <summary>
        /// The remote-access tools that the last check found running.
        /// </summary>
        public static List<string> RemoteAccessDeviceList = new List<string>();

        /// <summary>
        /// "1" runs the level 1 checks. Empty where the setting is missing.
        /// </summary>
        public readonly string sSecurityLevel;

        /// <summary>
        /// "2" or empty runs the background-process sweep.
        /// </summary>
        public readonly string sSecureNetLevelK;

        public ExamGateway(PlatformType platformType)
        {
            sSecurityLevel = ConfigurationManager.AppSettings["SecurityLevel"] ?? string.Empty;
            sSecureNetLevelK = ConfigurationManager.AppSettings["SecureNetLevelK"] ?? string.Empty;
        }

        /// <summary>
        /// The number of screens attached to this machine.
        /// </summary>
        public static int GetScreenCount()
        {
            return Screen.AllScreens.Length;
        }
    }
}
