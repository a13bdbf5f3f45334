using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Renvevik.App.Core.Views
{
    public class LottieAnimationView : View
    {
        // adds ability to provide the animation name from an embedded resource;  Can be offset by their namespace (e.g. "resources/renvevik.json").
        public void SetAnimationFromEmbeddedResource(string resourceName, Assembly assembly = null)
        {
            if (assembly == null)
                assembly = Application.Current.GetType().Assembly;
            Animation = $"resource://{resourceName}?assembly={Uri.EscapeUriString(assembly.FullName)}";
        }

        public Stream GetEmbeddedAnimation()
        {
            if (Animation != null && Animation.ToLower().StartsWith("resource://"))
            {
                Assembly assembly = null;
                string name = null;

                if (Animation.StartsWith("resource://", StringComparison.OrdinalIgnoreCase))
                {
                    var url = new Uri(Animation);
                    // Splits the text after the scheme on '?', so the first part is the resource
                    // name and any second part is the query.
                    var spl = url.OriginalString.Substring("resource://".Length).Split('?');
                    name = spl.First();
                    if (spl.Length > 1)
                    {
                        string asm;
                        // Assumes the query begins exactly with "?assembly=", which is the form
                        // SetAnimationFromEmbeddedResource writes.
                        asm = Uri.UnescapeDataString(url.Query.Substring("?assembly=".Length));
                        var an = new AssemblyName(asm);
                        assembly = Assembly.Load(an);
                    }

                    if (assembly == null)
                    {
                        // With no assembly in the query, GetCallingAssembly is invoked through
                        // reflection.
                        var m = typeof(Assembly).GetTypeInfo().GetDeclaredMethod("GetCallingAssembly");
                        assembly = (Assembly)m.Invoke(null, Array.Empty<object>());
                    }
                }

                if (assembly == null)
                {
                    assembly = Application.Current.GetType().Assembly;
                }

                // An empty name after the scheme makes the whole Animation string serve as the
                // name.
                if( string.IsNullOrEmpty(name))
                {
                    name = Animation;
                }

                // Resources are looked up under the assembly's simple name plus a dot, so
                // "anim.json" in assembly X becomes "X.anim.json".
                var resourcePath = assembly.GetName().Name + "." + name;
                var stream = assembly.GetManifestResourceStream(resourcePath);
                if (stream == null)
                {
                    return null;
                }

                return stream;
            }

            return null;
        }

        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create( nameof(Animation), typeof(string), typeof(LottieAnimationView), null,
                BindingMode.OneWay);
        public string Animation
        {
            get { return (string)GetValue(AnimationProperty); }
            set { SetValue(AnimationProperty, value); }
        }
        
        public static readonly BindableProperty RepeatProperty =
            BindableProperty.Create( nameof(Repeat), typeof(bool), typeof(LottieAnimationView), false,
                BindingMode.OneWay);
        public bool Repeat
        {
            get { return (bool)GetValue(RepeatProperty); }
            set { SetValue(RepeatProperty, value); }
        }
        
        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create( nameof(AutoPlay), typeof(bool), typeof(LottieAnimationView), true,
                BindingMode.OneWay);
        public bool AutoPlay
        {
            get { return (bool)GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }
    }
}
