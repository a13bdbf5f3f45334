#pragma warning disable 1591

namespace Renvevik.App.Droid {
	
	
	/// <summary>
	///  Auto-generated class containing resource globals. 
	///  </summary>
	public partial class Resource {
		public partial class Style {
			static Style() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Style() {}
		}
	}
}
#pragma warning restore 1591
