/*
 * Holds the data behind a shop sheet as bindable properties: the shop, its receipts, images,
 * sectors and tags. It sends edits to the service proxy. Assigning a receipt list recomputes that
 * list's count and total. OnSave creates the shop and posts the sector selection only after the
 * create succeeds. OnUpdate sends shop edits, then changed images, then sectors, and returns false
 * if the shop or sector call failed. GetBoardNameLikeNames returns existing shops whose board name
 * scores close to the typed one. Changes to the selected-tags collection are copied into
 * Shop.Tags.
 */
using System.Net;
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Models;
using ApolloServiceProxy;
using System.Net.Http;
using Apollo.NavigationBases;
using Apollo.Observables;
using Observable = Models.Observable;
using Apollo.User_Controls;
using System.Threading.Tasks;
using LocalizationService;

namespace Apollo.Windows.Main.Screens.Shops.Sheets
{
    public class ShopPageModel : Observable, ISavableModel<ObservableShop>
    {
        private IList<ObservableReceipt> _activeReceipts;
        private int _activeReceiptsCount;
        private decimal _activeReceiptsTotalAmount;
        private IList<ObservableRevokedReceipt> _revokedReceipts;
        private int _revokedReceiptsCount;
        private decimal _revokedReceiptsTotalAmount;
        private ObservableShop _shop;
        private ObservableCollection<ObservableShopImage> _shopImages;
        private bool _selectedSectorsIsChanged;
        private ObservableList<Apollo.User_Controls.MultipleSelectionBoxItem> _sectors;
        private ObservableList<Apollo.User_Controls.MultipleSelectionBoxItem> _selectedSectors;
        private ObservableList<Apollo.User_Controls.MultipleSelectionBoxItem> _tags;
        private ObservableList<Apollo.User_Controls.MultipleSelectionBoxItem> _selectedTags;

        public IList<ObservableReceipt> ActiveReceipts
        {
            get => _activeReceipts;
            set
            {
                _activeReceipts = value;
                // The total and count are derived here, and their setters raise their own
                // notifications. DefaultIfEmpty(0) makes an empty list total 0, and the ?? makes a
                // null list give 0 and 0. For example, amounts 10.50 and 4.25 give a total of
                // 14.75 and a count of 2.
                ActiveReceiptsTotalAmount = _activeReceipts?.Select(r => r.Amount).DefaultIfEmpty(0).Sum() ?? 0;
                ActiveReceiptsCount = _activeReceipts?.Count ?? 0;
                OnPropertyChanged();
            }
        }
        public int ActiveReceiptsCount
        {
            get => _activeReceiptsCount;
            set
            {
                _activeReceiptsCount = value;
                OnPropertyChanged();
            }
        }
        public decimal ActiveReceiptsTotalAmount
        {
            get => _activeReceiptsTotalAmount;
            set
            {
                _activeReceiptsTotalAmount = value;
                OnPropertyChanged();
            }
        }
        public IList<ObservableRevokedReceipt> RevokedReceipts
        {
            get => _revokedReceipts;
            set
            {
                _revokedReceipts = value;
                // Follows the same rule as the active receipts: an empty or null list yields a
                // total of 0 and a count of 0.
                RevokedReceiptsTotalAmount = _revokedReceipts?.Select(r => r.Amount).DefaultIfEmpty(0).Sum() ?? 0;
                RevokedReceiptsCount = _revokedReceipts?.Count ?? 0;
                OnPropertyChanged();
            }
        }
        public int RevokedReceiptsCount
        {
            get => _revokedReceiptsCount;
            set
            {
                _revokedReceiptsCount = value;
                OnPropertyChanged();
            }
        }
        public decimal RevokedReceiptsTotalAmount
        {
            get => _revokedReceiptsTotalAmount;
            set
            {
                _revokedReceiptsTotalAmount = value;
                OnPropertyChanged();
            }
        }
        public ObservableShop Shop
        {
            get => _shop;
            set
            {
                _shop = value;
                OnPropertyChanged();
            }
        }
        public ObservableList<MultipleSelectionBoxItem> SelectedSectors { get => _selectedSectors; set { _selectedSectors = value; OnPropertyChanged(); } }
        public ObservableList<MultipleSelectionBoxItem> Sectors { get => _sectors; set { _sectors = value; OnPropertyChanged(); } }
        /// <summary>
        /// This flag gates the sector post in both OnSave and OnUpdate, and both of them clear it.
        /// OnSave clears it only when the post succeeds, while OnUpdate clears it after any
        /// attempt.
        /// </summary>
        public bool SelectedSectorsIsChanged { get => _selectedSectorsIsChanged; set { _selectedSectorsIsChanged = value; OnPropertyChanged(); } }
        public ObservableList<MultipleSelectionBoxItem> Tags { get => _tags; set { _tags = value; OnPropertyChanged(); } }
        public ObservableList<MultipleSelectionBoxItem> SelectedTags
        {
            get =>
                _selectedTags;
            set
            {
                _selectedTags = value;
                // The handler is attached to the new collection, so value must not be null. Shop
                // must also be set before the collection changes. Each change rebuilds Shop.Tags
                // from every selected item. Guid.Parse throws if a key is not a GUID, and a
                // missing color becomes the default value.
                SelectedTags.CollectionChanged += (sender, args) => Shop.Tags = new(SelectedTags.Select(x => new Models.Tag { Id = Guid.Parse(x.Key), Name = x.Value, Color = x.Color.GetValueOrDefault() }));
                OnPropertyChanged();
            }
        }
        public ObservableCollection<ObservableShopImage> ShopImages { get => _shopImages; set { _shopImages = value; OnPropertyChanged(); }  }

