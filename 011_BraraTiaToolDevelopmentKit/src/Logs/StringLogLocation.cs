namespace BraraTia.ToolDevelopmentKit.Logs
{
    /// <summary>
    /// A class for implied the creation position of the log is a character string.
    /// </summary>
    public class StringLogLocation : LogLocationTemplate<string>, IStringLogLocation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StringLogLocation"/> class.
        /// </summary>
        /// <param name="location">The name of code making the log.</param>
        public StringLogLocation(string location) : base(location)
        {
        }

        /// <summary>
        /// Converts the value of the current <see cref="StringLogLocation"/> object to its 
        /// equivalent.
        /// </summary>
        public override string ToString()
        {
            // Prints the stored name unchanged; it is never null because the setter refuses null.
            return (Location);
        }
    }
}
