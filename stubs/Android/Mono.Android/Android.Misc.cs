// Stands in for Mono.Android (Android is not on this machine): Android.Util logging (to the console), media, speech (the recogniser answers from a hook), the web view, the framework's resource ids and the namespaces the head only imports.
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

    public interface IAttributeSet : Android.Runtime.IJavaObject
    {
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public int DensityDpi { get; set; } = 160;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        public static Uri FromFile(Java.IO.File file) => new Uri();
    }
}

namespace Android.Media
{
    public enum MetadataKey
    {
        Duration = 9,
    }

    /// <summary>Reads no media: a file lasts 0 ms.</summary>
    public class MediaMetadataRetriever : Java.Lang.Object
    {
        public System.Threading.Tasks.Task SetDataSourceAsync(string path) => System.Threading.Tasks.Task.CompletedTask;

        public string ExtractMetadata(MetadataKey keyCode) => keyCode == MetadataKey.Duration ? "0" : null;
    }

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

    /// <summary>
    /// The device's recogniser: Spoken (the hook) gives the recognised words; unset or null, the
    /// user cancelled. Activity.StartActivityForResult hands it a RecognizerIntent.
    /// </summary>
    public static class SpeechRecognizer
    {
        public static Func<string> Spoken { get; set; }

        public static bool IsRecognitionAvailable(Context context) => true;

        /// <summary>The recogniser activity's answer: Ok with ExtraResults holding the words, or Canceled.</summary>
        internal static (Android.App.Result, Intent) Recognise()
        {
            var text = Spoken?.Invoke();
            return text == null ? (Android.App.Result.Canceled, null) : (Android.App.Result.Ok, new Intent().PutStringArrayListExtra(RecognizerIntent.ExtraResults, new System.Collections.Generic.List<string> { text }));
        }
    }
}

// Imported by the head with nothing used from it.
namespace Android.Provider { internal static class Placeholder { } }

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public void LoadUrl(string url)
        {
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
    }
}

namespace Android
{
    /// <summary>The framework's own resources (android.R) the head names.</summary>
    public static class Resource
    {
        public static class Color
        {
            public const int HoloBlueDark = 17170451;
            public const int HoloBlueLight = 17170450;
            public const int HoloOrangeDark = 17170457;
            public const int HoloRedLight = 17170454;
        }

        public static class String
        {
            public const int Cancel = 17039360;
            public const int Ok = 17039370;
        }
    }
}
