// Stand-in for Xamarin.Android's Android.Content (+ PM, Res): contexts, intents, shared preferences
// kept in the device's data folder, the package manager reading the manifest, resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Net;

namespace Android.Content
{
    public abstract class Context
    {
        public const string ConnectivityService = "connectivity";

        public Resources Resources { get { return Resources.Instance; } }
        public AssetManager Assets { get { return new AssetManager(); } }
        public PackageManager PackageManager { get { return new PackageManager(); } }
        /// <summary>
        /// The package name is read from the manifest file under Device.BaseDir on each call, not
        /// from an installed package as on Android.
        /// </summary>
        public string PackageName { get { return PackageManager.Manifest.Root.Attribute("package").Value; } }
        public Context ApplicationContext { get { return Device.Application; } }
        public ContentResolver ContentResolver { get { return new ContentResolver(); } }

        public object GetSystemService(string name)
        {
            // Only the connectivity name gives a service here; every other name gives null, while
            // Android returns a manager for each of its many service names.
            return name == ConnectivityService ? new ConnectivityManager() : null;
        }

        public virtual void StartActivity(Intent intent)
        {
            Device.StartActivity(this, intent);
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            // The mode is ignored, and each call loads a new object from the file, whereas Android
            // hands back one shared instance per name, so here two calls don't see each other's
            // edits until one of them commits.
            return new SharedPreferences(Path.Combine(Device.DataDir, "shared_prefs", name + ".xml"));
        }
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    public class ContentResolver
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ClearTop = 0x4000000,
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        public Intent(string action, Android.Net.Uri uri = null)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>
        /// The context argument is ignored; only the component type is kept, and Action stays null.
        /// </summary>
        public Intent(Context context, Type type)
        {
            ComponentType = type;
        }

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public Type ComponentType { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent PutExtra(string name, object value) { Extras[name] = value; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
        }

        public override string ToString()
        {
            var parts = new List<string> { Action.Substring(Action.LastIndexOf('.') + 1) };
            if (Data != null) parts.Add(Data.ToString());
            if (Type != null) parts.Add("type=" + Type);
            foreach (var extra in Extras)
            {
                var value = extra.Value is string[] list ? string.Join(",", list) : extra.Value?.ToString();
                parts.Add(extra.Key.Substring(extra.Key.LastIndexOf('.') + 1).ToLowerInvariant() + "=" + (extra.Value is Intent ? "(" + value + ")" : value));
            }
            return string.Join(" ", parts);
        }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        float GetFloat(string key, float defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        bool Commit();
        void Apply();
    }

    /// <summary>Key/value pairs in an XML file, written on Commit or Apply.</summary>
    internal class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        private readonly string file;
        private readonly Dictionary<string, string> values;

        public SharedPreferences(string file)
        {
            this.file = file;
            values = File.Exists(file)
                ? XElement.Load(file).Elements().ToDictionary(e => (string)e.Attribute("name"), e => e.Value)
                : new Dictionary<string, string>();
        }

        private T Get<T>(string key, T defValue, Func<string, T> parse)
        {
            return values.TryGetValue(key, out var value) ? parse(value) : defValue;
        }

        public string GetString(string key, string defValue) { return Get(key, defValue, v => v); }
        public int GetInt(string key, int defValue) { return Get(key, defValue, v => int.Parse(v, CultureInfo.InvariantCulture)); }
        public float GetFloat(string key, float defValue) { return Get(key, defValue, v => float.Parse(v, CultureInfo.InvariantCulture)); }
        public bool GetBoolean(string key, bool defValue) { return Get(key, defValue, bool.Parse); }
        public ISharedPreferencesEditor Edit() { return this; }

        private ISharedPreferencesEditor Put(string key, IFormattable value) { values[key] = value.ToString(null, CultureInfo.InvariantCulture); return this; }
        public ISharedPreferencesEditor PutString(string key, string value) { values[key] = value; return this; }
        public ISharedPreferencesEditor PutInt(string key, int value) { return Put(key, value); }
        public ISharedPreferencesEditor PutFloat(string key, float value) { return Put(key, value); }
        public ISharedPreferencesEditor PutBoolean(string key, bool value) { values[key] = value.ToString(); return this; }

        public bool Commit()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            new XElement("map", values.Select(v => new XElement("entry", new XAttribute("name", v.Key), v.Value))).Save(file);
            return true;
        }

