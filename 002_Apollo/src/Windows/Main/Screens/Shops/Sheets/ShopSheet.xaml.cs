/*
 * Edits one shop in a sheet, either a new unsaved shop or an existing one loaded from the service.
 * The constructor builds or receives a shop, then queues ViewModelInitializer on the dispatcher.
 * That method refreshes the shop, binds a ShopPageModel as DataContext and loads sectors, tags and
 * receipts, after which SetEventListeners feeds change tracking into IsDataDirty and the sheet
 * title. Saving runs OnSaveClick (duplicate and similar board-name checks), then Save
 * (validation), then SaveInner (add or update). A SheetId equal to Constants.ShopNewTabIdentifier
 * marks an unsaved shop, which keeps the images link disabled and makes a save an add rather than
 * an update. Moving between the information and images panes goes through CheckIsChangeData, which
 * holds the user on the current pane while changes are unsaved.
 */
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Shops.Sheets.Sections;
using Models;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Apollo.Windows.Main.Screens.Shops.Sheets
{
    /// <summary>
    /// Interaction logic for ShopSheet.xaml
    /// </summary>
    public partial class ShopSheet : NavigationBases.Sheet, NavigationBases.ISavable
    {
        /// <summary>
        /// Pane item currently shown; SetNavigation compares against it so that reselecting the
        /// same item does nothing.
        /// </summary>
        TreeViewItem activeTreeViewItem;
        public TreeViewItem ActiveTreeViewItem { get => activeTreeViewItem; set => activeTreeViewItem = value; }

        /// <summary>
        /// Stays null until ViewModelInitializer runs on the dispatcher, so members reached before
        /// then must check for null, as OnSaveClick does.
        /// </summary>
        ShopPageModel _shopPageModel = null;

        /// <summary>
        /// The chained constructor sets SheetId to null from GenerateSheetId(null), and this body
        /// then overwrites it with the new-tab identifier. The queued dispatcher callback runs
        /// after this body, so it already sees the new-tab id and leaves images disabled.
        /// Non-normal transaction types get a title of the translated "New" followed by the
        /// bracketed type name.
        /// </summary>
        public ShopSheet(TransactionType transactionType) : this(null, "[" + LocalizationService.Globalization.Translate("NewShop") + "]", transactionType)
        {
            SheetId = Constants.ShopNewTabIdentifier;
            SheetName = "[" + LocalizationService.Globalization.Translate("NewShop") + "]";
            if (transactionType != TransactionType.Normal)
            {
                SheetName = LocalizationService.Globalization.Translate("New") + " [" + LocalizationService.Globalization.Translate(transactionType.ToString()) + "]";
            }
        }

        /// <summary>
        /// Existing shops are titled by DisplayName, and their stored integer TransactionType is
        /// cast back to the enum.
        /// </summary>
        public ShopSheet(ObservableShop shop) : this(shop, shop.DisplayName, (TransactionType)shop.TransactionType)
        {

        }

        /// <summary>
        /// The id joins board name, creator and creation time, formatted with the invariant culture
        /// so the same shop gives the same id under any UI culture. A null shop gives null, which
        /// the new-shop constructor then replaces.
        /// </summary>
        public static string GenerateSheetId(ObservableShop observableShop)
        {
            if (observableShop == null)
            {
                return null;
            }
            return observableShop.BoardName + observableShop.CreatedBy + observableShop.CreatedDateTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        ShopSheet(ObservableShop shop, string sheetName, TransactionType transactionType)
        {
            SheetName = sheetName;
            SheetId = GenerateSheetId(shop);

            // With no shop given, a fresh one is built for the requested transaction type.
            shop = shop ?? CreateNewShop(transactionType);

            InitializeComponent();

            // The images link stays disabled until loading has finished and the shop is known to
            // be saved.
            ChangeNavigationLinksActiveness(false);

            SetNavigation(InformationNavigationItem);

            // Loading is queued on the dispatcher so the constructor returns before any service
            // calls are made. Listeners are wired only after ViewModelInitializer has created
            // _shopPageModel, because SetEventListeners dereferences it.
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                await ViewModelInitializer(shop);

                SetEventListeners();

                // Images stay disabled on a shop that is not saved yet.
                ChangeNavigationLinksActiveness(SheetId != Constants.ShopNewTabIdentifier);

            }));
        }

        public string IconText
        {
            get { return PublicBase.ActionButtonTextSave; }
            set
            {
                throw new NotImplementedException();
            }
        }

        public async void OnSaveClick()
        {
            if (_shopPageModel == null)
            {
                return;
            }
            // The board name as first loaded is used if the shop tracks one, otherwise the current
            // name; both alert actions restore it.
            string originalBoardName = _shopPageModel.Shop.GetOriginalValue("BoardName")?.ToString() ?? _shopPageModel.Shop.BoardName;
            // Only unsaved shops with a board name are checked for an exact match on the service.
            // A match stops the save and offers to open the existing shop instead.
            if (SheetId == Constants.ShopNewTabIdentifier && !string.IsNullOrEmpty(originalBoardName))
            {
                var shopResult = await ApolloServiceProxy.Shop.Get(_shopPageModel.Shop.BoardName);
                if (shopResult.Result != null)
                {
                    AlertManager.ShowAlert(code: 299,
                       headerText: LocalizationService.Globalization.Translate("ThisAlreadyRegistered"),
                       details: LocalizationService.Globalization.Translate("OpenRespectiveShop"),
                       negativeActionName: LocalizationService.Globalization.Translate("Cancel"),
                       positiveActionName: LocalizationService.Globalization.Translate("Ok"),
                        negativeAction: new Action<AlertControl>(n =>
                        {
                            _shopPageModel.Shop.BoardName = originalBoardName;
                        }),
                        positiveAction: new Action<AlertControl>(p =>
                        {
                            // OK closes this new-shop sheet, restores the name and opens a sheet
                            // for the already registered shop.
                            if (SheetId == Constants.ShopNewTabIdentifier)
                            {
                                NavigationManager.GetActiveScreen().CloseSheet(this.SheetId);
                            }
                            _shopPageModel.Shop.BoardName = originalBoardName;
                            NavigationManager.SetActiveSheet<ShopSheet>(new ShopSheet(new ObservableShop(shopResult.Result)));
                        })
                       );
                    return;
                }
            }

            // Board names similar to this one are shown one per line. Cancel does nothing, and
            // "save anyway" continues into Save; with no similar names it saves directly.
            var similarShops = await _shopPageModel.GetBoardNameLikeNames();
            if (similarShops != null && similarShops.Any())
            {
                AlertManager.ShowAlert(code: 300,
                     headerText: LocalizationService.Globalization.Translate("WeFoundItSimilarNames"),
                     details: string.Join(Environment.NewLine, similarShops.Select(x => x.BoardName)) + " \n\n" + LocalizationService.Globalization.Translate("DoYouWantContinue"),
                     negativeActionName: LocalizationService.Globalization.Translate("Cancel"),
                     positiveActionName: LocalizationService.Globalization.Translate("SaveAnyway"),
                      negativeAction: new Action<AlertControl>(n =>
                      {
                         
                      }),
                      positiveAction: new Action<AlertControl>(p =>
                      {                                                
                          Save();                           
                      })
                     );
            }
            else
            {
                Save();               
            }            
        }

        static ObservableShop CreateNewShop(TransactionType transactionType)
        {
            // New shops belong to the current mall, start active and have an empty tag list, so
            // the tag loading in ViewModelInitializer can call Any on it.
            return new ObservableShop(new Shop
            {
                MallCode = State.CurrentMallInfo.Code,
                TransactionType = (int)transactionType,
                IsActive = true,
                Tags = new System.Collections.Generic.List<Tag>()
            });
        }

        /// <summary>
        /// Validation errors stop the save with a warning. successAction runs only when SaveInner
        /// reports success, which CheckIsChangeData uses to resume navigation.
        /// </summary>
        async void Save(Action successAction = null)
        {
            if (_shopPageModel.Shop != null && _shopPageModel.Shop.HasErrors)
            {
                AlertManager.ShowAlert(code: 151,
                    headerText: LocalizationService.Globalization.Translate("Warning"),
                    details: (LocalizationService.Globalization.Translate("MissingOrIncorrectData")) + "\r\n" + (LocalizationService.Globalization.Translate("FieldValidError")),
                    actionName: LocalizationService.Globalization.Translate("Ok"),
                    action: new Action<AlertControl>(p =>
                    {
                    })
                );
                return;
            }

            if (await SaveInner())
            {
                successAction?.Invoke();
            }
        }

        async Task<bool> SaveInner()
        {
            // The finally block hides the loading overlay on every return path and on exceptions.
            App.GetMainWindow().ShowLoading();
            try
            {
                if (SheetId == Constants.ShopNewTabIdentifier) //yeni kayıt ise
                {
                    // The added shop replaces this sheet with a new one whose SheetId is generated
                    // from the shop, so it is no longer the new-tab id, and that sheet enables
                    // images.
                    var addedShop = await _shopPageModel.OnSave();
                    NavigationManager.GetActiveScreen().CloseSheet(Constants.ShopNewTabIdentifier);
                    NavigationManager.SetActiveSheet<ShopSheet>(new ShopSheet(addedShop));
                }
                else //güncelleme ise
                {
                    var shopUpdated = await _shopPageModel.OnUpdate();

                    // A failed update shows an error only when there were unsaved changes; without
                    // changes it returns false silently.
                    if (!shopUpdated && IsDataDirty)
                    {
                        AlertManager.ShowAlert(
                            code: -1,
                            headerText: LocalizationService.Globalization.Translate("Warning"),
                            details: LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("TryAgainLater"),
                            actionName: LocalizationService.Globalization.Translate("Ok"),
                            action: new Action<AlertControl>(p =>
                            {
                            }));

                        return false;
                    }

                    if (!shopUpdated)
                    {
                        return false;
                    }
                }

                App.GetMainWindow().ShowSaveSuccessAnimation();

                return true;
            }
            finally
            {
                App.GetMainWindow().HideLoading();
            }
        }

        public void SetEventListeners()
        {
            // Locals capture the model and shop present at this call, so the handlers stay
            // attached to these instances.
            ShopPageModel shopPageModel = _shopPageModel;
            ObservableShop shop = shopPageModel.Shop;

            shopPageModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ShopPageModel.SelectedSectorsIsChanged))
                {
                    // Sector changes feed the sheet's dirty flag through SelectedSectorsIsChanged.
                    IsDataDirty = shopPageModel.SelectedSectorsIsChanged;
                }
            };

            shopPageModel.SelectedSectors.CollectionChanged += (s, e) =>
            {
                shopPageModel.SelectedSectorsIsChanged = true;
            };

            shopPageModel.SelectedTags.CollectionChanged += (s, e) =>
            {
                // Tag selection changes mark the shop itself as changed, which the IsChanged case
                // below turns into IsDataDirty.
                shop.IsChanged = true;
            };

            shop.PropertyChanged += (s, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(ObservableShop.IsChanged):
                        IsDataDirty = shop.IsChanged;
                        break;

                    case nameof(ObservableShop.BoardName):
                    case nameof(ObservableShop.CompanyName):
                        
                            // Only saved shops retitle themselves, in upper case, from
                            // DisplayName; a new sheet keeps its bracketed "new" title. The update
                            // is queued on the sheet's dispatcher.
                            if (SheetId != Constants.ShopNewTabIdentifier)
                            {
                                Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    SheetName = shop.DisplayName?.ToUpper();
                                }));
                            }
                            break;
                }
            };
        }

        public async Task ViewModelInitializer(ObservableShop shop)
        {
            // A shop with a board name is fetched again, and a successful result replaces the
            // passed copy. On failure the passed instance is kept.
            if (!string.IsNullOrEmpty(shop.BoardName))
            {
                var shopResult = await ApolloServiceProxy.Shop.Get(shop.BoardName);
                if (shopResult.IsSuccessStatusCode)
                {
                    shop = new ObservableShop(shopResult.Result);
                }
            }

            // The collections start empty so that bindings have non-null lists before the service
            // results arrive.
            _shopPageModel = new ShopPageModel
            {
                Shop = shop,
                Sectors = new ObservableList<MultipleSelectionBoxItem>(),
                SelectedSectors = new ObservableList<MultipleSelectionBoxItem>(),
                Tags = new ObservableList<MultipleSelectionBoxItem>(),
                SelectedTags = new ObservableList<MultipleSelectionBoxItem>()
            };

            DataContext = _shopPageModel;

            await Task.Factory.StartNew(async () =>
            {
                var sectorsApiResult = await ApolloServiceProxy.Sector.GetList();
                if (sectorsApiResult.IsSuccessStatusCode)
                {
                    // Available sectors are identified by name only, and selected sectors are
                    // matched on the same names.
                    _shopPageModel.Sectors = new ObservableList<MultipleSelectionBoxItem>(sectorsApiResult.Result.Select(x => new MultipleSelectionBoxItem(x.Name)));
                }

                var shopSectorApiResult = await ApolloServiceProxy.Shop.GetSectors(shop.BoardName);
                if (shopSectorApiResult.IsSuccessStatusCode)
                {
                    _shopPageModel.SelectedSectors = new ObservableList<MultipleSelectionBoxItem>(shopSectorApiResult.Result.Select(x => new MultipleSelectionBoxItem(x.Name)));
                    // The loaded selection is a new collection, so the change flag is hooked to it
                    // here as well.
                    _shopPageModel.SelectedSectors.CollectionChanged += SelectedSectors_CollectionChanged;
                }
            });

            await Task.Factory.StartNew(async () =>
            {
                var tagResult = await ApolloServiceProxy.Tag.GetListByTo(TagTypes.Shop.ToString());
                if (tagResult.IsSuccessStatusCode)
                {
                    // Tags keep id, name and colour. Selected tags come from the shop's own tag
                    // list and are replaced only when it has entries.
                    _shopPageModel.Tags = new ObservableList<MultipleSelectionBoxItem>(tagResult.Result.Select(x => new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));

                    if (shop.Tags.Any())
                    {
                        _shopPageModel.SelectedTags = new ObservableList<MultipleSelectionBoxItem>(shop.Tags.Select(x => new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));
                        _shopPageModel.SelectedTags.CollectionChanged += (s, e) => shop.IsChanged = true;
                    }
                }
            });

            await Task.Factory.StartNew(async () =>
            {
                // Receipts are loaded only for saved shops. A failed call leaves an empty list
                // rather than null.
                if (SheetId != Constants.ShopNewTabIdentifier)
                {
                    var shopReceiptsApiResult = await ApolloServiceProxy.Receipt.GetActiveReceiptListWithBoardName(shop.BoardName);
                    _shopPageModel.ActiveReceipts = shopReceiptsApiResult.IsSuccessStatusCode ? shopReceiptsApiResult.Result.Select(x => new ObservableReceipt(x)).ToList() : Enumerable.Empty<ObservableReceipt>().ToList();

                    var revokedShopReceiptsApiResult = await ApolloServiceProxy.Receipt.GetRevokedReceiptListWithBoardName(shop.BoardName);
                    _shopPageModel.RevokedReceipts = revokedShopReceiptsApiResult.IsSuccessStatusCode ? revokedShopReceiptsApiResult.Result.Select(x => new ObservableRevokedReceipt(x)).ToList() : Enumerable.Empty<ObservableRevokedReceipt>().ToList();
                }
            });
        }

        private void SelectedSectors_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // This flag raises PropertyChanged, which SetEventListeners turns into IsDataDirty.
            _shopPageModel.SelectedSectorsIsChanged = true;
        }

        private void MouseLeftButtonUpNavigation(object sender, RoutedEventArgs e)
        {
            // Events from anything other than a TreeView are ignored. A selection that is not a
            // TreeViewItem passes null, which SetNavigation ignores.
            TreeView tree = sender as TreeView;
            if (tree == null) return;

            TreeViewItem item = tree.SelectedItem as TreeViewItem;
            SetNavigation(item);
        }

        public void SetNavigation(TreeViewItem treeViewItem)
        {
            if (treeViewItem == null || Equals(treeViewItem, ActiveTreeViewItem))
                return;

            // Unsaved changes block the switch here. The alert's Save or Discard action calls
            // SetNavigation again with the same item.
            if (CheckIsChangeData(treeViewItem))
                return;

            if (Equals(treeViewItem, InformationNavigationItem))
            {
                ActiveTreeViewItem = ToVisible(DetailsPane, InformationPage, treeViewItem);
            }
            else if (Equals(treeViewItem, ImagesNavigationItem))
            {
                // Image data is reloaded each time the images pane is opened.
                ImagesPage.RefreshData();
                ActiveTreeViewItem = ToVisible(DetailsPane, ImagesPage, treeViewItem);
            }
        }

        /// <summary>
        /// Kaydedilmemiş veri var mı kontrolü.
        /// varsa true döner ve sayfa değişimini engeller
        /// </summary>
        public bool CheckIsChangeData(TreeViewItem treeViewItem)
        {
            // Validation errors count as unsaved changes as well, so an invalid shop cannot be
            // left without saving or discarding.
            bool isChangedShopInfo = _shopPageModel?.Shop != null && (_shopPageModel.Shop.HasErrors || _shopPageModel.Shop.IsChanged);
            // Image edits count only while the images pane is the active one.
            bool isChangedshopImages = Equals(ActiveTreeViewItem, ImagesNavigationItem) && _shopPageModel.ShopImages != null && _shopPageModel.ShopImages.Any(x => x.IsChanged);

            if (!isChangedShopInfo && !isChangedshopImages)
            {
                return false;
            }

            AlertManager.ShowAlert(
                code: 162,
                headerText: LocalizationService.Globalization.Translate("HaveUnsavedChanges"),
                details: LocalizationService.Globalization.Translate("SaveChanges"),

                actions: new AlertAction[]
                {
                    new AlertAction(LocalizationService.Globalization.Translate("Save"), new Action<AlertControl>(p =>
                    {
                        // After a successful save the success animation plays and navigation to
                        // the requested item is retried.
                        Save(() =>
                        {
                            App.GetMainWindow().ShowSaveSuccessAnimation();

                            SetNavigation(treeViewItem);
                        });
                    })),
                    new AlertAction(LocalizationService.Globalization.Translate("DiscardChanges"), new Action<AlertControl>(p =>
                    {
                        if (_shopPageModel.ShopImages != null)
                        {
                            foreach (var itemShopImage in _shopPageModel.ShopImages)
                            {
                                // Each image is reverted and also has its IsChanged flag cleared
                                // explicitly. The shop is reverted too before navigation is
                                // retried, which runs this check again.
                                itemShopImage.RevertChanges();
                                itemShopImage.IsChanged = false;
                            }
                        }

                        _shopPageModel.Shop.RevertChanges();

                        SetNavigation(treeViewItem);
                    })),
                    new AlertAction(LocalizationService.Globalization.Translate("Cancel"), new Action<AlertControl>(p =>
                    {
                    })),
                }
                );

            // True tells SetNavigation to stop. Any move to the requested pane is left to the
            // alert's actions.
            return true;
        }

        public void ChangeNavigationLinksActiveness(bool isActive)
        {
            // Only the images link is toggled; the information pane is always reachable.
            SetControlStatus(ImagesNavigationItem, isActive);
        }
    }
}
