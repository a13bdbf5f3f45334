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

	}
}
#pragma warning restore 1591