        public async Task<ObservableShop> OnSave()
        {
            // The create call takes a list, so the single shop entity is wrapped in a one-item
            // list.
            var ret = await ApolloServiceProxy.Shop.Create(new List<Models.Shop>() { _shop.Entity });

            var responseHTTPCode = ret.StatusCode;
            // Only BadRequest and Conflict raise an alert. Other failures reach the return with no
            // message.
            switch (responseHTTPCode)
            {
                case HttpStatusCode.BadRequest:
                    AlertManager.ShowAlert(AlertManager.AlertType.Warning, Globalization.Translate("Warning"),
                        Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("TryAgainLater"),
                        Globalization.Translate("Ok"), p => { });
                    break;
                case HttpStatusCode.Conflict:
                    AlertManager.ShowAlert(AlertManager.AlertType.Warning, Globalization.Translate("Error"), Globalization.Translate("ThisAlreadyRegistered") ?? "", Globalization.Translate("Ok"), p => { });
                    break;
            }

            if (ret.IsSuccessStatusCode && SelectedSectorsIsChanged)
            {
                // Sectors are linked by BoardName. If this post fails the flag stays true, so a
                // later save or update posts the sectors again.
                var result = await ApolloServiceProxy.SectorIncludedShop.Create(Shop.BoardName, SelectedSectors.Select(x => x.Key));
                if (result.IsSuccessStatusCode)
                    SelectedSectorsIsChanged = false;
            }

            // On success, the caller gets a wrapper around the first shop the service returned. On
            // failure, the unchanged current shop is returned.
            return ret.IsSuccessStatusCode ? new ObservableShop(ret.Result.FirstOrDefault()) : _shop;
        }

        public async Task<bool> OnUpdate()
        {
            var result = true;
            // The shop is sent only when it has edits and UpdatedDateTime is not among them. The
            // image branch below relies on this to keep its own timestamp change from being sent.
            if (Shop.IsChanged && !Shop.ChangedProperties.Contains(nameof(_shop.UpdatedDateTime)))
            {
                // The original board name identifies the stored record, so a renamed board still
                // updates the right shop.
                var response = await ApolloServiceProxy.Shop.Update(_shop.GetOriginalValue(nameof(_shop.BoardName)).ToString(), _shop.Entity);
                if (!response.IsSuccessStatusCode)
                    result = false;
                // Changes are accepted even when the update fails, so the same edits are not sent
                // again on the next call.
                Shop.AcceptChanges();
            }

            if (ShopImages != null)
            {
                if (ShopImages.Any(x => x.IsChanged))
                {
                    foreach (var pageImage in ShopImages.Where(x => x.IsChanged))
                    {
                        // Each changed image is sent on its own. A failure shows an error alert
                        // but leaves the result true, and the image's changes are still accepted.
                        var responseImage = await ApolloServiceProxy.ShopImage.Update(pageImage.Entity);
                        if (!responseImage.IsSuccessStatusCode)
                        {
                            AlertManager.ShowAlert(AlertManager.AlertType.Error, Globalization.Translate("Error"),
                                Globalization.Translate("AnErrorOccurred"), Globalization.Translate("Close"), q => { });
                        }

                        pageImage.AcceptChanges();
                    }

                    // Only the UpdatedDateTime stamp that image edits put on the shop is taken
                    // back; shop edits it kept from being sent stay pending for the next save.
                    Shop.UpdatedDateTime = (DateTime?)Shop.GetOriginalValue(nameof(Shop.UpdatedDateTime));
                }
            }

            if (SelectedSectorsIsChanged)
            {
                var responseSectorsIncludedShop = await ApolloServiceProxy.SectorIncludedShop.Create(Shop.BoardName, SelectedSectors.Select(x => x.Key));

                if (!responseSectorsIncludedShop.IsSuccessStatusCode)
                    result = false;

                // Unlike OnSave, the flag is cleared here whether or not the post succeeded. A
                // failure shows up only as a false return.
                SelectedSectorsIsChanged = false;
            }
            return result;
        }

        public async Task<List<Models.Shop>> GetBoardNameLikeNames()
        {
            var originalBoardName = Shop.GetOriginalValue(nameof(Shop.BoardName))?.ToString();
            // Returns null when the name is empty, longer than 50 characters, or unchanged from
            // the stored one. In each of these cases no lookup is made.
            if (string.IsNullOrEmpty(Shop.BoardName) || Shop.BoardName.Length > 50 || Shop.BoardName == originalBoardName)
                return null;

            // Fetches shops of every activeness with no further filter. A failed response yields
            // null rather than an empty list.
            var shopsResponse = await ApolloServiceProxy.Shop.GetList(ActivenessFilter.All, null);
            if (!shopsResponse.IsSuccessStatusCode)
                return null;

            // Keeps shops whose LevenshteinCompute score against the typed name is below 3. The
            // shop's own stored name is left out so it never matches itself, but another shop with
            // the identical name is kept.
            return shopsResponse.Result.Where(x => x.BoardName.LevenshteinCompute(Shop.BoardName) < 3 && x.BoardName != originalBoardName).ToList();
        }
    }
}
