/*
 * Adapts delegates to ICommand. Execute calls the action, and CanExecute calls the optional
 * predicate, returning true when none was given. CanExecuteChanged subscribes to
 * CommandManager.RequerySuggested, so WPF checks CanExecute again by itself.
 */
using System;
using System.Windows.Input;

namespace HeroesVLobby.Wrappers
{
    public class RelayCommand : ICommand
    {
        private Action<object> execute;
        private Func<object, bool> canExecute;

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public RelayCommand(Action<object> execute, Func<object, bool>? canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute.Invoke(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
