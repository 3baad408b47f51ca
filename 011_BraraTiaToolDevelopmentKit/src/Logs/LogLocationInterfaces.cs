/*
 * Marker interfaces for log locations: a null location, plus string-typed and exception-typed
 * location templates.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Logs
{
    public interface ILogLocation { }

    public interface INullLogLocation : ILogLocation { }

    public interface IStringLogLocation : ILogLocationTemplate<string> { }

    public interface IExceptionLogLocation : ILogLocationTemplate<Exception> { }
}
