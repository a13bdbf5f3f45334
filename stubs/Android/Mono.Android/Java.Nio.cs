// Stands in for Mono.Android (Android is not on this machine): java.nio's ByteBuffer, as a bare peer type.
using System;
using Android.Runtime;

namespace Java.Nio
{
    public abstract class ByteBuffer : Java.Lang.Object
    {
        protected ByteBuffer(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
