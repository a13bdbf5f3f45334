/*
 * Lets managed code call a Java Draft object that has no managed subclass of its own, by
 * forwarding each abstract member to the Java method of the same name. Every member follows one
 * pattern. It resolves a JNI method ID against Draft.class_ref on first use and caches it in a
 * static field. It then packs any arguments, calls through JNIEnv on this object's handle, and
 * wraps the returned local reference as a managed object or list. No state is kept besides those
 * cached method IDs, so members may be called in any order.
 */
using System;
using Android.Runtime;
using Com.Mixpanel.Android.Java_websocket.Framing;
using Java.Nio;

namespace Com.Mixpanel.Android.Java_websocket.Drafts {

	/// <summary>
	/// DoNotGenerateAcw means no Java counterpart is produced for this type, so it can only wrap
	/// instances that already exist on the Java side.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute("com/mixpanel/android/java_websocket/drafts/Draft", DoNotGenerateAcw=true)]
	internal class DraftInvoker : Draft {

		/// <summary>
		/// Each ID is zero until its member's first call. It is then filled once and reused for
		/// every later call on any instance.
		/// </summary>
		static IntPtr id_copyInstance;
		static IntPtr id_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_;
		static IntPtr id_createFrames_Ljava_lang_String_Z;
		static IntPtr id_createFrames_Ljava_nio_ByteBuffer_Z;
		static IntPtr id_getCloseHandshakeType;
		static IntPtr id_reset;
		static IntPtr id_translateFrame_Ljava_nio_ByteBuffer_;

		/// <summary>
		/// Adopts an existing Java reference, and transfer says whether the wrapper takes ownership
		/// of it or copies it.
		/// </summary>
		public DraftInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Reports this invoker as the threshold type that the binding base consults when deciding
		/// how to dispatch into Java.
		/// </summary>
		protected override Type ThresholdType => typeof (DraftInvoker);

