/// <summary>
/// This effect sets the target to be invicible for the duration, so that lethal damage and negative status effects upon it dont do anything
/// </summary>
public class BattleAbilityEffect_Invincibility : BattleAbilityEffect
{
    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);
        BattleEvents.OnDamageAllocation += OnDamageAllocation;
        BattleEvents.OnRemoteDamageAllocation += OnRemoteDamageAllocation;
        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
    }

    public override void Remove()
    {
        base.Remove();
        BattleEvents.OnDamageAllocation -= OnDamageAllocation;
        BattleEvents.OnRemoteDamageAllocation -= OnRemoteDamageAllocation;
        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
    }

    /// <summary>
    /// Local and remote damage follow the same rule. A hit that would leave the owner at zero
    /// health or below is cancelled outright, while a hit that leaves health above zero passes
    /// unchanged.
    /// </summary>
    void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float amount)
    {
        if (SourceCharacter == null)
            return;

        if (SourceCharacter != target)
            return;
        
        // With 30 health, a 30-point hit leaves 0, which is not above zero, so amount becomes 0. A
        // 20-point hit leaves 10 and goes through in full.
        if (SourceCharacter.CachedCharacter.CurrentHealth - amount > 0)
            return;

        amount = 0;
    }

    void OnRemoteDamageAllocation(string source, int sourceLanguageId, CharacterManager target, ref float amount)
    {
        if (SourceCharacter == null)
            return;

        if (SourceCharacter != target)
            return;

        if (SourceCharacter.CachedCharacter.CurrentHealth - amount > 0)
            return;

        amount = 0;
    }

    void OnStatusEffectAdded(TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleStatusEffectModel model, ref bool cancelApplication)
    {
        if (SourceCharacter == null)
            return;

        // The target is matched by the owner's BattleCharacterGuid, because the status model names
        // its target by guid rather than by manager.
        if (model.Target != SourceCharacter.CachedCharacter.BattleCharacterGuid)
            return;

        // Positive effects are still allowed; only negative ones are blocked through
        // cancelApplication.
        if (!model.IsNegative)
            return;

        cancelApplication = true;
    }
}
