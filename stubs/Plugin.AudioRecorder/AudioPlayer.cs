// Stands in for Plugin.AudioRecorder (not served here): a player that plays nothing and reports the clip ended a second later.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.AudioRecorder
{
    public class AudioPlayer
    {
        private int _Playback;

        public event EventHandler FinishedPlaying;

        public void Play(string path)
        {
            Play();
        }

        /// <summary>
        /// FinishedPlaying is raised one second later on a pool thread, unless Pause or another
        /// Play came first.
        /// </summary>
        public void Play()
        {
            var playback = Interlocked.Increment(ref _Playback);
            Task.Delay(TimeSpan.FromSeconds(1)).ContinueWith(t =>
            {
                if (playback == Volatile.Read(ref _Playback))
                {
                    FinishedPlaying?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        public void Pause()
        {
            Interlocked.Increment(ref _Playback);
        }
    }
}
