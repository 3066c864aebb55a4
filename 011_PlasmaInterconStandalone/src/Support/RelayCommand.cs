/*
 * Wraps an action and an optional predicate as a WPF command; with no predicate given, CanExecute
 * is true for every parameter.
 */
using System;
using System.Windows.Input;

namespace PlasmaInterconStandalone.Commands
{
    // An ICommand that runs the given delegates.
    public class RelayCommand : ICommand
    {
        readonly Action<object> execute;
        readonly Predicate<object> canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Forwarding to RequerySuggested lets WPF re-ask CanExecute on its own input events.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);
        public void Execute(object parameter) => execute(parameter);
    }
}
