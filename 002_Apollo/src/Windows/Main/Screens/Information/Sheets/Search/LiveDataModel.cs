/*
 * Bindable state for a report view: a daily summary keyed by string, six ranked "top" lists,
 * campaign summaries, a selected entry, an all-times flag and the selected tab name. Each property
 * has a backing field and a setter that stores the value and then calls OnPropertyChanged. There
 * is no equality check, so even reassigning the same value notifies. Nothing is loaded or computed
 * here; values arrive only through the setters.
 */
using Apollo.NavigationBases;
using Apollo.Observables;
using Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Search
{
    public class LiveDataModel : Observable
    {
        /// <summary>
        /// Values are typed object, so readers must know each entry's type and cast it.
        /// </summary>
        private Dictionary<string, object> _reportDailySummary;
        private ObservableCollection<ObservableReportTop> _topGenders;
        private ObservableCollection<ObservableReportTop> _topCounties;
        private ObservableCollection<ObservableReportTop> _topCities;
        private ObservableCollection<ObservableReportTop> _topAgeGroups;
        private ObservableCollection<ObservableReportTop> _topActivePassiveMembers;
        private ObservableCollection<ObservableReportTop> _topMemberTypes;
        private ObservableReportTop _selectedItem;
        private bool _allTimes;
        private ObservableCollection<ObservableReportCampaignSummary> _campaignSummaries;
        private string _selectedTabName;

        public string SelectedTabName
        {
            get { return _selectedTabName; }
            set { _selectedTabName = value; OnPropertyChanged(); }
        }

        public bool AllTimes
        {
            get { return _allTimes; }
            set { _allTimes = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Shares its item type with all six top lists; nothing in this class ties the selection to
        /// one of them or checks that it belongs to any.
        /// </summary>
        public ObservableReportTop SelectedItem
        {
            get { return _selectedItem; }
            set { _selectedItem = value; OnPropertyChanged(); }
        }
        public Dictionary<string, object> ReportDailySummary
        {
            get { return _reportDailySummary; }
            set { _reportDailySummary = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Assigning a new collection raises OnPropertyChanged. Adding or removing items in the
        /// current one raises only ObservableCollection's own CollectionChanged, not this
        /// property's notification. The same holds for the other collection properties below.
        /// </summary>
        public ObservableCollection<ObservableReportTop> TopGenders
        {
            get { return _topGenders; }
            set { _topGenders = value; OnPropertyChanged(); }
        }

        public ObservableCollection<ObservableReportTop> TopCounties
        {
            get { return _topCounties; }
            set { _topCounties = value; OnPropertyChanged(); }
        }

        public ObservableCollection<ObservableReportTop> TopCities
        {
            get { return _topCities; }
            set { _topCities = value; OnPropertyChanged(); }
        }
        public ObservableCollection<ObservableReportTop> TopAgeGroups
        {
            get { return _topAgeGroups; }
            set { _topAgeGroups = value; OnPropertyChanged(); }
        }

        public ObservableCollection<ObservableReportTop> TopActivePassiveMembers
        {
            get { return _topActivePassiveMembers; }
            set { _topActivePassiveMembers = value; OnPropertyChanged(); }
        }

        public ObservableCollection<ObservableReportTop> TopMemberTypes
        {
            get { return _topMemberTypes; }
            set { _topMemberTypes = value; OnPropertyChanged(); }
        }

        public ObservableCollection<ObservableReportCampaignSummary> CampaignSummaries
        {
            get { return _campaignSummaries; }
            set { _campaignSummaries = value; OnPropertyChanged(); }
        }
    }
}
