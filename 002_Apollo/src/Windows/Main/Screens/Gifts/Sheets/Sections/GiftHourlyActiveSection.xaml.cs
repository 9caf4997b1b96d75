/*
 * Builds and edits a day-by-hour grid of when a gift is active, stored on the parent GiftPageModel
 * taken from the DataContext. RefreshData must run first: it sets the parent model that the three
 * select-all handlers rely on. It then fills one row per campaign day, with cells for hours 9 to
 * 23, and ticks the cells the server already lists. Every cell's change notification marks both
 * the gift and the hourly model as changed, so the bulk handlers, which only set IsSelected, flag
 * edits the same way a single click does.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Apollo.Observables;
using LocalizationService;
using Models;
using ApolloServiceProxy;

namespace Apollo.Windows.Main.Screens.Gifts.Sheets.Sections
{ 
    public partial class GiftHourlyActiveSection : Apollo.NavigationBases.Sheet
    {
        private GiftPageModel _parentModel;
        
        public GiftHourlyActiveSection()
        {
            this.InitializeComponent();
        }     
        
        public async void RefreshData()
        {
            _parentModel = (GiftPageModel)DataContext;
            ObservableCampaign campaign = _parentModel.Campaigns?.FirstOrDefault(x => x.Id == _parentModel.Gift.CampaignId);
            // Without a matching campaign there is no date range, so the existing grid is left
            // untouched.
            if (campaign == null) return;

            _parentModel.GiftHourlyActiveModel = new ObservableCollection<GiftHourlyActiveRowModel>();
            ApiResult<IEnumerable<Models.GiftHourlyActive>> hours = await Function.Waiter(() => ApolloServiceProxy.GiftHourlyActive.GetList(_parentModel.Gift.Id), Grid);
            // A failed request falls back to an empty list, producing a grid with every cell
            // unticked rather than an error.
            List<Models.GiftHourlyActive> list = hours.IsSuccessStatusCode ? hours.Result.ToList() : new List<Models.GiftHourlyActive>();

            // Only the date parts of the campaign bounds count, inclusive at both ends: a campaign
            // spanning three calendar days gives three rows of 15 cells, whatever its start and
            // end times.
            for (DateTime date = campaign.BeginDateTime.Date; date <= campaign.EndDateTime.Date; date = date.AddDays(1))
            {
                ObservableCollection<GiftHourlyActiveColModel> hourList = new ObservableCollection<GiftHourlyActiveColModel>();

                for (int hour = 9; hour < 24; hour++)
                {
                    // A cell is ticked when any stored entry has the same date and the same hour
                    // part of its time, so minutes are ignored.
                    bool flag = list.Any(x => x.Date == date && x.Time.Hours == hour);
                    hourList.Add(new GiftHourlyActiveColModel()
                    {
                        Hour = hour,
                        IsSelected = flag
                    });
                    hourList.Single(x => x.Hour == hour).PropertyChanged += (o, args) =>
                    {
                        _parentModel.Gift.IsChanged = _parentModel.GiftHourlyActiveModelIsChanged = true;
                    };
                }
                _parentModel.GiftHourlyActiveModel.Add(new GiftHourlyActiveRowModel(date, hourList));
            }
        }

        private void CheckBox_HoursSelectAll(object sender, RoutedEventArgs e)
        {
            // The Tag carries the hour number; each row has exactly one cell per hour from 9 to
            // 23, so Single finds it for any hour in that range.
            if (!(sender is CheckBox checkBox) || !int.TryParse(checkBox.Tag?.ToString(), out int hour))
                return;

            foreach (GiftHourlyActiveRowModel rowModel in _parentModel.GiftHourlyActiveModel)
            {
                rowModel.Hours.Single(x => x.Hour == hour).IsSelected = checkBox.IsChecked.GetValueOrDefault();
            }
        }

        private void CheckBox_DaysSelectAll(object sender, RoutedEventArgs e)
        {
            // The day checkbox's Tag holds the row date as ticks; a missing or non-numeric Tag
            // does nothing.
            if (!(sender is CheckBox checkBox) || !long.TryParse(checkBox.Tag?.ToString(), out long tick))
                return;

            DateTime selectedDate = new DateTime(tick);
            foreach (GiftHourlyActiveRowModel rowModel in _parentModel.GiftHourlyActiveModel.Where(x => x.Date == selectedDate))
            {
                // An indeterminate (null) check state counts as false.
                rowModel.AllSelected = checkBox.IsChecked.GetValueOrDefault();
                foreach (GiftHourlyActiveColModel colModel in rowModel.Hours)
                    colModel.IsSelected = rowModel.AllSelected;
            }
        }

        private void OnClick_Button_ParentSelectDeselectAll(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button button))
                return;
            // The button Tag must parse as a boolean such as "True" or "false"; any other text
            // leaves the grid unchanged.
            if (bool.TryParse(button.Tag?.ToString(), out bool result))
            {
                foreach (GiftHourlyActiveRowModel rowModel in _parentModel.GiftHourlyActiveModel)
                {
                    rowModel.AllSelected = result;
                    foreach (GiftHourlyActiveColModel colModel in rowModel.Hours)
                        colModel.IsSelected = result;
                }
            }
        }
    }
}
