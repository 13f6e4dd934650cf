/*
 * Adapts a parameterless action and an optional predicate to WPF's ICommand, so the view model can
 * bind buttons to its methods.
 */
using System;
using System.Windows.Input;

namespace Common.View.PinCodeInputWindow.ViewModels
{
    public class RelayCommand : ICommand
    {
        private Action<object> execute;
        private Func<object, bool> canExecute;

        //Событие проверки, что команда может выполнится.
        public event EventHandler CanExecuteChanged
        {
            // Re-evaluation is driven by the CommandManager's global requery event, not by the
            // command itself.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        //Инициализация сущности RelayCommand.
        public RelayCommand(Action execute, Func<object, bool> canExecute = null)
        {
            // The command parameter is discarded, so the action never sees what the binding
            // passes.
            this.execute = _ => execute();
            this.canExecute = canExecute;
        }

        //Метод проверки, что команда может выполнится.
        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always enabled. Otherwise the predicate receives
            // the parameter.
            return this.canExecute == null || this.canExecute(parameter);
        }

        //Метод выполнения команды.
        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
