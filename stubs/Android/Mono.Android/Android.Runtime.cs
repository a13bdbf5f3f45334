// Stands in for Mono.Android (Android is not on this machine): the JNI layer (Android.Runtime) the generated bindings call; no Java VM, so every call returns a default.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
    public interface IJavaObject
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
        }

        public RegisterAttribute(string name, string signature, string connector)
        {
        }

        public bool DoNotGenerateAcw { get; set; }
    }

    public struct JValue
    {
        public JValue(int value)
        {
        }

        public JValue(bool value)
        {
        }

        public JValue(IntPtr value)
        {
        }

        public JValue(IJavaObject value)
        {
        }
    }

    public static class JNINativeWrapper
    {
        public static Delegate CreateDelegate(Delegate dlg)
        {
            return null;
        }
    }

    public class JavaList
    {
        public static IList FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            return null;
        }

        public static IntPtr ToLocalJniHandle(IList items)
        {
            return IntPtr.Zero;
        }
    }

    public class JavaList<T>
    {
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            return null;
        }

        public static IntPtr ToLocalJniHandle(IList<T> items)
        {
            return IntPtr.Zero;
        }
    }

    public class JavaArray<T>
    {
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            return null;
        }
    }

    public static unsafe class JNIEnv
    {
        public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle)
        {
            return IntPtr.Zero;
        }

        public static IntPtr GetFieldID(IntPtr jclass, string name, string sig)
        {
            return IntPtr.Zero;
        }

        public static IntPtr GetStaticFieldID(IntPtr jclass, string name, string sig)
        {
            return IntPtr.Zero;
        }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
        {
            return IntPtr.Zero;
        }

        public static IntPtr GetStaticMethodID(IntPtr jclass, string name, string signature)
        {
            return IntPtr.Zero;
        }

        public static IntPtr GetStaticObjectField(IntPtr jclass, IntPtr fieldID)
        {
            return IntPtr.Zero;
        }

        public static int GetStaticIntField(IntPtr jclass, IntPtr fieldID)
        {
            return 0;
        }

        public static void SetStaticField(IntPtr jclass, IntPtr fieldID, int val)
        {
        }

        public static IntPtr GetObjectField(IntPtr jobject, IntPtr fieldID)
        {
            return IntPtr.Zero;
        }

        public static bool GetBooleanField(IntPtr jobject, IntPtr fieldID)
        {
            return false;
        }

        public static void SetField(IntPtr jobject, IntPtr fieldID, IntPtr val)
        {
        }

        public static void SetField(IntPtr jobject, IntPtr fieldID, bool val)
        {
        }

        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, JValue* parms)
        {
            return 0;
        }

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod)
        {
            return IntPtr.Zero;
        }

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms)
        {
            return IntPtr.Zero;
        }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod)
        {
        }

        public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms)
        {
            return 0;
        }

        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod)
        {
            return IntPtr.Zero;
        }

        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms)
        {
            return IntPtr.Zero;
        }

        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod)
        {
        }

        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod)
        {
            return IntPtr.Zero;
        }

        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, JValue* parms)
        {
            return IntPtr.Zero;
        }

        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature)
        {
            return IntPtr.Zero;
        }

        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId)
        {
            return IntPtr.Zero;
        }

        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature)
        {
        }

        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId)
        {
        }

        public static IntPtr NewString(string text)
        {
            return IntPtr.Zero;
        }

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            return null;
        }

        public static IntPtr NewArray(byte[] array)
        {
            return IntPtr.Zero;
        }

        public static void CopyArray(IntPtr src, byte[] dest)
        {
        }

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            return null;
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value)
        {
            return IntPtr.Zero;
        }

        public static void DeleteLocalRef(IntPtr jobject)
        {
        }
    }

    /// <summary>Called by the resource designer's static constructors; the ids are the designer's constants.</summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }
}
