using UnityEngine;

/// <summary>
/// Destroys the effect it sits on when the character given to Init is unloaded, or when the battle
/// is unloaded, so effects left in the scene go with their owner.
/// </summary>
public class DestroyOnUnload : MonoBehaviour
{
    CharacterManager source;

    /// <summary>
    /// Can be called again to change the owner; the handlers are added only once.
    /// </summary>
    public void Init(CharacterManager cm)
    {
        source = cm;

        BattleEvents.OnCharacterUnloaded -= OnCharacterUnloaded;
        BattleEvents.OnBattleUnloaded -= OnBattleUnloaded;
        BattleEvents.OnCharacterUnloaded += OnCharacterUnloaded;
        BattleEvents.OnBattleUnloaded += OnBattleUnloaded;
    }

    void OnCharacterUnloaded(CharacterManager unloaded)
    {
        if (source != null && unloaded == source)
        {
            Destroy(gameObject);
        }
    }

    void OnBattleUnloaded()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        BattleEvents.OnCharacterUnloaded -= OnCharacterUnloaded;
        BattleEvents.OnBattleUnloaded -= OnBattleUnloaded;
    }
}
