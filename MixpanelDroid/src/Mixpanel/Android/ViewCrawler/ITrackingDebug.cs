using Mixpanel.Android.ViewCrawler;
using Android.Runtime;
using System;

namespace Mixpanel.Android.ViewCrawler {
	/// <java-name>com/mixpanel/android/viewcrawler/TrackingDebug</java-name>
	[Register ("com/mixpanel/android/viewcrawler/TrackingDebug", "", "Mixpanel.Android.ViewCrawler.ITrackingDebugInvoker")]
	public interface ITrackingDebug : global::Android.Runtime.IJavaObject {
		/// <java-name>reportTrack</java-name>
		[Register ("reportTrack", "(Ljava/lang/String;)V", "GetReportTrack_Ljava_lang_String_Handler:Mixpanel.Android.ViewCrawler.ITrackingDebugInvoker, MixpanelDroid")]
		void ReportTrack (string p0);

	}
}
