/*
 * Adapts a typed action and an optional predicate to WPF's ICommand, casting the untyped parameter
 * to TObject and relaying requery notices from CommandManager.
 */
using System;
using System.Windows.Input;

namespace BraraTia.ToolDevelopmentKit.Commands.Generic
{
    public class DelegateCommand<TObject> : ICommand
    {
        private readonly Action<TObject> _execute;
        private readonly Predicate<TObject> _canExecute;

        public DelegateCommand(Action<TObject> execute) : this(execute, null)
        {
        }

        public DelegateCommand(Action<TObject> execute, Predicate<TObject> canExecute)
        {
            Ensure.Argument.NotNull(execute);

            _execute = execute;
            _canExecute = canExecute;
        }

        #region ICommand Members

        public event EventHandler CanExecuteChanged
        {
            // WPF re-asks CanExecute whenever CommandManager suggests a requery, such as after
            // input or focus changes.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            if (_canExecute == null)
            {
                return true;
            }

            // Only reached with a predicate; a parameter of another type, or null, returns false,
            // so for DelegateCommand<string> CanExecute(null) is false while Execute(null) runs
            // with null.
            if (!(parameter is TObject))
            {
                return false;
            }

            return _canExecute((TObject)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((TObject)parameter);
        }

        #endregion ICommand Members
    }
}
