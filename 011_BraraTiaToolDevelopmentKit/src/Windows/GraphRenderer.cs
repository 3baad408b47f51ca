/*
 * Renders the whole graph view once, during construction, into a single DrawingVisual that
 * replaces everything in the given visual collection. The grid is drawn first, then the curves,
 * then the optional selection area, so later layers paint over earlier ones. The screen size comes
 * from the parent element's actual size at that moment.
 */
using System.Windows.Media;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphRenderer
    {
        private VisualCollection visualCollection;
        private System.Windows.FrameworkElement parent = null;
        private GraphCurveManager curveManager = null;
        private GraphSelectionArea selectionArea = null; // ドラッグ中に表示する線

        public GraphRenderer(System.Windows.FrameworkElement parent, GraphViewTransformCore vt, GraphCurveManager curveManager, VisualCollection vc, GraphSelectionArea selectionArea)
        {
            System.Windows.DependencyProperty prop = System.ComponentModel.DesignerProperties.IsInDesignModeProperty;
            // The default metadata value of IsInDesignModeProperty tells whether the code is
            // running inside a designer. If it is, nothing is stored or drawn.
            bool isInDesignMode = (bool)prop.GetMetadata(typeof(System.Windows.DependencyObject)).DefaultValue;
            if (isInDesignMode)
            {
                return;
            }

            this.parent = parent;
            this.curveManager = curveManager;
            this.selectionArea = selectionArea;

            this.visualCollection = vc;
            System.Windows.Media.DrawingVisual dv = new System.Windows.Media.DrawingVisual();
            BuildVisual(vt, dv);
            this.visualCollection.Clear();
            this.visualCollection.Add(dv);
        }

        private void BuildVisual(BraraTia.ToolDevelopmentKit.Windows.GraphViewTransformCore vt, System.Windows.Media.DrawingVisual v)
        {
            DrawingContext c = v.RenderOpen();

            DrawMain(CreateDrawingContext(c, vt));

            // Close commits the recorded drawing to the visual, and it has to run before the
            // visual is displayed.
            c.Close();
        }

        private GraphArgsDraw CreateDrawingContext(DrawingContext dc, GraphViewTransformCore vt)
        {
            GraphViewTransform tempVT = new GraphViewTransform(vt);
            InitArgsDraw(tempVT);

            return new GraphArgsDraw(dc, tempVT);
        }

        private void InitArgsDraw(GraphViewTransformCore vt)
        {
            // ActualWidth and ActualHeight are 0 until the parent has been laid out, which gives
            // an empty screen rectangle.
            float width = (float)this.parent.ActualWidth;
            float height = (float)this.parent.ActualHeight;
            vt.Screen.Set(0f, 0f, width, height);
        }

        private void DrawMain(GraphArgsDraw args)
        {
            GraphGrid grid = new GraphGrid(args.ViewTransform);
            grid.DrawMain(args.DrawingContext);

            this.curveManager.Draw(args);

            if (this.selectionArea != null)
            {
                this.selectionArea.DrawMain(args);
            }
        }
    } // class GraphRenderer
} // namespace BraraTia.ToolDevelopmentKit.Windows
