/*
 * Static app settings read once when the type initializes: service and page addresses,
 * push-notification hub settings, Firebase and Google identifiers, and keys for Branch and
 * Mixpanel. Only the host can change at run time, through the RENVEVIK_HOSTNAME environment
 * variable, and a built-in host is used when it is unset.
 */
namespace Renvevik.App.Core.Common
{
    public class Constants
    {
        // URLs
        public static readonly string Hostname = System.Environment.GetEnvironmentVariable("RENVEVIK_HOSTNAME") ?? "https://www.bandplanner.example";
        /// <summary>
        /// Built once from Hostname during static initialization, so changing the environment
        /// variable later has no effect. An overridden host gets the same /api/v1.1 suffix.
        /// </summary>
        public static readonly string BaseUrlAPI = Hostname + "/api/v1.1"; 
        /// <summary>
        /// These page addresses are fixed and do not follow a Hostname override.
        /// </summary>
        public static readonly string FAQUrl = "https://www.bandplanner.example/faq";
        public static readonly string TermsUrl = "https://www.bandplanner.example/terms";
        public static readonly string PrivacyPolicyUrl = "https://www.bandplanner.example/privacy";
        public static readonly string ShareUrl = "https://go.bandplanner.example/e/share";
        public static readonly string OurPartnersUrl = "https://www.bandplanner.example/partners";

        // Push Notifications
        public static readonly string AzureListenConnectionString = "Endpoint=sb://bandplanner-notifications.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<SHARED_ACCESS_KEY>";
        /// <summary>
        /// Hub name that goes with the listen connection string above.
        /// </summary>
        public static readonly string AzureNotificationHubName = "BandPlanner-Notifications";

        public static readonly string TokenKey = "RenvevikAPI";

        // Firebase
        public static readonly string FirebaseApiKey = "<FIREBASE_API_KEY>";
        public static readonly string FirebaseAppId = "<FIREBASE_APP_ID>";
        public static readonly string FirebaseDatabaseUrl = "https://bandplanner-staging.firebaseio.com";
        public static readonly string FirebaseStorageBucket = "bandplanner-staging.appspot.com";
        public static readonly string GcmSenderId = "<GCM_SENDER_ID>";
        public static readonly string GcmProjectId = "bandplanner-staging";
        public static readonly string GoogleApiKeyAndroid = "<GOOGLE_API_KEY_ANDROID>";

        // Branch
        public const string BranchKey = "<BRANCH_KEY>";

        // MixPanel
        public const string MixpanelToken = "<MIXPANEL_TOKEN>";
    }
}
