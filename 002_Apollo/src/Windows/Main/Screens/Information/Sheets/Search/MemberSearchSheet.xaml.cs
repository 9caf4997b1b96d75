/*
 * Drives a member search screen whose text box feeds a model. Each change to the model's search
 * string calls the member search service, ranks the results by how the text matches names, and
 * preselects the first hit. Pressing Enter opens the selected member, opens a phone-number lookup
 * when the text matches the mall's card pattern, or starts a new member when the box is empty. A
 * queue of pending-search markers is shared between the change handler and the Enter handler, so
 * Enter can wait for a running search to finish. The screen also shows today's summary report,
 * which is reloaded when the sheet gains focus and on a 15-minute timer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Information.Sheets.Member;
using ApolloServiceProxy;
using LocalizationService;
using Models;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Search
{
  /// <summary>
  /// Interaction logic for MemberSearchSheet.xaml
  /// </summary>
  public partial class MemberSearchSheet : Sheet, ISavable
  {
    #region Public Constructors

    public MemberSearchSheet()
    {
      // The sheet is not closable and uses the fixed search tab identifier, so navigation can
      // always find it by that id.
      SheetName = Globalization.Translate("CustomerSearch");
      SheetId = Constants.SearchTabIdentifier;
      IsClosable = false;
      InitializeComponent();
      // The model must exist before its PropertyChanged handler is attached and before it becomes
      // the binding source.
      _memberSearchModel = new MemberSearchModel();
      this.DataContext = _memberSearchModel;

      _memberSearchModel.PropertyChanged += OnMemberSearchModelPropertyChanged;

      Loaded += (s, e) => { SearchBox.Focus(); };
      IsVisibleChanged += (s, e) =>
      {
        if (this.Visibility == Visibility.Visible)
        {
          // Clearing the text and focusing at Render priority runs after the visibility change is
          // laid out, so each return to the sheet starts with an empty, focused search box.
          this.Dispatcher.BeginInvoke(new Action(() =>
          {
            _memberSearchModel.MemberSearchString = "";
            SearchBox.Focus();
          }), DispatcherPriority.Render);
        }
      };
      // The timer is not stopped anywhere here. Every 15 minutes it calls LiveDataTick, which
      // skips the reload unless this sheet is the active one.
      var dispatcherTimer = new DispatcherTimer(DispatcherPriority.Background, Dispatcher.CurrentDispatcher)
      {
        Interval = TimeSpan.FromMinutes(15)
      };
      dispatcherTimer.Tick += LiveDataTick;
      dispatcherTimer.Start();
      // Only cultures whose parent language tag is "tr" or "en" get the support and document
      // menus. For any other culture the training archive tab is removed instead.
      if (State.CurrentCultureInfo.Parent.IetfLanguageTag.Equals("tr") || State.CurrentCultureInfo.Parent.IetfLanguageTag.Equals("en"))
      {
        _memberSearchModel.CampaignSectionSupportMenu = new ObservableCollection<SupportCategory>
        {
          new SupportCategory(Globalization.Translate("MemberSaveAndUpdate"))
          {
            Subjects = new ObservableCollection<Subject>
            {
              new Subject("Support_HowToSaveMember_Question"),
              new Subject("Support_HowToAccessExistingMemberInformation_Question"),
              new Subject("Support_HowToUpdateExistingMemberInformation_Question")
            }
          },

          new SupportCategory(Globalization.Translate("ReceiptSaveAndRevoke"))
          {
            Subjects = new ObservableCollection<Subject>
            {
              new Subject("Support_HowIsTheReceiptSaved_Question"),
              new Subject("Support_HowToRevokeReceiptDuringCampaign_Question")
            }
          },

          new SupportCategory(Globalization.Translate("CouponPrintAndRevoke"))
          {
            Subjects = new ObservableCollection<Subject>
            {
              new Subject("Support_HowToGetCouponPrint_Question"),
              new Subject("Support_HowAreCampaignGainsSeen_Question"),
              new Subject("Support_HowToRevokeCoupon_Question"),
              new Subject("Support_WhatShouldDoIfForgetToRevokeCouponAfterTheReceiptRevoke_Question")
            }
          },

          new SupportCategory(Globalization.Translate("ApolloAppSetupAndCheck"))
          {
            Subjects = new ObservableCollection<Subject>
            {
              new Subject("Support_FromWhichLinkAreApolloInstallationFilesDownloaded_Question"),
              new Subject("Support_HowToInstallApollo_Question"),
              new Subject("Support_HowToConnectTheProxyServer_Question"),
              new Subject("Support_HowToCheckForAntivirusProgram_Question"),
              new Subject("Support_CheckWindowsAndFrameworkVersion_Question"),
              new Subject("Support_HowToDownloadRemoteConnectionProgram_Question")
            }
          },

          new SupportCategory(Globalization.Translate("PrinterSetupAndCheck"))
          {
            Subjects = new ObservableCollection<Subject>
            {
              new Subject("Support_HowToGetWinrarAndWinzipToDownloadPrinterDriverFile_Question"),
              new Subject("Support_HowToDownloadPrinterDriverFiles_Question"),
              new Subject("Support_HowToSetupThePrinter_Question"),
              new Subject("Support_HowToGetTestPrintFromThePrinter_Question")
            }
          }
        };

        _memberSearchModel.CampaignSectionSupportDocMenu = new ObservableCollection<SupportCategory>
        {
          new SupportCategory(Globalization.Translate("Documents"))
          {
            Subjects = new ObservableCollection<Subject>
            {
              new Subject(Globalization.Translate("ExampleOfCampaignDefinition"))
            }
          }
        };
      }
      else
      {
        TabView.Tabs.Remove(TrainingArchiveTab);
      }
    }

    private void LiveDataTick(object sender, EventArgs e)
    {
      // A reload while another sheet is in front would do network work nobody sees, so the tick
      // returns early.
      if (NavigationManager.GetActiveSheet().SheetId != this.SheetId)
      {
        return;
      }

      LiveDataLoader();
    }

    #endregion Public Constructors

    #region Public Properties

    public string IconText
    {
      // The getter always returns the add-new-member button text, and the empty setter ignores any
      // assigned value.
      get => PublicBase.ActionButtonTextAddNewMember;
      set { }
    }

    #endregion Public Properties

    #region Public Methods

    public void OnSaveClick()
    {
      ShowNewMemberTab();
    }

    public void ShowNewMemberTab()
    {
      // A new member form cannot be built without the mall's field settings, so the method shows
      // an error alert and opens nothing.
      if (State.CurrentMallInfo.FieldSetting == null)
      {
        AlertManager.ShowAlert(253, Globalization.Translate("Error"), Globalization.Translate("MemberViewFieldSettingError"), Globalization.Translate("Close"), x => x.Close());

        return;
      }

      // If a new member sheet is already open, it is brought to the front instead of creating a
      // second one.
      var sheet = NavigationManager.GetSheet(Constants.MemberNewTabIdentifier);
      if (sheet != null)
      {
        NavigationManager.SetActiveSheet(sheet);
      }
      else
      {
        NavigationManager.SetActiveSheet<MemberSheet>(new MemberSheet());
      }
    }

    #endregion Public Methods

    #region Private Methods

    private void GridSearchResultsOnPreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
      _memberSearchModel.OpenSelectedItemInNewTab();
      // Marking the event handled stops the grid from processing the same mouse-up after the
      // selected item has been opened.
      e.Handled = true;
    }

    /// <summary>
    /// Member search text kutusuna arama yapıldığında model sınıfına bildirir.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void OnMemberSearchModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // One pending marker is removed on every model change. A marker is added again just before a
      // search starts and removed when its results are applied, so the queue is empty when no
      // search is in flight.
      if (_isLoading!=null) _isLoading.TryDequeue(out _);
      if (!(sender is MemberSearchModel model))
      {
        return;
      }

      if (e.PropertyName != "MemberSearchString")
      {
        return;
      }

      this.RetryPanel.Visibility = Visibility.Hidden;
      var searchKeyWord = model.MemberSearchString;
      // Text that starts with "ş" (after lowercasing) and ends with ":" is never sent to the name
      // search. This also matches the default card pattern checked on Enter.
      if (searchKeyWord.ToLower(CultureInfo.CurrentCulture).StartsWith("ş") && searchKeyWord.EndsWith(":"))
      {
        return;
      }

      _isLoading?.Enqueue(true);

      if (string.IsNullOrWhiteSpace(model.MemberSearchString))
      {
        model.SearchResults = null;

        return;
      }

      // The trimmed text is sent with 20. A NotFound status counts as an empty result rather than
      // a failure, so only other errors show the retry panel.
      var result = await Function.Waiter(() => ApolloServiceProxy.Member.Search(model.MemberSearchString.Trim(), 20), GridSearchResults);
      var data = Enumerable.Empty<ObservableMember>();
      if (!result.IsSuccessStatusCode && result.StatusCode != System.Net.HttpStatusCode.NotFound)
      {
        this.RetryPanel.Visibility = Visibility.Visible;
      }
      else if(result.Result != null)
      {
        data = result.Result.Select(x => new ObservableMember(x)).ToList();
      }
      
      // If the text changed while awaiting, these results belong to an older query and are
      // dropped. The newer change runs its own search.
      if (searchKeyWord != model.MemberSearchString)
      {
        return;
      }

      var members = data as ObservableMember[] ?? data.ToArray();
      // Members are sorted by four false-before-true keys. Names starting with the text come
      // first, then surnames starting with it, then names containing it, then surnames containing
      // it. For example, searching "ay" puts "Ayla Demir" before "Deniz Ayan", and that before
      // "Kaya Tan".
      model.SearchResults =
        members.OrderBy(x => x.Name?.StartsWith(searchKeyWord, StringComparison.CurrentCultureIgnoreCase) != true)
          .ThenBy(x => x.Surname?.StartsWith(searchKeyWord, StringComparison.CurrentCultureIgnoreCase) != true)
          .ThenBy(x => x.Name?.IndexOf(searchKeyWord, StringComparison.CurrentCultureIgnoreCase) == -1)
          .ThenBy(x => x.Surname?.IndexOf(searchKeyWord, StringComparison.CurrentCultureIgnoreCase) == -1).ToList();

      if (model.SearchResults.Any())
      {
        // The first ranked member is selected in both the model and the grid, so pressing Enter
        // right away opens the best match.
        model.SelectedMember = model.SearchResults.FirstOrDefault();
        GridSearchResults.SelectedIndex = 0;
      }

      if (_isLoading != null) _isLoading.TryDequeue(out _);
    }

    private async void SearchBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
    {
      if (!(sender is TextBox textBox))
      {
        return;
      }

      if (e.Key == Key.Enter) //Key.Enter
      {
        var textBoxText = textBox.Text.Trim();
        // An empty box on Enter is a shortcut for creating a new member.
        if (string.IsNullOrWhiteSpace(textBoxText))
        {
          ShowNewMemberTab();
        }
        else if (new Regex(State.CurrentMallInfo.CardRegexExpression ?? "ş.*:", RegexOptions.IgnoreCase).Match(textBoxText).Success)
        {
          // Only the first run of digits is kept. For example, "ş0555123:" becomes "0555123".
          textBoxText = Regex.Match(textBoxText, "[\\d]+", RegexOptions.IgnoreCase).Value;
          _memberSearchModel.SearchStringLength = textBoxText.Length;

          var mobilePhoneSearchResult = await Function.Waiter(() => ApolloServiceProxy.Member.GetByMobilePhone(textBoxText), GridSearchResults);
          if (mobilePhoneSearchResult.IsSuccessStatusCode)
          {
            // The found member is set as the selection only long enough to open its tab, then
            // cleared. The box is emptied only on success, and on failure it keeps the digits.
            _memberSearchModel.SelectedMember = new ObservableMember(mobilePhoneSearchResult.Result);
            _memberSearchModel.OpenSelectedItemInNewTab();
            _memberSearchModel.SelectedMember = null;
            textBox.Text = string.Empty;
          }
          else
          {
            textBox.Text = textBoxText;
          }
        }
        else
        {
          // The wait runs on a worker thread and polls every 100 ms until no search is pending.
          // This way the member opened next comes from the finished search, not from stale
          // results.
          await Task.Run(() =>
          {
            while (!_isLoading.IsEmpty)
            {
              Thread.Sleep(100);
            }
          });
          // ReSharper disable once PossibleNullReferenceException
          _memberSearchModel.OpenSelectedItemInNewTab();
          textBox.Text = string.Empty;
        }
      }
      else if (e.Key == Key.Up || e.Key == Key.Down)
      {
        // Arrow keys have nothing to move through without results, so they do nothing.
        if (_memberSearchModel.SearchResults == null || !_memberSearchModel.SearchResults.Any())
        {
          return;
        }
        var index = GridSearchResults.SelectedIndex;
        
        switch (e.Key) {
            case Key.Up:
                index--;
                break;
            case Key.Down:
                index++;
                break;
        }
        
        var itemCount = _memberSearchModel.SearchResults.Count;
        // Selection wraps around. With 3 results, Down from index 2 gives 3, which becomes 0. Up
        // from index 0 gives -1, which becomes 2.
        if (index < 0) {
            index = itemCount - 1;
        } else if (index >= itemCount) {
            index = 0;
        }
        
        GridSearchResults.SelectedIndex = index;
      }
    }

    /// <summary>
    /// Holds one marker per running search. Only emptiness is read, so the stored values do not
    /// matter.
    /// </summary>
    private readonly ConcurrentQueue<bool> _isLoading = new ConcurrentQueue<bool>();

    private readonly MemberSearchModel _memberSearchModel;
    /// <summary>
    /// Focusing the sheet, or the screen containing it, refreshes today's live data.
    /// </summary>
    public override void OnFocusSheet()
    {
      LiveDataLoader();
    }

    public override void OnFocusScreen(bool isFirstActivation)
    {
      OnFocusSheet();
    }
    private async void LiveDataLoader()
    {
      var dailySummaryResult = await Function.Waiter(() => Report.DailySummaryReport(DateTime.Today, DateTime.Today));
      // A failed report call falls back to a default summary, so the panel still lists each field.
      // A successful but empty list gives null, which leaves the summary empty.
      var result = dailySummaryResult.IsSuccessStatusCode
        ? dailySummaryResult.Result.FirstOrDefault()
        : new ReportDailySummary();

      _memberSearchModel.LiveDataModel = new LiveDataModel
      {
        ReportDailySummary = new Dictionary<string, object>(),
        AllTimes = _memberSearchModel.LiveDataModel?.AllTimes ?? false
      };

      var dailySummaryDic = new Dictionary<string, object>();

      #region ReportDailySummary

      // Every public property except Date becomes one entry. "NumberOfMembers" is renamed to
      // "NumberOfMembersWithCoupon" before translation, and the raw property name is used when
      // translation returns null.
      foreach (var prop in result?.GetType().GetProperties().Where(x=>x.Name!="Date").ToList() ?? new List<PropertyInfo>())
      {
        dailySummaryDic.Add(Globalization.Translate(prop.Name.Replace("NumberOfMembers", "NumberOfMembersWithCoupon"))??prop.Name , prop.GetValue(result));
      }

      #endregion

      _memberSearchModel.LiveDataModel.ReportDailySummary = dailySummaryDic;

      // Removing before adding keeps this handler attached at most once to the current live data
      // model.
      _memberSearchModel.LiveDataModel.PropertyChanged -= LiveDataModel_PropertyChanged;
      _memberSearchModel.LiveDataModel.PropertyChanged += LiveDataModel_PropertyChanged;
    }

    private async void LiveDataModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(LiveDataModel.SelectedTabName))
      {
        // The campaign summary is loaded only when the selected tab name equals the translated
        // "Campaigns" label. A failed call yields an empty collection.
        if (_memberSearchModel.LiveDataModel.SelectedTabName == Globalization.Translate("Campaigns"))
        {
          var resultReportCampaignSummary = await Function.Waiter(() =>
            Report.CampaignSummaryReport(DateTime.Today, DateTime.Today), CampaignSummariesItemsControl);
          _memberSearchModel.LiveDataModel.CampaignSummaries = resultReportCampaignSummary.IsSuccessStatusCode
            ? new ObservableCollection<ObservableReportCampaignSummary>(resultReportCampaignSummary.Result
              .Select(x => new ObservableReportCampaignSummary(x)))
            : new ObservableCollection<ObservableReportCampaignSummary>();
        }
      }
    }

    private void RetrySearch(object sender, RoutedEventArgs e)
    {
      if (!(this.DataContext is MemberSearchModel model) || model.MemberSearchString == null)
      {
        return;
      }

      // The text is cleared first and the original is restored at ApplicationIdle. This way the
      // model sees two changes and the search runs again with the same text.
      var before = model.MemberSearchString;
      model.MemberSearchString = "";
      this.Dispatcher.BeginInvoke(new Action(() =>
      {
        model.MemberSearchString = before;
      }), DispatcherPriority.ApplicationIdle);
    }

    private void CampaignDefinitionExample_OnMouseUp(object sender, MouseButtonEventArgs e)
    {
      // Opens the campaign definition example through the shell with the "open" verb, so the
      // system's default handler for the file is used.
      Process.Start(
        new ProcessStartInfo("https://downloads.example/destek/Kampanya-Tanimlama-Formu.xlsx")
        {
          UseShellExecute = true,
          Verb = "open"
        });
    }

    #endregion Private Methods

    private void TreeViewItemOnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      var tree = sender as TreeViewItem;
      if (tree != null)
      {   
        // Clicking an item with children toggles whether it is expanded. A leaf marks the event
        // handled so it does not bubble up to enclosing tree items.
        if (tree.Items.Count > 0)
        {
          tree.IsExpanded = !tree.IsExpanded;
        }
        else
        {
          e.Handled = true;
        }
      }
      
    }
  }
}
