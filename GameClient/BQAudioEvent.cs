using UnityEngine;

/// <summary>
/// Used by animation event to play audio during specific part of animation
/// </summary>
public class BQAudioEvent : MonoBehaviour
{
	/// <summary>
	/// Used to sync up audio event with animation Keyframe
	/// </summary>
	public enum AudioEventName
	{
		Ability01 = 1,
		Ability02,
		Ability03,
		Ability04,
		Ability05,
		Death06,
		Victory07,
		MoveForward08,
		MoveBack09,
		MoveForward_0_10,
		MoveBack_0_11,
		BattleBoost12
	}

	/// <summary>
	/// Audio clip to play
	/// </summary>
	public AudioClip sound;

	/// <summary>
	/// used to cache sound source component
	/// </summary>
	SoundSource _soundSource;

	/// <summary>
	/// Animation event clip playing
	/// </summary>
	public AudioEventName audioEventName;

	/// <summary>
	/// Basic component initialization for Sound Source Clip
	/// </summary>
	public void Init()
	{
		// Must be called before PlayAudio, which silently does nothing while no sound source
		// exists.
		_soundSource = gameObject.AddComponent<SoundSource>();
		_soundSource.Sound = sound;
		_soundSource.PlayOnStart = false;
		_soundSource.SoundType = SoundManager.SoundTypes.FX;
		_soundSource.DelayInSecondsMax = 0f;
		_soundSource.MayTriggerRepeatedly = true;
	}

	/// <summary>
	/// Plays the audio clip at specified time during animation
	/// </summary>
	/// <param name="index">The index.</param>
	public void PlayAudio(int index)
	{
		if(_soundSource == null)
		{
			return;
		}

		// Every audio event on the object receives each call; only the one whose enum value equals
		// the index plays, e.g. 3 plays Ability03.
		if (index == (int)audioEventName)
		{
			// Stopping first restarts the clip when the same event fires again before it finishes.
			_soundSource.Controller.Stop();
			_soundSource.Controller.Play();
		}
	}
}
