using UnityEngine;
using System;

using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

/// <summary>
/// Base of every battle status effect. Subclasses override the hooks they need; every base hook
/// here but Remove (which takes the effect off its character) does nothing or returns a fixed
/// default.
/// </summary>
public class StatusEffect : MonoBehaviour 
{
	public CharacterManager Source;
	public CharacterManager Target;
	public EffectTypes Type;

	public  string Name = "Status Effect";
	public float Potency;
    public float Multiplier;
	public bool Negative;
	public int DisplayNumber;
	public bool Timed = true;
	public int Duration;
	public BattleAbility AbilityRef;

	protected BattleManager bm;

	// Names of the same state in effects written against the model-based version of this class.
	public CharacterManager TargetCharacter { get { return Target; } set { Target = value; } }
	public CharacterManager SourceCharacter { get { return Source; } set { Source = value; } }
	public GameObject fx;
	public bool happened;

	/// <summary>
	/// The effect as a battle model. An effect applied by name gets one made from its fields on
	/// first use; Stacks starts at Duration.
	/// </summary>
	public BattleStatusEffectModel Data
	{
		get
		{
			if (data == null)
			{
				data = new BattleStatusEffectModel();
				data.Id = Guid.NewGuid();
				data.Type = Type;
				data.Source = Source == null ? Guid.Empty : Source.BattleCharacterGuid;
				data.Target = Target == null ? Guid.Empty : Target.BattleCharacterGuid;
				data.SourceAbility = AbilityRef == null || AbilityRef.AbilityRef == null ? 0 : AbilityRef.AbilityRef.ID;
				data.SourceAccount = Source == null ? 0 : Source.TeamId;
				data.Stacks = Duration;
				data.Potency = Potency;
				data.IsNegative = Negative;
				data.IsVisible = true;
				data.FXOverride = string.Empty;
				data.IconOverride = string.Empty;
			}
			return data;
		}
		set { data = value; }
	}
	private BattleStatusEffectModel data;

	/// <summary>
	/// Remaining stacks or rounds, kept in Data; the icon shows it.
	/// </summary>
	public int Stacks
	{
		get { return Data.Stacks; }
		set
		{
			Data.Stacks = value;
			DisplayNumber = value;
		}
	}

	/// <summary>
	/// Takes the effect off its character, which destroys it; effects that listen to battle
	/// events unhook them here. Also runs when the effect is destroyed.
	/// </summary>
	public virtual void Remove()
	{
		if (Target != null && Target.ActiveEffects.Contains(this))
		{
			Target.RemoveEffect(this);
		}
	}
	
	// Use this for initialization
	public virtual void Init () 
	{
		// Each subclass that subscribes to battle events in Init relies on this being set first,
		// so overrides must call base.Init before using bm.
		bm = BattleManager.Instance;
	}

	public virtual void Activate ()
	{
	}

	public virtual void Deactivate ()
	{
	}

	public virtual void IncreaseEffect ()
	{
	}

	public virtual void CompleteEffect ()
	{
	}

	/// <summary>
	/// Returns a fixed placeholder unless a subclass overrides it.
	/// </summary>
	public virtual string GetDisplayValue ()
	{
		return "Undefined";
	}

    public virtual string GetIconId()
    {
        return IconId();
    }

    protected virtual string IconId()
    {
        // Default icon for effects that do not pick their own.
        return "iS1_0";
    }

	public virtual void AffectTarget(CharacterManager _Source, BattleAbility _AbilityRef)
	{

	}

    public virtual void InstantAffectTarget(CharacterManager src, BattleAbility ability)
    {
    }

    public virtual string GetStatusEffectSpriteId()
    {
        return "Undefined";
    }

    /// <summary>
    /// Lets a subclass refuse to be applied. Returning false means the effect should not go on the
    /// character; the base always allows it.
    /// </summary>
    public virtual bool PreApply(CharacterManager target)
    {
        return true;
    }

	/// <summary>
	/// Unity calls OnDestroy when the component is destroyed, so this is the single place where
	/// Deactivate cleanup runs for subclasses that override OnObjectDestroy.
	/// </summary>
	public void OnDestroy()
	{
		OnObjectDestroy();
		Remove();
	}

	public virtual void OnObjectDestroy()
	{
	}

    // StatusEffect Abilities
    public static EffectTypes GetEffectTypeFromString(string s)
    {
        switch (s)
        {
            case ("Adrenaline"): { return EffectTypes.Adrenaline; }
            case ("Ambush"): { return EffectTypes.Ambush; }
            case ("Bitten"): { return EffectTypes.Bitten; }
            case ("Blessed"): { return EffectTypes.Blessed; }
            case ("Bloodlust"): { return EffectTypes.Bloodlust; }
            case ("Buff"): { return EffectTypes.Buff; }
            case ("Combo"): { return EffectTypes.Combo; }
            case ("Concentrate"): { return EffectTypes.Concentrate; }
            case ("CounterInjure"): { return EffectTypes.CounterInjure; }
            case ("CounterSlow"): { return EffectTypes.CounterSlow; }
            case ("Cursed"): { return EffectTypes.Cursed; }
            case ("Damnation"): { return EffectTypes.Damnation; }
            case ("Disrupt"): { return EffectTypes.Disrupt; }
            case ("Doom"): { return EffectTypes.Doom; }
            case ("DragonBlood"): { return EffectTypes.DragonBlood; }
            case ("DragonsBane"): { return EffectTypes.DragonsBane; }
            case ("EMP"): { return EffectTypes.EMP; }
            case ("Enrage"): { return EffectTypes.Enrage; }
            case ("Exposed"): { return EffectTypes.Exposed; }
            case ("Freeze"): { return EffectTypes.Freeze; }
            case ("GuardianTarget"): { return EffectTypes.GuardianTarget; }
            case ("HealOverTime"): { return EffectTypes.HealOverTime; }
            case ("Lycanthropy"): { return EffectTypes.Lycanthropy; }
            case ("LycanthropyInstant"): { return EffectTypes.Lycanthropy; }
            case ("MarkOfLight"): { return EffectTypes.MarkOfLight; }
            case ("Meditate"): { return EffectTypes.Meditate; }
            case ("Parry"): { return EffectTypes.Parry; }
            case ("Poison"): { return EffectTypes.Poison; }
            case ("Polymorph"): { return EffectTypes.Polymorph; }
            case ("Prime"): { return EffectTypes.Prime; }
            case ("Provoke"): { return EffectTypes.Provoke; }
            case ("Reanimate"): { return EffectTypes.Reanimate; }
            case ("Shield"): { return EffectTypes.Shield; }
            case ("Shrink"): { return EffectTypes.Shrink; }
            case ("Shroud"): { return EffectTypes.Shroud; }
            case ("Shunt"): { return EffectTypes.Shunt; }
            case ("Sleep"): { return EffectTypes.Sleep; }
            case ("Slow"): { return EffectTypes.Slow; }
            case ("Statue"): { return EffectTypes.Statue; }
            case ("Stun"): { return EffectTypes.Stun; }
            case ("Stealth"): { return EffectTypes.Stealth; }
            case ("Sunbeam"): { return EffectTypes.Sunbeam; }
            case ("Thorns"): { return EffectTypes.Thorns; }
            case ("Transmogrify"): { return EffectTypes.Transmogrify; }
            case ("Weaken"): { return EffectTypes.Weaken; }
            case ("Wounded"): { return EffectTypes.Wounded; }
            // Unknown, misspelled or null names fall back to Adrenaline rather than failing, so a
            // bad name silently becomes that buff.
            default: { return EffectTypes.Adrenaline; }
        }
    }
}
