/*
 * Builds a text-note vault item, letting the user type or dictate the note and turning it into a
 * text-type resource request for the base class's add and save flow. Dictation first takes a
 * snapshot of the current text. It then wires the speech service's recognition and error
 * callbacks, and only after that starts the service. Each recognised fragment is either appended
 * or replaces everything after the snapshot. Text equal to the placeholder counts as no text, both
 * during dictation and during validation.
 */
using System;
using System.Windows.Input;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmValidation;

namespace Renvevik.App.Core.ViewModels
{
	public class AddVaultItemNoteViewModel : AddVaultItemViewModel
	{
		private string _Text;
		private bool _Dictating;
		private ISpeechToTextService _SpeechToTextService;

		/// <summary>
		/// Text as it stood when dictation began, ending in a newline, so that non-appended results
		/// replace only what was dictated since.
		/// </summary>
		private string _TextPreDictation;

		public AddVaultItemNoteViewModel(ISpeechToTextService speechToTextService, IResourceService resourceService, IMvxMessenger messenger) : base(messenger, resourceService)
		{
			_SpeechToTextService = speechToTextService;
		}

		public string Text
		{
			get => _Text;
			set => SetProperty(ref _Text, value);
		}

		public string Placeholder => "Start typing your note...";

		public bool SpeechSupported => _SpeechToTextService.IsSupported;

		public bool Dictating
		{
			get => _Dictating;
			set => SetProperty(ref _Dictating, value);
		}

		public ICommand StartDictateCommand => new MvxAsyncCommand(async () =>
		{
			Dictating = true;

			// Empty or placeholder text gives an empty snapshot. Otherwise a newline is added
			// unless one is already there, e.g. "Hello" becomes "Hello" followed by
			// Environment.NewLine.
			_TextPreDictation = string.IsNullOrWhiteSpace(Text) || Text == Placeholder
				? string.Empty
				: $"{Text}{(Text.EndsWith(Environment.NewLine, StringComparison.CurrentCultureIgnoreCase) ? string.Empty : Environment.NewLine)}";

			_SpeechToTextService.TextRecognised = (text, append) =>
			{
				if (Text == Placeholder)
				{
					Text = string.Empty;
				}

				// Appended results build on the current text. Otherwise the newest result replaces
				// all dictation since the snapshot, e.g. snapshot "Hello" plus newline and result
				// "world" give "Hello", newline, "world", newline.
				if (append)
				{
					Text += $"{text}{Environment.NewLine}";
				}
				else
				{
					Text = $"{_TextPreDictation}{text}{Environment.NewLine}";
				}
			};

			// Any error ends dictation. Connectivity is checked first, so the offline toast takes
			// priority, and the listed error texts show no toast at all.
			_SpeechToTextService.ErrorAction = text =>
			{
				Dictating = false;
				var restClient = Mvx.IoCProvider.Resolve<IRestClient>();
				if (!restClient.IsConnected)
				{
					Toast("Sorry, something went wrong, it looks like you might be offline.");
				}
				else
				{
					if (text != "Corrupt"
						&& text != "Retry"
						&& text != null
						&& !text.Contains("216"))
					{
						Toast("Sorry, something went wrong!");
					}
				}
			};

			await _SpeechToTextService.StartSpeechToText();
		});

		public ICommand StopDictateCommand => new MvxCommand(() =>
		{
			Dictating = false;
			_SpeechToTextService.StopSpeechToText();
		});

		protected override void SetValidationRules()
		{
			base.SetValidationRules();

			// Placeholder text counts as empty, so an untouched note fails this rule.
			Validator.AddRule(nameof(Text),
				() => RuleResult.Assert(
					!string.IsNullOrWhiteSpace(Text) && Text != Placeholder,
					"Looks like you forgot to enter the text"));
		}

		protected override ResourceRequest GetResourceRequest()
		{
			var user = UserProfile.Instance.User;

			// Items that are not private get the enum's default visibility, and the current user
			// is recorded as the creator.
			return new ResourceRequest
			{
				CreatedBy = user.ID,
				Name = Name,
				Visibility = Private ? Common.Enums.ResourceVisibility.Private : default(Common.Enums.ResourceVisibility),
				Tags = new System.Collections.Generic.List<string>(Tags),
				Type = Common.Enums.ResourceType.Text,
				Text = Text,
				CreatedDate = DateTimeOffset.UtcNow
			};
		}

		public override async System.Threading.Tasks.Task Initialize()
		{
			await base.Initialize();

			// Base Initialize has already looked up _Resource for edits; a new item leaves Text
			// unset.
			if (!NewItem && _Resource != null) 
			{ 
				Text = _Resource.Text;
			}
		}
	}
}
