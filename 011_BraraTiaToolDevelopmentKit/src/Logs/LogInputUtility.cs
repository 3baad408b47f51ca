namespace BraraTia.ToolDevelopmentKit.Logs
{
    /// <summary>
    /// A Utility for <see cref="ILogInput"/>.
    /// </summary>
    public static class LogInputUtility
    {
        /// <summary>
        /// Adds the stack traces of the specified exception and its inner
        /// exceptions to the message of the input log.
        /// </summary>
        /// <param name="logInput">
        /// A <see cref="ILogInput"/> including message to add at last.
        /// </param>
        /// <param name="exception">
        /// A <see cref="Exception"/> including a stack trace to add at last.
        /// </param>
        public static void AddExceptionDetails(this ILogInput logInput, System.Exception exception)
        {
            Ensure.Argument.NotNull(logInput);
            Ensure.Argument.NotNull(exception);

            // Walks from the outer exception inward, so the outermost trace is added first.
            while (exception != null)
            {
                // Only stack traces are added, never messages; an exception that was never thrown
                // can add a null trace.
                logInput.AddMessage(exception.StackTrace);

                exception = exception.InnerException;
            }
        }
    }
}
