/*
 * Bindable models for an hourly grid. Each row holds a date, a collection of hour cells and an
 * all-selected flag, and each cell holds an hour number and a selection flag. Every property
 * setter raises a change notification even when the new value equals the old one, so bound views
 * refresh.
 */
using System;
using System.Collections.ObjectModel;
using Models;

namespace Apollo.Windows.Main.Screens.Gifts.Sheets.Sections
{
    public class GiftHourlyActiveRowModel : Observable
    {
        public GiftHourlyActiveRowModel(DateTime date,ObservableCollection<GiftHourlyActiveColModel> hours, bool allSelected = false)
        {
            Date = date;
            this.Hours = hours;
            // AllSelected is stored as given; this class neither derives it from the hour cells
            // nor pushes it to them.
            this.AllSelected = allSelected;
        }

        public DateTime Date { get; set; }
        private bool _allSelected;

        public bool AllSelected
        {
            get { return _allSelected; }
            set 
            { 
                _allSelected = value;
                OnPropertyChanged(nameof(AllSelected));
            }
        }
        
        private ObservableCollection<GiftHourlyActiveColModel> _hours;

        public ObservableCollection<GiftHourlyActiveColModel> Hours
        {
            get { return _hours; }
            set 
            {
                // Replacing the whole collection raises a notification for Hours; additions and
                // removals inside the collection are reported by the collection itself.
                _hours = value;
                OnPropertyChanged(nameof(Hours));
            }
        }
    }
    
    public class GiftHourlyActiveColModel : Observable
    {
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set 
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
        private int _hour;
        public int Hour
        {
            get { return _hour; }
            set 
            {
                _hour = value;
                OnPropertyChanged(nameof(Hour));
            }
        }
    }
}
