/*
 * Keeps shops split between a not-included list (left, tracked by SelectedLeft) and an included
 * list (right, tracked by SelectedRight), and moves them across with commands. Single-shop
 * commands remove a shop from one collection and add it to the other. Bulk commands append every
 * shop of a passed list to the target and then clear that list. Each search text setter attaches a
 * name filter to the shared default view of its collection, and any change to IncludingShops sets
 * IsCollectionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using Models;

namespace Apollo.Windows.Main.Screens.Sector.Sheets.Sections
{
    public class SectorIncludedShopsSectionModel : Observable
    {
        #region Private Fields

        private ObservableShop _selectedLeft;
        private ObservableShop _selectedRight;
        private System.Collections.ObjectModel.ObservableCollection<ObservableShop> _includingShops;
        private System.Collections.ObjectModel.ObservableCollection<ObservableShop> _notIncludingShops;
        private string _searchIncludedShopsFilterBoxText;
        private ICollectionView _searchIncludedShops;
        private string _searchNotIncludedShopsFilterBoxText;
        private ICollectionView _searchNotIncludedShops;
        private bool _isCollectionChanged;

        #endregion Private Fields

        #region Public Constructors

        public SectorIncludedShopsSectionModel()
        {
            // Moves one shop from left to right: it leaves NotIncludingShops and joins
            // IncludingShops. The null check repeats CanExecute because callers such as the
            // double-click handler call Execute directly. Remove ignores a shop that is not in the
            // list, but the shop is still added.
            MoveSelectedToRight = new RelayCommand<ObservableShop>(
                item =>
                {
                    if (item == null)
                    {
                        return;
                    }

                    NotIncludingShops.Remove(item);
                    IncludingShops.Add(item);
                }, shop => shop != null);

            MoveSelectedToLeft = new RelayCommand<ObservableShop>(
                item =>
                {
                    if (item == null)
                    {
                        return;
                    }

                    IncludingShops.Remove(item);
                    NotIncludingShops.Add(item);
                }, shop => shop != null);


            // Bulk move to the included side: the passed list is copied item by item and then
            // emptied, so passing NotIncludingShops itself moves all of it. The command is enabled
            // only for a non-empty list while the not-included search text is null or blank.
            MoveToRight = new RelayCommand<IList<ObservableShop>>(list =>
            {
                foreach (ObservableShop observableShop in list)
                {
                    IncludingShops.Add(observableShop);
                }

                list.Clear();
            },
                list => list != null && list.Any() && string.IsNullOrWhiteSpace(SearchNotIncludedShopsFilterBoxText));

            // Mirror of MoveToRight: shops go to NotIncludingShops, and the enable check looks at
            // the included search text instead.
            MoveToLeft = new RelayCommand<IList<ObservableShop>>(
            list =>
            {
                foreach (ObservableShop observableShop in list)
                {
                    NotIncludingShops.Add(observableShop);
                }

                list.Clear();
            },
                list => list != null && list.Any() && string.IsNullOrWhiteSpace(SearchIncludedShopsFilterBoxText));
        }

        #endregion Public Constructors

        #region Public Properties

        public ICommand MoveSelectedToLeft { get; set; }
        public ICommand MoveSelectedToRight { get; set; }
        public ICommand MoveToLeft { get; set; }
        public ICommand MoveToRight { get; set; }
        public string SearchIncludedShopsFilterBoxText { get => _searchIncludedShopsFilterBoxText;
            set
            {
                _searchIncludedShopsFilterBoxText = value;

                // The default view is shared by every control bound directly to IncludingShops, so
                // the filter narrows them all. The view is taken from whichever collection is
                // assigned at this moment and stays with it if IncludingShops is later replaced.
                _searchIncludedShops = CollectionViewSource.GetDefaultView(IncludingShops);

                // Filter is a Predicate<object>, so += chains a new delegate on each edit. A
                // chained delegate returns the result of the last one invoked, so the latest text
                // decides while the earlier delegates still run. A shop passes when
                // ComparableSituation of its BoardName contains ComparableSituation of the text,
                // compared ordinally.
                if (_searchIncludedShops != null)
                    _searchIncludedShops.Filter += delegate(object o)
                    {
                        return ((ObservableShop)o).BoardName.ComparableSituation().IndexOf(value.ComparableSituation(), StringComparison.Ordinal) > -1;
                    };
                OnPropertyChanged("SearchIncludedShopsFilterBoxText");
            }
        }

        public string SearchNotIncludedShopsFilterBoxText
        {
            get => _searchNotIncludedShopsFilterBoxText;
            set
            {
                _searchNotIncludedShopsFilterBoxText = value;

                // Applies the same filtering as the included side to the default view of
                // NotIncludingShops.
                _searchNotIncludedShops = CollectionViewSource.GetDefaultView(NotIncludingShops);
                if (_searchNotIncludedShops != null)
                    _searchNotIncludedShops.Filter += delegate(object o)
                    {
                        return ((ObservableShop)o).BoardName.ComparableSituation().IndexOf(value.ComparableSituation(), StringComparison.Ordinal) > -1;
                    };
                OnPropertyChanged("SearchNotIncludedShopsFilterBoxText");
            }
        }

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
        public System.Collections.ObjectModel.ObservableCollection<ObservableShop> NotIncludingShops
        {
            get => _notIncludingShops;
            set
            {
                _notIncludingShops = value;
                OnPropertyChanged("NotIncludingShops");
            }
        }

        public List<ObservableShop> UpToDateNotIncludedShops { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<ObservableShop> IncludingShops
        {
            get => _includingShops;
            set
            {
                _includingShops = value;
                // The handler is added on every assignment and never removed, so edits to a
                // collection assigned earlier still set IsCollectionChanged. Nothing in this class
                // clears the flag back to false.
                _includingShops.CollectionChanged += delegate (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
                {
                    IsCollectionChanged = true;
                };
                OnPropertyChanged("IncludingShops");
            }
        }

        public List<ObservableShop> UpToDateIncludedShops { get; set; }

        public bool IsCollectionChanged
        {
            get => _isCollectionChanged;
            set
            {
                _isCollectionChanged = value;
                OnPropertyChanged("IsCollectionChanged");
            }
        }

        /// <summary>
        /// Writes the same field as SearchNotIncludedShopsFilterBoxText but skips the filter
        /// rebuild and the change notification. The value still affects whether MoveToRight is
        /// enabled.
        /// </summary>
        public string SearchNotIncludeShopsFilterBox { get => _searchNotIncludedShopsFilterBoxText;
            set => _searchNotIncludedShopsFilterBoxText = value;
        }

        #endregion Public Properties
    }
}
