/*
 * Lists receipts awaiting approval, lets an operator approve or reject one in a dialog built
 * entirely in code, and pages through already rejected receipts on a second tab.
 * PendingReceiptLoader fills the shared PendingReceiptListModel with pending receipts and a cached
 * shop list, and the search-string handler then narrows SearchResults and the rejected page from
 * that data. OpenDetail fetches one receipt and builds image, shop, amount, number and date inputs
 * bound to it. Its save path runs ValidateReceipt before calling the approve or reject service,
 * then reloads the list. OpenRejectedDetail shows a read-only view, and LoadImage with
 * AddWatermark supplies the images for both dialogs.
 */
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Information.Sheets.Member;
using ApolloServiceProxy;
using Models;
using RavenClientProxy;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;

namespace Apollo.Windows.Main.Screens.PendingReceipt.Sheets
{
    public partial class PendingReceiptListSheet : Sheet, ISavable
    {
        #region Private Variables

        /// <summary>
        /// The model used as DataContext. Every loader, dialog and filter in this class reads or
        /// replaces its collections, so it is the state they all share.
        /// </summary>
        private PendingReceiptListModel _pendingReceiptListModel;
        private readonly ConcurrentQueue<bool> _isLoading = new ConcurrentQueue<bool>();
        /// <summary>
        /// Offset and page size for the rejected-receipt requests. Both are set when the rejected
        /// tab first loads, and the paging commands update _skip.
        /// </summary>
        private int _skip;
        private int _take;
        /// <summary>
        /// Server count of rejected receipts. While it is above zero the rejected tab does not
        /// reload. A reject resets it to zero, so the next visit to that tab fetches fresh data.
        /// </summary>
        private int _rejectedReceiptTotalCount;

        #endregion Private Variables

        #region Constructors


