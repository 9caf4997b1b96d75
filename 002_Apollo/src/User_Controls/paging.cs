using Apollo.Annotations;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Компонент постраничного вывода информации.
    /// Its DataContext is the paged collection (an IPagedCollection) whose pages it turns.
    /// </summary>
    [UsedImplicitly]
    public partial class Paging
    {
        /// <summary>
        /// All layout and behavior comes from the XAML loaded here.
        /// </summary>
        public Paging()
        {
            InitializeComponent();
        }
    }
}
