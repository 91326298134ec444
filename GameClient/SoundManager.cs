/*
 * Keeps one registry of sound controllers keyed by integer ID and applies volume, pause, stop,
 * fade and named events across all of them. The instance is created lazily by ins. Creating it
 * loads four stored volume levels and makes sure a scene object named SoundListener carries an
 * AudioListener. Controllers take IDs from NextId and register themselves. After that they are
 * reached only through the static methods, which walk the dictionary and skip entries Unity
 * reports as destroyed. Changing any volume property re-fades every registered sound to its new
 * level.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager
{
    /// <summary>
    /// Selects which category volume multiplies the global volume for a sound.
    /// </summary>
    public enum SoundTypes
    {
        AMBIENT,
        FX,
        MUSIC
    }

    /// <summary>
    /// Names of the chest sound events, for ExecuteSoundEvent.
    /// </summary>
    public const string ChestDrop_Small = "ChestDrop_Small";
    public const string ChestDrop_Medium = "ChestDrop_Medium";
    public const string ChestDrop_Large = "ChestDrop_Large";
    public const string ChestOpened = "ChestOpened";
    
    /// <summary>
    /// Created on first access, so the first use of any static member also runs the constructor's
    /// PlayerPrefs and listener setup.
    /// </summary>
    public static SoundManager ins
    {
        get
        {
            if (_singleton == null)
            {
                _singleton = new SoundManager();
            }
            return _singleton;
        }
    }
    
    private int _snId = 0;

    public static int NextId
    {
        get
        {
            // Pre-increment makes the first ID 1, which leaves -1 free to mean unassigned, as
            // SoundSource.SourceID and the controller's default use it.
            return ++ins._snId;
        }
    }
    
    public static SoundManager _singleton;
    
    private AudioListener listener;
    private GameObject listenerObject;

    private Dictionary<int, SoundSourceController> _activeSounds = new Dictionary<int, SoundSourceController>();
    
    public SoundManager()
    {
        // Each stored level defaults to 1.0 when its key is missing, so the reads below always
        // find a value.
        if (!PlayerPrefs.HasKey("s_gv"))
        {
            PlayerPrefs.SetFloat("s_gv", 1.0f);
        }

        if (!PlayerPrefs.HasKey("s_mu"))
        {
            PlayerPrefs.SetFloat("s_mu", 1.0f);
        }

        if (!PlayerPrefs.HasKey("s_fx"))
        {
            PlayerPrefs.SetFloat("s_fx", 1.0f);
        }

        if (!PlayerPrefs.HasKey("s_am"))
        {
            PlayerPrefs.SetFloat("s_am", 1.0f);
        }
        
        // Volume control.
        _globalVolume = PlayerPrefs.GetFloat("s_gv");
        _fxVolume = PlayerPrefs.GetFloat("s_fx");
        _musicVolume = PlayerPrefs.GetFloat("s_mu");
        _ambientVolume = PlayerPrefs.GetFloat("s_am");
        
        /* Listener will be attached to one game object for the whole life of the app. This allows us to play any source anywhere and still
         have a single view point. */
        listenerObject = GameObject.Find("SoundListener");
        if (listenerObject == null)
        {
            listenerObject = new GameObject("SoundListener");
        }

        listener = listenerObject.GetComponent<AudioListener>();
        if (listener == null)
        {
            listener = listenerObject.AddComponent<AudioListener>();
        }
        
        _activeSounds.Clear();
    }
    
    // Volume evenr handler.
    private float _globalVolume = 1.0f;
    public static float GlobalVolume
    {
        set
        {
            // Assigning the same level again returns here instead of restarting a one-second fade
            // on every sound.
            if (value == ins._globalVolume)
                return;

            ins._globalVolume = value;
            // Fades each registered sound to GlobalVolume times its category volume; for example,
            // global 0.5 and music 0.8 give a music source 0.4.
            FadeInAllSounds();
        }
        get
        {
            return ins._globalVolume;
        }
    }

    private float _fxVolume = 1.0f;
    public static float FXVolume
    {
        set
        {
            if (value == ins._fxVolume)
                return;

            ins._fxVolume = value;
            FadeInAllSounds();
        }
        get
        {
            return ins._fxVolume;
        }
    }

    private float _musicVolume = 1.0f;
    public static float MusicVolume
    {
        set
        {
            if (value == ins._musicVolume)
                return;

            ins._musicVolume = value;
            FadeInAllSounds();
        }
        get
        {
            return ins._musicVolume;
        }
    }

    private float _ambientVolume = 1.0f;
    public static float AmbientVolume
    {
        set
        {
            if (value == ins._ambientVolume)
                return;

            ins._ambientVolume = value;
            FadeInAllSounds();
        }
        get
        {
            return ins._ambientVolume;
        }
    }

    /// <summary>
    /// Forwards the event to all active sounds.
    /// </summary>
    /// <param name="e">Event</param>
    public static void ExecuteSoundEvent(string e)
    {
        // Empty names are ignored, so a controller whose start or completion name is empty
        // broadcasts nothing.
        if (e == string.Empty)
            return;

        // Each controller compares the name against its own play and stop triggers; the null check
        // skips components Unity has destroyed that are still in the dictionary.
        foreach (SoundSourceController sound in ins._activeSounds.Values)
        {
            if (sound != null)
            {
                sound.ExternalSoundEvent(e);
            }
        }
    }

    public static void RegisterSound(SoundSourceController source)
    {
        if (source == null)
        {
            DisplayUtils.LogError("SoundManager.RegisterSound: SoundSourceController is null.");
            return;
        }

        if (source.Sound == null)
        {
            DisplayUtils.LogError("SoundManager.RegisterSound: SoundSourceController.Sound is null.");
            return;
        }

        // A second registration with the same ID is ignored and the first entry stays.
        if (ins._activeSounds.ContainsKey(source.ID))
        {
            return;
        }

        // Pruning destroyed entries before each add keeps dead controllers from piling up; this is
        // the only place pruning happens.
        ins.Cleanup();
        ins._activeSounds.Add(source.ID, source);
    }

    public static SoundSourceController GetSoundSourceById(int id)
    {
        // Logs and returns null for an unknown ID; a known ID may still map to a destroyed
        // controller until the next registration prunes it.
        if (!ins._activeSounds.ContainsKey(id))
        {
            DisplayUtils.LogError("SoundManager.GetSoundSourceById: No sound exists with the given Id[" + id + "].");
            return null;
        }

        return ins._activeSounds[id];
    }

    public static void StopAllSounds()
    {
        foreach (SoundSourceController sound in ins._activeSounds.Values)
        {
            if (sound != null)
            {
                sound.Stop();
            }
        }
    }

    public static void PauseAllSounds()
    {
        foreach (SoundSourceController sound in ins._activeSounds.Values)
        {
            if (sound != null)
            {
                // Pauses the AudioSource only; the controller's timer coroutines are not stopped.
                sound.Source.Pause();
            }
        }
    }

    public static void ResumeAllSounds()
    {
        foreach (SoundSourceController sound in ins._activeSounds.Values)
        {
            // A playback position of zero skips sources that never started, so resuming does not
            // begin sounds that were not playing.
            if (sound != null && sound.Source.time != 0)
            {
                sound.Source.Play();
            }
        }
    }

    public static void MatchTimeScale(bool start)
    {
        foreach (SoundSourceController sound in ins._activeSounds.Values)
        {
            // Only FX sounds follow Time.timeScale, except any whose play trigger is "Knockout";
            // at timeScale 0.5 their pitch, and with it playback speed, halves.
            if (sound != null && sound.SoundType == SoundTypes.FX && sound.PlayEventTrigger != "Knockout")
            {
                sound.Source.pitch = Time.timeScale;
            }
        }
    }

    public static void FadeOutAllSounds()
    {
        foreach (SoundSourceController snd in ins._activeSounds.Values)
        {
            if (snd != null)
            {
                // Tweens volume to zero over one second without stopping playback; FadeInAllSounds
                // brings it back.
                snd.FadeOut();
            }
        }
    }

    public static void FadeInAllSounds()
    {
        foreach (SoundSourceController snd in ins._activeSounds.Values)
        {
            if (snd != null)
            {
                snd.FadeIn();
            }
        }
    }
    
    /// <summary>
    /// Removes all sounds that have been destroyed in the background but where notification has not yet arrived.
    /// </summary>
    private void Cleanup()
    {
        // The rebuild goes through a copy because a dictionary cannot be changed while it is
        // enumerated; entries that compare equal to null, as destroyed Unity objects do, are left
        // out.
        List<SoundSourceController> copy = new List<SoundSourceController>();
        foreach (SoundSourceController src in ins._activeSounds.Values)
        {
            if (src != null)
            {
                copy.Add(src);
            }
        }

        ins._activeSounds.Clear();
        foreach (SoundSourceController src in copy)
        {
            ins._activeSounds.Add(src.ID, src);
        }
    }
}
