/*
 * Places a hologram pad under a battle character and keeps it in step with that character. Spawn
 * loads the pad prefab, hands it its target through Init and parents it to the environment. The
 * pad then registers itself in the static pads list and reacts to character events: a load of its
 * target plays the intro effect, a reposition moves the pad to the target, and an unload of its
 * target destroys the pad.
 */
using UnityEngine;
using System.Collections.Generic;

public class HologramPadController : MonoBehaviour
{
    /// <summary>
    /// Static registry that Spawn uses to keep one pad per character GUID; entries are added in
    /// Start and removed in OnDestroy.
    /// </summary>
    public static List<HologramPadController> pads = new List<HologramPadController>();

    private CharacterManager target;

    public static void Spawn(CharacterManager targetCharacter)
    {
        if (targetCharacter == null)
            return;

        if (pads == null)
            pads = new List<HologramPadController>();

        // A pad joins the list only in its own Start, so this check sees only pads that have
        // already started.
        foreach (var item in pads)
        {
            if (item.target.BattleCharacterGuid == targetCharacter.BattleCharacterGuid)
            {
                return;
            }
        }

        GameObject interludePad = GameObject.Instantiate(Resources.Load("Cinematic/Prefabs/HologramPad", typeof(GameObject)) as GameObject);
        // Init runs here, before the pad's Start, so target is already set by the time the pad
        // subscribes to events.
        interludePad.GetComponent<HologramPadController>().Init(targetCharacter);
        GameObject env = BattleSceneLoader.GetEnvironmentObject();
        // Without an environment object, the pad stays at the scene root.
        if (env == null)
            return;

        interludePad.transform.SetParent(env.transform);
    }

    //Called by spawn function
    private void Init(CharacterManager targetCharacter)
    {
        target = targetCharacter;
    }

    // Use this for initialization
    void Start()
    {
        if (pads == null)
            pads = new List<HologramPadController>();

        pads.Add(this);
        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
        BattleEvents.OnCharacterUnloaded += OnCharacterUnloaded;
        BattleEvents.OnCharactersRepositioned += OnCharactersRepositioned;

    }

    void OnDestroy()
    {
        if (pads.Contains(this))
            pads.Remove(this);

        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;
        BattleEvents.OnCharacterUnloaded -= OnCharacterUnloaded;
        BattleEvents.OnCharactersRepositioned -= OnCharactersRepositioned;
    }

    private void OnCharacterLoaded(CharacterManager character)
    {
        if (target == null)
            return;

        if (target != character)
            return;

        BattleManager.LoadFX("Hologram_Intro", gameObject, string.Empty, string.Empty);
        Debug.Log("Loading Hologram Intro FX");
    }

    private void OnCharacterUnloaded(CharacterManager character)
    {
        if (target == null)
            return;

        if (target != character)
            return;

        Destroy(gameObject);
    }

    private void OnCharactersRepositioned()
    {
        if (target == null)
            return;

        GameObject targetObj = target.GetWorldObject();
        if (targetObj == null)
            return;

        Transform myTransform = transform;
        myTransform.position = targetObj.transform.position;
        Debug.Log("Setting Hologram Position");
    }
}
