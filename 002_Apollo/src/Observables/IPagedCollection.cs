/*
 * The paging state for a collection: the current page, a skip/take window, the total and side
 * counts, and commands to step forward and back, including extended steps.
 */
using System.Windows.Input;

namespace Apollo.Observables
{
    public interface IPagedCollection
    {
        int CurrentPage { get; set; }
        int NumberOfCurrentPageElement { get; set; }
        int Skip { get; set; }
        int Take { get; set; }
        int TotalCount { get; set; }
        int NumberOfLeft { get; set; }
        int NumberOfRight { get; set; }
        ICommand Next { get; set; }
        ICommand Previous { get; set; }
        ICommand NextEx { get; set; }
        ICommand PreviousEx { get; set; }
    }
}
