/*
 * Bindable settings for printers, the proxy and the data center. Setting Server does more than
 * store a value: it records the choice through RegistryHelper and points the service proxy's base
 * path at that data center's address. Servers exposes the same Constants.Servers dictionary that
 * the setter uses for its lookups.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ApolloServiceProxy;
using Apollo.Annotations;
using Apollo.Helpers;

namespace Apollo.Windows.Login
{
    public sealed class SettingsModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        // ReSharper disable once UnusedMember.Global
        public SettingsModel()
        {
        }

        private ObservableCollection<string> _printers;
        private bool _isChanged;
        private DefaultCouponPrinter _defaultCouponPrinter;
        private DefaultCardPrinter _defaultCardPrinter;
        private Apollo.Windows.Login.Proxy _proxy;
        private string _server;

        /// <summary>
        /// Replacing the collection raises a change. Additions and removals inside it are reported
        /// by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<string> Printers
        {
            get => _printers;
            [UsedImplicitly]
            set
            {
                _printers = value;
                OnPropertyChanged();
            }
        }

        public DefaultCouponPrinter DefaultCouponPrinter
        {
            get => _defaultCouponPrinter;
            [UsedImplicitly]
            set
            {
                _defaultCouponPrinter = value;
                OnPropertyChanged();
            }
        }

        public DefaultCardPrinter DefaultCardPrinter
        {
            get => _defaultCardPrinter;
            [UsedImplicitly]
            set
            {
                _defaultCardPrinter = value;
                OnPropertyChanged();
            }
        }

        public Apollo.Windows.Login.Proxy Proxy
        {
            get => _proxy;
            [UsedImplicitly]
            set
            {
                _proxy = value;
                OnPropertyChanged();
            }
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public string Server
        {
            get => _server;
            // The field and RegistryHelper.DataCenter are set before the lookup, so a failure
            // below leaves them changed. A key missing from Constants.Servers falls back to the
            // "DC-1" entry, so an unknown value still sets the base path to that entry's address.
            // ContainsKey throws for a null value, and the indexer throws if "DC-1" is absent.
            set
            {
                _server = value;
                RegistryHelper.DataCenter = value;
                var servers = Constants.Servers;
                var server = servers["DC-1"];
                if (servers.ContainsKey(value))
                {
                    server = servers[value];
                }
                Initialize.Setup().SetBasePath(server);
                OnPropertyChanged();
            }
        }

        public Dictionary<string, string> Servers => Constants.Servers;

        /// <summary>
        /// Only stores the flag and notifies; nothing in this class sets it.
        /// </summary>
        public bool IsChanged
        {
            get => _isChanged; set
            {
                _isChanged = value;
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
