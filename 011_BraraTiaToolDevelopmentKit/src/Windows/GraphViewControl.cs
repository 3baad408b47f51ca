/*
 * Graph view control that can take keyboard focus and clips its drawing to its own bounds. Once it
 * is loaded, it creates a GraphOperationManager over itself and its visual collection. Clicking
 * the control gives it focus.
 */
using System.Windows;
using System.Windows.Input;
namespace BraraTia.ToolDevelopmentKit.Windows
{
    public class GraphViewControl : VisualItemsControl
    {
        /// <summary>
        /// Stays null until Loaded fires, because the manager is built only in OnLoaded.
        /// </summary>
        private GraphOperationManager operationManaqer;
        public GraphViewControl()
        {
            this.InitializeProperties();
            this.BindEvents();
        }
        private void InitializeProperties()
        {
            this.Focusable = true;
            this.ClipToBounds = true;
        }
        private void BindEvents()
        {
            this.Loaded += new RoutedEventHandler(this.OnLoaded);
            this.MouseDown += new MouseButtonEventHandler(this.OnMouseDown);
        }
        private void UnbindEvents()
        {
            this.Loaded -= new RoutedEventHandler(this.OnLoaded);
            this.MouseDown -= new MouseButtonEventHandler(this.OnMouseDown);
        }
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Taking focus on a click lets keyboard input reach this control.
            this.Focus();
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Deferred until Loaded so that the manager is given the control and its
            // VisualCollection after the control has loaded.
            this.operationManaqer = new GraphOperationManager(this, this.VisualCollection);
            this.Focus();
        }
    }
}
