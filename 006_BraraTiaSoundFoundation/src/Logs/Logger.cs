/*
 * Collects output lines in order of arrival, records which levels have appeared, and raises
 * LineAdded for each new line. Readers filter the list with a LineFilterHandler predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Logs
{
    public delegate bool LineFilterHandler(OutputLine line);

    public class Logger : ILogger
    {
        public event EventHandler<OutputLineEventArgs> LineAdded;

        private LinkedList<OutputLine> lines = new LinkedList<OutputLine>();
        /// <summary>
        /// Lets HasLineLevel answer without scanning the lines, for example whether an ErrorLine at
        /// Level0 was ever added.
        /// </summary>
        private HashSet<OutputLevel> levels = new HashSet<OutputLevel>();

        public IEnumerable<OutputLine> Lines
        {
            get { return this.lines; }
        }

        public bool HasLineLevel(OutputLevel level)
        {
            return this.levels.Contains(level);
        }

        public bool HasLines(LineFilterHandler lineFilter)
        {
            Ensure.Argument.NotNull(lineFilter);

            // Stops at the first match because GetLines is lazy. AddLine rejects null lines, so
            // null here means no line matched.
            return
                this.GetLines(lineFilter).FirstOrDefault() != null;
        }

        public IEnumerable<OutputLine> GetLines(LineFilterHandler lineFilter)
        {
            Ensure.Argument.NotNull(lineFilter);

            // This is deferred: the filter runs each time the result is enumerated, against the
            // list as it is at that moment.
            return
                this.lines
                .Cast<OutputLine>()
                .Where(line => lineFilter(line));
        }

        public void AddLine(OutputLine line)
        {
            Ensure.Argument.NotNull(line);

            this.lines.AddLast(line);
            if (!this.levels.Contains(line.Level))
            {
                this.levels.Add(line.Level);
            }

            this.OnAddLine(new OutputLineEventArgs(line));
        }

        protected virtual void OnAddLine(OutputLineEventArgs e)
        {
            if (this.LineAdded != null)
            {
                this.LineAdded(this, e);
            }
        }
    }
}
