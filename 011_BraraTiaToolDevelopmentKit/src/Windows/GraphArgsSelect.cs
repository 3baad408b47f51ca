/*
 * Holds the read-only inputs of a selection attempt, set once at construction: a selection
 * rectangle, the view transform it is expressed in, and the flag exposed as IsAdditional.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
	class GraphArgsSelect
	{

		readonly GraphRectangle rectangle;
		readonly GraphViewTransformCore viewTransform;
		readonly bool addition;

		public GraphArgsSelect(
			GraphRectangle rectangle,
			GraphViewTransformCore transform,
			bool isAddtional
		)
		{
			this.rectangle = rectangle;
			this.viewTransform = transform;
			this.addition = isAddtional;
		}

		public GraphRectangle Rectangle
		{
			get { return rectangle; }
		}

		public GraphViewTransformCore ViewTransform
		{
			get { return viewTransform; }
		}

		public bool IsAdditional
		{
			get { return addition; }
		}
	}
}
