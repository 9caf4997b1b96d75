/*
 * Describes an additional action as icon text, a display name and the command run on click.
 */
using System.Windows.Input;

namespace Apollo.NavigationBases
{
    public sealed class ExtraAction
    {
        public string IconText { get; set; }
        public string ActionName { get; set; }
        public ICommand ClickCommand { get; set; }

        public ExtraAction()
        {
            
        }
    }
}
