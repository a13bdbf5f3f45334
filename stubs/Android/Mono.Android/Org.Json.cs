// Stands in for Mono.Android (Android is not on this machine): org.json's JSONObject, holding the map it is built from.
using System;
using Android.Runtime;

namespace Org.Json
{
    public class JSONObject : Java.Lang.Object
    {
        protected JSONObject(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public JSONObject(System.Collections.IDictionary copyFrom)
        {
            Map = copyFrom;
        }

        public System.Collections.IDictionary Map { get; }
    }
}
