using UnityEngine;

/// <summary>
/// The game's shared services, each made on first use.
/// </summary>
public static class Managers
{
    private static AudioPlayer ms_audioplayer;

    public static AudioPlayer AudioPlayer
    {
        get
        {
            if (ms_audioplayer == null || !ms_audioplayer.gameObject.activeInHierarchy)
            {
                ms_audioplayer = new GameObject("AudioPlayer").AddComponent<AudioPlayer>();
            }
            return ms_audioplayer;
        }
    }
}

/// <summary>
/// Plays one looping music track and one sound at a time, with clips from Resources "Sounds/name".
/// The music and SFX volumes run from 0 to 1 and are kept in PlayerPrefs.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    private AudioSource m_music;

    private AudioSource m_sfx;

    private void Awake()
    {
        this.m_music = base.gameObject.AddComponent<AudioSource>();
        this.m_music.loop = true;
        this.m_music.volume = PlayerPrefs.GetFloat("MusicVolume", 1f);
        this.m_sfx = base.gameObject.AddComponent<AudioSource>();
        this.m_sfx.volume = PlayerPrefs.GetFloat("SFXVolume", 1f);
    }

    public void PlayTrack(string name)
    {
        this.m_music.clip = Resources.Load<AudioClip>("Sounds/" + name);
        this.m_music.Play();
    }

    public void StopTrack()
    {
        this.m_music.Stop();
    }

    public void PlaySound(string name)
    {
        this.m_sfx.clip = Resources.Load<AudioClip>("Sounds/" + name);
        this.m_sfx.Play();
    }

    public void StopAllSounds()
    {
        this.m_sfx.Stop();
    }

    public void AdjustMusicVolume(float delta)
    {
        this.m_music.volume = Mathf.Clamp01(this.m_music.volume + delta);
        PlayerPrefs.SetFloat("MusicVolume", this.m_music.volume);
        this.SetVolumeScrollPosition();
    }

    public void AdjustSFXVolume(float delta)
    {
        this.m_sfx.volume = Mathf.Clamp01(this.m_sfx.volume + delta);
        PlayerPrefs.SetFloat("SFXVolume", this.m_sfx.volume);
        this.SetVolumeScrollPosition();
    }

    /// <summary>
    /// Shows both volumes on the sliders of the menu's two volume option buttons.
    /// </summary>
    public void SetVolumeScrollPosition()
    {
        MenuManager menu = Game.GetGame().GetMenu();
        menu.m_Music_VolumeOptionButton.GetComponentInChildren<UISlider>().sliderValue = this.m_music.volume;
        menu.m_SFX_VolumeOptionButton.GetComponentInChildren<UISlider>().sliderValue = this.m_sfx.volume;
    }
}
