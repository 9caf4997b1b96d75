/*
 * Builds a gift-by-day grid of global quotas for one campaign over a window of up to ten days
 * picked with a slider, and lets the user add quotas to single cells. RefreshData reads the page
 * model from DataContext, fetches the gifts with stock, the gift-to-quota links and the quota
 * records, then files each global-scope quota under its gift and every day it covers, summing a
 * daily total. Adding a quota, through a dialog or by typing a number into a cell, appends it to
 * both the model's flat list and that cell's collection and stamps the campaign's update time.
 * Slider events recompute the window and reload.
 */
using LocalizationService;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;
using Models;
using Xceed.Wpf.Toolkit;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;


namespace Apollo.Windows.Main.Screens.Campaign.Sheets.Sections
{
    public partial class GiftQuotasSection
    {
        /// <summary>
        /// Unassigned until RefreshData runs, so every handler that reads it expects a refresh to
        /// have happened first.
        /// </summary>
        private CampaignPageModel _parentModel;

        public GiftQuotasSection()
        {
            InitializeComponent();
            // Needs InitializeComponent first, because both named elements exist only once the
            // XAML is loaded.
            OuterScrollBar.BoundScrollViewer = InnerScrollViewer;
        }

        public async void RefreshData()
        {
            _parentModel = (CampaignPageModel)DataContext;
            // Replaced on every refresh, and before any call can fail, so printing stays wired
            // even when the data load returns early.
            _parentModel.PrintCommand = new RelayCommand<object>(o =>
            {
                Print_OnClick();
            });
            var campaignGiftQuotaModel = new List<CampaignGiftQuotaModel>();
            // The three service calls are awaited one after another, each wrapped by the waiter
            // around Container.
            var giftWithStockResult = await Function.Waiter(() => ApolloServiceProxy.Gift.GetListWithStock(_parentModel.Campaign.Id), Container);
            var giftWithQuotaResult = await Function.Waiter(() => ApolloServiceProxy.Gift.GetListByCampaignId(_parentModel.Campaign.Id), Container);
            var quotaResult = await Function.Waiter(() => ApolloServiceProxy.QuotaGift.GetList(_parentModel.Campaign.Id), Container);
            // Only the stock list is required; a failed quota or link call falls back to an empty
            // list and the grid simply shows no quotas.
            if (!giftWithStockResult.IsSuccessStatusCode) return;

            var gifts = giftWithStockResult.Result.ToList();
            // Quotas of any scope other than PerGlobal are dropped here, so they never reach the
            // grid or the daily totals.
            _parentModel.ObservableQuotaGifts = !quotaResult.IsSuccessStatusCode ? new List<ObservableQuotaGift>() :
           new List<ObservableQuotaGift>(quotaResult.Result.Where(x => x.Scope == (int)ScopeType.PerGlobal).Select(x => new ObservableQuotaGift(x)));
            var allGiftsWithQuotas = giftWithQuotaResult.IsSuccessStatusCode ? giftWithQuotaResult.Result.ToList() : new List<Models.Gift>();
            var totals = new Dictionary<System.DateTime, int>();
            foreach (var gift in gifts)
            {
                // A gift may appear several times in the link list, once per QuotaGiftId, which is
                // how its quotas are matched below.
                var filteredGifts = allGiftsWithQuotas.Where(x => x.Id == gift.Id).ToList();
                var filteredQuotaGifts = _parentModel.ObservableQuotaGifts.Where(x => filteredGifts.Any(y => x.Id == y.QuotaGiftId)).ToList();
                var daysAndQuotas = new Dictionary<System.DateTime, ObservableCollection<ObservableQuotaGift>>();
                // Inclusive on both ends; if the start has passed the end, the gift gets an empty
                // day map.
                for (var date = _parentModel.QuotaRangeStart; date <= _parentModel.QuotaRangeEnd; date = date.AddDays(1))
                {
                    var day = date.Date;
                    // A quota covers a day when the day falls between its start and end dates,
                    // compared by date only.
                    var quotas = filteredQuotaGifts.Where(x => x.StartDateTime.Date <= day && x.EndDateTime.Date >= day).ToList();
                    // The smallest covering quota counts: quotas 5 and 3 on one day give 3. A null
                    // quota sorts before any number under the default comparer, so it wins and
                    // that gift adds nothing that day.
                    var total = quotas.OrderBy(x => x.Quota).Select(x => x.Quota).FirstOrDefault();
                    // The first gift creates every day's entry, even at zero; later gifts add only
                    // a real value, so gift A at 3 and gift B at 7 give a total of 10.
                    if (!totals.ContainsKey(day)) totals.Add(day, total.GetValueOrDefault());
                    else if (quotas.Any() && total != null) totals[day] += total.Value;
                    // Keys are midnight dates, so the ticks stored in a cell's Tag must match one
                    // exactly or the later dictionary lookups throw.
                    daysAndQuotas.Add(day, new ObservableCollection<ObservableQuotaGift>(quotas));
                }

                campaignGiftQuotaModel.Add(new CampaignGiftQuotaModel(gift, daysAndQuotas));
            }

            _parentModel.CampaignGiftQuotaModel = new ObservableCollection<CampaignGiftQuotaModel>(campaignGiftQuotaModel);
            _parentModel.DailyTotalQuotas = totals;
            // Only the quotas loaded here get this handler; ones added later in the session are
            // not subscribed until the next refresh.
            foreach (var quotaGift in _parentModel.ObservableQuotaGifts)
            {
                quotaGift.PropertyChanged += QuotaGift_PropertyChanged;
            }
        }

