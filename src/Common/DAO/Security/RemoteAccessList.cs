using System.Collections;
using System.Configuration;

namespace Telderel.GameChanger.Exam.Common.DAO.Security
{
    /// <summary>
    /// The known remote-access tools, by window title, process name and file description, read
    /// once from the application settings.
    /// </summary>
    public class RemoteAccessList
    {
        private static readonly ArrayList mainWinTitleList = Load("RemoteAccessMainWinTitleList");
        private static readonly ArrayList processNameList = Load("RemoteAccessProcessNameList");
        private static readonly ArrayList fileDescriptionList = Load("RemoteAccessFileDescriptionList");

        /// <summary>
        /// A missing setting fails the type initializer, which the security check reports.
        /// </summary>
        private static ArrayList Load(string key)
        {
            return new ArrayList(ConfigurationManager.AppSettings[key].Split(','));
        }

        public ArrayList GetRemoteAccessMainWinTitleList()
        {
            return mainWinTitleList;
        }

        public ArrayList GetRemoteAccessProcessNameList()
        {
            return processNameList;
        }

        public ArrayList GetRemoteAccessFileDescriptionList()
        {
            return fileDescriptionList;
        }
    }
}
