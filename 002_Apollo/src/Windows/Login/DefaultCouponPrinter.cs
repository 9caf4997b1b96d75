/*
 * Holds a coupon printer's name as a bindable object; assigning Name stores it and raises
 * PropertyChanged so bound views refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Apollo.Annotations;

namespace Apollo.Windows.Login
{
    public sealed class DefaultCouponPrinter : INotifyPropertyChanged
    {
        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The property name comes from CallerMemberName, here "Name"; nothing is raised when no
        /// handler is attached.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        internal void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