        private void QuotaGift_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on a loaded quota stamps the campaign with the local time.
            _parentModel.Campaign.UpdatedDateTime = System.DateTime.Now;
        }

        private void AddNewQuota(object sender, RoutedEventArgs e)
        {
            // The clicked Border's Tag holds the day as ticks, and its parent Grid's Tag holds the
            // gift id.
            var border = (Border)sender;
            var grid = (Grid)border.Parent;
            var quotaDate = new System.DateTime((long)border.Tag);
            var giftId = (int)grid.Tag;
            var currentGift = _parentModel.CampaignGiftQuotaModel.FirstOrDefault(x => x.Gift.Id == giftId);
            if (currentGift == null) return;

            // Cut to 50 characters when longer.
            var name = quotaDate.ToShortDateString() + "-" + currentGift.Gift.Name;
            // New quotas default to a daily, global quota of 1 that starts and ends on the clicked
            // day.
            var observableQuotaGift = new ObservableQuotaGift(new Models.QuotaGift
            {
                CampaignId = _parentModel.Campaign.Id,
                Name = name.Length > 50 ? name.Substring(0, 50) : name,
                Period = (int)TimePeriod.Daily,
                Scope = (int)ScopeType.PerGlobal,
                Quota = 1,
                StartDateTime = quotaDate,
                EndDateTime = quotaDate,
                GiftId = giftId
            });

            // The panel's DataContext is the new quota, so the "Quota" and "Period" bindings below
            // edit that object directly.
            var sPanel = new StackPanel
            {
                DataContext = observableQuotaGift,
            };

            var quotaMaterialBox = new MaterialBox { Header = Globalization.Translate("Quota") };
            quotaMaterialBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Quota"));
            sPanel.Children.Add(quotaMaterialBox);

            // Nine digits at most is 999,999,999, which stays below int.MaxValue of 2,147,483,647.
            var autoSelectTextBox = new AutoSelectTextBox { AutoSelectBehavior = AutoSelectBehavior.OnFocus, MaxLength = 9 };
            quotaMaterialBox.Content = autoSelectTextBox;
            autoSelectTextBox.SetBinding(TextBox.TextProperty, new Binding("Quota")
            {
                Mode = BindingMode.TwoWay
            });

            var periodMaterialBox = new MaterialBox { Header = Globalization.Translate("Period") };
            var dictionaries = Dictionaries.Instance;
            var periodComboBox = new ComboBox
            {
                ItemsSource = dictionaries.TimePeriodQuota,
                DisplayMemberPath = "Name",
                SelectedValuePath = "Value",
                SelectedValue = (int)TimePeriod.Daily,
            };
            // The two-way binding to Period takes over from the Daily value set just above, which
            // is the same value the new quota starts with.
            periodComboBox.SetBinding(Selector.SelectedValueProperty, new Binding("Period")
            {
                Mode = BindingMode.TwoWay

            });
            periodMaterialBox.Content = periodComboBox;
            sPanel.Children.Add(periodMaterialBox);

            // Cancel does nothing, so the quota object is simply dropped; only Add puts it into
            // the model.
            AlertManager.ShowAlert(AlertIdentifiers.AddQuickQuota, Globalization.Translate("AddQuickQuota") + " (" + quotaDate.ToShortDateString() + " - " + currentGift.Gift.Name + ")", sPanel,
                Globalization.Translate("Cancel"), Globalization.Translate("Add"),
                new System.Action<AlertControl>(alertControl =>  { }),
                new System.Action<AlertControl>(alertControl =>
                {
                    var quotaGifts = currentGift.DaysAndQuotas[quotaDate];
                    // Added to both the flat list and the cell's collection, so the new quota is
                    // part of the model's quota list and also shows in its grid cell.
                    _parentModel.ObservableQuotaGifts.Add(observableQuotaGift);
                    quotaGifts.Add(observableQuotaGift);
                    _parentModel.Campaign.UpdatedDateTime = System.DateTime.Now;
                    alertControl.Close();
                }));
        }
        

