// Stand-in for the Blend SDK's System.Windows.Interactivity behaviours, which NuGet does not serve
// here. Only what 002_Apollo uses: Interaction.Behaviors on an element, and Behavior<T> with
// AssociatedObject, OnAttached and OnDetaching. Behaviours are Freezables held in a
// FreezableCollection set on the element, so bindings on them (for example
// IsActive="{Binding ...}" in a DataTemplate) resolve against the element's DataContext.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : Freezable
    {
        internal DependencyObject Host { get; private set; }

        internal void Attach(DependencyObject host)
        {
            Host = host;
            OnAttached();
        }

        internal void Detach()
        {
            OnDetaching();
            Host = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject => (T)Host;
    }

    /// <summary>
    /// The behaviours of one element; each is attached when it joins and detached when it leaves.
    /// </summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private DependencyObject _host;
        private List<Behavior> _attached = new List<Behavior>();

        public BehaviorCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += (s, e) => Sync();
        }

        internal void Attach(DependencyObject host)
        {
            _host = host;
            Sync();
        }

        private void Sync()
        {
            if (_host == null) return;

            foreach (var behavior in _attached.Except(this).ToList()) behavior.Detach();
            foreach (var behavior in this.Except(_attached).ToList()) behavior.Attach(_host);
            _attached = this.ToList();
        }

        protected override Freezable CreateInstanceCore() => new BehaviorCollection();
    }

    public static class Interaction
    {
        // Registered under another name than "Behaviors", so that XAML does not read the
        // property directly (finding no collection) but calls GetBehaviors, which creates it.
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("BehaviorCollection", typeof(BehaviorCollection), typeof(Interaction));

        /// <summary>
        /// The element's behaviours; the collection is created on first use and stays with the
        /// element.
        /// </summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj.GetValue(BehaviorsProperty) is BehaviorCollection behaviors) return behaviors;

            behaviors = new BehaviorCollection();
            obj.SetValue(BehaviorsProperty, behaviors);
            behaviors.Attach(obj);
            return behaviors;
        }
    }
}
