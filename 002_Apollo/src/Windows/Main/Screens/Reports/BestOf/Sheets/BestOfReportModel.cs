/*
 * Holds the filter inputs and result lists for the best-of (top) report, and notifies bound views
 * of each change. Most filter setters also write their value, sometimes converted, into the shared
 * TopReportFilterParameter object, so that object mirrors the chosen filters and must exist before
 * any of those setters run. Dates are normalized: start bounds go to midnight and end bounds to
 * 23:59:59 of the same day, so a range always covers whole days. Option lists, result lists and
 * selections stay on the model only. ReportResultCleaner empties the result lists between runs.
 */
namespace Apollo.Windows.Main.Screens.Reports.BestOf.Sheets;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Apollo.Observables;
using Apollo.User_Controls;
using Models;

/// <summary>
/// The model class for the Top report.
/// </summary>
public sealed class BestOfReportModel : ValidatableObservable
{

    #region Fields

    private DateTime? _endDate;
    private DateTime? _startDate;
    private int _selectedBestOfGroup;
    private int? _numberOfGroup;
    private List<int>? _selectedDaysOfWeek;
    private decimal? _amountOfMinReceipt;
    private decimal? _amountOfMaxReceipt;
    private DateTime? _customerRegistrationStartDate;
    private DateTime? _customerRegistrationEndDate;
    private int _customerIsActive;
    private string _createdBy;
    private ObservableCollection<ObservableUser>? _users;
    private ObservableCollection<MultipleSelectionBoxItem>? _shops;
    private ObservableCollection<MultipleSelectionBoxItem>? _selectedShops;
    private int _selectedCampaignId;
    private ObservableCollection<ObservableCampaign>? _campaigns;
    private ObservableCollection<ObservableReportTop>? _reportTops;
    private ObservableReportTop? _selectedReportTop;
    private ObservablePagedCollection<ObservableReportTopWithCustomers>? _reportTopCustomers;
    private ObservableReportTopWithCustomers? _selectedReportTopCustomer;

    #endregion Fields

    #region Constructors

    public BestOfReportModel()
    {
        // This must come first, because the StartDate and EndDate setters below write into
        // TopReportFilterParameter and would throw a NullReferenceException if it were still null.
        TopReportFilterParameter = new();
        // Default window runs from one month back to one month ahead. If today is the 15th, the
        // range runs from the 15th of last month at 00:00:00 to the 15th of next month at
        // 23:59:59.
        StartDate = DateTime.Today.AddMonths(-1);
        EndDate = DateTime.Today.AddMonths(1);
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// The report's end date.
    /// </summary>
    [Required]
    public DateTime? EndDate
    {
        get => _endDate;
        set
        {
            // Forces the end bound to the last second of the picked day, so that day is included.
            // A pick of 14:30 becomes 23:59:59 on the same date.
            _endDate = value == null ? null : new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 23, 59, 59);
            TopReportFilterParameter.EndDate = _endDate;
            OnPropertyChanged(nameof(EndDate));
        }
    }

