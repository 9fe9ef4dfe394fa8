using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AudioEntry
{
    public string m_key;
    public AudioClip m_clip;
}

[System.Serializable]
[CreateAssetMenu]
public class AudioDB : ScriptableObject
{
    public List<AudioEntry> m_entries = new List<AudioEntry>();

    /// <summary>
    /// Searches the shared database in Obdevel.Game.Data, not this asset. The scan is linear: with
    /// duplicate keys the first entry wins, and an unknown key returns null.
    /// </summary>
    public static AudioClip Get(string p_key)
    {
        AudioEntry entry = null;
        for (int i = 0; i < Obdevel.Game.Data.m_audioDB.m_entries.Count; ++i)
        {
            AudioEntry current = Obdevel.Game.Data.m_audioDB.m_entries[i];
            if (current.m_key == p_key)
            {
                entry = current;
                break;
            }
        }
        if (entry != null)
            return entry.m_clip;
        return null;
    }
}
