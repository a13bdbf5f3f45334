/*
 * Shows an audio vault item, plays it, and builds the save request for it. Prepare takes a local
 * file path from navigation; Initialize then creates the player, runs ProceedCommand and, for an
 * existing item with no _Resource, downloads the bytes, caches them to a file and passes that path
 * to the metadata callback. The play/pause command drives AudioPlayer and a once-a-second loop
 * that advances PlayedTime while Playing is true, and FinishedPlaying resets both. Validation
 * requires a file path only for new items, and GetResourceRequest sends the bytes only for new
 * items.
 */
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using MvvmValidation;
using Plugin.AudioRecorder;
using Renvevik.App.Core.Common.Exceptions;
using System.Net;
using Xamarin.Essentials;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.NavigationModels;
using MvvmCross;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using Acr.UserDialogs;
using Newtonsoft.Json;

namespace Renvevik.App.Core.ViewModels
{
    public class AddVaultItemAudioViewModel : AddVaultItemViewModel<AddVaultItemAudioViewModelNavigation>
    {
        /// <summary>
        /// Raw audio bytes; in this class they are filled only by the download in Initialize, and
        /// GetResourceRequest base64-encodes them for a new item.
        /// </summary>
        private byte[] _Data;
        public byte[] Data
        {
            get
            {
                return _Data;
            }
            set
            {
                SetProperty(ref _Data, value);
            }
        }

        /// <summary>
        /// Local path used for playback, validation and the metadata callback, set by Prepare or by
        /// the cache write in Initialize.
        /// </summary>
        private string _FilePath;
        private int _DurationSecs;
        private TimeSpan _PlayedTime = TimeSpan.Zero;
        private bool _Playing = false;
        /// <summary>
        /// False until the player has been handed _FilePath once; later presses resume with the
        /// parameterless Play.
        /// </summary>
        private bool _MediaLoaded = false;
        private AudioPlayer _AudioPlayer;
        private Action<string> _GetMetaDataAction;

        public int DurationSecs
        {
            get
            {
                return _DurationSecs;
            }
            set
            {
                SetProperty(ref _DurationSecs, value);
                // DurationText is built from DurationSecs and PlayedTime, so a change to either
                // one must also raise it.
                RaisePropertyChanged(nameof(DurationText));
            }
        }

        public TimeSpan PlayedTime
        {
            get
            {
                return _PlayedTime;
            }
            set
            {
                SetProperty(ref _PlayedTime, value);
                RaisePropertyChanged(nameof(DurationText));
            }
        }

        /// <summary>
        /// Only minutes and seconds are formatted, so the hours are not shown; for example, 65 s
        /// played of 130 s gives "01:05/02:10".
        /// </summary>
        public string DurationText => _PlayedTime.ToString(@"mm\:ss") + "/" + TimeSpan.FromSeconds(DurationSecs).ToString(@"mm\:ss");

        /// <summary>
        /// This tests the local path, not Data, so an item loaded from the server reports a file
        /// only once its bytes have been cached locally.
        /// </summary>
        public bool HaveFile => !string.IsNullOrWhiteSpace(_FilePath);

        public AddVaultItemAudioViewModel(IResourceService resourceService, IMvxMessenger messenger) : base(messenger, resourceService)
        {

        }

        public bool Playing
        {
            get
            {
                return _Playing;
            }
            set
            {
                SetProperty(ref _Playing, value);
            }
        }

        public ICommand PlayPauseAudioCommand =>
            new MvxCommand(() =>
            {
                // Playback needs a local path; the bytes in Data alone are not enough.
                if (!string.IsNullOrWhiteSpace(_FilePath))
                {
                    if (!Playing)
                    {
                        if (!_MediaLoaded)
                        {
                            _AudioPlayer.Play(_FilePath);
                            _MediaLoaded = true;
                        }
                        else
                        {
                            _AudioPlayer.Play();
                        }
                        Playing = true;
                        // The counter follows elapsed wall-clock seconds rather than the player's
                        // position, and the loop ends on the first check after Playing turns
                        // false.
                        Task track = new Task(async () =>
                        {
                            while (Playing)
                            {
                                await Task.Delay(1000); //tick every second
                                // Checked again after the delay so that a pause during the wait
                                // does not add one more second.
                                if (Playing)
                                {
                                    PlayedTime = PlayedTime.Add(TimeSpan.FromSeconds(1));
                                }
                            }
                        });
                        track.Start();
                    }
                    else
                    {
                        // Setting Playing to false also stops the tick loop, and PlayedTime keeps
                        // its value so the display resumes from there.
                        _AudioPlayer.Pause();
                        Playing = false;
                    }
                }
                else
                {
                    Toast("Sorry, we haven't been able to load the audio file");
                }

            });

