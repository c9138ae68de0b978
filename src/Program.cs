using System;
using System.Windows.Forms;

namespace Telderel.GameChanger.Exam.Presentation.Windows
{
    /// <summary>
    /// Starts the exam client with the security check window.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new SecurityPatch());
        }
    }
}
