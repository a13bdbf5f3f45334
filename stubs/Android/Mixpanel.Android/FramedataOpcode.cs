// Stands in for the Mixpanel Android SDK (Android is not on this machine): the bound Java enum Framedata.Opcode that MixpanelDroid's framing interfaces and drafts take and return.
using System;
using Android.Runtime;

namespace Com.Mixpanel.Android.Java_websocket.Framing
{
    public sealed class FramedataOpcode : Java.Lang.Enum
    {
        internal FramedataOpcode(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
