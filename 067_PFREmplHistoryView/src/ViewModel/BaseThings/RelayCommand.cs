/*
 * Adapts a pair of delegates to WPF's ICommand so a view model can bind an action to a button,
 * with WPF re-asking CanExecute when CommandManager suggests it.
 */
using System;
using System.Windows.Input;

namespace PFR_EmplHistoryView.ViewModel.BaseThings
{
    /// <summary>
    /// A command that runs the given action with the command parameter.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Handlers are attached to the static CommandManager.RequerySuggested event, so WPF
        /// re-queries CanExecute without the command raising anything itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// With no predicate the command is always enabled.
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

        public void Execute(object parameter) => _execute(parameter);
    }
}
