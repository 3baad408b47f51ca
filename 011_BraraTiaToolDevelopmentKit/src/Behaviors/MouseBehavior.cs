/*
 * Tracks the mouse position over an element into an attached property. Setting MoveAttach hooks a
 * static MouseMove handler, which on every move writes the pointer position into MovePosition,
 * where bindings can read it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace BraraTia.ToolDevelopmentKit.Behaviors
{
    public class MouseBehavior
    {
        public static readonly DependencyProperty MoveAttachProperty =
            DependencyProperty.RegisterAttached(
                "MoveAttach",
                typeof(bool),
                typeof(MouseBehavior),
                new PropertyMetadata(false, OnMouseAttached));

        /// <summary>
        /// Defaults to (0,0) until the first mouse move over the element.
        /// </summary>
        public static readonly DependencyProperty MovePositionProperty =
            DependencyProperty.RegisterAttached(
                "MovePosition",
                typeof(Point),
                typeof(MouseBehavior),
                new PropertyMetadata(new Point(0, 0)));

        public static Point GetMovePosition(DependencyObject element)
        {
            return (Point)element.GetValue(MovePositionProperty);
        }

        public static void SetMovePosition(DependencyObject element, Point value)
        {
            element.SetValue(MovePositionProperty, value);
        }

        private static void OnMouseAttached(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = target as UIElement;

            if (DesignerProperties.GetIsInDesignMode(element))
            {
                return;
            }

            element.MouseMove += OnMouseMove;
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!(sender is UIElement element))
            {
                return;
            }

            // The position is relative to the element itself, so its top-left corner is (0,0);
            // moving 10 pixels right and 5 down from there stores (10,5).
            Point point = e.GetPosition(element);
            SetMovePosition(element, point);
        }
    }
}
