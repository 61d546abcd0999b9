// Stand-in for the anti-cheat prefs and types: nothing is obscured. Prefs are kept in memory, read from
// the prefs file in the working directory at first use and written to it only by Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace CodeStage.AntiCheat.ObscuredTypes;

public struct ObscuredInt
{
    int value;
    public static implicit operator ObscuredInt(int value) => new() { value = value };
    public static implicit operator int(ObscuredInt o) => o.value;
    public override string ToString() => value.ToString();
}

public struct ObscuredBool
{
    bool value;
    public static implicit operator ObscuredBool(bool value) => new() { value = value };
    public static implicit operator bool(ObscuredBool o) => o.value;
    public override string ToString() => value.ToString();
}

public struct ObscuredString
{
    string value;
    public static implicit operator ObscuredString(string value) => new() { value = value };
    public static implicit operator string(ObscuredString o) => o.value;
    public override string ToString() => value;
}

public static class ObscuredPrefs
{
    public const string FileName = "prefs.json";
    static Dictionary<string, string> prefs;
    static Dictionary<string, string> Prefs => prefs ??= File.Exists(FileName)
        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FileName)) : new();

    public static void SetInt(string key, int value) => Prefs[key] = value.ToString();
    public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out string s) ? int.Parse(s) : defaultValue;
    public static void SetBool(string key, bool value) => SetInt(key, value ? 1 : 0);
    public static bool GetBool(string key, bool defaultValue = false) => GetInt(key, defaultValue ? 1 : 0) == 1;
    public static void SetString(string key, string value) => Prefs[key] = value;
    public static string GetString(string key, string defaultValue = "") => Prefs.GetValueOrDefault(key, defaultValue);
    public static bool HasKey(string key) => Prefs.ContainsKey(key);
    /// <summary>
    /// Clears only the in-memory prefs; the file keeps its content until Save, whereas the
    /// library's DeleteAll clears the stored PlayerPrefs.
    /// </summary>
    public static void DeleteAll() => Prefs.Clear();
    public static void Save() => File.WriteAllText(FileName, JsonSerializer.Serialize(Prefs));
}
