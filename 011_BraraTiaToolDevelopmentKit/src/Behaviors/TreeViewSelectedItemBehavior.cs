/*
 * Runs a bound ICommand when a TreeView's selected item changes. Setting ChangedCommand to a
 * command hooks a static SelectedItemChanged handler. The handler reads ChangedCommand and
 * ChangedCommandParameter back from the TreeView and runs the command only if CanExecute allows
 * it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BraraTia.ToolDevelopmentKit.Behaviors
{
    public class TreeViewSelectedItemBehavior
    {
        public static readonly DependencyProperty ChangedCommandProperty =
            DependencyProperty.RegisterAttached(
                "ChangedCommand", typeof(ICommand), typeof(TreeViewSelectedItemBehavior),
                new UIPropertyMetadata(null, OnChangedCommandChanged));

        /// <summary>
        /// Read on each selection change, so binding it to a changing value needs no
        /// re-subscription.
        /// </summary>
        public static readonly DependencyProperty ChangedCommandParameterProperty =
            DependencyProperty.RegisterAttached(
                "ChangedCommandParameter",
                typeof(object), typeof(TreeViewSelectedItemBehavior), new UIPropertyMetadata(null));

        [AttachedPropertyBrowsableForType(typeof(TreeView))]
        public static ICommand GetChangedCommand(TreeView element)
        {
            return (ICommand)element.GetValue(ChangedCommandProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TreeView))]
        public static void SetChangedCommand(TreeView element, ICommand value)
        {
            element.SetValue(ChangedCommandProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(TreeView))]
        public static object GetChangedCommandParameter(TreeView element)
        {
            return element.GetValue(ChangedCommandParameterProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TreeView))]
        public static void SetChangedCommandParameter(TreeView element, object value)
        {
            element.SetValue(ChangedCommandParameterProperty, value);
        }

        static void OnChangedCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as TreeView;

            if (element == null)
            {
                return;
            }

            // A null or non-command value returns here before any handler is touched, so clearing
            // the command leaves the subscription in place; the handler then finds no command and
            // does nothing.
            if (e.NewValue is ICommand == false)
            {
                return;
            }

            if (DesignerProperties.GetIsInDesignMode(element))
            {
                return;
            }

            // Any earlier handler is removed first, so reassigning the command keeps it
            // running once per change.
            element.SelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(OnSelectedItemChanged);
            element.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(OnSelectedItemChanged);
        }

        static void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // SelectedItemChanged is routed, so OriginalSource is the TreeView that raised it; a
            // change bubbling up from a nested TreeView uses that inner one's command and
            // parameter.
            var element = e.OriginalSource as TreeView;

            if (element == null)
            {
                return;
            }

            ICommand command = GetChangedCommand(element);

            if (command == null)
            {
                return;
            }

            // The command gets ChangedCommandParameter, not the new item from e.NewValue, so the
            // parameter must be bound to whatever the command needs.
            if (command.CanExecute(GetChangedCommandParameter(element)) == false)
            {
                return;
            }

            command.Execute(GetChangedCommandParameter(element));
        }
    }
}
