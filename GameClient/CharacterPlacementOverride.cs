/*
 * Places its object at Override, flipping z by team once Init has supplied the character.
 */
using UnityEngine;

public class CharacterPlacementOverride : CharacterEffectLoader {

    public Vector3 Override = Vector3.zero;
    private CharacterManager cachedSource;

    public CharacterPlacementOverride() {

    }

    public override void Init(CharacterManager cm) {
        cachedSource = cm;
    }

    public void Set() {
        // Without a character z stays as set; for a TeamId unequal to Account.AccountID, Override
        // (0,1,2) becomes (0,1,-2).
        transform.localPosition = new Vector3(Override.x, Override.y, cachedSource == null ? Override.z : cachedSource.TeamId == Account.AccountID ? Override.z : Override.z * -1);
    }
}
