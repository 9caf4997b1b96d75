/*
 * Lets the user view, add, edit and delete a campaign's point tiers, each with a start amount, an
 * end amount and a point value, through a modal form built in code. Double-click, the Edit menu
 * item and the Add button all lead to ShowDetailModal, which edits a detached copy bound to three
 * numeric text boxes. On Save, the copy is checked, then either appended as a new tier or written
 * back to the page model's selected tier. After every save the tier list is rebuilt, sorted by
 * start amount. On Turkish culture, a shared TextChanged handler keeps the amount fields to digits
 * and one comma.
 */
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using LocalizationService;
using Models;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace Apollo.Windows.Main.Screens.Campaign.Sheets.Sections
{
    public partial class CampaignDetailsSection : Sheet
    {
        public CampaignDetailsSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the editor for whatever tier the page model has selected. If nothing is selected,
        /// the model is null and the form opens as an add.
        /// </summary>
        private void CampaignListView_OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var context = (CampaignPageModel)DataContext;
            ShowDetailModal(context.SelectedCampaignPointLevel);
        }

        /// <summary>
        /// A null model means "add": the form gets a fresh tier whose Id is Guid.Empty, and that
        /// empty Id later tells Save to insert rather than update.
        /// </summary>
        private void ShowDetailModal(ObservableCampaignPointLevel model)
        {
            var context = (CampaignPageModel)DataContext;

            if (model == null)
            {
                model = new ObservableCampaignPointLevel(new CampaignPointLevel { Id = Guid.Empty });
            }
            else
            {
                // An existing tier is edited as a copy; Save writes the values back to the
                // selected tier.
                var source = model;
                model = new ObservableCampaignPointLevel(new CampaignPointLevel { Id = Guid.Empty });
                model.Id = source.Id;
                model.StartAmount = source.StartAmount;
                model.EndAmount = source.EndAmount;
                model.Point = source.Point;
            }

            // The panel's DataContext is the copy, so the relative bindings below ("StartAmount",
            // "EndAmount", "Point") resolve against it and never touch the list item directly.
            var panel = new StackPanel { Margin = new Thickness(0), DataContext = model };

            var materialBox = new MaterialBox { Header = Globalization.Translate("StartAmount") };
            materialBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("StartAmount"));
            panel.Children.Add(materialBox);
            var textBox = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus,
                MaxLength = 7
            };
            textBox.TextChanged += OnAmountTextChanged;
            materialBox.Content = textBox;
            // Two-way with PropertyChanged trigger, so each keystroke is pushed to the copy.
            // "0.##" shows at most two decimals, so 12.5 displays as "12.5" and 3 as "3".
            textBox.SetBinding(TextBox.TextProperty, new Binding("StartAmount") { StringFormat = "0.##", Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, ConverterCulture = CultureInfo.CurrentCulture });

            materialBox = new MaterialBox { Header = Globalization.Translate("EndAmount") };
            materialBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("EndAmount"));
            panel.Children.Add(materialBox);
            textBox = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus,
                MaxLength = 7
            };
            textBox.TextChanged += OnAmountTextChanged;
            materialBox.Content = textBox;
            textBox.SetBinding(TextBox.TextProperty, new Binding("EndAmount") { StringFormat = "0.##", Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, ConverterCulture = CultureInfo.CurrentCulture });

            panel.Children.Add(new Label { Content = Globalization.Translate("Information") + ": " + Globalization.Translate("EndAmountNotIncluded"), Opacity = 0.2 });

            materialBox = new MaterialBox { Header = Globalization.Translate("Point") };
            materialBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Point"));
            panel.Children.Add(materialBox);
            textBox = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus,
                MaxLength = 7
            };
            textBox.TextChanged += OnAmountTextChanged;
            materialBox.Content = textBox;
            textBox.SetBinding(TextBox.TextProperty, new Binding("Point") { StringFormat = "0.##", Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, ConverterCulture = CultureInfo.CurrentCulture });

            // The first callback (Cancel) does nothing, so the edited copy is simply dropped. The
            // second holds the save logic and closes the alert only after every check passes.
            AlertManager.ShowAlert(157, Globalization.Translate("GainLevelsForSingleReceipt"), panel, Globalization.Translate("Cancel"), Globalization.Translate("Save"), sender =>
            {

            }, sender =>
            {
                #region Controls

                // Equal start and end amounts pass this check; only start greater than end is
                // rejected, for example start 100 with end 50. The early return leaves the form
                // open for correction.
                if (model.StartAmount > model.EndAmount)
                {
                    AlertManager.ShowAlert(158, Globalization.Translate("Warning"), Globalization.Translate("MinValueIsNotGreaterThan") ?? "", Globalization.Translate("Ok"), p =>
                    {

                    });
                    return;
                }

                if (model.HasErrors)
                {
                    AlertManager.ShowAlert(151, Globalization.Translate("Warning"), Globalization.Translate("MissingOrIncorrectData") + "\r\n" + Globalization.Translate("FieldValidError"), Globalization.Translate("Ok"), p =>
                    {

                    });
                    return;
                }


                #endregion

                // Empty Id marks a new tier, which gets a real Guid before it is added. Otherwise
                // the values are copied onto the selected tier, which both callers set to the tier
                // being edited.
                if (model.Id == Guid.Empty)
                {
                    model.Id = Guid.NewGuid();
                    var campaignPointLevels = context.Campaign.CampaignPointLevels;
                    campaignPointLevels.Add(model);
                    context.Campaign.CampaignPointLevels = campaignPointLevels;
                }
                else
                {
                    context.SelectedCampaignPointLevel.StartAmount = model.StartAmount;
                    context.SelectedCampaignPointLevel.EndAmount = model.EndAmount;
                    context.SelectedCampaignPointLevel.Point = model.Point;
                }

                // Rebuilds the list as a new collection ordered by StartAmount, so a tier with
                // start 50 lands before one with start 100, whatever order they were entered in.
                context.Campaign.CampaignPointLevels = new ObservableCollection<ObservableCampaignPointLevel>(context.Campaign.CampaignPointLevels.OrderBy(x => x.StartAmount));

                sender.Close();
            }, false, true);
        }

        /// <summary>
        /// Does nothing unless the current culture's language is Turkish. It then turns dots into
        /// commas and keeps only digits and the first comma, so "1.2,3" becomes "1,2,3" and then
        /// "1,23".
        /// </summary>
        private static void OnAmountTextChanged(object sender, TextChangedEventArgs e)
        {
            AutoSelectTextBox textBox = sender as AutoSelectTextBox;

            if (textBox == null || CultureInfo.CurrentCulture.TwoLetterISOLanguageName != "tr")
                return;

            int cursorPos = textBox.SelectionStart;
            textBox.Text = textBox.Text.Replace(".", ",");
            bool commaExists = false;
            // The lambda sets commaExists the first time it meets a comma, so that comma is kept
            // and every later comma fails the test.
            textBox.Text = new string(textBox.Text.Where(c => char.IsNumber(c) || (!commaExists && c == ',' && (commaExists = true))).ToArray());
            // Puts the caret back at its earlier index, since replacing Text would otherwise move
            // it.
            textBox.SelectionStart = cursorPos;
        }

        private void AddNew_OnClick(object sender, RoutedEventArgs e)
        {
            ShowDetailModal(null);
        }

        /// <summary>
        /// Opens the clicked TextBlock's own context menu on a left click, anchored to that
        /// TextBlock.
        /// </summary>
        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var contextMenu = ((TextBlock)sender).ContextMenu;
            if (contextMenu != null)
            {
                contextMenu.PlacementTarget = (UIElement)sender;
                contextMenu.IsOpen = true;
            }
        }
        /// <summary>
        /// Sets the clicked row as the selected tier before opening the editor, because Save writes
        /// edits back to SelectedCampaignPointLevel.
        /// </summary>
        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            var menuItem = (MenuItem)sender;
            var context = (CampaignPageModel)DataContext;
            context.SelectedCampaignPointLevel = (ObservableCampaignPointLevel)menuItem.DataContext;
            ShowDetailModal(context.SelectedCampaignPointLevel);
        }

        /// <summary>
        /// Removes the tier whose Id matches the menu item's row. If none matches, FirstOrDefault
        /// gives null and Remove leaves the collection unchanged.
        /// </summary>
        private void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            var menuItem = (MenuItem)sender;
            var context = (CampaignPageModel)DataContext;
            var campaignPointLevel = (ObservableCampaignPointLevel)menuItem.DataContext;
            var campaignPointLevels = context.Campaign.CampaignPointLevels;
            campaignPointLevels.Remove(campaignPointLevels.FirstOrDefault(x => x.Id == campaignPointLevel.Id));
            context.Campaign.CampaignPointLevels = campaignPointLevels;
        }
    }
}
