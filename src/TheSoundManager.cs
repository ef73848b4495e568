using System.Collections.Generic;
using System.Linq;
using DigitalRuby.SoundManagerNamespace;
using UnityEngine;

/// <summary>
/// Persistent player of the game's sounds. Effects and voices are looked up by clip name and play
/// only while sound effects are on; the background music plays while music is on and time runs,
/// until StopAllMusic holds it for the rest of the scene.
/// </summary>
public class TheSoundManager : MonoBehaviour
{
    public static TheSoundManager Instance = null;
    public AudioSource BGM;
    public AudioSource BoosterBGM;
    public AudioSource sfx;
    public AudioSource VoiceAudioSource;
    public List<AudioClip> Clips = new List<AudioClip>();

    bool musicStopped;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        BGM.volume = SoundManager.MusicVolume;
        bool playMusic = GameManager.Instance.setting.PlayMusic && !musicStopped && Time.timeScale > 0;
        if (playMusic && !BGM.isPlaying)
        {
            BGM.Play();
        }
        else if (!GameManager.Instance.setting.PlayMusic && BGM.isPlaying)
        {
            BGM.Stop();
        }
    }

    void OnLevelWasLoaded(int level)
    {
        musicStopped = false;
    }

    public void PlaySfx(string clipName)
    {
        AudioClip clip = Clips.FirstOrDefault(x => x.name == clipName);
        if (GameManager.Instance.setting.PlaySfx && clip != null)
        {
            sfx.volume = SoundManager.SoundVolume;
            sfx.PlayOneShot(clip);
        }
    }

    public void PlayVoice(string clipName)
    {
        AudioClip clip = Clips.FirstOrDefault(x => x.name == clipName);
        if (GameManager.Instance.setting.PlaySfx && clip != null)
        {
            VoiceAudioSource.volume = SoundManager.SoundVolume;
            VoiceAudioSource.clip = clip;
            VoiceAudioSource.Play();
        }
    }

    public void StopAllMusic()
    {
        musicStopped = true;
        BGM.Stop();
        BoosterBGM.Stop();
    }

    public void StopAllVoice()
    {
        VoiceAudioSource.Stop();
    }
}
