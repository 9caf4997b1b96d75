using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Apollo.Observables;
using LocalizationService;
using Models;
using ApolloServiceProxy;

namespace Apollo.Windows.Main.Screens.Gifts.Sheets.Sections
{ 
    public class GiftHourlyActiveSection : Apollo.NavigationBases.Sheet, IComponentConnector, IStyleConnector
    {
        private GiftPageModel _parentModel;
        internal System.Windows.Controls.Grid Grid;
        private bool _contentLoaded;
        
        public GiftHourlyActiveSection()
        {
            this.InitializeComponent();
        }     
        
        public async void RefreshData()
        {
            _parentModel = (GiftPageModel)DataContext;
            ObservableCampaign campaign = _parentModel.Campaigns?.FirstOrDefault(x => x.Id == _parentModel.Gift.CampaignId);
            if (campaign == null) return;

            _parentModel.GiftHourlyActiveModel = new ObservableCollection<GiftHourlyActiveRowModel>();
            ApiResult<IEnumerable<Models.GiftHourlyActive>> hours = await Function.Waiter(() => ApolloServiceProxy.GiftHourlyActive.GetList(_parentModel.Gift.Id), Grid);
            List<Models.GiftHourlyActive> list = hours.IsSuccessStatusCode ? hours.Result.ToList() : new List<Models.GiftHourlyActive>();

            DateTime dateTime = campaign.BeginDateTime;
            for (DateTime date = dateTime.Date; date <= campaign.EndDateTime.Date; date = date.AddDays(1))
            {
                ObservableCollection<GiftHourlyActiveColModel> hourList = new ObservableCollection<GiftHourlyActiveColModel>();

                for (int hour = 9; hour < 24; hour++)
                {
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
            if (!(sender is CheckBox checkBox) || !int.TryParse(checkBox.Tag?.ToString(), out int hour))
                return;

            foreach (GiftHourlyActiveRowModel rowModel in _parentModel.GiftHourlyActiveModel)
            {
                rowModel.Hours.Single(x => x.Hour == hour).IsSelected = checkBox.IsChecked.GetValueOrDefault();
            }
        }

        private void CheckBox_DaysSelectAll(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox checkBox) || !long.TryParse(checkBox.Tag?.ToString(), out long tick))
                return;

            DateTime selectedDate = new DateTime(tick);
            foreach (GiftHourlyActiveRowModel rowModel in _parentModel.GiftHourlyActiveModel.Where(x => x.Date == selectedDate))
            {
                rowModel.AllSelected = checkBox.IsChecked.GetValueOrDefault();
                foreach (GiftHourlyActiveColModel colModel in rowModel.Hours)
                    colModel.IsSelected = rowModel.AllSelected;
            }
        }

        private void OnClick_Button_ParentSelectDeselectAll(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button button))
                return;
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

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [GeneratedCodeAttribute("PresentationBuildTasks", "5.0.14.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Apollo;V2.0.167;component/windows/main/screens/gifts/sheets/sections/gifthourlyactivesection.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent((object)this, resourceLocater);
        }
        
        [GeneratedCodeAttribute("PresentationBuildTasks", "5.0.14.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [GeneratedCodeAttribute("PresentationBuildTasks", "5.0.14.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.Grid = ((System.Windows.Controls.Grid)(target));
                    return;
                case 2:
                    ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OnClick_Button_ParentSelectDeselectAll);
                    return;
                case 3:
                    ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OnClick_Button_ParentSelectDeselectAll);
                    return;
                case 4:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                case 5:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                case 6:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                case 7:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                case 8:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                case 9:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                case 10:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                case 11:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                case 12:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                case 13:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                case 14:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                case 15:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                case 16:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                case 17:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                case 18:
                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_HoursSelectAll);
                    return;
                default:
                    this._contentLoaded = true;
                    return;
            }
        }
        
        [GeneratedCodeAttribute("PresentationBuildTasks", "5.0.14.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target)
        {
            if (connectionId == 19)
            {
                ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox_DaysSelectAll);
            }
        }
    }
}
