/*
 * Base class for user controls that pair with a TabItem and with NavigationManager. It mirrors its
 * closable flag, label and dirty state onto the attached TabItem, so these settings reach the tab
 * only when one is assigned. It keeps hotkey bindings, which OnHotKeyPressed matches against
 * incoming keys and modifiers. It also keeps warning banners placed in the active screen's
 * warnings panel, each shown only while its condition holds and this sheet is the active one.
 * Handlers are unhooked on Unloaded and rehooked on Loaded. Subclasses override the focus hooks.
 */
using Apollo.Annotations;
using Apollo.User_Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using NotNull = Apollo.Annotations.NotNullAttribute;
using Control = System.Windows.Controls.Control;
using TabControl = System.Windows.Controls.TabControl;
using TabItem = Apollo.User_Controls.TabItem;
using UserControl = System.Windows.Controls.UserControl;

namespace Apollo.NavigationBases
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public abstract class Sheet : UserControl
    {
        #region Properties

        #region Data

        /// <summary>
        /// Each entry holds a key, the required Ctrl, Alt and Shift states, and the action to run;
        /// null means that modifier is not checked. Entries are only ever added, so registering the
        /// same combination twice runs both actions.
        /// </summary>
        [NotNull, ItemNotNull] private readonly List<Tuple<Key, bool?, bool?, bool?, Action>> _keyList =
            new List<Tuple<Key, bool?, bool?, bool?, Action>>();

        #endregion

        #region Warnings

        /// <summary>
        /// Pairs a warning id with its banner; AddWarningCondition locks on this list while adding.
        /// </summary>
        private readonly IList<Tuple<int, Border>> _warningMessages =
            new List<Tuple<int, Border>>();

        #endregion

        #region General

        private string _sheetName;
        private TabItem _tabItem;
        /// <summary>
        /// Defaults to closable; the TabItem setter copies it to IsCloseLabelVisible whenever a tab
        /// is attached.
        /// </summary>
        private bool _isClosable = true;

        [NotNull, ItemNotNull]
        public ObservableCollection<ExtraAction> ExtraActions = new ObservableCollection<ExtraAction>();

        #endregion

        #region Basic

        /// <summary>
        /// Determines the mode of the Sheet
        /// If the Sheet has been changed, while the IsClosable is true,
        /// Sheet will be asking you to confirm close the Sheet.
        /// </summary>
        public bool IsClosable
        {
            // Reading the property also re-syncs the tab's close label, so a tab whose flag was
            // changed elsewhere is brought back in line.
            get
            {
                if (TabItem != null)
                    TabItem.IsCloseLabelVisible = _isClosable;
                return _isClosable;
            }
            set
            {
                _isClosable = value;
                if (TabItem != null) TabItem.IsCloseLabelVisible = value;
            }
        }

        #region Label manage

        /// <summary>
        /// Id of the sheet, use for internal reference
        /// </summary>
        public string SheetId { get; protected set; }

        /// <summary>
        /// Determine how the label on the tabs will be shown.
        /// We are not updating this value when it changes. (the label will also not change, just not updating this string)
        /// </summary>
        [CanBeNull]
        public string SheetName
        {
            get { return _sheetName; }
            // Pushes the label to the tab and raises its label-changed notification; without a tab
            // only the field is stored.
            protected set
            {
                _sheetName = value;
                if (TabItem != null) TabItem.Label = _sheetName;
                TabItem?.OnLabelChanged();
            }
        }

        #endregion

        #endregion

        #region Tab Item

        /// <summary>
        /// Delegates to the tab's IsDirty; without a tab it reads false and writes are dropped.
        /// </summary>
        internal bool IsDataDirty
        {
            get { return TabItem?.IsDirty ?? false; }
            set
            {
                if (TabItem != null) 
                    TabItem.IsDirty = value;
            }
        }

        internal TabItem TabItem
        {
            get { return _tabItem; }
            // Assigning a tab applies the stored closable flag but not SheetName.
            set
            {
                _tabItem = value;
                if (_tabItem != null)
                    _tabItem.IsCloseLabelVisible = _isClosable;
            }
        }

        #endregion

        #endregion

        #region Events

        #region Warnings

        /// <summary>
        /// Add a warning to the sheet, if the condition is met.
        /// </summary>
        /// <param name="dataObject">item to triger the update when it changes</param>
        /// <param name="condition">condition for the warning to be displayed, triged when the dataObject properties are changed</param>
        /// <param name="warningMessage">message to be displayed.</param>
        /// <param name="mutate">use this if your data object will be mutated/hot swapped </param>
        /// <typeparam name="T">the type of the observable</typeparam>
        public void AddWarningCondition<T>([NotNull] T dataObject, [NotNull] Func<T, bool> condition, string warningMessage, bool mutate = true)
            where T : INotifyPropertyChanged
        {
            var internalDataObject = dataObject;
            var internalCondtition = condition;
            lock (_warningMessages)
            {
                // Ids are one above the largest present: with ids 1 and 3 the new id is 4; with
                // none, DefaultIfEmpty gives 0 and the id is 1.
                var id = _warningMessages.Select(w => w.Item1).DefaultIfEmpty(0).Max() + 1;
                var warningMessageBorder = CreateWarningBorder(warningMessage);
                // The first visibility check tests only the condition, not whether this sheet is
                // active; the handlers below add that check.
                warningMessageBorder.Visibility = internalCondtition.Invoke(internalDataObject) ? Visibility.Visible : Visibility.Collapsed;
                void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
                {
                    // Runs on any property change of the data object and shows the banner only
                    // when this sheet is the active one; Single throws unless the id is present
                    // exactly once.
                    _warningMessages.Single(x => x.Item1 == id).Item2.Visibility = internalCondtition.Invoke(internalDataObject) && Equals(NavigationManager.GetActiveSheet(), this)
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                }

                // Builds the banner from application resources and starts it collapsed; FontSize
                // falls back to 8 when the resource is missing or not a double.
                static Border CreateWarningBorder(string message)
                {
                    var textBlock = new TextBlock
                    {
                        Text = message,
                        Foreground = Application.Current.FindResource("WarningTextBrush") as SolidColorBrush,
                        FontSize = (Application.Current.FindResource("FontSize-TextBox") as double?) ?? 8,
                        FontFamily = Application.Current.FindResource("RobotoRegular") as FontFamily,
                        TextAlignment = TextAlignment.Center
                    };

                    var warningsPanel = new Border
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Padding = new Thickness(12, 16, 12, 12),
                        Margin = new Thickness(0, -1, 0, 0),
                        Background = Application.Current.FindResource("Gray300Brush") as SolidColorBrush,
                        Child = textBlock,
                        Visibility = Visibility.Collapsed,
                        BorderThickness = new Thickness(0, 0, 0, 1),
                        BorderBrush = Application.Current.FindResource("DividerBrush") as SolidColorBrush
                    };
                    return warningsPanel;
                }

                // Uses the sheet carried by the event, args.NewSheet, instead of asking
                // NavigationManager.
                void OnActiveSheetChanged(object sender, ActiveSheetChangedEventArgs args)
                {
                    _warningMessages.Single(x => x.Item1 == id).Item2.Visibility = internalCondtition.Invoke(internalDataObject) && Equals(args.NewSheet, this) ? Visibility.Visible : Visibility.Collapsed; 
                }
                // The banner goes into the panel of the screen that is active when the condition
                // is registered.
                NavigationManager.GetActiveScreen().WarningsPanel.Children.Add(warningMessageBorder);
                _warningMessages.Add(new Tuple<int, Border>(id, warningMessageBorder));
                dataObject.PropertyChanged += OnPropertyChanged;
                NavigationManager.ActiveSheetChanged += OnActiveSheetChanged;
                // Tracks whether the handlers are unsubscribed, so repeated Unloaded or Loaded
                // events neither remove nor add them twice.
                var detached = false;
                Unloaded += (s, e) =>
                {
                    if (detached) return;
                    detached = true;
                    dataObject.PropertyChanged -= OnPropertyChanged;
                    NavigationManager.ActiveSheetChanged -= OnActiveSheetChanged;
                    warningMessageBorder.Visibility = Visibility.Collapsed;
                };
                Loaded += (s, e) =>
                {
                    if (!detached) return;
                    detached = false;
                    dataObject.PropertyChanged += OnPropertyChanged;
                    NavigationManager.ActiveSheetChanged += OnActiveSheetChanged;
                    // Re-evaluates right after reattaching, because property changes made while
                    // unloaded were not observed.
                    OnPropertyChanged(dataObject, new PropertyChangedEventArgs(null));
                };
            }
        }

        #endregion

        public void SetControlStatus([NotNull] Control treeViewItem, bool isActive)
        {
            // Inactive controls are disabled and dimmed to 0.1 opacity rather than hidden.
            var opacityValue = isActive ? 1.0 : 0.1;
            treeViewItem.IsEnabled = isActive;
            treeViewItem.Opacity = opacityValue;
        }

        #region HotKey

        public void RegisterHotKey(Key key, bool? ctrl, bool? alt, bool? shift, Action action)
        {
            this._keyList.Add(Tuple.Create(key, ctrl, alt, shift, action));
        }

        /// <summary>
        /// Modifier states arrive as functions that may be null; a null function compares unequal
        /// to a required true or false, so such a binding is skipped.
        /// </summary>
        internal void OnHotKeyPressed(Key key, Func< bool> ctrl, Func<bool> alt, Func<bool> shift)
        {
            if(!this._keyList.Any())
                return;

            // Example: a binding (S, true, null, false) fires for S when Ctrl is down and Shift is
            // up, whatever Alt is. Every matching binding runs, in registration order.
            foreach (var item in _keyList.Where(r => r.Item1 == key && (r.Item2 == null || r.Item2 == ctrl?.Invoke()) && (r.Item3 == null || r.Item3 == alt?.Invoke()) && (r.Item4 == null || r.Item4 == shift?.Invoke())))
            {
                item.Item5?.Invoke();
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Empty by default; subclasses override these to react when the sheet or its screen gains
        /// focus.
        /// </summary>
        public virtual void OnFocusSheet() { }

        public virtual void OnFocusScreen(bool isFirstActivation) { }

        #endregion

        #region Static Methods

        /// <summary>
        /// Hides every child of contentPlace, then shows and focuses element, and returns item
        /// unchanged.
        /// </summary>
        public static TreeViewItem ToVisible(Grid contentPlace, UIElement element, TreeViewItem item)
        {
            contentPlace.SetAllChildrenToInvisible();
            element.Visibility = Visibility.Visible;
            element.Focus();
            return item;
        }

        #endregion
    }
}
