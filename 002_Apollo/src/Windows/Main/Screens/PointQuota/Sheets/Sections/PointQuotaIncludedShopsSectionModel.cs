/*
 * Backs a two-list picker that moves shops between a not-including list and an including list of a
 * point quota, with a text search over both. The constructor sets the titles, brushes and search
 * visibility from the transaction type and the quota's included flag, then builds four relay
 * commands that move one shop or a whole list across. Setting SearchString filters both lists.
 * While a search is active, the full contents are held in the saved collections and merged back
 * when the text becomes blank. Edits inside the current IncludingShops collection raise
 * IsCollectionChanged.
 */
using Apollo.Helpers;
using Apollo.Observables;
using Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using LocalizationService;

namespace Apollo.Windows.Main.Screens.PointQuota.Sheets.Sections
{
    public class PointQuotaIncludedShopsSectionModel : Observable
    {
        private ObservableShop _selectedLeft;
        private ObservableShop _selectedRight;
        private ObservableCollection<ObservableShop> _includingShops;
        private ObservableCollection<ObservableShop> _notIncludingShops;
        private string _includedPointQuotaLeftTitle;
        private string _includedPointQuotaRightTitle;
        private bool _isCollectionChanged;

        /// <summary>
        /// Only for searching purpose
        /// </summary>
        private ObservableCollection<ObservableShop> _savedIncludingShops = new ObservableCollection<ObservableShop>();
        /// <summary>
        /// Not-including counterpart of the saved copy above; an empty saved collection is read as
        /// "no search active", which is how the search methods choose between a first filter and a
        /// later one.
        /// </summary>
        private ObservableCollection<ObservableShop> _savedNotIncludingShops = new ObservableCollection<ObservableShop>();
        private TransactionType _transactionType;
        private string _searchString;
        private bool _filterVisibility;
        private Brush _includedPointQuotaLeftBrushColor;
        private Brush _includedPointQuotaRightBrushColor;

        /// <summary>
        /// The quota must be non-null and Application.Current must exist. Neither shop list is
        /// created here, so both must be assigned before any command or search runs.
        /// </summary>
        public PointQuotaIncludedShopsSectionModel(ObservablePointQuota observablePointQuota, TransactionType transactionType)
        {
            PointQuota = observablePointQuota;
            TransactionType = transactionType;

            // Defaults are the not-included brush on the left and the included brush on the right;
            // the branches where selected items are included swap both.
            IncludedPointQuotaLeftBrushColor = Application.Current.Resources["NotIncludedColorBrush"] as Brush;
            IncludedPointQuotaRightBrushColor = Application.Current.Resources["IncludedColorBrush"] as Brush;

            // All reads AreSelectedShopsIncluded, uses shop titles and shows the filter; any other
            // type reads AreSelectedQrCodesIncluded, uses QR code titles and hides the filter.
            if (transactionType == TransactionType.All)
            {
                if (PointQuota.AreSelectedShopsIncluded)
                {
                    IncludedPointQuotaLeftTitle = "NotIncludingShops".Translate();
                    IncludedPointQuotaRightTitle = "IncludingShops".Translate();
                    IncludedPointQuotaLeftBrushColor = Application.Current.Resources["IncludedColorBrush"] as Brush;
                    IncludedPointQuotaRightBrushColor = Application.Current.Resources["NotIncludedColorBrush"] as Brush;
                    FilterVisibility = true;
                }
                else
                {
                    IncludedPointQuotaLeftTitle = "IncludingShops".Translate();
                    IncludedPointQuotaRightTitle = "NotIncludingShops".Translate();
                    FilterVisibility = true;
                }
            }
            else
            {
                if (PointQuota.AreSelectedQrCodesIncluded)
                {
                    IncludedPointQuotaLeftTitle = "NotIncludingQrCodes".Translate();
                    IncludedPointQuotaRightTitle = "IncludingQrCodes".Translate();
                    IncludedPointQuotaLeftBrushColor = Application.Current.Resources["IncludedColorBrush"] as Brush;
                    IncludedPointQuotaRightBrushColor = Application.Current.Resources["NotIncludedColorBrush"] as Brush;
                    FilterVisibility = false;
                }
                else
                {
                    IncludedPointQuotaLeftTitle = "IncludingQrCodes".Translate();
                    IncludedPointQuotaRightTitle = "NotIncludingQrCodes".Translate();
                    FilterVisibility = false;
                }
            }
            
            // The commands read the list properties when they run, so during a search they act on
            // the filtered collections; the saved copies still hold a moved shop until the search
            // methods exclude it by board name.
            MoveSelectedToRight = new RelayCommand<ObservableShop>(item =>
                {
                    if (item == null)
                    {
                        return;
                    }

                    // Add runs whether or not Remove found the item in the left list.
                    NotIncludingShops.Remove(item);
                    IncludingShops.Add(item);
                },
                shop => shop != null);

            MoveSelectedToLeft = new RelayCommand<ObservableShop>(item =>
                {
                    if (item == null)
                    {
                        return;
                    }

                    IncludingShops.Remove(item);
                    NotIncludingShops.Add(item);
                },
                shop => shop != null);

            // Every shop of the passed list is appended, then that list is cleared, so the
            // caller's list ends up empty; nothing is removed from NotIncludingShops here.
            // CanExecute is false for a null or empty list.
            MoveToRight = new RelayCommand<IList<ObservableShop>>(list =>
                {
                    foreach (var item in list)
                    {
                        IncludingShops.Add(item);
                    }

                    list.Clear();
                },
                list => list != null && list.Any());

            // Mirror of MoveToRight: shops go to NotIncludingShops, and nothing is removed from
            // IncludingShops.
            MoveToLeft = new RelayCommand<IList<ObservableShop>>(list =>
                {
                    foreach (var item in list)
                    {
                        NotIncludingShops.Add(item);
                    }

                    list.Clear();
                },
                list => list != null && list.Any());
        }

