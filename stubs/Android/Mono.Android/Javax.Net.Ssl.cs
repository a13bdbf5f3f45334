// Stands in for Mono.Android (Android is not on this machine): javax.net.ssl's SSLSocketFactory, as a bare peer type.
using System;
using Android.Runtime;

namespace Javax.Net.Ssl
{
    public abstract class SSLSocketFactory : Java.Lang.Object
    {
        protected SSLSocketFactory(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
