/*
 * Keeps a set of optional NGUI labels and sprites in step with the player's account: display name,
 * castle level and icon, trophies, event tokens and battle flag. Start subscribes five update
 * methods to static Account events and sets up the trophy and token counters. It then calls every
 * update method once, so the widgets show current values before any event fires. OnDestroy
 * unsubscribes the same five handlers. Any widget field may be left unassigned in the editor, and
 * each update method checks its own widget for null before touching it.
 */
using UnityEngine;

public class iAccountInfo : MonoBehaviour {
	
	// Editor variables
	public UILabel Name;
	public UILabel Level;
	public UILabel Trophies;
	public UILabel EventTokens;
	public UISprite Castle;
	public UISprite BattleFlag;
	
	// stuff from the prefab
	private UISprite _TrophyIcon;
	private iLabel _iTrophy;
	private iLabel _iEventTokens;
	
	// Animation toggleing
	public bool FlagSwappingEnabled = true;
	
	// Properities
	private UISprite TrophyIcon {
		get {
			// Searches the child sprites for one named _Trophy and caches it; if several match,
			// the last one found wins, and if none matches the field stays null and the search
			// repeats on every access.
			if(_TrophyIcon == null) {
				UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();
				foreach(UISprite sprite in sprites) {
					if(sprite.name == "_Trophy") {
						_TrophyIcon = sprite;
					}
				}
			}
			return _TrophyIcon;
		}
	}
	private iLabel iTrophy {
		get {
			if(Trophies == null) {
				return null;
			}
			// Reuses an iLabel already on the Trophies object or adds one, so the counter exists
			// even when the prefab lacks it; returns null only when no Trophies label is assigned.
			if(_iTrophy == null) {
				_iTrophy = Trophies.GetComponent<iLabel>() ;
				if(_iTrophy == null) {
					_iTrophy = Trophies.gameObject.AddComponent<iLabel>();
				}
			}
			return _iTrophy;
		}
	}
	private iLabel iEventTokens {
		get {
			if(EventTokens == null) {
				return null;
			}
			if(_iEventTokens == null){
				_iEventTokens = EventTokens.GetComponent<iLabel>() ;
				if(_iEventTokens == null) {
					_iEventTokens = EventTokens.gameObject.AddComponent<iLabel>();
				}
			}
			return _iEventTokens;
		}
	}
	
	/// <summary>
	/// When l loaded
	/// </summary>
	private void Start() {
		// Listeners
		Account.DisplayNameChanged += UpdateDisplayName;
		Account.BattleFlagActivated += UpdateBattleFlag;
		Account.TrophiesModified += UpdateTrophies;
		Account.CastleLevelModified += UpdateLevel;
		Account.TokensModified += UpdateEventTokens;
		
		// Add the flag collider
		if(BattleFlag != null && FlagSwappingEnabled) {
			// The flag helper is attached only when swapping is enabled; it gives the flag a
			// collider if it has none and opens the flag selector when pressed.
			iAccountInfo_BattleFlag battleFlag = BattleFlag.gameObject.GetComponent<iAccountInfo_BattleFlag>();
			if(battleFlag == null) {
				battleFlag = BattleFlag.gameObject.AddComponent<iAccountInfo_BattleFlag>();
			}
		}
		
		// Add an iLabel to the Trophies			
		if(iTrophy != null) {
			// Seeds the counter with the current total before the UpdateTrophies call at the end
			// of Start passes the same total to AnimateValue.
			iTrophy.IsNumber = true;
			iTrophy.StaticFirst = false;
			iTrophy.SetValue(Account.Trophies);
		}
		if(iEventTokens != null) {
			iEventTokens.IsNumber = true;
			iEventTokens.StaticFirst = false;
			iEventTokens.SetValue(Account.Tokens);
		}
		
		// Init data
		UpdateDisplayName();
		UpdateLevel();
		UpdateTrophies();
		UpdateBattleFlag();
		UpdateEventTokens();
	}
	/// <summary>
	/// When destroyed
	/// </summary>
	private void OnDestroy() {
		// Account Events
		Account.DisplayNameChanged -= UpdateDisplayName;
		// Account's events are static, so each handler must be removed here or the events would
		// keep calling into this destroyed component.
		Account.BattleFlagActivated -= UpdateBattleFlag;
		Account.TrophiesModified -= UpdateTrophies;
		Account.CastleLevelModified -= UpdateLevel;
		Account.TokensModified -= UpdateEventTokens;
	}
	
	/// <summary>
	/// Update Methods
	/// </summary>
	private void UpdateDisplayName() {
		if(Name != null) {
			Name.text = Account.DisplayName;
		}
	}
	private void UpdateLevel() {
		if(Level != null) {
			Level.text = Account.CastleLevel.ToString();
		}
		if(Castle != null) {
			DisplayUtils.SetCastleIcon(Account.CastleLevel, Castle);
		}
	}
	private void UpdateBattleFlag() {
		if(BattleFlag != null) {
			// An account with no active battle flag passes -1 as the flag ID to the icon helper.
			DisplayUtils.SetBattleFlagIcon(Account.ActiveBattleFlag == null ? -1 : Account.ActiveBattleFlag.BattleFlagID, BattleFlag);
		}
	}
	private void UpdateTrophies() {
		if(Trophies != null) {
			if(iTrophy != null) {
				// The trophy icon gets a punch-scale tween on every trophy change, including the
				// first call made from Start.
				iTrophy.AnimateValue(Account.Trophies);
			}
			if(TrophyIcon != null) {
				iTween.PunchScale(TrophyIcon.gameObject, Vector3.one * 10f, 0.65f);
			}
		}
	}
	private void UpdateEventTokens() {
		if(EventTokens != null && iEventTokens != null) {
			iEventTokens.AnimateValue(Account.Tokens);
		}
	}
}
