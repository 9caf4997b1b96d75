/*
 * Bindable login form state: user name, mall code, settings and a Caps Lock hint. A key hook from
 * NativeMethods reports key presses, and when the key is Caps Lock the model raises a change for
 * the hint so the bound text re-reads the keyboard state.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Apollo.Annotations;
using Apollo.Helpers;
using LocalizationService;

namespace Apollo.Windows.Login
{
    public sealed class LoginModel : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        string _username;
        string _mallcode;
        SettingsModel _settingsModel;

        public LoginModel()
        {
            NativeMethods.OnKeyDown += InterceptKeys_OnKeyUp;
        }
        private void InterceptKeys_OnKeyUp(object sender, KeyUpEventArgs e)
        {
            // Compares against Caps Lock's virtual key code, so any other key leaves the hint
            // alone.
            if (e.KeyCode != System.Windows.Input.KeyInterop.VirtualKeyFromKey(Key.CapsLock))
            {
                return;
            }

            OnPropertyChanged(nameof(CapsLockKeyTextNotification));
        }

        // ReSharper disable once UnusedMember.Global
        public string Username
        {
            get => _username;
            [UsedImplicitly]
            set
            {
                _username = value;
                OnPropertyChanged();
            }
        }

        //Hardcodet - value may not be longer than mallcode
        [MaxLength(10)]
        public string MallCode
        {
            get => _mallcode;
            [UsedImplicitly]
            set
            {
                _mallcode = value;
                OnPropertyChanged();
            }
        }

        public string CapsLockKeyTextNotification
        {
            // Computed on every read from the live toggle state: the translated "CapsLockKey" text
            // while Caps Lock is on, an empty string otherwise. Nothing stores the value, so
            // bindings see a change only after a notification.
            get => Keyboard.GetKeyStates(Key.CapsLock).HasFlag(KeyStates.Toggled) ? Globalization.Translate("CapsLockKey") : "";
        }

        // ReSharper disable once UnusedMember.Global
        public SettingsModel SettingsModel
        {
            get => _settingsModel;
            [UsedImplicitly]
            set
            {
                _settingsModel = value;
                OnPropertyChanged();
            }
        }

        [NotifyPropertyChangedInvocator]
        internal void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
