/*
 * Makes every ability of the Source free for the opening action, if a chance rolled once at Init
 * succeeds. On success, Init subscribes to three battle events. Battle start sets every ability's
 * APCost to 0. The Source's next completed ability restores costs from each ability's
 * AbilityRef.APCost. The first cinematic activation afterwards shows a "firststrike" sprite.
 */
using UnityEngine;

public class BattleAbilityEffect_FirstStrike : BattleAbilityEffect{
    /// <summary>
    /// Records whether Init subscribed, so OnDestroy only unsubscribes handlers that were added.
    /// </summary>
    private bool isActive;
    /// <summary>
    /// Set at battle start and cleared once the sprite has been shown.
    /// </summary>
    private bool hasTriggered;
    public BattleAbilityEffect_FirstStrike() {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(src, ability, abilityEffect);
        cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
        if (cachedRand < _Chance) {
            isActive = true;
            bm.OnBattleStartOut += OnBattleStartOut;
            bm.OnAbilityComplete += OnAbilityComplete;
            bm.OnCinematicAbilityActivate += OnCinematicAbilityActivate;
        }
    }
    /// <summary>
    /// hasTriggered is set inside the loop, so it stays false if the Source has no abilities.
    /// </summary>
    public void OnBattleStartOut() {
        foreach (BattleAbility ba in Source.AllAbilities) {
            hasTriggered = true;
            ba.APCost = 0;
        }
    }

    /// <summary>
    /// Runs every time the Source completes an ability. Later calls rewrite the same base costs, so
    /// only the first one changes anything.
    /// </summary>
    public void OnAbilityComplete(CharacterManager src, BattleAbility ability) {
        if (src == Source) {
            foreach (BattleAbility ba in Source.AllAbilities) {
                ba.APCost = ba.AbilityRef.APCost;
            }
            foreach (BattleAbility ab in Source.ActiveAbilities) {
                ab.APCost = ab.AbilityRef.APCost;
            }
        }
    }

    public void OnCinematicAbilityActivate(CharacterManager src, BattleAbility ability) {
        if (src != Source) return;
        if (hasTriggered) {
            BattleText.FloatingSprite(Source, "firststrike", 0);
            hasTriggered = false;
        }

    }

    public void OnDestroy() {
        if (!isActive) return;
        bm.OnBattleStartOut -= OnBattleStartOut;
        bm.OnAbilityComplete -= OnAbilityComplete;
        bm.OnCinematicAbilityActivate -= OnCinematicAbilityActivate;
    }

}
