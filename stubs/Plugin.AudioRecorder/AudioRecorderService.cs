// Stands in for Plugin.AudioRecorder (not served here): a recorder whose recording is an existing audio file named by a hook.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.AudioRecorder
{
    public class AudioRecorderService
    {
        private TaskCompletionSource<string> _Recording;

        /// <summary>
        /// Asked when a recording ends: the path of an existing audio file that stands for what
        /// was recorded, or null for nothing recorded. Unset means nothing recorded.
        /// </summary>
        public static Func<string> RecordedFilePath { get; set; }

        public bool StopRecordingOnSilence { get; set; } = true;

        public bool StopRecordingAfterTimeout { get; set; } = true;

        public TimeSpan TotalAudioTimeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Raised when a recording ends, by StopRecording or by the timeout, with the file path
        /// or null.
        /// </summary>
        public event EventHandler<string> AudioInputReceived;

        /// <summary>
        /// Starts recording; the returned inner task completes with the file path (or null) when
        /// the recording ends.
        /// </summary>
        public Task<Task<string>> StartRecording()
        {
            var recording = new TaskCompletionSource<string>();
            _Recording = recording;
            if (StopRecordingAfterTimeout)
            {
                Task.Delay(TotalAudioTimeout).ContinueWith(t => Finish(recording));
            }
            return Task.FromResult(recording.Task);
        }

        /// <summary>
        /// Ends the recording; AudioInputReceived is raised before the returned task completes.
        /// </summary>
        public Task StopRecording()
        {
            Finish(_Recording);
            return Task.CompletedTask;
        }

        private void Finish(TaskCompletionSource<string> recording)
        {
            if (recording == null || Interlocked.CompareExchange(ref _Recording, null, recording) != recording)
            {
                return;
            }
            var path = RecordedFilePath?.Invoke();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                path = null;
            }
            recording.TrySetResult(path);
            AudioInputReceived?.Invoke(this, path);
        }
    }
}