        #region TextBox Events
        private void UIElement_OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox {IsReadOnly: false} textBox)
            {
                textBox.SelectAll();
                return;
            }
        }

        void UIElement_OnGotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Selects the text only when Tab is held, so tabbing into a cell selects its value.
            if (sender is TextBox {IsReadOnly: false} textBox && e.KeyboardDevice.IsKeyDown(Key.Tab))
            {
                textBox.SelectAll();
            }
        }

        void UIElement_OnGotMouseCapture(object sender, MouseEventArgs e)
        {
            if (sender is TextBox {IsReadOnly: false} textBox)
            {
                textBox.SelectAll();
            }
        }
        #endregion

        /// <summary>
        /// Every time focus leaves an editable cell holding an integer, a new daily quota is
        /// appended, so leaving the same cell twice adds two quotas. The cell's Tag holds the day
        /// as ticks, and its parent Grid's Tag holds the gift id.
        /// </summary>
        private void UIElement_OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox {IsReadOnly: false} textBox && int.TryParse(textBox.Text, out var quota))
            {
                var grid = (Grid)textBox.Parent;
                var quotaDate = new System.DateTime((long)textBox.Tag);
                var giftId = (int)grid.Tag;
                var currentGift = _parentModel.CampaignGiftQuotaModel.FirstOrDefault(x => x.Gift.Id == giftId);
                if (currentGift == null)
                {
                    // With no matching gift the typed value is discarded and the cell shows
                    // infinity.
                    textBox.Text = "∞";
                    return;
                }
                var name = quotaDate.ToShortDateString() + "-" + currentGift.Gift.Name;
                var observableQuotaGift = new ObservableQuotaGift(new Models.QuotaGift
                {
                    CampaignId = _parentModel.Campaign.Id,
                    Name = name.Length > 50 ? name.Substring(0, 50) : name,
                    Period = (int)TimePeriod.Daily,
                    Scope = (int)ScopeType.PerGlobal,
                    Quota = quota,
                    StartDateTime = quotaDate,
                    EndDateTime = quotaDate,
                    GiftId = giftId
                });
                var quotaGifts = currentGift.DaysAndQuotas[quotaDate];
                _parentModel.ObservableQuotaGifts.Add(observableQuotaGift);
                quotaGifts.Add(observableQuotaGift);
                _parentModel.Campaign.UpdatedDateTime = System.DateTime.Now;
            }
            // Runs on its own: empty text, "∞", letters or a number beyond int range all show as
            // infinity, so "abc" becomes "∞".
            if (sender is TextBox textBox1 && !int.TryParse(textBox1.Text, out _))
            {
                textBox1.Text = "∞";
            }
        }

        private void AddStock(object sender, MouseButtonEventArgs e)
        {
            var gift = (ObservableGift)((Border)sender).Tag;
            // RefreshData is handed over as the callback, so the grid can be rebuilt after stock
            // changes.
            Gifts.Sheets.GiftPageModel.AddStock(gift, RefreshData);
        }

        #region Print&Screenshot
        private void Print_OnClick()
        {
            var actions = new List<AlertAction>
            {
                new AlertAction(Globalization.Translate("CopyToClipBoard"), a =>
                {
                    // Written under the working directory, named from the campaign name and the
                    // current time with invalid characters replaced; the other save action writes
                    // to the user's desktop path and passes false instead.
                    ElementToImageHelper.SaveToPng(Container, System.IO.Directory.GetCurrentDirectory() + "\\" + InvalidCharacterHelper.Replace(_parentModel.Campaign.Name + "-" + System.DateTime.Now),true);
                }, true),
                new AlertAction(Globalization.Translate("SaveImage"), a =>
                {
                    ElementToImageHelper.SaveToPng(Container, Constants.UserDesktopPath + InvalidCharacterHelper.Replace(_parentModel.Campaign.Name + "-" + System.DateTime.Now),false);
                }, true),
                new AlertAction(Globalization.Translate("Print"), a =>
                {
                    // Sends the whole Container in landscape, with the printer name lowercased to
                    // "default".
                    PrinterHelper.SendPrinter(Container, "Default".ToLower(), System.Printing.PageOrientation.Landscape);
                }, true),
                new AlertAction(Globalization.Translate("Close"), a => { }, true),
            };
            AlertManager.ShowAlert(AlertIdentifiers.ScreenShot, Globalization.Translate("ScreenShot"), string.Empty, actions, 500);
        }
        #endregion

        #region slider
        private void DayRange_OnDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // Dragging the thumb and releasing the mouse both reload; ValueChanged only moves the
            // window, so the data catches up on release.
            DataFilterSlider();
        }

        private void DayRange_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataFilterSlider();
        }

        private void DataFilterSlider()
        {
            RangeCalculate();
            RefreshData();
        }

        private void DayRange_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            RangeCalculate();
        }

        private void RangeCalculate()
        {
            // Each slider step is ten days: with value 2 the window runs from begin plus 20 days
            // to begin plus 29 days; if the campaign ends at day 25, the end is clipped to day 25.
            var dayOffset = _parentModel.QuotaRangeValue * 10;
            _parentModel.QuotaRangeStart = _parentModel.Campaign.BeginDateTime.AddDays(dayOffset);
            _parentModel.QuotaRangeEnd = _parentModel.QuotaRangeStart.AddDays(9) > _parentModel.Campaign.EndDateTime ? _parentModel.Campaign.EndDateTime : _parentModel.QuotaRangeStart.AddDays(9);
        }

        #endregion

    }
}
