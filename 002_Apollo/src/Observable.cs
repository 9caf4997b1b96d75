using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Apollo
{
    /// <summary>
    /// Bindable wrapper over an entity. A shallow copy of the entity taken at construction (and
    /// again by AcceptChanges) is the saved state: the entity's public read-write properties that
    /// differ from it are the changed properties, and RevertChanges copies it back. The entity is
    /// validated once when wrapped, so HasErrors holds before any property is touched.
    /// </summary>
    public abstract class Observable<T> : ValidatableObservable, IPropertyChangeTracker
    {
        private static readonly PropertyInfo[] TrackedProperties = typeof(T)
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(x => x.CanRead && x.GetSetMethod() != null && x.GetIndexParameters().Length == 0)
            .ToArray();

        private static readonly Func<object, object> ShallowCopy = (Func<object, object>)Delegate.CreateDelegate(
            typeof(Func<object, object>), typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic));

        private T _original;
        private bool _isChanged;

        protected Observable(T entity)
        {
            Entity = entity;
            _original = Copy(entity);
            Validate();
        }

        public T Entity { get; }

        public ObservableCollection<string> ChangedProperties { get; } = new ObservableCollection<string>();

        public Dictionary<string, object> ChangedPropertiesWithValue =>
            TrackedProperties.Where(x => ChangedProperties.Contains(x.Name)).ToDictionary(x => x.Name, x => x.GetValue(Entity));

        /// <summary>
        /// Recomputed after each change of an entity property; screens may also set it, for edits
        /// the entity comparison cannot see.
        /// </summary>
        public bool IsChanged
        {
            get => _isChanged;
            set
            {
                if (_isChanged == value) return;
                _isChanged = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True while RevertChanges runs, so change handlers can leave the restored values alone.
        /// </summary>
        public bool IsReverting { get; private set; }

        public void AcceptChanges()
        {
            _original = Copy(Entity);
            ChangedProperties.Clear();
            IsChanged = false;
        }

        public void DetectPropertyChanges()
        {
            foreach (var property in TrackedProperties)
            {
                var changed = !Equals(property.GetValue(_original), property.GetValue(Entity));
                if (changed && !ChangedProperties.Contains(property.Name)) ChangedProperties.Add(property.Name);
                else if (!changed) ChangedProperties.Remove(property.Name);
            }

            IsChanged = ChangedProperties.Count > 0;
        }

        /// <summary>
        /// The entity's value for the name at the last accept; null for a name the entity lacks.
        /// </summary>
        public object GetOriginalValue(string propertyName)
        {
            return TrackedProperties.FirstOrDefault(x => x.Name == propertyName)?.GetValue(_original);
        }

        /// <summary>
        /// Every binding is refreshed afterwards, and validation runs on the restored values.
        /// </summary>
        public void RevertChanges()
        {
            IsReverting = true;
            try
            {
                foreach (var property in TrackedProperties) property.SetValue(Entity, property.GetValue(_original));
                ChangedProperties.Clear();
                IsChanged = false;
                OnPropertyChanged(string.Empty);
            }
            finally
            {
                IsReverting = false;
            }
        }

        public void RaisePropertyChange(params string[] propertyNames)
        {
            foreach (var name in propertyNames) OnPropertyChanged(name);
        }

        /// <summary>
        /// Only a name the entity also has starts change detection, so notices of the wrapper's own
        /// properties leave IsChanged alone.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (TrackedProperties.Any(x => x.Name == propertyName)) DetectPropertyChanges();
            base.OnPropertyChanged(propertyName);
        }

        private static T Copy(T entity) => entity == null ? default : (T)ShallowCopy(entity);
    }
}
