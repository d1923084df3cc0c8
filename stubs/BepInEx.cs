// Stand-in for the BepInEx loader (namespaces BepInEx, BepInEx.Configuration, BepInEx.Logging):
// the plugin attribute, the plugin base class with its config file and log source. Reads only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }

        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    public static class Paths
    {
        private static string s_configPath;

        public static string ConfigPath
        {
            get => s_configPath ?? Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
            set => s_configPath = value;
        }
    }

    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"));
            Logger = new ManualLogSource(info.Name);
        }

        public ConfigFile Config { get; }
        protected ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Configuration
{
    public sealed class ConfigFile
    {
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

        /// <summary>Reads the file's "key = value" lines by [section]; a missing file means every default.</summary>
        public ConfigFile(string configPath)
        {
            if (!File.Exists(configPath)) return;
            string section = "";
            foreach (string raw in File.ReadAllLines(configPath))
            {
                string line = raw.Trim();
                int split = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2).Trim();
                else if (split > 0 && !line.StartsWith("#")) m_values[section + "\n" + line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
            }
        }

        /// <summary>
        /// Ignores the description and never writes; BepInEx's Bind also registers the entry and
        /// saves the file, creating it with its defaults when it is missing.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            new ConfigEntry<T>(m_values.TryGetValue(section + "\n" + key, out string text)
                ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture) : defaultValue);
    }

    public sealed class ConfigEntry<T>
    {
        internal ConfigEntry(T value) => Value = value;

        /// <summary>
        /// Read-only here; in BepInEx the Value setter stores a new value and raises
        /// SettingChanged.
        /// </summary>
        public T Value { get; }
    }
}

namespace BepInEx.Logging
{
    public sealed class ManualLogSource
    {
        public ManualLogSource(string sourceName) => SourceName = sourceName;

        public string SourceName { get; }

        public void LogInfo(object data) => Console.WriteLine($"[Info   :{SourceName}] {data}");
    }
}