        /// <summary>
        /// Gives the sheet its translated, upper-cased name and tab identifier and makes it
        /// non-closable before building the model.
        /// </summary>
        public PendingReceiptListSheet()
        {
            SheetName = LocalizationService.Globalization.Translate("List").ToUpper();
            SheetId = Constants.PendingReceiptListTabIdentifier;
            IsClosable = false;
            // The three row commands can run only for a non-null receipt. The reject-reason list
            // starts empty, so the combo box in the detail dialog always has a collection to bind
            // to.
            _pendingReceiptListModel = new PendingReceiptListModel
            {
                ReceiptDetailClickCommand = new RelayCommand<ObservablePendingReceipt>(OpenDetail, receipt => receipt != null),
                RejectedReceiptDetailClickCommand = new RelayCommand<ObservablePendingReceipt>(OpenRejectedDetail, receipt => receipt != null),
                GoToMemberClickCommand = new RelayCommand<ObservablePendingReceipt>(GoToMember, receipt => receipt != null),
                ReceiptRejectReasons = new ObservableCollection<string>()
            };
            // The reject-reason fetch is queued on the dispatcher, not awaited, so the constructor
            // returns first. If the call fails the list stays empty, and OpenDetail fetches it
            // again before building its combo box.
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                var apiResult = await ApolloServiceProxy.PendingReceipt.GetRejectReasonList();
                if (apiResult.IsSuccessStatusCode)
                {
                    _pendingReceiptListModel.ReceiptRejectReasons = new ObservableCollection<string>(apiResult.Result.Select(x => x.RejectReason));
                }
            }));
            // DataContext and listeners are set before InitializeComponent. The Loaded handler
            // that focuses SearchBox only runs after InitializeComponent has created it.
            DataContext = _pendingReceiptListModel;
            SetEventListeners();
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Text for the sheet's action button. It always returns the refresh text, and assignments
        /// are ignored. OnSaveClick, the ISavable entry point, reloads the list.
        /// </summary>
        public string IconText
        {
            get => PublicBase.ActionButtonTextRefresh;
            set { }
        }

        /// <summary>
        /// Accepts every item for any search text, so the shop box shows exactly the list
        /// AcbShop_Populating assigns and does not filter it again.
        /// </summary>
        private AutoCompleteFilterPredicate<object> ShopFilter
        {
            get
            {
                return (searchText, obj) =>
                {
                    return true;
                };
            }
        }

        #endregion Properties

        #region Detail Modal Methods

        /// <summary>
        /// Opens the approve/reject dialog for one pending receipt. The dialog is built only after
        /// the shop list, the fresh receipt, the lock check, the reject reasons and every thumbnail
        /// have been awaited.
        /// </summary>
        private async void OpenDetail(ObservablePendingReceipt model)
        {
            // Shops come from PendingReceiptLoader. Without them no shop can be chosen or
            // validated, so the dialog is not built.
            if (_pendingReceiptListModel.Shops == null || !_pendingReceiptListModel.Shops.Any())
            {
                AlertManager.ShowAlert(247, LocalizationService.Globalization.Translate("Warning"),
                    LocalizationService.Globalization.Translate("NoShopFound"),
                    LocalizationService.Globalization.Translate("Ok"), alert => alert.Close(), autoCloseAfterAction: true);
                return;
            }

            // The row is fetched again by id instead of trusting the list copy. Only the names are
            // carried over from the row.
            var apiResult = await ApolloServiceProxy.PendingReceipt.GetById(model.Id);
            if (!apiResult.IsSuccessStatusCode)
            {
                AlertManager.ShowAlert(280, LocalizationService.Globalization.Translate("Error"),
                    LocalizationService.Globalization.Translate("NotFound") + " " +
                    LocalizationService.Globalization.Translate("TryAgainLater"),
                    LocalizationService.Globalization.Translate("Close"),
                    close => { },
                    autoCloseAfterAction: true);
                // A failed fetch reloads the list so it matches the server again before returning.
                await PendingReceiptLoader();
                return;
            }

            var pendingReceipt = new ObservablePendingReceipt(apiResult.Result)
            {
                FirstName = model.FirstName,
                LastName = model.LastName
            };
            // An empty LockedBy, or the current user's own name, lets the dialog open. Any other
            // name stops here with a warning that names that user.
            if (!string.IsNullOrEmpty(pendingReceipt.LockedBy) && pendingReceipt.LockedBy != State.CurrentUserTokenInfo.Username)
            {
                AlertManager.ShowAlert(281, LocalizationService.Globalization.Translate("Warning"),
                    LocalizationService.Globalization.Translate("XIsEnteringThisReceipt")
                    .Replace(Constants.PlaceHolder, pendingReceipt.LockedBy),
                    LocalizationService.Globalization.Translate("Close"),
                    close => { },
                    autoCloseAfterAction: true);
                return;
            }
            if (pendingReceipt == null)
                return;
            // The grid is the dialog body and carries the receipt as DataContext, so every binding
            // below by property name targets this receipt. Its columns are an auto-sized image
            // area, a 20 px gap, a star-sized form and a 20 px trailing gap.
            var details = new Grid
            {
                DataContext = pendingReceipt
            };
            details.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
            details.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(20, GridUnitType.Pixel) });
            details.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            details.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(20, GridUnitType.Pixel) });

            // The combo box further down takes this collection as its ItemsSource when it is
            // built. The reasons are fetched here if the constructor's request failed or had not
            // finished. Replacing the collection later does not reach a combo box that already
            // exists.
            if (!_pendingReceiptListModel.ReceiptRejectReasons.Any())
            {
                var rejectReasonApiResult = await ApolloServiceProxy.PendingReceipt.GetRejectReasonList();
                if (rejectReasonApiResult.IsSuccessStatusCode)
                {
                    _pendingReceiptListModel.ReceiptRejectReasons = new ObservableCollection<string>(rejectReasonApiResult.Result.Select(x => x.RejectReason));
                }
            }

            var contentWrapper = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                MinWidth = 200
            };
            // The image area is built only when the receipt has images. Otherwise the form column
            // gets a minimum width of 350.
            if (pendingReceipt.PendingReceiptImages != null && pendingReceipt.PendingReceiptImages.Any())
            {
                var imageWrapper = new StackPanel
                {
                    MinWidth = 300,
                    CanVerticallyScroll = true,
                    CanHorizontallyScroll = true
                };
                var imageListAndBigImage = new StackPanel()
                {
                    Orientation = Orientation.Horizontal
                };
                imageWrapper.Children.Add(imageListAndBigImage);

                // Placeholder text. This block is entered only with at least one image, so the
                // Count check below always clears it.
                imageListAndBigImage.Children.Add(new System.Windows.Controls.TextBlock
                {
                    Text = LocalizationService.Globalization.Translate("ImageNotFound"),
                    FontSize = 30,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                });
                // The image area goes into the grid's first, auto-sized column.
                Grid.SetColumn(imageWrapper, 0);
                details.Children.Add(imageWrapper);

                var image = new System.Windows.Controls.Image
                {
                    MaxWidth = 500
                };
                var imageWrapperScroll = new ScrollViewer
                {
                    Content = image,
                    MaxHeight = 500
                };

                if (pendingReceipt.PendingReceiptImages.Count > 0)
                    imageListAndBigImage.Children.Clear();

                // With two or more images, a 70-pixel thumbnail strip is added to the left of the
                // large image. A single image shows only the large view.
                if (pendingReceipt.PendingReceiptImages.Count > 1)
                {
                    var imageList = new StackPanel
                    {
                        Width = 70
                    };
                    imageListAndBigImage.Children.Add(imageList);
                    foreach (var receiptImage in pendingReceipt.PendingReceiptImages)
                    {
                        var imageInList = new System.Windows.Controls.Image
                        {
                            DataContext = receiptImage,
                            Cursor = Cursors.Hand
                        };
                        var border = new Border
                        {
                            Child = imageInList,
                            Margin = new Thickness(10),
                            BorderThickness = new Thickness(1),
                            BorderBrush = Brushes.Black
                        };
                        // Clicking a thumbnail loads that image into the large view at full size,
                        // with its creation time watermarked. The receipt image is recovered from
                        // the thumbnail's DataContext.
                        imageInList.MouseDown += async (o, args) =>
                        {
                            var dataContext = (Models.PendingReceiptImage)((System.Windows.Controls.Image)o).DataContext;
                            await Function.Waiter(async () => await LoadImage(imageWrapper, image, dataContext.VisualId, createDate: dataContext.CreatedDateTime), imageWrapper);
                        };
                        // Thumbnails are fetched one at a time at width 66 and without a date, so
                        // they carry no watermark. The dialog only appears after every thumbnail
                        // call returns. If one fails, LoadImage replaces all of imageWrapper's
                        // children with a not-found label.
                        await LoadImage(imageWrapper, imageInList, receiptImage.VisualId, 66);
                        imageList.Children.Add(border);
                    }
                }
                var rotateButton = new Button
                {
                    Content = LocalizationService.Globalization.Translate("Rotate"),
                    Width = 100
                };
                var rotateTransform = new RotateTransform
                {
                    CenterX = image.ActualWidth / 2,
                    CenterY = image.ActualHeight / 2
                };
                // As a LayoutTransform, each quarter turn also changes the space the image takes
                // in layout, and the scroll viewer sizes to the rotated image.
                image.LayoutTransform = rotateTransform;
                // The magnifier targets the scroll viewer holding the large image and is attached
                // again after each rotation.
                var magnifier = new Magnifier()
                {
                    FrameType = FrameType.Rectangle,
                    Width = 400,
                    Height = 200,
                    BorderBrush = Application.Current.Resources["Red900Brush"] as SolidColorBrush,
                    BorderThickness = new Thickness(1),
                    Radius = 90,
                    Target = imageWrapperScroll,
                    ZoomFactor = 0.4
                };
                // Marking the wheel event handled stops it from travelling further along its route
                // from the magnifier.
                magnifier.MouseWheel += (o, args) => args.Handled = true;
                MagnifierManager.SetMagnifier(imageWrapperScroll, magnifier);
                // Each click adds 90 degrees: 90, 180, 270, then 360 and beyond, which looks the
                // same as 0.
                rotateButton.Click += (s, e) =>
                {
                    rotateTransform.Angle += 90;
                    MagnifierManager.SetMagnifier(imageWrapperScroll, magnifier);
                };
                imageListAndBigImage.Children.Add(imageWrapperScroll);
                imageWrapper.Children.Add(rotateButton);

                var pendingReceiptImage = pendingReceipt.PendingReceiptImages.First();
                // The first image goes into the large view only once the panel has loaded, after
                // the dialog is on screen. The fetch runs through Function.Waiter with the panel
                // as its target.
                imageListAndBigImage.Loaded += async (o, args) => await Function.Waiter(async () => await LoadImage(imageListAndBigImage, image, pendingReceiptImage.VisualId, createDate: pendingReceiptImage.CreatedDateTime), imageListAndBigImage);
            }
            else
            {
                contentWrapper.MinWidth = 350;
            }
            // The form sits in the star column, so it takes the width left after the image area
            // and the gaps.
            Grid.SetColumn(contentWrapper, 2);
            details.Children.Add(contentWrapper);

            // Holds the inputs for approving. It is visible by default because the approve radio
            // starts checked.
            var approveWrapper = new StackPanel()
            {
                Visibility = Visibility.Visible
            };

            // The phone is shown read-only from the value copied at build time; it is not bound.
            var mpMobilePhone = new MaterialBox
            {
                Header = LocalizationService.Globalization.Translate("MobilePhone")
            };
            approveWrapper.Children.Add(mpMobilePhone);
            mpMobilePhone.Content = new TextBox
            {
                Text = pendingReceipt.MobilePhone,
                IsReadOnly = true
            };

            // The terminal field starts hidden and is shown only when the chosen shop has terminal
            // numbers. Its text box is seeded with the current value or an empty string, then
            // bound two-way to TerminalNumber.
            var mpTerminalNumber = new MaterialBox
            {
                Header = LocalizationService.Globalization.Translate("TerminalNumber"),
                Visibility = Visibility.Collapsed
            };
            mpTerminalNumber.SetBinding(MaterialBox.SelectedValueProperty, "TerminalNumber");
            var astTerminalNumber = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus,
                Text = pendingReceipt.TerminalNumber ?? string.Empty
            };
            mpTerminalNumber.Content = astTerminalNumber;
            astTerminalNumber.SetBinding(TextBox.TextProperty, new Binding("TerminalNumber")
            {
                Mode = BindingMode.TwoWay
            });

            // For a receipt that already names a shop, that shop's terminal numbers are copied
            // from the cached list. A name with no match leaves them null and the field hidden.
            if (!string.IsNullOrEmpty(pendingReceipt.ShopBoardName))
            {
                pendingReceipt.ShopTerminalNumbers = _pendingReceiptListModel.Shops.FirstOrDefault(x => x.BoardName == pendingReceipt.ShopBoardName)?.TerminalNumbers;

                if (!string.IsNullOrEmpty(pendingReceipt.ShopTerminalNumbers))
                {
                    mpTerminalNumber.Visibility = Visibility.Visible;
                }
            }

            // Runs when the shop box loses focus. Text that exactly equals a cached shop's board
            // name refreshes the terminal numbers, shows the terminal field when there are any,
            // and moves focus to it after 250 ms. Any other text clears both the box and the
            // receipt's shop name, so only a listed shop can stay in the box.
            async void ShopChanged(object sender, RoutedEventArgs args)
            {
                if (!(sender is AutoCompleteBox box)) return;

                if (_pendingReceiptListModel.Shops != null && _pendingReceiptListModel.Shops.Any(a => a.BoardName == box.Text))
                {
                    mpTerminalNumber.Visibility = Visibility.Collapsed;
                    pendingReceipt.ShopTerminalNumbers = _pendingReceiptListModel.Shops.FirstOrDefault(x => x.BoardName == box.Text).TerminalNumbers;
                    if (!string.IsNullOrEmpty(pendingReceipt.ShopTerminalNumbers))
                    {
                        mpTerminalNumber.Visibility = Visibility.Visible;
                        await Task.Delay(250);
                        astTerminalNumber.Focus();
                    }
                }
                else
                {
                    box.Text = pendingReceipt.ShopBoardName = string.Empty;
                }
            }
            var mpAcbShop = new MaterialBox
            {
                Header = LocalizationService.Globalization.Translate("Shop")
            };
            // Items are shops, matched by BoardName. The box gets the list model as DataContext,
            // and its suggestions come from AcbShop_Populating.
            var acbShop = new AutoCompleteBox()
            {
                ValueMemberPath = "BoardName"
            };
            acbShop.LostFocus += ShopChanged;
            acbShop.ItemFilter = ShopFilter;
            acbShop.ItemTemplate = Application.Current.Resources["ShopSearchTemplate"] as DataTemplate;
            acbShop.Populating += AcbShop_Populating;
            acbShop.DataContext = _pendingReceiptListModel;

            mpAcbShop.Content = acbShop;
            approveWrapper.Children.Add(mpAcbShop);
            approveWrapper.Children.Add(mpTerminalNumber);

            // The receipt's current shop name preselects the matching shop. SaveFunction resolves
            // SelectedReceiptShop again from the box's text, so this value only sets the initial
            // state.
            _pendingReceiptListModel.SelectedReceiptShop = _pendingReceiptListModel.Shops.FirstOrDefault(x => x.BoardName == pendingReceipt.ShopBoardName);
            acbShop.SelectedItem = _pendingReceiptListModel.SelectedReceiptShop;
            acbShop.Text = pendingReceipt.ShopBoardName;

            var mpAmount = new MaterialBox
            {
                Header = LocalizationService.Globalization.Translate("Amount")
            };
            // Each MaterialBox's SelectedValue is bound to the same receipt property that its
            // input edits, through the grid's DataContext.
            mpAmount.SetBinding(MaterialBox.SelectedValueProperty, "Amount");
            approveWrapper.Children.Add(mpAmount);
            var amount = new DecimalBox();
            mpAmount.Content = amount;
            // Amount is bound two-way, with the current culture set as the converter culture for
            // the conversion between the box and the receipt.
            amount.SetBinding(DecimalBox.ValueProperty, new Binding("Amount")
            {
                Mode = BindingMode.TwoWay,
                ConverterCulture = CultureInfo.CurrentCulture
            });
            var mpNumber = new MaterialBox
            {
                Header = LocalizationService.Globalization.Translate("Number")
            };
            mpNumber.SetBinding(MaterialBox.SelectedValueProperty, "Number");
            approveWrapper.Children.Add(mpNumber);
            var number = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus,
                Text = ""
            };
            mpNumber.Content = number;
            number.SetBinding(TextBox.TextProperty, new Binding("Number")
            {
                Mode = BindingMode.TwoWay
            });

            var mpReceiptDate = new MaterialBox
            {
                Header = LocalizationService.Globalization.Translate("ReceiptDate")
            };
            mpReceiptDate.SetBinding(MaterialBox.SelectedValueProperty, "ReceiptDateTime");
            approveWrapper.Children.Add(mpReceiptDate);
            // Both pickers share these limits. The latest selectable value is one year from now at
            // 23:59:59 in the kind of DateTime.Now: opened on day D, it is D plus one year at the
            // end of that day. ValidateReceipt still rejects any date after today.
            var dtReceiptDate = DateTime.Now;
            var nextYearDate = dtReceiptDate.AddYears(1);
            // This picker shows only the short date and hides its time part. The time picker below
            // binds the same ReceiptDateTime with an HH:mm format, so editing either one changes
            // the single shared value.
            var receiptDate = new DateTimePicker
            {
                AllowSpin = false,
                TimePickerVisibility = Visibility.Hidden,
                TimePickerAllowSpin = false,
                TextAlignment = TextAlignment.Left,
                AutoCloseCalendar = true,
                ShowButtonSpinner = false,
                Format = DateTimeFormat.ShortDate,
                Maximum = new DateTime(nextYearDate.Year,
                nextYearDate.Month, nextYearDate.Day, 23, 59, 59, dtReceiptDate.Kind),
                Minimum = new DateTime(2009, 01, 01, 00, 00, 00),
            };
            mpReceiptDate.Content = receiptDate;
            receiptDate.SetBinding(DateTimePicker.ValueProperty, new Binding("ReceiptDateTime")
            {
                Mode = BindingMode.TwoWay
            });

            var mpReceiptTime = new MaterialBox
            {
                Header = LocalizationService.Globalization.Translate("ReceiptHour")
            };
            mpReceiptTime.SetBinding(MaterialBox.SelectedValueProperty, "ReceiptDateTime");
            approveWrapper.Children.Add(mpReceiptTime);

            var receiptTime = new DateTimePicker
            {
                AllowSpin = false,
                TimePickerVisibility = Visibility.Visible,
                TimePickerAllowSpin = false,
                TextAlignment = TextAlignment.Left,
                AutoCloseCalendar = true,
                ShowButtonSpinner = false,
                Format = DateTimeFormat.Custom,
                FormatString = "HH:mm",
                Maximum = new DateTime(nextYearDate.Year,
                    nextYearDate.Month, nextYearDate.Day, 23, 59, 59, dtReceiptDate.Kind),
                Minimum = new DateTime(2009, 01, 01, 00, 00, 00),
            };
            mpReceiptTime.Content = receiptTime;
            receiptTime.SetBinding(DateTimePicker.ValueProperty, new Binding("ReceiptDateTime")
            {
                Mode = BindingMode.TwoWay
            });

            // Holds the reason, description and delete option. It starts collapsed until the
            // reject radio is checked.
            var rejectWrapper = new StackPanel()
            {
                Visibility = Visibility.Collapsed
            };
            var mpReasonOfReject = new MaterialBox
            {
                Header = LocalizationService.Globalization.Translate("ReasonOfReject")
            };
            rejectWrapper.Children.Add(mpReasonOfReject);
            // The combo box binds to whatever collection the model holds at this moment.
            // SaveFunction reads the choice back through SelectedValue.
            var rejectReason = new ComboBox
            {
                ItemsSource = _pendingReceiptListModel.ReceiptRejectReasons
            };
            mpReasonOfReject.Content = rejectReason;
            var mpDescription = new MaterialBox
            {
                Header = LocalizationService.Globalization.Translate("Description")
            };
            rejectWrapper.Children.Add(mpDescription);
            var description = new TextBox
            {
                TextWrapping = TextWrapping.Wrap,
                Height = 100,
            };
            // Hint shown above the description only when RadioRejectChecked finds an SMS template
            // that includes the description placeholder.
            var lblDescription = new Label
            {
                Content = LocalizationService.Globalization.Translate("SmsSendingAlertForDescription"),
            };
            mpDescription.Content = new StackPanel
            {
                Children = {
                    lblDescription,
                    description
                }
            };
            // The checkbox's IsChecked value is passed unchanged to the reject call as the delete
            // flag.
            var mpDeleteRecord = new MaterialBox
            {
                Header = LocalizationService.Globalization.Translate("DeleteRecord"),
                Info = LocalizationService.Globalization.Translate("PendingReceiptDeletingInfo")
            };
            rejectWrapper.Children.Add(mpDeleteRecord);
            var mpCbDelete = new CheckBox();
            mpDeleteRecord.Content = mpCbDelete;

            var approveText = new TextBlock
            {
                Text = LocalizationService.Globalization.Translate("Approve"),
                Foreground = Brushes.White
            };
            // Both radios share group "x", so checking one unchecks the other. Their names are the
            // TargetForChannel member names, and approve starts checked.
            var radioApprove = new RadioButton
            {
                GroupName = "x",
                Name = nameof(Models.TargetForChannel.Approve),
                Content = approveText,
                IsChecked = true,
                Margin = new Thickness(10)
            };
            var radioApproveWrapper = new StackPanel
            {
                Children = { radioApprove },
                Background = Application.Current.Resources["Green900Brush"] as SolidColorBrush
            };

            var rejectText = new TextBlock
            {
                Text = LocalizationService.Globalization.Translate("Reject"),
                Foreground = Brushes.Black
            };
            var radioReject = new RadioButton
            {
                GroupName = "x",
                Name = nameof(Models.TargetForChannel.Reject),
                Content = rejectText,
                IsChecked = false,
                Margin = new Thickness(10)
            };
            var radioRejectWrapper = new StackPanel
            {
                Children = { radioReject },
                Margin = new Thickness(20, 0, 0, 0)
            };

            // Swaps the two input panels and recolours both radio wrappers. The chosen side gets a
            // coloured background with white text; the other gets white with black text.
            void RadioApproveChecked(object sender, RoutedEventArgs args)
            {
                if (radioApprove.IsChecked.GetValueOrDefault())
                {
                    approveWrapper.Visibility = Visibility.Visible;
                    rejectWrapper.Visibility = Visibility.Collapsed;

                    approveText.Foreground = Brushes.White;
                    radioApproveWrapper.Background = Application.Current.Resources["Green900Brush"] as SolidColorBrush;
                    rejectText.Foreground = Brushes.Black;
                    radioRejectWrapper.Background = Brushes.White;
                }
            }

            // Besides the visual swap, each time reject is checked it fetches the SMS trigger
            // templates. It shows the description hint only if a pending-receipt-reject template
            // contains the description placeholder. A failed fetch leaves the hint hidden.
            async void RadioRejectChecked(object sender, RoutedEventArgs args)
            {
                if (radioReject.IsChecked.GetValueOrDefault())
                {
                    approveWrapper.Visibility = Visibility.Collapsed;
                    rejectWrapper.Visibility = Visibility.Visible;

                    approveText.Foreground = Brushes.Black;
                    radioApproveWrapper.Background = Brushes.White;
                    rejectText.Foreground = Brushes.White;
                    radioRejectWrapper.Background = Application.Current.Resources["Red900Brush"] as SolidColorBrush;

                    var templateResponse = await ApolloServiceProxy.SmsTriggerTemplate.GetList(true);
                    lblDescription.Visibility = Visibility.Collapsed;
                    if (templateResponse.IsSuccessStatusCode && templateResponse.Result != null)
                    {
                        if (templateResponse.Result.Any(x => x.TriggerTypeId == (int)SmsTriggerType.PendingReceiptReject && x.TemplateContent.Contains($"@[{TriggerPlaceholder.PendingReceiptRejectDescription}]")))
                        {
                            lblDescription.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
            radioApprove.Checked += RadioApproveChecked;
            radioReject.Checked += RadioRejectChecked;

            contentWrapper.Children.Add(
                new StackPanel
                {
                    Margin = new Thickness(0, 0, 0, 25),
                    Children = {
                        radioApproveWrapper,
                        radioRejectWrapper
                    },
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Center
                });
            contentWrapper.Children.Add(approveWrapper);
            contentWrapper.Children.Add(rejectWrapper);

            // Cancel closes the dialog first, then unlocks the receipt on the server and reloads
            // the list.
            async Task CancelFunction(AlertControl cancel)
            {
                cancel.Close();
                await ApolloServiceProxy.PendingReceipt.Unlock(pendingReceipt.Id);
                await PendingReceiptLoader();
            }

            // Checks input for the checked radio and calls approve or reject. It closes the dialog
            // only after a successful approve, or after any reject call.
            async Task SaveFunction(AlertControl action)
            {
                if ((!radioApprove.IsChecked.GetValueOrDefault() && !radioReject.IsChecked.GetValueOrDefault()))
                {
                    AlertManager.ShowAlert(108, LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("MissingOrIncorrectData"),
                                LocalizationService.Globalization.Translate("Ok"), ok => { }, autoCloseAfterAction: true);
                    return;
                }

                // Reads the box text directly, so a name typed but not yet committed by losing
                // focus is still used. For approve, that name must then match a cached shop
                // exactly.
                pendingReceipt.ShopBoardName = acbShop.Text;
                if (radioApprove.IsChecked.GetValueOrDefault())
                {
                    if (string.IsNullOrEmpty(pendingReceipt.ShopBoardName))
                    {
                        AlertManager.ShowAlert(283, LocalizationService.Globalization.Translate("Warning"),
                            LocalizationService.Globalization.Translate("ShopNotFound"),
                            LocalizationService.Globalization.Translate("Ok"), ok => { }, autoCloseAfterAction: true);
                        return;
                    }

                    _pendingReceiptListModel.SelectedReceiptShop = _pendingReceiptListModel.Shops.FirstOrDefault(x => x.BoardName == pendingReceipt.ShopBoardName);
                    if (_pendingReceiptListModel.SelectedReceiptShop == null)
                    {
                        AlertManager.ShowAlert(284, LocalizationService.Globalization.Translate("Error"),
                            LocalizationService.Globalization.Translate("ShopNotFound") + ": " +
                            pendingReceipt.ShopBoardName,
                            LocalizationService.Globalization.Translate("Ok"), ok => { }, autoCloseAfterAction: true);
                        return;
                    }

                    // ValidateReceipt shows its own alert for each failure, so returning here
                    // leaves the dialog open for correction.
                    if (!await ValidateReceipt(pendingReceipt))
                        return;

                    // Approve sends the underlying entity with all bound edits. A failed call or a
                    // null result is shown as a generic error and keeps the dialog open.
                    var result = await Function.Waiter(() => ApolloServiceProxy.PendingReceipt.Approve(pendingReceipt.Entity), contentWrapper);
                    if (!result.IsSuccessStatusCode || result.Result == null)
                    {
                        AlertManager.ShowAlert(-1, LocalizationService.Globalization.Translate("Error"), LocalizationService.Globalization.Translate("AnErrorOccurred"), LocalizationService.Globalization.Translate("Ok"), ok => { }, autoCloseAfterAction: true);
                        return;
                    }

                    // The server can still refuse. Any result other than Valid is shown with its
                    // translated name, and a campaign mismatch adds a table of the campaigns that
                    // failed.
                    if (result.Result.ValidationResult != Models.ReceiptValidationResult.Valid)
                    {
                        var approvalResult = result.Result;
                        var messageWrapper = new StackPanel();
                        messageWrapper.Children.Add(
                        new TextBlock()
                        {
                            Text = LocalizationService.Globalization.Translate(approvalResult.ValidationResult.ToString()),
                            Margin = new Thickness(0, 8, 0, 8)
                        });

                        if (approvalResult.ValidationResult == Models.ReceiptValidationResult.PendingReceiptDoesNotMatchAnyCampaign)
                        {
                            messageWrapper.Children.Add(new TextBlock
                            {
                                Text = LocalizationService.Globalization.Translate("InvalidCampaigns") + " :",
                            });
                            var grid = new Grid
                            {
                                Margin = new Thickness(12)
                            };
                            grid.ColumnDefinitions.Add(new ColumnDefinition());
                            grid.ColumnDefinitions.Add(new ColumnDefinition());
                            messageWrapper.Children.Add(grid);
                            var rowNumber = 0;
                            // Starting at -1 emits a bold header row first. Valid campaigns are
                            // skipped, and rowNumber counts only emitted rows. For example, three
                            // results where the second is Valid give row 0 (header), row 1 (first
                            // campaign) and row 2 (third campaign).
                            for (var i = -1; i < approvalResult.CampaignValidationResults.Count; i++)
                            {
                                var campaignValidationResult = i > -1 ? approvalResult.CampaignValidationResults[i] : null;
                                if (campaignValidationResult != null && campaignValidationResult.Result == Models.ReceiptCampaignValidationResult.Valid)
                                    continue;

                                grid.RowDefinitions.Add(new RowDefinition());
                                var textName = new TextBlock
                                {
                                    Text = i > -1 ? campaignValidationResult.CampaignName : LocalizationService.Globalization.Translate("CampaignName"),
                                    FontWeight = i < 0 ? FontWeights.ExtraBold : FontWeights.Normal
                                };
                                Grid.SetColumn(textName, 0);
                                Grid.SetRow(textName, rowNumber);
                                grid.Children.Add(textName);

                                var textReason = new TextBlock
                                {
                                    Text = i > -1 ? LocalizationService.Globalization.Translate(campaignValidationResult.Result.ToString()) : LocalizationService.Globalization.Translate("Reason"),
                                    FontWeight = i < 0 ? FontWeights.ExtraBold : FontWeights.Normal
                                };
                                Grid.SetColumn(textReason, 1);
                                Grid.SetRow(textReason, rowNumber);
                                grid.Children.Add(textReason);

                                rowNumber++;
                            }
                        }

                        // The alert body is the panel built above. The detail dialog behind it
                        // stays open.
                        AlertManager.ShowAlert(-1, LocalizationService.Globalization.Translate("UnableToApproveReceipt"), messageWrapper,
                        LocalizationService.Globalization.Translate("Ok"), ok => { }, autoCloseAfterAction: true);
                        return;
                    }

                    // After a successful approve the list reloads and the member's phone is kept.
                    // The check after both branches uses it to tell when that phone has no pending
                    // receipts left.
                    await PendingReceiptLoader();
                    _pendingReceiptListModel.LatestApprove = pendingReceipt.MobilePhone;

                    action.Close();
                }
                else if (radioReject.IsChecked.GetValueOrDefault())
                {
                    // A reason is required; the description and the delete flag are optional.
                    if (string.IsNullOrWhiteSpace(rejectReason.SelectedValue?.ToString()))
                    {
                        AlertManager.ShowAlert(108, LocalizationService.Globalization.Translate("Warning"),
                        LocalizationService.Globalization.Translate("MissingOrIncorrectData"),
                        LocalizationService.Globalization.Translate("Ok"), ok => { }, autoCloseAfterAction: true);
                        return;
                    }

                    var result = await Function.Waiter(() => ApolloServiceProxy.PendingReceipt.Reject(pendingReceipt.Id, rejectReason.SelectedValue?.ToString(), description.Text, mpCbDelete.IsChecked), contentWrapper);
                    // An error here only shows an alert. The counter reset, reload and close below
                    // still run, so the dialog closes whatever the outcome.
                    if (!result.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(-1, LocalizationService.Globalization.Translate("Error"), LocalizationService.Globalization.Translate("AnErrorOccurred"), LocalizationService.Globalization.Translate("Ok"), ok => { }, autoCloseAfterAction: true);
                    }

                    // Zero makes the rejected tab fetch its count and first page again on its next
                    // selection, so the newly rejected receipt can appear.
                    _rejectedReceiptTotalCount = 0;
                    await PendingReceiptLoader();

                    action.Close();
                }

                // Fires when a phone has been kept and the reloaded list holds no receipt from it.
                // The alert offers to open that member using this dialog's receipt, and the phone
                // is then cleared. While that phone still has pending receipts it stays kept, so a
                // later save, including a reject, runs this check again.
                if (!string.IsNullOrEmpty(_pendingReceiptListModel.LatestApprove) && _pendingReceiptListModel.PendingReceipts.All(x => x.MobilePhone != _pendingReceiptListModel.LatestApprove))
                {
                    var id = 285;
                    var title = LocalizationService.Globalization.Translate("Info");
                    var message = LocalizationService.Globalization.Translate("AllPendingReceiptsApprovedInfo");
                    var cancelText = LocalizationService.Globalization.Translate("Close");
                    var actionText = LocalizationService.Globalization.Translate("GoToMember");
                    var cancelAction = new Action<AlertControl>(close => { });
                    var actionAction = new Action<AlertControl>(goToMember =>
                    {
                        GoToMember(pendingReceipt);
                    });

                    AlertManager.ShowAlert(id, title, message, cancelText, actionText, cancelAction, actionAction, autoCloseAfterPositiveAction: true, autoCloseAfterNegativeAction: true);
                    _pendingReceiptListModel.LatestApprove = string.Empty;
                }
            }

            // Save runs SaveFunction and Cancel runs CancelFunction; the dialog is passed as not
            // closable, so it is closed from code only after a successful approve or a reject.
            AlertManager.ShowAlert(282, $"{ LocalizationService.Globalization.Translate("PendingReceipt")} - ({ pendingReceipt.FirstName} { pendingReceipt.LastName} 📞 {pendingReceipt.MobilePhone})", details, LocalizationService.Globalization.Translate("Cancel"), LocalizationService.Globalization.Translate("Save"), CancelFunction, SaveFunction, false, true);
        }

        /// <summary>
        /// Read-only dialog for a rejected receipt: the rejection description, then the images,
        /// laid out as in OpenDetail. It only requires the shop list to be non-null, and it has a
        /// single close button.
        /// </summary>
        private async void OpenRejectedDetail(ObservablePendingReceipt model)
        {
            if (_pendingReceiptListModel.Shops == null)
            {
                return;
            }

            var apiResult = await ApolloServiceProxy.PendingReceipt.GetById(model.Id);
            if (!apiResult.IsSuccessStatusCode)
            {
                AlertManager.ShowAlert(280, LocalizationService.Globalization.Translate("Error"),
                    LocalizationService.Globalization.Translate("NotFound") + " " +
                    LocalizationService.Globalization.Translate("TryAgainLater"),
                    LocalizationService.Globalization.Translate("Close"),
                    close => { },
                    autoCloseAfterAction: true);
                await PendingReceiptLoader();
                return;
            }

            var pendingReceipt = new ObservablePendingReceipt(apiResult.Result)
            {
                FirstName = model.FirstName,
                LastName = model.LastName
            };
            // The dialog body is a vertical stack carrying the receipt as DataContext. The first
            // row is the stored rejection description.
            var details = new StackPanel
            {
                DataContext = pendingReceipt
            };
            details.Children.Add(new Label
            {
                Content = pendingReceipt.RejectedDescription
            });

            // imageWrapper is added to the body before the image check. It receives
            // imageListAndBigImage, with the placeholder replaced by the images, only when images
            // exist, so without images the area stays empty.
            var imageWrapper = new StackPanel
            {
                MinWidth = 300,
                CanVerticallyScroll = true,
                CanHorizontallyScroll = true
            };
            var imageListAndBigImage = new StackPanel()
            {
                Orientation = Orientation.Horizontal
            };
            imageListAndBigImage.Children.Add(new System.Windows.Controls.TextBlock
            {
                Text = LocalizationService.Globalization.Translate("ImageNotFound"),
                FontSize = 30,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            });
            Grid.SetColumn(imageWrapper, 0);
            details.Children.Add(imageWrapper);
            if (pendingReceipt.PendingReceiptImages != null && pendingReceipt.PendingReceiptImages.Any())
            {
                var image = new System.Windows.Controls.Image
                {
                    MaxWidth = 500
                };
                var imageWrapperScroll = new ScrollViewer
                {
                    Content = image,
                    MaxHeight = 500
                };

                imageWrapper.Children.Add(imageListAndBigImage);

                if (pendingReceipt.PendingReceiptImages.Count > 0)
                    imageListAndBigImage.Children.Clear();

                if (pendingReceipt.PendingReceiptImages.Count > 1)
                {
                    var imageList = new StackPanel
                    {
                        Width = 70
                    };
                    imageListAndBigImage.Children.Add(imageList);
                    foreach (var receiptImage in pendingReceipt.PendingReceiptImages)
                    {
                        var imageInList = new System.Windows.Controls.Image
                        {
                            DataContext = receiptImage,
                            Cursor = Cursors.Hand
                        };
                        var border = new Border
                        {
                            Child = imageInList,
                            Margin = new Thickness(10),
                            BorderThickness = new Thickness(1),
                            BorderBrush = Brushes.Black
                        };
                        imageInList.MouseDown += async (o, args) =>
                        {
                            var dataContext = (Models.PendingReceiptImage)((System.Windows.Controls.Image)o).DataContext;
                            await Function.Waiter(async () => await LoadImage(imageWrapper, image, dataContext.VisualId, createDate: dataContext.CreatedDateTime), imageWrapper);
                        };
                        // Thumbnails here pass imageListAndBigImage to LoadImage. A failed
                        // thumbnail replaces the strip and the large view with the not-found
                        // label, while the rotate button added later stays.
                        await LoadImage(imageListAndBigImage, imageInList, receiptImage.VisualId, 66);
                        imageList.Children.Add(border);
                    }
                }
                var rotateButton = new Button
                {
                    Content = LocalizationService.Globalization.Translate("Rotate"),
                    Width = 100
                };
                var rotateTransform = new RotateTransform
                {
                    CenterX = image.ActualWidth / 2,
                    CenterY = image.ActualHeight / 2
                };
                image.LayoutTransform = rotateTransform;
                var magnifier = new Magnifier()
                {
                    FrameType = FrameType.Rectangle,
                    Width = 400,
                    Height = 200,
                    BorderBrush = Application.Current.Resources["Red900Brush"] as SolidColorBrush,
                    BorderThickness = new Thickness(1),
                    Radius = 90,
                    Target = imageWrapperScroll,
                    ZoomFactor = 0.4
                };
                magnifier.MouseWheel += (o, args) => args.Handled = true;
                MagnifierManager.SetMagnifier(imageWrapperScroll, magnifier);
                rotateButton.Click += (s, e) =>
                {
                    rotateTransform.Angle += 90;
                    MagnifierManager.SetMagnifier(imageWrapperScroll, magnifier);
                };
                imageListAndBigImage.Children.Add(imageWrapperScroll);
                imageWrapper.Children.Add(rotateButton);

                var pendingReceiptImage = pendingReceipt.PendingReceiptImages.First();
                // Here the large image loads when imageWrapper is loaded, and imageWrapper is also
                // the Function.Waiter target.
                imageWrapper.Loaded += async (o, args) => await Function.Waiter(async () => await LoadImage(imageWrapper, image, pendingReceiptImage.VisualId, createDate: pendingReceiptImage.CreatedDateTime), imageWrapper);
            }

            // Because autoCloseAfterAction is false, the button's action closes the dialog itself.
            AlertManager.ShowAlert(282, $"{ LocalizationService.Globalization.Translate("Rejected")} - ({ pendingReceipt.FirstName} { pendingReceipt.LastName} 📞 {pendingReceipt.MobilePhone})", details, LocalizationService.Globalization.Translate("Close"), a => a.Close(), autoCloseAfterAction: false);
        }

        /// <summary>
        /// Fetches image bytes by visual id, scaled to width when given, decodes them into a
        /// BitmapImage and assigns it to image, watermarked when createDate is given. On a failed
        /// fetch it replaces every child of panel with a not-found label and returns false;
        /// otherwise it returns true. Each caller chooses which panel gets replaced.
        /// </summary>
        private async Task<bool> LoadImage(Panel panel, System.Windows.Controls.Image image, int visualId, int? width = null,
            DateTime? createDate = null)
        {
            var apiResult = await ApolloServiceProxy.Content.GetBytes(visualId, width: width);
            if (!apiResult.IsSuccessStatusCode)
            {
                panel.Children.Clear();
                panel.Children.Add(new Label { Content = LocalizationService.Globalization.Translate("ImageNotFound") + " " + LocalizationService.Globalization.Translate("TryAgainLater") });

                return false;
            }
            var bytes = apiResult.Result;

            var stream = new System.IO.MemoryStream(bytes);
            stream.Seek(0, System.IO.SeekOrigin.Begin);

            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // BitmapImage takes its source properties between BeginInit and EndInit. The decode
            // uses the stream just built from the fetched bytes.
            bitmapImage.StreamSource = stream;
            bitmapImage.EndInit();

            // Format "g" gives the culture's short date plus short time. A null createDate gives
            // null text, and AddWatermark then returns the bitmap unchanged.
            image.Source = AddWatermark(bitmapImage, createDate?.ToString("g", State.CurrentCultureInfo));

            return true;
        }

        /// <summary>
        /// Looks up the member by the receipt's phone. A failed lookup shows an error and reloads
        /// the pending list; otherwise a new MemberSheet built from the result becomes the active
        /// sheet.
        /// </summary>
        async void GoToMember(ObservablePendingReceipt model)
        {
            var memberRequest = await ApolloServiceProxy.Member.GetByMobilePhone(model.MobilePhone);
            if (!memberRequest.IsSuccessStatusCode)
            {
                AlertManager.ShowAlert(286, LocalizationService.Globalization.Translate("Error"),
                    LocalizationService.Globalization.Translate("MemberNotFound") ?? "",
                    LocalizationService.Globalization.Translate("Close"),
                    close => { },
                    autoCloseAfterAction: true);
                await PendingReceiptLoader();
                return;
            }

            NavigationManager.SetActiveSheet<MemberSheet>(new MemberSheet(new ObservableMember(memberRequest.Result)));
        }

        /// <summary>
        /// Draws text onto a copy of the image. The source is drawn at its size in
        /// device-independent units, the text in black at size 14 at point (375, 5), and the result
        /// is rendered into a bitmap with the same pixel size and DPI. Null or empty text returns
        /// the source object itself.
        /// </summary>
        private static BitmapSource AddWatermark(BitmapSource image, string watermarkText)
        {
            if (string.IsNullOrEmpty(watermarkText))
                return image;

            var formattedText = new FormattedText(
                watermarkText,
                CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                new Typeface("RobotoRegular"),
                14,
                Brushes.Black);

            var visual = new DrawingVisual();

            using (var drawingContext = visual.RenderOpen())
            {
                // Width and Height are device-independent sizes, while the target bitmap is sized
                // in pixels at the source DPI, so both cover the same area. At 96 DPI, a
                // 600-pixel-wide image is 600 units wide and the text starts 375 pixels in.
                drawingContext.DrawImage(image, new Rect(0, 0, image.Width, image.Height));
                drawingContext.DrawText(formattedText, new Point(375, 5));
            }

            var bitmap = new RenderTargetBitmap(
                image.PixelWidth,
                image.PixelHeight,
                image.DpiX,
                image.DpiY,
                PixelFormats.Default);

            bitmap.Render(visual);

            return bitmap;
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Supplies the shop suggestions itself. It cancels the box's own population, keeps cached
        /// shops whose board or company name contains the keyword, ranks them, assigns them as
        /// ItemsSource and signals completion with PopulateComplete.
        /// </summary>
        private void AcbShop_Populating(object s, PopulatingEventArgs e)
        {
            if (!(s is AutoCompleteBox sender))
                return;

            e.Cancel = true;

            string DestroyI(string str)
            {
                return str.Replace("İ", "i").Replace("I", "i").Replace("ı", "i").Replace("ğ", "g")
                    .Replace("Ğ", "g").Replace("ü", "u").Replace("Ü", "u").Replace("ş", "s").Replace("Ş", "s")
                    .Replace("ç", "c").Replace("Ç", "c").Replace("ö", "o").Replace("Ö", "o");
            }

            var keyword = DestroyI(sender.SearchText);
            // The ordering keys are booleans, and false sorts first. Board-name prefixes come
            // first, then company-name prefixes, then board-name matches elsewhere, then
            // company-name matches elsewhere. For "ab", board "Abc" ranks first, then a shop whose
            // company is "Abz", then board "Xab".
            sender.ItemsSource = _pendingReceiptListModel.Shops
                .Where(x =>
                    DestroyI(x.BoardName).IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) > -1 ||
                    DestroyI(x.CompanyName).IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) > -1)
                .OrderBy(x => !DestroyI(x.BoardName).StartsWith(keyword, StringComparison.CurrentCultureIgnoreCase))
                .ThenBy(x => !DestroyI(x.CompanyName).StartsWith(keyword, StringComparison.CurrentCultureIgnoreCase))
                .ThenBy(x => DestroyI(x.BoardName).IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) == -1)
                .ThenBy(x => DestroyI(x.CompanyName).IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) == -1)
                .ToList();
            sender.PopulateComplete();
        }

        /// <summary>
        /// Runs the checks in order, and the first failure returns false with its own alert. The
        /// order is: bound-field errors, amount range, date range, the shop's maximum amount, the
        /// shop's daily receipt limit, then the server duplicate check unless it is disabled for
        /// the mall. Returns true only when all pass.
        /// </summary>
        private async Task<bool> ValidateReceipt(ObservablePendingReceipt pendingReceipt)
        {
            // Waits one second before reading HasErrors, so every approve attempt takes at least
            // that long.
            await Task.Delay(1000);
            if (pendingReceipt.HasErrors)
            {
                AlertManager.ShowAlert(151, LocalizationService.Globalization.Translate("Warning"),
                    LocalizationService.Globalization.Translate("MissingOrIncorrectData") + "\r\n\r\n" + string.Join(Environment.NewLine, pendingReceipt.TranslatedErrorFieldNames),
                    LocalizationService.Globalization.Translate("Ok"), p => { }, autoCloseAfterAction: true);

                return false;
            }

            // The amount must be above zero and at most 9999999999999999.99: 0 and -5 fail, 0.01
            // passes.
            if (pendingReceipt.Amount <= 0 || pendingReceipt.Amount > 9999999999999999.99M)
            {
                AlertManager.ShowAlert(238, LocalizationService.Globalization.Translate("Warning"),
                    LocalizationService.Globalization.Translate("MissingOrIncorrectData") + "\r\n" + LocalizationService.Globalization.Translate("Amount"),
                    LocalizationService.Globalization.Translate("Ok"), p => { }, autoCloseAfterAction: true);
                return false;
            }

            // Times outside the range SqlDateTime can hold fail, and so does any calendar date
            // after today. A time later today still passes, because only the date part is compared
            // with today.
            if ((SqlDateTime.MinValue.Value > pendingReceipt.ReceiptDateTime ||
                SqlDateTime.MaxValue < pendingReceipt.ReceiptDateTime) ||
                DateTime.Today < pendingReceipt.ReceiptDateTime.Date)
            {
                AlertManager.ShowAlert(239, LocalizationService.Globalization.Translate("Warning"),
                    LocalizationService.Globalization.Translate("NotNextDateInvoice") + "\n" + LocalizationService.Globalization.Translate("CheckDateField"),
                    LocalizationService.Globalization.Translate("Ok"), p => { }, autoCloseAfterAction: true);
                return false;
            }

            // A MaxReceiptAmount of zero or less means no cap. With a cap of 5000, 5000 passes and
            // 5000.01 fails. Pressing Ok on this alert calls OpenDetail again, which fetches the
            // receipt anew by id.
            if (_pendingReceiptListModel.SelectedReceiptShop.MaxReceiptAmount > 0 &&
                pendingReceipt.Amount > _pendingReceiptListModel.SelectedReceiptShop.MaxReceiptAmount)
            {
                AlertManager.ShowAlert(240, LocalizationService.Globalization.Translate("Warning"),
                    $"{LocalizationService.Globalization.Translate("Shop")}: {pendingReceipt.ShopBoardName}\n{LocalizationService.Globalization.Translate("MaxReceiptAmount")}: {_pendingReceiptListModel.SelectedReceiptShop.MaxReceiptAmount} \n ",
                    LocalizationService.Globalization.Translate("Ok"), p => { OpenDetail(pendingReceipt); },
                    autoCloseAfterAction: true);

                return false;
            }

            // The daily limit counts receipts for this phone and shop on the receipt's date. With
            // a limit of 3, an existing count of 2 passes (2 + 1 = 3) and 3 fails (4 > 3). A
            // failed count request also fails validation.
            var shop = _pendingReceiptListModel.Shops.FirstOrDefault(x => x.BoardName == pendingReceipt.ShopBoardName);
            if (shop != null && shop.MaximumNumberOfReceiptsInADay.HasValue)
            {
                // The "X" in the translated xForThisShop text is replaced by the limit.
                var alertMessage = LocalizationService.Globalization.Translate("MaximumNumberOfReceiptsInADayPerMember") +
                                   " (" + LocalizationService.Globalization
                                       .Translate("xForThisShop")
                                       .Replace("X", shop.MaximumNumberOfReceiptsInADay.ToString()) + ")\n\n" +
                                   LocalizationService.Globalization.Translate("UnableToProcess");
                var ApiResult = await ApolloServiceProxy.Receipt.GetTotalCount(pendingReceipt.MobilePhone, pendingReceipt.ShopBoardName,
                    pendingReceipt.ReceiptDateTime.Date, null);
                if (!ApiResult.IsSuccessStatusCode)
                {
                    AlertManager.ShowAlert(-1, LocalizationService.Globalization.Translate("Warning"),
                        LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService
                            .Globalization.Translate("TryAgainLater"),
                        LocalizationService.Globalization.Translate("Ok"), p => { }, autoCloseAfterAction: true);
                    return false;
                }
                if (ApiResult.Result + 1 > shop.MaximumNumberOfReceiptsInADay)
                {
                    AlertManager.ShowAlert(243, LocalizationService.Globalization.Translate("Warning"),
                        $"{LocalizationService.Globalization.Translate("ActiveReceiptCount")}: {ApiResult.Result} \n\n{alertMessage}",
                        LocalizationService.Globalization.Translate("Ok"), ok => { }, true);

                    return false;
                }
            }

            // When duplicate checks are disabled for the current mall, validation passes here
            // without asking the server.
            if (State.CurrentMallInfo.IsReceiptDuplicationCheckDisabled)
                return true;


            try
            {
                var apiMemberResult = await ApolloServiceProxy.Member.GetReceiptOwner(pendingReceipt.ShopBoardName, pendingReceipt.Number,
                    pendingReceipt.Amount,
                    pendingReceipt.ReceiptDateTime);

                // OK means a member already owns a receipt with this shop, number, amount and
                // date, so approval is refused; the message differs when that owner has this
                // receipt's phone. NotFound means no owner, and validation passes. Any other
                // status fails with a generic error.
                switch (apiMemberResult.StatusCode)
                {
                    case HttpStatusCode.OK:
                        {
                            var foundMember = new ObservableMember(apiMemberResult.Result);

                            var alertMessageDouble = $"{LocalizationService.Globalization.Translate("RecurringInvoiceError")}  \n\n {LocalizationService.Globalization.Translate("Shop")}: {pendingReceipt.ShopBoardName} " +
                                $"\n {LocalizationService.Globalization.Translate("Date")}: {pendingReceipt.ReceiptDateTime.Date.ToShortDateString()} " +
                                $"\n {LocalizationService.Globalization.Translate("ReceiptNumber")}: {pendingReceipt.Number} " +
                                $"\n {LocalizationService.Globalization.Translate("Amount")}: {pendingReceipt.Amount}";
                            var alertMessageForMemberOwnReceipt = $"{LocalizationService.Globalization.Translate("RecurringInvoiceError")} {LocalizationService.Globalization.Translate("ThisInvoiceIsConflictByTheMemberOwnInvoice")}.  \n\n {LocalizationService.Globalization.Translate("Shop")}: {pendingReceipt.ShopBoardName} " +
                                $"\n {LocalizationService.Globalization.Translate("Date")}: {pendingReceipt.ReceiptDateTime.Date.ToShortDateString()} " +
                                $"\n {LocalizationService.Globalization.Translate("ReceiptNumber")}: {pendingReceipt.Number} " +
                                $"\n {LocalizationService.Globalization.Translate("Amount")}: {pendingReceipt.Amount}";

                            //Same member, same phone
                            if (pendingReceipt.MobilePhone == foundMember.MobilePhone)
                            {
                                AlertManager.ShowAlert(287, LocalizationService.Globalization.Translate("Warning"),
                                    alertMessageForMemberOwnReceipt,
                                    LocalizationService.Globalization.Translate("Ok"), n => { }, true);
                            }
                            else
                            {
                                //There is a double receipt, same receipt most probably nor owned by the same member
                                AlertManager.ShowAlert(288, LocalizationService.Globalization.Translate("Warning"),
                                    alertMessageDouble + "\n\n " + LocalizationService.Globalization.Translate("FoundMember") + ": " +
                                    foundMember.Name + " " + foundMember.Surname +
                                    " \n " + LocalizationService.Globalization.Translate("MobilePhone") + ": " + foundMember.MobilePhone,
                                    LocalizationService.Globalization.Translate("Ok"), n => { }, true);
                            }
                            return false;

                        }
                    case HttpStatusCode.NotFound:
                        {
                            return true;
                        }
                    default:
                        {
                            AlertManager.ShowAlert(-1, LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("TryAgainLater"),
                                LocalizationService.Globalization.Translate("Ok"), p => { }, autoCloseAfterAction: true);
                            return false;
                        }
                }
            }
            catch (Exception exception)
            {
                // An exception from the owner lookup is reported to Sentry with the user name, the
                // receipt as JSON and the active screen name. Validation then fails without an
                // alert.
                var extra = new Dictionary<string, object>()
                {
                    { "CurrentUsername", State.CurrentUserTokenInfo?.Username },
                    { "PendingReceipt", Models.JsonHelper.ToJson(pendingReceipt) },
                    { "ActiveScreen", NavigationManager.GetActiveScreen().ScreenName }
                };

                Sentry.CaptureExceptionAsync(exception, extra, State.CurrentMallInfo.Code);
                return false;
            }
        }

        /// <summary>
        /// Both focus hooks start a reload without awaiting it, so they return before the data
        /// arrives.
        /// </summary>
        public override void OnFocusScreen(bool isFirstActivation)
        {
            PendingReceiptLoader();
        }
        public override void OnFocusSheet()
        {
            PendingReceiptLoader();
        }
        /// <summary>
        /// The sheet's save action reloads the list through the application dispatcher.
        /// </summary>
        public void OnSaveClick()
        {
            Application.Current.Dispatcher.Invoke(async () => { await PendingReceiptLoader(); });
        }

        /// <summary>
        /// Refreshes the pending list, newest first, and uses an empty list if the request fails.
        /// The search handler is then called directly with the search-string property name, so an
        /// active filter is applied to the new data. Shops are fetched again when missing, empty or
        /// more than 10 minutes old.
        /// </summary>
        private async Task PendingReceiptLoader()
        {
            // The request runs through Function.Waiter with the search-results grid as its target.
            var apiResult = await Function.Waiter(ApolloServiceProxy.PendingReceipt.GetList, GridSearchResults);
            _pendingReceiptListModel.PendingReceipts = apiResult.IsSuccessStatusCode
                ? apiResult.Result.Select(x => new ObservablePendingReceipt(x)).OrderByDescending(x => x.CreatedDateTime).ToList()
                : new List<ObservablePendingReceipt>();
            _pendingReceiptListModel.SearchResults = _pendingReceiptListModel.PendingReceipts;
            OnPendingReceiptListModelPropertyChanged(_pendingReceiptListModel, new PropertyChangedEventArgs("PendingReceiptSearchString"));

            // Shops loaded 11 minutes ago are fetched again; shops loaded 9 minutes ago are kept.
            // The timestamp moves only on success, so a failed fetch is retried on the next load.
            if (_pendingReceiptListModel.Shops == null || !_pendingReceiptListModel.Shops.Any() || DateTime.Now.Subtract(_pendingReceiptListModel.LastShopReceiveTime).TotalMinutes > 10)
            {
                var apiResultForShop = await ApolloServiceProxy.Shop.GetList(ActivenessFilter.OnlyActives);
                if (apiResultForShop.IsSuccessStatusCode)
                {
                    _pendingReceiptListModel.LastShopReceiveTime = DateTime.Now;
                    _pendingReceiptListModel.Shops = apiResultForShop.Result.Select(x => new ObservableShop(x)).ToList();
                    _pendingReceiptListModel.IsShopsLoaded = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// Subscribes to the model's change events and moves keyboard focus to the search box when
        /// the sheet loads and each time it becomes visible.
        /// </summary>
        private void SetEventListeners()
        {
            _pendingReceiptListModel.PropertyChanged += OnPendingReceiptListModelPropertyChanged;
            Loaded += (s, e) => SearchBox.Focus();
            IsVisibleChanged += (s, e) =>
            {
                if (Visibility == Visibility.Visible)
                {
                    // Focus is queued at Render priority, not set at once. The null-conditional
                    // calls skip the step when the dispatcher or the search box is null.
                    Dispatcher?.BeginInvoke(new Action(() => SearchBox?.Focus()), DispatcherPriority.Render);
                }
            };
        }

        /// <summary>
        /// Reacts only to the search string. An empty or whitespace string restores all pending
        /// receipts and the unfiltered rejected page; otherwise both lists are narrowed with the
        /// same predicate. CurrentPendingReceipts keeps the page as fetched, so clearing the search
        /// brings back rows a filter hid.
        /// </summary>
        private void OnPendingReceiptListModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _isLoading.TryDequeue(out _);
            if (!(sender is PendingReceiptListModel model))
                return;

            if (e.PropertyName != "PendingReceiptSearchString")
                return;

            _isLoading.Enqueue(true);

            if (string.IsNullOrWhiteSpace(model.PendingReceiptSearchString))
            {
                model.SearchResults = _pendingReceiptListModel.PendingReceipts;
                if (_pendingReceiptListModel.RejectedPendingReceipts != null)
                {
                    model.RejectedPendingReceipts.CurrentPageElements = _pendingReceiptListModel.CurrentPendingReceipts;
                }
            }
            else
            {
                model.SearchResults = _pendingReceiptListModel.PendingReceipts
                    .Where(Predicate(model.PendingReceiptSearchString))
                    .ToList();

                if (_pendingReceiptListModel.RejectedPendingReceipts != null)
                {
                    model.RejectedPendingReceipts.CurrentPageElements = new ObservableCollection<ObservablePendingReceipt>(_pendingReceiptListModel.CurrentPendingReceipts
                    .Where(Predicate(model.PendingReceiptSearchString)));
                }
            }
        }

        /// <summary>
        /// A receipt matches when its shop name, phone, first name, last name or number contains
        /// the search text, after both sides pass through ComparableSituation and are compared
        /// ordinally.
        /// </summary>
        private static Func<ObservablePendingReceipt, bool> Predicate(string pendingReceiptSearchString)
        {
            return x =>
                x.ShopBoardName.ComparableSituation().IndexOf(pendingReceiptSearchString.ComparableSituation(), StringComparison.Ordinal) != -1 ||
                x.MobilePhone.ComparableSituation().IndexOf(pendingReceiptSearchString.ComparableSituation(), StringComparison.Ordinal) != -1 ||
                x.FirstName.ComparableSituation().IndexOf(pendingReceiptSearchString.ComparableSituation(), StringComparison.Ordinal) != -1 ||
                x.LastName.ComparableSituation().IndexOf(pendingReceiptSearchString.ComparableSituation(), StringComparison.Ordinal) != -1 ||
                x.Number.ComparableSituation().IndexOf(pendingReceiptSearchString.ComparableSituation(), StringComparison.Ordinal) != -1;
        }

        /// <summary>
        /// Loads the rejected tab only when it is selected and no count is cached. It fetches the
        /// total and the first page of 15, wraps them in a paged collection, and wires Next and
        /// Previous to fetch the page at the collection's Skip. With 40 rejected receipts, pages
        /// start at 0, 15 and 30. A total of zero keeps the guard open, so the fetch repeats on
        /// each selection.
        /// </summary>
        private async void ScopeTabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is TabControl)) { return; }
            if (!RejectedTabItem.IsSelected) { return; }
            if (_rejectedReceiptTotalCount > 0) { return; }
            var apiResult = await ApolloServiceProxy.PendingReceipt.GetRejectedCount();
            _rejectedReceiptTotalCount = apiResult.Result;
            _skip = 0;
            _take = 15;
            var result = await Function.Waiter(() => ApolloServiceProxy.PendingReceipt.GetRejectedList(_skip, _take), RejectedListGrid);
            // A failed fetch gives an empty first page, and the paging commands below do the
            // same for a failed page request.
            var list = result.Result?.Select(x => new ObservablePendingReceipt(x)) ?? new List<ObservablePendingReceipt>();
            _pendingReceiptListModel.RejectedPendingReceipts = new ObservablePagedCollection<ObservablePendingReceipt>(list, _rejectedReceiptTotalCount, 15);
            // CurrentPendingReceipts keeps the unfiltered page, so the search handler can filter
            // it and later restore it.
            _pendingReceiptListModel.CurrentPendingReceipts = _pendingReceiptListModel.RejectedPendingReceipts.CurrentPageElements;
            _pendingReceiptListModel.RejectedPendingReceipts.Next = new RelayCommand<IPagedCollection>(async y =>
            {
                // Both paging commands take the offset from the paged collection and replace the
                // page and its unfiltered copy. An active search is not applied to the new page
                // until the search string changes.
                _skip = y.Skip;
                var pageResult = await Function.Waiter(() => ApolloServiceProxy.PendingReceipt.GetRejectedList(_skip, _take), RejectedListGrid);
                var pageList = new ObservableCollection<ObservablePendingReceipt>(pageResult.Result?.Select(x => new ObservablePendingReceipt(x)) ?? Enumerable.Empty<ObservablePendingReceipt>());
                _pendingReceiptListModel.CurrentPendingReceipts = pageList;
                _pendingReceiptListModel.RejectedPendingReceipts.CurrentPageElements = pageList;
            });
            // Previous runs the same steps as Next, with the offset the paged collection supplies.
            _pendingReceiptListModel.RejectedPendingReceipts.Previous = new RelayCommand<IPagedCollection>(async y =>
            {
                _skip = y.Skip;
                var pageResult = await Function.Waiter(() => ApolloServiceProxy.PendingReceipt.GetRejectedList(_skip, _take), RejectedListGrid);
                var pageList = new ObservableCollection<ObservablePendingReceipt>(pageResult.Result?.Select(x => new ObservablePendingReceipt(x)) ?? Enumerable.Empty<ObservablePendingReceipt>());
                _pendingReceiptListModel.CurrentPendingReceipts = pageList;
                _pendingReceiptListModel.RejectedPendingReceipts.CurrentPageElements = pageList;
            });
        }
    }
}
