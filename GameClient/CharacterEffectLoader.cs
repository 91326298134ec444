using UnityEngine;

/// <summary>
/// Base for components on a character's model that set up extra effects for the character the
/// model belongs to (weapons, parts, intro effects). Init is called with the character's manager
/// once the model is loaded; subclasses override it, and this base version does nothing.
/// </summary>
public abstract class CharacterEffectLoader : MonoBehaviour
{
    public virtual void Init(CharacterManager cm)
    {
    }
}
