/*
 * Carries the view transform that a graph operation works in, set once and read through
 * ViewTransform.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
	class GraphArgsCommon
	{
		readonly GraphViewTransformCore viewTransform;
		public GraphArgsCommon(GraphViewTransformCore viewTransform)
		{
			this.viewTransform = viewTransform;
		}

		public GraphViewTransformCore ViewTransform
		{
			get { return viewTransform; }
		}
	}
}
