// Plain stand-in for Settings Generator (Kamgam.SettingsGenerator): not the plug-in itself. Settings are kept in memory by id.
using System.Collections.Generic;
using UnityEngine;

namespace Kamgam.SettingsGenerator
{
    /// <summary>Gives access to the runtime settings, created on first use.</summary>
    public class SettingsProvider : ScriptableObject
    {
        Settings _settings;
        public Settings Settings => _settings ??= new Settings();
    }

    /// <summary>The settings, found or created by id.</summary>
    public class Settings
    {
        readonly Dictionary<string, ISetting> _settings = new Dictionary<string, ISetting>();

        public SettingBool GetBool(string id) => _settings.TryGetValue(id ?? "", out var s) ? s as SettingBool : null;

        public SettingBool GetOrCreateBool(string id, bool defaultValue = false)
        {
            var s = GetBool(id);
            if (s == null) _settings[id ?? ""] = s = new SettingBool(id, defaultValue);
            return s;
        }
    }

    public interface ISetting
    {
        string GetID();
        bool HasConnection();
    }

    /// <summary>A setting holding a value of T, optionally connected to the thing it controls.</summary>
    public class Setting<T> : ISetting
    {
        readonly string _id;
        T _value;
        IConnection<T> _connection;

        public Setting(string id, T defaultValue) { _id = id; _value = defaultValue; }

        public string GetID() => _id;
        public T GetValue() => _value;

        /// <summary>Stores the value; with propagateChange it is also applied to the connection.</summary>
        public void SetValue(T value, bool propagateChange = true)
        {
            _value = value;
            if (propagateChange) _connection?.Set(value);
        }

        public bool HasConnection() => _connection != null;
        public IConnection<T> GetConnection() => _connection;

        /// <summary>Connects the setting; it takes the connection's current value.</summary>
        public void SetConnection(IConnection<T> connection)
        {
            _connection = connection;
            if (connection != null) _value = connection.Get();
        }
    }

    public class SettingBool : Setting<bool>
    {
        public SettingBool(string id, bool defaultValue) : base(id, defaultValue) { }
    }

    /// <summary>Reads and writes the real value a setting controls.</summary>
    public interface IConnection<T>
    {
        T Get();
        void Set(T value);
    }

    public abstract class Connection<T> : IConnection<T>
    {
        public abstract T Get();
        public abstract void Set(T value);
    }

    /// <summary>Connects a bool setting to Screen.fullScreen.</summary>
    public class FullScreenConnection : Connection<bool>
    {
        public override bool Get() => Screen.fullScreen;
        public override void Set(bool value) => Screen.fullScreen = value;
    }
}
