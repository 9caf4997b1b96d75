/*
 * Code-behind for the fixed, non-closable list tab of report mail news. It fetches the records
 * from the service, wraps each as an observable row and hands them to the list model, which is
 * also the view's data context. The list loads on construction, again whenever the sheet gains
 * focus, and after each delete. Enter, double-click and the Edit menu item open the selected row
 * through the model, while the sheet's save action opens an empty editor sheet for a new record.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.NavigationBases;
using Apollo.Observables;
using LocalizationService;

namespace Apollo.Windows.Main.Screens.ReportMailNews.Sheets
{
    public partial class ReportMailNewsListSheet : ISavable
    {
        private readonly ReportMailNewsListModel _reportMailNewsListModel;

        public ReportMailNewsListSheet(ReportMailNewsListModel reportMailNewsListModel)
        {
            _reportMailNewsListModel = reportMailNewsListModel;
            SheetName = Globalization.Translate("List").ToUpper();
            SheetId = Constants.ReportMailNewsListTabIdentifier;
            IsClosable = false;

            InitializeComponent();

            LoadReportMailNewsList();
        }

        /// <summary>
        /// Reloading on every focus makes the list show records changed in other sheets since it
        /// was last shown.
        /// </summary>
        public override void OnFocusSheet()
        {
            LoadReportMailNewsList();
        }

        public string IconText
        {
            get => PublicBase.ActionButtonTextAddNew;
            set { }
        }

        /// <summary>
        /// For this sheet the save action creates instead of saving: it opens an editor sheet built
        /// without an item.
        /// </summary>
        public void OnSaveClick()
        {
            NavigationManager.GetActiveScreen().SetActiveSheet(new ReportMailNewsSheet());
        }

        private async void LoadReportMailNewsList()
        {
            var reportMailNewsListResult = await Function.Waiter(ApolloServiceProxy.ReportMailNews.GetList, ReportMailNewsListView);

            // A failed request gives an empty list, so the old rows are cleared rather than kept.
            var observableList = (reportMailNewsListResult.IsSuccessStatusCode
                    ? reportMailNewsListResult.Result.Select(x => new ObservableReportMailNews(x))
                    : Enumerable.Empty<ObservableReportMailNews>())
                .ToArray();

            _reportMailNewsListModel.ReportMailNewsListResults = observableList.ToList();
            // DataContext is set only after the list is filled, so on the first load the bindings
            // see a populated model.
            DataContext = _reportMailNewsListModel;
        }

        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var textBlock = (TextBlock) sender;

            var menu = textBlock.ContextMenu;
            if (menu == null)
            {
                return;
            }

            // Anchoring the menu to the clicked text block opens it at that spot; a block with no
            // context menu is ignored.
            menu.PlacementTarget = textBlock;
            menu.IsOpen = true;
        }
        
        private async void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            var menu = (MenuItem)sender;
            // A menu item's DataContext is the row it belongs to. Storing it as the selection lets
            // edit reuse the model's open logic.
            _reportMailNewsListModel.SelectedReportMailNews = (ObservableReportMailNews) menu.DataContext;

            await ApolloServiceProxy.ReportMailNews.Delete(_reportMailNewsListModel.SelectedReportMailNews.Id);

            // The reload runs only after the delete has been awaited, so the removed row is gone
            // from the fetched list.
            LoadReportMailNewsList();
        }

        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            var menu = (MenuItem) sender;
            _reportMailNewsListModel.SelectedReportMailNews = (ObservableReportMailNews) menu.DataContext;
            _reportMailNewsListModel.OpenSelectedItemInNewTab();
        }
        
        private void ReportMailNewsListViewOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                _reportMailNewsListModel.OpenSelectedItemInNewTab();
            }
        }

        private void ReportMailNewsListViewOnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _reportMailNewsListModel.OpenSelectedItemInNewTab();
        }
    }
}
