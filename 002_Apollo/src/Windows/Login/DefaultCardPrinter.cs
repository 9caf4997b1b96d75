/*
 * Holds the settings for a card printer as a bindable object: a name, top margin, left margin and
 * font size, all kept as plain strings with no parsing or range checks here. Each setter stores
 * its value and then raises PropertyChanged, so any bound view re-reads that property.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Apollo.Annotations;

namespace Apollo.Windows.Login
{
    public sealed class DefaultCardPrinter: INotifyPropertyChanged
    {
        private string _name;
        private string _topMargin;
        private string _leftMargin;
        private string _fontSize;

        public string Name
        {
            get => _name;
            set
            {
                // The event is raised on every assignment, even when the new value equals the old
                // one.
                _name = value;
                OnPropertyChanged();
            }
        }

        public string TopMargin
        {
            get => _topMargin;
            set
            {
                _topMargin = value;
                OnPropertyChanged();
            }
        }

        public string LeftMargin
        {
            get => _leftMargin;
            set
            {
                _leftMargin = value;
                OnPropertyChanged();
            }
        }

        public string FontSize
        {
            get => _fontSize;
            set
            {
                _fontSize = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling setter's name, so assigning TopMargin raises the
        /// event with "TopMargin"; with no subscribers the null-conditional call does nothing.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        internal void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
