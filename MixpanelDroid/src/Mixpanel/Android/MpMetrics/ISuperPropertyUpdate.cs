using Mixpanel.Android.MpMetrics;
using Android.Runtime;
using Org.Json;

namespace Mixpanel.Android.MpMetrics {
	/// <java-name>com/mixpanel/android/mpmetrics/SuperPropertyUpdate</java-name>
	[Register ("com/mixpanel/android/mpmetrics/SuperPropertyUpdate", "", "Mixpanel.Android.MpMetrics.ISuperPropertyUpdateInvoker")]
	public interface ISuperPropertyUpdate : global::Android.Runtime.IJavaObject {
		/// <java-name>update</java-name>
		[Register ("update", "(Lorg/json/JSONObject;)Lorg/json/JSONObject;", "GetUpdate_Lorg_json_JSONObject_Handler:Mixpanel.Android.MpMetrics.ISuperPropertyUpdateInvoker, MixpanelDroid")]
		global::Org.Json.JSONObject Update (global::Org.Json.JSONObject p0);

	}
}
