using UnityEngine;

/// <summary>
/// Plays one-shots on the music or the sound source; each kind can be muted, and stays muted
/// between runs. sfx_snd is a sound.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    public enum AudioType
    {
        Music,
        Sound,
        sfx_snd
    }

    public AudioSource MusicSource;
    public AudioSource SoundSource;

    public bool MusicMuted
    {
        get { return IsMuted(AudioType.Music); }
    }

    private void Awake()
    {
        MusicSource.mute = IsMuted(AudioType.Music);
        SoundSource.mute = IsMuted(AudioType.Sound);
    }

    public bool IsMuted(AudioType type)
    {
        return PlayerPrefs.GetInt(GetMutePrefName(type)) == 1;
    }

    public void ToggleMute(AudioType type)
    {
        PlayerPrefs.SetInt(GetMutePrefName(type), IsMuted(type) ? 0 : 1);
        GetSource(type).mute = IsMuted(type);
    }

    public void PlayOneShot(AudioClip clip, AudioType type)
    {
        if (!IsMuted(type))
        {
            GetSource(type).PlayOneShot(clip);
        }
    }

    private string GetMutePrefName(AudioType type)
    {
        return type == AudioType.Music ? "MusicMuted" : "SoundMuted";
    }

    private AudioSource GetSource(AudioType type)
    {
        return type == AudioType.Music ? MusicSource : SoundSource;
    }
}
