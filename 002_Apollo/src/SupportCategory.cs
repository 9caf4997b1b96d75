using System.Collections.ObjectModel;
using Models;

namespace Apollo
{
    public class SupportCategory : Observable
    {
        bool _isExpanded;
        public SupportCategory(string name)
        {
            Name = name;
            Subjects = new ObservableCollection<Subject>();
        }

        public string Name { get; set; }

        /// <summary>
        /// The notification is raised on every set, even when the value is unchanged, so expansion
        /// state can be bound.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded; set
            {
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public ObservableCollection<Subject> Subjects { get; set; }
    }
}
