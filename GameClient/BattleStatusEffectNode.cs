/*
 * Shows one status effect icon on a battle character and collects the effects it stands for. The
 * border is tinted by whether the effect is dispellable and negative, and the class reports
 * combined potency and the stack count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleStatusEffectNode : MonoBehaviour
{
    public Image seBorder;
    public Image seIcon;
    public LocalizedText seText;

    [HideInInspector]
    public List<StatusEffect> effects = new List<StatusEffect>();

    public void Init(BattleCharacterNode owner, StatusEffect se)
    {
        if (se == null)
        {
            return;
        }

        effects.Add(se);

        DisplayUtils.SetStatusEffectIcon(se, seIcon);

        if (se.Data.IsDispellable)
        {
            seBorder.color = se.Data.IsNegative ? new Color(0.7f, 0, 0) : new Color(0, 0.9f, 1);
        }
        else
        {
            seBorder.color = new Color(0.8f, 0.8f, 0.24f);
        }

        int stacks = GetStacks();
        // The count appears only above one stack; otherwise a single space is shown.
        seText.SetText(stacks > 1 ? stacks.ToString() : " ");
    }

    public int GetTotalPotency(bool multiplyByStacks = false)
    {
        int potency = 0;

        foreach (var ef in effects)
        {
            // Each potency is floored before any multiplication, so 2.7 with 3 stacks and
            // multiplyByStacks adds 2 × 3 = 6.
            potency += Mathf.FloorToInt(ef.Data.Potency) * (multiplyByStacks ? ef.Data.Stacks : 1);
        }

        return potency;
    }

    public int GetStacks()
    {
        int stacks = 0;

        foreach (var ef in effects)
        {
            if (ef.Data.Stacks > stacks)
            {
                stacks = ef.Data.Stacks;
            }
        }

        return stacks;
    }
}
