/*
 * View model for two shop lists, NotIncludingShops on the left and IncludingShops on the right.
 * The constructor chooses titles, brushes and filter visibility from the transaction type and the
 * matching "selected are included" flag. Commands move one shop or a batch between the lists.
 * SearchString filters both lists and keeps each unfiltered list in a saved collection until the
 * search is cleared. Any change to the current IncludingShops collection sets IsCollectionChanged,
 * which the section's code-behind watches.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;  
using System.Collections.Specialized;  
using System.Linq;  
using System.Windows;  
using System.Windows.Input;  
using System.Windows.Media;  
using Apollo.Helpers;  
using Apollo.Observables;  
using Models;  

namespace Apollo.Windows.Main.Screens.Campaign.Sheets.Sections  
{  
    public class CampaignIncludedShopsSectionModel : Observable  
    {  
        public CampaignIncludedShopsSectionModel(ObservableCampaign observableCampaign, TransactionType transactionType)  
        {  
            Campaign = observableCampaign;  
            TransactionType = transactionType;
            
            // The defaults are the not-included brush on the left and the included brush on the
            // right; when the relevant flag is true, the brushes and titles swap. Example: Normal
            // with AreSelectedShopsIncluded true gives a left title of "NotIncludingShops" drawn
            // with IncludedColorBrush. A resource that is not a Brush yields null.
            IncludedCampaignLeftBrushColor = Application.Current.Resources["NotIncludedColorBrush"] as Brush;  
            IncludedCampaignRightBrushColor = Application.Current.Resources["IncludedColorBrush"] as Brush;  
            // Normal transactions use the shop titles and show the filter; every other type uses
            // the QR-code titles and hides it.
            if (transactionType == TransactionType.Normal)
            {
                if (Campaign.AreSelectedShopsIncluded)
                {
                    IncludedCampaignLeftTitle = LocalizationService.Globalization.Translate("NotIncludingShops");  
                    IncludedCampaignRightTitle = LocalizationService.Globalization.Translate("IncludingShops");  
                    IncludedCampaignLeftBrushColor = Application.Current.Resources["IncludedColorBrush"] as Brush;  
                    IncludedCampaignRightBrushColor = Application.Current.Resources["NotIncludedColorBrush"] as Brush;
                    FilterVisibility = true;
                }
                else
                {
                    IncludedCampaignLeftTitle = LocalizationService.Globalization.Translate("IncludingShops");  
                    IncludedCampaignRightTitle = LocalizationService.Globalization.Translate("NotIncludingShops");  
                    FilterVisibility = true;
                }
            }
            else
            {
                if (Campaign.AreSelectedQrCodesIncluded)
                {
                    IncludedCampaignLeftTitle = LocalizationService.Globalization.Translate("NotIncludingQrCodes");  
                    IncludedCampaignRightTitle = LocalizationService.Globalization.Translate("IncludingQrCodes");  
                    IncludedCampaignLeftBrushColor = Application.Current.Resources["IncludedColorBrush"] as Brush;  
                    IncludedCampaignRightBrushColor = Application.Current.Resources["NotIncludedColorBrush"] as Brush;
                    FilterVisibility = false;
                }
                else
                {
                    IncludedCampaignLeftTitle = LocalizationService.Globalization.Translate("IncludingQrCodes");  
                    IncludedCampaignRightTitle = LocalizationService.Globalization.Translate("NotIncludingQrCodes");
                    FilterVisibility = false;
                }
            }

            
            // Removing the shop from the left and adding it on the right raises CollectionChanged
            // on IncludingShops, which marks the section as changed. During a search, this acts on
            // the filtered collections, and the saved lists catch up on the next search call.
            MoveSelectedToRight = new RelayCommand<ObservableShop>(  
                item =>  
                {  
                    if (item == null)  
                        return;  

                    NotIncludingShops.Remove(item);  
                    IncludingShops.Add(item);  

                }, shop => shop != null);  

            // Removing the shop from IncludingShops also raises its CollectionChanged, so moves in
            // either direction set IsCollectionChanged.
            MoveSelectedToLeft = new RelayCommand<ObservableShop>(  
                item =>  
                {  
                    if (item == null)  
                        return;  

                    IncludingShops.Remove(item);  
                    NotIncludingShops.Add(item);  

                }, shop => shop != null);  

            // Adds each shop in the given list to the right side and then clears that list, so the
            // source list is emptied through the list itself. CanExecute needs a list that is not
            // null and not empty.
            MoveToRight = new RelayCommand<IList<ObservableShop>>(  
                list =>  
                {  
                    foreach (ObservableShop item in list)  
                    {  
                        IncludingShops.Add(item);  
                    }  

                    list.Clear();  
                },  
                list => list != null && list.Any());  

            // Batch counterpart of the command above, moving shops to the left list. Adding to
            // NotIncludingShops does not set IsCollectionChanged by itself.
            MoveToLeft = new RelayCommand<IList<ObservableShop>>(  
                list =>  
                {  
                    foreach (ObservableShop item in list)  
                    {  
                        NotIncludingShops.Add(item);  
                    }  

                    list.Clear();  
                },  
                list => list != null && list.Any());  

        }  
        private ObservableShop _selectedLeft;  
        private ObservableShop _selectedRight;  
        private ObservableCollection<ObservableShop> _includingShops;  
        private ObservableCollection<ObservableShop> _notIncludingShops;  
        /// <summary>
        /// An empty saved collection means no search is active on that side. The first non-blank
        /// search fills it, and clearing the search empties it again.
        /// </summary>
        private ObservableCollection<ObservableShop> _savedIncludingShops = new ObservableCollection<ObservableShop>();  
        private ObservableCollection<ObservableShop> _savedNotIncludingShops = new ObservableCollection<ObservableShop>();  
        private string _includedCampaignLeftTitle;  
        private string _includedCampaignRightTitle;  
        /// <summary>
        /// Set to true by any change to a collection that was assigned to IncludingShops; this
        /// class never sets it back to false.
        /// </summary>
        private bool _isCollectionChanged;  
        private string _searchString;  
        private bool _filterVisibility;

        private Brush _includedCampaignLeftBrushColor;  
        private Brush _includedCampaignRightBrushColor;  
        private TransactionType _transactionType;  

        #region Commands  
        public bool FilterVisibility  
        {  
            get => _filterVisibility;  
            set  
            {  
                _filterVisibility = value;  
                OnPropertyChanged("FilterVisibility");
            }  
        }
        
        /// <summary>
        /// The value must not be null because it is lowercased straight away. Both lists are
        /// filtered with the lowercased text before SearchString change is raised.
        /// </summary>
        public string SearchString  
        {  
            get => _searchString;  
            set  
            {  
                _searchString = value;  
                string val = value.ToLower();  
                SearchInIncludingShops(val);  
                SearchInNotIncludedShops(val);  
                OnPropertyChanged("SearchString");  
            }  
        }  

        void SearchInIncludingShops(string val)  
        {  
            if (!string.IsNullOrWhiteSpace(val))  
            {  
                // The first non-blank search stores the full list by reference, then shows a
                // filtered copy. Sector names are matched with a lowercased prefix check, and
                // board names with a lowercased substring check.
                if (!_savedIncludingShops.Any()) 
                {
                    // The saved field now holds the old collection instance. The IncludingShops
                    // setter then replaces the field with the filtered copy, so the full list
                    // survives the search.
                    _savedIncludingShops = _includingShops;
                    IncludingShops = new ObservableCollection<ObservableShop>(_includingShops.Where(i => i.BoardName.ToLower().Contains(val) || 
                                                       i.SectorNames != null && i.SectorNames.Any(x => x.ToLower().StartsWith(val))));  
                }
                else
                {
                    // Later searches merge the saved list with the current filtered one, so shops
                    // moved in during the search are kept. Shops whose board name, ignoring case,
                    // now sits on the left are dropped. Example: saved is [A, B, C] and the filter
                    // shows [A]; after A moves left, the next keystroke rebuilds saved as [B, C].
                    _savedIncludingShops = new ObservableCollection<ObservableShop>(_savedIncludingShops.Union(_includingShops).Where(s => !_notIncludingShops.Select(n => n.BoardName.ToLower()).Contains(s.BoardName.ToLower())));
                    IncludingShops = new ObservableCollection<ObservableShop>(_savedIncludingShops.Where(s => (s.BoardName.ToLower().Contains(val) || 
                                                                                                               s.SectorNames != null && s.SectorNames.Any(x => x.ToLower().StartsWith(val)))));
                }
               
            }  
            else  
            {  
                // Clearing the search does nothing unless a search was active. It restores the
                // merged full list, minus the shops now on the left, and then empties the saved
                // copy made just above; the displayed collection is a separate copy.
                if (_savedIncludingShops.Any())
                {
                    _savedIncludingShops = new ObservableCollection<ObservableShop>(_savedIncludingShops.Union(_includingShops));
                    IncludingShops = new ObservableCollection<ObservableShop>(_savedIncludingShops.Where(s => !_notIncludingShops.Select(n => n.BoardName.ToLower()).Contains(s.BoardName.ToLower())));
                    _savedIncludingShops.Clear();
                }
            }  
        }

        void SearchInNotIncludedShops(string val)  
        {  
            if (!string.IsNullOrWhiteSpace(val))  
            {  
                // The first search works as on the including side: the full collection is kept by
                // reference and a filtered copy is shown.
                if (!_savedNotIncludingShops.Any()) 
                {
                    _savedNotIncludingShops = _notIncludingShops;
                    NotIncludingShops = new ObservableCollection<ObservableShop>(_notIncludingShops.Where(i => i.BoardName.ToLower().Contains(val) || 
                                                       i.SectorNames != null && i.SectorNames.Any(x => x.ToLower().StartsWith(val))));  
                }
                else
                {
                    // Here the exclusion of board names now on the right is applied only to the
                    // displayed result, not to the saved list. Example: with saved [D, E] and E
                    // moved right, the display drops E while saved still holds it until the search
                    // is cleared.
                    _savedNotIncludingShops = new ObservableCollection<ObservableShop>(_savedNotIncludingShops.Union(_notIncludingShops));
                    NotIncludingShops = new ObservableCollection<ObservableShop>(_savedNotIncludingShops.Where(s => (s.BoardName.ToLower().Contains(val) || 
                                                                                                                  s.SectorNames != null && s.SectorNames.Any(x => x.ToLower().StartsWith(val))) && 
                                                                                                                 !_includingShops.Select(n => n.BoardName.ToLower()).Contains(s.BoardName.ToLower())));
                }
               
            }  
            else  
            {  
                // On clearing, the merged list is shown without any board name now on the right,
                // and then the saved copy is emptied, which marks the search as inactive.
                if (_savedNotIncludingShops.Any())
                {
                    _savedNotIncludingShops = new ObservableCollection<ObservableShop>(_savedNotIncludingShops.Union(_notIncludingShops));
                    NotIncludingShops = new ObservableCollection<ObservableShop>(_savedNotIncludingShops.Where(s => !_includingShops.Select(n => n.BoardName.ToLower()).Contains(s.BoardName.ToLower())));
                    _savedNotIncludingShops.Clear();
                }
            }  
        }
        public ObservableCampaign Campaign { get; set; }  

        public ICommand MoveSelectedToLeft { get; set; }  
        public ICommand MoveSelectedToRight { get; set; }  
        public ICommand MoveToLeft { get; set; }  
        public ICommand MoveToRight { get; set; }  

        #endregion  

        #region Getters / Setters  

        /// <summary>
        /// Titles, brushes and filter visibility are set from this value only in the constructor,
        /// so changing it later does not update them.
        /// </summary>
        public TransactionType TransactionType  
        {  
            get => _transactionType;
            set  
            {  
                _transactionType = value;  
                OnPropertyChanged("TransactionType");  
            }  
        }
        

        /// <summary>
        /// Read by the code-behind's double-click handlers and passed to the single-item move
        /// commands.
        /// </summary>
        public ObservableShop SelectedLeft  
        {  
            get => _selectedLeft;
            set  
            {  
                _selectedLeft = value;  
                OnPropertyChanged("SelectedLeft");  
            }  
        }  

        public ObservableShop SelectedRight  
        {  
            get => _selectedRight;  
            set  
            {  
                _selectedRight = value;  
                OnPropertyChanged("SelectedRight");  
            }  
        }  

        
        /// <summary>
        /// No CollectionChanged handler is attached here, so changes to the left list alone do not
        /// mark the section as changed.
        /// </summary>
        public ObservableCollection<ObservableShop> NotIncludingShops  
        {  
            get => _notIncludingShops;  
            set  
            {  
                _notIncludingShops = value;  
                OnPropertyChanged("NotIncludingShops");  
            }  
        }  

        /// <summary>
        /// Plain property without change notification; RefreshData sets it to the split as loaded.
        /// </summary>
        public List<ObservableShop> UpToDateNotIncludedShops  
        {  
            get;
            set;
        }

        /// <summary>
        /// Each assigned collection gets the change handler, but assigning it does not set the flag
        /// itself. Earlier collections keep their handlers, so a full list held in the saved field
        /// during a search can still set the flag.
        /// </summary>
        public ObservableCollection<ObservableShop> IncludingShops  
        {  
            get => _includingShops;  
            set  
            {  
                _includingShops = value;  
                IncludingShops.CollectionChanged += IncludingShops_CollectionChanged;  
                OnPropertyChanged("IncludingShops");  
            }  
        }  

        public List<ObservableShop> UpToDateIncludedShops  
        {  
            get;
            set;
        }

        /// <summary>
        /// Any add, remove, replace, move or reset on a subscribed collection marks the section as
        /// changed.
        /// </summary>
        void IncludingShops_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)  
        {  
            IsCollectionChanged = true;  
        }  

        public bool IsCollectionChanged  
        {  
            get => _isCollectionChanged;  
            set  
            {  
                _isCollectionChanged = value;  
                OnPropertyChanged("IsCollectionChanged");  
            }  
        }  

        public string IncludedCampaignLeftTitle  
        {  
            get => _includedCampaignLeftTitle;  
            set  
            {  
                _includedCampaignLeftTitle = value;  
                OnPropertyChanged("IncludedCampaignLeftTitle");  
            }  
        }  

        public string IncludedCampaignRightTitle  
        {  
            get => _includedCampaignRightTitle;
            set  
            {  
                _includedCampaignRightTitle = value;  
                OnPropertyChanged("IncludedCampaignRightTitle");  
            }  
        }  

        public Brush IncludedCampaignLeftBrushColor  
        {  
            get => _includedCampaignLeftBrushColor;
            set  
            {  
                _includedCampaignLeftBrushColor = value;  
                OnPropertyChanged("IncludedCampaignLeftBrushColor");  
            }  
        }  

        public Brush IncludedCampaignRightBrushColor  
        {  
            get => _includedCampaignRightBrushColor;
            set  
            {  
                _includedCampaignRightBrushColor = value;  
                OnPropertyChanged("IncludedCampaignRightBrushColor");  
            }  
        }  
        #endregion  
    }  
}
