/*
 * Negative swap-based effect that turns the target into a chicken. After the base activation runs,
 * it sets the display name, the swap prefab and the replacement id.
 */
using UnityEngine;

public class StatusEffect_Transmogrify : StatusEffect_SwapTarg
{
    public override void Init()
    {
        base.Init();
        Negative = true;
    }

    public override void Activate()
    {
        base.Activate();
        
        Name = "Chicken";
        SwapFX = (GameObject)Resources.Load("Cinematic/Prefabs/Transmogrify");
        newId = 1069;
    }

    public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability)
    {
        if (Target == targ)
        {
            // Only the affected target gets the statue-entry burst, which spawns at its world
            // position and is removed after five seconds.
            GameObject pfx = (GameObject)Resources.Load("Cinematic/Prefabs/Statue_Enter");
            GameObject fx = (GameObject)GameObject.Instantiate(pfx, Target.WorldObject.transform.position, pfx.transform.rotation);

            GameObject.Destroy(fx, 5f);
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    public override string GetIconId()
    {
        return "iS1_20";
    }

    public override string GetStatusEffectSpriteId()
    {
        return "chicken";
    }
}
