/*
 * Plays a configured clip as an FX sound when the action activates. OnLoad adds a SoundSource
 * component to this object, and only does so when Clip is set. Without a clip, OnActivate finds no
 * source and stays silent.
 */
using UnityEngine;

public class CA_PlaySound : CA_BaseAction {
	public AudioClip Clip;
	public bool Loops = false;
	public bool MayTriggerRepeatedly = true;
	public bool IsStackable = true;


	SoundSource _soundSource;

	public override void OnLoad() {
		base.OnLoad();
		// With no clip, this returns before ActionType is assigned.
		if(Clip == null) return;
		
		ActionType = CineModAction.PlaySound;
		_soundSource = gameObject.AddComponent<SoundSource>();
		_soundSource.Sound = Clip;
		_soundSource.PlayOnStart = false;
		_soundSource.SoundType = SoundManager.SoundTypes.FX;
		_soundSource.DelayInSecondsMax = 0.0f;
		_soundSource.MayTriggerRepeatedly = MayTriggerRepeatedly;
		_soundSource.IsStackable = IsStackable;
		_soundSource.Loops = Loops;
	}
	
	public override void OnActivate() {
		base.OnActivate();
		if(_soundSource != null) {
			// Stopping first makes each activation start the sound over.
			_soundSource.Controller.Stop();
			_soundSource.Controller.Play();
		}
	}
}
