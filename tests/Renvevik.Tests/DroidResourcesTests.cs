/*
 * Checks the Android project's resources against the code that names them, reading files from disk
 * and building nothing. The project folder is found once, by walking up from the test output
 * folder. One test collects every Resource.Type.Name in the project's C# sources and looks each up
 * among values elements, layout and menu ids, or resource files. The other test parses every
 * non-PNG resource file, and the manifest, as XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Renvevik.Tests
{
    /// <summary>
    /// Checks Renvevik.App.Droid's Android resources (Resources/ and AndroidManifest.xml) against the resource
    /// names its code uses.
    /// </summary>
    public class DroidResourcesTests
    {
        /// <summary>
        /// Resolved once for the class. If no ancestor holds the project, the throw surfaces as a
        /// type initialization failure, and every test here fails.
        /// </summary>
        private static readonly string _Droid = FindDroid();
        private static readonly string _Resources = Path.Combine(_Droid, "Resources");

        private static string FindDroid()
        {
            // Climbs from the output folder through each parent to the root, and the first
            // ancestor with the project as a child wins.
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var droid = Path.Combine(dir.FullName, "Renvevik.App.Droid");
                if (Directory.Exists(droid))
                {
                    return droid;
                }
            }
            throw new DirectoryNotFoundException("No folder above the test output holds Renvevik.App.Droid.");
        }

        private static IEnumerable<string> XmlIn(string folder)
        {
            var path = Path.Combine(_Resources, folder);
            // A missing folder gives no files rather than an error, so a project without a menu
            // folder just adds no ids from one.
            return Directory.Exists(path) ? Directory.GetFiles(path, "*.xml") : Array.Empty<string>();
        }

        /// <summary>
        /// Each match becomes a (Type, Name) pair, so Resource.Layout.main gives ("Layout",
        /// "main"). The lookbehind drops Android.Resource references, and Distinct keeps one pair
        /// per name however often it appears.
        /// </summary>
        [Fact]
        public void EveryResourceTheCodeNamesExists()
        {
            // Android.Resource.* are the framework's own; the generated designer pieces are not the code.
            var used = Directory.GetFiles(Path.Combine(_Droid, "src"), "*.cs", SearchOption.AllDirectories)
                .Where(f => !Regex.IsMatch(Path.GetFileName(f), @"^Resource.*\.designer\.cs$", RegexOptions.IgnoreCase))
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"(?<!Android\.)\bResource\.(\w+)\.(\w+)"))
                .Select(m => (Type: m.Groups[1].Value, Name: m.Groups[2].Value))
                .Distinct();
            var values = XmlIn("values").SelectMany(f => XDocument.Load(f).Root.Elements()).ToList();
            // Only declarations written as @+id/name count. A plain @id/name reference adds no id.
            var ids = XmlIn("layout").Concat(XmlIn("menu"))
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"@\+id/(\w+)"))
                .Select(m => m.Groups[1].Value)
                .ToHashSet();

            var missing = used.Where(u => !Exists(u.Type, u.Name, values, ids)).Select(u => $"Resource.{u.Type}.{u.Name}");

            Assert.Empty(missing);
        }

        private static bool Exists(string type, string name, List<XElement> values, HashSet<string> ids)
        {
            // kind, the lower-cased type, is used for folder and element names, while the switch
            // compares the type as code writes it, e.g. "Layout".
            var kind = type.ToLowerInvariant();
            switch (type)
            {
                case "Id":
                    return ids.Contains(name);
                // The match is on the file name with any extension, so Resource.Drawable.icon is
                // satisfied by icon.png or icon.xml in drawable or any drawable-* folder.
                case "Layout":
                case "Menu":
                case "Drawable":
                case "Mipmap":
                case "Xml":
                    // Qualified folders (drawable-hdpi, mipmap-xxhdpi...) count too.
                    return Directory.GetDirectories(_Resources, kind + "*").Any(d => Directory.GetFiles(d, name + ".*").Length > 0);
                case "Styleable":
                    // CustomFonts names the styleable, CustomFonts_typeface one of its attributes.
                    return values.Where(e => e.Name.LocalName == "declare-styleable").Any(s =>
                        (string)s.Attribute("name") == name
                        || s.Elements("attr").Any(a => $"{(string)s.Attribute("name")}_{(string)a.Attribute("name")}" == name));
                // An element without a name attribute yields null, which never equals a name.
                default:
                    // string, color, style, dimen, array (string-array, integer-array), or <item type="...">;
                    // style names like Theme.Transparent become Theme_Transparent in code.
                    return values.Any(e =>
                        (e.Name.LocalName == kind || e.Name.LocalName.EndsWith("-" + kind) || (string)e.Attribute("type") == kind)
                        && ((string)e.Attribute("name"))?.Replace('.', '_') == name);
            }
        }

        /// <summary>
        /// Every parse failure is collected with its file and message before the assert, so one run
        /// lists all broken files. A missing manifest lands there too, since Load throws for it.
        /// </summary>
        [Fact]
        public void ManifestAndResourceFilesAreWellFormedXml()
        {
            // Bitmaps (the 1x1 PNG placeholders) are the only files that are not XML.
            var files = Directory.GetFiles(_Resources, "*", SearchOption.AllDirectories)
                .Where(f => !f.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                .Append(Path.Combine(_Droid, "AndroidManifest.xml"));
            var broken = new List<string>();
            foreach (var file in files)
            {
                try
                {
                    XDocument.Load(file);
                }
                catch (Exception ex)
                {
                    broken.Add($"{file}: {ex.Message}");
                }
            }

            Assert.Empty(broken);
        }
    }
}
