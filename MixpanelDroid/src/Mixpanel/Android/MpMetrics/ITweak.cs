using Mixpanel.Android.MpMetrics;
using Android.Runtime;
using System;
using Java.Lang;

namespace Mixpanel.Android.MpMetrics {
	/// <java-name>com/mixpanel/android/mpmetrics/Tweak</java-name>
	[Register ("com/mixpanel/android/mpmetrics/Tweak", "", "Mixpanel.Android.MpMetrics.ITweakInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
	public interface ITweak : global::Android.Runtime.IJavaObject {
		/// <java-name>get</java-name>
		[Register ("get", "()Ljava/lang/Object;", "GetGetHandler:Mixpanel.Android.MpMetrics.ITweakInvoker, MixpanelDroid")]
		global::Java.Lang.Object Get ();
	}

}
