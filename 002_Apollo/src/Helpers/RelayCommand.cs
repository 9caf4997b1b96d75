using System;
using System.Windows.Input;

namespace Apollo.Helpers
{
    /// <summary>
    /// Command that passes its parameter to a delegate. A parameter that is not a T (such as null
    /// for a value type) arrives as default(T).
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// WPF asks again whenever it re-checks its commands, e.g. after input.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(Cast(parameter));

        public void Execute(object parameter) => _execute(Cast(parameter));

        private static T Cast(object parameter) => parameter is T value ? value : default;
    }
}
