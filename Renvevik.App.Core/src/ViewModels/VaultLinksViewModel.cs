/*
 * Lists the tasks and events of the current artist that are linked to one vault resource, and
 * removes such links on request. Prepare stores the resource ID, and it must run before
 * Initialize, which builds the heading text from the matching resource and then calls LoadItems.
 * LoadItems rebuilds Items from the artist's tasks and events. A link deletion calls the task or
 * event service and then publishes a resource update. That update comes back through the messenger
 * subscription to OnResourceUpdatedMessage, which reloads the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;

using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;

namespace Renvevik.App.Core.ViewModels
{
    public class VaultLinksViewModel : BaseViewModel<string>
    {
        string _ResourceID;
        IResourceService _ResourceService;
        /// <summary>
        /// Holding this token keeps the messenger subscription alive; if it is dropped or disposed,
        /// this view model stops receiving update messages.
        /// </summary>
        readonly MvxSubscriptionToken _Token;

        ObservableCollection<ItemSelection> _Items;
        public ObservableCollection<ItemSelection> Items
        {
            get => _Items;
            set { SetProperty(ref _Items, value); }
        }

        /// <summary>
        /// Set only at the end of LoadItems, so it reflects the list as last rebuilt, not later
        /// edits to the collection.
        /// </summary>
        bool _HaveItems;

        public bool HaveItems
        {
            get => _HaveItems;
            set { SetProperty(ref _HaveItems, value); }
        }

        string _ItemDescription;

        public string ItemDescription
        {
            get => _ItemDescription;
            set { SetProperty(ref _ItemDescription, value); }
        }

        public VaultLinksViewModel(IResourceService resourceService, IMvxMessenger messenger)
        {
            _ResourceService = resourceService;
            _Token = messenger.Subscribe<ResourcesUpdatedMessage>(OnResourceUpdatedMessage);
        }

        /// <summary>
        /// Receives the resource ID that every later lookup and filter in this class compares
        /// against.
        /// </summary>
        public override void Prepare(string id)
        {
            _ResourceID = id;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            var artist = UserProfile.Instance.User.CurrentArtist;
            var resource = artist.Resources.FirstOrDefault(r => r.ID == _ResourceID);

            // If no resource matches the ID, ItemDescription is left unset, but the linked items
            // are still loaded.
            if( resource != null)
            {
                var item = Common.Utility.GetVaultItemViewModel(resource, null);
                ItemDescription = $"{item.TypeDesc} - {item.Name}";
            }

            LoadItems();
        }

        public void LoadItems()
        {
            var artist = UserProfile.Instance.User.CurrentArtist;
            // Tasks are ordered newest first and events by name. Each item is given the result of
            // the DeleteLinkCommand getter, which builds a new command on every access.
            var tasks = artist.Tasks.Where(t => t.ResourceIDs.Any(r => r == _ResourceID)).OrderByDescending(t => t.CreatedDate).Select(t => new ItemSelection(t.ID, t.Name, ItemSelection.ItemType.Task, DeleteLinkCommand));
            var events = artist.Events.Where(t => t.ResourceIDs.Any(r => r == _ResourceID)).OrderBy(e => e.Name).Select(e => new ItemSelection(e.ID, e.Name, ItemSelection.ItemType.Event, DeleteLinkCommand));

            // Union keeps the tasks ahead of the events and drops any item equal to one already
            // seen. Replacing the whole collection raises one property change instead of per-item
            // notifications.
            Items = new ObservableCollection<ItemSelection>(tasks.Union(events));
            HaveItems = Items.Any();
        }


        /// <summary>
        /// Updates for other resources are ignored. Deletes made from this view also arrive here,
        /// because DeleteLinkCommand publishes an update for this resource.
        /// </summary>
        void OnResourceUpdatedMessage(ResourcesUpdatedMessage obj)
        {
            if (obj.ID == _ResourceID)
            {
                LoadItems();
            }
        }

        /// <summary>
        /// Any item whose type is not Task is opened as an event.
        /// </summary>
        public ICommand ViewItemCommand
        {
            get
            {
                return new MvxCommand<ItemSelection>((item) =>
                {
                    if (item.Type == ItemSelection.ItemType.Task)
                    {
                        NavigationService.Navigate<TaskViewModel, TaskViewModelNavigation>(new TaskViewModelNavigation(item.ID));
                    }
                    else
                    {
                        NavigationService.Navigate<EventViewModel, EventViewModelNavigation>(new EventViewModelNavigation(item.ID));
                    }
                });
            }
        }

        public ICommand DeleteLinkCommand
        {
            get
            {
                return new MvxAsyncCommand<ItemSelection>(async (item) =>
                {
                    await CheckSubscription(async () =>
                    {
                        // The title is built from the item type in lower case, so a task item
                        // gives "Delete task link?". Declining the dialog ends the command without
                        // doing anything.
                        if (await UserDialogs.ConfirmAsync(new ConfirmConfig
                        {
                            Title = "Delete " + item.Type.ToString().ToLower() + " link?",
                            OkText = "Yes"
                        }))
                        {
                            try
                            {
                                var customUserDialogs = MvvmCross.Mvx.IoCProvider.Resolve<ICustomUserDialogs>();
                                // The loading indicator is disposed when the using block exits,
                                // including on an exception, so it is closed before any catch
                                // block reports an error.
                                using (customUserDialogs.Loading("Removing link...", null, null, true))
                                {
                                    if (item.Type == ItemSelection.ItemType.Task)
                                    {
                                        var taskService = MvvmCross.Mvx.IoCProvider.Resolve<ITaskService>();
                                        // Removes the link for this artist, task and resource,
                                        // then publishes a task update so views showing that task
                                        // can refresh.
                                        await taskService.DeleteResourceLink(UserProfile.Instance.User.CurrentArtist.ID, item.ID, _ResourceID);
                                        taskService.PublishTaskUpdate(item.ID);
                                    }
                                    else
                                    {
                                        var eventService = MvvmCross.Mvx.IoCProvider.Resolve<IEventService>();
                                        await eventService.DeleteResourceLink(UserProfile.Instance.User.CurrentArtist.ID, item.ID, _ResourceID);
                                        eventService.PublishEventUpdate(item.ID);
                                    }

                                    // Publishing this update reaches OnResourceUpdatedMessage in
                                    // this class, which rebuilds Items.
                                    var resourceService = MvvmCross.Mvx.IoCProvider.Resolve<IResourceService>();
                                    resourceService.PublishResourceUpdate(_ResourceID);

                                    Toast("The link has been deleted successfully");
                                }
                            }
                            catch (OfflineException)
                            {
                                ReportError("It looks like you're currently offline, please connect to the internet to be able to remove this link");
                            }
                            catch (HostUnreachableException)
                            {
                                ReportError("It looks like we can't connect to the server, please check your connection and try again");
                            }
                            catch (SimpleHttpResponseException e)
                            {
                                // Only a 400 response gets the invalid-data message; every other
                                // status code gets the generic one.
                                if (e.StatusCode == HttpStatusCode.BadRequest)
                                {
                                    ReportError("Sorry, the data you entered wasn't valid");
                                }
                                else
                                {
                                    ReportError("Sorry, something went wrong!");
                                }
                            }
                            catch (Exception e)
                            {
                                // Only unexpected exceptions are logged; the known offline,
                                // unreachable and HTTP cases are just reported to the user.
                                LogException(e);
                                ReportError("Sorry, something went wrong!");
                            }
                        }
                    });
                });
            }
        }

    }
}