        protected override void SetValidationRules()
        {
            base.SetValidationRules();
            if (NewItem)
            {
                // Existing items may be saved without a path, since their bytes are already on the
                // server.
                Validator.AddRequiredRule(() => _FilePath, "Looks like you forgot to select a file");
            }
        }

        /// <summary>
        /// The file name is fixed as Audio.wav. Tags are copied into a new list so that later edits
        /// do not change the request. A new item needs Data set, since Convert.ToBase64String
        /// throws on null; an existing item sends null data.
        /// </summary>
        protected override ResourceRequest GetResourceRequest()
        {
            User user = UserProfile.Instance.User;
            return new ResourceRequest
            {
                CreatedBy = user.ID,
                Name = Name,
                Visibility = Private ? ResourceVisibility.Private : ResourceVisibility.Public,
                Tags = new System.Collections.Generic.List<string>(Tags),
                Type = ResourceType.File,
                Filename = $"Audio.wav",
                DataString = NewItem ? Convert.ToBase64String(Data) : null,
                FileType = ResourceFileType.Audio,
                CreatedDate = DateTimeOffset.UtcNow,
            };
        }

        public override void Prepare(AddVaultItemAudioViewModelNavigation parameter)
        {
            base.Prepare(parameter);
            _FilePath = parameter.FilePath;
        }

        public Action<string> GetMetaDataAction 
        { 
            get => _GetMetaDataAction; 
            // The setter calls the callback at once with the path it holds at that moment, which
            // may still be null, so a callback set after Initialize still receives the cached
            // path.
            set {
                _GetMetaDataAction = value;
                _GetMetaDataAction?.Invoke(_FilePath);
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            _AudioPlayer = new AudioPlayer();
            // When playback ends, Playing is cleared, which stops the tick loop, and the counter
            // goes back to zero.
            _AudioPlayer.FinishedPlaying += (sender, e) =>
            {
                Playing = false;
                PlayedTime = TimeSpan.Zero;
            };
            // Runs before the download, so it does not wait for the file.
            ProceedCommand.Execute(null);
            // Downloads only when the item already exists and no _Resource object has been
            // supplied.
            if (!NewItem && _Resource == null)
            {
                IResourceService resourceService = Mvx.IoCProvider.Resolve<IResourceService>();
                try
                {
                    File file = await resourceService.GetFile(UserProfile.Instance.User.CurrentArtist.ID, ID);
                    Data = file.Data;
                    // The fetched bytes go into Data and are cached to a local file, whose path
                    // is given to the callback.
                    string cachePath = System.IO.Path.Combine(FileSystem.CacheDirectory, "Audio.wav");
                    System.IO.File.WriteAllBytes(cachePath, Data);
                    _FilePath = cachePath;
                    // HaveFile is computed from _FilePath, which is written directly here, so the
                    // binding must be told about the change.
                    RaisePropertyChanged(nameof(HaveFile));
                    GetMetaDataAction?.Invoke(_FilePath);
                }
                catch (OfflineException)
                {
                    ReportError("It looks like you're currently offline, please connect to the internet to be able to view the file");
                }
                catch (HostUnreachableException)
                {
                    ReportError("It looks like we can't connect to the server, please check your connection and try again");
                }
                catch (SimpleHttpResponseException ex)
                {
                    // A 401 asks the user to sign in again; other HTTP statuses are logged and
                    // then reported with the generic message.
                    if (ex.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        ReportError("It looks like your session might have expired, please logout, log back in, and try again");
                    }
                    else
                    {
                        LogException(ex);
                        ReportError("Sorry, something went wrong!");
                    }
                }
                catch (Exception ex)
                {
                    // Offline and unreachable-host failures are only reported, while all other
                    // failures are logged first.
                    LogException(ex);
                    ReportError("Sorry, something went wrong!");
                }
            }
        }
    }
}
