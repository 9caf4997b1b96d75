/*
 * Base class that records which properties differ from their first recorded value. A derived
 * setter calls OnPropertyChanging with the old value, then OnPropertyChanged. A handler attached
 * in the constructor then reads the new value by reflection, updates ChangedFields and sets
 * IsChanged. AcceptChanges turns current values into new baselines.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Models
{
    public abstract class Observable : INotifyPropertyChanged, IChangeTracking, INotifyPropertyChanging
    {
        /// <summary>
        /// Backing value for IsChanged, read and written only under
        /// _notifyingObjectIsChangedSyncRoot.
        /// </summary>
        private bool _notifyingObjectIsChanged;

        [NotSqlColumn]
        public ObservableCollection<string> ChangedFields { get; } = new ObservableCollection<string>();

        private readonly object _notifyingObjectIsChangedSyncRoot = new object();
        /// <summary>
        /// Callbacks per property name; several registrations for one name are combined into one
        /// multicast delegate.
        /// </summary>
        private readonly Dictionary<string, Delegate> _changeActions = new Dictionary<string, Delegate>();
        /// <summary>
        /// Baseline value per property name, added on the first OnPropertyChanging for that name
        /// and replaced only by AcceptChanges.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> _originalValueDictionary = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Subscribing here puts the tracking handler first in PropertyChanged's invocation list,
        /// ahead of any outside subscriber.
        /// </summary>
        protected Observable() => PropertyChanged += OnNotifiedOfPropertyChanged;

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        [NotSqlColumn]
        public bool IsChanged
        {
            get { lock (_notifyingObjectIsChangedSyncRoot) { return _notifyingObjectIsChanged; } }

            protected internal set
            {
                lock (_notifyingObjectIsChangedSyncRoot) {
                    // An unchanged value raises no notification; a change is announced while the
                    // lock is held, so its handlers run under it.
                    if (_notifyingObjectIsChanged == value) { return; }

                    _notifyingObjectIsChanged = value;
                    OnPropertyChanged(nameof(IsChanged));
                }
            }
        }

        /// <summary>
        /// If Name's baseline is "A" and it was set to "B", AcceptChanges makes "B" the baseline,
        /// so a later set to "A" counts as a change.
        /// </summary>
        public void AcceptChanges()
        {
            foreach (var name in ChangedFields)
                _originalValueDictionary[name] = GetPropertyValue(name);

            ChangedFields.Clear();
            IsChanged = false;
        }

        public virtual void AfterPropertyChanged(string propertyName)
        {
        }

        public void RaisePropertyChange(params string[] propertNames)
        {
            foreach (var name in propertNames) OnPropertyChanged(name);
        }

        /// <summary>
        /// The handler ignores the property name, so it also fires for IsChanged notifications.
        /// </summary>
        public void WhenAnyPropertyChanged(Action action) => PropertyChanged += (s, e) => action();

        public void WhenPropertyChanged(string propertyName, Action action)
        {
            if (!_changeActions.ContainsKey(propertyName)) _changeActions.Add(propertyName, action);
            else _changeActions[propertyName] = Delegate.Combine(_changeActions[propertyName], action);
        }

        public void WhenPropertiesChanged(IEnumerable<string> propertyNames, Action action)
        {
            foreach (var propName in propertyNames)
                if (!_changeActions.ContainsKey(propName)) _changeActions.Add(propName, action);
                else _changeActions[propName] = Delegate.Combine(_changeActions[propName], action);
        }

        /// <summary>
        /// Event subscribers, the tracking handler included, run first, then any callback
        /// registered for this name, then AfterPropertyChanged.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            if (propertyName != null && _changeActions.TryGetValue(propertyName, out var action))
                action.DynamicInvoke();
            AfterPropertyChanged(propertyName);
        }

        /// <summary>
        /// Only the first value passed for a name becomes its baseline. A property never passed
        /// through here is not tracked.
        /// </summary>
        protected void OnPropertyChanging(object value, [CallerMemberName]string propertyName = null)
        {
            if (propertyName != null && !_originalValueDictionary.ContainsKey(propertyName))
                _originalValueDictionary.TryAdd(propertyName, value);

            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        /// <summary>
        /// Returns null when the type has no public property of that name.
        /// </summary>
        private object GetPropertyValue(string propertyName) => GetType().GetProperty(propertyName)?.GetValue(this);

        private void OnNotifiedOfPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsChanged and ChangedFields are skipped so the handler does not track its own
            // bookkeeping.
            if (e != null && e.PropertyName != null &&
                !string.Equals(e.PropertyName, nameof(IsChanged), StringComparison.Ordinal) &&
                !string.Equals(e.PropertyName, nameof(ChangedFields), StringComparison.Ordinal) &&
                _originalValueDictionary.ContainsKey(e.PropertyName))
            {
                var newValue = GetPropertyValue(e.PropertyName);
                // Baseline "A" then set "B" adds the name and IsChanged becomes true; setting "A"
                // again removes it and IsChanged becomes false.
                if (!object.Equals(_originalValueDictionary[e.PropertyName], newValue))
                {
                    if (!ChangedFields.Contains(e.PropertyName)) ChangedFields.Add(e.PropertyName);
                }
                else ChangedFields.Remove(e.PropertyName);
                IsChanged = ChangedFields.Any();
            }
        }
    }
}
