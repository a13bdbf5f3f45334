/*
 * Exposes the Java abstract class Draft and its two nested enums to managed code through JNI. Each
 * field access looks up a JNI field ID on first use and caches it in a static IntPtr. It then
 * calls the matching JNIEnv get or set routine against class_ref for statics, or against the
 * object's Handle for instance fields. Concrete Java methods are called directly from managed
 * wrappers. The abstract methods are implemented by managed subclasses and reached from Java
 * through n_ callbacks, whose delegates are built lazily by the handler getters named in each
 * Register attribute. The nested CloseHandshakeType and HandshakeState classes wrap Java enum
 * constants the same way, each with its own class_ref.
 */
using System;
using Android.Runtime;

namespace Com.Mixpanel.Android.Java_websocket.Drafts
{

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft']"
	[global::Android.Runtime.Register("com/mixpanel/android/java_websocket/drafts/Draft", DoNotGenerateAcw = true)]
	public unsafe abstract class Draft : global::Java.Lang.Object
	{
		/// <summary>
		/// Cached JNI field ID for the static byte array. Zero means it has not been looked up yet;
		/// once set, every later read reuses it.
		/// </summary>
		static IntPtr FLASH_POLICY_REQUEST_jfieldId;

		[Register ("FLASH_POLICY_REQUEST")]
		public static global::System.Collections.Generic.IList<byte> FlashPolicyRequest {
			get {
				// "[B" is the JNI type signature for byte[]. The lookup goes through class_ref
				// because the field is static and belongs to the class, not to an instance.
				if (FLASH_POLICY_REQUEST_jfieldId == IntPtr.Zero)
					FLASH_POLICY_REQUEST_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "FLASH_POLICY_REQUEST", "[B");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, FLASH_POLICY_REQUEST_jfieldId);
				// Each read fetches the field afresh, so a value assigned on the Java side is seen
				// at once. TransferLocalRef gives the returned local reference to the list
				// wrapper, so nothing is deleted here.
				return global::Android.Runtime.JavaArray<byte>.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// One field ID is shared by the getter and the setter, so whichever runs first performs
		/// the lookup.
		/// </summary>
		static IntPtr INITIAL_FAMESIZE_jfieldId;