        /// <summary>
        /// Apply writes the file synchronously here; Android applies in memory and writes to disk
        /// in the background.
        /// </summary>
        public void Apply() { Commit(); }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        Landscape = 0,
    }

    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public class PackageInfo
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }

    public class ApplicationInfo
    {
        public string Label { get; set; }
    }

    /// <summary>Reads package, versionName and the application label from the manifest.</summary>
    public class PackageManager
    {
        private static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        private static XDocument manifest;

        internal static XDocument Manifest
        {
            get { return manifest ?? (manifest = XDocument.Load(Path.Combine(Device.BaseDir, "Properties", "AndroidManifest.xml"))); }
        }

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var root = Manifest.Root;
            // The package name and flags are ignored: any name gives this app's manifest values,
            // where Android throws NameNotFoundException for a package that is not installed.
            return new PackageInfo { PackageName = (string)root.Attribute("package"), VersionName = (string)root.Attribute(android + "versionName") };
        }

        public ApplicationInfo GetApplicationInfo(string packageName, int flags)
        {
            return new ApplicationInfo { Label = (string)Manifest.Root.Element("application").Attribute(android + "label") };
        }

        public string GetApplicationLabel(ApplicationInfo info)
        {
            return Resources.Instance.Resolve(info.Label);
        }
    }
}

namespace Android.Content.Res
{
    public class DisplayMetrics
    {
        public float Density { get { return Device.Density; } }
        public int WidthPixels { get { return Device.ScreenWidth; } }
        public int HeightPixels { get { return Device.ScreenHeight; } }
    }

    public class Locale
    {
        /// <summary>
        /// Always "en" in this stub, unlike Android, which reports the device's current language.
        /// </summary>
        public string Language { get { return "en"; } }
    }

    public class Configuration
    {
        public Locale Locale { get; } = new Locale();
    }

    public class AssetManager
    {
        public string PathOf(string name)
        {
            var path = Path.Combine(Device.BaseDir, "Assets", name);
            return File.Exists(path) ? path : throw new FileNotFoundException("asset not found: " + name);
        }
    }

    /// <summary>Strings from Resources/values/*.xml, ids from the app's Resource class, drawables decoded.</summary>
    public class Resources
    {
        internal static Resources Instance = new Resources();
        private Dictionary<string, string> strings;
        // Like the host's drawable cache: every drawable of one resource shares one bitmap.
        private readonly Dictionary<int, Android.Graphics.Bitmap> drawables = new Dictionary<int, Android.Graphics.Bitmap>();

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        public string GetString(int id)
        {
            var name = Device.ResourceName(id);
            if (name == null || name.Item1 != "string")
                throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
            if (strings == null)
                strings = Directory.GetFiles(Path.Combine(Device.BaseDir, "Resources", "values"), "*.xml")
                    .SelectMany(f => XElement.Load(f).Elements("string")).ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
            return strings[name.Item2];
        }

        public string GetText(int id)
        {
            return GetString(id);
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            // The package argument is ignored; only the app's own Resource class and its nested
            // type for defType are searched, and an unknown name gives 0.
            return Device.ResourceId(defType, name);
        }

        public Drawable GetDrawable(int id)
        {
            if (!drawables.ContainsKey(id)) drawables[id] = Android.Graphics.BitmapFactory.DecodeResource(this, id);
            return new BitmapDrawable(drawables[id]);
        }

        /// <summary>"@string/name" gives that string; other text is returned as it is.</summary>
        internal string Resolve(string text)
        {
            return text != null && text.StartsWith("@string/") ? GetString(Device.ResourceId("string", text.Substring(8))) : text;
        }
    }
}
