/*
 * Side tab menu kept as a single instance. Create builds the "iQuickTab" UI when none is active
 * and records which menu the shop should return to, and Remove takes the active one down. Show and
 * Hide slide the container to x = -160 or back to 0 over 0.2 s. The animating flag, cleared in
 * OnTweenCompleted, blocks new slides and all button presses until the slide ends. Buttons open
 * other menus by their type string, and swipes or any mouse release also move the tab.
 */
using System.Linq;

using UnityEngine;

public class iQuickTab : iManager
{
	public GameObject container;
	public GameObject QuitButton;
	public GameObject HomeButton;

	public static iQuickTab ActiveInstance;

	private bool showing;
	private bool animating;

	public static void Create ()
	{
		Create ("MainMenu");
	}

	private static string ReturnMenu = "MainMenu";

	public static void Create (string returnMenu)
	{
		if (iQuickTab.ActiveInstance != null)
			return;
		
		DisplayUI ("iQuickTab", -0.5f, false);
		
		// An empty name falls back to "MainMenu"; returnMenu must not be null, because its Length
		// is read.
		if (returnMenu.Length > 0)
			ReturnMenu = returnMenu; else
			ReturnMenu = "MainMenu";
    }

    public static bool Remove()
    {
        if (iQuickTab.ActiveInstance == null)
            return false;

        iManager.RemoveUI(iQuickTab.ActiveInstance._mID);
        return true;
    }

	public void Toggle ()
	{
		if (!this.showing) {
			this.Show ();
		} else {
			this.Hide ();
		}
	}

	public void Show ()
	{
		if (this.animating)
			return;

		if (this.showing)
			return;

		// Any open context menu is cleared before the slide starts.
		iContextMenu.Clear ();

		this.showing = true;
		
		// Without a container, showing flips but no tween runs, so animating stays false.
		if (this.container != null) {
			TweenPosition tp = TweenPosition.Begin (this.container, 0.2f, new Vector3 (-160f, 0f, 0f));
			tp.method = UITweener.Method.EaseOut;
			tp.from = this.container.transform.localPosition;
			tp.eventReceiver = this.gameObject;
			tp.callWhenFinished = "OnTweenCompleted";
			this.animating = true;
		}
	}

	public void Hide ()
	{
		if (this.animating)
			return;

		if (!this.showing)
			return;

		iContextMenu.Clear ();

		this.showing = false;
		
		if (this.container != null) {
			TweenPosition tp = TweenPosition.Begin (this.container, 0.2f, Vector3.zero);
			tp.method = UITweener.Method.EaseIn;
			tp.from = this.container.transform.localPosition;
			tp.eventReceiver = this.gameObject;
			tp.callWhenFinished = "OnTweenCompleted";
			this.animating = true;
		}
	}

	public override void Init ()
	{
		base.Init ();
		iQuickTab.ActiveInstance = this;

		// Quit is offered while the main menu exists, and Home otherwise.
		this.QuitButton.SetActive (MainMenu.ActiveInstance != null);
		this.HomeButton.SetActive (MainMenu.ActiveInstance == null);

		this.Hide ();
	}

	public override void OnClose ()
	{
		base.OnClose ();
	}

	public override void OnEnterFrame ()
	{
		base.OnEnterFrame ();

		// Any left or right button release closes an open tab, unless a slide is still running.
		if (Input.GetMouseButtonUp (0) || Input.GetMouseButtonUp (1)) {
			
			if (this.showing)
				this.Hide ();
		}
	}

	public void OnTweenCompleted (UITweener tween)
	{
		this.animating = false;
	}

	public override void ButtonPressed (iButton button)
	{
		if (this.animating) {
			return;
		}

		if (button._CLASS == iManager.iCLASS.iButton) {
			switch (button._TYPE) {
			case "tab":
				this.Toggle ();
				break;
			
			case "settings":
				SoundManager.ExecuteSoundEvent ("OnMenuToggled");
				SettingsMenu.Show ();
				break;

			case "dailyQuest":
				SoundManager.ExecuteSoundEvent ("OnMenuToggled");
				DailyQuestMenu.Show ();
				break;

			case "barracks":
				SoundManager.ExecuteSoundEvent ("OnMenuToggled");
				BarracksMenu.Show ();
				break;

			case "workshop":
				SoundManager.ExecuteSoundEvent ("OnMenuToggled");
				WorkshopMenu.Show ();
				break;

			case "battle":
				SoundManager.ExecuteSoundEvent ("OnMenuToggled");
				// The stored choice defaults to 0. A value of 1 opens the multiplayer menu, 2 the
				// world event menu, 3 the draft battle menu, and any other value the battle map.
				if(!PlayerPrefs.HasKey ("mm_lbm")) {
					PlayerPrefs.SetInt ("mm_lbm", 0);
				}
				switch (PlayerPrefs.GetInt ("mm_lbm")) {
					case 1:
						MultiplayerMenu.Show ();	
						break;
					case 2:
						WorldEventMenu.Show ();
						break;
					case 3:
						DraftBattleMenu.Show ();
						break;
					default:
						BattleMapMenu.Show ();
						break;
				}
				break;
			
			case "shop":
				SoundManager.ExecuteSoundEvent ("OnMenuToggled");
				// Set before Show so the shop receives the menu recorded by Create.
				ShopMenu.MenuToReturnTo = ReturnMenu;
				ShopMenu.Show ();
				break;
			
			case "home":
				SoundManager.ExecuteSoundEvent ("OnMenuToggled");
				MainMenu.Show ();
				break;

			case "quit":
				DisplayUtils.QuitGame ();
				break;
			
			// Unknown button types close the tab.
			default:
				this.Hide ();
				break;
			}
		}
	}

	public override void ButtonContextPressed (iButton button)
	{
		this.ButtonPressed (button);
	}

	public void OnSwipe (SwipeGesture gesture)
	{
		if (gesture.Direction == FingerGestures.SwipeDirection.Left) {
			// A left swipe opens the tab only if it starts within 100 px of the right edge; on a
			// screen 1080 px wide, that means at x 980 or more.
			if (gesture.StartPosition.x >= (Screen.width - 100)) {
				this.Show ();
			}
		} else if (gesture.Direction == FingerGestures.SwipeDirection.Right) {
			this.Hide ();
		}
	}
}
