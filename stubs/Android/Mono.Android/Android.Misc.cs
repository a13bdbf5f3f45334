// Stands in for Mono.Android (Android is not on this machine): Android.Util logging (to the console), media, speech and the namespaces the head only imports.
using System;
using Android.Content;

namespace Android.Util
{
    public static class Log
    {
        public static int Verbose(string tag, string msg) => 0;

        public static int Info(string tag, string msg) => 0;

        public static int Error(string tag, string msg)
        {
            Console.Error.WriteLine($"{tag}: {msg}");
            return 0;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
    }
}

namespace Android.Media
{
    public enum RingtoneType
    {
        Notification = 2,
    }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => null;
    }
}

namespace Android.Speech
{
    public static class RecognizerIntent
    {
        public const string ActionRecognizeSpeech = "android.speech.action.RECOGNIZE_SPEECH";
        public const string ExtraLanguage = "android.speech.extra.LANGUAGE";
        public const string ExtraLanguageModel = "android.speech.extra.LANGUAGE_MODEL";
        public const string ExtraMaxResults = "android.speech.extra.MAX_RESULTS";
        public const string ExtraPrompt = "android.speech.extra.PROMPT";
        public const string ExtraResults = "android.speech.extra.RESULTS";
        public const string ExtraSpeechInputCompleteSilenceLengthMillis = "android.speech.extras.SPEECH_INPUT_COMPLETE_SILENCE_LENGTH_MILLIS";
        public const string ExtraSpeechInputMinimumLengthMillis = "android.speech.extras.SPEECH_INPUT_MINIMUM_LENGTH_MILLIS";
        public const string ExtraSpeechInputPossiblyCompleteSilenceLengthMillis = "android.speech.extras.SPEECH_INPUT_POSSIBLY_COMPLETE_SILENCE_LENGTH_MILLIS";
        public const string LanguageModelFreeForm = "free_form";
    }

    /// <summary>No recogniser here.</summary>
    public static class SpeechRecognizer
    {
        public static bool IsRecognitionAvailable(Context context) => false;
    }
}

// Imported by the head with nothing used from them.
namespace Android.Text { internal static class Placeholder { } }
namespace Android.Text.Style { internal static class Placeholder { } }
namespace Android.Provider { internal static class Placeholder { } }
