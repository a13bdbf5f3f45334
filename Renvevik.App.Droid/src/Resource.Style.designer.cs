#pragma warning disable 1591

namespace Renvevik.App.Droid {
	
	
	/// <summary>
	///  Auto-generated class containing resource globals. 
	///  </summary>
	public partial class Resource {
		public partial class Style {
			
			// aapt resource value: 2131755008
			public const int DialogAnimation = 2131755008;
			
			// aapt resource value: 2131755009
			public const int FadeInAnimationStyle_StaticTitle = 2131755009;
			
			static Style() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Style() {}
		}
	}
}
#pragma warning restore 1591
