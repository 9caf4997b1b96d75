using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Apollo.NavigationBases;

namespace Apollo
{
    /// <summary>
    /// Keeps the screens opened in the main window and which one is shown. Sheets are reached
    /// through the active screen, which keeps its own active sheet.
    /// </summary>
    public static class NavigationManager
    {
        /// <summary>
        /// Screens opened so far, kept while the window lives so their tabs survive a switch. A
        /// menu screen is keyed by its type; a screen handed in ready-made also by its name (the
        /// shop screen in each of its modes).
        /// </summary>
        private static readonly Dictionary<string, Screen> Screens = new Dictionary<string, Screen>();

        private static Screen _activeScreen;

        public static event EventHandler<ActiveScreenChangedEventArgs> ActiveScreenChanged;

        public static event EventHandler<ActiveSheetChangedEventArgs> ActiveSheetChanged;

        public static Screen GetActiveScreen() => _activeScreen;

        public static Sheet GetActiveSheet() => _activeScreen?.GetActiveSheet();

        public static Sheet GetSheet(string id) => _activeScreen?.GetSheet(id);

        public static T SetActiveSheet<T>(T sheet) where T : Sheet => _activeScreen.SetActiveSheet(sheet);

        /// <summary>
        /// Shows the screen of this type opened before, or builds it the first time.
        /// </summary>
        public static T SetActiveScreen<T>() where T : Screen, new()
        {
            var key = typeof(T).FullName;
            var isFirstActivation = !Screens.TryGetValue(key, out var screen);
            if (isFirstActivation)
                Screens[key] = screen = new T();

            return (T) Show(screen, isFirstActivation);
        }

        /// <summary>
        /// Shows the screen given, in place of one opened before with the same type and name.
        /// </summary>
        public static T SetActiveScreen<T>(T screen) where T : Screen
        {
            var key = screen.GetType().FullName + "/" + screen.ScreenName;
            Screens.TryGetValue(key, out var old);
            if (old != null && old != screen)
                App.GetMainWindow().ScreenPresenterGrid.Children.Remove(old);

            Screens[key] = screen;
            return (T) Show(screen, old != screen);
        }

        private static Screen Show(Screen screen, bool isFirstActivation)
        {
            var mainWindow = App.GetMainWindow();
            var presenter = mainWindow.ScreenPresenterGrid;
            if (!presenter.Children.Contains(screen))
                presenter.Children.Add(screen);

            // Screens not shown stay in the grid, collapsed, as sheets do inside a screen.
            foreach (UIElement child in presenter.Children)
                child.Visibility = Equals(child, screen) ? Visibility.Visible : Visibility.Collapsed;

            mainWindow.ScreenNameLabel.Text = screen.ScreenName;

            var changed = !Equals(_activeScreen, screen);
            _activeScreen = screen;

            var sheet = screen.GetActiveSheet();
            if (sheet != null)
            {
                // Reactivating the screen's own sheet puts its icon on the save button.
                screen.SetActiveSheet(sheet);
                sheet.OnFocusScreen(isFirstActivation);
            }

            if (changed)
                ActiveScreenChanged?.Invoke(null, new ActiveScreenChangedEventArgs(screen));

            return screen;
        }

        internal static void OnActiveSheetChanged(ActiveSheetChangedEventArgs e) => ActiveSheetChanged?.Invoke(null, e);

        /// <summary>
        /// Passes each key pressed in the main window to the active sheet's hot keys.
        /// </summary>
        public static void ListenKeyboard()
        {
            App.GetMainWindow().PreviewKeyDown += (s, e) =>
                GetActiveSheet()?.OnHotKeyPressed(e.Key == Key.System ? e.SystemKey : e.Key,
                    () => Keyboard.Modifiers.HasFlag(ModifierKeys.Control),
                    () => Keyboard.Modifiers.HasFlag(ModifierKeys.Alt),
                    () => Keyboard.Modifiers.HasFlag(ModifierKeys.Shift));
        }
    }
}
