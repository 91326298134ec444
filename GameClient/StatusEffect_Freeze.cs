/*
 * Freezes a battle character: its active abilities are marked as cast this round on activation and
 * again at each of its own round starts, and when it returns from acting it gets a burst effect,
 * swapped materials and a stopped animator. Three battle-manager events drive this; Init
 * subscribes them and Deactivate unsubscribes them. Trails spawned on visual impacts are kept in a
 * list so that Deactivate can destroy them. The exit effect and material removal run only once no
 * Freeze effect remains on the target.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using System.Collections.Generic;
using Models = TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_Freeze : StatusEffect_Timed_EveryRound
{
    /// <summary>
    /// Holds the trail instances parented to the target; Deactivate destroys each one that is still
    /// alive.
    /// </summary>
    private List<GameObject> thingsToDestroy = new List<GameObject>();

    #region General Effect Methods

    public StatusEffect_Freeze() { }

    public override void Init()
    {
        base.Init();
        bm.OnCharacterArriveBack += OnCharacterArriveBack;
        bm.OnRoundStartIn += OnRoundStartIn;
        bm.OnVisualImpact += OnVisualImpact;
        Negative = true;
    }

    public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability)
    {
        // A trail spawns only on impacts where the frozen character is the source.
        if(src == Target)
        {
            Debug.Log("src [" + src.CachedCharacter.GetName() + "] Target ["+Target.CachedCharacter.GetName()+ "]");
            GameObject f = (GameObject)Resources.Load("Cinematic/Prefabs/Freeze_Trail");
            GameObject hp = (GameObject)Instantiate(f, Target.WorldObject.transform.position, f.transform.rotation);
            thingsToDestroy.Add(hp);
            hp.transform.parent = Target.WorldObject.transform;
        }
    }

    public override void Activate()
    {
        base.Activate();
        Name = "Freeze";
        // The abilities are marked here for the current round; OnRoundStartIn repeats this for
        // later rounds.
        foreach (BattleAbility ba in Target.ActiveAbilities)
        {
            ba.CastThisRound = true;
        }
    }

    public void OnRoundStartIn(int AccountRefID)
    {
        // Only the round start for the target's own account marks its abilities again.
        if (AccountRefID == Target.CachedAccount.ID)
        {
            foreach (BattleAbility ba in Target.ActiveAbilities)
            {
                ba.CastThisRound = true;
            }
        }        
    }

    public void OnCharacterArriveBack(CharacterManager src, BattleAbility ability)
    {
        if (src == Target)
        {
            // The MaterialSwapper check makes the burst, material swap and animator stop happen
            // once, even when several Freeze effects share one target.
            if (src.WorldObject.GetComponent<MaterialSwapper>() == null)
            {
			    GameObject fxLoad = (GameObject)Resources.Load("Cinematic/Prefabs/Freeze_Bang");
			    GameObject boost = (GameObject)Instantiate(fxLoad, src.WorldObject.transform.FindChild("b_Origin/b_Root").transform.position,fxLoad.transform.rotation);        
                src.WorldObject.AddComponent<MaterialSwapper>().Init("Freeze");
                src.WorldObject.GetComponent<Animator>().speed = 0;
            }
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
        // When Freeze effects are stacked, the exit visuals and MaterialSwapper removal wait until
        // none is left; the count is taken after base.Deactivate.
        if (Target.NumStatusEffect(Models.EffectTypes.Freeze) == 0)
        {
			GameObject fxLoad = (GameObject)Resources.Load("Cinematic/Prefabs/Freeze_Exit");
			GameObject boost = (GameObject)Instantiate(fxLoad, Target.WorldObject.transform.position,fxLoad.transform.rotation);
			Object.Destroy(boost,5);
            MaterialSwapper ms = Target.WorldObject.GetComponent<MaterialSwapper>();
            if (ms != null)
            {
                Destroy(ms);
            }
        }
        foreach (GameObject go in thingsToDestroy)
        {
            if (go != null)
            {
                Destroy(go);
            }
        }
        // Animator speed goes back to 1 even when other Freeze effects remain on the target.
        Target.WorldObject.GetComponent<Animator>().speed = 1;
        bm.OnCharacterArriveBack -= OnCharacterArriveBack;
        bm.OnRoundStartIn -= OnRoundStartIn;
        bm.OnVisualImpact -= OnVisualImpact;

    }

    public override string GetIconId()
    {
        return "iS1_23";
    }

    public override string GetStatusEffectSpriteId()
    {
        return "freeze";
    }

    #endregion
}
