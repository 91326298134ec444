/*
 * Plays one clip on its own AudioSource through named coroutines. They add an optional random
 * delay, randomize pitch, wait one clip length and then raise completion. The controller registers
 * with SoundManager on Start and reacts to broadcast event names through ExternalSoundEvent. Its
 * own start and completion names go back out through SoundManager and as messages to an optional
 * extra object. Volume is set and faded to GlobalVolume times its category volume.
 */
using UnityEngine;
using System.Collections;

public class SoundSourceController : MonoBehaviour
{
    public bool PlayOnStart = false;
    public bool Loops = false;
    public bool MayTriggerRepeatedly = false;
    public bool IsStackable = false;
    public GameObject AdditionalEventReceiver;    
    public SoundManager.SoundTypes SoundType = SoundManager.SoundTypes.MUSIC;

    public string PlayEventTrigger = string.Empty;
    public string StopEventTrigger = string.Empty;
    public string OnStartEvent = string.Empty;
    public string OnCompletedEvent = string.Empty;

    public AudioClip Sound;
    public float DelayInSecondsMin = 0f;
    public float DelayInSecondsMax = 1f;
    public float PitchRangeMin = 1f;
    public float PitchRangeMax = 1f;

    [HideInInspector]
    public int ID = -1;
    [HideInInspector]
    public AudioSource Source;

    /// <summary>
    /// These flags record which named coroutine may be running, so Play, Stop and PlayImmediate can
    /// stop it before starting another.
    /// </summary>
    private bool isPlaying = false;
    private bool isDelayed = false;
    private bool hasTriggeredPlay = false;
    private bool hasTriggeredStop = false;

    public void ExternalSoundEvent(string e)
    {
        // Play and stop triggers each act once unless MayTriggerRepeatedly is set; nothing in this
        // class resets the flags.
        if (e == PlayEventTrigger)
        {
            if (hasTriggeredPlay && !MayTriggerRepeatedly)
            {
                return;
            }

            hasTriggeredPlay = true;
            Play();
        }
        else if (e == StopEventTrigger)
        {
            if (hasTriggeredStop && !MayTriggerRepeatedly)
            {
                return;
            }

            hasTriggeredStop = true;
            Stop();
        }
    }

    void Start()
    {        
        Source = gameObject.AddComponent<AudioSource>();
        Source.clip = Sound;
        Source.loop = Loops;
        Source.volume = SoundManager.GlobalVolume * GetMultiplierForSoundType(SoundType);
        Source.playOnAwake = PlayOnStart;

        // Registration needs Sound set; otherwise SoundManager logs an error and this controller
        // never receives broadcast events.
        SoundManager.RegisterSound(this);
       
        if (PlayOnStart)
        {
            Play();
        }
    }

    void OnDestroy()
    {
        OnPlayCompleted();
    }

    public void Play()
    {
        // Coroutines cannot start on an inactive object, so the request is dropped rather than
        // queued.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (isPlaying)
        {
            StopCoroutine("PlayTimer");
        }

        if (isDelayed)
        {
            StopCoroutine("PlayWithDelayTimer");
        }

        // A positive maximum delay makes the start wait a random time between min and max, for
        // example between 0.2 and 1.5 seconds; a maximum of 0 starts at once.
        if (DelayInSecondsMax > 0)
        {
            StartCoroutine("PlayWithDelayTimer");
        }
        else
        {
            StartCoroutine("PlayTimer");
        }
    }

    public void Stop()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (isPlaying)
        {
            StopCoroutine("PlayTimer");
        }

        if (isDelayed)
        {
            StopCoroutine("PlayWithDelayTimer");
        }

        // Stopping does not reach OnPlayCompleted, so a looping sound ends here instead of
        // restarting.
        Source.Stop();
    }

    /// <summary>
    /// Skips both the random delay and the active check and starts PlayTimer directly.
    /// </summary>
    public void PlayImmediate()
    {
        if (isPlaying)
        {
            StopCoroutine("PlayTimer");
        }

        if (isDelayed)
        {
            StopCoroutine("PlayWithDelayTimer");
        }

        StartCoroutine("PlayTimer");
    }

    private void OnPlayCompleted()
    {
        SoundManager.ExecuteSoundEvent(OnCompletedEvent);
        if (AdditionalEventReceiver != null)
        {
            AdditionalEventReceiver.SendMessage(OnCompletedEvent, SendMessageOptions.DontRequireReceiver);
        }

        isPlaying = false;

        // Looping goes back through Play, so each pass applies the delay and pitch again and
        // raises the start event again.
        if (Loops)
        {
            Play();
        }
    }

    IEnumerator PlayWithDelayTimer()
    {
        isDelayed = true;
        yield return new WaitForSeconds(MathUtils.GetRandomFloat(DelayInSecondsMin, DelayInSecondsMax));
        isDelayed = false;
        StartCoroutine("PlayTimer");
    }

    IEnumerator PlayTimer()
    {
        // Without a clip nothing plays and isPlaying stays false, so no completion comes from this
        // coroutine.
        if (Source.clip == null)
        {
            yield break;
        }

        isPlaying = true;

        if (PitchRangeMin != PitchRangeMax)
        {
            Source.pitch = MathUtils.GetRandomFloat(PitchRangeMin, PitchRangeMax);
        }

        // A non-stackable sound that is already playing is not restarted, but its start event
        // still fires and a full clip-length wait still follows.
        if (!Source.isPlaying || IsStackable)
        {
            Source.Play();
        }

        SoundManager.ExecuteSoundEvent(OnStartEvent);
        if (AdditionalEventReceiver != null)
        {
            AdditionalEventReceiver.SendMessage(OnStartEvent, SendMessageOptions.DontRequireReceiver);
        }
        // WaitForSeconds runs on scaled time, so the completion arrives later when Time.timeScale
        // is below 1.
        yield return new WaitForSeconds(Source.clip.length);

        OnPlayCompleted();
    }

    public void FadeOut()
    {
        // Tweens volume to 0 over one second and keeps the current pitch; the source keeps playing
        // silently.
        iTween.AudioTo(gameObject, 0f, Source.pitch, 1f);
    }

    public void FadeIn()
    {
        iTween.AudioTo(gameObject, SoundManager.GlobalVolume * GetMultiplierForSoundType(SoundType), Source.pitch, 1f);
    }

    public void FadeOutAndDestroy()
    {
        StartCoroutine("FadeOutAndDestroyRoutine");
    }

    IEnumerator FadeOutAndDestroyRoutine()
    {
        iTween.AudioTo(gameObject, 0f, Source.pitch, 1f);
        // The one-second wait matches the tween length, so the fade ends before the object and its
        // AudioSource are destroyed; OnDestroy then raises the completion event.
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    private float GetMultiplierForSoundType(SoundManager.SoundTypes type)
    {
        switch (type)
        {
            case SoundManager.SoundTypes.AMBIENT:
                return SoundManager.AmbientVolume;
            case SoundManager.SoundTypes.FX:
                return SoundManager.FXVolume;
            case SoundManager.SoundTypes.MUSIC:
                return SoundManager.MusicVolume;
            // Any value outside the three categories gets full volume.
            default:
                return 1f;
        }
    }

}
