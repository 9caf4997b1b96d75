/*
 * View model for two side-by-side shop lists of a multiplier sheet: the commands that move shops
 * "to right" put them into IncludingShops, and those that move them "to left" put them into
 * NotIncludingShops. The constructor picks translated titles, brushes and filter visibility from
 * the transaction type and the multiplier's inclusion flag, then builds four commands that move
 * either one shop or a whole list between the two collections. Setting SearchString filters both
 * lists by board name or sector prefix. While a search runs, the full lists wait in snapshot
 * fields, and clearing the search merges them back. Changes to the current IncludingShops
 * collection raise IsCollectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Apollo.Helpers;
using Apollo.Observables;
using LocalizationService;
using Models;



namespace Apollo.Windows.Main.Screens.Multiplier.Sheets.Sections
{
    /// <summary>
    /// IncludingShops and NotIncludingShops start null and nothing in this class creates them, so a
    /// caller must assign both before any command or search runs.
    /// </summary>
    public class MultiplierIncludedShopsSectionModel : Observable
    {
        #region Fields

        private ObservableShop _selectedLeft;
        private ObservableShop _selectedRight;
        private ObservableCollection<ObservableShop> _includingShops;
        private ObservableCollection<ObservableShop> _notIncludingShops;
        private string _includedMultiplierLeftTitle;
        private string _includedMultiplierRightTitle;
        private bool _isCollectionChanged;
        private TransactionType _transactionType;

        /// <summary>
        /// Snapshots of the full lists while a search is active. An empty snapshot is read as "no
        /// search running", so they start as empty collections rather than null, which lets Any()
        /// be called on them.
        /// </summary>
        private ObservableCollection<ObservableShop> _savedIncludingShops = new ObservableCollection<ObservableShop>();
        private ObservableCollection<ObservableShop> _savedNotIncludingShops = new ObservableCollection<ObservableShop>();
        private string _searchString;
        private bool _filterVisibility;


        #endregion



        #region Constructor

        public MultiplierIncludedShopsSectionModel(ObservableMultiplier observableMultiplier, TransactionType transactionType)
        {

            Multiplier = observableMultiplier;
            TransactionType = transactionType;

            // Defaults put the not-included brush on the left and the included brush on the right.
            // The branches below swap them only when the multiplier's selected shops or QR codes
            // are included.
            IncludedMultiplierLeftColor = System.Windows.Application.Current.Resources["NotIncludedColorBrush"] as System.Windows.Media.Brush;
            IncludedMultiplierRightColor = System.Windows.Application.Current.Resources["IncludedColorBrush"] as System.Windows.Media.Brush;

            // Normal transactions label the lists as shops and turn the filter on. Every other
            // transaction type labels them as QR codes and turns it off.
            if (transactionType == TransactionType.Normal)
            {
                if (Multiplier.AreSelectedShopsIncluded)
                {
                    IncludedMultiplierLeftTitle = Globalization.Translate("NotIncludingShops");
                    IncludedMultiplierRightTitle = Globalization.Translate("IncludingShops");
                    IncludedMultiplierLeftColor = System.Windows.Application.Current.Resources["IncludedColorBrush"] as System.Windows.Media.Brush;
                    IncludedMultiplierRightColor = System.Windows.Application.Current.Resources["NotIncludedColorBrush"] as System.Windows.Media.Brush;
                    FilterVisibility = true;
                }
                else
                {
                    IncludedMultiplierLeftTitle = Globalization.Translate("IncludingShops");
                    IncludedMultiplierRightTitle = Globalization.Translate("NotIncludingShops");
                    FilterVisibility = true;
                }

            }
            else
            {
                if (Multiplier.AreSelectedQrCodesIncluded)
                {
                    IncludedMultiplierLeftTitle = Globalization.Translate("NotIncludingQrCodes");
                    IncludedMultiplierRightTitle = Globalization.Translate("IncludingQrCodes");
                    IncludedMultiplierLeftColor = System.Windows.Application.Current.Resources["IncludedColorBrush"] as System.Windows.Media.Brush;
                    IncludedMultiplierRightColor = System.Windows.Application.Current.Resources["NotIncludedColorBrush"] as System.Windows.Media.Brush;
                    FilterVisibility = false;
                }
                else
                {
                    IncludedMultiplierLeftTitle = Globalization.Translate("IncludingQrCodes");
                    IncludedMultiplierRightTitle = Globalization.Translate("NotIncludingQrCodes");
                    FilterVisibility = false;
                }
            }

            // Moves one shop from NotIncludingShops into IncludingShops, and the Add sets
            // IsCollectionChanged through the handler attached in the IncludingShops setter. The
            // null guard repeats CanExecute because Execute can be called directly without
            // CanExecute being checked first.
            MoveSelectedToRight = new RelayCommand<ObservableShop>(
                item =>
                {
                    if (item == null)
                        return;

                    NotIncludingShops.Remove(item);
                    IncludingShops.Add(item);
                }
                , shop => shop != null);

            // Reverse of the command above. Removing from IncludingShops also sets
            // IsCollectionChanged.
            MoveSelectedToLeft = new RelayCommand<ObservableShop>(
                item =>
                {
                    if (item == null)
                        return;

                    IncludingShops.Remove(item);
                    NotIncludingShops.Add(item);

                }
                , shop => shop != null);
            // Adds every shop in the passed list to IncludingShops and then clears that same list.
            // When the argument is NotIncludingShops itself, that collection ends up empty.
            MoveToRight = new RelayCommand<IList<ObservableShop>>(
                list =>
                {
                    foreach (var item in list)
                    {
                        IncludingShops.Add(item);
                    }
                    // Clear runs after the loop because changing a list while foreach walks it
                    // throws InvalidOperationException.
                    list.Clear();
                }
                , list => list != null && list.Any());
            
            // Same bulk move into NotIncludingShops. NotIncludingShops has no change handler, so
            // IsCollectionChanged is set only if the cleared list is IncludingShops.
            MoveToLeft = new RelayCommand<IList<ObservableShop>>(
                list =>
                {
                    foreach (var item in list)
                    {
                        NotIncludingShops.Add(item);
                    }
                    list.Clear();
                }
                , list => list != null && list.Any());
        }


        #endregion



        #region Properties
       
        /// <summary>
        /// Set only in the constructor: true for Normal transactions, false otherwise.
        /// </summary>
        public bool FilterVisibility
        {
            get => _filterVisibility;
            set
            {
                _filterVisibility = value;
                OnPropertyChanged(nameof(FilterVisibility));
            }
        }
        
        public string SearchString
        {
            get => _searchString;
            set
            {
                // The raw text is stored for binding, while the lowered copy drives the filtering.
                _searchString = value;
                // Board names are lowered before Contains. Sector names are lowered and compared
                // with StartsWith, so sectors match by prefix only.
                value = value.ToLower();

                // Order matters. The including list is filtered first, so the not-including pass
                // checks its exclusions against the freshly filtered IncludingShops. On clearing,
                // the including list is rebuilt against the not-including list as it is still
                // filtered.
                SearchInIncludingShops(value);
                SearchInNotIncludedShops(value);
                
                OnPropertyChanged(nameof(SearchString));
            }
        }

        /// <summary>
        /// Filters IncludingShops by board name substring or sector prefix. Example: with Alpha
        /// (sector Food) and Beta, "f" shows Alpha through its sector, "be" shows Beta, and "a"
        /// shows both. Empty or whitespace-only text restores the full list and empties the
        /// snapshot.
        /// </summary>
        private void SearchInIncludingShops(string val)
        {
            if (!string.IsNullOrWhiteSpace(val))
            {
                // No snapshot means no search is running, so the current list becomes the snapshot
                // by reference. A list that was empty when the search began is snapshotted again
                // on the next keystroke.
                if (!_savedIncludingShops.Any())
                {

                    _savedIncludingShops = _includingShops;
                    // The filtered result is a new collection, so the snapshot is untouched by the
                    // replacement. The setter attaches a change handler to the new collection
                    // without setting IsCollectionChanged.
                    IncludingShops = new ObservableCollection<ObservableShop>(
                        _includingShops.Where(i => i.BoardName.ToLower().Contains(val) ||
                                                   i.SectorNames != null && i.SectorNames.Any(x=> x.ToLower().StartsWith(val))));
                }
                else
                {
                    // Later searches union the snapshot with what is shown now, so shops moved in
                    // while filtering are kept. A shop whose board name, ignoring case, is in the
                    // other list is left out of the snapshot, so a shop moved away during a search
                    // does not come back from it.
                    _savedIncludingShops = new ObservableCollection<ObservableShop>(_savedIncludingShops.Union(_includingShops).Where(s => !_notIncludingShops.Select(n => n.BoardName.ToLower()).Contains(s.BoardName.ToLower())));

                    IncludingShops = new ObservableCollection<ObservableShop>
                        (_savedIncludingShops.Where(s =>
                            s.BoardName.ToLower().Contains(val) ||
                            s.SectorNames != null && s.SectorNames.Any(x=> x.ToLower().StartsWith(val))
                            ));
                }
               
              

            }
            else
            {
                // Restores only when a search left a snapshot; with none, the list is already
                // complete and is kept as it is.
                if (_savedIncludingShops.Any())
                {
                    // Shops moved into this list during the search are merged back, and Union
                    // drops duplicates using the shop type's default equality.
                    _savedIncludingShops = new ObservableCollection<ObservableShop>(_savedIncludingShops.Union(_includingShops));

                    // Shops whose board name, ignoring case, is in NotIncludingShops are dropped,
                    // so shops moved left during the search do not reappear here.
                    IncludingShops = new ObservableCollection<ObservableShop>
                        (_savedIncludingShops.Where(s => !_notIncludingShops.Select(n => n.BoardName.ToLower()).Contains(s.BoardName.ToLower())));
                    // Clearing does not empty the displayed list, which the collection constructor
                    // has already copied, and it marks the search as over for the next call.
                    _savedIncludingShops.Clear();
                }


            }
        }

        /// <summary>
        /// Mirror of SearchInIncludingShops for the other list, with one difference in the
        /// later-search branch: the snapshot keeps every shop, and the board-name exclusion is
        /// applied only to what is shown.
        /// </summary>
        private void SearchInNotIncludedShops(string val)
        {
            if (!string.IsNullOrWhiteSpace(val))
            {
                
                if (!_savedNotIncludingShops.Any())
                { 
                    _savedNotIncludingShops = _notIncludingShops;
                    
                    NotIncludingShops = new ObservableCollection<ObservableShop>(_notIncludingShops.Where(i => i.BoardName.ToLower().Contains(val)
                                                                                                || i.SectorNames != null && i.SectorNames.Any(x=> x.ToLower().StartsWith(val))));

                    
                }
                else
                {
                    _savedNotIncludingShops = new ObservableCollection<ObservableShop>(_savedNotIncludingShops.Union(_notIncludingShops));

                    // Shows matches whose board name is not in IncludingShops, which already holds
                    // this keystroke's filtered result, so shops moved right while filtering stay
                    // hidden here.
                    NotIncludingShops = new ObservableCollection<ObservableShop>
                    (_savedNotIncludingShops.Where(s =>
                        (s.BoardName.ToLower().Contains(val) ||
                        s.SectorNames != null && s.SectorNames.Any(x=> x.ToLower().StartsWith(val)))
                         &&
                        !_includingShops.Select(n => n.BoardName.ToLower()).Contains(s.BoardName.ToLower())
                    ));
                }
                    
            }
            else
            {
                if (_savedNotIncludingShops.Any())
                {
                    _savedNotIncludingShops = new ObservableCollection<ObservableShop>(_savedNotIncludingShops.Union(_notIncludingShops));

                    // The exclusion here checks the fully restored IncludingShops, since that list
                    // was rebuilt just before this call.
                    NotIncludingShops = new ObservableCollection<ObservableShop>
                        (_savedNotIncludingShops.Where(s => !_includingShops.Select(n => n.BoardName.ToLower()).Contains(s.BoardName.ToLower())));
                    _savedNotIncludingShops.Clear();
                }
            }
        }

        /// <summary>
        /// Read in the constructor for its AreSelectedShopsIncluded and AreSelectedQrCodesIncluded
        /// flags, which decide the titles and brushes.
        /// </summary>
        public ObservableMultiplier Multiplier { get; set; }


        /// <summary>
        /// Built in the constructor: the Selected pair takes one shop, and the other pair takes a
        /// list of shops.
        /// </summary>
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
                OnPropertyChanged(nameof(TransactionType));
            }
        }

        public ObservableShop SelectedLeft
        {
            get => _selectedLeft;
            set
            {
                _selectedLeft = value; 
                OnPropertyChanged(nameof(SelectedLeft));
            }
        }
        public ObservableShop SelectedRight
        {
            get => _selectedRight;
            set
            {
                _selectedRight = value; 
                OnPropertyChanged(nameof(SelectedRight));
            }
        }

        public ObservableCollection<ObservableShop> NotIncludingShops
        {
            get => _notIncludingShops;
            set
            {
                _notIncludingShops = value; 
                OnPropertyChanged(nameof(NotIncludingShops));
            }
        }

        public List<ObservableShop> UpToDateNotIncludedShops { get; set; }

        /// <summary>
        /// Each assignment subscribes a handler on the new collection that sets IsCollectionChanged
        /// on any add, remove or clear. Replacing the collection itself, as searching does, raises
        /// no CollectionChanged and leaves the flag alone, and collections replaced earlier keep
        /// their handlers.
        /// </summary>
        public ObservableCollection<ObservableShop> IncludingShops
        {
            get => _includingShops;
            set
            {
                _includingShops = value;
                IncludingShops.CollectionChanged += (sender, args) =>
                {
                    IsCollectionChanged = true;
                };
                OnPropertyChanged(nameof(IncludingShops));
            }
        }

        public List<ObservableShop> UpToDateIncludedShops { get; set; }

        /// <summary>
        /// Turned true by changes to the current IncludingShops; nothing in this class sets it back
        /// to false.
        /// </summary>
        public bool IsCollectionChanged
        {
            get => _isCollectionChanged;
            set
            {
                _isCollectionChanged = value;
                OnPropertyChanged(nameof(IsCollectionChanged));
            }
        }

        /// <summary>
        /// Translated in the constructor from the transaction type and the inclusion flag.
        /// </summary>
        public string IncludedMultiplierLeftTitle
        {
            get => _includedMultiplierLeftTitle;
            set
            {
                _includedMultiplierLeftTitle = value;
                OnPropertyChanged(nameof(IncludedMultiplierLeftTitle));
            }
        }

        public string IncludedMultiplierRightTitle
        {
            get => _includedMultiplierRightTitle;
            set
            {
                _includedMultiplierRightTitle = value;
                OnPropertyChanged(nameof(IncludedMultiplierRightTitle));
            }
        }

        private System.Windows.Media.Brush _includedMultiplierLeftColor;

        /// <summary>
        /// Looked up from application resources by key in the constructor. The as cast leaves null
        /// if the resource is missing or is not a Brush.
        /// </summary>
        public System.Windows.Media.Brush IncludedMultiplierLeftColor
        {
            get => _includedMultiplierLeftColor;
            set
            {
                _includedMultiplierLeftColor = value;
                OnPropertyChanged(nameof(IncludedMultiplierLeftColor));
            }
        }

        private System.Windows.Media.Brush _includedMultiplierRightColor;

        public System.Windows.Media.Brush IncludedMultiplierRightColor
        {
            get => _includedMultiplierRightColor;
            set
            {
                _includedMultiplierRightColor = value;
                OnPropertyChanged(nameof(IncludedMultiplierRightColor));
            }
        }


        #endregion

    }
}
