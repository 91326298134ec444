/*
 * Quest list node whose six child widgets are found by name on first use and then cached. Set
 * hides all six and returns without reading the mission, so every one of those named children must
 * exist or the hiding step throws.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class iQuestNode : iButton
{
	private UILabel _title;

	/// <summary>
	/// Searches only until a label named "Title" is cached. GetComponentsInChildren skips inactive
	/// objects, and if several labels match, the last one found wins; null is returned while none
	/// exists.
	/// </summary>
	[HideInInspector] public UILabel Title {
		get {
			if (_title == null) {
				foreach (UILabel label in gameObject.GetComponentsInChildren<UILabel>()) {
					if (label.name == "Title") {
						_title = label;
					}
				}
			}

			return _title;
		}
	}
	private UILabel _level;
	
	[HideInInspector] public UILabel Level {
		get {
			if (_level == null) {
				foreach (UILabel label in gameObject.GetComponentsInChildren<UILabel>()) {
					if (label.name == "Level") {
						_level = label;
					}
				}
			}
			
			return _level;
		}
	}
	private UILabel _duration;

	[HideInInspector] public UILabel Duration {
		get {
			if (_duration == null) {
				foreach (UILabel label in gameObject.GetComponentsInChildren<UILabel>()) {
					if (label.name == "Duration") {
						_duration = label;
					}
				}
			}
			
			return _duration;
		}
	}
	private UISprite _reward;

	[HideInInspector] public UISprite Reward {
		get {
			if (_reward == null) {
				// Same lookup as the label properties, but over UISprite components.
				foreach (UISprite label in gameObject.GetComponentsInChildren<UISprite>()) {
					if (label.name == "Reward") {
						_reward = label;
					}
				}
			}
			
			return _reward;
		}
	}
	private UISprite _regionBanner;

	[HideInInspector] public UISprite RegionBanner {
		get {
			if (_regionBanner == null) {
				foreach (UISprite label in gameObject.GetComponentsInChildren<UISprite>()) {
					if (label.name == "RegionBanner") {
						_regionBanner = label;
					}
				}
			}
			
			return _regionBanner;
		}
	}
	private UISprite _characterBanner;

	[HideInInspector] public UISprite CharacterBanner {
		get {
			if (_characterBanner == null) {
				foreach (UISprite label in gameObject.GetComponentsInChildren<UISprite>()) {
					if (label.name == "CharacterBanner") {
						_characterBanner = label;
					}
				}
			}
			
			return _characterBanner;
		}
	}

	/// <summary>
	/// The mission argument is not read.
	/// </summary>
	public void Set (Mission q)
	{
		Title.enabled = false;
		Level.enabled = false;
		Duration.enabled = false;
		Reward.enabled = false;
		RegionBanner.enabled = false;
		CharacterBanner.enabled = false;
		return;
	}
}
