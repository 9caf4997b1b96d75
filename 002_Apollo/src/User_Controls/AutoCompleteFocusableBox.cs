/*
 * Adds a Focus method to AutoCompleteBox that puts keyboard focus into the template part named
 * "Text".
 */
using System.Windows.Controls;

namespace Apollo.User_Controls
{
    public class AutoCompleteFocusableBox : AutoCompleteBox
    {
        private bool _templateApplied;
        public void Focus()
        {
            // The template is applied once so that FindName can locate the part even before the
            // first layout pass.
            if (!_templateApplied)
            {
                ApplyTemplate();
                _templateApplied = true;
            }

            (Template.FindName("Text", this) as TextBox)?.Focus();
        }
    }
}
