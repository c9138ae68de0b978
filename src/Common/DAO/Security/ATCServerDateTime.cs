namespace Telderel.GameChanger.Exam.Common.DAO.Security
{
    /// <summary>
    /// The date and time of the ATC server, field by field.
    /// </summary>
    public class ATCServerDateTime
    {
        public int ServerYear { get; set; }
        public int ServerMonth { get; set; }
        public int ServerDate { get; set; }
        public int ServerHour { get; set; }
        public int ServerMinute { get; set; }
        public int ServerSeconds { get; set; }
    }
}