		[global::Android.Runtime.RegisterAttribute ("copyInstance", "()Lcom/mixpanel/android/java_websocket/drafts/Draft;", "GetCopyInstanceHandler")]
		public override unsafe Draft CopyInstance ()
		{
			// The ID comes from the base Draft class, yet CallObjectMethod dispatches virtually,
			// so the Java subclass's own override still runs.
			if (id_copyInstance == IntPtr.Zero)
				id_copyInstance = JNIEnv.GetMethodID (Draft.class_ref, "copyInstance", "()Lcom/mixpanel/android/java_websocket/drafts/Draft;");
			// TransferLocalRef hands the returned local reference to the wrapper, which releases
			// it, so none are left to build up in the JNI local table.
			return Java.Lang.Object.GetObject<Draft> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_copyInstance), JniHandleOwnership.TransferLocalRef);
		}

		[global::Android.Runtime.RegisterAttribute ("createBinaryFrame", "(Lcom/mixpanel/android/java_websocket/framing/Framedata;)Ljava/nio/ByteBuffer;", "GetCreateBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_Handler")]
		public override unsafe global::Java.Nio.ByteBuffer CreateBinaryFrame (global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata p0)
		{
			if (id_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_ == IntPtr.Zero)
				id_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_ = JNIEnv.GetMethodID (Draft.class_ref, "createBinaryFrame", "(Lcom/mixpanel/android/java_websocket/framing/Framedata;)Ljava/nio/ByteBuffer;");
			// The JValue arguments live on the stack and need no freeing after the call.
			var __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			var __rm = Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_createBinaryFrame_Lcom_mixpanel_android_java_websocket_framing_Framedata_, __args), JniHandleOwnership.TransferLocalRef);
			// Keeps the managed wrapper of p0 reachable until Java returns, so its handle cannot
			// be collected while the call still uses it.
			GC.KeepAlive (p0);
			return __rm;
		}

		[global::Android.Runtime.RegisterAttribute ("createFrames", "(Ljava/lang/String;Z)Ljava/util/List;", "GetCreateFrames_Ljava_lang_String_ZHandler")]
		public override unsafe global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> CreateFrames (string p0, bool p1)
		{
			if (id_createFrames_Ljava_lang_String_Z == IntPtr.Zero)
				id_createFrames_Ljava_lang_String_Z = JNIEnv.GetMethodID (Draft.class_ref, "createFrames", "(Ljava/lang/String;Z)Ljava/util/List;");
			// The managed string is turned into a new Java string local reference, which this
			// method owns and must release itself.
			var native_p0 = JNIEnv.NewString (p0);
			try {
				var __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				// The Java List comes back wrapped as an IList of Framedata, and the list owns the
				// returned reference.
				var __rm = global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_createFrames_Ljava_lang_String_Z, __args), JniHandleOwnership.TransferLocalRef);
				return __rm;
			} finally {
				// Runs even when the Java call throws, so the string's local reference is freed on
				// every path.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("createFrames", "(Ljava/nio/ByteBuffer;Z)Ljava/util/List;", "GetCreateFrames_Ljava_nio_ByteBuffer_ZHandler")]
		public override unsafe global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> CreateFrames (global::Java.Nio.ByteBuffer p0, bool p1)
		{
			if (id_createFrames_Ljava_nio_ByteBuffer_Z == IntPtr.Zero)
				id_createFrames_Ljava_nio_ByteBuffer_Z = JNIEnv.GetMethodID (Draft.class_ref, "createFrames", "(Ljava/nio/ByteBuffer;Z)Ljava/util/List;");
			var __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			var __rm = global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_createFrames_Ljava_nio_ByteBuffer_Z, __args), JniHandleOwnership.TransferLocalRef);
			// Only the buffer needs keeping alive, because the bool is passed by value.
			GC.KeepAlive (p0);
			return __rm;
		}

		[global::Android.Runtime.RegisterAttribute ("getCloseHandshakeType", "()Lcom/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType;", "GetGetCloseHandshakeTypeHandler")]
		public override unsafe global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType GetCloseHandshakeType ()
		{
			if (id_getCloseHandshakeType == IntPtr.Zero)
				id_getCloseHandshakeType = JNIEnv.GetMethodID (Draft.class_ref, "getCloseHandshakeType", "()Lcom/mixpanel/android/java_websocket/drafts/Draft$CloseHandshakeType;");
			return Java.Lang.Object.GetObject<global::Com.Mixpanel.Android.Java_websocket.Drafts.Draft.CloseHandshakeType> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getCloseHandshakeType), JniHandleOwnership.TransferLocalRef);
		}

		[global::Android.Runtime.RegisterAttribute ("reset", "()V", "GetResetHandler")]
		public override unsafe void Reset ()
		{
			if (id_reset == IntPtr.Zero)
				id_reset = JNIEnv.GetMethodID (Draft.class_ref, "reset", "()V");
			// Has no result, so nothing is wrapped and no reference needs releasing.
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_reset);
		}

		[global::Android.Runtime.RegisterAttribute ("translateFrame", "(Ljava/nio/ByteBuffer;)Ljava/util/List;", "GetTranslateFrame_Ljava_nio_ByteBuffer_Handler")]
		public override unsafe global::System.Collections.Generic.IList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata> TranslateFrame (global::Java.Nio.ByteBuffer p0)
		{
			if (id_translateFrame_Ljava_nio_ByteBuffer_ == IntPtr.Zero)
				id_translateFrame_Ljava_nio_ByteBuffer_ = JNIEnv.GetMethodID (Draft.class_ref, "translateFrame", "(Ljava/nio/ByteBuffer;)Ljava/util/List;");
			var __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			var __rm = global::Android.Runtime.JavaList<global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_translateFrame_Ljava_nio_ByteBuffer_, __args), JniHandleOwnership.TransferLocalRef);
			// Like the other buffer overloads, this holds p0 alive across the call and returns the
			// wrapped list of frames.
			GC.KeepAlive (p0);
			return __rm;
		}

	}
}
