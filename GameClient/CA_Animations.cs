/*
 * Two cinematic actions that drive a Unity Animator when activated: CA_PlayAnimation acts on the
 * source character, and CA_PlayTargetAnimation acts on each sub-target other than the source that
 * is not visually dead. Both take the first Animator found in the character's object or its
 * children. They either fire a trigger named AnimationName or play that state directly, depending
 * on UseParam.
 */
using UnityEngine;

public class CA_PlayAnimation : CA_BaseAction {
	public bool UseParam = false;
	public string AnimationName = string.Empty;

	public CA_PlayAnimation() : base() { }

	public override void OnLoad() {
		base.OnLoad();
		ActionType = CineModAction.PlayAnimation;
    }
    public override void OnActivate() {
        base.OnActivate();

		if (Source == null) return;

		// An empty name means nothing is configured, so activation does nothing.
		if (AnimationName.Length == 0) return;

		Animator animator = Source.GetWorldObject().GetComponentInChildren<Animator>();

		// An animator whose speed is at or below 0.01, such as a paused one, is left untouched.
		if (animator != null && animator.speed > 0.01f) {
			if (UseParam) { // For animator triggers
				animator.SetTrigger(AnimationName);
			}
			else {
				animator.Play(AnimationName);
			}
		}
    }
}


public class CA_PlayTargetAnimation : CA_BaseAction {
	public bool UseParam = false;
	public string AnimationName = string.Empty;

	public CA_PlayTargetAnimation() : base() { }

	public override void OnLoad() {
		base.OnLoad();
		ActionType = CineModAction.PlayTargetAnimation;
    }
    public override void OnActivate() {
        base.OnActivate();

		if (AnimationName.Length == 0) return;

		if (SubTargets == null) return;
		foreach(CharacterManager target in SubTargets) {
			// The source is skipped even when it appears among SubTargets.
			if (target == Source) continue;

			if (target.isVisuallyDead) continue;

			PlayTargetAnimation(target);
		}
    }

	void PlayTargetAnimation(CharacterManager target) {
		if (target == null) {
			return;
		}

		Animator animator = target.GetWorldObject().GetComponentInChildren<Animator>();

		if (animator != null && animator.speed > 0.01f) {
			if (UseParam) { // For animator triggers
				animator.SetTrigger(AnimationName);
			}
			else {
				animator.Play(AnimationName);
			}
		}
	}
}
