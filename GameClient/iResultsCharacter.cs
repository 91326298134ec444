/*
 * Shows one character's result tile. Set hides every widget through Disable, fills in the level,
 * the optional gem cost and the icon, then starts the Intro coroutine that fades them back in. For
 * a dead character, Intro also fades in the cost and drops the skull in from five times its size.
 * Clicks are turned back on here only in that dead branch.
 */
using System.Collections;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class iResultsCharacter : iButton
{
    public UILabel Cost;
    public UILabel Level;
    public UISprite LevelBG;
    public UISprite Icon;
    public UISprite Skull;
    
    /// <summary>
    /// Cost is optional and null-checked; the other widgets must be assigned.
    /// </summary>
    public void Disable()
    {
        // Hide everything
        if (Cost != null)
            Cost.alpha = 0f;
        Level.alpha = 0f;
        LevelBG.alpha = 0f;
        Icon.alpha = 0f;
        Skull.alpha = 0f;
        
        clicksDisabled = true;
    }
    
    public void Set(CharacterData c, bool isDead)
    {
        Disable();
        
        _ID = c.CharacterID;

        // Level
        Level.text = c.Level.ToString();
        
        // Cost
        if (Cost != null)
            Cost.text = c.FinishTrainingCost + DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gems);
        
        // Icon
        DisplayUtils.SetCharacterIcon(c.CharacterID, c.Evolution, Icon, isDead);
        
        StartCoroutine(Intro(c, isDead));
    }
    
    private IEnumerator Intro(CharacterData c, bool isDead)
    {
        TweenAlpha.Begin(Icon.gameObject, 0.25f, 1f);
        TweenAlpha.Begin(Level.gameObject, 0.25f, 1f);
        TweenAlpha.Begin(LevelBG.gameObject, 0.25f, 1f);
        
        yield return new WaitForSeconds(0.15f);
        
        if (isDead)
        {
            if (Cost != null)
                TweenAlpha.Begin(Cost.gameObject, 0.35f, 1f);
            
            TweenAlpha.Begin(Skull.gameObject, 0.25f, 1f);
            // The skull tweens from five times its resting scale back down to that scale over 0.25
            // seconds, e.g. from 5 to 1.
            TweenScale sta = TweenScale.Begin(Skull.gameObject, 0.25f);
            sta.to = Skull.cachedTransform.localScale;
            sta.from = Skull.cachedTransform.localScale * 5;
            
            yield return new WaitForSeconds(0.35f);
            
            clicksDisabled = false;
        }
    }
}
