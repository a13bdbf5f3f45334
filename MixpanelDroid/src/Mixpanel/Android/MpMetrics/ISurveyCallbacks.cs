using Mixpanel.Android.MpMetrics;
using Android.Runtime;
using System;

namespace Mixpanel.Android.MpMetrics {
	/// <java-name>com/mixpanel/android/mpmetrics/SurveyCallbacks</java-name>
	[global::System.Obsolete ("This class is obsoleted in this android platform")]
	[Register ("com/mixpanel/android/mpmetrics/SurveyCallbacks", "", "Mixpanel.Android.MpMetrics.ISurveyCallbacksInvoker")]
	public interface ISurveyCallbacks : global::Android.Runtime.IJavaObject {
		/// <java-name>foundSurvey</java-name>
		[global::System.Obsolete ("deprecated")]
		[Register ("foundSurvey", "(Lcom/mixpanel/android/mpmetrics/Survey;)V", "GetFoundSurvey_Lcom_mixpanel_android_mpmetrics_Survey_Handler:Mixpanel.Android.MpMetrics.ISurveyCallbacksInvoker, MixpanelDroid")]
		void FoundSurvey (global::Mixpanel.Android.MpMetrics.Survey p0);

	}
}
