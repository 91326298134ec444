/*
 * Replaces a battle character's on-screen model and battle data at runtime, either from a prefab
 * loaded through Resources by character, evolution and skin IDs, or from a GameObject the caller
 * supplies. Every public entry point runs on a lazily created singleton and starts coroutines
 * there, so the work can finish after the caller has gone. The file-based path spawns the prefab
 * off-screen and registers its MecanimEventData with BattleManager, then hands off to
 * _loadCharacter. That coroutine moves the new model into place, swaps WorldObject and
 * CachedCharacter, restores health and effects or revives, and rewires components, with short
 * waits between the stages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Data;

public class CharacterLoader : MonoBehaviour {
    static CharacterLoader instance;
    public static CharacterLoader Instance
    {
        // Looks for a scene object named "CharacterLoader", creates it if there is none, then
        // reuses its CharacterLoader component or adds one, so repeated reads return the same
        // component.
        get
        {
            if (instance == null)
            {
                var target = GameObject.Find("CharacterLoader");

                if (target == null)
                {
                    target = new GameObject("CharacterLoader");
                }

                instance = target.GetComponent<CharacterLoader>();

                if (instance == null)
                {
                    instance = target.AddComponent<CharacterLoader>();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Each SwapCharacter call overwrites this field and _loadCharacter reads it after a frame's
    /// delay, so overlapping swaps use whichever FX was set last.
    /// </summary>
    public GameObject cachedSwapFX;

    /// <summary>
    /// The file-based swap adds the spawned model and the replaced model here, and OnDestroy
    /// destroys the entries that still exist.
    /// </summary>
    List<GameObject> thingsToDestroy = new List<GameObject>();

    int characterCount;
    bool characterLoaded;

    public List<CharacterManager> cms = new List<CharacterManager>();
    /// <summary>
    /// LoadHordeCharacter adds the revived slot's old world object here.
    /// </summary>
    public List<GameObject> destroyThese = new List<GameObject>();

    /// <summary>
    /// Stores the FX and starts the load on the singleton; no intro animation plays on this path.
    /// </summary>
    public static void SwapCharacter(int characterID, int evoNum, int skinId, CharacterManager targ, GameObject swapFX, BattleAbility ability, bool revive, bool carryOverItems)
    {
        CharacterLoader.Instance.cachedSwapFX = swapFX;
        Instance.StartCoroutine(Instance._swapCharacterFromFile(
            characterID, evoNum, skinId, targ, ability, revive, carryOverItems));
    }

    IEnumerator _swapCharacterFromFile(int characterID, int evoNum, int skinId,
        CharacterManager targ, BattleAbility ability, bool revive, bool carryOverItems,
        bool playIntroAnim = false)
    {
        // Set before the first yield, so the flag is already raised during the frame the coroutine
        // waits.
        targ.isSwapping = true;

        yield return null;
        var gc = GameMetadata.Characters[characterID];
        var ga = GameMetadata.Assets[gc.AssetBundleID];
        // Takes the text before the first dot. For Filename "hero.unity3d", skinId 2 and evoNum 3,
        // the path below is "Asset Bundles/Characters/HERO/prefabs/2/heroe3_2".
        var file = ga.Filename.Split('.')[0];
        string pathToLoad = string.Format("Asset Bundles/Characters/{0}/prefabs/{1}/{2}e{3}_{1}",
                                          file.ToUpper(), skinId, file, evoNum);

        Debug.Log("Loading Swap Character: " + pathToLoad);

        var swapCharacterPrefab = Resources.Load(pathToLoad) as GameObject;

        // Spawned far from the scene so it stays out of view until _loadCharacter moves it onto
        // the old model's position.
        var newGuy = Instantiate(swapCharacterPrefab,
                                 new Vector3(-10000, -10000, -10000),
                                 Quaternion.identity) as GameObject;
        thingsToDestroy.Add(newGuy);
        // The old model is only deactivated during the swap, so tracking it here lets OnDestroy
        // remove it later.
        thingsToDestroy.Add(targ.WorldObject);
        if (playIntroAnim)
            StartCoroutine(IntroAnim(newGuy));

        var battleCharacterModel = BattleSystem.BuildBattleCharacter(
            GameMetadata.Characters[characterID],
            targ.CachedCharacter.Level,
            evoNum,
            1);

        // With the same "hero" file this resolves to "Asset
        // Bundles/Characters/HERO/prefabs/heroEventDataNode".
        var eventDataPath = string.Format("Asset Bundles/Characters/{0}/prefabs/{1}EventDataNode",
                                          file.ToUpper(), file);

        var eventData = Resources.Load(eventDataPath, typeof(MecanimEventData)) as MecanimEventData;
        if (eventData)
        {
            // Uses the same asset bundle ID that _loadCharacter later gives the model's
            // MecanimEventEmitter, so the two match. The Contains check keeps the list free of
            // duplicates when the same character is swapped in again.
            eventData.id = battleCharacterModel.GetAssetBundleID();

            if (!BattleManager.Instance.characterEventDataNodes.Contains(eventData))
                BattleManager.Instance.characterEventDataNodes.Add(eventData);
        }
        else
        {
            DisplayUtils.LogError("Didn't find character event data");
        }
        // eventData may be null here; in that case _loadCharacter skips particle preloading.
        StartCoroutine(_loadCharacter(newGuy, battleCharacterModel, targ, ability, revive, carryOverItems, eventData));
    }

    /// <summary>
    /// Uses an existing GameObject instead of loading one. It passes no event data, so nothing is
    /// preloaded, and wo is not added to thingsToDestroy.
    /// </summary>
    public static void SwapCharacter(GameObject wo, int characterID, CharacterManager targ, int evoNum, GameObject swapFX, BattleAbility ability, bool revive, bool carryOverItems)
    {
        CharacterLoader.Instance.cachedSwapFX = swapFX;
        var battleCharacter = BattleSystem.BuildBattleCharacter(
            GameMetadata.Characters[characterID],
            targ.CachedCharacter.Level,
            evoNum,
            1);

        Instance.StartCoroutine(Instance._loadCharacter(wo, battleCharacter, targ, ability, revive, carryOverItems, null));
    }

    IEnumerator _loadCharacter(GameObject wo, BattleCharacterModel bc, CharacterManager targ, BattleAbility ability, bool revive, bool carryOverItems, MecanimEventData eventData)
    {
        APBattleHUD.HideActiveCharAbilities();
        yield return null;

        // Holds the old model's transform; the old model is still targ.WorldObject until the
        // switch below.
        var trans = targ.WorldObject.transform;

        if (cachedSwapFX != null)
        {
            // The FX appears at the old model's pose and is destroyed after 4.5 seconds.
            var newFX = Instantiate(cachedSwapFX, targ.WorldObject.transform.position, targ.WorldObject.transform.rotation) as GameObject;
            Destroy(newFX, 4.5f);
        }

        wo.transform.position = trans.position;
        wo.transform.rotation = trans.rotation;


        if (targ.blobShadow != null)
        {
            // BlobShadow.Create makes a shadow for the new model near the end.
            Destroy(targ.blobShadow.gameObject);
        }

        if (bc != null)
        {
            // Captured before CachedCharacter is replaced, so it compares the old character's
            // current Defense with its base Defense. In the non-revive branch this ratio is
            // applied to the new base, so 600 of 600 with a new base of 800 gives 800.
            var healthMultiplier = targ.Defense / targ.CachedCharacter.Defense;

            var actedOnEffects = new List<StatusEffect>();

            if (!revive)
            {
                // Collects every effect except BlitzDodge, Dodge, Focus and ChangeCover. Those
                // effects are removed now and reapplied after Init, while the four skipped types
                // are left in place.
                foreach (var effect in targ.ActiveEffects)
                {
                    if (effect.Type == EffectTypes.BlitzDodge || effect.Type == EffectTypes.Dodge ||
                        effect.Type == EffectTypes.Focus || effect.Type == EffectTypes.ChangeCover)
                    {
                        continue;
                    }

                    actedOnEffects.Add(effect);
                }

                // Remove these effects from the character
                foreach (var activeEffect in actedOnEffects)
                    targ.RemoveEffect(activeEffect);
            }

            // Make sure the wo is updated
            yield return new WaitForSeconds(0.1f);

            // Deactivate the old WO and switch to the new WO
            var woToBeDestroyed = targ.WorldObject;
            // Deactivated rather than destroyed, because the loader's OnDestroy destroys it later
            // when it was tracked.
            woToBeDestroyed.SetActive(false);

            targ.WorldObject = wo;
            wo.SetActive(true);
            // Clean
            targ.Clean();

            // Keeps the old data so its BattleCharacterID, and its items when carryOverItems is
            // set, pass to the new model.
            var oldBattleDataNode = targ.CachedCharacter;

            targ.CachedCharacter = bc;
            targ.CachedCharacter.BattleCharacterID = oldBattleDataNode.BattleCharacterID;
            if (carryOverItems)
                targ.CachedCharacter.EquippedItems = oldBattleDataNode.EquippedItems;

            // Runs after CachedCharacter is replaced, so it reads the new character's stats.
            targ.Init();

            // Read after Init and before the heal or the ratio is applied; the health bars use it
            // as their starting value.
            var preInitDefense = targ.Defense;
            
            if (revive)
            {
                // A revive heals by the new character's full base Defense, then reports a health
                // change for the last arrayPos entry.
                targ.ApplyHeal(targ, ability, targ.CachedCharacter.Defense);
                if (ability.arrayPos.Count > 0)
                {
                    var tempInt = ability.arrayPos[ability.arrayPos.Count - 1];
                    BattleManager.FindHealthChange(tempInt, string.Empty);
                }

                targ.isDead = false;
                targ.isVisuallyDead = false;

                // A revived character starts with no effects, including the four types kept above.
                targ.RemoveAllEffects();
            }
            else
            {
                targ.Defense = healthMultiplier * targ.CachedCharacter.Defense;
                Debug.Log("Target Defense [" + targ.Defense + "]");
                foreach (var effect in actedOnEffects)
                {
                    // Timed effects pass DisplayNumber in the position where untimed effects pass
                    // Duration.
                    if (effect.Timed)
                        targ.ApplyEffect(effect.Source, effect.AbilityRef, effect.Type.ToString(), effect.DisplayNumber, effect.Multiplier, effect.Potency);
                    else
                        targ.ApplyEffect(effect.Source, effect.AbilityRef, effect.Type.ToString(), effect.Duration, effect.Multiplier, effect.Potency);
                }
            }

            // Make sure the wo is updated
            yield return new WaitForSeconds(0.1f);

            targ.UIBattleCharacterNode.SetCharacterInfo(targ);

            yield return new WaitForSeconds(0.1f);


            // On a revive this reports the same health change a second time.
            if (ability != null && ability.arrayPos != null && ability.arrayPos.Count > 0)
            {
                var tempInt = ability.arrayPos[ability.arrayPos.Count - 1];
                BattleManager.FindHealthChange(tempInt, string.Empty);
            }
            
            // Get instant effects and apply them
            foreach (var effect in targ.ActiveEffects)
            {
                if (effect.Type == EffectTypes.BlitzDodge || effect.Type == EffectTypes.Dodge ||
                    effect.Type == EffectTypes.Focus || effect.Type == EffectTypes.ChangeCover)
                {
                    continue;
                }

                effect.InstantAffectTarget(effect.Target, effect.AbilityRef);
            }

            // Each bar is pointed at targ and scaled from the pre-heal value to the current
            // Defense.
            foreach (var healthBar in targ.healthBars)
            {
                healthBar.Source = targ;
                healthBar.ShowAndScale(preInitDefense, targ.Defense);
                healthBar.SyncBar();
            }

            var comps = wo.GetComponents<CinematicAbility>();
            var compCounter = 0;
            // Components are paired with AllAbilities by index, so the model must not have more
            // CinematicAbility components than the character has abilities.
            foreach (var comp in comps)
            {
                comp.Init(targ, targ.AllAbilities[compCounter]);
                compCounter++;
            }

            // Taken from the new model; the preloading below needs it whenever eventData exists.
            var animNode = targ.WorldObject.GetComponent<AnimController>();

            var bqAudioEvents = targ.WorldObject.GetComponents<BQAudioEvent>();
            for (var i = 0; i < bqAudioEvents.Length; i++)
            {
                var audEvent = bqAudioEvents[i] as BQAudioEvent;
                audEvent.Init();
            }

            // Preload animations
            if (eventData != null)
            {
                var entries = eventData.data;

                // For each entry, preloads particles for five ability states and six named
                // animation states.
                for (var i = 0; i < entries.Length; i++)
                {
                    var entry = entries[i];
                    BattleManager.Instance.PreloadAbilityParticles(targ, entry, animNode, AnimationNames.Ability01, animNode.Ability01State);
                    BattleManager.Instance.PreloadAbilityParticles(targ, entry, animNode, AnimationNames.Ability02, animNode.Ability02State);
                    BattleManager.Instance.PreloadAbilityParticles(targ, entry, animNode, AnimationNames.Ability03, animNode.Ability03State);
                    BattleManager.Instance.PreloadAbilityParticles(targ, entry, animNode, AnimationNames.Ability04, animNode.Ability04State);
                    BattleManager.Instance.PreloadAbilityParticles(targ, entry, animNode, AnimationNames.Ability05, animNode.Ability05State);
                    BattleManager.Instance.PreloadBQAnimationEventParticles(targ, entry, animNode, BQAnimationEvent.BQAnimationNames.Victory, animNode.VictoryState);
                    BattleManager.Instance.PreloadBQAnimationEventParticles(targ, entry, animNode, BQAnimationEvent.BQAnimationNames.Idle, animNode.IdleState);
                    BattleManager.Instance.PreloadBQAnimationEventParticles(targ, entry, animNode, BQAnimationEvent.BQAnimationNames.Death, animNode.DeathState);
                    BattleManager.Instance.PreloadBQAnimationEventParticles(targ, entry, animNode, BQAnimationEvent.BQAnimationNames.Stun, animNode.StunState);
                    BattleManager.Instance.PreloadBQAnimationEventParticles(targ, entry, animNode, BQAnimationEvent.BQAnimationNames.Hit, animNode.HitState);
                    BattleManager.Instance.PreloadBQAnimationEventParticles(targ, entry, animNode, BQAnimationEvent.BQAnimationNames.HitWeak, animNode.HitWeakState);
                }
            }

            var charsel = targ.WorldObject.GetComponent<CharacterSelector>();

            // Reuses the selector if the prefab has one; either way it is switched off so the new
            // model does not look selected.
            if (charsel == null)
            {
                targ._Selector = targ.WorldObject.AddComponent<CharacterSelector>();
            }
            else
            {
                targ._Selector = charsel;
            }

            targ._Selector.TurnOff();

            targ._Clickable = targ.WorldObject.GetComponentInChildren<ClickableCharacter>();

            targ.WorldObject.GetComponent<AnimController>().Init();

            var eventEmitter = targ.WorldObject.GetComponent<MecanimEventEmitter>();
            // Matches the eventData.id set during the file-based load, since both come from the
            // same character's asset bundle ID.
            eventEmitter.id = targ.CachedCharacter.GetAssetBundleID();

            var death = targ.WorldObject.GetComponent<DeactivateOnDeath>();
            if (death != null)
                death.Init(targ);

            BlobShadow.Create(targ);

            // Gives the event manager the whole list again, including any node added by this swap.
            MecanimEventManager.SetEventDataSource(BattleManager.Instance.characterEventDataNodes.ToArray());

            // The one-second reselect delay matches the one-second linear move to
            // StartingPosition.
            StartCoroutine(_selectChar(targ));
            iTween.MoveTo(targ.WorldObject,
                          iTween.Hash("time", 1.0f,
                                      "position", targ.StartingPosition,
                                      "easetype", "linear"));
            yield return new WaitForSeconds(0.1f);
            // We might have updated our status effects, so show that.
            APBattleHUD.UpdateAllStatusEffects();
        }
    }

    /// <summary>
    /// After one second, selects the character only if its account's team is taking the current
    /// turn.
    /// </summary>
    IEnumerator _selectChar(CharacterManager targ)
    {
        yield return new WaitForSeconds(1.0f);
        if (BattleManager.Instance.CurrentTeamID == targ.CachedAccount.ID)
        {
            BattleManager.Instance.CharacterSelected(targ);
        }
    }

    /// <summary>
    /// Sets the object's active state after the given delay.
    /// </summary>
    IEnumerator _delayDeactivate(float delay, GameObject go, bool act)
    {
        yield return new WaitForSeconds(delay);
        go.SetActive(act);
    }

    /// <summary>
    /// Destroying the singleton's GameObject triggers OnDestroy, which clears the tracked models.
    /// </summary>
    public static void Remove()
    {
        if (instance != null && instance.gameObject != null)
        {
            Destroy(instance.gameObject);
        }
    }

    public void OnDestroy()
    {
        foreach (var tempGo in thingsToDestroy)
            if (tempGo != null)
                Destroy(tempGo);
        Destroy(this);
    }

    /// <summary>
    /// Picks the first dead CharacterManager in BattleManager order and clears its isDead flag
    /// straight away. It then reloads that slot from file as a revive, with evolution 1, skin 1,
    /// its first active ability, no carried items and the intro animation. If no character is dead,
    /// it returns without doing anything.
    /// </summary>
    public static void LoadHordeCharacter(int id)
    {
        CharacterManager deadguy = null;

        foreach (CharacterManager targ in BattleManager.Instance.CharacterManagers)
        {
            if (targ.isDead)
            {
                deadguy = targ;
                deadguy.isDead = false;
                break;
            }
        }

        if (deadguy == null)
            return;

        if (deadguy.WorldObject != null)
            Instance.destroyThese.Add(deadguy.WorldObject);

        Instance.StartCoroutine(Instance._swapCharacterFromFile(id, 1, 1, deadguy, deadguy.ActiveAbilities[0], true, false, true));
    }

    /// <summary>
    /// Starts a second after spawning: adds a fader, then sets "levelup" for 0.1 seconds if it is
    /// not already set.
    /// </summary>
    IEnumerator IntroAnim(GameObject go)
    {
        yield return new WaitForSeconds(1f);

        var fader = go.AddComponent<FadeSelrolinCharacter>();
        fader.Fade(1f, 0f, 1f);

        var anim = go.GetComponent<Animator>();
        if (anim != null && !anim.GetBool("levelup"))
        {
            anim.SetBool("levelup", true);
            yield return new WaitForSeconds(.1f);
            anim.SetBool("levelup", false);
        }
    }
}
