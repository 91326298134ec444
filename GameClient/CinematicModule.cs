/*
 * A base component for cinematic triggers and actions on a character's object. Load sets the
 * source and calls OnLoad, and Trigger activates every module under the same parent that shares
 * this non-empty ActionId. Activate runs OnActivate either immediately or through a coroutine
 * after ActivationDelay. Subclasses override the On hooks, and OnDestroy calls OnUnload so event
 * subscriptions are released.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CinematicModule : MonoBehaviour
{
    public float ActivationDelay = 0f;
    public string ActionId = string.Empty;

    [HideInInspector]
    public CharacterManager Source;

    [HideInInspector]
    public List<CharacterManager> SubTargets;

    private static string animPlayedTriggerActionId = string.Empty;

    public void Load(CharacterManager source)
	{
        Source = source;

		OnLoad();
    }

    public void Trigger(List<CharacterManager> subtargets)
	{
        if (this == null)
			return;
        if (transform == null)
			return;

        // Searching from the parent covers modules on sibling objects as well as this one. Without
        // a parent, the search starts at this object.
        Transform parent = null;
        if (transform.parent != null)
        {
            parent = transform.parent;
        }
        else
        {
            parent = transform;
        }

		foreach (var i in parent.GetComponentsInChildren<CinematicModule>())
		{
			if (i == null)
				continue;
			if (i.ActionId.Length == 0)
				continue;
            if (i.ActionId != ActionId)
				continue;

            i.Activate(subtargets);
		}
    }

    public void Activate(List<CharacterManager> subtargets)
	{
        SubTargets = subtargets;

        if (GetType() == typeof(CT_AnimationPlayed))
        {
            CT_AnimationPlayed animPlayed = (CT_AnimationPlayed)this;
            if (animPlayed.AnimationName == "Idle")
            {
                // Remembers the ActionId fired by an Idle animation trigger. The field is static,
                // so all modules share it.
                animPlayedTriggerActionId = ActionId;
            }
        }

        // Modules in the remembered Idle group skip the battle processing delay, while all others
        // hold processing for ActivationDelay.
        if (ActionId != animPlayedTriggerActionId)
        {
            BattleManager.DelayProcessing(ActivationDelay);
        }

        if (ActivationDelay > 0)
        {
            if (this.isActiveAndEnabled)
                StartCoroutine(BeginActivationDelay());
            else
                Debug.LogFormat("BeginActivationDelay failed due to inactive object");
        }
        else
        {
            OnActivate();
        }
    }

	public virtual void OnLoad()
	{

	}

    public virtual void OnUnload()
	{

	}

    public virtual void OnActivate()
	{

	}

    public virtual string GetString()
    {
        return string.Empty;
    }

	public virtual float GetDerivedValue()
	{
		return this.ActivationDelay;
	}

    private IEnumerator BeginActivationDelay()
    {
        yield return new WaitForSeconds(ActivationDelay);

        OnActivate();
    }

    void OnDestroy()
    {
        OnUnload();
    }
}
