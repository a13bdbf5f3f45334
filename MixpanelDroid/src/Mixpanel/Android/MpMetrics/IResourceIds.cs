using Mixpanel.Android.MpMetrics;
using Android.Runtime;
using System;

namespace Mixpanel.Android.MpMetrics {
	/// <java-name>com/mixpanel/android/mpmetrics/ResourceIds</java-name>
	[Register ("com/mixpanel/android/mpmetrics/ResourceIds", "", "Mixpanel.Android.MpMetrics.IResourceIdsInvoker")]
	public interface IResourceIds : global::Android.Runtime.IJavaObject {
		/// <java-name>idFromName</java-name>
		[Register ("idFromName", "(Ljava/lang/String;)I", "GetIdFromName_Ljava_lang_String_Handler:Mixpanel.Android.MpMetrics.IResourceIdsInvoker, MixpanelDroid")]
		int IdFromName (string p0);

		/// <java-name>knownIdName</java-name>
		[Register ("knownIdName", "(Ljava/lang/String;)Z", "GetKnownIdName_Ljava_lang_String_Handler:Mixpanel.Android.MpMetrics.IResourceIdsInvoker, MixpanelDroid")]
		bool KnownIdName (string p0);

		/// <java-name>nameForId</java-name>
		[Register ("nameForId", "(I)Ljava/lang/String;", "GetNameForId_IHandler:Mixpanel.Android.MpMetrics.IResourceIdsInvoker, MixpanelDroid")]
		string NameForId (int p0);
	}
}
