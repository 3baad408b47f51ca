/*
 * Bundles the inputs of a graph move in one of three modes, each paired with a view transform: a
 * translation with a snap size, a slope, or a position with per-axis edit flags. Each constructor
 * fills one mode and leaves the other vectors null. The slope mode is the one exception, since it
 * keeps the default 1-by-1 snap. Set copies another instance field by field, cloning every
 * non-null vector and the view transform, so the result shares no Translate, Position, Slope or
 * ViewTransform object with its source.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
	class GraphArgsMove
	{
		public GraphArgsMove(GraphArgsMove source)
		{
			Set(source);
		}
		public GraphArgsMove(GraphVector2 translate, GraphVector2 snapSize, GraphViewTransformCore viewTransform)
		{
			// Position stays null and both edit flags stay false, so this instance describes a
			// relative translation only.
			this.ViewTransform = viewTransform;
			this.Position = null;
			this.IsXEditEnabled = false;
			this.IsYEditEnalbed = false;
			this.Snap = snapSize;
			this.Translate = translate;
		}
		public GraphArgsMove(GraphVector2 slope, GraphViewTransformCore viewTransform)
		{
			// Translate and Position keep their default of null, while Snap keeps the 1-by-1 field
			// default because this constructor never assigns it.
			this.ViewTransform = viewTransform;
			this.IsXEditEnabled = false;
			this.IsYEditEnalbed = false;

			this.Slope = slope;
		}
		public GraphArgsMove(GraphViewTransformCore viewTransform, GraphVector2 position, bool isPositionXEnabled, bool isPositionYEnabled)
		{
			this.Translate = null;
			this.ViewTransform = viewTransform;
			this.Position = position;
			this.IsXEditEnabled = isPositionXEnabled;
			this.IsYEditEnalbed = isPositionYEnabled;
			this.Snap = null;
		}
		public GraphArgsMove(GraphViewTransformCore viewTransform, GraphVector2 position)
		{
			// The edit flags are never assigned here, so both stay false.
			this.Translate = null;
			this.ViewTransform = viewTransform;
			this.Position = position;
			this.Snap = null;
		}

		public GraphVector2 Translate { get; private set; }
		public GraphViewTransformCore ViewTransform { get; private set; }
		public GraphVector2 Position { get; private set; }
		public GraphVector2 Snap
		{
			get { return snap; }
			private set { snap = value; }
		}
		public bool IsXEditEnabled { get; private set; }
		public bool IsYEditEnalbed { get; private set; }
		public GraphVector2 Slope { get; private set; }

		/// <summary>
		/// This initializer runs before every constructor body, so the copy constructor reaches Set
		/// with a non-null Snap and copies into that instance.
		/// </summary>
		GraphVector2 snap = new GraphVector2(1f, 1f);
		/// <summary>
		/// source must not be null, because its properties are read without a check.
		/// </summary>
		public void Set(GraphArgsMove source)
		{
			if (source.Translate != null)
			{
				Translate = (GraphVector2)source.Translate.Clone();
			}
			else
			{
				Translate = null;
			}
			if (source.ViewTransform != null)
			{
				ViewTransform = (GraphViewTransformCore)source.ViewTransform.Clone();
			}
			else
			{
				ViewTransform = null;
			}
			if (source.Position != null)
			{
				Position = (GraphVector2)source.Position.Clone();
			}
			else
			{
				Position = null;
			}
			if (source.Snap != null)
			{
				// Copies into the existing snap object when there is one, so the snap instance
				// is kept and receives the source's values; otherwise the source's snap is cloned.
				if (Snap == null)
				{
					Snap = (GraphVector2)source.Snap.Clone();
				}
				else
				{
					Snap.Set(source.Snap);
				}
			}
			else
			{
				Snap = null;
			}
			if (source.Slope != null)
			{
				Slope = (GraphVector2)source.Slope.Clone();
			}
			else
			{
				Slope = null;
			}
			IsXEditEnabled = source.IsXEditEnabled;
			IsYEditEnalbed = source.IsYEditEnalbed;
		}
	}
}
