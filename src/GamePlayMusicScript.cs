using System.Collections.Generic;
using IxlaVel.Gaming.Engine;
using UnityEngine;

/// <summary>
/// Music and sound effects of a race scene. The clips and sources are set in the inspector and
/// made static in Awake, so the race code can play them by index; the player's music and effect
/// settings and volumes are honoured. Music clip 0 is the race music, 2 the lost-race music and 3
/// the won-race music.
/// </summary>
public class GamePlayMusicScript : MonoBehaviour
{
    public List<AudioClip> SFXSounds;
    public List<AudioClip> BGSounds;
    public AudioSource SFXSource;
    public AudioSource BGSource;

    public static List<AudioClip> SFXSoundsStatic;
    public static List<AudioClip> BGSoundsStatic;
    public static AudioSource SFXSourceStatic;
    public static AudioSource BGSourceStatic;

    void Awake()
    {
        SFXSoundsStatic = SFXSounds;
        BGSoundsStatic = BGSounds;
        SFXSourceStatic = SFXSource;
        BGSourceStatic = BGSource;
    }

    void Start()
    {
        PlayBG(0);
    }

    public static void PlaySFX(int clip)
    {
        if (_PGS.PlayerProgress.IsSFX)
        {
            SFXSourceStatic.volume = _PGS.PlayerProgress.SFXVolume;
            SFXSourceStatic.clip = SFXSoundsStatic[clip];
            SFXSourceStatic.Play();
        }
    }

    public static void PlayBG(int clip)
    {
        BGSourceStatic.clip = BGSoundsStatic[clip];
        StartMusic();
    }

    public static void StartMusic()
    {
        if (_PGS.PlayerProgress.IsMusic)
        {
            BGSourceStatic.volume = _PGS.PlayerProgress.MusicVolume;
            BGSourceStatic.Play();
        }
    }

    public static void StopMusic()
    {
        BGSourceStatic.Pause();
    }
}
