/*
 * A character effect loader that only runs the base initialisation.
 */
using UnityEngine;

public class HologramCharacterController : CharacterEffectLoader
{
    public override void Init(CharacterManager cm)
    {
        base.Init(cm);
    }
}
