/*
 * Wraps a parameterless action and an optional predicate as a WPF ICommand; the command parameter
 * is ignored.
 */
using System;
using System.Windows.Input;

namespace Installer.ViewModels
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        /// <summary>
        /// With no predicate, the command is always executable.
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute?.Invoke() ?? true;
        public void Execute(object parameter) => _execute();
        /// <summary>
        /// Requery is tied to CommandManager.RequerySuggested, so WPF re-checks CanExecute on its
        /// own triggers.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
    }
}
