// Stands in for the Mixpanel Android SDK (Android is not on this machine): the bound Java class Survey that MixpanelDroid's ISurveyCallbacks receives.
using System;
using Android.Runtime;

namespace Mixpanel.Android.MpMetrics
{
    public class Survey : Java.Lang.Object
    {
        protected Survey(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
