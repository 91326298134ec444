/*
 * Shows a button icon for status effects gathered in a list; each Init call appends an effect,
 * sets the sprite from it and rewrites the label from the whole list.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * This script is for displaying a status effect icon
 */
public class StatusEffectIcon : iButton {
    public UISprite seIcon;
    public UILabel seText;
    public List<StatusEffect> effects = new List<StatusEffect>();

    public void Init(StatusEffect se)
    {
        // Only from the third mission on, in a battle whose mission ID isn't -1, and until the
        // tutorial tap event has passed.
        if (Account.CurrentMission >= 3 && BattleManager.Instance.CachedBattleData.MissionID != -1
            && !TutorialManager.Instance.TutorialEventPassed(TutorialEvent.OnBattleHUD_ThirdBattle_TappedStatusEffect))
        {
            gameObject.tag = "TutorialHighlight";
            iTween.ShakeScale(gameObject, iTween.Hash("ignoretimescale", true, "amount", new Vector3(0.3f, 0.3f, 0f), "time", 0.9f, "delay", 0.5f));
        }
        effects.Add(se);
        DisplayUtils.SetStatusEffectIcon(se, seIcon);
        if (se.Timed)
        {
            int turns = GetMaxTurns();
            // Counts of 0, 1 or 100 and above leave the label blank; a maximum of 5 shows "5".
            if (turns > 1 && turns < 100)
            {
                seText.text = turns.ToString();
            }
            else
            {
                seText.text = string.Empty;
            }
        }
        else
        {
            // Untimed effects show how many effects were added, so two Init calls show "2".
            seText.text = GetStacks().ToString();
        }
    }

    public int GetTotalPotency()
    {
        int potency = 0;

        foreach (StatusEffect se in effects)
        {
            // Each potency rounds up before summing, so 1.2 and 0.5 give 2 + 1 = 3.
            potency += Mathf.CeilToInt(se.Potency);
        }

        return potency;
    }

    public int GetMaxTurns()
    {
        // Starting at zero makes an empty list return 0.
        int maxTurns = 0;

        foreach (StatusEffect se in effects)
        {
            if (se.DisplayNumber > maxTurns)
            {
                maxTurns = se.DisplayNumber;
            }
        }

        return maxTurns;
    }
    public int GetStacks()
    {
        return effects.Count;
    }

    public string GetDisplayValue()
    {
        // Throws if Init has never added an effect.
        return effects[0].GetDisplayValue();
    }
}
