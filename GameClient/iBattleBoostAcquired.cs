using UnityEngine;
using System.Collections;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;


/// <summary>
/// Manager that displays a battle boost acquired. Allows for optional display duration.
/// </summary>
public class iBattleBoostAcquired : iManager 
{
	/// <summary>
	/// Reference to UILabel containing the title/chest source text
	/// </summary>
	public UILabel _Title;

	/// <summary>
	/// Reference to UILabel containing the battle boost name
	/// </summary>
	public UILabel _Name;

	/// <summary>
	/// Reference to UISprite containing the battle boost icon
	/// </summary>
	public UISprite _Icon;

	/// <summary>
	/// Active notice instance. Used to ensure only one instance of the screen is displayed at a time
	/// </summary>
	public static iBattleBoostAcquired ActiveNotice;
	
	/// <summary>
	/// Boolean as to whether or not the notice has been dismissed
	/// </summary>
	private bool _dismissed;

	#region Activation Values

	/// <summary>
	/// The title text to display
	/// </summary>
	public static string _TitleText = string.Empty;

	/// <summary>
	/// Set to the battle boost metadata id to show
	/// </summary>
	public static int _BattleBoostId = 0;

	/// <summary>
	/// Seconds to display notice
	/// </summary>
	public static float _Duration = 0f;

	/// <summary>
	/// Handler for when the notice is dismissed
	/// </summary>
	public static System.Action _PressHandler = null;

	/// <summary>
	/// The offset to apply to the _Title, _Name, and _Icon
	/// </summary>
	public static Vector3 _offset = default(Vector3);

	#endregion

	#region Activation Function Overloads

	/// <summary>
	/// Shows the notice.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="battleBoostId">Battle boost identifier.</param>
	public static void Show(string title, int battleBoostId)
	{
		// Duration 0 means no auto-dismiss; the notice then stays until pressed.
		Show(title, battleBoostId, 0f, null, Vector2.zero);
	}

	/// <summary>
	/// Shows the notice.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="battleBoostId">Battle boost identifier.</param>
	/// <param name="onPressHandler">On press handler.</param>
	public static void Show(string title, int battleBoostId, System.Action onPressHandler)
	{
		Show(title, battleBoostId, 0f, onPressHandler, Vector2.zero);
	}

	/// <summary>
	/// Shows the notice.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="battleBoostId">Battle boost identifier.</param>
	/// <param name="durationInSeconds">Duration in seconds.</param>
	public static void Show(string title, int battleBoostId, float durationInSeconds)
	{
		Show(title, battleBoostId, durationInSeconds, null, Vector2.zero);
	}

	/// <summary>
	/// Shows the notice.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="battleBoostId">Battle boost identifier.</param>
	/// <param name="offset">Offset.</param>
	public static void Show(string title, int battleBoostId, Vector3 offset)
	{
		Show(title, battleBoostId, 0f, null, offset);
	}

	/// <summary>
	/// Shows the notice.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="battleBoostId">Battle boost identifier.</param>
	/// <param name="onPressHandler">On press handler.</param>
	/// <param name="offset">Offset.</param>
	public static void Show(string title, int battleBoostId, System.Action onPressHandler, Vector3 offset)
	{
		Show(title, battleBoostId, 0f, onPressHandler, offset);
	}
	
	/// <summary>
	/// Shows the notice.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="battleBoostId">Battle boost identifier.</param>
	/// <param name="durationInSeconds">Duration in seconds.</param>
	/// <param name="offset">Offset.</param>
	public static void Show(string title, int battleBoostId, float durationInSeconds, Vector3 offset)
	{
		Show(title, battleBoostId, durationInSeconds, null, offset);
	}
	
	/// <summary>
	/// Shows the notice.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="battleBoostId">Battle boost identifier.</param>
	/// <param name="durationInSeconds">Duration in seconds.</param>
	/// <param name="onPressHandler">On press handler.</param>
	/// <param name="offset">Offset.</param>
	public static void Show(string title, int battleBoostId, float durationInSeconds, System.Action onPressHandler, Vector3 offset)
	{
		// Destroy the active notice if one exists - we don't want multiple notifying on the same acquisition
		if (ActiveNotice != null)
		{
			GameObject.Destroy(ActiveNotice.gameObject);
		}
		
		// Set our static activation values from passed properties
		_TitleText		= title;
		_BattleBoostId	= battleBoostId;
		_Duration		= durationInSeconds;
		_PressHandler	= onPressHandler;
		_offset			= offset;
		
		// Display the control
		iManager.DisplayUI("iBattleBoostAcquired", -6.8f, false);
	}

	#endregion

