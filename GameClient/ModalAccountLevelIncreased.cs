/*
 * Queues and shows a modal that announces a castle level rise and its reward. Show keeps the
 * lowest origin level passed to it. Only the first call schedules a check, which repeats every
 * 0.1s until boosting ends and then opens the modal. Init clears the queue flag, builds the text
 * from the gap between origin and current level, and resets the origin for the next round.
 */
using UnityEngine;

public class ModalAccountLevelIncreased : iManager
{
	public UISprite Banner;
	public UILabel Title;
	public UILabel Info;
	public UILabel Reward;
	public GameObject ShopButton;
	
	private static bool _isQueued = false;

	private static int _cachedOrigin = 0;
	
	public static void Show (int originValue)
	{
		// An origin below 1 means none is cached yet; for example, calls with 7 and then 5 leave
		// 5.
		if (_cachedOrigin < 1)
		{
			_cachedOrigin = originValue;
		}
		else
		{
			_cachedOrigin = System.Math.Min(_cachedOrigin, originValue);
		}

		if (_isQueued)
			return;

		_isQueued = true;
		AlertManager.RegisterEvent(0.1f, WaitForBoostingToComplete);
	}
	
	private static void WaitForBoostingToComplete(object[] args)
	{
		if (Account.isBoosting)
		{
			AlertManager.RegisterEvent(0.1f, WaitForBoostingToComplete);
		}
		else
		{
			iManager.DisplayUI("ModalAccountLevelIncreased", -1.6f, false);
		}
	}
	
	public override void Init ()
	{
		base.Init();
		
		_isQueued = false;

		if (_cachedOrigin >= Account.CastleLevel) 
		{ 
			DisplayUtils.LogError("ModalAccountLevelIncreased.Init: Origin value must be less than current value.");
			iManager.RemoveUI(_mID);
		}
		
		Title.text = "₁ increased to " + Account.CastleLevel + "!";
        // The reward is 5 per level gained; for example, going from origin 4 to castle level 6
        // gives +10.
        Reward.text = "♥ +" + (5 * (Account.CastleLevel - _cachedOrigin)).ToString();
        Info.text = "all of your character's stats have increased!";
		ShopButton.SetActive(false);
		
		_cachedOrigin = 0;
	}

	public override void ButtonPressed (iButton button)
	{
		switch (button._TYPE)
		{
		case "closeButton": iManager.RemoveUI(_mID);
			break;
		case "viewShop": ShopMenu.Show();
			break;
		case "modal": iManager.RemoveUI(_mID);
			break;
		}
	}
	
	public override void ButtonContextPressed (iButton button)
	{
		ButtonPressed(button);
	}
}
