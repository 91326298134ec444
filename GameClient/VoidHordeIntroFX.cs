/*
 * Plays entry effects only while CurrentRoundNumber is above zero: after Init binds a character,
 * the battle-start event or that character's load event calls main. main may start a coroutine
 * spawning introFX at targetBone after fxDelay, and a transition that drives the first skinned
 * material's fade switch and a temporary transitionMat copy's rim width along both curves before
 * removing the copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VoidHordeIntroFX : CharacterEffectLoader {

    public GameObject introFX;
    public string targetBone = "b_Origin";
    public float fxDelay = 0.1f;
    public Vector3 fxOffset = Vector3.zero;
    public bool parentFX = false;

    public Material transitionMat;
    public AnimationCurve glowSpread;
    public AnimationCurve characterFade;
    public float speed = 1;

    GameObject fx;
    List<Material> mats;
    Renderer r;
    float duration;
    float t;

    float glowLength = 0;
    float fadeLength = 0;

    CharacterManager cachedSource;
    System.Guid cachedSourceGuid;

    public VoidHordeIntroFX() {

    }

    /// <summary>
    /// Subscribing here rather than in Start means no handler runs before the character is known;
    /// cm must not be null since its guid is read.
    /// </summary>
    public override void Init(CharacterManager cm)
    {
        cachedSource = cm;
        cachedSourceGuid = cm.BattleCharacterGuid;
        BattleEvents.OnBattleStartIn += OnBattleStartIn;
        BattleEvents.OnHordeCharacterLoaded += OnHordeCharacterLoaded;
    }

    void OnDestroy()
    {
        BattleEvents.OnBattleStartIn -= OnBattleStartIn;
        BattleEvents.OnHordeCharacterLoaded -= OnHordeCharacterLoaded;
    }

    void OnBattleStartIn()
    {
        if (cachedSource == null)
        {
            return;
        }
        main();
    }

    void OnHordeCharacterLoaded(CharacterManager cm)
    {
        // Both the reference and the guid must match, so a manager whose BattleCharacterGuid has
        // changed since Init is ignored.
        if (cachedSource == null || cachedSource != cm || cachedSourceGuid != cm.BattleCharacterGuid)
        {
            return;
        }
        main();
    }

    private void main()
    {
        if (BattleSystem.CurrentBattle.BattleData.CurrentRoundNumber > 0)
        {
            if (introFX != null)
            {
                StartCoroutine("spawnIntroFX");
            }
            if (transitionMat != null)
            {
                //Load transition fx.
                r = transform.GetComponentInChildren<SkinnedMeshRenderer>();
                mats = new List<Material>(r.materials);
                // An empty curve has no keys to read, so its length counts as zero; e.g. a fade
                // ending at 1.2 with no glow keys gives duration 1.2.
                if (glowSpread.length < 1)
                {
                    glowLength = 0;
                }
                else
                {
                    glowLength = glowSpread.keys[glowSpread.length - 1].time;
                }
                if (characterFade.length < 1)
                {
                    fadeLength = 0;
                }
                else
                {
                    fadeLength = characterFade.keys[characterFade.length - 1].time;
                }
                duration = Mathf.Max(glowLength, fadeLength);
                StartCoroutine("matSwap");
            }
        }
    }

    private IEnumerator spawnIntroFX()
    {
        yield return new WaitForSeconds(fxDelay);
        fx = BattleManager.LoadFX(introFX, gameObject, targetBone, string.Empty);
        fx.transform.localPosition += fxOffset;
        // With parentFX false the effect is handed to the scene's effects group; otherwise it
        // stays where LoadFX placed it.
        if (parentFX == false)
        {
            BattleSceneLoader.AddChild(fx.transform, BattleSceneLoader.BattleObjectTypes.Effects);
        }
    }

    private IEnumerator matSwap()
    {
        if (transitionMat)
        {
            mats.Add(new Material(transitionMat));
            r.materials = mats.ToArray();
        }
        // A zero duration skips the loop, so the copy is added and removed again within the same
        // frame.
        for (t = 0; t < duration; t += Time.deltaTime * speed)
        {
            mats[0].SetFloat("_Fresnel_Trans_Switch", Mathf.Clamp01(characterFade.Evaluate(t)));
            if (transitionMat)
            {
                mats[mats.Count - 1].SetFloat("_RimWidth", glowSpread.Evaluate(t));
            }
            yield return null;
        }
        if (transitionMat)
        {
            mats.RemoveAt(mats.Count - 1);
            r.materials = mats.ToArray();
        }
    }

}
