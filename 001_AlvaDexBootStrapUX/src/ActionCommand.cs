/*
 * Wraps a delegate as a WPF ICommand that is always enabled; Execute passes its parameter to the
 * delegate, and CanExecuteChanged is tied to CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace AlvaDex.BootStrap.UX
{
    /// <summary>
    /// A command that runs an action; it can always execute.
    /// </summary>
    public class ActionCommand : ICommand
    {
        private readonly Action<object> action;

        /// <summary>
        /// Adapts a parameterless action by ignoring the command parameter.
        /// </summary>
        public ActionCommand(Action action)
            : this(parameter => action())
        {
        }

        public ActionCommand(Action<object> action)
        {
            this.action = action;
        }

        public event EventHandler CanExecuteChanged
        {
            // Subscribing goes straight to CommandManager.RequerySuggested, so the command keeps
            // no list of handlers.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            this.action(parameter);
        }
    }
}
