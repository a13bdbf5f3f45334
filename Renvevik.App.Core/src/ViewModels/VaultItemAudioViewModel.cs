/*
 * Downloads one audio vault item and drives its playback and the elapsed/total time display.
 * Initialize fetches the file through IResourceService. It stores the bytes in Data, hands them to
 * the optional ProcessFileDataAction callback, and only then creates the AudioPlayer.
 * PlayPauseAudioCommand needs that player: it loads the file on the first play, resumes on later
 * plays, and runs a one-second loop that advances PlayedTime while Playing is true. The player's
 * FinishedPlaying event and the Pause branch both clear Playing, which is the flag that ends that
 * loop.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Plugin.AudioRecorder;

namespace Renvevik.App.Core.ViewModels
{
	public class VaultItemAudioViewModel
        : VaultItemViewModel
    {

        #region Public Properties

        private string _FileSizeText;
        public string FileSizeText
        {
            get { return _FileSizeText; }
            set { SetProperty(ref _FileSizeText, value); }
        }

        private byte[] _Data;
        public byte[] Data
        {
            get { return _Data; }
            set { SetProperty(ref _Data, value); }
        }

        /// <summary>
        /// HaveFile is computed from FilePath and has no setter of its own, so the setter raises
        /// its change notification here.
        /// </summary>
        private string _FilePath;
        public string FilePath
        {
            get { return _FilePath; }
            set
            {
                SetProperty(ref _FilePath, value);
                RaisePropertyChanged("HaveFile");
            }
        }


        private string _Filename;
        public string Filename
        {
            get { return _Filename; }
            set { SetProperty(ref _Filename, value); }
        }

        /// <summary>
        /// Changing the total length also changes the "played/total" text, so DurationText is
        /// re-raised.
        /// </summary>
        private int _DurationSecs;
        public int DurationSecs
        {
            get { return _DurationSecs; }
            set
            {
                SetProperty(ref _DurationSecs, value);
                RaisePropertyChanged("DurationText");
            }
        }

        /// <summary>
        /// Starts at zero, is advanced one second per tick by the playback loop, and is reset to
        /// zero when the player reports it has finished.
        /// </summary>
        private TimeSpan _PlayedTime = TimeSpan.Zero;
        public TimeSpan PlayedTime
        {
            get { return _PlayedTime; }
            set
            {
                SetProperty(ref _PlayedTime, value);
                RaisePropertyChanged("DurationText");

            }
        }

        public string DurationText
        {
            // Shows only the minutes and seconds components of each span; for example, PlayedTime
            // of 75 s and DurationSecs of 200 give "01:15/03:20", and 3700 s would show as "01:40"
            // because the hour is dropped.
            get { return _PlayedTime.ToString("mm\\:ss") + "/" + TimeSpan.FromSeconds(DurationSecs).ToString("mm\\:ss"); }

        }

        private string _LoadingText;
        public string LoadingText
        {
            get { return _LoadingText; }
            set { SetProperty(ref _LoadingText, value); }
        }

      
        public bool HaveFile => !string.IsNullOrWhiteSpace(FilePath);

        #endregion Public Properties


        #region Private Properties

        /// <summary>
        /// Stays null until Initialize has downloaded the file, and every playback call goes
        /// through it.
        /// </summary>
        private AudioPlayer _AudioPlayer;

        #endregion Private Properties


        public VaultItemAudioViewModel(IMvxMessenger messenger) : base(messenger)
        { }

        public VaultItemAudioViewModel(Resource resource, System.Windows.Input.ICommand deleteCommand) : base(resource, deleteCommand)
        { }

        #region Commands

        private bool _Playing = false;
        public bool Playing
        {
            get { return _Playing; }
            set { SetProperty(ref _Playing, value); }
        }


        /// <summary>
        /// False until the first play, which passes the file path to the player; after that,
        /// playing only resumes without reloading.
        /// </summary>
        private bool _MediaLoaded = false;

        /// <summary>
        /// A new command object is built on each read; it toggles between playing and paused based
        /// on Playing.
        /// </summary>
        public ICommand PlayPauseAudioCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (_AudioPlayer == null)
                    {
                        return;
                    }

                    if (!Playing)
                    {
                        if (!_MediaLoaded)
                        {
                            // _AudioPlayer is created only after a download succeeds. Before that,
                            // the command does nothing.
                            _AudioPlayer.Play(_FilePath);
                            _MediaLoaded = true;

                        }
                        else
                        {
                            _AudioPlayer.Play();
                        }

                        // Set before the loop starts so that the loop's first while check sees
                        // true.
                        Playing = true;

                        // Start timer
                        var timer = new Task(async () =>
                        {
                            while (Playing)
                            {
                                await Task.Delay(1000);

                                // Checked again after the delay because a pause or finish can
                                // clear Playing during the wait, and that second must not be
                                // counted.
                                if (Playing)
                                {
                                    PlayedTime = PlayedTime.Add(TimeSpan.FromSeconds(1));
                                }

                            }

                        });

                        timer.Start();


                    }
                    else
                    {
                        // Clearing Playing stops the counting loop within a second; PlayedTime is
                        // kept, so resuming continues from the same position.
                        _AudioPlayer.Pause();
                        Playing = false;
                    }


                });
            }

        }

        #endregion Commands

        public override void Prepare(VaultItemViewModelNavigation parameter)
        {
            base.Prepare(parameter);
            // After the base class has loaded the matching resource, user details are reloaded,
            // but only when an ID or ClientID was passed.
            if (!string.IsNullOrWhiteSpace(parameter?.ID) || !string.IsNullOrWhiteSpace(parameter?.ClientID))
            {
                // Refresh permissions
                LoadUserDetails();
            }

        }

        protected override void LoadItem(Resource resource)
        {
            base.LoadItem(resource);

        }

        /// <summary>
        /// Supplies the path that the base EditCommand passes on when navigating to the audio
        /// editor.
        /// </summary>
        protected override string GetFilePath()
        {
            return _FilePath;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            LoadingText = "Downloading audio...";

            var resourceService = Mvx.IoCProvider.Resolve<IResourceService>();

            try
            {
                // Fetches by the current artist's ID and this item's ID, so Prepare must already
                // have set ID through LoadItem.
                var file = await resourceService.GetFile(UserProfile.Instance.User.CurrentArtist.ID, ID);

                Filename = file.Filename;
                Data = file.Data;

                // Delivers the bytes to a callback that was registered before the download; a
                // callback registered later gets them from the ProcessFileDataAction setter
                // instead.
                ProcessFileDataAction?.Invoke(file.Data);

                _AudioPlayer = new AudioPlayer();
                // When playback ends, the button state and counter are reset, so the next play
                // starts counting from zero.
                _AudioPlayer.FinishedPlaying += (object sender, EventArgs e) =>
                {
                    Playing = false;
                    PlayedTime = TimeSpan.Zero;
                };

            }
            catch (OfflineException)
            {
                // Each failure branch replaces the loading text. On success, LoadingText is left
                // as "Downloading audio...".
                LoadingText = "Unable to load file";
                ReportError("It looks like you're currently offline, please connect to the internet to be able to view the file");
            }
            catch (HostUnreachableException)
            {
                LoadingText = "Unable to load file";
                ReportError("It looks like we can't connect to the server, please check your connection and try again");
            }
            catch (SimpleHttpResponseException e)
            {
                LoadingText = "Unable to load file";
                // A 401 is reported as an expired session and not logged; other HTTP errors are
                // logged and reported generically.
                if (e.StatusCode == HttpStatusCode.Unauthorized)
                {
                    ReportError("It looks like your session might have expired, please logout, log back in, and try again");
                }
                else
                {
                    LogException(e);
                    ReportError("Sorry, something went wrong!");
                }

            }
            catch (Exception e)
            {
                LoadingText = "Unable to load file";
                LogException(e);
                ReportError("Sorry, something went wrong!");
            }

        }

        #region Commands

        /// <summary>
        /// Lets a view receive the downloaded bytes whether it registers before or after the
        /// download finishes.
        /// </summary>
        private Action<byte[]> _ProcessFileDataAction;
        public Action<byte[]> ProcessFileDataAction
        {
            get { return _ProcessFileDataAction; }
            set {
                _ProcessFileDataAction = value;

                // If the data has already arrived, the new callback is invoked at once, so it does
                // not miss the bytes.
                if (Data != null)
                {
                    _ProcessFileDataAction.Invoke(Data);
                }
                }
        }

        #endregion Commands

    }
}
