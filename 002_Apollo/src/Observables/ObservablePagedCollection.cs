/*
 * Holds one page of a larger result together with the numbers a pager shows: page number, Skip and
 * Take for the query, total count, and left and right item positions. NextEx and PreviousEx move
 * the page, recompute Skip and NumberOfLeft, then hand off to Next or Previous, which must be
 * assigned from outside beforehand. NumberOfRight is derived only when the page's element count is
 * set. New elements are therefore expected after NumberOfLeft has moved.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Apollo.Helpers;
using Models;

namespace Apollo.Observables {
    public class ObservablePagedCollection<T> : Observable, IPagedCollection {
        #region Private Fields
        int _currentPage;
        ObservableCollection<T> _currentPageElements;
        int _skip;
        int _take;
        int _totalCount;
        int _numberOfCurrentPageElement;
        int _numberOfLeft;
        int _numberOfRight;
        #endregion

        /// <summary>
        /// Starts on page 1 with NumberOfLeft at 1. countOfPerPage becomes Take and is also
        /// captured by NextEx's can-execute check.
        /// </summary>
        public ObservablePagedCollection(int countOfPerPage = 20) {
            CurrentPage = 1;
            NumberOfLeft = 1;
            Take = countOfPerPage;
            NextEx = new RelayCommand<IPagedCollection>(x => {
                // Worked example with Take 20: from page 2, CurrentPage becomes 3, Skip becomes 40
                // and NumberOfLeft becomes 40.
                CurrentPage = x.CurrentPage + 1;
                Skip = (CurrentPage - 1) * Take;
                NumberOfLeft = Take * CurrentPage - Take;
                // Next is null until assigned. Executing NextEx without it throws
                // NullReferenceException after the page fields have already changed.
                Next.Execute(x);
            }, obj => obj != null && obj.CurrentPage * countOfPerPage < TotalCount);

            PreviousEx = new RelayCommand<IPagedCollection>(x => {
                CurrentPage = x.CurrentPage - 1;
                Skip = (CurrentPage - 1) * Take;
                // Back on page 1, Take*1-Take is 0, which the NumberOfLeft setter raises to 1.
                NumberOfLeft = Take * CurrentPage - Take;
                Previous.Execute(x);
            }, obj => obj != null && obj.CurrentPage > 1);
        }
        /// <summary>
        /// Chains to the first constructor, so page state and both commands exist before the
        /// elements and total are stored.
        /// </summary>
        public ObservablePagedCollection(System.Collections.Generic.IEnumerable<T> elements, int totalCount, int countOfPerPage = 20) : this(countOfPerPage) {
            CurrentPageElements = new ObservableCollection<T>(elements);
            TotalCount = totalCount;
        }

        public ObservableCollection<T> CurrentPageElements {
            get { return _currentPageElements; }
            set {
                // Count is read before anything is stored, so a null value throws and leaves the
                // old elements in place. Setting the count also recomputes NumberOfRight.
                NumberOfCurrentPageElement = value.Count;
                _currentPageElements = value;
                OnPropertyChanged(nameof(CurrentPageElements));
            }
        }
        public int CurrentPage {
            get { return _currentPage; }
            set {
                _currentPage = value;
                OnPropertyChanged(nameof(CurrentPage));
            }
        }
        public int NumberOfCurrentPageElement {
            get => _numberOfCurrentPageElement;
            set { 
                _numberOfCurrentPageElement = value;
                // The field is assigned first because NumberOfRight reads it. When NumberOfLeft is
                // 1, the 0 passed here becomes the element count in the NumberOfRight setter, so
                // page 1 with 20 items shows 1 to 20. On page 3, with NumberOfLeft at 40 and 5
                // items, NumberOfRight becomes 45.
                NumberOfRight = NumberOfLeft == 1 ? 0 : NumberOfLeft + NumberOfCurrentPageElement;
                OnPropertyChanged(nameof(NumberOfCurrentPageElement));
            }
        }
        public int Skip {
            get { return _skip; }
            set {
                _skip = value;
                OnPropertyChanged(nameof(Skip));
            }
        }
        public int Take {
            get { return _take; }
            set {
                _take = value;
                OnPropertyChanged(nameof(Take));
            }
        }
        public int TotalCount {
            get { return _totalCount; }
            set {
                _totalCount = value;
                OnPropertyChanged(nameof(TotalCount));
            }
        }
        public int NumberOfLeft {
            get => _numberOfLeft;
            set {
                // Zero or negative input is stored as 1, which is also the marker the
                // NumberOfRight calculation tests for.
                _numberOfLeft = value <= 0 ? 1 : value;
                OnPropertyChanged(nameof(NumberOfLeft));
            }
        }
        public int NumberOfRight {
            get => _numberOfRight;
            set {
                // A zero or negative value falls back to the current page's element count.
                _numberOfRight = value <= 0 ? NumberOfCurrentPageElement : value;
                OnPropertyChanged(nameof(NumberOfRight));
            }
        }
        public ICommand Next { get; set; }
        public ICommand Previous { get; set; }
        public ICommand NextEx { get; set; }
        public ICommand PreviousEx { get; set; }
    }
}
