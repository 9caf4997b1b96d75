/*
 * Backs a two-list picker: NotIncludingMalls on the left and IncludingMalls on the right. Commands
 * move either the selected mall or a whole list from one side to the other. The search properties
 * set filters on each collection's default view, and the move-whole-list commands stay disabled
 * while the search box for their source side has text. Any change to IncludingMalls sets
 * IsCollectionChanged, which the sheet watches for dirty tracking and resets on cancel, using the
 * UpToDate snapshot lists to restore the loaded state.
 */
using Apollo.Helpers;
using Apollo.Observables;
using Models;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace Apollo.Windows.Main.Screens.ReportMailNews.Sheets.Sections
{
    public class ReportMailNewsIncludedMallsSectionModel : Observable
    {
        private ObservableMall _selectedLeft;
        private ObservableMall _selectedRight;
        private ObservableCollection<ObservableMall> _includingMalls;
        private ObservableCollection<ObservableMall> _notIncludingMalls;
        private bool _isCollectionChanged;
        private string _searchNotIncludeMailMallsSearchBox;
        private string _searchIncludeMailMallsSearchBox;
        private ICollectionView _reportNotIncludeMailMallsFilter;
        private ICollectionView _reportIncludeMailMallsFilter;

        /// <summary>
        /// The commands are created once and read the collections through the properties when they
        /// run, so collections replaced later by the sheet are still the ones used.
        /// </summary>
        public ReportMailNewsIncludedMallsSectionModel(ObservableReportMailNews observableReportMailNews)
        {
            ReportMailNews = observableReportMailNews;
            // Removes the mall from the left and adds it to the right; the can-execute check only
            // requires a non-null mall.
            MoveSelectedToRight = new RelayCommand<ObservableMall>((ObservableMall item) =>
            {
                if (item != null)
                {
                    NotIncludingMalls.Remove(item);
                    IncludingMalls.Add(item);
                }
            }, mall => mall != null);
            MoveSelectedToLeft = new RelayCommand<ObservableMall>((ObservableMall item) =>
            {
                if (item != null)
                {
                    IncludingMalls.Remove(item);
                    NotIncludingMalls.Add(item);
                }
            }, mall => mall != null);
            // Copies every item into the right list, then clears the passed list after the loop,
            // since clearing inside the foreach would change it during enumeration. It is enabled
            // only for a non-empty list while the left search box is blank.
            MoveToRight = new RelayCommand<System.Collections.Generic.IList<ObservableMall>>((list) =>
            {
                foreach (ObservableMall item in list)
                {
                    IncludingMalls.Add(item);
                }
                list.Clear();
            }, list => (list != null) && list.Any() && string.IsNullOrWhiteSpace(SearchNotIncludedMallsFilterBoxText));
            // Mirror of MoveToRight into the left list; it is enabled only while the right search
            // box is blank.
            MoveToLeft = new RelayCommand<System.Collections.Generic.IList<ObservableMall>>((list) =>
            {
                foreach (ObservableMall item in list)
                {
                    NotIncludingMalls.Add(item);
                }
                list.Clear();
            }, list => (list != null) && list.Any() && string.IsNullOrWhiteSpace(SearchIncludeMailMallsSearchBox));
        }

        public ObservableReportMailNews ReportMailNews { get; set; }
        public ICommand MoveSelectedToLeft { get; set; }
        public ICommand MoveSelectedToRight { get; set; }
        public ICommand MoveToLeft { get; set; }
        public ICommand MoveToRight { get; set; }

        /// <summary>
        /// The filter keeps malls whose Code contains the text, ignoring case under the current
        /// culture: "ab" matches "XABY". An empty string gives IndexOf 0, so every mall passes.
        /// </summary>
        public string SearchNotIncludedMallsFilterBoxText
        {
            get => _searchNotIncludeMailMallsSearchBox;
            set
            {
                _searchNotIncludeMailMallsSearchBox = value;
                // The default view is fetched again on each set, so the filter lands on whatever
                // collection NotIncludingMalls holds at that moment.
                _reportNotIncludeMailMallsFilter = CollectionViewSource.GetDefaultView(NotIncludingMalls);

                if (_reportNotIncludeMailMallsFilter != null)
                {
                    _reportNotIncludeMailMallsFilter.Filter = _reportNotIncludeMailMallsFilter.Filter += o => ((ObservableMall)o).Code.IndexOf(value, System.StringComparison.CurrentCultureIgnoreCase) > -1;
                }

                OnPropertyChanged(nameof(SearchNotIncludedMallsFilterBoxText));
            }
        }

        /// <summary>
        /// Same filtering as the left search, applied to the default view of IncludingMalls.
        /// </summary>
        public string SearchIncludeMailMallsSearchBox
        {
            get => _searchIncludeMailMallsSearchBox;
            set
            {
                _searchIncludeMailMallsSearchBox = value;
                _reportIncludeMailMallsFilter = CollectionViewSource.GetDefaultView(IncludingMalls);
                
                if (_reportIncludeMailMallsFilter != null)
                {
                    _reportIncludeMailMallsFilter.Filter = _reportIncludeMailMallsFilter.Filter += o => ((ObservableMall)o).Code.IndexOf(value, System.StringComparison.CurrentCultureIgnoreCase) > -1;
                }

                OnPropertyChanged(nameof(SearchIncludeMailMallsSearchBox));
            }
        }

        public ObservableMall SelectedLeft
        {
            get => _selectedLeft;
            set
            {
                _selectedLeft = value;
                OnPropertyChanged("SelectedLeft");
            }
        }

        public ObservableMall SelectedRight
        {
            get => _selectedRight;
            set
            {
                _selectedRight = value;
                OnPropertyChanged("SelectedRight");
            }
        }

        /// <summary>
        /// Replacing this collection raises a change notification but leaves IsCollectionChanged
        /// untouched, unlike IncludingMalls.
        /// </summary>
        public ObservableCollection<ObservableMall> NotIncludingMalls
        {
            get => _notIncludingMalls;
            set
            {
                _notIncludingMalls = value;
                OnPropertyChanged("NotIncludingMalls");
            }
        }

        public System.Collections.Generic.List<ObservableMall> UpToDateNotIncludedMalls { get; set; }

        public ObservableCollection<ObservableMall> IncludingMalls
        {
            get => _includingMalls;
            set
            {
                _includingMalls = value;
                // The handler is attached to the newly assigned collection, so any later add,
                // remove or clear sets IsCollectionChanged; the assignment itself does not set it.
                this.IncludingMalls.CollectionChanged += (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args) => this.IsCollectionChanged = true;
                OnPropertyChanged("IncludingMalls");
            }
        }

        public System.Collections.Generic.List<ObservableMall> UpToDateIncludedMalls { get; set; }

        /// <summary>
        /// Notifies on every set, even with an equal value; the sheet's listener copies the value
        /// into its dirty flag.
        /// </summary>
        public bool IsCollectionChanged
        {
            get => _isCollectionChanged;
            set
            {
                _isCollectionChanged = value;
                OnPropertyChanged("IsCollectionChanged");
            }
        }
    }
}