		[Register ("INITIAL_FAMESIZE")]
		public static int InitialFamesize {
			get {
				if (INITIAL_FAMESIZE_jfieldId == IntPtr.Zero)
					INITIAL_FAMESIZE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "INITIAL_FAMESIZE", "I");
				// Reads the current Java value on every access; no copy of the int is kept on the
				// managed side.
				return JNIEnv.GetStaticIntField (class_ref, INITIAL_FAMESIZE_jfieldId);
			}
			set {
				if (INITIAL_FAMESIZE_jfieldId == IntPtr.Zero)
					INITIAL_FAMESIZE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "INITIAL_FAMESIZE", "I");
				try {
					// Writes straight into the Java static field, so the new value applies across
					// the process rather than to a single Draft object.
					JNIEnv.SetStaticField (class_ref, INITIAL_FAMESIZE_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Uses the same lazy-ID scheme as the other static int, with "I" as the JNI signature for
		/// int.
		/// </summary>
		static IntPtr MAX_FAME_SIZE_jfieldId;

		[Register ("MAX_FAME_SIZE")]
		public static int MaxFameSize {
			get {
				if (MAX_FAME_SIZE_jfieldId == IntPtr.Zero)
					MAX_FAME_SIZE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "MAX_FAME_SIZE", "I");
				return JNIEnv.GetStaticIntField (class_ref, MAX_FAME_SIZE_jfieldId);
			}
			set {
				if (MAX_FAME_SIZE_jfieldId == IntPtr.Zero)
					MAX_FAME_SIZE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "MAX_FAME_SIZE", "I");
				try {
					// As with the other static int, the setter shares the getter's cached ID and
					// changes the Java-side value seen by every reader.
					JNIEnv.SetStaticField (class_ref, MAX_FAME_SIZE_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// This ID is for an instance field, so the accessors below pass Handle, the Java object
		/// behind this wrapper, rather than class_ref.
		/// </summary>
		static IntPtr continuousFrameType_jfieldId;

		[Register ("continuousFrameType")]
		protected global::Com.Mixpanel.Android.Java_websocket.Framing.FramedataOpcode ContinuousFrameType {
			get {
				if (continuousFrameType_jfieldId == IntPtr.Zero)
					continuousFrameType_jfieldId = JNIEnv.GetFieldID (class_ref, "continuousFrameType", "Lcom/mixpanel/android/java_websocket/framing/Framedata$Opcode;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, continuousFrameType_jfieldId);
				// GetObject takes over the local reference returned by GetObjectField, so the
				// getter leaves no local reference behind.
				return global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Framing.FramedataOpcode> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (continuousFrameType_jfieldId == IntPtr.Zero)
					continuousFrameType_jfieldId = JNIEnv.GetFieldID (class_ref, "continuousFrameType", "Lcom/mixpanel/android/java_websocket/framing/Framedata$Opcode;");
				// The setter makes a local reference for the value and stores it in the field. It
				// deletes the local reference in finally, so references do not pile up even when
				// SetField throws.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, continuousFrameType_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Holds the Java class reference once found. FindClass receives it by ref, so the class is
		/// resolved on first use and the cached handle is returned afterwards.
		/// </summary>
		static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/mixpanel/android/java_websocket/drafts/Draft", ref java_class_handle);
			}
		}
		/// <summary>
		/// ThresholdClass and ThresholdType mark the Java class and managed type at which a
		/// virtual-call wrapper below must run the Java body directly instead of dispatching
		/// virtually.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Draft); }
		}

		/// <summary>
		/// Used when a Java object already exists and a managed wrapper must be attached to it.
		/// transfer says whether the wrapper takes over the given reference.
		/// </summary>
		protected Draft (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Method ID of the Java no-argument constructor. It is looked up only on the path where
		/// the runtime type is exactly Draft.
		/// </summary>
		static IntPtr id_ctor;
		[Register (".ctor", "()V", "")]
		public Draft () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call passed IntPtr.Zero, so a nonzero Handle here means a Java peer is
			// already attached. Creating another peer would leave the first one unbound.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass needs a Java object of its own registered Java type, so that
				// Java calls to overridden methods reach the managed overrides.
				// StartCreateInstance allocates that object from the managed type and the "()V"
				// signature.
				if (GetType () != typeof (Draft)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					// FinishCreateInstance runs the Java constructor. It must follow SetHandle,
					// because it is handed the Handle that SetHandle just bound.
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Otherwise the Java Draft class itself is instantiated through its "<init>"
				// method ID, using the same start, bind and finish order.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// The delegate is built once and reused. Its getter's name appears in the Register
		/// attribute on CheckAlloc, which is how the runtime finds it when binding a managed
		/// override to the Java method.
		/// </summary>
		static Delegate cb_checkAlloc_I;
#pragma warning disable 0169
		static Delegate GetCheckAlloc_IHandler ()
		{
			if (cb_checkAlloc_I == null)
				cb_checkAlloc_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int>) n_CheckAlloc_I);
			return cb_checkAlloc_I;
		}

		/// <summary>
		/// Runs when Java calls checkAlloc on an object backed by a managed override. It finds the
		/// managed wrapper for the Java this with DoNotTransfer, since that reference belongs to
		/// the JNI call, then forwards the int unchanged and returns the override's result to Java.
		/// </summary>
		static int n_CheckAlloc_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			Draft __this = global::Java.Lang.Object.GetObject<Draft> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			int __ret = __this.CheckAlloc (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_checkAlloc_I;
		[Register ("checkAlloc", "(I)I", "GetCheckAlloc_IHandler")]
		public virtual unsafe int CheckAlloc (int p0)
		{
			// Caches the ID for the virtual path only. The nonvirtual branch below looks the ID up
			// again on each call.
			if (id_checkAlloc_I == IntPtr.Zero)
				id_checkAlloc_I = JNIEnv.GetMethodID (class_ref, "checkAlloc", "(I)I");
			try {
				// The one-slot JValue array lives on the stack just for the duration of the call.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// For the exact Draft type this is a normal virtual Java call. For a managed
				// subclass arriving here through base.CheckAlloc, the call is nonvirtual on
				// ThresholdClass, so Draft's Java body runs instead of returning into the managed
				// override and recursing. For example, a subclass calling base.CheckAlloc(10)
				// takes the second branch, and Java's checkAlloc receives 10.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_checkAlloc_I, __args);
				else
					return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "checkAlloc", "(I)I"), __args);
			} finally {
			}
		}

		static Delegate cb_continuousFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Opcode_Ljava_nio_ByteBuffer_Z;
#pragma warning disable 0169
		static Delegate GetContinuousFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Opcode_Ljava_nio_ByteBuffer_ZHandler ()
		{
			if (cb_continuousFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Opcode_Ljava_nio_ByteBuffer_Z == null)
				cb_continuousFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Opcode_Ljava_nio_ByteBuffer_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, bool, IntPtr>) n_ContinuousFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Opcode_Ljava_nio_ByteBuffer_Z);
			return cb_continuousFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Opcode_Ljava_nio_ByteBuffer_Z;
		}

		/// <summary>
		/// The opcode and buffer handles are wrapped without taking ownership, and the bool arrives
		/// as is. The returned managed list becomes a new Java List local reference, which is the
		/// Java method's return value.
		/// </summary>
		static IntPtr n_ContinuousFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Opcode_Ljava_nio_ByteBuffer_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, bool p2)
		{
			Draft __this = global::Java.Lang.Object.GetObject<Draft> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Mixpanel.Android.Java_websocket.Framing.FramedataOpcode p0 = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Framing.FramedataOpcode> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Nio.ByteBuffer p1 = global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> __ret = __this.ContinuousFrame (p0, p1, p2);
			return JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		static IntPtr id_continuousFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Opcode_Ljava_nio_ByteBuffer_Z;
		[Register ("continuousFrame", "(Lcom/mixpanel/android/java_websocket/framing/Framedata$Opcode;Ljava/nio/ByteBuffer;Z)Ljava/util/List;", "GetContinuousFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Opcode_Ljava_nio_ByteBuffer_ZHandler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> ContinuousFrame (global::Com.Mixpanel.Android.Java_websocket.Framing.FramedataOpcode p0, global::Java.Nio.ByteBuffer p1, bool p2)
		{
			// The signature shows the Java method takes Framedata$Opcode, ByteBuffer and boolean,
			// and returns java.util.List.
			if (id_continuousFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Opcode_Ljava_nio_ByteBuffer_Z == IntPtr.Zero)
				id_continuousFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Opcode_Ljava_nio_ByteBuffer_Z = JNIEnv.GetMethodID (class_ref, "continuousFrame", "(Lcom/mixpanel/android/java_websocket/framing/Framedata$Opcode;Ljava/nio/ByteBuffer;Z)Ljava/util/List;");
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> __ret;
				// Uses the same threshold split as CheckAlloc. In both branches the returned List
				// reference is given to JavaList with TransferLocalRef, so the wrapper owns it.
				if (GetType () == ThresholdType)
					__ret = global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_continuousFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Opcode_Ljava_nio_ByteBuffer_Z, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "continuousFrame", "(Lcom/mixpanel/android/java_websocket/framing/Framedata$Opcode;Ljava/nio/ByteBuffer;Z)Ljava/util/List;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
			}
		}

		/// <summary>
		/// This callback and the ones after it, through n_TranslateFrame, serve the abstract
		/// methods declared further down. Because those managed methods are abstract, each concrete
		/// subclass supplies the body, and Java reaches it only through these callbacks.
		/// </summary>
		static Delegate cb_copyInstance;
#pragma warning disable 0169
		static Delegate GetCopyInstanceHandler ()
		{
			if (cb_copyInstance == null)
				cb_copyInstance = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_CopyInstance);
			return cb_copyInstance;
		}

		/// <summary>
		/// Java receives the subclass's copy as a new local reference, which becomes the return
		/// value of copyInstance.
		/// </summary>
		static IntPtr n_CopyInstance (IntPtr jnienv, IntPtr native__this)
		{
			Draft __this = global::Java.Lang.Object.GetObject<Draft> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			Draft? __ret = __this.CopyInstance ();
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		static Delegate cb_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_;
#pragma warning disable 0169
		static Delegate GetCreateBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Handler ()
		{
			if (cb_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_ == null)
				cb_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_CreateBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_);
			return cb_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_;
		}

		/// <summary>
		/// The Framedata handle is wrapped as the IFramedata interface, and the buffer the override
		/// returns is sent back as a local reference.
		/// </summary>
		static IntPtr n_CreateBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Draft __this = global::Java.Lang.Object.GetObject<Draft> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata p0 = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Nio.ByteBuffer? __ret = __this.CreateBinaryFrame (p0);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		static Delegate cb_createFrames_Ljava_lang_String_Z;
#pragma warning disable 0169
		static Delegate GetCreateFrames_Ljava_lang_String_ZHandler ()
		{
			if (cb_createFrames_Ljava_lang_String_Z == null)
				cb_createFrames_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool, IntPtr>) n_CreateFrames_Ljava_lang_String_Z);
			return cb_createFrames_Ljava_lang_String_Z;
		}

