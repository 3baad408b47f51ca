/*
 * Maps five mouse events of an element to bound ICommands. Each attached property is named after
 * the element event it stands for, and one shared change callback uses that name to find or create
 * a MouseEventBinding. These bindings are kept per element in a private dictionary held in a
 * read-only attached property. The binding hooks the event by reflection and runs the command, and
 * setting a property again unhooks the old handler before binding anew.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;


namespace BraraTia.ToolDevelopmentKit.Behaviors
{
    public class MouseCommandBehavior
    {
        /// <summary>
        /// The property name must match a public event on the element, because the name itself
        /// becomes the event lookup key; MouseEnter, MouseLeave and MouseMove resolve to
        /// MouseEventHandler events, MouseDown and MouseUp to MouseButtonEventHandler ones.
        /// </summary>
        public static readonly DependencyProperty MouseEnterProperty =
            DependencyProperty.RegisterAttached(
                "MouseEnter",
                typeof(ICommand),
                typeof(MouseCommandBehavior),
                new FrameworkPropertyMetadata(null, OnMouseCommandChanged));

        public static readonly DependencyProperty MouseLeaveProperty =
            DependencyProperty.RegisterAttached(
                "MouseLeave",
                typeof(ICommand),
                typeof(MouseCommandBehavior),
                new FrameworkPropertyMetadata(null, OnMouseCommandChanged));

        public static readonly DependencyProperty MouseMoveProperty =
            DependencyProperty.RegisterAttached(
                "MouseMove",
                typeof(ICommand),
                typeof(MouseCommandBehavior),
                new FrameworkPropertyMetadata(null, OnMouseCommandChanged));

        public static readonly DependencyProperty MouseDownProperty =
            DependencyProperty.RegisterAttached(
                "MouseDown",
                typeof(ICommand),
                typeof(MouseCommandBehavior),
                new FrameworkPropertyMetadata(null, OnMouseCommandChanged));

        public static readonly DependencyProperty MouseUpProperty =
            DependencyProperty.RegisterAttached(
                "MouseUp",
                typeof(ICommand),
                typeof(MouseCommandBehavior),
                new FrameworkPropertyMetadata(null, OnMouseCommandChanged));

        /// <summary>
        /// Registered read-only, so writes to the dictionary slot go through this key, which stays
        /// private to this class.
        /// </summary>
        private static readonly DependencyPropertyKey BehaviorDictionaryPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "BehaviorDictionaryInternal",
                typeof(Dictionary<string, MouseEventBinding>),
                typeof(MouseCommandBehavior),
                new FrameworkPropertyMetadata((object)null));

        /// <summary>
        /// Read-side handle of the same property, used for GetValue only.
        /// </summary>
        private static readonly DependencyProperty BehaviorCollectionProperty = BehaviorDictionaryPropertyKey.DependencyProperty;

        public static ICommand GetMouseEnter(DependencyObject element)
        {
            return (ICommand)element.GetValue(MouseEnterProperty);
        }

        public static void SetMouseEnter(DependencyObject element, ICommand value)
        {
            element.SetValue(MouseEnterProperty, value);
        }

        public static ICommand GetMouseLeave(DependencyObject element)
        {
            return (ICommand)element.GetValue(MouseLeaveProperty);
        }

        public static void SetMouseLeave(DependencyObject element, ICommand value)
        {
            element.SetValue(MouseLeaveProperty, value);
        }

        public static ICommand GetMouseMove(DependencyObject element)
        {
            return (ICommand)element.GetValue(MouseMoveProperty);
        }

        public static void SetMouseMove(DependencyObject element, ICommand value)
        {
            element.SetValue(MouseMoveProperty, value);
        }

        public static ICommand GetMouseDown(DependencyObject element)
        {
            return (ICommand)element.GetValue(MouseDownProperty);
        }

        public static void SetMouseDown(DependencyObject element, ICommand value)
        {
            element.SetValue(MouseDownProperty, value);
        }

        public static ICommand GetMouseUp(DependencyObject element)
        {
            return (ICommand)element.GetValue(MouseUpProperty);
        }

        public static void SetMouseUp(DependencyObject element, ICommand value)
        {
            element.SetValue(MouseUpProperty, value);
        }

        /// <summary>
        /// Creates the dictionary lazily on first use and stores it on the element, so each element
        /// gets its own map and later calls for other events share it.
        /// </summary>
        private static Dictionary<string, MouseEventBinding> GetBehaviorCollection(DependencyObject element)
        {
            Dictionary<string, MouseEventBinding> behaviorCollection = element.GetValue(BehaviorCollectionProperty) as Dictionary<string, MouseEventBinding>;
            if (behaviorCollection == null)
            {
                behaviorCollection = new Dictionary<string, MouseEventBinding>();
                element.SetValue(BehaviorDictionaryPropertyKey, behaviorCollection);
            }
            Ensure.Operation.ObjectNotNull(behaviorCollection);
            return behaviorCollection;
        }

        /// <summary>
        /// Example: setting MouseDown on a Border looks up key "MouseDown", binds the Border's
        /// MouseDown event, whose handler type is MouseButtonEventHandler, and stores the command;
        /// setting MouseDown again finds the same binding, unhooks the earlier handler and hooks a
        /// fresh one.
        /// </summary>
        private static void OnMouseCommandChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            MouseEventBinding behavior = GetOrCreateBehavior(element, e.Property.Name);
            // A binding that was never bound has no Event or Owner, so only a rebinding reaches
            // Dispose.
            if (behavior.Event != null && behavior.Owner != null)
            {
                behavior.Dispose();
            }
            behavior.BindEvent(element, e.Property.Name);
            // The command is assigned after the event is hooked; when the event fires, the command
            // is taken from the binding, not from the attached property.
            behavior.Command = (ICommand)e.NewValue;
        }

        /// <summary>
        /// The event name is the dictionary key, so each event on an element has at most one
        /// binding, reused across changes.
        /// </summary>
        private static MouseEventBinding GetOrCreateBehavior(DependencyObject element, string eventName)
        {
            Dictionary<string, MouseEventBinding> behaviorCollection = GetBehaviorCollection(element);
            MouseEventBinding existingBehavior;
            if (behaviorCollection.ContainsKey(eventName))
            {
                existingBehavior = behaviorCollection[eventName];
                return existingBehavior;
            }
            MouseEventBinding newBehavior = new MouseEventBinding();
            behaviorCollection.Add(eventName, newBehavior);
            return newBehavior;
        }
    }
}
