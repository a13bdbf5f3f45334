/*
 * Exposes a Java websocket handshake draft class to .NET through JNI, as a subclass of the
 * Draft_75 binding. The class_ref property looks up the Java class handle and stores it in
 * java_class_handle. The parameterless constructor and the static CreateChallenge call each fetch
 * their JNI method ID on first use and keep it in a static field for later calls. CreateChallenge
 * turns two strings and a byte array into Java objects, calls the static Java method, converts the
 * returned Java byte array back to a managed one, and then frees the local references it made.
 */
using System;
using Android.Runtime;

namespace Com.Mixpanel.Android.Java_websocket.Drafts {
	/// <java-name>com/mixpanel/android/java_websocket/drafts/Draft_76</java-name>
	[global::Android.Runtime.RegisterAttribute ("com/mixpanel/android/java_websocket/drafts/Draft_76", DoNotGenerateAcw=true)]
	public class Draft_76 : global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75
	{
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				// The handle field is passed by ref, so the class lookup result is stored there
				// for later reads.
				return JNIEnv.FindClass ("com/mixpanel/android/java_websocket/drafts/Draft_76", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Draft_76); }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java object; transfer says who owns the passed
		/// reference.
		/// </summary>
		protected Draft_76 (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_76']/constructor[@name='Draft_76' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public Draft_76 () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle already set by a subclass or the runtime means the Java object exists, so
			// nothing is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, the Java object is created from that subclass's own
				// type, not Draft_76.
				if (GetType () != typeof (Draft_76)) {
					// TransferLocalRef hands the new local reference to this wrapper, which then
					// owns it.
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		static IntPtr id_createChallenge_Ljava_lang_String_Ljava_lang_String_arrayB;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_76']/method[@name='createChallenge' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='byte[]']]"
		[Register ("createChallenge", "(Ljava/lang/String;Ljava/lang/String;[B)[B", "")]
		public static unsafe byte[] CreateChallenge (string p0, string p1, byte[] p2)
		{
			// On the first call the static method ID is looked up and cached; later calls reuse
			// it.
			if (id_createChallenge_Ljava_lang_String_Ljava_lang_String_arrayB == IntPtr.Zero)
				id_createChallenge_Ljava_lang_String_Ljava_lang_String_arrayB = JNIEnv.GetStaticMethodID (class_ref, "createChallenge", "(Ljava/lang/String;Ljava/lang/String;[B)[B");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewArray (p2);
			byte[] __ret;
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				__args [2] = new JValue (native_p2);
				// The returned local reference is passed with TransferLocalRef, so GetArray owns
				// and releases it after copying.
				__ret = (byte[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_createChallenge_Ljava_lang_String_Ljava_lang_String_arrayB, __args), JniHandleOwnership.TransferLocalRef, typeof (byte));
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
				// The local array reference is only copied back and deleted when a managed array
				// was given.
				if (p2 != null) {
					// Any changes the Java method made to the array's contents are copied back
					// into the caller's p2.
					JNIEnv.CopyArray (native_p2, p2);
					JNIEnv.DeleteLocalRef (native_p2);
				}
			}
			// Keeps p2 reachable until the copy-back above has finished.
			GC.KeepAlive (p2);
			return __ret;
		}
	}
}