		/// <summary>
		/// The Java String argument becomes a managed string. DoNotTransfer leaves its JNI
		/// reference to the caller.
		/// </summary>
		static IntPtr n_CreateFrames_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			Draft __this = global::Java.Lang.Object.GetObject<Draft> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> __ret = __this.CreateFrames (p0, p1);
			return JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		/// <summary>
		/// This is a separate delegate for the ByteBuffer overload of createFrames. The two
		/// overloads differ only in their first parameter's Java type, so each needs its own
		/// handler and signature.
		/// </summary>
		static Delegate cb_createFrames_Ljava_nio_ByteBuffer_Z;
#pragma warning disable 0169
		static Delegate GetCreateFrames_Ljava_nio_ByteBuffer_ZHandler ()
		{
			if (cb_createFrames_Ljava_nio_ByteBuffer_Z == null)
				cb_createFrames_Ljava_nio_ByteBuffer_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool, IntPtr>) n_CreateFrames_Ljava_nio_ByteBuffer_Z);
			return cb_createFrames_Ljava_nio_ByteBuffer_Z;
		}

		/// <summary>
		/// Mirrors the String overload, except the first argument is wrapped as a ByteBuffer
		/// instead of being turned into a string.
		/// </summary>
		static IntPtr n_CreateFrames_Ljava_nio_ByteBuffer_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			Draft __this = global::Java.Lang.Object.GetObject<Draft> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Nio.ByteBuffer p0 = global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> __ret = __this.CreateFrames (p0, p1);
			return JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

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
			Draft __this = global::Java.Lang.Object.GetObject<Draft> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType? __ret = __this.GetCloseHandshakeType ();
			// The enum wrapper returned by the override is sent back to Java as a local reference
			// to the same Java constant.
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		/// <summary>
		/// A static Java method, so no threshold check is needed: static calls are not dispatched
		/// on object type, and the ID comes from class_ref.
		/// </summary>
		static IntPtr id_readLine_Ljava_nio_ByteBuffer_;
		[Register ("readLine", "(Ljava/nio/ByteBuffer;)Ljava/nio/ByteBuffer;", "")]
		public static unsafe global::Java.Nio.ByteBuffer ReadLine (global::Java.Nio.ByteBuffer p0)
		{
			if (id_readLine_Ljava_nio_ByteBuffer_ == IntPtr.Zero)
				id_readLine_Ljava_nio_ByteBuffer_ = JNIEnv.GetStaticMethodID (class_ref, "readLine", "(Ljava/nio/ByteBuffer;)Ljava/nio/ByteBuffer;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The returned buffer's local reference is taken over by its wrapper. The result
				// is marked non-null with no check made here.
				global::Java.Nio.ByteBuffer __ret = global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (JNIEnv.CallStaticObjectMethod  (class_ref, id_readLine_Ljava_nio_ByteBuffer_, __args), JniHandleOwnership.TransferLocalRef)!;
				return __ret;
			} finally {
			}
		}

		static IntPtr id_readStringLine_Ljava_nio_ByteBuffer_;
		[Register ("readStringLine", "(Ljava/nio/ByteBuffer;)Ljava/lang/String;", "")]
		public static unsafe string? ReadStringLine (global::Java.Nio.ByteBuffer p0)
		{
			if (id_readStringLine_Ljava_nio_ByteBuffer_ == IntPtr.Zero)
				id_readStringLine_Ljava_nio_ByteBuffer_ = JNIEnv.GetStaticMethodID (class_ref, "readStringLine", "(Ljava/nio/ByteBuffer;)Ljava/lang/String;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The returned Java String is turned into a managed string. TransferLocalRef lets
				// GetString release the local reference afterward.
				string? __ret = JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_readStringLine_Ljava_nio_ByteBuffer_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
			}
		}

		/// <summary>
		/// Reset takes and returns nothing, so its delegate is an Action over just the JNI
		/// environment and the this pointer.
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
			Draft __this = global::Java.Lang.Object.GetObject<Draft> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Runs the subclass's Reset on the managed wrapper that matches the Java object being
			// reset.
			__this.Reset ();
		}
