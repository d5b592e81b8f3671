// Stand-in for the phone's Preferences (Android SharedPreferences) and SecureStorage (Android
// Keystore-encrypted preferences): both keep their values in ONE JSON file in the device folder,
// so they survive a restart of the app as on a phone.
using System.Globalization;
using System.Text.Json;
using Microsoft.Maui.Storage;

namespace Selridex.Device;

/// <summary>The device's storage file: {"preferences":{…},"secureStorage":{…}}, values as invariant strings.</summary>
public sealed class DeviceStore
{
    readonly object gate = new();
    public string FilePath { get; }
    public Dictionary<string, string> Preferences { get; } = new();
    public Dictionary<string, string> Secure { get; } = new();

    public DeviceStore(string folder)
    {
        Directory.CreateDirectory(folder);
        FilePath = Path.Combine(Path.GetFullPath(folder), "device.json");
        if (!File.Exists(FilePath)) return;
        var data = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(FilePath));
        if (data?.GetValueOrDefault("preferences") is { } p) foreach (var kv in p) Preferences[kv.Key] = kv.Value;
        if (data?.GetValueOrDefault("secureStorage") is { } s) foreach (var kv in s) Secure[kv.Key] = kv.Value;
    }

    public T Locked<T>(Func<T> f) { lock (gate) return f(); }

    public void Change(Action<DeviceStore> change)
    {
        lock (gate)
        {
            change(this);
            var data = new Dictionary<string, Dictionary<string, string>> { ["preferences"] = Preferences, ["secureStorage"] = Secure };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}

public sealed class PhonePreferences(DeviceStore store) : IPreferences
{
    static string Key(string key, string sharedName) => string.IsNullOrEmpty(sharedName) ? key : sharedName + "/" + key;

    public bool ContainsKey(string key, string sharedName = null) => store.Locked(() => store.Preferences.ContainsKey(Key(key, sharedName)));
    public void Remove(string key, string sharedName = null) => store.Change(s => s.Preferences.Remove(Key(key, sharedName)));
    public void Clear(string sharedName = null) => store.Change(s =>
    {
        foreach (var k in s.Preferences.Keys.Where(k => string.IsNullOrEmpty(sharedName) ? !k.Contains('/') : k.StartsWith(sharedName + "/")).ToList())
            s.Preferences.Remove(k);
    });

    /// <summary>
    /// Unlike MAUI Preferences, which throws NotSupportedException for value types outside its
    /// supported list, this stub stores any value as its invariant-culture text.
    /// </summary>
    public void Set<T>(string key, T value, string sharedName = null)
    {
        if (value is null) { Remove(key, sharedName); return; }
        string text = value switch
        {
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString(),
        };
        store.Change(s => s.Preferences[Key(key, sharedName)] = text);
    }

    /// <summary>
    /// Unlike MAUI Preferences, which throws NotSupportedException for unsupported types, this stub
    /// converts the stored text to any type that Convert.ChangeType handles.
    /// </summary>
    public T Get<T>(string key, T defaultValue, string sharedName = null)
    {
        var text = store.Locked(() => store.Preferences.GetValueOrDefault(Key(key, sharedName)));
        if (text is null) return defaultValue;
        try
        {
            object v = Convert.ChangeType(text, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
            return (T)v;
        }
        catch (FormatException) { return defaultValue; }
    }
}

public sealed class PhoneSecureStorage(DeviceStore store) : ISecureStorage
{
    public Task<string> GetAsync(string key) => Task.FromResult(store.Locked(() => store.Secure.GetValueOrDefault(key)));

    public Task SetAsync(string key, string value)
    {
        ArgumentNullException.ThrowIfNull(value);
        store.Change(s => s.Secure[key] = value);
        return Task.CompletedTask;
    }

    public bool Remove(string key)
    {
        bool removed = false;
        store.Change(s => removed = s.Secure.Remove(key));
        return removed;
    }

    public void RemoveAll() => store.Change(s => s.Secure.Clear());
}
