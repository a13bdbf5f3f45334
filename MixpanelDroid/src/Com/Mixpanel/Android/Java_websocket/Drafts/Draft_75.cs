/*
 * Exposes a Java WebSocket framing class, Draft_75, to C# through JNI. Each member looks up its
 * Java field or method ID once, caches it in a static, and forwards the call, converting strings,
 * ByteBuffers and lists between the two runtimes. Three protected properties read and write Java
 * instance fields holding a buffer, a boolean flag and a list of frames. Calls from C# enter
 * through the public and protected methods, which dispatch virtually only when the object is
 * exactly Draft_75. Calls from Java into managed overrides enter through the static n_ callbacks,
 * whose delegates are built lazily by the Get...Handler methods named in each Register attribute.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Mixpanel.Android.Java_websocket.Drafts {


	// Metadata.xml XPath class reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']"
	[global::Android.Runtime.Register ("com/mixpanel/android/java_websocket/drafts/Draft_75", DoNotGenerateAcw=true)]
	public class Draft_75 : global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/field[@name='CR']"
		[Register ("CR")]
		public const sbyte Cr = (sbyte) 13;

		/// <summary>
		/// Cached JNI field ID for the Java field currentFrame, shared by the getter and setter.
		/// Zero means it has not been looked up yet.
		/// </summary>
		static IntPtr currentFrame_jfieldId;
	// Metadata.xml XPath field reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/field[@name='currentFrame']"
		[Register ("currentFrame")]
		 protected global::Java.Nio.ByteBuffer CurrentFrame {
			get { 
				// The descriptor must match the Java field's declared type exactly, or GetFieldID
				// fails. It is resolved against class_ref, so this class's own field is found.
				if (currentFrame_jfieldId == IntPtr.Zero)
					currentFrame_jfieldId = JNIEnv.GetFieldID (class_ref, "currentFrame", "Ljava/nio/ByteBuffer;");
				// GetObjectField returns a new local reference. TransferLocalRef hands that
				// reference to the returned wrapper, so this getter does not delete it itself.
				return global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (JNIEnv.GetObjectField (Handle, currentFrame_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
			set	{
				if (currentFrame_jfieldId == IntPtr.Zero)
					currentFrame_jfieldId = JNIEnv.GetFieldID (class_ref, "currentFrame", "Ljava/nio/ByteBuffer;");
			// The value is converted to a local reference only for the SetField call. The Java
			// field keeps its own reference afterwards, so the local one is deleted in finally, on
			// the exception path as well. Without that step, local references would pile up on the
			// calling thread.
			IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
			try {
					JNIEnv.SetField (Handle, currentFrame_jfieldId, native_value);
			} finally {
					JNIEnv.DeleteLocalRef (native_value);
			}
			}
		}

	// Metadata.xml XPath field reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/field[@name='END_OF_FRAME']"
		[Register ("END_OF_FRAME")]
		public const sbyte EndOfFrame = (sbyte) -1;

		/// <summary>
		/// Cached JNI field ID for the Java boolean field readingState. It is filled on first use
		/// by either accessor.
		/// </summary>
		static IntPtr readingState_jfieldId;
	// Metadata.xml XPath field reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/field[@name='readingState']"
		[Register ("readingState")]
		 protected bool ReadingState {
			get { 
				if (readingState_jfieldId == IntPtr.Zero)
					readingState_jfieldId = JNIEnv.GetFieldID (class_ref, "readingState", "Z");
				return JNIEnv.GetBooleanField (Handle, readingState_jfieldId);
			}
			set	{
				if (readingState_jfieldId == IntPtr.Zero)
					readingState_jfieldId = JNIEnv.GetFieldID (class_ref, "readingState", "Z");
					JNIEnv.SetField (Handle, readingState_jfieldId, value);
			}
		}

		/// <summary>
		/// Cached JNI field ID for the Java field readyframes, declared as java.util.List.
		/// </summary>
		static IntPtr readyframes_jfieldId;
	// Metadata.xml XPath field reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/field[@name='readyframes']"
		[Register ("readyframes")]
		 protected global::System.Collections.IList Readyframes {
			get { 
				if (readyframes_jfieldId == IntPtr.Zero)
					readyframes_jfieldId = JNIEnv.GetFieldID (class_ref, "readyframes", "Ljava/util/List;");
				// The Java list comes back as a non-generic IList. The local reference from
				// GetObjectField is handed over with TransferLocalRef, as in CurrentFrame.
				return global::Android.Runtime.JavaList.FromJniHandle (JNIEnv.GetObjectField (Handle, readyframes_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
			set	{
				if (readyframes_jfieldId == IntPtr.Zero)
					readyframes_jfieldId = JNIEnv.GetFieldID (class_ref, "readyframes", "Ljava/util/List;");
			// JavaList.ToLocalJniHandle turns the managed list into a Java list handle. That
			// handle is a local reference, released in finally once SetField has stored it.
			IntPtr native_value = global::Android.Runtime.JavaList.ToLocalJniHandle (value);
			try {
					JNIEnv.SetField (Handle, readyframes_jfieldId, native_value);
			} finally {
					JNIEnv.DeleteLocalRef (native_value);
			}
			}
		}

	// Metadata.xml XPath field reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/field[@name='START_OF_FRAME']"
		[Register ("START_OF_FRAME")]
		public const sbyte StartOfFrame = (sbyte) 0;

	// Metadata.xml XPath field reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/field[@name='LF']"
		[Register ("LF")]
		public const sbyte Lf = (sbyte) 10;

		/// <summary>
		/// Holds the Java class reference once FindClass has resolved it. The new modifier hides
		/// the base class's field of the same name, so Draft_75 caches its own class rather than
		/// Draft's.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// Passing java_class_handle by ref lets FindClass fill it on the first call and
				// return the stored handle after that.
				return JNIEnv.FindClass ("com/mixpanel/android/java_websocket/drafts/Draft_75", ref java_class_handle);
			}
		}

		/// <summary>
		/// Every method compares GetType() with ThresholdType, and passes ThresholdClass to
		/// nonvirtual calls, to decide which Java implementation runs. See CopyInstance.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Draft_75); }
		}

		/// <summary>
		/// Wraps a Java object that already exists. The transfer value states whether this wrapper
		/// takes ownership of javaReference.
		/// </summary>
		protected Draft_75 (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cached method ID of the Java no-argument constructor, used only when the object's
		/// runtime type is exactly Draft_75.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/constructor[@name='Draft_75' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public Draft_75 () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor was given IntPtr.Zero, so there is no Java object yet. If a
			// handle is already set, a Java peer is already attached, and creating a second Java
			// instance would orphan it.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, the Java object is created from GetType(), so it is an
				// instance of that subclass's Java peer type. Its overridden methods then route
				// back into C#, which a plain Draft_75 instance would not do.
				if (GetType () != typeof (Draft_75)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// The exact type takes the direct path: the constructor ID is looked up once and
				// reused for every later construction.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Creation is split in two steps. StartCreateInstance allocates the object and
				// SetHandle takes ownership of its local reference, then FinishCreateInstance runs
				// the Java constructor on that handle.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate that lets Java call a managed override of copyInstance. It is created on
		/// first request by GetCopyInstanceHandler.
		/// </summary>
		static Delegate cb_copyInstance;
#pragma warning disable 0169
		/// <summary>
		/// The name of this method appears in the Register attribute on CopyInstance.
		/// JNINativeWrapper.CreateDelegate wraps n_CopyInstance into a delegate that Java can
		/// invoke as a native method.
		/// </summary>
		static Delegate GetCopyInstanceHandler ()
		{
			if (cb_copyInstance == null)
				cb_copyInstance = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_CopyInstance);
			return cb_copyInstance;
		}

		/// <summary>
		/// Runs when Java calls copyInstance on an object whose managed type overrides it.
		/// DoNotTransfer finds the managed peer without taking over the reference that JNI owns.
		/// The result goes back to Java as a new local reference.
		/// </summary>
		static IntPtr n_CopyInstance (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75 __this = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.CopyInstance ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for copyInstance, used only on the virtual-dispatch path.
		/// </summary>
		static IntPtr id_copyInstance;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/method[@name='copyInstance' and count(parameter)=0]"
		[Register ("copyInstance", "()Lcom/mixpanel/android/java_websocket/drafts/Draft;", "GetCopyInstanceHandler")]
		public override unsafe global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft CopyInstance ()
		{
			if (id_copyInstance == IntPtr.Zero)
				id_copyInstance = JNIEnv.GetMethodID (class_ref, "copyInstance", "()Lcom/mixpanel/android/java_websocket/drafts/Draft;");
			// An exact Draft_75 uses a virtual call, so Java picks the implementation. A managed
			// subclass reaching here, for example through base.CopyInstance(), must run the Java
			// Draft_75 code directly. A virtual call would hit the subclass peer's override,
			// re-enter C# and recurse without end, so the nonvirtual call on ThresholdClass is
			// used instead. On that path the method ID is looked up on every call rather than
			// cached.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft> (JNIEnv.CallObjectMethod  (Handle, id_copyInstance), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, global::Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "copyInstance", "()Lcom/mixpanel/android/java_websocket/drafts/Draft;")), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached callback delegate for Java calls to an overridden createBinaryFrame.
		/// </summary>
		static Delegate cb_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_;
#pragma warning disable 0169
		static Delegate GetCreateBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Handler ()
		{
			if (cb_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_ == null)
				cb_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_CreateBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_);
			return cb_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_;
		}

		/// <summary>
		/// Resolves both the receiver and the Framedata argument as borrowed references
		/// (DoNotTransfer), because JNI owns them for the duration of the callback.
		/// </summary>
		static IntPtr n_CreateBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75 __this = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata p0 = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.CreateBinaryFrame (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for createBinaryFrame(Framedata), filled on the first C# call.
		/// </summary>
		static IntPtr id_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/method[@name='createBinaryFrame' and count(parameter)=1 and parameter[1][@type='com.mixpanel.android.java_websocket.framing.Framedata']]"
		[Register ("createBinaryFrame", "(Lcom/mixpanel/android/java_websocket/framing/Framedata;)Ljava/nio/ByteBuffer;", "GetCreateBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Handler")]
		public override unsafe global::Java.Nio.ByteBuffer CreateBinaryFrame (global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata p0)
		{
			if (id_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_ == IntPtr.Zero)
				id_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_ = JNIEnv.GetMethodID (class_ref, "createBinaryFrame", "(Lcom/mixpanel/android/java_websocket/framing/Framedata;)Ljava/nio/ByteBuffer;");
			// A one-slot argument array on the stack carries p0's handle. It lives only for the
			// duration of this call.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			global::Java.Nio.ByteBuffer __retval;
			if (GetType () == ThresholdType)
				__retval = global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (JNIEnv.CallObjectMethod  (Handle, id_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_, __args), JniHandleOwnership.TransferLocalRef);
			else
				__retval = global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, global::Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "createBinaryFrame", "(Lcom/mixpanel/android/java_websocket/framing/Framedata;)Ljava/nio/ByteBuffer;"), __args), JniHandleOwnership.TransferLocalRef);
			// Keeps p0 reachable until the JNI call has returned, so its wrapper cannot be
			// finalized and its handle released while Java is still using it.
			GC.KeepAlive (p0);
			return __retval;
		}

		/// <summary>
		/// Cached callback delegate for Java calls to an overridden createBuffer.
		/// </summary>
		static Delegate cb_createBuffer;
#pragma warning disable 0169
		static Delegate GetCreateBufferHandler ()
		{
			if (cb_createBuffer == null)
				cb_createBuffer = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_CreateBuffer);
			return cb_createBuffer;
		}

		static IntPtr n_CreateBuffer (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75 __this = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The ByteBuffer returned by the managed override is handed back to Java as a local
			// reference.
			return JNIEnv.ToLocalJniHandle (__this.CreateBuffer ());
		}
#pragma warning restore 0169

		static IntPtr id_createBuffer;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/method[@name='createBuffer' and count(parameter)=0]"
		[Register ("createBuffer", "()Ljava/nio/ByteBuffer;", "GetCreateBufferHandler")]
		public virtual unsafe global::Java.Nio.ByteBuffer CreateBuffer ()
		{
			if (id_createBuffer == IntPtr.Zero)
				id_createBuffer = JNIEnv.GetMethodID (class_ref, "createBuffer", "()Ljava/nio/ByteBuffer;");
			// Uses the same dispatch rule as CopyInstance: a virtual call for the exact type, and
			// a nonvirtual call on ThresholdClass for managed subclasses.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (JNIEnv.CallObjectMethod  (Handle, id_createBuffer), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, global::Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "createBuffer", "()Ljava/nio/ByteBuffer;")), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached callback delegate for the String-and-boolean overload of createFrames. Its
		/// signature differs from the ByteBuffer overload only in the JNI descriptor.
		/// </summary>
		static Delegate cb_createFrames_Ljava_lang_String_Z;
#pragma warning disable 0169
		static Delegate GetCreateFrames_Ljava_lang_String_ZHandler ()
		{
			if (cb_createFrames_Ljava_lang_String_Z == null)
				cb_createFrames_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool, IntPtr>) n_CreateFrames_Ljava_lang_String_Z);
			return cb_createFrames_Ljava_lang_String_Z;
		}

		static IntPtr n_CreateFrames_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75 __this = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java string is converted into a managed string without taking ownership of
			// native_p0.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The managed IList<IFramedata> from the override is converted into a Java list handle
			// for the Java caller.
			return global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.ToLocalJniHandle (__this.CreateFrames (p0, p1));
		}
#pragma warning restore 0169

		static IntPtr id_createFrames_Ljava_lang_String_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/method[@name='createFrames' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='boolean']]"
		[Register ("createFrames", "(Ljava/lang/String;Z)Ljava/util/List;", "GetCreateFrames_Ljava_lang_String_ZHandler")]
		public override unsafe global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> CreateFrames (string p0, bool p1)
		{
			if (id_createFrames_Ljava_lang_String_Z == IntPtr.Zero)
				id_createFrames_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "createFrames", "(Ljava/lang/String;Z)Ljava/util/List;");
			// NewString creates a Java string as a local reference. The finally block deletes it
			// once the call returns, whether the call succeeds or throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				// The boolean travels as a primitive JValue in the second slot, matching the "Z"
				// in the descriptor.
				__args [1] = new JValue (p1);
				global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> __retval;
				// The returned java.util.List is wrapped as IList<IFramedata>, and ownership of
				// its local reference passes to the wrapper.
				if (GetType () == ThresholdType)
					__retval = global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_createFrames_Ljava_lang_String_Z, __args), JniHandleOwnership.TransferLocalRef);
				else
					__retval = global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, global::Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "createFrames", "(Ljava/lang/String;Z)Ljava/util/List;"), __args), JniHandleOwnership.TransferLocalRef);
				return __retval;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Cached callback delegate for the ByteBuffer-and-boolean overload of createFrames.
		/// </summary>
		static Delegate cb_createFrames_Ljava_nio_ByteBuffer_Z;
#pragma warning disable 0169
		static Delegate GetCreateFrames_Ljava_nio_ByteBuffer_ZHandler ()
		{
			if (cb_createFrames_Ljava_nio_ByteBuffer_Z == null)
				cb_createFrames_Ljava_nio_ByteBuffer_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool, IntPtr>) n_CreateFrames_Ljava_nio_ByteBuffer_Z);
			return cb_createFrames_Ljava_nio_ByteBuffer_Z;
		}

		static IntPtr n_CreateFrames_Ljava_nio_ByteBuffer_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75 __this = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The incoming buffer is wrapped as a borrowed reference. The override receives a
			// wrapper over the same Java ByteBuffer object.
			global::Java.Nio.ByteBuffer p0 = global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (native_p0, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.ToLocalJniHandle (__this.CreateFrames (p0, p1));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for createFrames(ByteBuffer, boolean). It is kept separate from the
		/// String overload because JNI resolves overloads by descriptor.
		/// </summary>
		static IntPtr id_createFrames_Ljava_nio_ByteBuffer_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/method[@name='createFrames' and count(parameter)=2 and parameter[1][@type='java.nio.ByteBuffer'] and parameter[2][@type='boolean']]"
		[Register ("createFrames", "(Ljava/nio/ByteBuffer;Z)Ljava/util/List;", "GetCreateFrames_Ljava_nio_ByteBuffer_ZHandler")]
		public override unsafe global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> CreateFrames (global::Java.Nio.ByteBuffer p0, bool p1)
		{
			if (id_createFrames_Ljava_nio_ByteBuffer_Z == IntPtr.Zero)
				id_createFrames_Ljava_nio_ByteBuffer_Z = JNIEnv.GetMethodID (class_ref, "createFrames", "(Ljava/nio/ByteBuffer;Z)Ljava/util/List;");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> __retval;
			if (GetType () == ThresholdType)
				__retval = global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_createFrames_Ljava_nio_ByteBuffer_Z, __args), JniHandleOwnership.TransferLocalRef);
			else
				__retval = global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, global::Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "createFrames", "(Ljava/nio/ByteBuffer;Z)Ljava/util/List;"), __args), JniHandleOwnership.TransferLocalRef);
			// p0 is passed by handle only, so KeepAlive holds its wrapper until the Java call is
			// done.
			GC.KeepAlive (p0);
			return __retval;
		}

		/// <summary>
		/// Cached callback delegate for Java calls to an overridden getCloseHandshakeType.
		/// </summary>
		static Delegate cb_getCloseHandshakeType;
#pragma warning disable 0169
		static Delegate GetGetCloseHandshakeTypeHandler ()
		{
			if (cb_getCloseHandshakeType == null)
				cb_getCloseHandshakeType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCloseHandshakeType);
			return cb_getCloseHandshakeType;
		}

		static IntPtr n_GetCloseHandshakeType (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75 __this = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GetCloseHandshakeType ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for getCloseHandshakeType. The descriptor names the nested Java type
		/// with '$', which is how JNI spells inner classes.
		/// </summary>
		static IntPtr id_getCloseHandshakeType;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/method[@name='getCloseHandshakeType' and count(parameter)=0]"
		[Register ("getCloseHandshakeType", "()Lcom/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType;", "GetGetCloseHandshakeTypeHandler")]
		public override unsafe global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType GetCloseHandshakeType ()
		{
			if (id_getCloseHandshakeType == IntPtr.Zero)
				id_getCloseHandshakeType = JNIEnv.GetMethodID (class_ref, "getCloseHandshakeType", "()Lcom/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType;");
			// The result is wrapped as the nested C# type Draft.CloseHandshakeType, using the same
			// dispatch rule as the other methods.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType> (JNIEnv.CallObjectMethod  (Handle, id_getCloseHandshakeType), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, global::Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "getCloseHandshakeType", "()Lcom/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType;")), JniHandleOwnership.TransferLocalRef);
		}


		/// <summary>
		/// Cached callback delegate for Java calls to an overridden increaseBuffer.
		/// </summary>
		static Delegate cb_increaseBuffer_Ljava_nio_ByteBuffer_;
#pragma warning disable 0169
		static Delegate GetIncreaseBuffer_Ljava_nio_ByteBuffer_Handler ()
		{
			if (cb_increaseBuffer_Ljava_nio_ByteBuffer_ == null)
				cb_increaseBuffer_Ljava_nio_ByteBuffer_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_IncreaseBuffer_Ljava_nio_ByteBuffer_);
			return cb_increaseBuffer_Ljava_nio_ByteBuffer_;
		}

		static IntPtr n_IncreaseBuffer_Ljava_nio_ByteBuffer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75 __this = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Nio.ByteBuffer p0 = global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The buffer returned by the managed override goes back to Java as a new local
			// reference. It may or may not be the same Java object as p0, depending on the
			// override.
			return JNIEnv.ToLocalJniHandle (__this.IncreaseBuffer (p0));
		}
#pragma warning restore 0169

		static IntPtr id_increaseBuffer_Ljava_nio_ByteBuffer_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/method[@name='increaseBuffer' and count(parameter)=1 and parameter[1][@type='java.nio.ByteBuffer']]"
		[Register ("increaseBuffer", "(Ljava/nio/ByteBuffer;)Ljava/nio/ByteBuffer;", "GetIncreaseBuffer_Ljava_nio_ByteBuffer_Handler")]
		public virtual unsafe global::Java.Nio.ByteBuffer IncreaseBuffer (global::Java.Nio.ByteBuffer p0)
		{
			if (id_increaseBuffer_Ljava_nio_ByteBuffer_ == IntPtr.Zero)
				id_increaseBuffer_Ljava_nio_ByteBuffer_ = JNIEnv.GetMethodID (class_ref, "increaseBuffer", "(Ljava/nio/ByteBuffer;)Ljava/nio/ByteBuffer;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			global::Java.Nio.ByteBuffer __retval;
			if (GetType () == ThresholdType)
				__retval = global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (JNIEnv.CallObjectMethod  (Handle, id_increaseBuffer_Ljava_nio_ByteBuffer_, __args), JniHandleOwnership.TransferLocalRef);
			else
				__retval = global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, global::Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "increaseBuffer", "(Ljava/nio/ByteBuffer;)Ljava/nio/ByteBuffer;"), __args), JniHandleOwnership.TransferLocalRef);
			// Holds p0 alive across the JNI call for the same reason as in CreateBinaryFrame.
			GC.KeepAlive (p0);
			return __retval;
		}

		/// <summary>
		/// Cached callback delegate for Java calls to an overridden reset. It is typed as an Action
		/// because the Java method returns void.
		/// </summary>
		static Delegate cb_reset;
#pragma warning disable 0169
		static Delegate GetResetHandler ()
		{
			if (cb_reset == null)
				cb_reset = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Reset);
			return cb_reset;
		}

		static void n_Reset (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75 __this = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// There is no return value to convert, so the callback only forwards the call to the
			// managed peer.
			__this.Reset ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for the no-argument void reset.
		/// </summary>
		static IntPtr id_reset;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/method[@name='reset' and count(parameter)=0]"
		[Register ("reset", "()V", "GetResetHandler")]
		public override unsafe void Reset ()
		{
			if (id_reset == IntPtr.Zero)
				id_reset = JNIEnv.GetMethodID (class_ref, "reset", "()V");
			// The void variants of the virtual and nonvirtual calls are chosen by the same
			// exact-type test. A managed override calling base.Reset() therefore runs the Java
			// Draft_75 code without re-entering C#.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_reset);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, global::Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "reset", "()V"));
		}

		/// <summary>
		/// Cached callback delegate for Java calls to an overridden translateFrame.
		/// </summary>
		static Delegate cb_translateFrame_Ljava_nio_ByteBuffer_;
#pragma warning disable 0169
		static Delegate GetTranslateFrame_Ljava_nio_ByteBuffer_Handler ()
		{
			if (cb_translateFrame_Ljava_nio_ByteBuffer_ == null)
				cb_translateFrame_Ljava_nio_ByteBuffer_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_TranslateFrame_Ljava_nio_ByteBuffer_);
			return cb_translateFrame_Ljava_nio_ByteBuffer_;
		}

		static IntPtr n_TranslateFrame_Ljava_nio_ByteBuffer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75 __this = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Nio.ByteBuffer p0 = global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The list of Framedata from the managed override is converted into a Java list handle
			// for the caller.
			return global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.ToLocalJniHandle (__this.TranslateFrame (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for translateFrame(ByteBuffer), filled on the first C# call.
		/// </summary>
		static IntPtr id_translateFrame_Ljava_nio_ByteBuffer_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/method[@name='translateFrame' and count(parameter)=1 and parameter[1][@type='java.nio.ByteBuffer']]"
		[Register ("translateFrame", "(Ljava/nio/ByteBuffer;)Ljava/util/List;", "GetTranslateFrame_Ljava_nio_ByteBuffer_Handler")]
		public override unsafe global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> TranslateFrame (global::Java.Nio.ByteBuffer p0)
		{
			if (id_translateFrame_Ljava_nio_ByteBuffer_ == IntPtr.Zero)
				id_translateFrame_Ljava_nio_ByteBuffer_ = JNIEnv.GetMethodID (class_ref, "translateFrame", "(Ljava/nio/ByteBuffer;)Ljava/util/List;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> __retval;
			// The returned Java list is wrapped as IList<IFramedata> and owns its local reference.
			if (GetType () == ThresholdType)
				__retval = global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_translateFrame_Ljava_nio_ByteBuffer_, __args), JniHandleOwnership.TransferLocalRef);
			else
				__retval = global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, global::Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "translateFrame", "(Ljava/nio/ByteBuffer;)Ljava/util/List;"), __args), JniHandleOwnership.TransferLocalRef);
			GC.KeepAlive (p0);
			return __retval;
		}

		/// <summary>
		/// Cached callback delegate for translateRegularFrame. It is registered like the public
		/// methods, so a Java-side call still reaches a managed override even though the C# method
		/// is protected.
		/// </summary>
		static Delegate cb_translateRegularFrame_Ljava_nio_ByteBuffer_;
#pragma warning disable 0169
		static Delegate GetTranslateRegularFrame_Ljava_nio_ByteBuffer_Handler ()
		{
			if (cb_translateRegularFrame_Ljava_nio_ByteBuffer_ == null)
				cb_translateRegularFrame_Ljava_nio_ByteBuffer_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_TranslateRegularFrame_Ljava_nio_ByteBuffer_);
			return cb_translateRegularFrame_Ljava_nio_ByteBuffer_;
		}

		static IntPtr n_TranslateRegularFrame_Ljava_nio_ByteBuffer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75 __this = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft_75> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Nio.ByteBuffer p0 = global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Converts the override's result into a Java list handle, as the translateFrame
			// callback does.
			return global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.ToLocalJniHandle (__this.TranslateRegularFrame (p0));
		}
#pragma warning restore 0169

		static IntPtr id_translateRegularFrame_Ljava_nio_ByteBuffer_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft_75']/method[@name='translateRegularFrame' and count(parameter)=1 and parameter[1][@type='java.nio.ByteBuffer']]"
		[Register ("translateRegularFrame", "(Ljava/nio/ByteBuffer;)Ljava/util/List;", "GetTranslateRegularFrame_Ljava_nio_ByteBuffer_Handler")]
		protected virtual unsafe global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> TranslateRegularFrame (global::Java.Nio.ByteBuffer p0)
		{
			if (id_translateRegularFrame_Ljava_nio_ByteBuffer_ == IntPtr.Zero)
				id_translateRegularFrame_Ljava_nio_ByteBuffer_ = JNIEnv.GetMethodID (class_ref, "translateRegularFrame", "(Ljava/nio/ByteBuffer;)Ljava/util/List;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> __retval;
			if (GetType () == ThresholdType)
				__retval = global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_translateRegularFrame_Ljava_nio_ByteBuffer_, __args), JniHandleOwnership.TransferLocalRef);
			else
				__retval = global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, global::Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "translateRegularFrame", "(Ljava/nio/ByteBuffer;)Ljava/util/List;"), __args), JniHandleOwnership.TransferLocalRef);
			// Keeps the buffer wrapper reachable until the Java method has returned its list.
			GC.KeepAlive (p0);
			return __retval;
		}

	}
}
