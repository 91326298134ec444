/*
 * Spawns outroFX at the b_Origin bone when a round ends after this object's character was
 * defeated. A defeat only sets a flag, and the round-end handler consumes it.
 */
using UnityEngine;

public class RobotHordeOutroFX : MonoBehaviour {

    public GameObject outroFX;

    bool happened = false;
    GameObject fx;
    public Vector3 fxOffset = Vector3.zero;

    public RobotHordeOutroFX() {

    }

    void Start()
    {
        BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
        BattleEvents.OnRoundEndOut += OnRoundEnd;
    }

    void OnDestroy()
    {
        BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
        BattleEvents.OnRoundEndOut -= OnRoundEnd;
    }


    void OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
    {
        // Defeats of other characters are ignored; the match compares the character's world object
        // with this object itself.
        if (character.GetWorldObject() != gameObject)
        {
            return;
        }
        happened = true;
    }

    void OnRoundEnd(int val)
    {
        if (!happened)
        {
            return;
        }
        // Clearing the flag first means later round ends spawn nothing until another defeat.
        happened = false;
        fx = BattleManager.LoadFX(outroFX, gameObject, "b_Origin", string.Empty);
        BattleSceneLoader.AddChild(fx.transform, BattleSceneLoader.BattleObjectTypes.Effects);
        fx.transform.localPosition += fxOffset;
    }

}