        /// <summary>
        /// The constructor sets this to true only for TransactionType.All.
        /// </summary>
        public bool FilterVisibility
        {
            get { return _filterVisibility; }
            set
            {
                _filterVisibility = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The property keeps the text as typed, but filtering uses a lower-cased copy against
        /// lower-cased board and sector names, so case is ignored.
        /// </summary>
        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;
                value = value.ToLower();
                SearchInIncludingShops(value);
                SearchInNotIncludedShops(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Example: shops "Beta" (sectors "North") and "Alpha" (sectors "Tango"), search "ta".
        /// "beta" contains "ta", so it is kept; "alpha" does not, but "tango" starts with "ta", so
        /// Alpha is kept too.
        /// </summary>
        private void SearchInIncludingShops(string val)
        {
            if (!string.IsNullOrWhiteSpace(val))
            {
                // First search: the saved copy takes the current collection instance itself, and
                // the visible list becomes a new filtered collection, so later edits to the
                // visible list do not reach the saved copy.
                if (!_savedIncludingShops.Any())
                {
                    _savedIncludingShops = _includingShops;
                    // Board names are matched anywhere, lower-cased; sector names only by prefix,
                    // also lower-cased.
                    IncludingShops = new ObservableCollection<ObservableShop>(_includingShops.Where(i => i.BoardName.ToLower().Contains(val) || (i.SectorNames != null && i.SectorNames.Any(x => x.ToLower().StartsWith(val)))));
                    return;
                }

                // Later filters merge the saved copy with the current visible list, so items moved
                // in while filtering are kept; Union drops duplicates by reference. Items now in
                // the other list are left out of the saved copy by lower-cased board name, so a
                // shop moved across while filtered does not come back on this side.
                _savedIncludingShops = new ObservableCollection<ObservableShop>(_savedIncludingShops.Union(_includingShops).Where(s => !_notIncludingShops.Select(n => n.BoardName.ToLower()).Contains(s.BoardName.ToLower())));
                IncludingShops = new ObservableCollection<ObservableShop>(_savedIncludingShops.Where(s => s.BoardName.ToLower().Contains(val) || (s.SectorNames != null && s.SectorNames.Any(x => x.ToLower().StartsWith(val)))));
            }
            else
            {
                // Blank text restores the list only if a search was active; otherwise the visible
                // list is left as it is.
                if (_savedIncludingShops.Any())
                {
                    // The visible list is built from the merged copy before Clear runs, so the
                    // Clear empties only the helper. That leaves the saved copy empty, which marks
                    // the search as ended.
                    _savedIncludingShops = new ObservableCollection<ObservableShop>(_savedIncludingShops.Union(_includingShops));
                    IncludingShops = new ObservableCollection<ObservableShop>(_savedIncludingShops.Where(s => !_notIncludingShops.Select(n => n.BoardName.ToLower()).Contains(s.BoardName?.ToLower())));
                    _savedIncludingShops.Clear();
                }
            }
        }

        /// <summary>
        /// Same flow as the including side, except that on later searches the saved copy is not
        /// pruned against the including list; moved shops stay in it and are only kept out of the
        /// visible result.
        /// </summary>
        private void SearchInNotIncludedShops(string val)
        {
            if (!string.IsNullOrWhiteSpace(val))
            {
                if (!_savedNotIncludingShops.Any())
                {
                    _savedNotIncludingShops = _notIncludingShops;
                    NotIncludingShops = new ObservableCollection<ObservableShop>(_notIncludingShops.Where(i => i.BoardName.ToLower().Contains(val) || (i.SectorNames != null && i.SectorNames.Any(x => x.ToLower().StartsWith(val)))));
                    return;
                }

                _savedNotIncludingShops = new ObservableCollection<ObservableShop>(_savedNotIncludingShops.Union(_notIncludingShops));
                // The visible result must match the text and have no board name, lower-cased,
                // equal to one now in the including list.
                NotIncludingShops = new ObservableCollection<ObservableShop>(_savedNotIncludingShops.Where(s => (s.BoardName.ToLower().Contains(val) || (s.SectorNames != null && s.SectorNames.Any(x => x.ToLower().StartsWith(val))))
                                                                                                            && !_includingShops.Select(n => n.BoardName.ToLower()).Contains(s.BoardName.ToLower())));
            }
            else
            {
                if (_savedNotIncludingShops.Any())
                {
                    _savedNotIncludingShops = new ObservableCollection<ObservableShop>(_savedNotIncludingShops.Union(_notIncludingShops));
                    // On restore, shops whose board name now appears in the including list are
                    // left out, so a shop moved across during the search stays on the other side.
                    NotIncludingShops = new ObservableCollection<ObservableShop>(_savedNotIncludingShops.Where(s => !_includingShops.Select(n => n.BoardName.ToLower()).Contains(s.BoardName?.ToLower())));
                    _savedNotIncludingShops.Clear();
                }
            }
        }

        public ObservablePointQuota PointQuota { get; set; }

        public ICommand MoveSelectedToLeft { get; set; }

        public ICommand MoveSelectedToRight { get; set; }

        public ICommand MoveToLeft { get; set; }

        public ICommand MoveToRight { get; set; }

        public TransactionType TransactionType
        {
            get => _transactionType;
            set
            {
                _transactionType = value;
                OnPropertyChanged();
            }
        }

        public ObservableShop SelectedLeft
        {
            get => _selectedLeft;
            set
            {
                _selectedLeft = value;
                OnPropertyChanged();
            }
        }

        public ObservableShop SelectedRight
        {
            get => _selectedRight;
            set
            {
                _selectedRight = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<ObservableShop> NotIncludingShops
        {
            get => _notIncludingShops;
            set
            {
                _notIncludingShops = value;
                OnPropertyChanged();
            }
        }

        public List<ObservableShop> UpToDateNotIncludedShops { get; set; }

        public ObservableCollection<ObservableShop> IncludingShops
        {
            get => _includingShops;
            set
            {
                _includingShops = value;
                // The handler is attached to each new collection. Replacing the collection, as a
                // search does, raises no CollectionChanged, so only adds or removes inside the
                // current collection set the flag. NotIncludingShops is not watched.
                IncludingShops.CollectionChanged += (sender, args) => { IsCollectionChanged = true; };
                OnPropertyChanged();
            }
        }

        public List<ObservableShop> UpToDateIncludedShops { get; set; }

        public bool IsCollectionChanged
        {
            get => _isCollectionChanged;
            set
            {
                _isCollectionChanged = value;
                OnPropertyChanged();
            }
        }

        public string IncludedPointQuotaLeftTitle
        {
            get => _includedPointQuotaLeftTitle;
            set
            {
                _includedPointQuotaLeftTitle = value;
                OnPropertyChanged();
            }
        }
        public string IncludedPointQuotaRightTitle
        {
            get => _includedPointQuotaRightTitle;
            set
            {
                _includedPointQuotaRightTitle = value;
                OnPropertyChanged();
            }
        }

        public Brush IncludedPointQuotaLeftBrushColor
        {
            get => _includedPointQuotaLeftBrushColor;
            set
            {
                _includedPointQuotaLeftBrushColor = value;
                OnPropertyChanged();
            }
        }

        public Brush IncludedPointQuotaRightBrushColor
        {
            get => _includedPointQuotaRightBrushColor;
            set
            {
                _includedPointQuotaRightBrushColor = value;
                OnPropertyChanged();
            }
        }
    }
}
