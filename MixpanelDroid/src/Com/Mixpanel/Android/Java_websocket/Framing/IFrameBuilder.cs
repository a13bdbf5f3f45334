using Com.Mixpanel.Android.Java_websocket.Framing;
using Android.Runtime;
using Java.Nio;

namespace Com.Mixpanel.Android.Java_websocket.Framing {
	/// <java-name>com/mixpanel/android/java_websocket/framing/FrameBuilder</java-name>
	[Register ("com/mixpanel/android/java_websocket/framing/FrameBuilder", "", "Com.Mixpanel.Android.Java_websocket.Framing.IFrameBuilderInvoker")]
	public interface IFrameBuilder : global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata {
		/// <java-name>setFin</java-name>
		[Register ("setFin", "(Z)V", "GetSetFin_ZHandler:Com.Mixpanel.Android.Java_websocket.Framing.IFrameBuilderInvoker, MixpanelDroid")]
		void SetFin (bool p0);

		/// <java-name>setOptcode</java-name>
		[Register ("setOptcode", "(Lcom/mixpanel/android/java_websocket/framing/Framedata$Opcode;)V", "GetSetOptcode_Lcom_mixpanel_android_java_websocket_framing_Framedata_Opcode_Handler:Com.Mixpanel.Android.Java_websocket.Framing.IFrameBuilderInvoker, MixpanelDroid")]
		void SetOptcode (global::Com.Mixpanel.Android.Java_websocket.Framing.FramedataOpcode p0);

		/// <java-name>setPayload</java-name>
		[Register ("setPayload", "(Ljava/nio/ByteBuffer;)V", "GetSetPayload_Ljava_nio_ByteBuffer_Handler:Com.Mixpanel.Android.Java_websocket.Framing.IFrameBuilderInvoker, MixpanelDroid")]
		void SetPayload (global::Java.Nio.ByteBuffer p0);

		/// <java-name>setTransferemasked</java-name>
		[Register ("setTransferemasked", "(Z)V", "GetSetTransferemasked_ZHandler:Com.Mixpanel.Android.Java_websocket.Framing.IFrameBuilderInvoker, MixpanelDroid")]
		void SetTransferemasked (bool p0);
	}
}
