/*
 * Holds the editable criteria of a member's active-receipts section: a date range, an amount
 * range, a receipt number, shop choices, a tag identifier and a creator name, plus the shop, tag
 * and user lists to pick from. Each setter stores the value and then calls OnPropertyChanged from
 * the Observable base with the property's name. Views bound to it are told of every assignment,
 * even one that repeats the current value. SelectedShops also reports changes made inside its
 * collection, not only reassignment.
 */
using Apollo.Observables;
using Apollo.User_Controls;
using Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    public class MemberActiveReceiptsModel : Observable
    {
        private DateTime? _startDate;
        private DateTime? _endDate;
        private decimal? _maxAmount;
        private decimal? _minAmount;
        private string _receiptNumber;
        /// <summary>
        /// The selected shops are kept in a separate collection from Shops, and nothing in this
        /// class keeps them a subset of it.
        /// </summary>
        private ObservableCollection<MultipleSelectionBoxItem> _selectedShops;
        private ObservableCollection<MultipleSelectionBoxItem> _shops;
        private List<Tag> _tags;
        private ObservableCollection<ObservableUser> _users;
        private string _createdBy;
        /// <summary>
        /// Holds an identifier rather than an entry of Tags, and null is allowed.
        /// </summary>
        private Guid? _selectedTag;

        public DateTime? StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                OnPropertyChanged("StartDate");
            }
        }

        public DateTime? EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                OnPropertyChanged("EndDate");
            }
        }

        public decimal? MinAmount
        {
            get => _minAmount;
            set
            {
                _minAmount = value;
                OnPropertyChanged("MinAmount");
            }
         }
        public decimal? MaxAmount
        {
            get => _maxAmount;
            set
            {
                _maxAmount = value;
                OnPropertyChanged("MaxAmount");
            }
        }

        public string ReceiptNumber
        {
            get => _receiptNumber;
            set
            {
                _receiptNumber = value;
                OnPropertyChanged("ReceiptNumber");
            }
        }

        public ObservableCollection<MultipleSelectionBoxItem> Shops
        {
            get => _shops;
            set
            {
                _shops = value;
                OnPropertyChanged("Shops");
            }
        }

        public ObservableCollection<MultipleSelectionBoxItem> SelectedShops
        {
            get => _selectedShops;
            set
            {
                _selectedShops = value;
                // Subscribing makes adding, removing or replacing items in the newly assigned
                // collection raise a SelectedShops notification too, so bindings refresh without
                // the property being reassigned. The handler is attached through the getter after
                // the field is stored, so value must not be null or this line throws.
                SelectedShops.CollectionChanged += delegate (object sender, NotifyCollectionChangedEventArgs args)
                {
                    OnPropertyChanged("SelectedShops");
                };

                OnPropertyChanged("SelectedShops");
            }
        }

        public List<Tag> Tags
        {
            get => _tags;
            set
            {
                _tags = value;
                OnPropertyChanged("Tags");
            }
        }

        public Guid? SelectedTag
        {
            get => _selectedTag;
            set
            {
                _selectedTag = value;
                OnPropertyChanged("SelectedTag");
            }
        }

        public ObservableCollection<ObservableUser> Users
        {
            get => _users;
            set
            {
                _users = value;
                OnPropertyChanged("Users");
            }
        }

        public string CreatedBy
        {
            get => _createdBy;
            set
            {
                _createdBy = value;
                OnPropertyChanged("CreatedBy");
            }
        }
    }
}
