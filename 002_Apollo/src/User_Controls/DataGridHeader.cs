using System.Windows.Controls;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Holds the content of a list column header; the content is shown as it is given.
    /// </summary>
    public class DataGridHeader : ContentControl
    {
    }
}
