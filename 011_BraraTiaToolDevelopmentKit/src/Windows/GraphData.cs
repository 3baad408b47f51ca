/*
 * Declares the main and sub grid draw modes, and an option that holds a settable display scale.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    enum GraphGridDrawMode
    {
        Main, Sub
    }

    interface IGraphElemConverterOption
    {
        GraphVector2 DisplayScale
        {
            get;
            set;
        }
    }
}
