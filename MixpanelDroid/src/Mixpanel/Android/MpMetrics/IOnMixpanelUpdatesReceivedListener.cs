using Mixpanel.Android.MpMetrics;
using Android.Runtime;

namespace Mixpanel.Android.MpMetrics {
	/// <java-name>com/mixpanel/android/mpmetrics/OnMixpanelUpdatesReceivedListener</java-name>
	[Register ("com/mixpanel/android/mpmetrics/OnMixpanelUpdatesReceivedListener", "", "Mixpanel.Android.MpMetrics.IOnMixpanelUpdatesReceivedListenerInvoker")]
	public interface IOnMixpanelUpdatesReceivedListener : global::Android.Runtime.IJavaObject {
		/// <java-name>onMixpanelUpdatesReceived</java-name>
		[Register ("onMixpanelUpdatesReceived", "()V", "GetOnMixpanelUpdatesReceivedHandler:Mixpanel.Android.MpMetrics.IOnMixpanelUpdatesReceivedListenerInvoker, MixpanelDroid")]
		void OnMixpanelUpdatesReceived ();

	}
}
