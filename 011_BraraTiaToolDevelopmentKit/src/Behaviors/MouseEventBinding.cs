/*
 * Connects one named mouse event of one object to an ICommand. BindEvent finds the event by
 * reflection, builds a delegate to the matching public handler method of this instance, and adds
 * it. The handlers then pass the sender and event args to the command, and Dispose removes that
 * same delegate.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace BraraTia.ToolDevelopmentKit.Behaviors
{
    internal class MouseEventBinding : IDisposable
    {
        private string _eventName = string.Empty;
        private bool _disposed;
        private DependencyObject _owner;

        public DependencyObject Owner
        {
            get { return _owner; }
            private set { _owner = value; }
        }

        public string EventName
        {
            get { return _eventName; }
            private set { _eventName = value; }
        }

        private EventInfo _event;

        public EventInfo Event
        {
            get { return _event; }
            private set { _event = value; }
        }

        private Delegate _eventHandler;

        public Delegate EventHandler
        {
            get { return _eventHandler; }
            set { _eventHandler = value; }
        }

        private ICommand _command;

        public ICommand Command
        {
            get { return _command; }
            set { _command = value; }
        }

        public void BindEvent(DependencyObject owner, string eventName)
        {
            EventName = eventName;
            Owner = owner;

            // Only public instance events are found, so the name must match such an event on the
            // owner's runtime type.
            Event = Owner.GetType().GetEvent(
                EventName, BindingFlags.Instance | BindingFlags.Public);
            Ensure.Argument.NotNull(Event);

            bool isMouseEventHandler = Event.EventHandlerType == typeof(MouseEventHandler);
            bool isMouseButtonEventHandler = Event.EventHandlerType == typeof(MouseButtonEventHandler);
            // Only the two mouse handler types are accepted, since only they have a matching
            // method here for CreateDelegate.
            Ensure.Operation.True(isMouseEventHandler || isMouseButtonEventHandler);

            if (Event.EventHandlerType == typeof(MouseEventHandler))
            {
                // Looked up by string, so DoMouseEvent and DoMouseButtonEvent must stay public
                // instance methods with these exact names and signatures, or the delegate can't be
                // built.
                MethodInfo method = typeof(MouseEventBinding).GetMethod(
                    "DoMouseEvent", BindingFlags.Instance | BindingFlags.Public);
                EventHandler = Delegate.CreateDelegate(Event.EventHandlerType, this, method);
            }
            else
            {
                MethodInfo method = typeof(MouseEventBinding).GetMethod(
                    "DoMouseButtonEvent", BindingFlags.Instance | BindingFlags.Public);
                EventHandler = Delegate.CreateDelegate(Event.EventHandlerType, this, method);
            }
            // The delegate is kept in EventHandler because removing it later needs this same
            // instance.
            Event.AddEventHandler(Owner, EventHandler);
        }

        public void DoMouseEvent(object sender, MouseEventArgs e)
        {
            // The command parameter is an ArrayList with the sender at index 0 and the event args
            // at index 1.
            ArrayList parameters = new ArrayList() { sender, e };

            if (Command.CanExecute(parameters))
            {
                Command.Execute(parameters);
            }
        }

        public void DoMouseButtonEvent(object sender, MouseButtonEventArgs e)
        {
            ArrayList parameters = new ArrayList() { sender, e };

            if (Command.CanExecute(parameters))
            {
                Command.Execute(parameters);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (!_disposed)
            {
                // Removes the delegate stored by BindEvent from the owner; after the first call
                // the flag makes later calls do nothing.
                Event.RemoveEventHandler(Owner, EventHandler);
                _disposed = true;
            }
        }
        #endregion
    }
}
