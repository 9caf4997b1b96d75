/*
 * Holds the mall's automatic Excel report settings as a bindable, validatable model: the hour and
 * minute to send, whether sending is on, the mail list and an optional member filter id. The
 * constructor copies these values from the current mall info in shared State, so the model
 * reflects whatever State held when it was created. Each property setter raises a change
 * notification so bound controls refresh. Hour and minute carry Required, so an empty value counts
 * as a validation error for the base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Windows.Main.Screens.Information;
using ApolloServiceProxy;
using LocalizationService;

namespace Apollo.Windows.Main.Screens.Reports.ExcelReport.Sheets
{
    public class GeneralExcelReportSettingsModel : ValidatableObservable
    {
        /// <summary>
        /// Null until loaded or entered; Required on the property marks null as invalid.
        /// </summary>
        private int? _autoReportHour;
        private bool _autoReportIsActive;
        private string _autoReportMailList;
        private int? _autoReportMinute;
        /// <summary>
        /// Not filled by the initializer, so it stays null until a caller assigns it.
        /// </summary>
        private List<Tuple<string, string>> _memberFilters;
        private Guid? _autoReportMemberFilterId;

        public GeneralExcelReportSettingsModel()
        {
            InitGeneralExcelReportSettingsModel();
        }

        [Required]
        public int? AutoReportHour
        {
            get => _autoReportHour;
            set
            {
                _autoReportHour = value;
                OnPropertyChanged("AutoReportHour");
            }
        }
        public bool AutoReportIsActive
        {
            get => _autoReportIsActive;
            set
            {
                _autoReportIsActive = value;
                OnPropertyChanged("AutoReportIsActive");
            }
        }
        public string AutoReportMailList
        {
            get => _autoReportMailList;
            set
            {
                _autoReportMailList = value;
                OnPropertyChanged("AutoReportMailList");
            }
        }
        [Required]
        public int? AutoReportMinute
        {
            get => _autoReportMinute;
            set
            {
                _autoReportMinute = value;
                OnPropertyChanged("AutoReportMinute");
            }
        }
        public List<Tuple<string, string>> MemberFilters
        {
            get => _memberFilters;
            set
            {
                _memberFilters = value;
                OnPropertyChanged("MemberFilters");
            }
        }
        public Guid? AutoReportMemberFilterId
        {
            get => _autoReportMemberFilterId;
            set
            {
                _autoReportMemberFilterId = value;
                OnPropertyChanged("AutoReportMemberFilterId");
            }
        }

        /// <summary>
        /// Writes the backing fields directly rather than the properties, so no change
        /// notifications fire; a view already bound when this is called again would not see the new
        /// values.
        /// </summary>
        public void InitGeneralExcelReportSettingsModel()
        {
            _autoReportHour = State.CurrentMallInfo.AutoReportHour;
            _autoReportMinute = State.CurrentMallInfo.AutoReportMinute;
            _autoReportMailList = State.CurrentMallInfo.AutoReportMailList;
            _autoReportIsActive = State.CurrentMallInfo.AutoReportIsActive;
            _autoReportMemberFilterId = State.CurrentMallInfo.AutoReportMemberFilterId;
        }
    }
}
