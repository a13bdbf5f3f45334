/*
 * Binds a Java websocket frame interface for .NET: the fin flag, opcode, payload buffer, masking
 * flag, and Append for merging another frame into this one. Each member's Register attribute gives
 * the Java method name, its JNI signature, and a handler in IFramedataInvoker used when Java calls
 * into a managed implementation.
 */
using Com.Mixpanel.Android.Java_websocket.Framing;
using Android.Runtime;
using Java.Nio;

namespace Com.Mixpanel.Android.Java_websocket.Framing {
	/// <java-name>com/mixpanel/android/java_websocket/framing/Framedata</java-name>
	[Register ("com/mixpanel/android/java_websocket/framing/Framedata", "", "Com.Mixpanel.Android.Java_websocket.Framing.IFramedataInvoker")]
	public interface IFramedata : global::Android.Runtime.IJavaObject {
		/// <java-name>isFin</java-name>
		bool IsFin {
			// The "()Z" signature takes no arguments and returns a Java boolean.
			[Register ("isFin", "()Z", "GetIsFinHandler:Com.Mixpanel.Android.Java_websocket.Framing.IFramedataInvoker, MixpanelDroid")]
			get;
		}

		/// <java-name>getOpcode</java-name>
		global::Com.Mixpanel.Android.Java_websocket.Framing.FramedataOpcode Opcode {
			// Returns the Java Framedata$Opcode enum, bound here as FramedataOpcode.
			[Register ("getOpcode", "()Lcom/mixpanel/android/java_websocket/framing/Framedata$Opcode;", "GetGetOpcodeHandler:Com.Mixpanel.Android.Java_websocket.Framing.IFramedataInvoker, MixpanelDroid")]
			get;
		}

		/// <java-name>getPayloadData</java-name>
		global::Java.Nio.ByteBuffer PayloadData {
			// The payload comes back as a Java java.nio.ByteBuffer object, not a managed byte
			// array.
			[Register ("getPayloadData", "()Ljava/nio/ByteBuffer;", "GetGetPayloadDataHandler:Com.Mixpanel.Android.Java_websocket.Framing.IFramedataInvoker, MixpanelDroid")]
			get;
		}

		/// <java-name>getTransfereMasked</java-name>
		bool TransfereMasked {
			// The Java getter name spells "Transfere", and the property keeps that spelling.
			[Register ("getTransfereMasked", "()Z", "GetGetTransfereMaskedHandler:Com.Mixpanel.Android.Java_websocket.Framing.IFramedataInvoker, MixpanelDroid")]
			get;
		}

		/// <java-name>append</java-name>
		[Register ("append", "(Lcom/mixpanel/android/java_websocket/framing/Framedata;)V", "GetAppend_Lcom_mixpanel_android_java_websocket_framing_Framedata_Handler:Com.Mixpanel.Android.Java_websocket.Framing.IFramedataInvoker, MixpanelDroid")]
		void Append (global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata p0);

	}
}
