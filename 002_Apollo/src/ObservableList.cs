using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Apollo
{
    /// <summary>
    /// Observable collection that remembers whether items were added, removed or moved since it
    /// was built. A null source gives an empty collection.
    /// </summary>
    public class ObservableList<T> : ObservableCollection<T>
    {
        public ObservableList()
        {
        }

        public ObservableList(IEnumerable<T> collection) : base(collection ?? Enumerable.Empty<T>())
        {
        }

        /// <summary>
        /// The items given to the constructor do not count as a change.
        /// </summary>
        public bool IsCollectionChanged { get; private set; }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            IsCollectionChanged = true;
            base.OnCollectionChanged(e);
        }
    }
}
