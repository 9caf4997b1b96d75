/*
 * Bindable holder for proxy connection settings and a status text. Each setter stores the value
 * and raises PropertyChanged with the property's name, so bound fields refresh. Every value,
 * Password included, is kept as a plain string with no checks.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Apollo.Annotations;

namespace Apollo.Windows.Login
{
    public sealed class Proxy : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _password;
        private string _username;
        private string _port;
        private string _server;
        private string _status;

        public string Status
        {
            get => _status;
            set
            {
                _status = value;
                OnPropertyChanged();
            }
        }

        public string Server { get => _server; 
            set
            {
                _server = value; 
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Kept as text, so any input, numeric or not, is stored exactly as given.
        /// </summary>
        public string Port { get => _port; 
            set
            {
                _port = value; 
                OnPropertyChanged();
            }
        }

        public string Username { get => _username; 
            set
            {
                _username = value; 
                OnPropertyChanged();
            }
        }

        public string Password { get => _password; 
            set
            {
                _password = value; 
                OnPropertyChanged();
            }
        }

        [NotifyPropertyChangedInvocator]
        internal void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
