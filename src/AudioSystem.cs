/*
 * Central audio player reached through static methods on one persistent instance, with separate
 * sources for music, effects and ambiance. Persistent mute preferences live on the user's data.
 * MuteAll adds a temporary override, used around ads, that restores those preferences when lifted.
 * Clips are looked up by key in AudioDB, and music and ambiance restart only when the key changes
 * or the source has stopped.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioMuteEvent
{
    public AudioMuteEvent()
    {

    }
}

public class AudioSystem : MonoBehaviour
{
    private static AudioSystem _instance;

    public AudioSource m_music;
    public AudioSource m_sfx;
    public AudioSource m_ambiance;
    public AudioMixerGroup m_mixer;

    bool _muteAll;
    string _currentMusic;
    string _currentAmbiance;

    /// <summary>
    /// The first instance survives scene loads. Later ones stay in their scene, but every static
    /// call goes to the first.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

	void Start()
	{
        _instance.m_music.mute = Obdevel.Game.User.m_musicMute;
        _instance.m_ambiance.mute = Obdevel.Game.User.m_sfxMute;
    }

    public static void MuteAll(bool p_muteAll)
    {
        _instance._muteAll = p_muteAll;
        // Music and ambiance are muted directly, while effects are blocked through _muteAll in the
        // PlaySFX checks.
        if (p_muteAll)
        {
            _instance.m_ambiance.mute = true;
            _instance.m_music.mute = true;
        }
        else
        {
            _instance.m_music.mute = Obdevel.Game.User.m_musicMute;
            _instance.m_ambiance.mute = Obdevel.Game.User.m_sfxMute;
        }
    }

    public static void MuteMusic(bool p_mute)
    {
        Obdevel.Game.User.m_musicMute = p_mute;
        _instance.m_music.mute = p_mute;
        NotificationSystem.Publish(new AudioMuteEvent());
    }

    public static void MuteSFX(bool p_mute)
    {
        Obdevel.Game.User.m_sfxMute = p_mute;
        // The sfx preference mutes the ambiance source; one-shot effects on m_sfx are gated in
        // PlaySFX instead.
        _instance.m_ambiance.mute = p_mute;
        NotificationSystem.Publish(new AudioMuteEvent());
    }

    public static void PlaySFX(string p_key)
    {
        if (!Obdevel.Game.User.m_sfxMute && !_instance._muteAll)
        {
            AudioClip clip = AudioDB.Get(p_key);
            _instance.m_sfx.PlayOneShot(clip);
        }
    }

    public static void PlaySFX(string p_key, AudioSource p_source)
    {
        if (p_source != null && !string.IsNullOrEmpty(p_key) && !Obdevel.Game.User.m_sfxMute && !_instance._muteAll)
        {
            AudioClip clip = AudioDB.Get(p_key);
            p_source.PlayOneShot(clip);
        }
    }

    public static void PlaySFXLoop(string p_key, AudioSource p_source)
    {
        if (p_source != null && !string.IsNullOrEmpty(p_key) && !Obdevel.Game.User.m_sfxMute && !_instance._muteAll)
        {
            AudioClip clip = AudioDB.Get(p_key);
            // The clip keeps looping until the caller stops that source.
            p_source.loop = true;
            p_source.clip = clip;
            p_source.Play();
        }
    }

    public static void StopMusic()
    {
        _instance.m_music.Stop();
    }

    public static void EnableMixer(bool p_enable)
    {
        // Null routes music straight to the default output, bypassing m_mixer.
        _instance.m_music.outputAudioMixerGroup = p_enable ? _instance.m_mixer : null;
    }

    public static void PlayAmbiance(string p_ambiance)
    {
        // An unknown key leaves the current ambiance playing and the remembered key unchanged.
        if (_instance._currentAmbiance != p_ambiance || !_instance.m_ambiance.isPlaying)
        {
            AudioClip clip = AudioDB.Get(p_ambiance);
            if (clip != null)
            {
                _instance._currentAmbiance = p_ambiance;
                _instance.m_ambiance.clip = clip;
                _instance.m_ambiance.Play();
            }
        }
    }

    public static void PlayMusic(string p_music)
    {
        if (_instance._currentMusic != p_music || !_instance.m_music.isPlaying)
        {
            AudioClip clip = AudioDB.Get(p_music);
            if (clip != null)
            {
                _instance._currentMusic = p_music;
                _instance.m_music.clip = clip;
                _instance.m_music.Play();
            }
        }
    }
}
