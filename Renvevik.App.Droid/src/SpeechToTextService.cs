/*
 * Starts the system speech recogniser on the current activity and reports the top match through
 * TextRecognised. StartSpeechToText checks HavePermission, then IsSupported, then launches the
 * recogniser with request code VOICE. The spoken text only comes back when the hosting activity
 * passes its activity result to HandleActivityResult, which ignores other request codes.
 */
using Android.App; using Android.Content; using Android.Speech; using System; using System.Collections.Generic; using System.Threading.Tasks;

namespace Renvevik.App.Droid
{
    public class SpeechToTextService : Core.Services.SpeechToTextService
    {
        /// <summary>
        /// Request code passed to StartActivityForResult and matched in HandleActivityResult.
        /// </summary>
        private readonly int VOICE = 10;
        public override bool IsSupported
        {
            get
            {
                var hasPermission = Android.Content.PM.PackageManager.FeatureMicrophone == "android.hardware.microphone";
                // Asks the platform whether a speech recognition service exists on the device.
                var hasMicrophone = SpeechRecognizer.IsRecognitionAvailable(Android.App.Application.Context);
                // The single & evaluates both checks before combining them.
                return hasPermission & hasMicrophone;
            }
        }

        public override async Task StartSpeechToText()
        {
            // If permission is refused or recognition is unsupported, the call returns quietly
            // without launching anything.
            if (await HavePermission())
            {
                if (IsSupported)
                    StartRecordingAndRecognising();
            }
        }

        private void StartRecordingAndRecognising()
        {
            #pragma warning disable CS0618 // Type or member is obsolete
            // The result is delivered to this activity's OnActivityResult, so that activity must
            // forward it here.
            var activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
            #pragma warning restore CS0618 // Type or member is obsolete
            var speech = new Intent(RecognizerIntent.ActionRecognizeSpeech);
            speech.PutExtra(RecognizerIntent.ExtraLanguageModel, RecognizerIntent.LanguageModelFreeForm);
            speech.PutExtra(RecognizerIntent.ExtraPrompt, "Speak now");
            // Input ends after 1500 ms of silence, and the recogniser is asked to record for at
            // least 15000 ms.
            speech.PutExtra(RecognizerIntent.ExtraSpeechInputCompleteSilenceLengthMillis, 1500);
            speech.PutExtra(RecognizerIntent.ExtraSpeechInputPossiblyCompleteSilenceLengthMillis, 1500);
            speech.PutExtra(RecognizerIntent.ExtraSpeechInputMinimumLengthMillis, 15000);
            // Only one result is requested, so matches[0] is the recogniser's best guess.
            speech.PutExtra(RecognizerIntent.ExtraMaxResults, 1);
            speech.PutExtra(RecognizerIntent.ExtraLanguage, Java.Util.Locale.Default);
            activity.StartActivityForResult(speech, VOICE);
        }

        public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == VOICE)
            {
                if (resultCode == Result.Ok)
                {
                    IList<string> matches = data.GetStringArrayListExtra(RecognizerIntent.ExtraResults);
                    // An empty result list raises no event.
                    if (matches.Count != 0)
                    {
                        string textInput = matches[0];

                        TextRecognised?.Invoke(textInput, true);
                    }
                }
            }
        }

        public override void StopSpeechToText()
        {
            
        }
    }
}
