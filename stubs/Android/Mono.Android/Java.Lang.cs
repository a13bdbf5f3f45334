// Stands in for Mono.Android (Android is not on this machine): Java.Lang.Object, the peer base of every bound Java type, Java.Lang.Enum, Class and reflection (nothing to reflect on).
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject, IDisposable
    {
        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        /// <summary>
        /// Never set, so every object here has IntPtr.Zero; in Mono.Android it is the peer's JNI
        /// reference.
        /// </summary>
        public IntPtr Handle { get; }

        public Class Class => new Class();

        public static implicit operator Object(int value) => new Object();

        protected virtual IntPtr ThresholdClass
        {
            get { return IntPtr.Zero; }
        }

        protected virtual Type ThresholdType
        {
            get { return null; }
        }

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Null for any handle here, whereas Mono.Android returns the peer wrapping a non-zero
        /// handle.
        /// </summary>
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return null;
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return null;
        }
    }

    public interface ICharSequence : IJavaObject
    {
    }

    public abstract class Enum : Object
    {
        protected Enum(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class Class : Object
    {
        public Java.Lang.Reflect.Field GetDeclaredField(string name) => new Java.Lang.Reflect.Field();
    }

    public class Exception : System.Exception
    {
    }
}

namespace Java.Lang.Reflect
{
    /// <summary>No Java fields here: setting one does nothing.</summary>
    public class Field : Java.Lang.Object
    {
        public bool Accessible { get; set; }

        public void Set(Java.Lang.Object obj, Java.Lang.Object value)
        {
        }
    }
}