    /// <summary>
    /// The report's start date.
    /// </summary>
    [Required]
    public DateTime? StartDate
    {
        get => _startDate;
        set
        {
            // Drops the time part so the start bound is midnight. A pick of 14:30 becomes 00:00:00
            // on the same date.
            _startDate = value == null ? null : new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 0, 0, 0);
            TopReportFilterParameter.StartDate = _startDate;
            OnPropertyChanged(nameof(StartDate));
        }
    }

    /// <summary>
    /// Not copied to TopReportFilterParameter; only the model keeps this selection.
    /// </summary>
    public int SelectedBestOfGroup
    {
        get => _selectedBestOfGroup;
        set
        {
            _selectedBestOfGroup = value;
            OnPropertyChanged(nameof(SelectedBestOfGroup));
        }
    }

    public int? NumberOfGroup
    {
        get => _numberOfGroup;
        set
        {
            _numberOfGroup = value;
            // Copied unchanged, null included.
            TopReportFilterParameter.NumberOfGroup = value;
            OnPropertyChanged(nameof(NumberOfGroup));
        }
    }

    /// <summary>
    /// Kept on the model only; the setter does not copy it into TopReportFilterParameter.
    /// </summary>
    public List<int> SelectedDaysOfWeek
    {
        get => _selectedDaysOfWeek;
        set
        {
            _selectedDaysOfWeek = value;
            OnPropertyChanged(nameof(SelectedDaysOfWeek));
        }
    }

    public decimal? AmountOfMinReceipt
    {
        get => _amountOfMinReceipt;
        set
        {
            _amountOfMinReceipt = value;
            // Copied as is; neither setter compares the minimum against the maximum.
            TopReportFilterParameter.AmountOfMinReceipt = value;
            OnPropertyChanged(nameof(AmountOfMinReceipt));
        }
    }

    public decimal? AmountOfMaxReceipt
    {
        get => _amountOfMaxReceipt;
        set
        {
            _amountOfMaxReceipt = value;
            TopReportFilterParameter.AmountOfMaxReceipt = value;
            OnPropertyChanged(nameof(AmountOfMaxReceipt));
        }
    }

    public DateTime? CustomerRegistrationStartDate
    {
        get => _customerRegistrationStartDate;
        set
        {
            // Same midnight normalization as StartDate, applied to the customer registration
            // range.
            _customerRegistrationStartDate = value == null ? null : new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 0, 0, 0);
            TopReportFilterParameter.CustomerRegistrationStartDate = _customerRegistrationStartDate;
            OnPropertyChanged(nameof(CustomerRegistrationStartDate));
        }
    }

    public DateTime? CustomerRegistrationEndDate
    {
        get => _customerRegistrationEndDate;
        set
        {
            // Same end-of-day normalization as EndDate.
            _customerRegistrationEndDate = value == null ? null : new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 23, 59, 59);
            TopReportFilterParameter.CustomerRegistrationEndDate = _customerRegistrationEndDate;
            OnPropertyChanged(nameof(CustomerRegistrationEndDate));
        }
    }

    public int CustomerIsActive
    {
        get => _customerIsActive;
        set
        {
            _customerIsActive = value;
            bool? customerIsActive = null;
            // Maps the bound integer to a tri-state filter: AllMembers gives null (no filter),
            // OnlyPassiveMembers gives false, OnlyActiveMembers gives true. An integer matching
            // none of these also leaves null.
            switch ((CustomerIsActives)value)
            {
                case CustomerIsActives.AllMembers:
                    break;
                case CustomerIsActives.OnlyPassiveMembers:
                    customerIsActive = false;
                    break;
                case CustomerIsActives.OnlyActiveMembers:
                    customerIsActive = true;
                    break;
            }
            TopReportFilterParameter.CustomerIsActive = customerIsActive;
            OnPropertyChanged(nameof(CustomerIsActive));
        }
    }

    public ObservableCollection<ObservableUser>? Users
    {
        get => _users;
        set
        {
            _users = value;
            OnPropertyChanged(nameof(Users));
        }
    }

    public string? CreatedBy
    {
        get => _createdBy;
        set
        {
            _createdBy = value;
            // A "-" choice is stored on the model as is but sent to the filter as null, which
            // means no creator filter.
            TopReportFilterParameter.CreatedBy = value == "-" ? null : value;
            OnPropertyChanged(nameof(CreatedBy));
        }
    }

    public ObservableCollection<MultipleSelectionBoxItem>? Shops
    {
        get => _shops;
        set
        {
            _shops = value;
            OnPropertyChanged(nameof(Shops));
        }
    }

    public ObservableCollection<MultipleSelectionBoxItem>? SelectedShops
    {
        get => _selectedShops;
        set
        {
            _selectedShops = value;
            // Sends the selected shop keys as one comma-separated string, so keys A and B become
            // "A,B". Select is called on value directly, so assigning null would throw.
            TopReportFilterParameter.ShopBoardNames = string.Join(",", value.Select(x => x.Key));
            OnPropertyChanged(nameof(SelectedShops));
        }
    }

    public ObservableCollection<ObservableCampaign>? Campaigns
    {
        get => _campaigns;
        set
        {
            _campaigns = value;
            OnPropertyChanged(nameof(Campaigns));
        }
    }

    public int SelectedCampaignId
    {
        get => _selectedCampaignId;
        set
        {
            _selectedCampaignId = value;
            // Copied unchanged, zero included.
            TopReportFilterParameter.CampaignId = value;
            OnPropertyChanged(nameof(SelectedCampaignId));
        }
    }

    public ObservableCollection<ObservableReportTop>? ReportTops
    {
        get => _reportTops;
        set
        {
            _reportTops = value;
            OnPropertyChanged(nameof(ReportTops));
        }
    }

    public ObservableReportTop? SelectedReportTop
    {
        get => _selectedReportTop;
        set
        {
            _selectedReportTop = value;
            OnPropertyChanged(nameof(SelectedReportTop));
        }
    }

    public ObservablePagedCollection<ObservableReportTopWithCustomers>? ReportTopCustomers
    {
        get => _reportTopCustomers;
        set
        {
            _reportTopCustomers = value;
            OnPropertyChanged(nameof(ReportTopCustomers));
        }
    }

    public ObservableReportTopWithCustomers? SelectedReportTopCustomer
    {
        get => _selectedReportTopCustomer;
        set
        {
            _selectedReportTopCustomer = value;
            OnPropertyChanged(nameof(SelectedReportTopCustomer));
        }
    }

    /// <summary>
    /// The object every filter setter writes into. If it is replaced, the new instance holds none
    /// of the earlier values until each setter runs again.
    /// </summary>
    public TopReportFilterParameter? TopReportFilterParameter { get; set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Clears report result source.
    /// </summary>
    internal void ReportResultCleaner()
    {
        // Assigning new empty instances rather than clearing the old ones raises change
        // notifications, so bound lists drop the previous run's rows.
        ReportTops = new ObservableCollection<ObservableReportTop>();
        ReportTopCustomers = new ObservablePagedCollection<ObservableReportTopWithCustomers>(20);
    }

    #endregion Methods
}
