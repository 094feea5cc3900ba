// Stand-in device: the installed app's package — its manifest (package, versionName) and
// Resources/values, as the head's build copies them beside its assembly (BribeRiaDroid/...), with the
// ids its generated Resource class gives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.StandIn
{
    public static class AppResources
    {
        static readonly Dictionary<int, (string kind, string name)> Ids = new Dictionary<int, (string, string)>();
        static readonly Dictionary<string, XElement> Values = new Dictionary<string, XElement>();
        static Assembly _loaded;
        static XElement _manifest;

        static string Root => Path.Combine(AppContext.BaseDirectory, Phone.AppAssembly.GetName().Name);

        static void Load()
        {
            var app = Phone.AppAssembly ?? throw new InvalidOperationException("No app is installed on the phone.");
            if (_loaded == app) return;
            lock (Ids)
            {
                Ids.Clear(); Values.Clear();
                var resource = app.GetTypes().First(t => t.Name == "Resource" && !t.IsNested);
                foreach (var kind in resource.GetNestedTypes())
                    foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        Ids[(int)f.GetValue(null)] = (kind.Name, f.Name);
                var values = Path.Combine(Root, "Resources", "values");
                if (Directory.Exists(values))
                    foreach (var file in Directory.GetFiles(values, "*.xml"))
                        foreach (var e in XDocument.Load(file).Root.Elements())
                            Values[e.Name.LocalName + "/" + (string)e.Attribute("name")] = e;
                var manifest = Path.Combine(Root, "Properties", "AndroidManifest.xml");
                _manifest = File.Exists(manifest) ? XDocument.Load(manifest).Root : new XElement("manifest");
                _loaded = app;
            }
        }

        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        public static string PackageName { get { Load(); return (string)_manifest.Attribute("package"); } }
        public static string VersionName { get { Load(); return (string)_manifest.Attribute(AndroidNs + "versionName"); } }
        public static int VersionCode { get { Load(); return (int?)_manifest.Attribute(AndroidNs + "versionCode") ?? 1; } }

        static XElement Find(int id, string kind, params string[] elements)
        {
            Load();
            if (!Ids.TryGetValue(id, out var res) || res.kind != kind)
                throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            foreach (var e in elements)
                if (Values.TryGetValue(e + "/" + res.name, out var found)) return found;
            throw new Android.Content.Res.Resources.NotFoundException(kind + "/" + res.name);
        }

        /// <summary>"kind/name" of a resource id, as the app's Resource class names it.</summary>
        public static string NameOf(int id)
        {
            Load();
            return Ids.TryGetValue(id, out var res) ? res.kind.ToLowerInvariant() + "/" + res.name : "#0x" + id.ToString("x");
        }

        internal static string GetString(int id) => Find(id, "String", "string").Value;
        internal static string GetColor(int id) => Find(id, "Color", "color").Value.Trim();
        internal static int[] GetIntArray(int id) =>
            Find(id, "Array", "integer-array", "array").Elements("item").Select(i => ResolveInt(i.Value.Trim())).ToArray();

        static int ResolveInt(string v)
        {
            if (v.StartsWith("@color/")) return Graphics.Color.ParseColor(((string)Values["color/" + v.Substring(7)]).Trim());
            if (v.StartsWith("#")) return Graphics.Color.ParseColor(v);
            return int.Parse(v);
        }
    }
}
