/*
 * Carries unspent action points from one of the owner's rounds into the next. At round end it
 * stores up to Multiplier of the remaining bm.AP. At round start it adds them back and shows one
 * "1ap" sprite per point. The two round handlers share the hoard field and must run in
 * end-then-start order.
 */
using UnityEngine;
using System.Collections;

public class BattleAbilityEffect_Hoard : BattleAbilityEffect
{
    /// <summary>
    /// The number of points saved at round end; it is reset to 0 once granted.
    /// </summary>
    int hoard = 0;

    public BattleAbilityEffect_Hoard()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        bm.OnRoundStartIn += OnRoundStartIn;
        bm.OnRoundEndOut += OnRoundEndOut;

    }

    public void OnRoundStartIn(int AccountRefID)
    {
        if (Source.CachedAccount.ID == AccountRefID)
        {
            // A dead Source returns before granting, so the saved points stay in hoard.
            if (Source.isDead)
            {
                return;
            }
            bm.AP += hoard;
            StartCoroutine(_showAmps(hoard));
            hoard = 0;
        }
    }

    public void OnRoundEndOut(int AccountRefID)
    {
        if (Source.CachedAccount.ID == AccountRefID)
        {
            if (bm.AP > 0)
            {
                // Multiplier is truncated to an int. With Multiplier 2 and 3 AP left, hoard is 2.
                // When no AP is left, hoard keeps its previous value, which is 0 after a grant.
                hoard = Mathf.Min((int)AbilityEffectRef.Multiplier, bm.AP);
            }
        }
    }

    /// <summary>
    /// This coroutine runs on this component and waits 0.25 seconds before each sprite.
    /// </summary>
    private IEnumerator _showAmps(int count)
    {
        for (int i = 0; i < count; i++)
        {
            yield return new WaitForSeconds(0.25f);
            BattleText.FloatingSprite(Source, "1ap", Source.floatingSprites++ * 0.4f);
        }
    }

    public void OnDestroy()
    {
        bm.OnRoundStartIn -= OnRoundStartIn;
        bm.OnRoundEndOut -= OnRoundEndOut;

    }
}
