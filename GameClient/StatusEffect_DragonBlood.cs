/*
 * A swap effect that loads its own swap visual on activation and picks one of two character IDs
 * using the battle's random generator.
 */
using UnityEngine;

public class StatusEffect_DragonBlood : StatusEffect_SwapTarg
{
	public override void Init ()
	{
		base.Init ();
		Negative = false;
	}

	public override void Activate ()
	{
		base.Activate ();
	
		Name = "Blood of the Wyrm";

        SwapFX = (GameObject)Resources.Load("Cinematic/Prefabs/DragonBlood");

		// Swap to character 1081 or 1085 at random.
		if(bm.Rng.Next(0, 2)==0)
		{
			newId = 1081;
		}
		else
		{
			newId = 1085;
		}
	}

    public override string GetIconId()
    {
        return "iS1_31";
    }

    public override string GetStatusEffectSpriteId()
    {
        return "dragonblood";
    }
}
