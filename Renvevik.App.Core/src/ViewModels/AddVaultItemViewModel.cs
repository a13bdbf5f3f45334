/*
 * Shared base for screens that add or edit a vault item. It holds the common title, privacy and
 * tag fields, and each subclass supplies the type-specific ResourceRequest. Navigation passes an
 * ID and ClientID through Prepare, and Initialize then chooses between edit mode, which loads the
 * matching resource from the current artist, and add mode. The flow runs through Proceed, which
 * validates and shows the completion panel, then Complete. Complete validates again, creates or
 * edits the resource, publishes an update and closes the screen. Tag changes arrive through a
 * messenger subscription taken in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using Acr.UserDialogs;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmValidation;
using Renvevik.App.Core.Services;

namespace Renvevik.App.Core.ViewModels
{
	public abstract class AddVaultItemViewModel : BaseViewModel, ISubscriptionRequired, IMvxViewModel<AddVaultItemViewModelNavigation>
	{
		protected IResourceService _ResourceService;

		/// <summary>
		/// Holding the token keeps the TagsUpdatedMessage subscription in force for as long as this
		/// view model lives.
		/// </summary>
		private readonly MvxSubscriptionToken _Token;

		/// <summary>
		/// Resource being edited, set by Initialize in edit mode; subclasses read it to fill their
		/// own fields.
		/// </summary>
		protected Resource _Resource;

		private bool _NewItem;
		private string _ActionTitle;
		private string _Name;
		private bool _Private;
		private string _TagsText;
		private ObservableCollection<string> _Tags;
		private bool _CompleteNoteVisible;

		public AddVaultItemViewModel(IMvxMessenger messenger, IResourceService resourceService)
		{
			_ResourceService = resourceService;
			_Token = messenger.Subscribe<TagsUpdatedMessage>(OnTagsUpdatedMessage);
		}

		protected abstract ResourceRequest GetResourceRequest();

		public string ID { get; set; }

		public string ClientID { get; set; }

		public bool NewItem
		{
			get => _NewItem;
			set => SetProperty(ref _NewItem, value);
		}

		public string ActionTitle
		{
			get => _ActionTitle;
			set => SetProperty(ref _ActionTitle, value);
		}

		public string Name
		{
			get => _Name;
			set => SetProperty(ref _Name, value);
		}

		public bool Private
		{
			get => _Private;
			set => SetProperty(ref _Private, value);
		}
		
		public string TagsText
		{
			get => _TagsText;
			set => SetProperty(ref _TagsText, value);
		}

		/// <summary>
		/// Setting Tags also refreshes TagsText. For example, "live" and "demo" give "live, demo",
		/// while a null or empty list shows the add-tags prompt.
		/// </summary>
		public ObservableCollection<string> Tags
		{
			get => _Tags;
			set
			{
				SetProperty(ref _Tags, value);
				if (value != null && value.Count > 0)
				{
					TagsText = string.Join(", ", value);
				}
				else
				{
					TagsText = "Add tags (optional)";
				}
			}
		}

		public bool CompleteNoteVisible
		{
			get => _CompleteNoteVisible;
			set => SetProperty(ref _CompleteNoteVisible, value);
		}

		/// <summary>
		/// Only stores the identifiers, and the lookup happens later in Initialize. A null
		/// parameter leaves both identifiers null, which Initialize treats as a new item.
		/// </summary>
		public virtual void Prepare(AddVaultItemViewModelNavigation parameter)
		{
			ID = parameter?.ID;
			ClientID = parameter?.ClientID;
		}

		public override async Task Initialize()
		{
			await base.Initialize();

			var user = UserProfile.Instance.User;

			LoadUserDetails(user);

			CompleteNoteVisible = false;
            Private = false;

            // Either identifier means edit mode. Resource.Equals(ID, ClientID) picks the matching
            // resource from the current artist, and its name, privacy and tags fill the form.
            if (ID != null || ClientID != null)
            {
                NewItem = false;
                ActionTitle = "SAVE";
				_Resource = UserProfile.Instance.User.CurrentArtist.Resources.FirstOrDefault(r => r.Equals(ID, ClientID));
				Name = _Resource.Name;
				Private = _Resource.Visibility == Common.Enums.ResourceVisibility.Private;
				Tags = new ObservableCollection<string>(_Resource.Tags);
				AnalyticsManager.TrackEvent("Edit Vault Item Launched");
			}
			else
			{
				NewItem = true;
				ActionTitle = "ADD";
				Tags = new ObservableCollection<string>();
				AnalyticsManager.TrackEvent("Add Vault Item Launched");
			}
		}

		/// <summary>
		/// Replaces the tag list with the one in the message, which also refreshes TagsText through
		/// the Tags setter.
		/// </summary>
		private void OnTagsUpdatedMessage(TagsUpdatedMessage obj)
		{
			Tags = new ObservableCollection<string>(obj.Tags);
		}

		public ICommand ProceedCommand => new MvxCommand(() =>
		{
			if (Validate())
			{
				CompleteNoteVisible = true;
			}
		});
		
		public ICommand CancelProceedCommand => new MvxCommand(() =>
		{
			CompleteNoteVisible = false;
		});

		/// <summary>
		/// Passes a copy of the current tags to the selection screen.
		/// </summary>
		public ICommand AddTagsCommand => new MvxCommand(() => NavigationService.Navigate<SelectVaultTagsViewModel, List<string>>(Tags.ToList()));

		/// <summary>
		/// NewItem, set in Initialize, decides whether completing creates a new resource or edits
		/// the existing one.
		/// </summary>
		public ICommand CompleteCommand => new MvxAsyncCommand(async () =>
		{
			if (NewItem)
			{
				await AddAsync();
			}
			else
			{
				await SaveAsync();
			}
		});

		private async Task AddAsync()
		{
			if (Validate())
			{
				try
				{
					var user = UserProfile.Instance.User;

					var resourceRequest = GetResourceRequest();

					// Don't show the uploading dialog if this is a text note.
					Resource resource;
					if (resourceRequest.Type == Common.Enums.ResourceType.Text)
					{
						resource = 	await _ResourceService.CreateResource(
							user.CurrentArtist.ID,
							resourceRequest
						).ConfigureAwait(false);
					}
					else
					{
						// Non-text types are wrapped in a loading dialog, which is disposed when
						// the using block ends, whether or not creation succeeds.
						var userDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();
						using (userDialogs.Loading("Uploading file...")) 
						{ 
							resource = await _ResourceService.CreateResource(
								user.CurrentArtist.ID,
								resourceRequest
							).ConfigureAwait(false);
						}
					}

					_ResourceService.PublishResourceUpdate(resource.ID, resource.ClientID);
					AnalyticsManager.TrackEvent(
						"New Vault Item Created",
						new Dictionary<string, object>()
						{
							{"Type", resource.Type.ToString()}
						});

					await NavigationService.Close(this);
				}
				catch (OfflineException)
				{
					ReportError("It looks like you're currently offline, please connect to the internet to be able to upload a file");
				}
				catch (HostUnreachableException)
				{
					ReportError("It looks like we can't connect to the server, please check your connection and try again");
				}
				catch (SimpleHttpResponseException ex)
				{
					// Only a 400 response gets the invalid-data message. Other status codes, and
					// any unexpected exception, get the generic message; only the unexpected
					// exception is also logged.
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

		public ICommand SaveCommand => new MvxAsyncCommand(SaveAsync);

		private async Task SaveAsync()
		{
			if (Validate())
            {
				try
				{
					var user = UserProfile.Instance.User;

					var resourceRequest = GetResourceRequest();

					// The cached resource matching ID and ClientID takes the request's name, text,
					// visibility and tags before it is sent to EditResource. Its other fields,
					// such as type, are left as they were.
					var resource = UserProfile.Instance.User.CurrentArtist.Resources.FirstOrDefault(r => r.Equals(ID, ClientID));

					resource.Name = resourceRequest.Name;
					resource.Text = resourceRequest.Text;
					resource.Visibility = resourceRequest.Visibility;
					resource.Tags = resourceRequest.Tags;

					resource = await _ResourceService.EditResource(
						user.CurrentArtist.ID,
						resource
					).ConfigureAwait(false);

					_ResourceService.PublishResourceUpdate(resource.ID, resource.ClientID);
					AnalyticsManager.TrackEvent(
						"Vault Item Updated",
						new Dictionary<string, object>()
						{
							{"Type", resource.Type.ToString()}
						});

					await NavigationService.Close(this);
				}
				catch (OfflineException)
				{
					ReportError("It looks like you're currently offline, please connect to the internet to be able to upload a file");
				}
				catch (HostUnreachableException)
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

		protected override void SetValidationRules()
		{
			base.SetValidationRules();

			// The Name and Private rules are added only if the completion panel is visible when
			// this runs. The Private rule applies only to edits: only the item's creator may mark
			// it private, and leaving it non-private always passes.
			if (CompleteNoteVisible)
			{
				Validator.AddRequiredRule(() => Name, "Looks like you forgot to enter the title");

				if (!NewItem)
				{
					Validator.AddRule(nameof(Private),
						() => RuleResult.Assert(UserProfile.Instance.User.ID == _Resource.CreatedBy || !Private, 
							"You can't set this item to private as it was created by another user"));
				}
			}
		}
	}

	/// <summary>
	/// The add screens whose navigation carries more than the ID (audio, photo, file).
	/// </summary>
	public abstract class AddVaultItemViewModel<TNav> : AddVaultItemViewModel, IMvxViewModel<TNav> where TNav : AddVaultItemViewModelNavigation
	{
		public AddVaultItemViewModel(IMvxMessenger messenger, IResourceService resourceService)
			: base(messenger, resourceService)
		{
		}

		/// <summary>
		/// Accepts the specific navigation type while still storing ID and ClientID through the
		/// base Prepare.
		/// </summary>
		public virtual void Prepare(TNav parameter)
		{
			base.Prepare(parameter);
		}
	}
}
