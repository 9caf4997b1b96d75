/*
 * Two warning controls run a flashing animation only while they are visible. Each constructor
 * loads its markup and then subscribes to its own IsVisibleChanged event. The handler fetches the
 * Storyboard keyed "Flash" from the resources of FlashedTextBlockGrid. It starts the storyboard
 * when the control becomes visible and stops it when the control is hidden.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Apollo.Annotations;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Interaction logic for NewGiftsWillAddedThisSectionAutomaticallyWarning.xaml
    /// </summary>
    [UsedImplicitly]
    public partial class NewGiftsWillAddedThisSectionAutomaticallyWarning
    {
        public NewGiftsWillAddedThisSectionAutomaticallyWarning()
        {
            InitializeComponent();
            IsVisibleChanged += NewGiftsWillAddedThisSectionAutomaticallyWarning_IsVisibleChanged;
        }

        private void NewGiftsWillAddedThisSectionAutomaticallyWarning_IsVisibleChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            var storyBoard = FlashedTextBlockGrid.Resources["Flash"] as Storyboard;
            // A missing resource, or a resource that is not a Storyboard, gives null here, and the
            // visibility change is then ignored.
            if (storyBoard == null) return;

            // NewValue carries the new IsVisible flag as a boxed bool.
            if ((bool) e.NewValue)
                storyBoard.Begin();
            else
                storyBoard.Stop();
        }
    }

    /// <summary>
    /// Interaction logic for NewItemsWillAddedThisSectionAutomaticallyWarning.xaml
    /// </summary>
    [UsedImplicitly]
    public partial class NewItemsWillAddedThisSectionAutomaticallyWarning
    {
        public NewItemsWillAddedThisSectionAutomaticallyWarning()
        {
            InitializeComponent();
            IsVisibleChanged += NewItemsWillAddedThisSectionAutomaticallyWarning_IsVisibleChanged;
        }

        private void NewItemsWillAddedThisSectionAutomaticallyWarning_IsVisibleChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            var storyBoard = FlashedTextBlockGrid.Resources["Flash"] as Storyboard;
            // The same rule as the other warning applies: without a "Flash" Storyboard, visibility
            // changes do nothing.
            if (storyBoard == null) return;

            if ((bool) e.NewValue)
                storyBoard.Begin();
            else
                storyBoard.Stop();
        }
    }
}