	/// <summary>
	/// Starts the notice - assigns values from statically set activation values and animates object to alpha 1
	/// </summary>
	public override void Init()
	{
		// Set before the id check, so an invalid id still replaces the previous active notice.
		ActiveNotice = this;
		
		// Attempt to retrieve battle boost details from our game metadata
		if (!GameMetadata.BattleBoosts.ContainsKey(_BattleBoostId))
		{
			// Unknown id - OUT
			DisplayUtils.LogError("iBattleBoostAcquired.Activate : Invalid BattleBoost Id [" + _BattleBoostId.ToString() + "] - No BattleBoost exists with this Id in GameMetaData.");
			
			// Remove this ui layer
			iManager.RemoveUI(_mID);
			
			// OUT
			return;
		}
		
		// Grab our battle boost details
		BattleBoost battleBoostInfo = GameMetadata.BattleBoosts[_BattleBoostId];
		
		// Set passed title text
		_Title.text = _TitleText;
		
		// Set UILabel for battle boost name
		_Name.text = battleBoostInfo.Name;
		
		// Set icon fom our metadata
		DisplayUtils.SetAbilityIcon(battleBoostInfo.AbilityID, _Icon);
		
		// Apply any passed offset to our cached position
		_Title.cachedTransform.localPosition += _offset;
		
		// Make the UILabel title text display on screen by setting alpha to 1
		TweenAlpha _titleTween = TweenAlpha.Begin(_Title.gameObject, 0.2f, 1f);
		// Each fade starts from alpha 0, even if the widget is already visible.
		_titleTween.method	= UITweener.Method.EaseOut; 
		_titleTween.from = 0f;

		// Apply any passed offset to our cached position
		_Name.cachedTransform.localPosition += _offset;
		
		// Make the UILabel battle boost name text display on screen by setting alpha to 1
		TweenAlpha _nameTween = TweenAlpha.Begin(_Name.gameObject, 0.3f, 1f);
		_nameTween.method	= UITweener.Method.EaseOut; 
		_nameTween.from = 0f;

		// Apply any passed offset to our cached position
		_Icon.cachedTransform.localPosition += _offset;
		
		// Make the UISprite battle boost icon display on screen by setting alpha to 1
		TweenAlpha _iconTween = TweenAlpha.Begin(_Icon.gameObject, 0.3f, 1f);
		_iconTween.method	= UITweener.Method.EaseOut;
		_iconTween.from = 0f;

		// Display our "Gacha celebration" orb swirl spin
		DisplayUtils.LoadUIParticle("Chest_Drop_Crafting", _Title.gameObject.transform, Vector3.back * 10f);
		
		// Only setup an auto-dismiss for display if our duration was set
		if (_Duration > 0f)
		{
			// Setup the auto-dismissal of this notice after a duration
			StartCoroutine(BeginDuration());
		}
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{

	}
	
	/// <summary>
	/// Tweener callback invoked when this object has tweened to alpha 0 - the press handler is invoked then the Manager is removed
	/// </summary>
	/// <param name="tween">Tween.</param>
	public void OnDismissCompleted(UITweener tween)
	{
		// Invoke our press handler
		if (_PressHandler != null)
		{
			_PressHandler();
		}
		
		// Remove this ui layer
		iManager.RemoveUI(_mID);
	}
	
	/// <summary>
	/// Starts our dismissal callback after a duration - invoked from Init()
	/// </summary>
	private IEnumerator BeginDuration()
	{
		// Wait the alotted time
		yield return new WaitForSeconds(_Duration);
		
		// If we have not been dismissed by user, dismiss
		if (ActiveNotice != null && !_dismissed)
		{
			// Dismiss
			Dismiss();
		}
	}
	
	/// <summary>
	/// Dismisses this notice - tweens the UILabel, battle boost name UILabel, and UISprite icon to alpha 0 - then removes the Manager.
	/// </summary>
	private void Dismiss()
	{
		// Set the dismissed flag so we aren't called again
		_dismissed = true;
		
		// Make the UILabel title text disappear by setting alpha to 0
		TweenAlpha _titleTween = TweenAlpha.Begin(_Title.gameObject, 0.2f, 0f);
		_titleTween.method = UITweener.Method.EaseOut;
		_titleTween.from = 1f;
		// Only the title tween carries the completion callback; the name and icon fades, with the
		// same 0.2s, end alongside it.
		_titleTween.eventReceiver 	= gameObject;
		_titleTween.callWhenFinished = "OnDismissCompleted";
		
		// Make the UILabel battle boost name text disappear by setting alpha to 0
		TweenAlpha _nameTween = TweenAlpha.Begin(_Name.gameObject, 0.2f, 0f);
		_nameTween.method = UITweener.Method.EaseOut;
		_nameTween.from = 1f;
		
		// Make the UISprite battle boost icon disappear by setting alpha to 0
		TweenAlpha _iconTween = TweenAlpha.Begin(_Icon.gameObject, 0.2f, 0f);
		_iconTween.method = UITweener.Method.EaseOut;
		_iconTween.from = 1f;
	}

	#region Manager Overrides

	/// <summary>
	/// Buttons the pressed.
	/// </summary>
	/// <param name="button">Button.</param>
	public override void ButtonPressed(iButton button)
	{
		// If we've been dismissed already, wait for removal
		if (_dismissed)
		{
			// OUT
			return;
		}

		Dismiss();
	}
	
	/// <summary>
	/// Buttons the context pressed.
	/// </summary>
	/// <param name="button">Button.</param>
	public override void ButtonContextPressed(iButton button)
	{
		ButtonPressed(button);
	}
	
	#endregion
}
