// Stand-in for the Blend SDK's ActionCommand (Microsoft.Expression.Interactivity.Core), which
// NuGet does not serve here: an ICommand that runs the given action and can always execute.
using System;
using System.Windows.Input;

namespace Microsoft.Expression.Interactivity.Core
{
    public sealed class ActionCommand : ICommand
    {
        private readonly Action _action;

        public ActionCommand(Action action)
        {
            _action = action;
        }

        // Never raised: whether the command can run does not change.
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _action?.Invoke();
    }
}
