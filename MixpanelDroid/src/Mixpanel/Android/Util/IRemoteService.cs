using Mixpanel.Android.Util;
using Android.Runtime;
using Android.Content;
using System;
using Javax.Net.Ssl;

namespace Mixpanel.Android.Util {
	/// <java-name>com/mixpanel/android/util/RemoteService</java-name>
	[Register ("com/mixpanel/android/util/RemoteService", "", "Mixpanel.Android.Util.IRemoteServiceInvoker")]
	public interface IRemoteService : global::Android.Runtime.IJavaObject {
		/// <java-name>isOnline</java-name>
		[Register ("isOnline", "(Landroid/content/Context;)Z", "GetIsOnline_Landroid_content_Context_Handler:Mixpanel.Android.Util.IRemoteServiceInvoker, MixpanelDroid")]
		bool IsOnline (global::Android.Content.Context p0);

		/// <java-name>performRequest</java-name>
		[Register ("performRequest", "(Ljava/lang/String;Ljava/util/Map;Ljavax/net/ssl/SSLSocketFactory;)[B", "GetPerformRequest_Ljava_lang_String_Ljava_util_Map_Ljavax_net_ssl_SSLSocketFactory_Handler:Mixpanel.Android.Util.IRemoteServiceInvoker, MixpanelDroid")]
		byte[] PerformRequest (string p0, global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object> p1, global::Javax.Net.Ssl.SSLSocketFactory p2);

	}
}
