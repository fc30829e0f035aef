// Stand-in for Configgy: ConfigBuilder.Build registers the building plug-in's static [Configgable]
// fields under "menu path/setting name" and loads the user's values from the file <GUID>.cfg in
// BepInEx's config folder, one "key = value" a line. Set is how the host sets one by its key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using BepInEx;
using UnityEngine;

namespace Configgy
{
    public static class ConfiggyPlugin
    {
        public const string PluginGuid = "configgy";
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ConfiggableAttribute : Attribute
    {
        public string Path { get; }
        public string DisplayName { get; }

        public ConfiggableAttribute(string path = "", string displayName = null)
        {
            Path = path;
            DisplayName = displayName;
        }
    }

    public abstract class ConfigValueElement
    {
        internal abstract string Text { get; }
        internal abstract void Load(string text);
    }

    public class ConfigValueElement<T> : ConfigValueElement
    {
        public T Value { get; private set; }
        public ConfigValueElement(T defaultValue) => Value = defaultValue;
        internal override string Text => Convert.ToString(Value, CultureInfo.InvariantCulture);

        internal override void Load(string text) => Value = typeof(T).IsEnum
            ? (T)Enum.Parse(typeof(T), text)
            : (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
    }

    public class ConfigToggle : ConfigValueElement<bool>
    {
        public ConfigToggle(bool defaultValue) : base(defaultValue)
        {
        }
    }

    public class ConfigInputField<T> : ConfigValueElement<T>
    {
        public ConfigInputField(T defaultValue) : base(defaultValue)
        {
        }
    }

    public class ConfigKeybind : ConfigValueElement<KeyCode>
    {
        public ConfigKeybind(KeyCode defaultValue) : base(defaultValue)
        {
        }
    }

    public class ConfigBuilder
    {
        readonly string guid;
        readonly Assembly owner;
        readonly Dictionary<string, ConfigValueElement> settings = new Dictionary<string, ConfigValueElement>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigBuilder(string guid, string menuName)
        {
            this.guid = guid;
            owner = Assembly.GetCallingAssembly();
        }

        public void Build()
        {
            foreach (Type type in owner.GetTypes())
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (field.GetCustomAttribute<ConfiggableAttribute>() is ConfiggableAttribute a)
                        settings[a.Path + "/" + (a.DisplayName ?? field.Name)] = (ConfigValueElement)field.GetValue(null);
            string file = System.IO.Path.Combine(Paths.ConfigPath, guid + ".cfg");
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] pair = line.Split(new[] { '=' }, 2);
                if (line.Trim().Length > 0) Set(pair[0].Trim(), pair.Length > 1 ? pair[1].Trim() : null);
            }
        }

        // Sets one setting as a line of the file does; returns its previous value, or null when the
        // key is unknown or the value doesn't parse, which is reported and skipped.
        public string Set(string key, string value)
        {
            try
            {
                ConfigValueElement setting = settings[key];
                string previous = setting.Text;
                setting.Load(value);
                return previous;
            }
            catch (Exception e) when (e is KeyNotFoundException || e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
            {
                Debug.LogWarning($"Configgy: skipped the setting \"{key} = {value}\" ({e.GetType().Name})");
                return null;
            }
        }
    }
}
