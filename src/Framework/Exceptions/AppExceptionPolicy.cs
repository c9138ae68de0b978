using System;
using System.Diagnostics;

namespace Telderel.GameChanger.Exam.Framework.Exceptions
{
    /// <summary>
    /// Handles an exception under a policy.
    /// </summary>
    public static class AppExceptionPolicy
    {
        /// <summary>
        /// Records the exception with Trace and returns whether the caller rethrows it. The
        /// presentation layer is the last one, so its policy records the exception and ends there.
        /// </summary>
        public static bool HandleException(Exception exception, Policies policy, out Exception customException)
        {
            Trace.TraceError("{0}: {1}", policy, exception);
            customException = exception;
            return false;
        }
    }
}
