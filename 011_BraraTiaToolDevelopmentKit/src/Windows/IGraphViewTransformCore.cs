/*
 * Declares a view transform made of a scale, a screen rectangle and a translation, which can be
 * set from another transform core.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    interface IGraphViewTransformCore
    {
        GraphVector2 Scale { get; set; }
        GraphRectangle Screen { get; set; }
        GraphVector2 Translate { get; set; }

        void Set( GraphViewTransformCore source );
    }
}
