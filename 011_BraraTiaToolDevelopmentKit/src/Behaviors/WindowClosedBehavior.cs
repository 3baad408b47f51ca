/*
 * Runs a bound ICommand once a Window has closed. Setting ClosedCommand hooks the window's Closed
 * event, and the handler unhooks itself, reads ClosedCommand back from the window and executes it
 * with the window as parameter.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace BraraTia.ToolDevelopmentKit.Behaviors
{
    public class WindowClosedBehavior
    {
        public static readonly DependencyProperty ClosedCommandProperty =
            DependencyProperty.RegisterAttached(
                "ClosedCommand", typeof(ICommand), typeof(WindowClosedBehavior),
                new UIPropertyMetadata(null, OnClosedCommandChanged));

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static ICommand GetClosedCommand(Window element)
        {
            return (ICommand)element.GetValue(ClosedCommandProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(Window))]
        public static void SetClosedCommand(Window element, ICommand value)
        {
            element.SetValue(ClosedCommandProperty, value);
        }

        private static void OnClosedCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as Window;

            if (element == null)
            {
                return;
            }

            if (e.NewValue is ICommand == false)
            {
                return;
            }

            if (DesignerProperties.GetIsInDesignMode(element))
            {
                return;
            }

            // Any earlier handler is removed first, so reassigning the command keeps it
            // running once when the window closes.
            element.Closed -= new System.EventHandler(OnWindowClosed);
            element.Closed += new System.EventHandler(OnWindowClosed);
        }

        private static void OnWindowClosed(object sender, System.EventArgs e)
        {
            var element = sender as Window;

            if (element == null)
            {
                return;
            }

            // The handler is removed before the command runs, so the window is left unhooked even
            // if the command throws.
            element.Closed -= new System.EventHandler(OnWindowClosed);

            ICommand command = GetClosedCommand(element);
            if (command == null)
            {
                return;
            }

            // CanExecute is not consulted here, and the command receives the closed Window itself
            // as its parameter, so a typed command must accept a Window.
            command.Execute(element);
        }
    }
}