#pragma warning restore 0169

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
			Draft __this = global::Java.Lang.Object.GetObject<Draft> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Nio.ByteBuffer p0 = global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			// The override receives the incoming buffer and returns a list of frames, which goes
			// back to Java as a new List local reference.
			global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> __ret = __this.TranslateFrame (p0);
			return JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		/// <summary>
		/// Each Register ties a Java name and signature to the handler getter above. A concrete
		/// subclass's override then becomes what Java runs for that method.
		/// </summary>
		[Register ("copyInstance", "()Lcom/mixpanel/android/java_websocket/drafts/Draft;", "GetCopyInstanceHandler")]
		public abstract global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft? CopyInstance ();

		[Register ("createBinaryFrame", "(Lcom/mixpanel/android/java_websocket/framing/Framedata;)Ljava/nio/ByteBuffer;", "GetCreateBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Handler")]
		public abstract global::Java.Nio.ByteBuffer? CreateBinaryFrame (global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata p0);

		[Register ("createFrames", "(Ljava/lang/String;Z)Ljava/util/List;", "GetCreateFrames_Ljava_lang_String_ZHandler")]
		public abstract global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> CreateFrames (string p0, bool p1);

		/// <summary>
		/// This overload and the String one share the Java name createFrames. Their Register
		/// signatures and handler names keep them apart.
		/// </summary>
		[Register ("createFrames", "(Ljava/nio/ByteBuffer;Z)Ljava/util/List;", "GetCreateFrames_Ljava_nio_ByteBuffer_ZHandler")]
		public abstract global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> CreateFrames (global::Java.Nio.ByteBuffer p0, bool p1);

		/// <summary>
		/// The return type is nullable, and n_GetCloseHandshakeType passes whatever the override
		/// returns back to Java.
		/// </summary>
		[Register ("getCloseHandshakeType", "()Lcom/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType;", "GetGetCloseHandshakeTypeHandler")]
		public abstract global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType? GetCloseHandshakeType ();

		[Register ("reset", "()V", "GetResetHandler")]
		public abstract void Reset ();

		[Register ("translateFrame", "(Ljava/nio/ByteBuffer;)Ljava/util/List;", "GetTranslateFrame_Ljava_nio_ByteBuffer_Handler")]
		public abstract global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> TranslateFrame (global::Java.Nio.ByteBuffer p0);

		// Metadata.xml XPath class reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft.CloseHandshakeType']"
		[global::Android.Runtime.Register ("com/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType", DoNotGenerateAcw=true)]
		public sealed class CloseHandshakeType : global::Java.Lang.Enum
		{
			/// <summary>
			/// Field IDs for the three enum constants are cached per constant, and each is looked
			/// up against this nested class's own class_ref.
			/// </summary>
			static IntPtr NONE_jfieldId;

			[Register ("NONE")]
			public static global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType None {
				get {
					if (NONE_jfieldId == IntPtr.Zero)
						NONE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NONE", "Lcom/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, NONE_jfieldId);
					// Each access reads the static field again and wraps the constant, taking over
					// the local reference.
					return global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr ONEWAY_jfieldId;

			[Register ("ONEWAY")]
			public static global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType Oneway {
				get {
					if (ONEWAY_jfieldId == IntPtr.Zero)
						ONEWAY_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ONEWAY", "Lcom/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ONEWAY_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr TWOWAY_jfieldId;

			[Register ("TWOWAY")]
			public static global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType Twoway {
				get {
					if (TWOWAY_jfieldId == IntPtr.Zero)
						TWOWAY_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "TWOWAY", "Lcom/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, TWOWAY_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// The nested enum keeps its own class handle for Draft$CloseHandshakeType, separate
			/// from the one Draft uses.
			/// </summary>
			static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType", ref java_class_handle);
				}
			}
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (CloseHandshakeType); }
			}

			/// <summary>
			/// The constructor is internal and the class is sealed, so managed code only wraps
			/// existing Java constants and never defines new ones.
			/// </summary>
			internal CloseHandshakeType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			static IntPtr id_valueOf_Ljava_lang_String_;
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType;", "")]
			public static unsafe global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType? ValueOf (string? p0)
			{
				if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
					id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType;");
				// NewString makes a local Java String for the name, and finally deletes it whether
				// or not valueOf throws.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_p0);
					// The Java side rejects a name that matches no constant with an exception
					// rather than returning null. ValueOf("TWOWAY") refers to the same Java
					// constant as Twoway.
					global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType __ret = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
					return __ret;
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			static IntPtr id_values;
			[Register ("values", "()[Lcom/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType;", "")]
			public static unsafe global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType[] Values ()
			{
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType;");
				try {
					// GetArray turns the Java array into a managed array of wrappers, in the order
					// Java's values() returns the constants.
					return (global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType));
				} finally {
				}
			}

		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.mixpanel.android.java_websocket.drafts']/class[@name='Draft.HandshakeState']"
		[global::Android.Runtime.Register ("com/mixpanel/android/java_websocket/drafts/Draft$HandshakeState", DoNotGenerateAcw=true)]
		public sealed class HandshakeState : global::Java.Lang.Enum
		{
			/// <summary>
			/// HandshakeState follows the same pattern with two constants, MATCHED and NOT_MATCHED,
			/// each read through its own cached field ID.
			/// </summary>
			static IntPtr MATCHED_jfieldId;

			[Register ("MATCHED")]
			public static global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.HandshakeState Matched {
				get {
					if (MATCHED_jfieldId == IntPtr.Zero)
						MATCHED_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "MATCHED", "Lcom/mixpanel/android/java_websocket/drafts/Draft$HandshakeState;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, MATCHED_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.HandshakeState> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr NOT_MATCHED_jfieldId;

			[Register ("NOT_MATCHED")]
			public static global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.HandshakeState NotMatched {
				get {
					if (NOT_MATCHED_jfieldId == IntPtr.Zero)
						NOT_MATCHED_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NOT_MATCHED", "Lcom/mixpanel/android/java_websocket/drafts/Draft$HandshakeState;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, NOT_MATCHED_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.HandshakeState> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					// This is HandshakeState's own class handle, cached in its java_class_handle
					// and independent of Draft's and CloseHandshakeType's.
					return JNIEnv.FindClass ("com/mixpanel/android/java_websocket/drafts/Draft$HandshakeState", ref java_class_handle);
				}
			}
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (HandshakeState); }
			}

			/// <summary>
			/// Like CloseHandshakeType, this enum only wraps references that already exist in Java.
			/// </summary>
			internal HandshakeState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			static IntPtr id_valueOf_Ljava_lang_String_;
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/mixpanel/android/java_websocket/drafts/Draft$HandshakeState;", "")]
			public static unsafe global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.HandshakeState? ValueOf (string? p0)
			{
				if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
					id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/mixpanel/android/java_websocket/drafts/Draft$HandshakeState;");
				// The name's local reference is freed in finally, so a failed lookup does not leak
				// it.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_p0);
					// Matching follows Java's rules: the name must equal the constant's name
					// exactly, as in "NOT_MATCHED" for NotMatched.
					global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.HandshakeState __ret = global::Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.HandshakeState> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
					return __ret;
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			static IntPtr id_values;
			[Register ("values", "()[Lcom/mixpanel/android/java_websocket/drafts/Draft$HandshakeState;", "")]
			public static unsafe global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.HandshakeState[] Values ()
			{
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/mixpanel/android/java_websocket/drafts/Draft$HandshakeState;");
				try {
					// Each call invokes Java's values() and builds a fresh managed array, so
					// changing the returned array does not affect later calls.
					return (global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.HandshakeState[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.HandshakeState));
				} finally {
				}
			}

		}

	}
}
