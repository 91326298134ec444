/*
 * Binds the tooltip's child labels and sprites by their object names in Init, which also hides the
 * tooltip, and then fills them from an Ability in either ShowAbility overload. Each overload
 * activates the tooltip, asks the ability for its description using the character's Offense and
 * Defense, hides the status effect icon and writes the AP cost.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class AbilityToolTip : MonoBehaviour
{
    public UILabel abilityDesc;
    public UILabel abilityName;
    public UILabel abilityCost;
    public UISprite abilityCostBG;
    public UISprite statusEffectIcon;
    public void Init()
    {
        // Children are matched by exact object name, and if several share a name the last one
        // found is kept; a name that never matches leaves its field as it was.
        UILabel[] lables = GetComponentsInChildren<UILabel>();
        foreach( UILabel l in lables )
        {
            if( l.name == "AbilityDesc" )
            {
                abilityDesc = l;
                continue;
            }

            if( l.name == "AbilityName" )
            {
                abilityName = l;
                continue;
            }

            if( l.name == "AbilityCost" )
            {
                abilityCost = l;
                continue;
            }
        }

        UISprite[] sprites = GetComponentsInChildren<UISprite>();

        foreach( UISprite s in sprites )
        {
            if( s.name == "AbilityCostBG" )
            {
                abilityCostBG = s;
                continue;
            }

            if( s.name == "StatusEffect" )
            {
                statusEffectIcon = s;
                continue;
            }
        }

        // The tooltip stays hidden until a ShowAbility call activates it again.
        gameObject.SetActive( false );
    }

    public void ShowAbility( Ability ability, BattleCharacterModel character )
    {
        gameObject.SetActive( true );
        abilityDesc.text = ability.GetDescription(character.Offense, character.Defense);
        abilityName.text = ability.Name;
        abilityCostBG.enabled = true;
        statusEffectIcon.enabled = false;

        // A zero AP cost is shown as the letter "T" rather than "0", so a cost of 3 prints "3" and
        // a cost of 0 prints "T".
        if( ability.APCost == 0 )
        {
            abilityCost.text = "T";
        }
        else
        {
            abilityCost.text = ability.APCost.ToString();
        }

        abilityCost.enabled = true;
    }

    /// <summary>
    /// Mirrors the overload above for a CharacterManager, so a change to one overload's display
    /// logic needs the same change here.
    /// </summary>
    public void ShowAbility( Ability ability, CharacterManager character )
    {
        gameObject.SetActive( true );
        abilityDesc.text = ability.GetDescription(character.Offense, character.Defense);
        abilityName.text = ability.Name;
        abilityCostBG.enabled = true;
        statusEffectIcon.enabled = false;

        if( ability.APCost == 0 )
        {
            abilityCost.text = "T";
        }
        else
        {
            abilityCost.text = ability.APCost.ToString();
        }

        abilityCost.enabled = true;
    }
}
