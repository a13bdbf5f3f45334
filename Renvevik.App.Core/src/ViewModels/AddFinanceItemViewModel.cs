/*
 * Drives the screen for creating or editing one income or expense entry, with an optional receipt
 * photo. Prepare takes the navigation parameter and, when it carries an ID or ClientID, copies
 * that entry's fields from the cached user profile into the bindable properties. Initialize then
 * fills the category lists, decides between add and edit mode, and builds the currency label.
 * Receipt bytes come from the camera or the photo library and stay in memory until the main action
 * runs. AddAsync or SaveAsync then validates, uploads or deletes receipts, sends the entry to the
 * finance service, publishes the update and closes the view.
 */
using Acr.UserDialogs;
using MvvmCross.Commands;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using MvvmValidation;
using Plugin.Media;
using Plugin.Permissions.Abstractions;
using Splat;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Renvevik.App.Core.ViewModels
{
    /// <summary>
    /// View model for one income or expense entry. Add mode is used when neither ID nor ClientID is
    /// set; otherwise it runs in edit mode.
    /// </summary>
    public class AddFinanceItemViewModel : BaseViewModel<AddFinanceItemViewModelNavigation>, ISubscriptionRequired
    {
        /// <summary>
        /// Used for receipt upload and deletion, for creating and editing entries, and for
        /// publishing update notices.
        /// </summary>
        private readonly IFinanceService _FinanceService;
        /// <summary>
        /// Only read in Initialize, to find the symbol of the artist's default currency.
        /// </summary>
        private readonly ICurrencyService _CurrencyService;

        private FinanceItemType _ItemType;
        public FinanceItemType ItemType
        {
            get => _ItemType; set => SetProperty(ref _ItemType, value);
        }

        /// <summary>
        /// ID and ClientID identify an existing entry. If either one is non-null, the view is in
        /// edit mode, as checked in Initialize and SetTitle.
        /// </summary>
        public string ID { get; set; }
        public string ClientID { get; set; }

        /// <summary>
        /// Set in Initialize and read by MainActionCommand to choose between AddCommand and
        /// SaveCommand.
        /// </summary>
        private bool _NewItem;
        public bool NewItem
        {
            get => _NewItem;
            set => SetProperty(ref _NewItem, value);
        }

        #region Finance Types
        private IncomeType _IncomeType;
        public IncomeType IncomeType
        {
            get => _IncomeType;
            set => SetProperty(ref _IncomeType, value);
        }

        /// <summary>
        /// Filled in Initialize from every value of the enum, through the backing field and with no
        /// change notice. Types needs this list before it is read.
        /// </summary>
        private List<IncomeType> _IncomeTypes;
        public List<IncomeType> IncomeTypes
        {
            get => _IncomeTypes;
            set => SetProperty(ref _IncomeTypes, value);
        }

        private ExpenseType _ExpenseType;
        public ExpenseType ExpenseType
        {
            get => _ExpenseType;
            set => SetProperty(ref _ExpenseType, value);
        }

        private List<ExpenseType> _ExpenseTypes;
        public List<ExpenseType> ExpenseTypes
        {
            get => _ExpenseTypes;
            set => SetProperty(ref _ExpenseTypes, value);
        }

        #endregion

        #region Main Data

        private string _TitleLabel;
        public string TitleLabel
        {
            get => _TitleLabel;
            set => SetProperty(ref _TitleLabel, value);
        }

        private string _Title;
        public string Title
        {
            get => _Title;
            set => SetProperty(ref _Title, value);
        }

        private string _Description;
        public string Description
        {
            get => _Description;
            set => SetProperty(ref _Description, value);
        }

        private DateTime _Date;
        public DateTime Date
        {
            get => _Date;
            set => SetProperty(ref _Date, value);
        }

        /// <summary>
        /// Holds the symbol wrapped in parentheses, for example "($)", or "()" when no currency
        /// matches.
        /// </summary>
        private string _CurrencySymbol;
        public string CurrencySymbol
        {
            get => _CurrencySymbol;
            set => SetProperty(ref _CurrencySymbol, value);
        }

        private decimal _Amount;
        public decimal Amount
        {
            get => _Amount;
            set => SetProperty(ref _Amount, value);
        }

        #endregion

        #region Receipt Data

        /// <summary>
        /// Server ID of the stored receipt. When loading, only the first of the entry's receipt IDs
        /// is kept here. AddAsync and SaveAsync replace it after uploading.
        /// </summary>
        private string _ReceiptID;
        public string ReceiptID
        {
            get => _ReceiptID;
            set => SetProperty(ref _ReceiptID, value);
        }

        /// <summary>
        /// Image bytes picked or taken on this screen that have not been uploaded yet. They are
        /// null when no new picture exists or after the receipt is removed.
        /// </summary>
        private byte[] _ReceiptData;
        public byte[] ReceiptData
        {
            get => _ReceiptData;
            set => SetProperty(ref _ReceiptData, value);
        }

        /// <summary>
        /// ReceiptUploaded is true only after ProcessPicture has stored new bytes. ReceiptRemoved
        /// is true after RemoveReceiptCommand. SaveAsync reads both flags to decide whether to
        /// delete, replace or attach a receipt.
        /// </summary>
        public bool ReceiptUploaded { get; set; }
        public bool ReceiptRemoved { get; set; }

        #endregion

        // FinanceItemType: Income = 0, Expense = 1
        private bool _Expenses;
        /// <summary>
        /// Tracks the Income/Expense toggle. Setting it keeps ItemType in step and refreshes every
        /// property that depends on the kind: the colours, the title, the category list and the
        /// selected category.
        /// </summary>
        public bool Expenses
        {
            get => _Expenses;
            set
            {
                // SetProperty may skip the notice when the value is unchanged, but the lines after
                // it always run. ItemType, the title and the notices are refreshed on every
                // assignment.
                SetProperty(ref _Expenses, value);

                // ItemType is changed before the notices, so the Types and Type getters read the
                // new kind when bindings query them.
                ItemType = (_Expenses) ? FinanceItemType.Expense : FinanceItemType.Income;

                RaisePropertyChanged(nameof(IncomeColor));
                RaisePropertyChanged(nameof(ExpensesColor));
                SetTitle();
                RaisePropertyChanged(nameof(Types));
                RaisePropertyChanged(nameof(Type));
            }
        }

        /// <summary>
        /// Grey used for whichever toggle is not active. For example, with Expenses true the income
        /// button gets this grey and the expense button gets the red value.
        /// </summary>
        readonly Color UnselectedColor = Color.FromArgb(150, 150, 150);
        public Color IncomeColor => Expenses ? UnselectedColor : Color.FromArgb(134, 177, 2);
        public Color ExpensesColor => Expenses ? Color.FromArgb(215, 65, 51) : UnselectedColor;

        /// <summary>
        /// Each read of these properties builds a new command object. Both commands only set
        /// Expenses.
        /// </summary>
        public ICommand SetExpensesCommand => new MvxCommand(() => ToggleExpensesCommand(true));
        public ICommand SetIncomeCommand => new MvxCommand(() => ToggleExpensesCommand(false));
        private void ToggleExpensesCommand(bool value) => Expenses = value;

        /// <summary>
        /// This is probably not the right way of doing things but since Mvx doesnt have a control for bindable dictionaries
        /// we'll do a hack solution and bind the enum values as plain objects
        /// </summary>
        public List<object> Types
        {
            get
            {
                // A new list is built on every read, holding the boxed enum values of the current
                // kind, so the picker can bind to a single object list.
                if (ItemType == FinanceItemType.Income)
                {
                    return IncomeTypes.Select(i => (object)i).ToList();
                }
                else
                {
                    return ExpenseTypes.Select(e => (object)e).ToList();
                }
            }
        }

        /// <summary>
        /// This is probably not the right way of doing things but since Mvx doesnt have a control for bindable dictionaries
        /// we'll do a hack solution and bind the enum values as plain objects
        /// </summary>
        public object Type
        {
            get
            {
                // Returns the boxed category of the current kind. For example, when ItemType is
                // Expense, the value comes from ExpenseType, and IncomeType keeps its last value.
                if (ItemType == FinanceItemType.Income)
                {
                    return IncomeType;
                }
                else
                {
                    return ExpenseType;
                }
            }
            set
            {
                // The setter unboxes value as the current kind's enum. This means the value must
                // come from the current Types list, so the Expenses toggle must be set before the
                // category.
                if (ItemType == FinanceItemType.Income)
                {
                    IncomeType = (IncomeType)value;
                }
                else
                {
                    ExpenseType = (ExpenseType)value;
                }

                // Raised by hand because Type has no backing field, and SetProperty only announces
                // IncomeType or ExpenseType.
                RaisePropertyChanged(nameof(Type));
            }
        }

        /// <summary>
        /// True when new bytes exist, or when a server receipt exists and has not been removed. For
        /// example, with ReceiptID "r1", no bytes and ReceiptRemoved false it is true. After
        /// RemoveReceiptCommand, ReceiptRemoved is true and the bytes are null, so it becomes
        /// false.
        /// </summary>
        public bool HaveReceipt => ReceiptData != null || (!string.IsNullOrWhiteSpace(ReceiptID) && !ReceiptRemoved);

        private string _ActionTitle;
        public string ActionTitle
        {
            get => _ActionTitle;
            set => SetProperty(ref _ActionTitle, value);
        }

        /// <summary>
        /// The two services are stored for use by Initialize and by the add and save paths.
        /// </summary>
        public AddFinanceItemViewModel(IFinanceService financeService, ICurrencyService currencyService)
        {
            _FinanceService = financeService;
            _CurrencyService = currencyService;
        }

        /// <summary>
        /// Copies the identifiers and the kind from the navigation parameter. In edit mode it also
        /// loads the matching cached entry before Initialize runs.
        /// </summary>
        public override void Prepare(AddFinanceItemViewModelNavigation parameter)
        {
            if (!string.IsNullOrWhiteSpace(parameter?.ID))
            {
                ID = parameter.ID;
            }

            if (!string.IsNullOrWhiteSpace(parameter?.ClientID))
            {
                ClientID = parameter.ClientID;
            }

            // ItemType is set directly, and again through Expenses, whose setter also refreshes
            // the title and colours.
            ItemType = parameter.Type;
            Expenses = parameter.Type == FinanceItemType.Expense;

            // The entry is looked up only when either identifier is present. The entry's own
            // Equals(id, clientId) decides the match.
            if (!string.IsNullOrWhiteSpace(parameter?.ID) || !string.IsNullOrWhiteSpace(parameter?.ClientID))
            {
                if (parameter.Type == FinanceItemType.Income)
                {
                    // Entries are read from the in-memory profile of the current artist, not
                    // fetched from the service.
                    var income = Models.UserProfile.Instance.User.CurrentArtist.Finances.Income.FirstOrDefault(i => i.Equals(parameter.ID, parameter.ClientID));
                    LoadItem(income);
                }
                else
                {
                    var expense = Models.UserProfile.Instance.User.CurrentArtist.Finances.Expenses.FirstOrDefault(e => e.Equals(parameter.ID, parameter.ClientID));
                    LoadItem(expense);
                }
            }
        }

        /// <summary>
        /// Runs after Prepare. It resets the receipt flags, fills the category lists, picks the
        /// mode and button text, builds the title and currency label, and readies the media plugin.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            // Both flags start false, so a loaded server receipt is treated as unchanged until the
            // user picks a new photo or removes it.
            ReceiptUploaded = false;
            ReceiptRemoved = false;
            RaisePropertyChanged(nameof(HaveReceipt));

            // Writes go to the backing fields, so no change notice fires here. Types is refreshed
            // later through Expenses or Type notices.
            _ExpenseTypes = new List<ExpenseType>((ExpenseType[])Enum.GetValues(typeof(ExpenseType)));
            _IncomeTypes = new List<IncomeType>((IncomeType[])Enum.GetValues(typeof(IncomeType)));

            // Edit mode keeps the categories loaded by Prepare. Add mode instead defaults both
            // categories to the first value returned by Enum.GetValues.
            if (ID != null || ClientID != null)
            {
                NewItem = false;
                ActionTitle = "SAVE";
                AnalyticsManager.TrackEvent("Edit Finance Item Launched");
            }
            else
            {
                NewItem = true;
                ExpenseType = ExpenseTypes[0];
                IncomeType = IncomeTypes[0];
                ActionTitle = "ADD";
                AnalyticsManager.TrackEvent("Add Finance Item Launched");
            }

            // Called again here because ID and ClientID are settled by now. The call from the
            // Expenses setter in Prepare may have run before LoadItem filled them.
            SetTitle();

            var user = Models.UserProfile.Instance.User;
            var currencies = await _CurrencyService.GetCurrencies();
            // Looks up the default currency by ID. If none matches, Find returns null, the
            // null-conditional gives null, and the label becomes "()".
            CurrencySymbol = $"({currencies.Find(c => c.ID == user.CurrentArtist.DefaultCurrencyID)?.Symbol})";

            // Prepares the media plugin so that the IsTakePhotoSupported and IsPickPhotoSupported
            // checks and the photo calls below can be used.
            await CrossMedia.Current.Initialize();
        }

        /// <summary>
        /// Builds the header from the mode and the kind, for example "EDIT INCOME" when an ID is
        /// set and ItemType is Income, or "NEW EXPENSE" otherwise.
        /// </summary>
        private void SetTitle()
        {
            if (ID != null || ClientID != null)
            {
                TitleLabel = $"EDIT {((ItemType == FinanceItemType.Income) ? "INCOME" : "EXPENSE")}";
            }
            else
            {
                TitleLabel = $"NEW {((ItemType == FinanceItemType.Income) ? "INCOME" : "EXPENSE")}";
            }
        }

        /// <summary>
        /// Copies an expense into the form. The category comes from the first breakdown entry, so
        /// the entry must have at least one. Only the first receipt ID is kept.
        /// </summary>
        private void LoadItem(Models.Expense item)
        {
            ItemType = FinanceItemType.Expense;
            ID = item.ID;
            ClientID = item.ClientID;
            ExpenseType = item.Breakdown[0].Type;
            Amount = item.Amount;
            // UtcDateTime turns the stored DateTimeOffset into a DateTime with Kind set to Utc.
            // Saving converts it back through Utility.ConvertDateTimeToOffset.
            Date = item.Date.UtcDateTime;
            ReceiptID = item.ReceiptIDs.Count > 0 ? item.ReceiptIDs[0] : null;
            Title = item.Title;
            Description = item.Description;
        }

        /// <summary>
        /// Same as the expense overload, except that the category comes straight from the item's
        /// Type.
        /// </summary>
        private void LoadItem(Models.IncomeItem item)
        {
            ItemType = FinanceItemType.Income;
            ID = item.ID;
            ClientID = item.ClientID;
            IncomeType = item.Type;
            Amount = item.Amount;
            Date = item.Date.UtcDateTime;
            ReceiptID = item.ReceiptIDs.Count > 0 ? item.ReceiptIDs[0] : null;
            Title = item.Title;
            Description = item.Description;
        }

        /// <summary>
        /// Opens a date prompt that starts at today when Date still holds its default value of
        /// DateTime.MinValue, and otherwise starts at the current Date.
        /// </summary>
        public ICommand LoadDatePickerCommand => new MvxAsyncCommand(async () =>
        {
            var dateResult = await UserDialogs.DatePromptAsync(new DatePromptConfig
            {
                Title = "Select a date",
                OkText = "OK",
                CancelText = "Cancel",
                SelectedDate = Date == DateTime.MinValue ? DateTime.Today : Date
            });

            UpdateDate(dateResult);
        });

        /// <summary>
        /// Date changes only when the user confirms. A cancelled prompt leaves the earlier value in
        /// place.
        /// </summary>
        private void UpdateDate(DatePromptResult dateResult)
        {
            if (dateResult.Ok)
            {
                Date = dateResult.SelectedDate;
            }
        }

        /// <summary>
        /// Shows a bottom sheet with one option for each source the device supports. If neither the
        /// camera nor the library is available, only Cancel appears.
        /// </summary>
        public ICommand AddReceiptCommand => new MvxAsyncCommand(async () =>
        {
            // This is a static setting on ActionSheetConfig, so it applies to every later action
            // sheet in the app, not only this one.
            ActionSheetConfig.DefaultUseBottomSheet = true;
            var config = new ActionSheetConfig().SetTitle("Please select");

            config.Cancel = new ActionSheetOption("Cancel");

            if (CrossMedia.Current.IsTakePhotoSupported)
            {
                config.Add("Take a Picture", () => TakePictureCommand.Execute(null), "ic_photo_camera_black_24dp.png");
            }

            if (CrossMedia.Current.IsPickPhotoSupported)
            {
                config.Add("Choose a Picture", () => ChoosePictureCommand.Execute(null), "ic_photo_black_24dp.png");
            }

            // The sheet is not awaited. The picked option runs TakePictureCommand or
            // ChoosePictureCommand through its own callback.
            var disp = UserDialogs.ActionSheet(config);
        });

        /// <summary>
        /// Runs if the user wants to set a receipt from the camera
        /// </summary>
        public ICommand TakePictureCommand => new MvxAsyncCommand(TakePicture);
        /// <summary>
        /// Needs both camera and storage permission. Missing permissions are requested together,
        /// with a rationale toast shown for each one the platform flags, and the photo is taken
        /// only if both end up granted.
        /// </summary>
        private async Task TakePicture()
        {
            var cameraStatus = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Camera);
            var storageStatus = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);

            // The request is made only when at least one permission is missing, so a device that
            // already has both skips straight to taking the photo.
            if ((cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted))
            {
                if (await Plugin.Permissions.CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Plugin.Permissions.Abstractions.Permission.Camera))
                {
                    Toast("We need access to the camera so you can take a picture of the receipt");
                }

                if (await Plugin.Permissions.CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Plugin.Permissions.Abstractions.Permission.Storage))
                {
                    Toast("We need access to the storage so you can take a picture of the receipt");
                }

                // Both permissions are requested in one call, and both statuses are replaced with
                // the results returned for each.
                var permissions = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(new Plugin.Permissions.Abstractions.Permission[] { Plugin.Permissions.Abstractions.Permission.Camera, Plugin.Permissions.Abstractions.Permission.Storage });
                cameraStatus = permissions[Plugin.Permissions.Abstractions.Permission.Camera];
                storageStatus = permissions[Plugin.Permissions.Abstractions.Permission.Storage];
            }

            if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
            {
                // Quality 92 and a longest side of 1000 pixels limit the size of the bytes that
                // are later Base64-encoded for upload.
                var mediaFile = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    CompressionQuality = 92,
                    MaxWidthHeight = 1000,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.MaxWidthHeight
                });

                // A null file means the user left the camera without a photo, so the receipt state
                // stays as it was.
                if (mediaFile != null)
                {
                    ProcessPicture(mediaFile);
                }
            }
            else if (cameraStatus != PermissionStatus.Unknown || storageStatus != PermissionStatus.Unknown)
            {
                // Reached when a permission is still not granted. If both statuses are Unknown,
                // nothing is shown.
                Toast("Access denied, unable to take picture. Please try again.");
            }
        }

        /// <summary>
        /// Runs if the user wants to set a receipt from the photo library
        /// </summary>
        public ICommand ChoosePictureCommand => new MvxAsyncCommand(ChoosePicture);
        /// <summary>
        /// Works like TakePicture but needs only the Photos permission, and picks from the library
        /// with the same size and quality limits.
        /// </summary>
        private async Task ChoosePicture()
        {
            var photosStatus = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Photos);

            if (photosStatus != PermissionStatus.Granted)
            {
                if (await Plugin.Permissions.CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Plugin.Permissions.Abstractions.Permission.Photos))
                {
                    Toast("We need access to your photos so you can add the receipt");
                }

                var permissions = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(new Plugin.Permissions.Abstractions.Permission[] { Plugin.Permissions.Abstractions.Permission.Photos });
                photosStatus = permissions[Plugin.Permissions.Abstractions.Permission.Photos];
            }

            if (photosStatus == PermissionStatus.Granted)
            {
                var mediaFile = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                {
                    CompressionQuality = 92,
                    MaxWidthHeight = 1000,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.MaxWidthHeight
                });

                if (mediaFile != null)
                {
                    ProcessPicture(mediaFile);
                }
            }
            else if (photosStatus != PermissionStatus.Unknown)
            {
                // The denial toast is skipped when the status is still Unknown after the request.
                Toast("Picture access denied, unable to add the receipt. Please try again.");
            }
        }

        /// <summary>
        /// Reads the picture with its rotation applied and keeps the bytes in memory. It marks them
        /// as new so that SaveAsync uploads them and a stored receipt gets replaced.
        /// </summary>
        private void ProcessPicture(Plugin.Media.Abstractions.MediaFile mediaFile)
        {
            var mediaStream = mediaFile.GetStreamWithImageRotatedForExternalStorage();
            var ms = new MemoryStream();
            mediaStream.CopyTo(ms);

            ReceiptData = ms.ToArray();
            ReceiptUploaded = true;
            // HaveReceipt is computed, so the view learns that the receipt state changed only from
            // this manual notice.
            RaisePropertyChanged(nameof(HaveReceipt));
        }

        /// <summary>
        /// Decodes ReceiptData with Splat's BitmapLoader at full size (null width and height) and
        /// shows it. ReceiptData must be non-null here.
        /// </summary>
        public ICommand ShowImage => new MvxAsyncCommand(async () =>
        {
            UserDialogs.ShowImage(await BitmapLoader.Current.Load(new MemoryStream(ReceiptData), null, null), "Receipt");
        });

        public ICommand AddCommand => new MvxAsyncCommand(AddAsync);
        /// <summary>
        /// Runs only if validation passes. It uploads any new receipt first, then creates the entry
        /// with that receipt's ID, publishes the new ID pair and closes. If an error occurs, the
        /// view stays open with a message.
        /// </summary>
        private async Task AddAsync()
        {
            // Validate the form
            if (Validate())
            {
                try
                {
                    var user = Models.UserProfile.Instance.User;

                    // Cleared first so that only a receipt uploaded in this call is attached. If
                    // an earlier try failed after uploading, the retry uploads the bytes again and
                    // uses the new ID.
                    ReceiptID = null;
                    // If there is a reciept
                    if (ReceiptData?.Length > 0)
                    {
                        // The extension is worked out from the image bytes, giving a name such as
                        // "receipt" plus that extension.
                        var ext = ImageHelper.GetImageExtension(ReceiptData);
                        // ConfigureAwait(false) means the code after this await may run off the
                        // thread that started the command.
                        var receiptResponse = await _FinanceService.UploadReceipt(user.CurrentArtist.ID, "receipt" + ext, Convert.ToBase64String(ReceiptData), "Income Receipt").ConfigureAwait(false);
                        ReceiptID = receiptResponse.ID;
                    }

                    // If its an income item
                    if (ItemType == FinanceItemType.Income)
                    {
                        Models.IncomeItem response;
                        var incomeItem = new Models.IncomeItem
                        {
                            Amount = Amount,
                            Date = Utility.ConvertDateTimeToOffset(Date),
                            Title = Title,
                            Description = Description,
                            Type = IncomeType,
                            Timestamp = DateTime.UtcNow,
                            ReceiptIDs = new List<string>()
                        };

                        // An empty or whitespace ID attaches nothing, so the entry is created with
                        // an empty receipt list.
                        if (!string.IsNullOrWhiteSpace(ReceiptID))
                        {
                            incomeItem.ReceiptIDs.Add(ReceiptID);
                        }

                        response = await _FinanceService.CreateIncomeItem(user.CurrentArtist.ID, incomeItem).ConfigureAwait(false);

                        // Uses the ID and ClientID returned by the service, not the local ones,
                        // which stay null in add mode.
                        _FinanceService.PublishIncomeItemUpdate(response.ID, response.ClientID);

                        AnalyticsManager.TrackEvent("New Income Item Created", new Dictionary<string, object> { { "Type", IncomeType.ToString() } });
                    }
                    else // Its an expense
                    {
                        // Unlike the income item, the category here goes into a breakdown entry,
                        // not onto the expense itself.
                        var expense = new Models.Expense
                        {
                            Amount = Amount,
                            Date = Utility.ConvertDateTimeToOffset(Date),
                            Title = Title,
                            Description = Description,
                            Timestamp = DateTime.UtcNow
                        };

                        if (!string.IsNullOrWhiteSpace(ReceiptID))
                        {
                            expense.ReceiptIDs.Add(ReceiptID);
                        }

                        // We only push one item to the breakdown currently since we don't manage the other items on Mobile
                        expense.Breakdown.Add(new Models.ExpenseItem
                        {
                            Type = ExpenseType,
                            Amount = Amount,
                        });

                        // The breakdown has one entry whose amount equals the whole expense
                        // Amount. For example, 50 with category X gives Breakdown = [X: 50].
                        var response = await _FinanceService.CreateExpense(user.CurrentArtist.ID, expense).ConfigureAwait(false);
                        _FinanceService.PublishExpenseItemUpdate(response.ID, response.ClientID);
                        AnalyticsManager.TrackEvent("New Expense Created", new Dictionary<string, object> { { "Type", ExpenseType.ToString() } });
                    }

                    // Closing happens only after the create call and the publish, so any exception
                    // above keeps the form open for another try.
                    await NavigationService.Close(this);
                }
                catch (Common.Exceptions.OfflineException)
                {
                    // Each known failure gets its own message. An HTTP 400 is reported as invalid
                    // data and any other status as a general error.
                    ReportError("It looks like you're currently offline, please connect to the internet to be able to upload a receipt");
                }
                catch (Common.Exceptions.HostUnreachableException)
                {
                    ReportError("It looks like we can't connect to the server, please check your connection and try again");
                }
                catch (SimpleHttpResponseException ex)
                {
                    if (ex.StatusCode == HttpStatusCode.BadRequest)
                    {
                        ReportError("Sorry, the data you entered wasn't valid");
                    }
                    else
                    {
                        ReportError("Sorry, something went wrong!");
                    }
                }
                catch (Exception ex)
                {
                    // Only failures not caught above are logged before the general message is
                    // shown.
                    LogException(ex);
                    ReportError("Sorry, something went wrong!");
                }
            }
        }

        public ICommand SaveCommand => new MvxAsyncCommand(SaveAsync);
        /// <summary>
        /// Edit path. It first handles receipt removal and replacement, then copies the form values
        /// onto the cached entry, sends it to the service, publishes the result and closes.
        /// </summary>
        private async Task SaveAsync()
        {
            if (Validate())
            {
                try
                {
                    var user = Models.UserProfile.Instance.User;

                    // Deletes the server receipt only if the user removed it and a server ID
                    // exists. ReceiptID is then cleared so the replacement step below does not
                    // delete it a second time.
                    if (ReceiptRemoved && !string.IsNullOrWhiteSpace(ReceiptID))
                    {
                        await _FinanceService.DeleteReceipt(user.CurrentArtist.ID, ReceiptID);
                        ReceiptID = null;
                    }

                    // Example: stored receipt r1 plus a new photo with no removal. r1 is deleted
                    // here, the new bytes are uploaded, and ReceiptID becomes the new ID. If r1
                    // was removed first, the block above already cleared ReceiptID and this delete
                    // is skipped.
                    if (ReceiptUploaded && ReceiptData?.Length > 0)
                    {
                        // If theres an existing reciept, delete it first
                        if (!string.IsNullOrWhiteSpace(ReceiptID))
                        {
                            await _FinanceService.DeleteReceipt(user.CurrentArtist.ID, ReceiptID);
                        }

                        // Uses a new GUID as the file name and "Income Receipt" or "Expense
                        // Receipt" as the description, taken from ItemType.
                        var receiptResposne = await _FinanceService.UploadReceipt(user.CurrentArtist.ID, Guid.NewGuid().ToString(), Convert.ToBase64String(ReceiptData), $"{ItemType.ToString()} Receipt").ConfigureAwait(false);
                        ReceiptID = receiptResposne.ID;
                    }

                    // If its an income item
                    if (ItemType == FinanceItemType.Income)
                    {
                        // The entry is found again by the ID pair in the cached finances, and the
                        // form values are written onto it before it is sent.
                        var incomeItem = user.CurrentArtist.Finances.Income.FirstOrDefault(i => i.Equals(ID, ClientID));
                        incomeItem.Amount = Amount;
                        incomeItem.Date = Utility.ConvertDateTimeToOffset(Date);
                        incomeItem.Title = Title;
                        incomeItem.Description = Description;
                        incomeItem.Type = IncomeType;

                        // A receipt ID is added only when a new picture was uploaded in this save.
                        // Existing IDs in the list are left as they are.
                        if (ReceiptUploaded && !string.IsNullOrWhiteSpace(ReceiptID))
                        {
                            incomeItem.ReceiptIDs.Add(ReceiptID);
                        }

                        incomeItem = await _FinanceService.EditIncomeItem(user.CurrentArtist.ID, incomeItem).ConfigureAwait(false);
                        _FinanceService.PublishIncomeItemUpdate(incomeItem.ID, incomeItem.ClientID);

                        AnalyticsManager.TrackEvent("Income Item Updated", new Dictionary<string, object> { { "Type", IncomeType.ToString() } });
                    }
                    else // Its an expense
                    {
                        // Same lookup and copy as for income. The category is not set on the
                        // expense here, because it lives in the breakdown.
                        var expense = user.CurrentArtist.Finances.Expenses.FirstOrDefault(e => e.Equals(ID, ClientID));
                        expense.Amount = Amount;
                        expense.Date = Utility.ConvertDateTimeToOffset(Date);
                        expense.Title = Title;
                        expense.Description = Description;

                        if (ReceiptUploaded && !string.IsNullOrWhiteSpace(ReceiptID))
                        {
                            expense.ReceiptIDs.Add(ReceiptID);
                        }

                        // We only push one item to the breakdown currently since we don't manage the other items
                        expense.Breakdown[0].Type = ExpenseType;
                        // Only the first breakdown entry is overwritten, so any further entries
                        // keep their own amounts and categories.
                        expense.Breakdown[0].Amount = Amount;

                        // The item returned by the service replaces the local variable, and its ID
                        // pair is what gets published.
                        expense = await _FinanceService.EditExpense(user.CurrentArtist.ID, expense).ConfigureAwait(false);
                        _FinanceService.PublishExpenseItemUpdate(expense.ID, expense.ClientID);
                        AnalyticsManager.TrackEvent("Expense Created", new Dictionary<string, object> { { "Type", ExpenseType.ToString() } });
                    }

                    // Reached only if every delete, upload and edit call above succeeded. The
                    // catch blocks below match those in AddAsync.
                    await NavigationService.Close(this);
                }
                catch (Common.Exceptions.OfflineException)
                {
                    ReportError("It looks like you're currently offline, please connect to the internet to be able to upload a receipt");
                }
                catch (Common.Exceptions.HostUnreachableException)
                {
                    ReportError("It looks like we can't connect to the server, please check your connection and try again");
                }
                catch (SimpleHttpResponseException ex)
                {
                    if (ex.StatusCode == HttpStatusCode.BadRequest)
                    {
                        ReportError("Sorry, the data you entered wasn't valid");
                    }
                    else
                    {
                        ReportError("Sorry, something went wrong!");
                    }
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    ReportError("Sorry, something went wrong!");
                }
            }
        }

        /// <summary>
        /// Chosen from NewItem each time the property is read, so it reflects the mode that
        /// Initialize set.
        /// </summary>
        public ICommand MainActionCommand => NewItem ? AddCommand : SaveCommand;

        #region Receipt Commands

        /// <summary>
        /// Opens the image viewer. It uses the server receipt by ID while it exists and has not
        /// been removed. Otherwise it passes the local bytes as Base64.
        /// </summary>
        public ICommand LoadReceiptCommand => new MvxCommand(() =>
        {
            if (!string.IsNullOrWhiteSpace(ReceiptID) || ReceiptData != null)
            {
                if (!string.IsNullOrWhiteSpace(ReceiptID) && !ReceiptRemoved)
                {
                    NavigationService.Navigate<DisplayImageViewModel, DisplayImageViewModelNavigation>(new DisplayImageViewModelNavigation
                    {
                        ID = ReceiptID
                    });
                }
                else
                {
                    NavigationService.Navigate<DisplayImageViewModel, DisplayImageViewModelNavigation>(new DisplayImageViewModelNavigation
                    {
                        Data = Convert.ToBase64String(ReceiptData)
                    });
                }
            }
        });

        /// <summary>
        /// Removal is local only. The bytes are dropped and ReceiptRemoved is set, and the server
        /// copy is deleted by SaveAsync when the user saves. AddAsync then uploads nothing because
        /// no bytes remain.
        /// </summary>
        public ICommand RemoveReceiptCommand => new MvxCommand(() =>
        {
            ReceiptData = null;
            ReceiptUploaded = false;
            ReceiptRemoved = true;
            RaisePropertyChanged(nameof(HaveReceipt));
        });

        #endregion

        /// <summary>
        /// Sets the validation rules for this ViewModel
        /// </summary>
        protected override void SetValidationRules()
        {
            Validator.AddRequiredRule(() => Title, "Looks like you forgot to enter the title");

            // The category rule is chosen from ItemType at the moment this method runs, so only
            // one category property is checked.
            if (ItemType == FinanceItemType.Income)
            {
                Validator.AddRequiredRule(() => IncomeType, "Looks like you forgot to enter the category");
            }
            else
            {
                Validator.AddRequiredRule(() => ExpenseType, "Looks like you forgot to enter the category");
            }

            // DateTime.MinValue is the value of an unset Date, so a date the user never picked
            // fails this rule.
            Validator.AddRule(() => Date, () => RuleResult.Assert(Date != DateTime.MinValue, "Looks like you forgot to enter the date"));
            // Zero and negative amounts are both rejected with the same message.
            Validator.AddRule(() => Amount, () => RuleResult.Assert(Amount > 0, "Looks like you forgot to enter the amount"));
        }
    }
}
