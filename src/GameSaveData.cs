/*
 * Persists values in PlayerPrefs under named keys, either as raw strings or as Newtonsoft.Json
 * text, and calls PlayerPrefs.Save after every write so each change is written out at once.
 */
using UnityEngine;
using Newtonsoft.Json;

// Save game data class.
public class GameSaveData : Singleton<GameSaveData>
{
    public void Save(string name, string data)
    {
        PlayerPrefs.SetString(name, data);
        PlayerPrefs.Save();
    }

    public string Load(string name)
    {
        return PlayerPrefs.GetString(name);
    }

    public bool Exist(string name)
    {
        return PlayerPrefs.HasKey(name);
    }

    public T Load<T>(string name)
    {
        var data = PlayerPrefs.GetString(name);
        // A missing key reads back as an empty string, so this returns default(T) rather than
        // deserializing it.
        if (string.IsNullOrEmpty(data)) return default(T);

        return JsonConvert.DeserializeObject<T>(data);
    }

    public void Save<T>(string name, T data)
    {
        var jsonData = JsonConvert.SerializeObject(data);
        PlayerPrefs.SetString(name, jsonData);
        PlayerPrefs.Save();
    }
}
