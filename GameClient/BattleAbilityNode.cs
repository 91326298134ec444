using UnityEngine;
using UnityEngine.UI;

using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// An ability button of the battle HUD: shows the ability's icon and AP cost, and a tap selects it
/// on the BattleManager, which then waits for a target.
/// </summary>
public class BattleAbilityNode : MonoBehaviour
{
    public RawImage Icon;
    public LocalizedText APCost;

    private BattleAbility Ability;

    #region Public APIs
    public void Init(BattleAbility ability)
    {
        Ability = ability;
        if (ability == null)
        {
            return;
        }

        DisplayUtils.SetAbilityIcon(ability.AbilityRef, Icon);
        APCost.SetText(ability.APCost.ToString());
    }

    /// <summary>
    /// Selecting needs enough AP and no cast of this ability yet this round; otherwise the AP cost
    /// shakes and the selection is canceled.
    /// </summary>
    public void OnTapped()
    {
        if (Ability == null)
        {
            return;
        }

        BattleManager bm = BattleManager.Instance;
        bm.AbilityClicked(Ability.Source, Ability);

        if (Ability.APCost <= bm.AP && !Ability.CastThisRound)
        {
            bm.AbilitySelected(Ability.Source, Ability);
        }
        else
        {
            LeanTween.punchScale(APCost.gameObject, 0.1f, 0.33f);
            bm.AbilityCanceled(Ability.Source, Ability);
        }
    }
    #endregion
}
