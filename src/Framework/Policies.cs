namespace Telderel.GameChanger.Exam.Framework
{
    /// <summary>
    /// The exception policies of the application's layers.
    /// </summary>
    public enum Policies
    {
        PresentationPolicy
    }
}
