/*
 * PageTabView builds its layout in code: a horizontal strip of tab buttons in the top row, and a
 * grid below that holds the selected tab's content. Tabs is an ObservableCollection of
 * PageTabViewItem. Whenever that collection instance is replaced, the control moves its
 * CollectionChanged subscription to the new instance, and every change to the collection rebuilds
 * the view through UpdateView. UpdateView places the selected tab's button first, underlined in
 * the primary brush, followed by the others. A click goes through ChangeSelectedItem, which
 * rotates the strip so the clicked tab leads and then sets SelectedTab, whose setter rebuilds the
 * view. PageTabViewItem holds a title and content and raises PropertyChanged when either changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Expression.Interactivity.Layout;

namespace Apollo.User_Controls
{
    public sealed class PageTabView : UserControl
    {
        public static readonly DependencyProperty SelectedTabProperty =
            DependencyProperty.Register(nameof(SelectedTab), typeof(PageTabViewItem), typeof(PageTabView),
                new PropertyMetadata(null));

        public static readonly DependencyProperty TabsProperty =
            DependencyProperty.Register(nameof(Tabs), typeof(ObservableCollection<PageTabViewItem>), typeof(PageTabView),
                new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedTabNameProperty =
            DependencyProperty.Register(nameof(SelectedTabName), typeof(string), typeof(PageTabView),
                new PropertyMetadata(null));

        private readonly Grid _activeTabContainer;
        private readonly StackPanel _tabsContainerPanel;
        /// <summary>
        /// This field remembers the collection currently subscribed to, so its handler can be
        /// detached when Tabs is replaced; otherwise the old collection would keep triggering
        /// UpdateView.
        /// </summary>
        private ObservableCollection<PageTabViewItem> _subscribedTabs;

        /// <summary>
        /// One brush is shared by every instance; it is created on first use by TransparentBrush.
        /// </summary>
        private static SolidColorBrush _transparentBrush;

        public string SelectedTabName
        {
            get => (string) GetValue(SelectedTabNameProperty);
            set => SetValue(SelectedTabNameProperty, value);
        }

        public PageTabView()
        {
            #region Set Layout

            var rootContainer = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
                }
            };

            _tabsContainerPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(0, 10, 0, 32)
            };
            //config animation
            Interaction.GetBehaviors(_tabsContainerPanel).Add(new FluidMoveBehavior
            {
                AppliesTo = FluidMoveScope.Children,
                Duration = new Duration(TimeSpan.FromMilliseconds(700)),
                EaseX = new QuarticEase {EasingMode = EasingMode.EaseIn}
            });
            rootContainer.Children.Add(_tabsContainerPanel);
            Grid.SetRow(_tabsContainerPanel, 0);

            _activeTabContainer = new Grid();
            rootContainer.Children.Add(_activeTabContainer);
            Grid.SetRow(_activeTabContainer, 1);

            this.Content = rootContainer;

            #endregion

            #region Config DependsProperties

            // The callback fires on any change to TabsProperty on this instance, including
            // SetValue calls from XAML or bindings that bypass the Tabs setter. It unhooks the
            // previous collection and hooks the new one.
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(TabsProperty, typeof(PageTabView))
                ?.AddValueChanged(this, (a, b) =>
                {
                    if (_subscribedTabs != null) _subscribedTabs.CollectionChanged -= OnTabsCollectionChanged;
                    _subscribedTabs = Tabs;
                    if (_subscribedTabs != null) _subscribedTabs.CollectionChanged += OnTabsCollectionChanged;
                });

            // This gives each control its own collection rather than a shared metadata default;
            // the SetValue also fires the listener above, so the initial collection is subscribed
            // at once.
            SetValue(TabsProperty, new ObservableCollection<PageTabViewItem>());

            #endregion
        }

        #region Properties

        public PageTabViewItem SelectedTab
        {
            get => (PageTabViewItem) GetValue(SelectedTabProperty);
            set
            {
                SetValue(SelectedTabProperty, value);
                // SelectedTabName is kept equal to the selected tab's title.
                SelectedTabName = value.Title;
                UpdateView();
            }
        }

        public ObservableCollection<PageTabViewItem> Tabs
        {
            get => (ObservableCollection<PageTabViewItem>) GetValue(TabsProperty);
            set
            {
                SetValue(TabsProperty, value);
                // Only assignments through this wrapper rebuild immediately; other changes rely on
                // the collection subscription.
                UpdateView();
            }
        }

        #endregion

        #region private Methods and Variables

        private void OnTabsCollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs args) => UpdateView();

        /// <summary>
        /// UpdateView discards every button and the shown content, then recreates them from Tabs
        /// and SelectedTab, so it can run any number of times without leaving duplicates.
        /// </summary>
        private void UpdateView()
        {
            try
            {
                //Clear old Controls
                _tabsContainerPanel.Children.Clear();
                _activeTabContainer.Children.Clear();

                //Check have Tabs
                if (Tabs == null || !Tabs.Any())
                    return;

                // With tabs but no selection, the first tab is selected, and its setter calls
                // UpdateView again to draw, so this pass stops here. Example: Tabs A, B, C with no
                // selection sets SelectedTab to A, and the nested pass draws A underlined, then B
                // and C.
                if (SelectedTab == null)
                {
                    SelectedTab = Tabs.First();
                    return;
                }

                #region SelectedTab

                var button = GetNewButton(SelectedTab.Title, SelectedTab);
                button.BorderBrush = PrimaryBrush500;
                // The button's Tag holds its tab item, so the shared click handler recovers which
                // tab was clicked.
                button.GetChild<Button>().Click += (s, e) => ChangeSelectedItem((PageTabViewItem) ((Button) s).Tag);

                _tabsContainerPanel.Children.Add(button);
                // When the tab has no content, an empty UIElement fills the area.
                _activeTabContainer.Children.Add(SelectedTab.Content ?? new UIElement());

                #endregion

                #region Others

                // Except compares by reference, because PageTabViewItem does not override Equals.
                // It also yields each distinct item once, so a tab added twice gets a single
                // button.
                var notSelectedTabs = Tabs.Except(new[] {SelectedTab});
                foreach (var pageTabViewItem in notSelectedTabs)
                {
                    button = GetNewButton(pageTabViewItem.Title, pageTabViewItem);
                    button.GetChild<Button>()
                        .Click += (s, e) => ChangeSelectedItem((PageTabViewItem) ((Button) s).Tag);
                    _tabsContainerPanel.Children.Add(button);
                }

                #endregion
            }
            catch (Exception e)
            {
                // An exception during the rebuild is written to the console, and the strip stays
                // as far as it was built.
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// The as-cast yields null when the resource is missing or is not a SolidColorBrush.
        /// </summary>
        private static SolidColorBrush PrimaryBrush500
            => Application.Current.Resources["PrimaryBrush-500"] as SolidColorBrush;


        /// <summary>
        /// The border's 3-pixel bottom edge serves as the tab's underline: transparent when
        /// unselected and set to the primary brush when selected.
        /// </summary>
        private static Border GetNewButton(string content, object tag = null)
        {
            var buttonBorder = new Border
            {
                BorderThickness = new Thickness(0, 0, 0, 3),
                BorderBrush = TransparentBrush
            };

            var button = new Button
            {
                Content = content,
                Tag = tag,
                Style = Application.Current.Resources["PageTabViewFlatButton"] as Style,
                FontSize = 20
            };

            buttonBorder.Child = button;
            return buttonBorder;
        }

        private static SolidColorBrush TransparentBrush => _transparentBrush ??
                                                           (_transparentBrush =
                                                               new SolidColorBrush(Colors.Transparent));

        private void ChangeSelectedItem(PageTabViewItem pageTabViewItem)
        {
            // Clicking the tab that is already selected, or a button without an item, changes
            // nothing.
            if (pageTabViewItem == null || pageTabViewItem == SelectedTab)
                return;

            _activeTabContainer.Children.Clear();

            //Move first elements to the end until the new selected item comes first
            while (_tabsContainerPanel.GetFirstChild<Border>().GetChild<Button>().Tag != pageTabViewItem)
            {
                var border = _tabsContainerPanel.Children[0] as Border;
                _tabsContainerPanel.Children.RemoveAt(0);

                if (border != null)
                {
                    _tabsContainerPanel.Children.Add(border);
                    border.BorderBrush = TransparentBrush;
                }
            }

            // The setter stores the tab, updates SelectedTabName and rebuilds the strip through
            // UpdateView.
            SelectedTab = pageTabViewItem;
            try
            {
                _activeTabContainer.Children.Add(SelectedTab.Content);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            // The leading button gets the primary underline that marks the selected tab.
            if (_tabsContainerPanel.Children[0] is Border activeNode) activeNode.BorderBrush = PrimaryBrush500;
        }

        #endregion
    }

    /// <summary>
    /// Used on PageTabView class to represent a new button
    /// </summary>
    [System.Windows.Markup.ContentProperty(nameof(Content))]
    public sealed class PageTabViewItem : System.ComponentModel.INotifyPropertyChanged
    {
        private UIElement _content;
        private string _title;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Control container for produce a window
        /// </summary>
        public UIElement Content
        {
            get => _content;
            set
            {
                // Assigning an equal value raises no PropertyChanged.
                if (Equals(_content, value)) return;
                _content = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Text representation
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                if (Equals(_title, value)) return;
                _title = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// CallerMemberName fills in the name of the property whose setter made the call.
        /// </summary>
        [Annotations.NotifyPropertyChangedInvocator]
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this,
                new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
