/*
 * Acts as the scene-placed settings holder for a sound. On Start it takes a fresh ID, spawns a
 * separate GameObject with a SoundSourceController and copies every setting across. When
 * destroyed, it asks that controller to fade out and destroy itself.
 */
using UnityEngine;

/// <summary>
/// One-time initialization for a sound.
/// </summary>
public class SoundSource : MonoBehaviour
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
    public float DelayInSecondsMax = 0f;
    public float PitchRangeMin = 1f;
    public float PitchRangeMax = 1f;

    [HideInInspector]
    public SoundSourceController Controller;

    /// <summary>
    /// Returns -1 until Start has created the controller.
    /// </summary>
    [HideInInspector]
    public int SourceID
    {
        get
        {
            if (Controller == null)
                return -1;

            return Controller.ID;
        }
    }

    void Start()
    {
        int id = SoundManager.NextId;
        // The controller lives on its own root object, so it is not destroyed along with this
        // component and can finish its fade.
        GameObject go = new GameObject("Sound_" + id);
        Controller = go.AddComponent<SoundSourceController>();
        // Fields are copied right after AddComponent, and the controller's own Start runs later,
        // before its first frame, so it builds its AudioSource from these values.
        Controller.ID = id;
        Controller.SoundType = SoundType;
        Controller.PlayOnStart = PlayOnStart;
        Controller.Loops = Loops;
        Controller.PlayEventTrigger = PlayEventTrigger;
        Controller.StopEventTrigger = StopEventTrigger;
        Controller.MayTriggerRepeatedly = MayTriggerRepeatedly;
        Controller.IsStackable = IsStackable;
        Controller.AdditionalEventReceiver = AdditionalEventReceiver;
        Controller.OnStartEvent = OnStartEvent;
        Controller.OnCompletedEvent = OnCompletedEvent;
        Controller.Sound = Sound;
        Controller.DelayInSecondsMin = DelayInSecondsMin;
        Controller.DelayInSecondsMax = DelayInSecondsMax;
        Controller.PitchRangeMin = PitchRangeMin;
        Controller.PitchRangeMax = PitchRangeMax;
    }

    void OnDestroy()
    {
        if (Controller != null)
        {
            Controller.FadeOutAndDestroy();
        }
    }
}
