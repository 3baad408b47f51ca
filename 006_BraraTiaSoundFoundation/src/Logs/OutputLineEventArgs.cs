/*
 * Event data that holds lines as an array. A single line is wrapped, and a sequence is copied by
 * ToArray, so later changes to the source do not show.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Logs
{
    public class OutputLineEventArgs : EventArgs
    {
        private OutputLine[] lines;

        public OutputLineEventArgs(OutputLine line)
        {
            this.lines = new OutputLine[] { line };
        }

        public OutputLineEventArgs(IEnumerable<OutputLine> lines)
        {
            Ensure.Argument.NotNull(lines);
            this.lines = lines.ToArray();
        }

        public OutputLine[] Lines
        {
            get { return this.lines; }
        }
    }
}
