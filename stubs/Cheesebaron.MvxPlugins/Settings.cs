// Stands in for Cheesebaron.MvxPlugins.Settings (not served here): the key/value settings the app's Common/Settings reads and writes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cheesebaron.MvxPlugins.Settings
{
    /// <summary>
    /// Unlike the plugin, which keeps values in each platform's own preferences store, this stub
    /// keeps them in a JSON file, so they survive only as long as that file does.
    /// </summary>
    public interface ISettings
    {
        T GetValue<T>(string key, T defaultValue = default, bool roaming = false);

        bool AddOrUpdateValue<T>(string key, T value, bool roaming = false);

        bool DeleteValue(string key, bool roaming = false);
    }

    /// <summary>
    /// Keeps the values in &lt;APP_DATA_DIR&gt;/settings.json, read when constructed and rewritten
    /// on every change. roaming is ignored.
    /// </summary>
    public class SettingsStandIn : ISettings
    {
        private readonly object _Gate = new object();
        private readonly string _FilePath;
        private readonly Dictionary<string, JToken> _Values;

        public SettingsStandIn()
        {
            var dataDir = Environment.GetEnvironmentVariable("APP_DATA_DIR");
            if (string.IsNullOrEmpty(dataDir))
            {
                dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RenvevikApp");
            }
            _FilePath = Path.Combine(dataDir, "settings.json");
            _Values = File.Exists(_FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(_FilePath))
                : new Dictionary<string, JToken>();
        }

        public T GetValue<T>(string key, T defaultValue = default, bool roaming = false)
        {
            lock (_Gate)
            {
                return _Values.TryGetValue(key, out var value) ? value.ToObject<T>() : defaultValue;
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value, bool roaming = false)
        {
            lock (_Gate)
            {
                _Values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                Save();
                return true;
            }
        }

        public bool DeleteValue(string key, bool roaming = false)
        {
            lock (_Gate)
            {
                var removed = _Values.Remove(key);
                Save();
                return removed;
            }
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_FilePath));
            File.WriteAllText(_FilePath, JsonConvert.SerializeObject(_Values, Formatting.Indented));
        }
    }
}

namespace Cheesebaron.MvxPlugins.Settings
{
    /// <summary>
    /// Registers the settings when the setup loads plugins.
    /// </summary>
    [MvvmCross.Plugin.MvxPlugin]
    public class Plugin : MvvmCross.Plugin.IMvxPlugin
    {
        public void Load()
        {
            MvvmCross.Mvx.IoCProvider.RegisterSingleton<ISettings>(new SettingsStandIn());
        }
    }
}
