/*
 * Adapts an Action and an optional Func<bool> to WPF's ICommand. CanExecute and Execute both
 * ignore the command parameter.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace BraraTia.ToolDevelopmentKit.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public DelegateCommand(Action execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            Ensure.Argument.NotNull(execute);

            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Handlers are forwarded to CommandManager.RequerySuggested, so WPF calls
                // CanExecute again whenever it requeries commands; the command never raises the
                // event itself.
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // Without a predicate the command can always run.
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
