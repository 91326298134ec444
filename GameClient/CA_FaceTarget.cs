using UnityEngine;

// Causes the character to lookat the given target
public class CA_FaceTarget : CA_BaseAction
{

    public float Duration = 1.0f;   // Time it takes to look at the target
    public bool UsePosition;        // Instead of using the GameObject source, use PositionOverride
    public Vector3 PositionOverride;    // Position to force the character to look at (may be moved)

    public override void OnLoad()
    {
        base.OnLoad();
        ActionType = CineModAction.FaceTarget;
    }
    
    /// <summary>
    /// Event activated to look at the target
    /// </summary>
    public override void OnActivate()
    {
        base.OnActivate();

        // Every path needs a source and at least one sub-target, even the PositionOverride path,
        // which never reads SubTargets.
        if (Source == null)
            return;
        if (SubTargets == null)
            return;
        if (SubTargets.Count == 0)
            return;

        Transform sourceObject = transform;
        if (sourceObject == null || sourceObject.parent == null)
        {
            Debug.LogWarning("CA_FaceTarget: Attempted to access Transform.parent for null transform");
            return;
        }
        // A focus controller found under the parent takes priority over both iTween paths unless
        // ignoreForAbilities is set; it always focuses the first sub-target.
        CharacterFocusController focusController = sourceObject.parent.GetComponentInChildren<CharacterFocusController>();
        if(focusController != null && !focusController.ignoreForAbilities)
        {
            focusController.FocusOnCharacter(SubTargets[0]);
        }
        else if(UsePosition)
        {
            iTween.LookTo(Source.GetWorldObject(), iTween.Hash(
                "time", Duration,
                "looktarget", PositionOverride,
                "easetype", iTween.EaseType.linear
                                                            ));
        }
        else
        {
            // Only the first sub-target is faced; its position is read once, so a target moving
            // during Duration is not followed.
            GameObject targetObj = SubTargets[0].GetWorldObject();
            if (targetObj == null)
                return;
            
            iTween.LookTo(Source.GetWorldObject(), iTween.Hash(
                                                                "time", Duration,
                                                                "looktarget", targetObj.transform.position,
                                                                "easetype", iTween.EaseType.linear
                                                                ));
        }
        
    }
}
