/*
 * Declares the output levels, ordered from error (0) to detail (3), and the contract of a
 * collector of output lines. Lines can be added, read whole or through a filter, checked by level,
 * and announced by an event.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Logs
{
    /// <summary>
    /// 出力レベル。Level0..Level3 と Error/Warning/Information/Detail は同じ値の別名です。
    /// </summary>
    public enum OutputLevel
    {
        Level0, Level1, Level2, Level3,
        Error = Level0, Warning = Level1, Information = Level2, Detail = Level3,
    }

    /// <summary>出力行を集めます。</summary>
    public interface ILogger
    {
        event EventHandler<OutputLineEventArgs> LineAdded;

        IEnumerable<OutputLine> Lines { get; }

        bool HasLineLevel(OutputLevel level);

        bool HasLines(LineFilterHandler lineFilter);

        IEnumerable<OutputLine> GetLines(LineFilterHandler lineFilter);

        void AddLine(OutputLine line);
    }
}
