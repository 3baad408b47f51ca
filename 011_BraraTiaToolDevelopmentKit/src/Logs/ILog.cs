/*
 * A log entry with a location, an editable message and a time stamp; Set copies another entry into
 * this one.
 */
using System;
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Logs
{
    public interface ILog : ICloneable, INotifyPropertyChanged, ISettable
    {
        ILogLocation Location { get; }
        string Message {get; set; }
        DateTime TimeStamp { get; }

        void Set(ILog log);
    }
}
