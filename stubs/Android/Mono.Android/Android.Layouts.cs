// Stands in for Mono.Android's layout inflation (Android is not on this machine): no view tree is built, but a view found by id gets the layout params its parent in the app's layout file (Resources/layout/NAME.xml next to the app) would give it, and a text view the text the file gives it.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Views
{
    internal static class LayoutFiles
    {
        private static readonly XNamespace _Android = "http://schemas.android.com/apk/res/android";
        private static readonly ConcurrentDictionary<string, Type> _Types = new ConcurrentDictionary<string, Type>();

        /// <summary>The layout params of the view with this id in this layout, or null when the layout or view is not found.</summary>
        public static ViewGroup.LayoutParams ParamsFor(int layoutId, int viewId)
        {
            var parent = ElementFor(layoutId, viewId)?.Parent;
            var paramsType = parent == null ? null : ParamsTypeOf(_Types.GetOrAdd(parent.Name.LocalName, FindType));
            return paramsType == null ? null : (ViewGroup.LayoutParams)Activator.CreateInstance(paramsType, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }

        /// <summary>The literal android:text of the view with this id in this layout, or null.</summary>
        public static string TextFor(int layoutId, int viewId)
        {
            return (string)ElementFor(layoutId, viewId)?.Attribute(_Android + "text");
        }

        private static XElement ElementFor(int layoutId, int viewId)
        {
            var designer = Android.App.Application.Context?.GetType().Assembly.GetCustomAttribute<ResourceDesignerAttribute>();
            var resource = designer == null ? null : Android.App.Application.Context.GetType().Assembly.GetType(designer.FullName);
            var layout = NameOf(resource, "Layout", layoutId);
            var id = NameOf(resource, "Id", viewId);
            var path = Path.Combine(AppContext.BaseDirectory, "Resources", "layout", layout + ".xml");
            if (layout == null || id == null || !File.Exists(path))
            {
                return null;
            }
            return XDocument.Load(path).Descendants().FirstOrDefault(e => (string)e.Attribute(_Android + "id") == "@+id/" + id);
        }

        private static string NameOf(Type resource, string kind, int value)
        {
            return resource?.GetNestedType(kind)?.GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == value)?.Name;
        }

        /// <summary>A layout tag names a view class: in full (androidx.percentlayout.widget.PercentRelativeLayout), or by its Android.Widget / Android.Views name.</summary>
        private static Type FindType(string tag)
        {
            var names = tag.Contains('.') ? new[] { tag } : new[] { "Android.Widget." + tag, "Android.Views." + tag };
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => names.Any(n => string.Equals(t.FullName, n, StringComparison.OrdinalIgnoreCase)));
        }

        private static Type ParamsTypeOf(Type viewGroup)
        {
            for (var t = viewGroup; t != null; t = t.BaseType)
            {
                var nested = t.GetNestedType("LayoutParams");
                if (nested != null)
                {
                    return nested;
                }
            }
            return null;
        }
    }
}
