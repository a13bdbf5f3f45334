using Com.Mixpanel.Android.Java_websocket.Framing;
using Android.Runtime;
using System;

namespace Com.Mixpanel.Android.Java_websocket.Framing {
	/// <summary>
	/// <para>The CloseFrame Represents the close code and an additional close message of an received Playload that a performed by the endpoint.</para>
	/// </summary>
	/// <java-name>com/mixpanel/android/java_websocket/framing/CloseFrame</java-name>
	[Register ("com/mixpanel/android/java_websocket/framing/CloseFrame", "", "Com.Mixpanel.Android.Java_websocket.Framing.ICloseFrameInvoker")]
	public interface ICloseFrame : global::Com.Mixpanel.Android.Java_websocket.Framing.IFramedata {
		/// <summary>
		/// <para>Returns the close code as a Number</para>
		/// </summary>
		/// <java-name>getCloseCode</java-name>
		int CloseCode {
			// The handler name ties the Java getter to the invoker class used when Java supplies
			// the object.
			[Register ("getCloseCode", "()I", "GetGetCloseCodeHandler:Com.Mixpanel.Android.Java_websocket.Framing.ICloseFrameInvoker, MixpanelDroid")]
			get;
		}

		/// <summary>
		/// <para>Returns a representation of the close information in a human readable text</para>
		/// </summary>
		/// <java-name>getMessage</java-name>
		string Message {
			// Java may return null here; the binding passes it through as a null string.
			[Register ("getMessage", "()Ljava/lang/String;", "GetGetMessageHandler:Com.Mixpanel.Android.Java_websocket.Framing.ICloseFrameInvoker, MixpanelDroid")]
			get;
		}

	}
}
