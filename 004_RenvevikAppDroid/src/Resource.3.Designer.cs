#pragma warning disable 1591

namespace Renvevik.App.Droid
{
	public partial class Resource
	{
		
		public partial class Drawable
		{
			
			// aapt resource value: 2131165184
			public const int notification_icon = 2131165184;
			
			// aapt resource value: 2131165185
			public const int notification_icon_lollipop = 2131165185;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
	}
}
#pragma warning restore 1591
