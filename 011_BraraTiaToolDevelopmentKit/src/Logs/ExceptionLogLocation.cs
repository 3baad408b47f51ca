using System;

namespace BraraTia.ToolDevelopmentKit.Logs
{
    /// <summary>
    /// A class implied the creation position of the log is <see cref="Exception"/>.
    /// </summary>
    public class ExceptionLogLocation : LogLocationTemplate<Exception>, IExceptionLogLocation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionLogLocation"/> class.
        /// </summary>
        /// <param name="location">The exception of code making the log.</param>
        public ExceptionLogLocation(Exception location) : base(location)
        {
        }

        /// <summary>
        /// Converts the value of the current <see cref="ExceptionLogLocation"/> object to its 
        /// equivalent.
        /// </summary>
        public override string ToString()
        {
            // TargetSite is null for an exception that was never thrown; the exception type name
            // is used then.
            var targetSite = Location.TargetSite;
            if (targetSite == null)
            {
                return Location.GetType().Name;
            }

            // Formats as "Type.Method()", for example "Parser.Read()".
            return string.Format("{0}.{1}()", targetSite.DeclaringType.Name, targetSite.Name);
        }
    }
}
