/*
 * Hosts a set of sheets in one screen, pairing each sheet with a tab in ItemsPanel and showing the
 * sheet's element inside SheetPresenterGrid. Activation goes through SetActiveSheet, which
 * registers new sheets via TryAddSheet and TryAddItem, records the active sheet, selects its tab
 * and notifies NavigationManager. Tab clicks route back into SetActiveSheet, and the SelectedItem
 * setter hides every presented element except the selected one and moves SelectionIndicator under
 * the tab. _sheets and the two panels must stay in step: closing removes the tab, the list entry
 * and the sheet element together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.Annotations;
using Apollo.User_Controls;
using Apollo.Windows.Main;
using TabItem = Apollo.User_Controls.TabItem;

namespace Apollo.NavigationBases
{
    public abstract partial class Screen : UserControl
    {
        /// <summary>
        /// Ordered list of open sheets; the order decides which sheet becomes active after a close,
        /// since CloseSheet picks the first remaining one.
        /// </summary>
        private readonly IList<Sheet> _sheets = new List<Sheet>();
        
        /// <summary>
        /// Only SetActiveSheet assigns this; CloseSheet does not clear it.
        /// </summary>
        private Sheet _activeSheet;

        protected Screen()
        {
            InitializeComponent();
        }

        public string ScreenName { get; protected set; }
    
        private TabItem _selectedItem;
        public TabItem SelectedItem
        {
            get => _selectedItem;
            // Deselects the old tab before swapping so at most one tab shows as selected; setting
            // null only deselects and leaves element visibility and the indicator unchanged.
            set
            {
                if (_selectedItem != null)
                    _selectedItem.IsSelected = false;

                _selectedItem = value;

                if (_selectedItem == null)
                    return;

                // Hides every child of SheetPresenterGrid, then reveals only the selected tab's
                // element, so exactly one sheet is visible.
                foreach (var item in SheetPresenterGrid.Children.OfType<UIElement>())
                    item.Visibility = Visibility.Hidden;

                _selectedItem.UIElementData.Visibility = Visibility.Visible;
                _selectedItem.IsSelected = true;

                // The indicator is repositioned when the tab finishes loading or resizes, since
                // its position and width are unknown until layout has run.
                _selectedItem.Loaded += (s, e) => MoveIndicator();
                _selectedItem.SizeChanged += (s, e) => MoveIndicator();

                MoveIndicator();
            }
        }
    
        private TabItem GetTabItem(string uniqueValue) => ItemsPanel.Children.OfType<TabItem>().FirstOrDefault(t => t.UniqueValue == uniqueValue);

        public bool IsExistTabItem(string uniqueValue) => ItemsPanel.Children.OfType<TabItem>().Any(t => t.UniqueValue == uniqueValue);

        /// <summary>
        /// Removes the tab and its presented element and detaches the click handler; an unknown
        /// value does nothing.
        /// </summary>
        private void RemoveTabItem(string uniqueValue)
        {
            var foundItem = ItemsPanel.Children.OfType<TabItem>().FirstOrDefault(t => t.UniqueValue == uniqueValue);

            if (foundItem == null)
                return;

            SheetPresenterGrid.Children.Remove(foundItem.UIElementData);
            foundItem.MouseDown -= ItemClicked;
            ItemsPanel.Children.Remove(foundItem);
        }

        /// <summary>
        /// Cycles forward with wraparound: with three tabs, a tab at index 2 gives index 3, which
        /// equals the count, so index 0 is selected. A tab not in the panel gives IndexOf -1, so
        /// the first tab is chosen.
        /// </summary>
        public void SelectNextTab(TabItem item)
        {
            var index = ItemsPanel.Children.IndexOf(item) + 1;
            if (ItemsPanel.Children.Count <= index)
                index = 0;
            SelectedItem = (TabItem) ItemsPanel.Children[index];
        }

        /// <summary>
        /// Cycles backward: index 0 gives -1, which wraps to the last tab at Count - 1.
        /// </summary>
        public void SelectPreviousTab(TabItem item)
        {
            var index = ItemsPanel.Children.IndexOf(item) - 1;
            if (index < 0)
                index = ItemsPanel.Children.Count - 1;
            SelectedItem = (TabItem)ItemsPanel.Children[index];
        }
        
        /// <summary>
        /// Returns false without changing the selection when no tab carries uniqueValue.
        /// </summary>
        private bool SelectTabItem(string uniqueValue)
        {
            // Locate the object containing the uniqueValue property
            var foundItem = GetTabItem(uniqueValue);

            // If the foundItem object was not set, return false
            if (foundItem == null)
                return false;

            // Set the result as the SelectedItem object
            SelectedItem = foundItem;

            return true;
        }
        
        /// <summary>
        /// Returns true only when the tab was newly added; a null tab or an already present equal
        /// tab both give false, and the existing tab is selected only when setSelected is true.
        /// </summary>
        private bool TryAddItem(TabItem tabItem, bool setSelected = true)
        {
            // If the item specified is null, return false
            if (tabItem == null)
                return false;

            // Check the items panel to see if the tabItem already exist
            var foundItem = ItemsPanel.Children.OfType<TabItem>().FirstOrDefault(t => t.Equals(t, tabItem));


            // If the item is exist, just selected it and return false
            if (foundItem != null)
            {
                if (setSelected)
                    SelectedItem = foundItem;

                return false;
            }

            // Relabelling changes the tab width, so the indicator is realigned.
            tabItem.LabelChanged += delegate
            {
                MoveIndicator();
            };

            tabItem.IsSelected = false;

            // The click handler attached here is detached again in RemoveTabItem.
            tabItem.MouseDown += ItemClicked;

            ItemsPanel.Children.Add(tabItem);

            // Set the visibility of the UIElement to collapsed
            tabItem.UIElementData.Visibility = Visibility.Collapsed;

            // Elements join the presenter grid hidden and only the SelectedItem setter reveals
            // one, so adding a tab does not change what is shown.
            SheetPresenterGrid.Children.Add(tabItem.UIElementData);

            // Return true to indicate the operation was
            // successful.
            return true;
        }

        /// <summary>
        /// Closes the sheet with the given id.
        /// </summary>
        /// <param name="id">The sheet id</param>
        protected internal void CloseSheet([NotNull]string id) => CloseSheet(_sheets.SingleOrDefault(x => x.SheetId == id));

        /// <summary>
        /// Closes the referenced sheet.
        /// </summary>
        /// <param name="sheet">The referenced sheet</param>
        protected internal void CloseSheet(Sheet sheet)
        {
            // Since TryAddSheet rejects repeated ids, the SingleOrDefault in the id overload finds
            // at most one match; no match arrives here as null and is ignored.
            if (sheet == null)
                return;

            RemoveTabItem(sheet.SheetId);
            _sheets.Remove(sheet);
            SheetPresenterGrid.Children.Remove(sheet);
            // Removing before activating means the first remaining sheet becomes active; if none
            // remain, no sheet is activated.
            var nextSheet = _sheets.FirstOrDefault();
            // Activation moves to the first remaining sheet even when the closed sheet was not the
            // active one.
            if (nextSheet != null)
                SetActiveSheet(nextSheet);
            // Forces a full collection, waits for finalizers, then collects again so objects
            // released by those finalizers are reclaimed too.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Casts the current sheet; throws InvalidCastException if it is of another type, and
        /// returns null when none has been activated.
        /// </summary>
        protected internal T GetActiveSheet<T>() where T : Sheet => (T) _activeSheet;
        protected internal Sheet GetActiveSheet() => _activeSheet;

        protected internal void CloseAllActiveSheet(string sheetIdToExclude = null)
        {
            // The matching sheets are copied with ToList first, because CloseSheet removes from
            // _sheets during the loop. Non-closable sheets and the excluded id stay open, and each
            // close activates the first remaining sheet.
            foreach (var item in _sheets?.Where(q => q.IsClosable && q.SheetId != sheetIdToExclude).ToList())
                CloseSheet(item);
        }
        
        protected internal Sheet GetSheet(string id) => _sheets.FirstOrDefault(x => x.SheetId == id);
        
        /// <summary>
        /// Single throws when no sheet has the id, unlike GetSheet, which returns null.
        /// </summary>
        private T SetActiveSheet<T>(string id) where T : Sheet => SetActiveSheet((T)_sheets.Single(x => x.SheetId == id));
        protected internal Sheet SetActiveSheet(string id) => SetActiveSheet<Sheet>(id);
        
        protected internal T SetActiveSheet<T>(T sheet) where T : Sheet
        {
            // Re-activating the current sheet only refreshes the save icon text; there is no tab
            // reselection, focus call or event.
            if (Equals(_activeSheet, sheet))
            {
                SetActionButtonText();

                return (T)_activeSheet;
            }

            // Unregistered sheets are counted by exact runtime type: with ten of that type already
            // open, an eleventh shows the alert and the previous active sheet is returned
            // unchanged.
            if (_sheets.All(s => s.SheetId != sheet.SheetId))
            {
                var sameTypeSheetCount = _sheets.Count(x => x.GetType() == sheet.GetType());

                if (sameTypeSheetCount >= 10)
                {
                    AlertManager.ShowAlert(111, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("MaxNumberOfWindow"), LocalizationService.Globalization.Translate("Ok"), ok => {}, true);
                    return (T) _activeSheet;
                }

                TryAddSheet(sheet);
            }

            // The order from here matters: the tab lookup needs the sheet registered above, and
            // listeners of the event see the new active sheet.
            _activeSheet = sheet;

            SelectTabItem(sheet.SheetId);
            SetActionButtonText();
            sheet.OnFocusSheet();

            NavigationManager.OnActiveSheetChanged(new ActiveSheetChangedEventArgs(_activeSheet));

            return (T) _activeSheet;
        }

        /// <summary>
        /// Rejects repeated ids before touching any collection, so _sheets never holds two sheets
        /// with one id.
        /// </summary>
        protected bool TryAddSheet<T>(T sheet) where T : Sheet
        {
            if (_sheets.Any(x => x.SheetId == sheet.SheetId))
                return false;

            _sheets.Add(sheet);
            // The sheet is passed as the tab's content; ItemClicked casts UIElementData back to
            // Sheet.
            var tabItem = new TabItem(sheet.SheetName, sheet.SheetId, sheet);

            // Added without selecting it; SetActiveSheet selects the tab afterwards through
            // SelectTabItem.
            var res = TryAddItem(tabItem, false);
            sheet.TabItem = tabItem;

            return res;
        }
        
        #region Events
        /// <summary>
        /// A tab click activates its sheet through the same path as programmatic activation.
        /// </summary>
        private void ItemClicked(object sender, MouseButtonEventArgs args)
        {
            var item = (TabItem)sender;
            SetActiveSheet((Sheet)item.UIElementData);
        }
        #endregion

        #region Utils
        private void MoveIndicator()
        {
            // Skipped until the tab is laid out; the Loaded handler set in SelectedItem calls it
            // again.
            if (!_selectedItem.IsLoaded)
                return;

            // Position of the tab's left edge relative to ContainerGrid, used as the indicator's
            // Canvas.Left.
            var pos = _selectedItem.TranslatePoint(new Point(0, 0), ContainerGrid);

            // Prevent an exception from occurring at startup
            if (pos.X < 1)
                return;

            // Set the position of the highlight
            Canvas.SetLeft(SelectionIndicator, pos.X);

            // Set the width of the highlight
            SelectionIndicator.Width = SelectedItem.ActualWidth;
        }

        private void SetActionButtonText()
        {
            var mainWindow = App.GetMainWindow();

            // Only sheets implementing ISavable change the save icon; other sheets leave the
            // previous text in place.
            if (!(SelectedItem.UIElementData is ISavable r))
                return;

            mainWindow.SaveIcon.Text = r.IconText;
        }
        #endregion
    }
}
