/*
 * Stores the saved accounts, channel lists, EPG and recent watches as JSON dictionaries, one file
 * each, under Application.persistentDataPath. The .bin names do not change the format. Every Get
 * reads and parses the whole file again. Every save rewrites the whole file. SaveOne loads,
 * replaces one key and writes back, so other accounts' entries in that file are kept. A missing
 * file reads as an empty dictionary.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

// Keeps the saved accounts, and per account (username + server url) its channels, EPG and recent watches,
// each in its own file in Application.persistentDataPath.
public static class DataHandler
{
    /// <summary>
    /// IncludeFields is needed because the data classes keep everything in public fields. Without
    /// it each object would serialize as {} and deserialize with nothing set.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

    private static Dictionary<string, T> Load<T>(string file)
    {
        // The path is read on every call. Scene.Build sets it before any of these run, so a change
        // there moves all four files.
        string path = Application.persistentDataPath + "/" + file;
        return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, T>>(File.ReadAllText(path), Options) : new Dictionary<string, T>();
    }

    private static void Save<T>(string file, Dictionary<string, T> data)
    {
        File.WriteAllText(Application.persistentDataPath + "/" + file, JsonSerializer.Serialize(data, Options));
    }

    private static void SaveOne<T>(string file, string key, T value)
    {
        Dictionary<string, T> data = Load<T>(file);
        data[key] = value;
        Save(file, data);
    }

    public static Dictionary<string, USERDATA> GetUsersdata()
    {
        return Load<USERDATA>("USERDATABASE.bin");
    }

    public static void SaveUsersdata(Dictionary<string, USERDATA> users)
    {
        Save("USERDATABASE.bin", users);
    }

    public static ServerAPIDATA GetChannelInfo(string key)
    {
        // An unknown key gives null. Callers must check before use, unlike GetEpgData.
        return Load<ServerAPIDATA>("USERCHANNELDATABASE.bin").GetValueOrDefault(key);
    }

    public static void SaveChannelInfo(string key, ServerAPIDATA channels)
    {
        SaveOne("USERCHANNELDATABASE.bin", key, channels);
    }

    public static EPGDATA GetEpgData(string key)
    {
        // A missing key gives a fresh EPGDATA whose programme list is empty, never null.
        return Load<EPGDATA>("EPGDATABASE.bin").GetValueOrDefault(key) ?? new EPGDATA();
    }

    public static void SaveEpgData(string key, EPGDATA epg)
    {
        SaveOne("EPGDATABASE.bin", key, epg);
    }

    public static Dictionary<string, FAVDATA> GetFavInfo()
    {
        return Load<FAVDATA>("FAVDATABASE.bin");
    }

    public static FAVDATA GetFavData(string key)
    {
        // Returns null when the key has no favourites entry.
        return GetFavInfo().GetValueOrDefault(key);
    }

    public static void SaveFav(Dictionary<string, FAVDATA> fav)
    {
        Save("FAVDATABASE.bin", fav);
    }
}
