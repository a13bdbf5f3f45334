#pragma warning disable 1591

[assembly: global::Android.Runtime.ResourceDesignerAttribute("Renvevik.App.Droid.Resource", IsApplication=true)]

namespace Renvevik.App.Droid
{
	
	
	/// <summary>
	/// Al objeto "Resource" se le asigna automáticamente el ID de un recurso.
	/// El objeto se implementa en el archivo "Platforms\Android\Resources\Resource.designer.cs" 
	/// durante una compilación.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.1.111")]
	public partial class Resource
	{
		
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public partial class Color
		{
			
			// aapt resource value: 2131034112
			public const int theme_colour_light_blue_regular_text = 2131034112;
			
			// aapt resource value: 2131034113
			public const int bottomBarItemColour = 2131034113;
			
			// aapt resource value: 2131034114
			public const int footer_pink = 2131034114;
			
			// aapt resource value: 2131034115
			public const int light_blue = 2131034115;
			
			// aapt resource value: 2131034116
			public const int secondaryColor = 2131034116;
		}

		public partial class String
		{
			
			// aapt resource value: 2131689472
			public const int InventoryCostPresenter_AllFreight = 2131689472;
			
			// aapt resource value: 2131689473
			public const int Hello = 2131689473;
			
			// aapt resource value: 2131689474
			public const int close = 2131689474;
		}

	}
}
#pragma warning restore 1591
