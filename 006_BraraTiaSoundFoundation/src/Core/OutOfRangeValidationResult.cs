/*
 * A ValidationResult that is always invalid and whose text reports the allowed range, optionally
 * preceded by caller-supplied text. The whole message is built once in the constructor and
 * returned by ToString.
 */
using System;
using System.Linq;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Core
{
    public class OutOfRangeValidationResult : ValidationResult
    {
        public OutOfRangeValidationResult(object from, object to)
            : this(from, to, string.Empty)
        {
        }

        private string message = string.Empty;

        public OutOfRangeValidationResult(object from, object to, string frontingText) 
            : base(false)
        {
            // A null frontingText becomes empty, while a null from or to makes the constructor
            // throw ArgumentNullException.
            this.message = this.CreateTimeRangeErrorString(from, to, frontingText ?? string.Empty);
        }

        /// <summary>
        /// Returns the range message stored here; the base class text is left empty by this class's
        /// constructor.
        /// </summary>
        public override string ToString()
        {
            return this.message;
        }

        private string CreateTimeRangeErrorString(object from, object to, string frontingText)
        {
            if (from == null)
                throw new ArgumentNullException("from");

            if (to == null)
                throw new ArgumentNullException("to");

            if (frontingText == null)
                throw new ArgumentNullException("frontingText");

            // from and to are formatted with their own ToString; for example, from 0, to 100 and
            // frontingText "Volume: " give "Volume: " followed by the range resource filled with
            // "0" and "100".
            return frontingText + string.Format(MessageResource.Message_OutOfRange, from.ToString(), to.ToString());
        }
    }
}
