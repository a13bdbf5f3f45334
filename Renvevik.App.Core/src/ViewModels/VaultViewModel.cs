/*
 * Runs the vault page. It rebuilds a date-sorted list of item view models from the current
 * artist's resources in `UserProfile`, keeping only items the user can access that match the
 * selected tags and type. The list is rebuilt whenever the type or a tag changes, a
 * `ResourcesUpdatedMessage` arrives, or a link or delete finishes. Other commands open the add,
 * view and edit screens, link items to tasks or events through the task and event services, and
 * capture or pick photos. Deletion is deferred so it can be undone: the item is hidden at once and
 * recorded in `_DeletingItems`. A background task waits three seconds and then either restores the
 * item or unlinks and deletes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Renvevik.App.Core.Models;
using static Renvevik.App.Core.ViewModels.ItemSelection;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Services;
using MvvmCross.ViewModels;
using Renvevik.App.Core.NavigationModels;
using Plugin.Media;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using PropertyChanged;
using System.Collections.ObjectModel;
using Renvevik.App.Core.Common.Enums;
using System.Threading.Tasks;
using MvvmCross.Commands;
using Task = System.Threading.Tasks.Task;
using System.Threading;
using Acr.UserDialogs;
using System.IO;
using Renvevik.App.Core.Common.Exceptions;
using System.Net;

namespace Renvevik.App.Core.ViewModels
{
    /// <summary>
    /// ViewModel representation of the Vault page
    /// </summary>
    public class VaultViewModel : BaseViewModel
    {
        private IMvxMessenger _Messenger;
        private IResourceService _ResourceService;
        /// <summary>
        /// The token is kept in a field because MvvmCross messenger subscriptions are weak by
        /// default and are dropped once their token is garbage collected.
        /// </summary>
        private readonly MvxSubscriptionToken _Token;
        /// <summary>
        /// Holds items whose deletion is still inside the undo window. `LoadItems` leaves out any
        /// resource matching one of these, so a reload during the window does not bring a hidden
        /// item back. The delayed delete task removes each entry once its wait ends.
        /// </summary>
        private List<VaultItemViewModel> _DeletingItems;
        /// <summary>
        /// Invoked by the `Type` setter after the selection flags have been updated and before the
        /// list reloads.
        /// </summary>
        public Action TypeSelected;
        
        /// <summary>
        /// Indicates if there are any items matching the current filter criteria
        /// </summary>
        [DependsOn(nameof(Items))]
        public bool HaveItems
        {
            get
            {
                // Kept in step with `Items` by `LoadItems` and `DeleteItem`, which both assign
                // `Items.Count > 0`.
                return _HaveItems;
            }

            set
            {
                SetProperty(ref _HaveItems, value);
            }
        }

        private bool _HaveItems;
        private ObservableCollection<VaultItemViewModel> _Items;
        private string _HeaderText;

        /// <summary>
        /// List of items stored in the vault which match the current filter criteria
        /// </summary>
        public ObservableCollection<VaultItemViewModel> Items
        {
            get
            {
                return _Items;
            }

            set
            {
                SetProperty(ref _Items, value);
            }
        }

        /// <summary>
        /// String to display at the top of the Vault page 
        /// </summary>
        public string HeaderText
        {
            get
            {
                return _HeaderText;
            }

            set
            {
                SetProperty(ref _HeaderText, value);
            }
        }
            
        /// <summary>
        /// String to show when there are no vault items to show
        /// </summary>
        public string NoItemsText
        {
            // Fixed introductory text. Unlike `EmptyText`, it does not depend on the current
            // filter.
            get => "This is the place to capture notes, lyric ideas, that melody that just popped into your head, set lists, and other useful stuff. You can add text, record audio, or upload files and photos.";
        }

        /// <summary>
        /// Command to go to the Add Item view to write a new note
        /// </summary>
        public ICommand WriteNoteCommand => new MvxCommand(() => NavigationService.Navigate<AddVaultItemNoteViewModel>());

        /// <summary>
        /// Command to open the Record Audio dialog
        /// </summary>
        public ICommand RecordAudioCommand => new MvxCommand(() => CheckSubscription(() => ShowRecordAudioDialogAction?.Invoke()));

        /// <summary>
        /// Command to go to the Add Item view to upload the supplied audio file
        /// </summary>
        public ICommand AddAudioCommand => new MvxCommand<string>(filePath => NavigationService.Navigate<AddVaultItemAudioViewModel, AddVaultItemAudioViewModelNavigation>(new AddVaultItemAudioViewModelNavigation(null, null, filePath)));

        /// <summary>
        /// Action to invoke in order to open the Record Audio dialog
        /// </summary>
        public Action ShowRecordAudioDialogAction { get; set; }

        /// <summary>
        /// Command to go to the Add Item view to upload a file
        /// </summary>
        public ICommand AttachFileCommand => new MvxCommand(() => NavigationService.Navigate<AddVaultItemFileViewModel>());

        /// <summary>
        /// Command to display a dialog to allow photo upload
        /// </summary>
        public ICommand AddPhotoCommand
        {
            get
            {
                // A new command instance is created on every read of this property.
                return new MvxAsyncCommand(async () =>
                {
                    // The action sheet is built only inside the `CheckSubscription` callback, so
                    // nothing is shown unless that call invokes it.
                    await CheckSubscription(async () =>
                    {
                        // `DefaultUseBottomSheet` is a static Acr.UserDialogs setting, so it also
                        // applies to every action sheet shown afterwards, not just this one.
                        ActionSheetConfig.DefaultUseBottomSheet = true;
                        var config = new ActionSheetConfig()
                            .SetTitle("Please select");

                        config.Cancel = new ActionSheetOption("Cancel");

                        // Each option is added only when the platform reports support for it. If
                        // neither option is supported, the sheet offers only Cancel.
                        if (CrossMedia.Current.IsTakePhotoSupported)
                        {
                            // Reading `TakePictureCommand` creates a fresh command each time, and
                            // the command runs `TakePicture`.
                            config.Add("Take a Picture", () => TakePictureCommand.Execute(null),
                                "ic_photo_camera_black_24dp.png");
                        }

                        if (CrossMedia.Current.IsPickPhotoSupported)
                        {
                            config.Add("Choose a Picture", () => ChoosePictureCommand.Execute(null),
                                "ic_photo_black_24dp.png");
                        }

                        var disp = UserDialogs.ActionSheet(config);
                    });


                });

            }
        }

        /// <summary>
        /// Command to display a dialog to allow linking of items
        /// </summary>
        public ICommand AddLinkCommand => new MvxCommand<VaultItemViewModel>(item =>
        {
            ActionSheetConfig.DefaultUseBottomSheet = true;
            var config = new ActionSheetConfig()
                .SetTitle("Please select");

            config.Cancel = new ActionSheetOption("Cancel");

            

            // Each option passes the item type and the item's `ID` to
            // `ShowSelectItemDialogAction`. If the view has not set that action, choosing an
            // option does nothing.
            config.Add("Link to a task",
                () => ShowSelectItemDialogAction?.Invoke((ItemType.Task, item.ID)));

            config.Add("Link to an event",
                () => ShowSelectItemDialogAction?.Invoke((ItemType.Event, item.ID)));
            

            var disp = UserDialogs.ActionSheet(config);

        });

        /// <summary>
        /// Command to link the supplied item to a task
        /// </summary>
        public ICommand LinkToTaskCommand
        {
            get
            {
                // The tuple order is resource first, then task. Callers must build `(resourceId,
                // taskId)` in that order, because both values are plain strings and a swap would
                // not be caught by the compiler.
                return new MvxAsyncCommand<(string resourceId, string taskId)>(async param =>
                {
                    try
                    {
                        var userDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();
                        // The loading indicator lasts for the `using` block. It is disposed when
                        // the block exits, including when an exception jumps to one of the catch
                        // clauses.
                        using (userDialogs.Loading("Linking task..."))
                        {
                            var taskService = Mvx.IoCProvider.Resolve<ITaskService>();
                            // The task returned by the service supplies the ID that is published
                            // and the name that appears in the toast.
                            var task = await taskService.LinkResource(UserProfile.Instance.User.CurrentArtist.ID, param.taskId, param.resourceId);
                            taskService.PublishTaskUpdate(task.ID);
                            // Reloading picks up any link data the service has already applied to
                            // `UserProfile`.
                            LoadItems();
                            // `First` throws if the resource is no longer among the current
                            // artist's resources. That exception reaches the generic catch, so the
                            // user sees the generic error even though the link call has already
                            // succeeded.
                            var resource =
                                UserProfile.Instance.User.CurrentArtist.Resources.First(r => r.ID == param.resourceId);
                            Toast($"Item '{resource.Name}' has been linked to task '{task.Name}'", null, true,
                                3);
                        }
                    }
                    catch (OfflineException)
                    {
                        // The specific catch clauses come before `Exception` so that offline,
                        // unreachable-host and HTTP failures each get their own message. Only the
                        // generic clause logs the exception.
                        ReportError(
                            "It looks like you're currently offline, please connect to the internet to be able to link this item");
                    }
                    catch (HostUnreachableException)
                    {
                        ReportError(
                            "It looks like we can't connect to the server, please check your connection and try again");
                    }
                    catch (SimpleHttpResponseException responseException)
                    {
                        // A 400 response is reported as invalid data. Every other status code gets
                        // the generic message.
                        if (responseException.StatusCode == HttpStatusCode.BadRequest)
                        {
                            ReportError("Sorry, the data you entered wasn't valid");
                        }
                        else
                        {
                            ReportError("Sorry, something went wrong!");
                        }
                    }
                    catch (Exception x)
                    {
                        LogException(x);
                        ReportError("Sorry, something went wrong!");
                    }
                });
            }
        }

        /// <summary>
        /// Command to link the supplied item to an event
        /// </summary>
        public ICommand LinkToEventCommand
        {
            get
            {
                // Mirrors `LinkToTaskCommand` for events. The tuple order is again resource first,
                // then event.
                return new MvxAsyncCommand<(string resourceId, string eventId)>(async param =>
                {
                    try
                    {
                        var userDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();
                        using (userDialogs.Loading("Linking event..."))
                        {
                            var eventService = Mvx.IoCProvider.Resolve<IEventService>();
                            // The returned event supplies the ID to publish and the name shown in
                            // the toast.
                            var eventObj = await eventService.LinkResource(
                                UserProfile.Instance.User.CurrentArtist.ID, param.eventId, param.resourceId);
                            eventService.PublishEventUpdate(eventObj.ID);
                            LoadItems();
                            // `First` throws here for a missing resource in the same way as in the
                            // task variant, and the generic catch handles it.
                            var resource =
                                UserProfile.Instance.User.CurrentArtist.Resources.First(r => r.ID == param.resourceId);
                            Toast($"Item '{resource.Name}' has been linked to event '{eventObj.Name}'", null, true,
                                3);
                        }
                    }
                    catch (OfflineException)
                    {
                        ReportError(
                            "It looks like you're currently offline, please connect to the internet to be able to link this item");
                    }
                    catch (HostUnreachableException)
                    {
                        ReportError(
                            "It looks like we can't connect to the server, please check your connection and try again");
                    }
                    catch (SimpleHttpResponseException responseException)
                    {
                        if (responseException.StatusCode == HttpStatusCode.BadRequest)
                        {
                            ReportError("Sorry, the data you entered wasn't valid");
                        }
                        else
                        {
                            ReportError("Sorry, something went wrong!");
                        }
                    }
                    catch (Exception x)
                    {
                        LogException(x);
                        ReportError("Sorry, something went wrong!");
                    }
                });
            }
        }


        /// <summary>
        /// Indicates if the Filter panel is currently visible
        /// </summary>
        [DependsOn(nameof(FilterVisible))]
        public bool FilterVisible
        {
            get
            {
                return _FilterVisible;
            }

            set
            {
                SetProperty(ref _FilterVisible, value);
            }
        }

        private bool _FilterVisible;
        public Action FilterSelected;
        private ObservableCollection<TagViewModel> _Tags;
        private ObservableCollection<VaultTypeViewModel> _Types;
        private VaultTypeViewModel _Type;
        private MvxCommand<VaultItemViewModel> _DeleteCommand;
        private MvxCommand<VaultItemViewModel> _ViewItemCommand;
        private MvxCommand<VaultItemViewModel> _EditItemCommand;
        /// <summary>
        /// Set by the view. It receives the kind of item to pick and the resource ID that the
        /// chosen task or event should be linked to.
        /// </summary>
        public Action<(ItemType itemType, string resourceId)> ShowSelectItemDialogAction;

        /// <summary>
        /// Command to show/hide the filter panel
        /// </summary>
        public ICommand ShowFilterCommand => new MvxCommand(() => FilterVisible = !FilterVisible);

        /// <summary>
        /// Collection of tags that currently apply to items in the vault
        /// </summary>
        public ObservableCollection<TagViewModel> Tags
        {
            get
            {
                return _Tags;
            }

            set
            {
                SetProperty(ref _Tags, value);
            }
        }

        /// <summary>
        /// Indicates whether any of the items in <see cref="Tags"/> is currently selected
        /// </summary>
        public bool TagsSelected
        {
            get
            {
                // `Tags` is still null during construction, because the `Type` assignment there
                // runs `LoadItems` before `Tags` is first set. Without this check, that first load
                // would throw.
                if (Tags != null)
                {
                    // At least one selected tag switches `LoadItems` into tag filtering and, when
                    // nothing matches, shows `EmptyText`.
                    return Tags.Any(t => t.Selected);
                }

                return false;
            }
        }

        /// <summary>
        /// Collection of types of vault items that currently exist
        /// </summary>
        public ObservableCollection<VaultTypeViewModel> Types
        {
            get
            {
                return _Types;
            }

            set
            {
                SetProperty(ref _Types, value);
            }
        }

        /// <summary>
        /// The currently selected vault type
        /// </summary>
        public VaultTypeViewModel Type 
        { 
            get
            {
                return _Type;
            }

            set
            {
                SetProperty(ref _Type, value);
                // `Types` must already be populated before any assignment. The rest of the setter
                // runs even when `SetProperty` finds the value unchanged, so choosing the current
                // type again still clears the other flags and reloads.
                foreach (var t in Types.Where(t => t != Type))
                {
                    t.Selected = false;
                }

                // Assigning null throws here. The "All Types" entry is a view model whose inner
                // `Type` is null, not a null reference.
                Type.Selected = true;
                TypeSelected?.Invoke();
                LoadItems();
            }
        }

        /// <summary>
        /// Indicates if the "All Types" <see cref="VaultTypeViewModel"/> is currently selected
        /// </summary>
        [DependsOn(nameof(Type))]
        public bool DefaultTypeSelected
        {
            get
            {
                // True only when the selection is the "All Types" entry that the constructor
                // inserts at index 0. Anything placed ahead of it in `Types` would break this
                // test.
                return Type == Types.FirstOrDefault();
            }
        }

        /// <summary>
        /// String to show when there are no items to show
        /// </summary>
        public string EmptyText => "You don't have any matching items";

        /// <summary>
        /// Indicates whether the "No Matching Items" text should be shown
        /// </summary>
        [DependsOn(nameof(HaveItems), nameof(DefaultTypeSelected), nameof(TagsSelected))]
        public bool ShowEmptyText => !HaveItems && (!DefaultTypeSelected || TagsSelected);

        /// <summary>
        /// Base constructor which subscribes to the relevant data services and messages
        /// </summary>
        public VaultViewModel(IMvxMessenger messenger, IResourceService resourceService, IAppMessageService appMessageService)
        {
            _Messenger = messenger;
            // Any `ResourcesUpdatedMessage` from now on triggers a full rebuild of the list and
            // tags.
            _Token = messenger.Subscribe<ResourcesUpdatedMessage>(OnResourceUpdatedMessage);
            _ResourceService = resourceService;
            LoadUserDetails(null);
            // This must be created before `Type` is assigned below, because that assignment runs
            // `LoadItems`, which reads this list.
            _DeletingItems = new List<VaultItemViewModel>();
            // Builds one filter entry per `enmType` value, in the order `Enum.GetValues` returns
            // them.
            Types = new ObservableCollection<VaultTypeViewModel>(((VaultItemViewModel.enmType[])Enum.GetValues(typeof(VaultItemViewModel.enmType))).Select(t => new VaultTypeViewModel
                                                                                                                       { Type = t }));
            // The entry with a null `Type` stands for "All Types". `DefaultTypeSelected` depends
            // on it staying at index 0.
            Types.Insert(0,
                new VaultTypeViewModel
                    { Type = null });
            // Going through the setter marks this entry as selected, invokes `TypeSelected` and
            // runs the first `LoadItems`, while `Tags` is still null.
            Type = Types[0];
            // This replaces any tags built by the load just above with an empty collection. They
            // come back when `Initialize` calls `LoadItems`.
            Tags = new ObservableCollection<TagViewModel>();
            HeaderText = $"Hey {UserProfile.Instance.User.FirstName}, {appMessageService.GetAppHeaderText(AppPageHeaderTypes.Vault)}";
        }

        public override void Prepare()
        {
            base.Prepare();
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Reloads after MvvmCross initialization, which also rebuilds the tag list that the
            // constructor emptied.
            LoadItems();
        }

        /// <summary>
        /// Rebuilds `Tags` and `Items` from the current artist's resources. Tag selection is
        /// carried over by text, the type filter comes from `Type`, and resources pending deletion
        /// are left out.
        /// </summary>
        public void LoadItems()
        {
            var user = UserProfile.Instance.User;
            // When `Resources` is null, nothing is rebuilt. `Items`, `Tags` and `HaveItems` keep
            // their previous values.
            if (user.CurrentArtist.Resources != null)
            {
                // Tags are collected only from resources the user can access, duplicates are
                // removed, and the result is sorted with the default string comparer.
                var tags = user.CurrentArtist.Resources.Where(r => _ResourceService.CanAccessResource(r, user.ID))
                    .SelectMany(r => r.Tags).Distinct().OrderBy(r => r);
                var selectedTags = new List<string>();
                if (Tags != null)
                {
                    // Selected tag texts are captured before the collection is replaced, so the
                    // selection survives the rebuild. A selected tag that no resource carries any
                    // more simply disappears.
                    selectedTags = Tags.Where(t => t.Selected).Select(t => t.Text).ToList();
                }

                // Every tag gets the command from `SelectedTagCommand`, and each read of that
                // property creates a new instance.
                Tags = new ObservableCollection<TagViewModel>(tags.Select(t => new TagViewModel(SelectedTagCommand, t, selectedTags.Contains(t))));

                // Pending deletions are matched through the resource's `Equals` overload, using
                // both the item's `ID` and its `ClientID`.
                var resources = UserProfile.Instance.User.CurrentArtist.Resources.Where(resource =>
                    _ResourceService.CanAccessResource(resource, user.ID) &&
                    _DeletingItems.All(vaultItemViewModel => !resource.Equals(vaultItemViewModel.ID, vaultItemViewModel.ClientID)));
                // The tag filter keeps a resource if any of its tags is selected. For example,
                // with "Lyrics" and "Live" selected, a resource tagged only "Live" is kept.
                if (TagsSelected)
                {
                    resources =
                        resources.Where(r =>
                            r.Tags.Any(t1 => Tags.Any(t2 => t2.Selected &&
                                                            t2.Text == t1)));
                }

                // The query is deferred, and the type filter is applied after conversion because
                // the type is only known on the view model. Passing the cached `DeleteCommand`
                // gives every item the same delete handler.
                var items = resources.Select(r => Utility.GetVaultItemViewModel(r, DeleteCommand));

                if (!DefaultTypeSelected)
                {
                    items = items.Where(i => i.Type == Type.Type);
                }

                // Newest items come first. The deferred queries above are evaluated only here,
                // once.
                Items = new ObservableCollection<VaultItemViewModel>(
                    items.OrderByDescending(i => i.Date));
                HaveItems = Items.Count > 0;
                // `ShowEmptyText` is true only when nothing is listed and a filter is active. With
                // "All Types" selected and no tags chosen, it stays false even when the list is
                // empty.
                RaisePropertyChanged(nameof(EmptyText));
                RaisePropertyChanged(nameof(ShowEmptyText));
            }
        }

        private void OnResourceUpdatedMessage(ResourcesUpdatedMessage obj)
        {
            LoadItems();
        }

        /// <summary>
        /// Command to toggle filtering by the selected tag
        /// </summary>
        public MvxCommand<TagViewModel> SelectedTagCommand => new MvxCommand<TagViewModel>(tag =>
        {
            // The tag is looked up by text in the current `Tags`, because `LoadItems` replaces the
            // `TagViewModel` instances and the view may pass an older one. `First` throws if the
            // text is no longer present.
            var selectedTag = Tags.First(t => t.Text == tag.Text);
            selectedTag.Selected = !selectedTag.Selected;

            LoadItems();
            // The filter panel is closed after each toggle. `FilterSelected` then lets the view
            // react to the change.
            FilterVisible = false;
            FilterSelected?.Invoke();
        });

       /// <summary>
       /// Command to filter by the selected type
       /// </summary>
        public ICommand TypeUpdateCommand => new MvxCommand<VaultTypeViewModel>(type =>
        {
            // All the work happens in the `Type` setter, which updates the selection flags,
            // notifies the view and reloads the list.
            Type = type;
        });

        /// <summary>
        /// Command to delete the selected <paramref name="vaultItemViewModel "/>
        /// </summary>
        public MvxCommand<VaultItemViewModel> DeleteCommand
        {
            get
            {
                // Created lazily once and then reused, so every item view model built by
                // `LoadItems` shares the same instance.
                _DeleteCommand = _DeleteCommand ??
                                   new MvxCommand<VaultItemViewModel>(async vaultItemViewModel =>
                                       await CheckSubscription(async () =>
                                       {
                                           await DeleteItem(vaultItemViewModel);

                                       }));
                return _DeleteCommand;
            }
        }

        /// <summary>
        /// Command to display the supplied <paramref name="item"/>
        /// </summary>
        public ICommand ViewItemCommand
        {
            get
            {
                // The command is cached after first use. It dispatches on the item's type and
                // falls back to the generic `VaultItemViewModel` page for any other type.
                _ViewItemCommand = _ViewItemCommand ??
                                     new MvxCommand<VaultItemViewModel>((item) =>
                                     {
                                         if (item.Type == VaultItemViewModel.enmType.Text)
                                         {
                                             // Both IDs are passed because `ID` can be null. The
                                             // delete path, for example, falls back to `ClientID`
                                             // in that case.
                                             NavigationService.Navigate<VaultItemNoteViewModel, VaultItemViewModelNavigation>(
                                                     new VaultItemViewModelNavigation(item.ID, item.ClientID));
                                         }
                                         else if (item.Type == VaultItemViewModel.enmType.File)
                                         {
                                             NavigationService.Navigate<VaultItemFileViewModel, VaultItemViewModelNavigation>(
                                                 new VaultItemViewModelNavigation(item.ID, item.ClientID));
                                         }
                                         else if (item.Type == VaultItemViewModel.enmType.Audio)
                                         {
                                             NavigationService.Navigate<VaultItemAudioViewModel, VaultItemViewModelNavigation>(
                                                 new VaultItemViewModelNavigation(item.ID, item.ClientID));
                                         }
                                         else if (item.Type == VaultItemViewModel.enmType.Image)
                                         {
                                             NavigationService.Navigate<VaultItemPhotoViewModel, VaultItemViewModelNavigation>(
                                                 new VaultItemViewModelNavigation(item.ID, item.ClientID));
                                         }
                                         else
                                         {
                                             NavigationService.Navigate<VaultItemViewModel, VaultItemViewModelNavigation>(
                                                 new VaultItemViewModelNavigation(item.ID, item.ClientID));
                                         }
                                     });
                return _ViewItemCommand;
            }
        }

        /// <summary>
        /// Command to edit the supplied <paramref name="item"/>
        /// </summary>
        public ICommand EditItemCommand
        {
            get
            {
                // The command is cached after first use. Text items and unrecognised types both
                // open the note editor.
                _EditItemCommand = _EditItemCommand ??
                                     new MvxCommand<VaultItemViewModel>((item) =>
                                     {
                                         if (item.Type == VaultItemViewModel.enmType.Text)
                                         {
                                             NavigationService.Navigate<AddVaultItemNoteViewModel, AddVaultItemViewModelNavigation>(
                                                     new AddVaultItemViewModelNavigation(item.ID, item.ClientID));
                                         }
                                         else if (item.Type == VaultItemViewModel.enmType.File)
                                         {
                                             NavigationService.Navigate<AddVaultItemFileViewModel, AddVaultItemViewModelNavigation>(
                                                 new AddVaultItemViewModelNavigation(item.ID, item.ClientID));
                                         }
                                         else if (item.Type == VaultItemViewModel.enmType.Audio)
                                         {
                                             // The third argument is the file path, which
                                             // `AddAudioCommand` supplies for new recordings. It
                                             // is null here because an existing item is being
                                             // edited.
                                             NavigationService.Navigate<AddVaultItemAudioViewModel, AddVaultItemAudioViewModelNavigation>(
                                                 new AddVaultItemAudioViewModelNavigation(item.ID, item.ClientID, null));
                                         }
                                         else if (item.Type == VaultItemViewModel.enmType.Image)
                                         {
                                             // The third argument is the base64 image that
                                             // `ProcessPicture` supplies for new photos. It is
                                             // null here because an existing photo is being
                                             // edited.
                                             NavigationService.Navigate<AddVaultItemPhotoViewModel, AddVaultItemPhotoViewModelNavigation>(
                                                 new AddVaultItemPhotoViewModelNavigation(item.ID, item.ClientID, null));
                                         }
                                         else
                                         {
                                             NavigationService.Navigate<AddVaultItemNoteViewModel, AddVaultItemViewModelNavigation>(
                                                 new AddVaultItemViewModelNavigation(item.ID, item.ClientID));
                                         }

                                     });
                return _EditItemCommand;
            }
        }

        private async Task DeleteItem(VaultItemViewModel vaultItemViewModel)
        {
            var currentArtist = UserProfile.Instance.User.CurrentArtist;
            // An item counts as linked when any task or event of the current artist lists its `ID`
            // among its resource IDs.
            var linked = currentArtist.Tasks.Any(t => t.ResourceIDs.Contains(vaultItemViewModel.ID)) || currentArtist.Events.Any(e => e.ResourceIDs.Contains(vaultItemViewModel.ID));
            // The confirmation dialog appears only for linked items. Because `||` short-circuits,
            // unlinked items skip it entirely.
            if (!linked || await UserDialogs.ConfirmAsync("There are tasks and/or events linked to this item. Are you sure you want to delete it?", "Please confirm", "Yes", "No"))
            {
                // The Undo toast action cancels this source. The delayed task checks the token
                // once, after its wait.
                var tokenSource = new CancellationTokenSource();
                var cancellationToken = tokenSource.Token;
                // The work runs as a task started manually further down. Its body waits, then
                // either restores the item or performs the unlinking and deletion.
                var current = new Task(async () =>
                {
                    // A three-second undo window, measured as 3000 milliseconds. The item leaves
                    // `_DeletingItems` afterwards whether or not Undo was pressed.
                    await Task.Delay(3000);
                    _DeletingItems.Remove(vaultItemViewModel);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        // Undo was pressed, and the item is no longer pending deletion, so a
                        // reload shows it again.
                        LoadItems();
                        Toast(
                            $"Phew...the {vaultItemViewModel.GetDescription()} has been resurrected!", null, true, 3);
                    }
                    else
                    {
                      try
                      {
                        if (linked)
                        {
                            // Tasks are unlinked one at a time, each followed by a published
                            // update, before any events are touched.
                            var tasks = currentArtist.Tasks.Where(t => t.ResourceIDs.Contains(vaultItemViewModel.ID));
                            if (tasks.Any())
                            {
                                var taskService = Mvx.IoCProvider.Resolve<ITaskService>();
                                foreach (var task in tasks)
                                {
                                    await taskService.DeleteResourceLink(currentArtist.ID, task.ID, vaultItemViewModel.ID);
                                    taskService.PublishTaskUpdate(task.ID);
                                }
                            }

                            var events = currentArtist.Events.Where(e =>
                                e.ResourceIDs.Contains(vaultItemViewModel.ID));
                            if (events.Any())
                            {
                                var eventService = Mvx.IoCProvider.Resolve<IEventService>();
                                foreach (var eventObj in events)
                                {
                                    await eventService.DeleteResourceLink(currentArtist.ID, eventObj.ID, vaultItemViewModel.ID);
                                    eventService.PublishEventUpdate(eventObj.ID);
                                }
                            }
                        }

                        // Falls back to `ClientID` when the item has no server `ID`.
                        await _ResourceService.DeleteResource(UserProfile.Instance.User.CurrentArtist.ID,
                            vaultItemViewModel.ID ?? vaultItemViewModel.ClientID);
                        _ResourceService.PublishResourceUpdate();
                      }
                      catch (Exception x)
                      {
                        // Any failure is logged and the list is reloaded, which shows the item
                        // again because it has already left `_DeletingItems`. Links removed before
                        // the failure stay removed.
                        LogException(x);
                        LoadItems();
                        ReportError("Sorry, something went wrong!");
                      }
                    }
                    
                }, cancellationToken);

                // The item is recorded as pending before it is hidden and before the task starts.
                // This way any `LoadItems` call during the window already leaves it out.
                _DeletingItems.Add(vaultItemViewModel);
                // The item is removed straight from `Items` so it disappears at once, without
                // waiting for a reload.
                Items.Remove(vaultItemViewModel);
                current.Start();
                var toastAction = new ToastAction
                {
                    Text = "Undo",
                    TextColor = System.Drawing.Color.CornflowerBlue,
                    Action = () => tokenSource.Cancel()
                };
                Toast($"{vaultItemViewModel.GetDescription().ToSentenceCase()} has been deleted", toastAction,
                    true, 3 );
               
                // Updated here because the item was removed from `Items` directly rather than
                // through `LoadItems`.
                HaveItems = Items.Count > 0;
            }
        }

        /// <summary>
        /// Command to go to take a picture to upload
        /// </summary>
        public ICommand TakePictureCommand => new MvxAsyncCommand(TakePicture);

        private async Task TakePicture()
        {
            // Taking a photo requires both camera and storage permission.
            var cameraPermissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storagePermissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

            // If either permission is missing, both are requested together. Rationale toasts are
            // shown first where the platform asks for them.
            if (cameraPermissionStatus != PermissionStatus.Granted || storagePermissionStatus != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Camera))
                {
                    Toast("We need access to the camera so you can take the picture", null, true, 3);
                }

                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                {
                    Toast("We need access to the storage so you can take the picture", null, true, 3);
                }

                // The request returns a status per permission, and these overwrite the statuses
                // checked earlier.
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera, Permission.Storage);
                cameraPermissionStatus = results[Permission.Camera];
                storagePermissionStatus = results[Permission.Storage];
            }

            if (cameraPermissionStatus == PermissionStatus.Granted && storagePermissionStatus == PermissionStatus.Granted)
            {
                // Photos are compressed at quality 92 and scaled so the longer side is at most
                // 1000 pixels. `PhotoSize.MaxWidthHeight` makes that limit apply.
                var mediaFile = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
                {
                    CompressionQuality = 92,
                    MaxWidthHeight = 1000,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.MaxWidthHeight
                });

                // The result is null when no photo was taken. In that case the method stops
                // without navigating.
                if (mediaFile != null)
                {
                    ProcessPicture(mediaFile);
                }
            }
            else if (cameraPermissionStatus != PermissionStatus.Unknown || storagePermissionStatus != PermissionStatus.Unknown)
            {
                Toast("Access denied, unable to take picture. Please try again.", null, true, 3);
            }
        }

        /// <summary>
        /// Command to go to choose a picture to upload
        /// </summary>
        public ICommand ChoosePictureCommand => new MvxAsyncCommand(ChoosePicture);

        private async Task ChoosePicture()
        {
            // Picking an existing picture needs only the photos permission.
            var permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);
            if (permissionStatus != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Photos))
                {
                    Toast("We need access to your photos so you can add the picture", null, true, 3);
                }

                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Photos);
                permissionStatus = results[Permission.Photos];
            }

            if (permissionStatus == PermissionStatus.Granted)
            {
                // Uses the same compression and size limit as `TakePicture`.
                var mediaFile = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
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
            else if (permissionStatus != PermissionStatus.Unknown)
            {
                Toast("Picture access denied, unable to add the picture. Please try again.", null, true, 3);
            }
        }

        private void ProcessPicture(Plugin.Media.Abstractions.MediaFile mediaFile)
        {
            // The stream has its rotation applied before it is read. The whole image is then
            // copied into memory as a byte array.
            var picStream = mediaFile.GetStreamWithImageRotatedForExternalStorage();
            var memoryStream = new MemoryStream();
            picStream.CopyTo(memoryStream);
            var pictureBytes = memoryStream.ToArray();

            // The image is passed to the add-photo page as a base64 string in the third navigation
            // argument, with no ID or `ClientID`, which marks it as a new item. For example, 3
            // bytes encode to 4 characters.
            NavigationService.Navigate<AddVaultItemPhotoViewModel, AddVaultItemPhotoViewModelNavigation>(new AddVaultItemPhotoViewModelNavigation(null, null, Convert.ToBase64String(pictureBytes)));
        }

        /// <summary>
        /// Command to go to the vault item links view
        /// </summary>
        public ICommand ManageLinksCommand =>
            new MvxCommand<VaultItemViewModel>(item =>
                NavigationService.Navigate<VaultLinksViewModel, string>(item.ID));
    }
}
