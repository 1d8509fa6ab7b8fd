/*
 * Wraps Unity PlayerPrefs in typed save and load pairs; each load takes a default that is returned
 * when the key is absent. Bools are stored as the ints 1 and 0, and a Vector3 is stored as three
 * floats under the key with the suffixes _x, _y and _z.
 */
using System.Text;
using UnityEngine;

public class Storage
{
    public Storage()
    {
    }

    public void SaveString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public string LoadString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public void SaveInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public int LoadInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void SaveBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public bool LoadBool(string key, bool defaultValue)
    {
        // Any nonzero stored int reads as true.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public void SaveVector3(string key, Vector3 value)
    {
        PlayerPrefs.SetFloat(key + "_x", value.x);
        PlayerPrefs.SetFloat(key + "_y", value.y);
        PlayerPrefs.SetFloat(key + "_z", value.z);
    }

    public Vector3 LoadVector3(string key, Vector3 defaultValue)
    {
        // Each component falls back separately, so a partly saved vector mixes stored and default
        // components.
        return new Vector3(PlayerPrefs.GetFloat(key + "_x", defaultValue.x), PlayerPrefs.GetFloat(key + "_y", defaultValue.y), PlayerPrefs.GetFloat(key + "_z", defaultValue.z));
    }

    public void SaveFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public float LoadFloat(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public void Clear()
    {
        // Deletes every PlayerPrefs key, not only those written through this class.
        PlayerPrefs.DeleteAll();
    }

    public bool HasKey(string key)
    {
        // Checks only the exact key, so it does not see the suffixed keys that SaveVector3 writes.
        return PlayerPrefs.HasKey(key);
    }

    public void RemoveKey(string key)
    {
        // Removes only the exact key; a saved Vector3 keeps its three suffixed entries.
        PlayerPrefs.DeleteKey(key);
    }

    // Writes all modified preferences to disk.
    public void Save()
    {
        PlayerPrefs.Save();
    }
}
