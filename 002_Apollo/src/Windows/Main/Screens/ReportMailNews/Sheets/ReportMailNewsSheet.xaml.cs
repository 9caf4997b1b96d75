/*
 * Edits one report mail news record in a sheet with two panes: the record's details and its list
 * of included malls. The constructors fix the sheet's identity, then queue loading on the
 * dispatcher. ViewModelInitializer builds the page model and sets DataContext, SetEventListeners
 * wires dirty tracking, and the included-malls link is enabled only for a record that already
 * exists. On saving, OnSaveClick looks for a conflicting record first, then Save validates and
 * SaveInner either creates or updates. A newly created record is reopened in its own sheet. Pane
 * switches go through SetNavigation, which stops and asks about unsaved changes on the current
 * pane.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.Windows.Main.Screens.ReportMailNews.Sheets.Sections;
using ApolloServiceProxy;
using LocalizationService;
using Models;

namespace Apollo.Windows.Main.Screens.ReportMailNews.Sheets
{
    /// <summary>
    /// Interaction logic for ReportMailNewsSheet.xaml
    /// </summary>
    public partial class ReportMailNewsSheet : Sheet, ISavable, IParentSheet
    {
        /// <summary>
        /// OnSaveClick returns at once while this queue holds any entry; this class only reads it
        /// with Any.
        /// </summary>
        private readonly ConcurrentQueue<bool> _isValidationRunning = new ConcurrentQueue<bool>();
        /// <summary>
        /// Assigned by ViewModelInitializer inside the dispatcher callback queued by the
        /// constructor, so it is null until that callback has run; every member that reads it
        /// assumes loading has finished.
        /// </summary>
        private ReportMailNewsPageModel _reportMailNewsPageModel;

        /// <summary>
        /// Chaining with a null record makes GenerateSheetId give null, so SheetId is then set to
        /// the shared new-tab identifier, which the rest of the class compares against to choose
        /// the create path over the update path.
        /// </summary>
        public ReportMailNewsSheet() : this(null, "[" + Globalization.Translate("NewReportMailNews") + "]")
        {
            SheetId = Constants.ReportMailNewsNewTabIdentifier;
            SheetName = "[" + Globalization.Translate("NewReportMailNews") + "]";
        }

        /// <summary>
        /// The record must not be null here, because its Name is read for the sheet name.
        /// </summary>
        public ReportMailNewsSheet(ObservableReportMailNews reportMailNews) : this(reportMailNews, reportMailNews.Name)
        {
        }

        /// <summary>
        /// Concatenates name, creator and creation time, formatting the time with the invariant
        /// culture so the same record gives the same id under any UI culture; a null record gives
        /// null.
        /// </summary>
        public static string GenerateSheetId(ObservableReportMailNews reportMailNews)
        {
            if (reportMailNews == null)
            {
                return null;
            }

            return reportMailNews.Name + reportMailNews.CreatedBy +
                   reportMailNews.CreatedDateTime.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// SheetId is computed before a null record is replaced by a fresh one, so a new record
        /// leaves SheetId null here for the public constructor to overwrite.
        /// </summary>
        private ReportMailNewsSheet(ObservableReportMailNews reportMailNews, string sheetName)
        {
            SheetName = sheetName;
            SheetId = GenerateSheetId(reportMailNews);
            reportMailNews = reportMailNews ?? CreateNewReportMailNews();

            InitializeComponent();
            // The included-malls link stays disabled until the dispatcher callback has loaded
            // data.
            ChangeNavigationLinksActiveness(false);

            // The async lambda runs after the constructor returns. SetEventListeners must follow
            // ViewModelInitializer because it reads the page model. Only a sheet that is not the
            // new tab gets the included-malls link enabled.
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                await ViewModelInitializer(reportMailNews);
                SetEventListeners();
                ChangeNavigationLinksActiveness(SheetId != Constants.ReportMailNewsNewTabIdentifier);
            }));
        }

        public string IconText
        {
            get { return PublicBase.ActionButtonTextSave; }
            set { }
        }

        /// <summary>
        /// Returns null when the name is empty, longer than 50 characters, or unchanged from the
        /// loaded value, or when the fetched record is the one being edited. Otherwise it returns
        /// the fetched record, and a non-null result makes the caller warn about a duplicate.
        /// </summary>
        public async Task<Models.ReportMailNews> NamePropertyChanged()
        {
            // The original value comes from the observable's change tracking; an unchanged name
            // skips the service lookup.
            string originalName = _reportMailNewsPageModel.ReportMailNews.GetOriginalValue("Name")?.ToString();

            if (string.IsNullOrEmpty(_reportMailNewsPageModel.ReportMailNews.Name) ||
                _reportMailNewsPageModel.ReportMailNews.Name.Length > 50 ||
                _reportMailNewsPageModel.ReportMailNews.Name == originalName)
            {
                return null;
            }

            // The lookup uses the edited record's Id, and the fetched record counts as a conflict
            // only if the call succeeded and its Id differs.
            ApiResult<Models.ReportMailNews> result =
                await ApolloServiceProxy.ReportMailNews.Get(_reportMailNewsPageModel.ReportMailNews.Id);

            if (!result.IsSuccessStatusCode || Equals(result.Result?.Id, _reportMailNewsPageModel.ReportMailNews.Id))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// async void handler: when NamePropertyChanged reports a conflict, a warning is shown
        /// instead of saving. Ok closes the sheet if it is the new tab, restores the original name
        /// and opens a sheet for the conflicting record; Cancel does nothing. With no conflict,
        /// Save runs with no success action.
        /// </summary>
        public async void OnSaveClick()
        {
            if (_isValidationRunning.Any())
            {
                return;
            }

            Models.ReportMailNews existingReportMailNews = await NamePropertyChanged();

            if (existingReportMailNews != null)
            {
                string originalName = _reportMailNewsPageModel.ReportMailNews.GetOriginalValue("Name")?.ToString();
                string captionText = Globalization.Translate("ExistRecord") + ". " +
                                     Globalization.Translate("OpenRespectiveRecord");
                AlertManager.ShowAlert(code: AlertIdentifiers.DuplicateExistingReportMailNewsName,
                                       headerText: Globalization.Translate("Warning"),
                                       details: captionText,
                                       negativeActionName: Globalization.Translate("Cancel"),
                                       positiveActionName: Globalization.Translate("Ok"),
                                       negativeAction: alert =>
                                       {
                                       },
                                       positiveAction: alert =>
                                       {
                                           if (SheetId == Constants.ReportMailNewsNewTabIdentifier)
                                           {
                                               NavigationManager.GetActiveScreen().CloseSheet(SheetId);
                                           }

                                           // Restores the loaded name so the edited record stops
                                           // carrying the conflicting name.
                                           _reportMailNewsPageModel.ReportMailNews.Name = originalName;
                                           NavigationManager.SetActiveSheet(new ReportMailNewsSheet(new ObservableReportMailNews(existingReportMailNews)));
                                       });
            }
            else
            {
                Save(null);
            }
        }

        /// <summary>
        /// Creates a new <see cref="ObservableReportMailNews"/>
        /// </summary>
        private static ObservableReportMailNews CreateNewReportMailNews()
        {
            // A new record starts active, with a start of now and an end one calendar month later
            // by AddMonths, which clamps to the month's end: a start on the 31st ends on the last
            // day of a shorter next month.
            return new ObservableReportMailNews(new Models.ReportMailNews()
            {
                StartDate = DateTime.Now,
                EndDate = DateTime.Now.AddMonths(1),
                IsActive = true
            });
        }

        /// <summary>
        /// Validation errors on the record block the save with an alert and nothing is sent;
        /// successAction runs only when SaveInner returns true.
        /// </summary>
        private async void Save(Action successAction)
        {
            if (_reportMailNewsPageModel.ReportMailNews != null && _reportMailNewsPageModel.ReportMailNews.HasErrors)
            {
                AlertManager.ShowAlert(code: AlertIdentifiers.InvalidReportMailNews,
                                       headerText: Globalization.Translate("Warning"),
                                       details: Globalization.Translate("MissingOrIncorrectData") + "\r\n" +
                                                Globalization.Translate("FieldValidError"),
                                       actionName: Globalization.Translate("Ok"),
                                       action: alert =>
                                       {
                                       });
                return;
            }

            if (await SaveInner())
            {
                successAction?.Invoke();
            }
        }

        /// <summary>
        /// The loading overlay covers the whole call and is hidden in finally, even when a service
        /// call throws. A new record is saved with OnSave, its new tab is closed, and a sheet for
        /// the returned record opens with a real SheetId. An existing record goes through OnUpdate.
        /// </summary>
        private async Task<bool> SaveInner()
        {
            App.GetMainWindow().ShowLoading();
            try
            {
                if (SheetId == Constants.ReportMailNewsNewTabIdentifier)
                {
                    ObservableReportMailNews result = await _reportMailNewsPageModel.OnSave();
                    NavigationManager.GetActiveScreen().CloseSheet(Constants.ReportMailNewsNewTabIdentifier);
                    NavigationManager.SetActiveSheet(new ReportMailNewsSheet(result));
                }
                else
                {
                    bool result = await _reportMailNewsPageModel.OnUpdate();

                    // The error alert appears only when the sheet had unsaved changes; a failed
                    // update on a clean sheet returns false without a message.
                    if (!result && IsDataDirty)
                    {
                        AlertManager.ShowAlert(code: AlertManager.AlertType.Warning, headerText: Globalization.Translate("Warning"),
                                               details: Globalization.Translate("AnErrorOccurred") + " " +
                                                        Globalization.Translate("TryAgainLater"),
                                               actionName: Globalization.Translate("Ok"),
                                               action: alert =>
                                               {
                                               });
                        return false;
                    }

                    if (!result)
                    {
                        return false;
                    }
                }

                // Reached only on success, for both the create path and the update path.
                App.GetMainWindow().ShowSaveSuccessAnimation();
                return true;
            }
            finally
            {
                App.GetMainWindow().HideLoading();
            }
        }

        /// <summary>
        /// Must run after ViewModelInitializer. Both listeners write IsDataDirty, so whichever
        /// event fires last decides its value.
        /// </summary>
        public void SetEventListeners()
        {
            ReportMailNewsPageModel reportMailNewsDetailsViewModel = _reportMailNewsPageModel;
            ObservableReportMailNews reportMailNews = reportMailNewsDetailsViewModel.ReportMailNews;

            reportMailNewsDetailsViewModel.ReportMailNewsIncludedMallsSectionModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "IsCollectionChanged")
                {
                    IsDataDirty = reportMailNewsDetailsViewModel.ReportMailNewsIncludedMallsSectionModel.IsCollectionChanged;
                }
            };

            reportMailNews.PropertyChanged += (s, e) =>
            {
                switch (e.PropertyName)
                {
                    case "IsChanged":
                        IsDataDirty = reportMailNews.IsChanged;
                        break;
                    case "Name":
                        // Only an existing record's tab title follows its name, in upper case and
                        // queued on the dispatcher; the new tab keeps its bracketed title.
                        if (SheetId != Constants.ReportMailNewsNewTabIdentifier)
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                SheetName = reportMailNews.Name?.ToUpper();
                            }));
                            break;
                        }

                        break;
                }
            };
        }

        /// <summary>
        /// The page model is created first so every path can set DataContext. A new record returns
        /// at once with the mall lists unset. An existing record is fetched again, and then all
        /// malls and the record's included malls are loaded through Function.Waiter, one list view
        /// each. NotFound counts as an empty list; any other failure sets DataContext without
        /// filling the lists.
        /// </summary>
        public async Task ViewModelInitializer(ObservableReportMailNews reportMailNews)
        {
            _reportMailNewsPageModel = new ReportMailNewsPageModel()
            {
                ReportMailNews = reportMailNews,
                ReportMailNewsIncludedMallsSectionModel = new ReportMailNewsIncludedMallsSectionModel(reportMailNews)
            };

            if (SheetId == Constants.ReportMailNewsNewTabIdentifier)
            {
                DataContext = _reportMailNewsPageModel;
                return;
            }

            ApiResult<Models.ReportMailNews> result = await ApolloServiceProxy.ReportMailNews.Get(reportMailNews.Id);
            if (result.IsSuccessStatusCode)
            {
                reportMailNews = new ObservableReportMailNews(result.Result);
            }

            ApiResult<IEnumerable<Models.Mall>> mallListResult =
                await Function.Waiter<ApiResult<IEnumerable<Models.Mall>>>(ApolloServiceProxy.Mall.GetList, IncludedMallsPage.NotIncludingListView);

            ApiResult<IEnumerable<Models.ReportMailNewsIncludedMall>>
                includedMallListResult =
                await Function.Waiter<ApiResult<IEnumerable<Models.ReportMailNewsIncludedMall>>>(() =>
                                                                                              ApolloServiceProxy.ReportMailNewsIncludedMall
                                                                                                  .GetList(reportMailNews.Id),
                                                                                          IncludedMallsPage.IncludingListView);

            if ((!mallListResult.IsSuccessStatusCode && mallListResult.StatusCode != HttpStatusCode.NotFound) ||
                (!includedMallListResult.IsSuccessStatusCode &&
                 includedMallListResult.StatusCode != HttpStatusCode.NotFound))
            {
                DataContext = _reportMailNewsPageModel;
                return;
            }

            // A null result, as from NotFound, gives an empty list. Included entries are new malls
            // that hold only the Code taken from MallCode.
            List<ObservableMall> malls = mallListResult.Result?.Select(x => new ObservableMall(x)).ToList() ??
                                         new List<ObservableMall>();
            List<ObservableMall> includedMalls = includedMallListResult.Result?.Select(x => new ObservableMall(new Models.Mall() { Code = x.MallCode})).OrderBy(o => o.Code).ToList() ??
                                                 new List<ObservableMall>();

            // Keeps each mall whose Code is absent from the included codes, sorted by code: all A,
            // B, C with B included leaves A and C on the left and B on the right.
            var notIncludedMalls = malls.Where(x => includedMalls.All(y => x.Code != y.Code)).OrderBy(o => o.Code).ToList();

            _reportMailNewsPageModel.ReportMailNewsIncludedMallsSectionModel.NotIncludingMalls =
                new ObservableCollection<ObservableMall>(notIncludedMalls);
            // The snapshots keep the loaded state. The ObservableCollection constructor copies the
            // items, so later moves leave the snapshots as loaded, and the cancel path in
            // CheckIsChangeData rebuilds both lists from them.
            _reportMailNewsPageModel.ReportMailNewsIncludedMallsSectionModel.UpToDateNotIncludedMalls = notIncludedMalls;

            _reportMailNewsPageModel.ReportMailNewsIncludedMallsSectionModel.IncludingMalls =
                new ObservableCollection<ObservableMall>(includedMalls);
            _reportMailNewsPageModel.ReportMailNewsIncludedMallsSectionModel.UpToDateIncludedMalls = includedMalls;
            // Set after the lists are filled, so bindings first see populated collections.
            DataContext = _reportMailNewsPageModel;
        }

        #region Navigation

        public TreeViewItem ActiveTreeViewItem { get; set; }

        /// <summary>
        /// The tree view's selected item is passed on, or null when it is not a TreeViewItem.
        /// </summary>
        private void MouseLeftButtonUpNavigation(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is TreeView treeView))
            {
                return;
            }

            SetNavigation(treeView.SelectedItem as TreeViewItem);
        }

        /// <summary>
        /// If any changes were made and not saved, shows a user alert.
        /// </summary>
        /// <returns>If changes were made returns true, otherwise returns false.</returns>
        public bool CheckIsChangeData(TreeViewItem treeViewItem)
        {
            // Only the pane currently shown is checked: record changes on the details pane, list
            // changes on the included-malls pane.
            bool changed = Equals(ActiveTreeViewItem, InformationNavigationItem)
                               ? _reportMailNewsPageModel?.ReportMailNews?.IsChanged ?? false
                               : false;

            bool changedIncludedMallsCollection = Equals(ActiveTreeViewItem, IncludedMallsNavigationItem)
                ? _reportMailNewsPageModel?.ReportMailNews != null && _reportMailNewsPageModel?.ReportMailNewsIncludedMallsSectionModel != null && _reportMailNewsPageModel?.ReportMailNewsIncludedMallsSectionModel.IsCollectionChanged == true
                : false;

            if (!changed && !changedIncludedMallsCollection)
            {
                return false;
            }

            // Returning true after the alert stops the pending navigation in SetNavigation
            // whatever the user picks, so the user must click the link again to switch. Cancel on
            // the malls pane reverts the lists; on the details pane it leaves the record edits in
            // place.
            AlertManager.ShowAlert(code: AlertManager.AlertType.Question, headerText: Globalization.Translate("HaveUnsavedChanges"),
                                   details: Globalization.Translate("SaveChanges"),
                                   negativeActionName: Globalization.Translate("Cancel"),
                                   positiveActionName: Globalization.Translate("Save"),
                                   negativeAction: alert =>
                                   {
                                       if (Equals(ActiveTreeViewItem, IncludedMallsNavigationItem))
                                       {
                                           ReportMailNewsIncludedMallsSectionModel reportMailNewsIncludedMallsSectionModel =
                                               _reportMailNewsPageModel.ReportMailNewsIncludedMallsSectionModel;

                                           // Fresh collections are built from the snapshots. The
                                           // flag is reset after both assignments, so the restored
                                           // state reads as unchanged.
                                           reportMailNewsIncludedMallsSectionModel.NotIncludingMalls = new ObservableCollection<ObservableMall>(reportMailNewsIncludedMallsSectionModel.UpToDateNotIncludedMalls);
                                           reportMailNewsIncludedMallsSectionModel.IncludingMalls = new ObservableCollection<ObservableMall>(reportMailNewsIncludedMallsSectionModel.UpToDateIncludedMalls);
                                           reportMailNewsIncludedMallsSectionModel.IsCollectionChanged = false;
                                       }
                                   },
                                   positiveAction: alert =>
                                   {
                                       // Saves with an empty success action; the pane does not
                                       // switch after saving.
                                       Save(() =>
                                       {
                                       });
                                   });
            return true;
        }

        /// <summary>
        /// The active item defaults to the details pane. Clicking the active item does nothing, and
        /// pending changes stop the switch. The included-malls pane opens only when the record has
        /// a non-empty name; any other item leaves the active pane as it is.
        /// </summary>
        public void SetNavigation(TreeViewItem treeViewItem)
        {
            ActiveTreeViewItem ??= InformationNavigationItem;

            if (Equals(treeViewItem, ActiveTreeViewItem))
            {
                return;
            }

            if (CheckIsChangeData(treeViewItem))
            {
                return;
            }

            if (Equals(treeViewItem, InformationNavigationItem))
            {
                ActiveTreeViewItem = ToVisible(DetailsPane, InformationPage, treeViewItem);
            }
            else if (Equals(treeViewItem, IncludedMallsNavigationItem) && !string.IsNullOrEmpty(_reportMailNewsPageModel.ReportMailNews.Name))
            {
                ActiveTreeViewItem = ToVisible(DetailsPane, IncludedMallsPage, treeViewItem);
            }
        }

        /// <summary>
        /// Only the included-malls link is toggled; the details pane stays reachable.
        /// </summary>
        public void ChangeNavigationLinksActiveness(bool isActive)
        {
            SetControlStatus(IncludedMallsNavigationItem, isActive);
        }

        #endregion
    }
}
