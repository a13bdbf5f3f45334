/*
 * Dialog model that records one microphone clip of at most one minute and hands its file path to
 * the host. ToggleRecordCommand either starts a recording, after the microphone permission is
 * confirmed, or stops the current one. While Recording is true, a background loop advances the
 * displayed elapsed time. When the recorder raises AudioInputReceived, the path goes to
 * FileReceived and the dialog closes. The host supplies CloseDialog and FileReceived.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using Plugin.AudioRecorder;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Renvevik.App.Core.ViewModels
{
    public class DialogAddVaultItemAudioViewModel : BaseViewModel, ISubscriptionRequired
    {
        public Action CloseDialog { get; set; }
        public Action<string> FileReceived { get; set; }
        public ICommand CloseCommand
        {
            get
            {
                return new MvxCommand(() => {
                    // Unsubscribing first keeps a later recorder event from calling AudioReceived
                    // on a dialog that is closing.
                    if(_AudioRecorderService!=null)
                    {
                        _AudioRecorderService.AudioInputReceived -= AudioReceived;
                    }
                    var mainThread = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
                    // CloseDialog is dispatched to the main thread so that it runs there,
                    // whichever thread executes this command. Errors it throws are logged, not
                    // passed on.
                    mainThread.ExecuteOnMainThreadAsync(() => {
                        try
                        {
                            CloseDialog?.Invoke();
                        }
                        catch(Exception ex)
                        {
                            LogException(ex);
                        }
                    });
                });
            }
        }

        private bool _Recording;
        public string RecordText => Recording ? "FINISH" : "START";
        public string PromptText => Recording ? "Recording...": "Press start to record...";

        private TimeSpan _MaxRecordingLength = TimeSpan.FromMinutes(1);
        /// <summary>
        /// Both times use minutes and seconds; for example, seven seconds into a recording this
        /// shows 00:07/01:00.
        /// </summary>
        public string RecordingTimeText => _CurrentRecordingLength.ToString("mm\\:ss") + "/" + _MaxRecordingLength.ToString("mm\\:ss");

        private TimeSpan _CurrentRecordingLength = TimeSpan.Zero;
        public TimeSpan CurrentRecordingLength
        {
            get => _CurrentRecordingLength;
            set
            {
                SetProperty(ref _CurrentRecordingLength, value);
                // RecordingTimeText is derived from this value, so its change is announced too.
                RaisePropertyChanged(nameof(RecordingTimeText));
            }
        }

        public bool Recording
        {
            get => _Recording;
            set
            {
                SetProperty(ref _Recording, value);
                // Both texts derive from Recording, so the view is told to refresh them along with
                // it.
                RaisePropertyChanged(nameof(RecordText));
                RaisePropertyChanged(nameof(PromptText));
            }
        }

        private AudioRecorderService _AudioRecorderService;
        private Task<string> _RecordingTask;

        public DialogAddVaultItemAudioViewModel()
        {
            Prepare();
        }
        public override void Prepare()
        {
            base.Prepare();
            this.AnalyticsManager.TrackEvent("Add Vault Audio Launched");
        }

        public ICommand ToggleRecordCommand
        {
            get
            {
                return new MvxAsyncCommand(ToggleRecord);
            }
        }

        private async Task ToggleRecord()
        {
            if (!Recording)
            {
                await StartRecording();
            }
            else
            {
                // Clearing Recording first also ends the UpdateTimer loop.
                Recording = false;
                await _AudioRecorderService?.StopRecording();
                if (_AudioRecorderService != null)
                {
                    _AudioRecorderService.AudioInputReceived -= AudioReceived;
                }
            }
        }

        public async Task StartRecording()
        {
            if (await HavePermission())
            {
                // A new recorder is built for every recording. Silence does not end it, but the
                // total-length timeout does, at _MaxRecordingLength.
                _AudioRecorderService = new AudioRecorderService
                {
                    StopRecordingOnSilence = false,
                    StopRecordingAfterTimeout = true,
                    TotalAudioTimeout = _MaxRecordingLength
                };

                _RecordingTask = await _AudioRecorderService.StartRecording();
                Recording = true;
                _AudioRecorderService.AudioInputReceived += AudioReceived;
                // The elapsed-time loop runs on a separate task and keeps going until Recording
                // turns false.
                var t = new Task(UpdateTimer);
                t.Start();
            }
            else
            {
                Toast("It looks like we don't have permission to record");
            }
        }

        /// <summary>
        /// A null path means no file is passed on, but the dialog still closes.
        /// </summary>
        private void AudioReceived(object sender, string e)
        {
            Recording = false;
            if (e != null)
            {
                FileReceived?.Invoke(e);
            }
            CloseCommand.Execute(null);
        }

        public async Task<bool> HavePermission()
        {
            var micStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Microphone);
            // The user is asked only when the current status is not granted; the microphone answer
            // is then read from the returned dictionary.
            if (micStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Microphone);
                micStatus = results[Permission.Microphone];
            }
            return micStatus == PermissionStatus.Granted;
        }

        private async void UpdateTimer()
        {
            while (Recording)
            {
                // Each pass adds one second after a one-second delay, so the shown time follows
                // the delays rather than the recorder's own clock.
                await Task.Delay(1000);
                CurrentRecordingLength = CurrentRecordingLength.Add(TimeSpan.FromSeconds(1));
            }
        }
    }
}
