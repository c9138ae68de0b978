namespace Telderel.GameChanger.Exam.Common.Enums
{
    /// <summary>
    /// The platform that the exam client runs on.
    /// </summary>
    public enum PlatformType
    {
        Windows
    }
}
