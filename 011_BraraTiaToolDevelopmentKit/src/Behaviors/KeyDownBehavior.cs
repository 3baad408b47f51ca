/*
 * Lets a XAML element run a bound ICommand when Return is pressed on it. Setting EnterCommand
 * subscribes a shared static KeyDown handler, and clearing or replacing it re-subscribes. On each
 * key press, the handler reads EnterCommand and EnterCommandParameter from the element that raised
 * the key event. It runs the command only if CanExecute agrees.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace BraraTia.ToolDevelopmentKit.Behaviors
{
    public class KeyDownBehavior
    {
        /// <summary>
        /// Its change callback does the event wiring, so the command must be set through this
        /// property for key presses to reach it.
        /// </summary>
        public static readonly DependencyProperty EnterCommandProperty =
            DependencyProperty.RegisterAttached(
                "EnterCommand", typeof(ICommand), typeof(KeyDownBehavior),
                new UIPropertyMetadata(null, OnEnterCommandChanged));

        /// <summary>
        /// Plain storage with no callback; it is read fresh on each key press, so changing it needs
        /// no re-subscription.
        /// </summary>
        public static readonly DependencyProperty EnterCommandParameterProperty =
            DependencyProperty.RegisterAttached(
                "EnterCommandParameter",
                typeof(object), typeof(KeyDownBehavior), new UIPropertyMetadata(null));

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static ICommand GetEnterCommand(UIElement element)
        {
            return (ICommand)element.GetValue(EnterCommandProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static void SetEnterCommand(UIElement element, ICommand value)
        {
            element.SetValue(EnterCommandProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static object GetEnterCommandParameter(UIElement element)
        {
            return element.GetValue(EnterCommandParameterProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static void SetEnterCommandParameter(UIElement element, object value)
        {
            element.SetValue(EnterCommandParameterProperty, value);
        }

        static void OnEnterCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as UIElement;

            if (element == null)
            {
                return;
            }

            // Any earlier handler is removed first, so clearing the property detaches it.
            element.KeyDown -= OnKeyDown;

            if (e.NewValue is ICommand == false)
            {
                return;
            }

            // In the designer the command is stored but no handler is attached, so keys never fire
            // commands there.
            if (DesignerProperties.GetIsInDesignMode(element))
            {
                return;
            }

            // The handler is added once for a non-null command, after any earlier one was removed.
            element.KeyDown += new KeyEventHandler(OnKeyDown);
        }

        static void OnKeyDown(object sender, KeyEventArgs e)
        {
            // The element comes from OriginalSource, not sender, so the command and parameter are
            // looked up on the element that first raised the key event; if that is a child with no
            // EnterCommand of its own, the null check below ends the call.
            var element = e.OriginalSource as UIElement;

            if (element == null)
            {
                return;
            }

            if (e.Key != Key.Return)
            {
                return;
            }

            ICommand command = GetEnterCommand(element);

            if (command == null)
            {
                return;
            }

            if (command.CanExecute(GetEnterCommandParameter(element)) == false)
            {
                return;
            }

            command.Execute(GetEnterCommandParameter(element));
        }
    }
}
