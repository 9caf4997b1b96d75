/*
 * View model for an extra point's two shop lists, IncludingShops and NotIncludingShops. It has
 * commands that move one shop or a batch between them, and a search that filters both sides at
 * once. Titles and brushes for the left and right sides are chosen once in the constructor from
 * ExtraPoint.AreSelectedShopsIncluded. While a search is active, each side keeps a snapshot of its
 * full list. The snapshot is rebuilt when the text changes or clears, dropping shops whose board
 * name now sits on the other side. Any change inside a collection assigned to IncludingShops sets
 * IsCollectionChanged, which the section code turns into an update time.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Markup;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using Apollo.NavigationBases;
using Apollo.Observables;
using ApolloServiceProxy;
using Models;
using LocalizationService;
using Function = Apollo.Function;

namespace Apollo.Windows.Main.Screens.ExtraPoint.Sheets.Sections
{
    public class ExtraPointIncludedShopsSectionModel : Models.Observable
    {
        private Apollo.Observables.ObservableShop _selectedLeft;
        private Apollo.Observables.ObservableShop _selectedRight;
        private System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop> _includingShops;
        private System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop> _notIncludingShops;
        private string _includedExtraPointLeftTitle;
        private string _includedExtraPointRightTitle;
        private bool _isCollectionChanged;
        private string _searchString;

        /// <summary>
        /// Holds the full including list while a search is active; an empty snapshot is read as "no
        /// search running".
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop> _savedIncludingShops =
            new System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop>();

        /// <summary>
        /// Same role for the not-including list.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop> _savedNotIncludingShops =
            new System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop>();

        private System.Windows.Media.Brush _includedExtraPointLeftColor;
        private System.Windows.Media.Brush _includedExtraPointRightColor;
        
        public ExtraPointIncludedShopsSectionModel(Apollo.Observables.ObservableExtraPoint observableExtraPoint)
        {
            ExtraPoint = observableExtraPoint;
            // By default the left side gets the not-included brush and the right side the included
            // brush. When AreSelectedShopsIncluded is true, the brushes swap and the left title
            // becomes NotIncludingShops; otherwise the left title is IncludingShops.
            IncludedExtraPointLeftColor = Application.Current.Resources["NotIncludedColorBrush"] as Brush;
            IncludedExtraPointRightColor = Application.Current.Resources["IncludedColorBrush"] as Brush;

            if (ExtraPoint.AreSelectedShopsIncluded)
            {
                IncludedExtraPointLeftTitle = LocalizationService.Globalization.Translate("NotIncludingShops");
                IncludedExtraPointRightTitle = LocalizationService.Globalization.Translate("IncludingShops");
                
                IncludedExtraPointLeftColor = Application.Current.Resources["IncludedColorBrush"] as Brush;
                IncludedExtraPointRightColor = Application.Current.Resources["NotIncludedColorBrush"] as Brush;
            } else
            {
                IncludedExtraPointLeftTitle = LocalizationService.Globalization.Translate("IncludingShops");
                IncludedExtraPointRightTitle = LocalizationService.Globalization.Translate("NotIncludingShops");
            }

            // A single-shop move removes the shop from one collection and adds it to the other,
            // and the add or remove on IncludingShops sets IsCollectionChanged. CanExecute is true
            // for any non-null shop.
            MoveSelectedToRight = new Helpers.RelayCommand<Apollo.Observables.ObservableShop>((Apollo.Observables.ObservableShop item) =>
            {
                if (item == null)
                {
                    return;
                }
                NotIncludingShops.Remove(item);
                IncludingShops.Add(item);

            }, (Apollo.Observables.ObservableShop shop) =>
            {
                if (shop != null)
                    return true;
                return false;
            });

            MoveSelectedToLeft = new Helpers.RelayCommand<Apollo.Observables.ObservableShop>((Apollo.Observables.ObservableShop item) =>
            {
                if (item == null)
                {
                    return;
                }
                IncludingShops.Remove(item);
                NotIncludingShops.Add(item);

            }, (Apollo.Observables.ObservableShop shop) =>
            {
                if (shop != null)
                    return true;
                return false;
            });
            // A batch move adds every shop in the given list to the target side, then clears the
            // given list, so the caller's list loses its items. The opposite collection loses
            // nothing unless it is the list passed in. CanExecute needs a non-null, non-empty
            // list.
            MoveToRight = new Helpers.RelayCommand<System.Collections.Generic.IList<Apollo.Observables.ObservableShop>>((System.Collections.Generic.IList<Apollo.Observables.ObservableShop> list) =>
            {
                foreach (var item in list)
                {
                    IncludingShops.Add(item);
                }
                list.Clear();
            }, (System.Collections.Generic.IList<Apollo.Observables.ObservableShop> list) =>
            {
                if (list != null && System.Linq.Enumerable.Any(list))
                    return true;

                return false;
            });

            // Adding to NotIncludingShops leaves IsCollectionChanged alone, since only collections
            // assigned to IncludingShops carry that handler.
            MoveToLeft = new Helpers.RelayCommand<System.Collections.Generic.IList<Apollo.Observables.ObservableShop>>((System.Collections.Generic.IList<Apollo.Observables.ObservableShop> list) =>
            {
                foreach (var item in list)
                {
                    NotIncludingShops.Add(item);
                }
                list.Clear();
            }, (System.Collections.Generic.IList<Apollo.Observables.ObservableShop> list) =>
            {
                if (list != null && System.Linq.Enumerable.Any(list))
                    return true;

                return false;
            });
        }

        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;
                // Stores the text as typed but searches with its lowercase form. ToLower uses the
                // current culture, like the lowercased names it is compared against.
                value = value.ToLower();
                SearchInIncludingShops(value);
                // Order matters: the not-including search excludes board names found in the
                // already updated including collection, and the change is raised only after both
                // lists are replaced.
                SearchInNotIncludedShops(value);
                OnPropertyChanged("SearchString");
            }
        }

        /// <summary>
        /// The first non-blank search keeps the full list in _savedIncludingShops and shows only
        /// matches. Later searches union that snapshot with the current list, so shops moved in
        /// while filtering are kept. Clearing the search restores the union and empties the
        /// snapshot. A shop matches when its board name contains the text, ignoring case, or when a
        /// sector name starts with the text, also ignoring case.
        /// </summary>
        private void SearchInIncludingShops(string val)
        {
            if (!string.IsNullOrWhiteSpace(val))
            {
                // Taking the snapshot marks the search as running, but a list that is empty at
                // that moment leaves the snapshot empty, so the next search takes this branch
                // again.
                if (!System.Linq.Enumerable.Any(_savedIncludingShops))
                {
                    // The snapshot is the shown collection itself, not a copy; it stays whole
                    // because IncludingShops is replaced by a new filtered collection rather than
                    // edited.
                    _savedIncludingShops = _includingShops;
                    IncludingShops =
                        new System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop>(
                            System.Linq.Enumerable.Where(_includingShops,
                                i => i.BoardName.ToLower().Contains(val) ||
                                     (i.SectorNames != null && System.Linq.Enumerable.Any(i.SectorNames, x => x.ToLower().StartsWith(val)))));
                }
                else
                {
                    // Union removes duplicates by reference, so a shop that was both saved and is
                    // now shown appears once. Shops now on the other side are dropped, so moves
                    // made while filtering still hold.
                    _savedIncludingShops = new System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop>(System.Linq.Enumerable.Where(System.Linq.Enumerable.Union(_savedIncludingShops, _includingShops), s => !System.Linq.Enumerable.Contains(System.Linq.Enumerable.Select(_notIncludingShops, n => n.BoardName.ToLower()), s.BoardName.ToLower())));

                    // The view is filtered again from the rebuilt snapshot, so both narrowing and
                    // widening the text work from the full list.
                    IncludingShops =
                        new System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop>(
                            System.Linq.Enumerable.Where(_savedIncludingShops, s =>
                                s.BoardName.ToLower().Contains(val) || (s.SectorNames != null && System.Linq.Enumerable.Any(s.SectorNames, x => x.ToLower().StartsWith(val)))));
                }
            }
            else
            {
                // Clearing the search. Example: the full list is A, B and C, a search for "b"
                // shows [B], then the user moves B out and D in. The union gives A, B, C and D,
                // dropping B, now on the other side, leaves A, C and D, and the snapshot is
                // emptied.
                if (System.Linq.Enumerable.Any(_savedIncludingShops))
                {
                    _savedIncludingShops = new System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop>(System.Linq.Enumerable.Union(_savedIncludingShops, _includingShops));
                    IncludingShops =
                        new System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop>(
                            System.Linq.Enumerable.Where(_savedIncludingShops, s => !System.Linq.Enumerable.Contains(System.Linq.Enumerable.Select(_notIncludingShops, n => n.BoardName.ToLower()), s.BoardName.ToLower())));
                    // Clears the fresh union collection, not the one just shown, so the next
                    // search takes a new snapshot.
                    _savedIncludingShops.Clear();
                }
            }
        }
        /// <summary>
        /// Mirrors SearchInIncludingShops for the not-including side, with one difference when
        /// refining. The snapshot is only unioned, and shops whose board name is on the including
        /// side are left out of the view but stay in the snapshot.
        /// </summary>
        private void SearchInNotIncludedShops(string val)
        {
            if (!string.IsNullOrWhiteSpace(val))
            {
                if (!System.Linq.Enumerable.Any(_savedNotIncludingShops))
                {
                    // Same first-search step as the including side: the old collection stays as
                    // the snapshot and a filtered collection is shown.
                    _savedNotIncludingShops = _notIncludingShops;
                    NotIncludingShops =
                        new System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop>(
                            System.Linq.Enumerable.Where(_notIncludingShops,
                                i => i.BoardName.ToLower().Contains(val) ||
                                     (i.SectorNames != null && System.Linq.Enumerable.Any(i.SectorNames, x => x.ToLower().StartsWith(val)))));
                }
                else
                {
                    _savedNotIncludingShops = new System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop>(System.Linq.Enumerable.Union(_savedNotIncludingShops, _notIncludingShops));

                    NotIncludingShops =
                        new System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop>(
                            System.Linq.Enumerable.Where(_savedNotIncludingShops, s =>
                                (s.BoardName.ToLower().Contains(val) || (s.SectorNames != null && System.Linq.Enumerable.Any(s.SectorNames, x => x.ToLower().StartsWith(val)))) &&
                                !System.Linq.Enumerable.Contains(System.Linq.Enumerable.Select(_includingShops, n => n.BoardName.ToLower()), s.BoardName.ToLower())));
                }
            }
            else
            {
                if (System.Linq.Enumerable.Any(_savedNotIncludingShops))
                {
                    // Runs after the including side has already been restored, so the exclusion
                    // checks names against the full including list before the snapshot is emptied.
                    _savedNotIncludingShops = new System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop>(System.Linq.Enumerable.Union(_savedNotIncludingShops, _notIncludingShops));
                    NotIncludingShops =
                        new System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop>(
                            System.Linq.Enumerable.Where(_savedNotIncludingShops, s => !System.Linq.Enumerable.Contains(System.Linq.Enumerable.Select(_includingShops, n => n.BoardName.ToLower()), s.BoardName.ToLower())));
                    _savedNotIncludingShops.Clear();
                }
            }
        }

        public Apollo.Observables.ObservableExtraPoint ExtraPoint { get; set; }
        public System.Windows.Input.ICommand MoveSelectedToLeft { get; set; }
        public System.Windows.Input.ICommand MoveSelectedToRight { get; set; }
        public System.Windows.Input.ICommand MoveToLeft { get; set; }
        public System.Windows.Input.ICommand MoveToRight { get; set; }
        public Apollo.Observables.ObservableShop SelectedLeft
        {
            get { return _selectedLeft; }
            set
            {
                _selectedLeft = value;
                OnPropertyChanged("SelectedLeft");
            }
        }

        public Apollo.Observables.ObservableShop SelectedRight
        {
            get { return _selectedRight; }
            set
            {
                _selectedRight = value; OnPropertyChanged("SelectedRight");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop> NotIncludingShops
        {
            get { return _notIncludingShops; }
            set
            {
                _notIncludingShops = value;

                OnPropertyChanged("NotIncludingShops");
            }
        }

        /// <summary>
        /// Plain list that RefreshData sets to the not-included shops as loaded; it raises no
        /// notification and no move or search here changes it.
        /// </summary>
        public System.Collections.Generic.List<Apollo.Observables.ObservableShop> UpToDateNotIncludedShops { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<Apollo.Observables.ObservableShop> IncludingShops
        {
            get { return _includingShops; }
            set
            {
                _includingShops = value;

                // Every assignment, including each search refresh, attaches a handler to the new
                // collection that sets IsCollectionChanged on any add, remove or clear. Replacing
                // the collection only raises IncludingShops, and earlier collections, such as a
                // search snapshot, keep their handlers.
                _includingShops.CollectionChanged += (sender, args) =>
                {
                    IsCollectionChanged = true;
                };

                OnPropertyChanged("IncludingShops");
            }
        }

        /// <summary>
        /// Plain list that RefreshData sets to the included shops as loaded, with no notification.
        /// </summary>
        public System.Collections.Generic.List<Apollo.Observables.ObservableShop> UpToDateIncludedShops { get; set; }

        public bool IsCollectionChanged
        {
            get { return _isCollectionChanged; }
            // Only ever set to true in this class, and every set raises the notification, even
            // when the value is already true.
            set
            {
                _isCollectionChanged = value;
                OnPropertyChanged("IsCollectionChanged");
            }
        }

        public string IncludedExtraPointLeftTitle
        {
            get { return _includedExtraPointLeftTitle; }
            set
            {
                _includedExtraPointLeftTitle = value;
                OnPropertyChanged("IncludedExtraPointLeftTitle");
            }
        }

        public string IncludedExtraPointRightTitle
        {
            get { return _includedExtraPointRightTitle; }
            set
            {
                _includedExtraPointRightTitle = value;
                OnPropertyChanged("IncludedExtraPointRightTitle");
            }
        }

        public System.Windows.Media.Brush IncludedExtraPointLeftColor
        {
            get { return _includedExtraPointLeftColor; }
            set
            {
                _includedExtraPointLeftColor = value;
                OnPropertyChanged("IncludedExtraPointLeftColor");
            }
        }

        public System.Windows.Media.Brush IncludedExtraPointRightColor
        {
            get { return _includedExtraPointRightColor; }
            set
            {
                _includedExtraPointRightColor = value;
                OnPropertyChanged("IncludedExtraPointRightColor");
            }
        }
    }
}
