/*
 * A tab header control that shows an upper-cased label and carries the UI element and unique key
 * of its sheet. Setting its dirty, selected or close-label flag updates a matching visual part.
 * Closing this tab, whether by the close label, a middle click or the context menu, goes through
 * OnCloseTab, which asks for confirmation when the tab is dirty. The other context-menu entries
 * call the active screen directly. As an IEqualityComparer, it compares tabs by UniqueValue alone.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.NavigationBases;
using Apollo.Windows.Main;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Interaction logic for TabItem.xaml
    /// </summary>
    public partial class TabItem : IEqualityComparer<TabItem>
    {
        public TabItem(string label, string uniqueValue, UIElement uiElementData)
        {
            InitializeComponent();

            // The label is stored upper-cased, so reading Label returns the upper-cased text.
            Label = label.ToUpper();
            UniqueValue = uniqueValue;
            UIElementData = uiElementData;
            IsDirty = false;

            // The context menu shows only if the active screen's active sheet is ISavable when the
            // tab is built; this is not checked again later.
            TabItemContextMenu.Visibility = NavigationManager.GetActiveScreen().GetActiveSheet() is ISavable ?
                Visibility.Visible : Visibility.Collapsed;
        }

        public event EventHandler LabelChanged;

        private bool _isCloseLabelVisible;

        public bool IsCloseLabelVisible
        {
            get => _isCloseLabelVisible;
            set
            {
                _isCloseLabelVisible = value;
                CloseLabel.Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }


        private bool _isDirty;

        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                _isDirty = value;
                if(DirtyLabel != null)
                    DirtyLabel.Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (value)
                {
                    NameLabel.Style = Application.Current.Resources["TabItemSelected"] as Style;
                }
                else
                {
                    NameLabel.Style = Application.Current.Resources["TabItem"] as Style;
                }

                _isSelected = value;
            }
        }


        public string Label
        {
            get => NameLabel.Text;
            set => NameLabel.Text = value;
        }

        public UIElement UIElementData { get; set; }

        public string UniqueValue { get; set; }

        /// <summary>
        /// Two tabs match when their UniqueValue strings are equal; two null tabs also match.
        /// </summary>
        public bool Equals(TabItem x, TabItem y)
        {
            return x?.UniqueValue == y?.UniqueValue;
        }

        public int GetHashCode(TabItem obj)
        {
            // A null tab or a null UniqueValue makes this throw.
            return obj.UniqueValue.GetHashCode();
        }

        public void OnCloseTab()
        {
            // A dirty tab asks first: the sheet closes by its UniqueValue only if the user picks
            // Close, and Cancel does nothing.
            if (IsDirty)
            {
                AlertManager.ShowAlert(0,
                    LocalizationService.Globalization.Translate("HaveUnsavedChanges"),
                    LocalizationService.Globalization.Translate("ScreenCloseConfirmMsg"),
                    LocalizationService.Globalization.Translate("Cancel"),
                    LocalizationService.Globalization.Translate("Close"),
                    no => { }, yes =>
                    {
                        NavigationManager.GetActiveScreen().CloseSheet(UniqueValue);
                    });
            }
            else
            {
                NavigationManager.GetActiveScreen().CloseSheet(UniqueValue);
            }
        }

        internal void OnLabelChanged()
        {
            LabelChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnMouseDownCloseLabel(object sender, MouseButtonEventArgs e)
        {
            OnCloseTab();
            // Marking the event handled stops it from bubbling on to the tab's own mouse handlers.
            e.Handled = true;
        }


        private void TabItem_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // A middle click closes only tabs whose close label is visible; other buttons pass
            // through unhandled.
            if (e.ChangedButton != MouseButton.Middle || !IsCloseLabelVisible) return;
            OnCloseTab();
            e.Handled = true;
        }

        /// <summary>
        /// Closes through OnCloseTab, with its unsaved-changes prompt.
        /// </summary>
        private void CloseThisTab(object sender, RoutedEventArgs e)
        {
            OnCloseTab();
        }

        private void CloseOtherTabs(object sender, RoutedEventArgs e)
        {
            // These context-menu entries skip the unsaved-changes prompt and do nothing when no
            // screen is active.
            NavigationManager.GetActiveScreen()?.CloseAllActiveSheet(UniqueValue);
        }

        private void CloseAllTabs(object sender, RoutedEventArgs e)
        {
            NavigationManager.GetActiveScreen()?.CloseAllActiveSheet();
        }
    }
}
