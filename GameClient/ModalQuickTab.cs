/*
 * A side tab of navigation buttons that slides in from the right edge. Show and Hide move the
 * container between local x 0 and 195 over 0.2 s and set animating. A 0.2 s AlertManager event
 * clears it through OnTweenCompleted, and while it is set, Show, Hide and every button handler do
 * nothing. The static Create closes any existing instance and displays a new one. Awake records
 * that instance and shows Quit when MainMenu is active, or Home when it is not.
 */
using UnityEngine;

public class ModalQuickTab : UI_Menu
{
	private bool showing					= false;
	private bool animating					= false;
	public GameObject container				= null;
	public GameObject QuitButton			= null;
	public GameObject HomeButton			= null;
	
	public static ModalQuickTab ActiveInstance	= null;
	
	////////////////////////////////////////
	
	public static void Create()
	{
		if(ActiveInstance != null)
			ActiveInstance.Close();
		Display("ModalQuickTab");
	}
	
	/// <summary>
	/// The return value reports whether an instance existed and was closed.
	/// </summary>
	public static bool Remove()
	{
		if(ActiveInstance == null)
			return false;
		ActiveInstance.Close();
		return true;
	}
	
	////////////////////////////////////////
	
	public void Toggle()
	{
		if(!showing)
			Show();
		else
			Hide();
	}
	
	public void Show()
	{
		if(animating)
			return;
		if(showing)
			return;
		
		// Any open context menu is hidden before the tab moves.
		iContextMenu.Hide();
		showing							= true;
		// Without a container, the showing flag still flips, but animating stays false, so input
		// is never locked.
		if(container != null)
		{
			LeanTween.moveLocal(container, new Vector3(0, 0, 0), 0.2f).setEase(LeanTweenType.easeOutQuad);
			AlertManager.RegisterEvent(0.2f, OnTweenCompleted);
			animating						= true;
		}
		SoundManager.ExecuteSoundEvent("ShowTab");
	}
	
	public void Hide()
	{
		if(animating)
			return;
		if(!showing)
			return;
		iContextMenu.Hide();
		showing							= false;
		if(container != null)
		{
			LeanTween.moveLocal(container, new Vector3(195, 0, 0), 0.2f).setEase(LeanTweenType.easeInQuad);
			AlertManager.RegisterEvent(0.2f, OnTweenCompleted);
			animating						= true;
		}
	}

    ////////////////////////////////////////

    protected override void Awake()
    {
        base.Awake();
        ActiveInstance                  = this;
        QuitButton.SetActive(MainMenu.ActiveInstance != null);
        HomeButton.SetActive(MainMenu.ActiveInstance == null);
        Hide();
    }

    protected override void Update()
	{
		base.Update();
		// A release of the left or right mouse button anywhere hides the tab while it is showing.
		if(Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
		{
			if (showing)
			{
				Hide();
			}
		}
	}
	
	////////////////////////////////////////
	
	public void OnTweenCompleted(params object[] obj)
	{
		animating						= false;
	}
	
	public void OnTabTapped()
	{
		if(animating)
			return;
		Toggle();
	}
	
	public void OnBattleTapped()
	{
		if(animating)
			return;

		SoundManager.ExecuteSoundEvent("OnMenuToggled");
		BattleMenu.Show();
	}

    public void OnQuestsTapped()
    {
        if (animating)
            return;

        SoundManager.ExecuteSoundEvent("OnMenuToggled");
        AchievementsMenu.Show();
    }

	public void OnBarracksTapped()
	{
		if(animating)
			return;
		
		SoundManager.ExecuteSoundEvent("OnMenuToggled");
		BarracksMenu.Show();
	}
	
	public void OnWorkshopTapped()
	{
		if(animating)
			return;
		
		SoundManager.ExecuteSoundEvent("OnMenuToggled");
		WorkshopMenu.Show();
	}

	public void OnShopTapped()
	{
		if(animating)
			return;
		
		SoundManager.ExecuteSoundEvent("OnMenuToggled");
		ShopMenu.Show();
	}

	public void OnSettingsTapped()
	{
		if(animating)
			return;
		
		SoundManager.ExecuteSoundEvent("OnMenuToggled");
		SettingsMenu.Show();
	}
	
	public void OnHomeTapped()
	{
		if(animating)
			return;
		
		SoundManager.ExecuteSoundEvent("OnMenuToggled");
		MainMenu.Show();
	}

	public void OnQuitTapped()
	{
		if(animating)
			return;

		DisplayUtils.QuitGame();
	}

	////////////////////////////////////////
	
	public void OnSwipe(SwipeGesture gesture)
	{
		// A left swipe opens the tab only if it starts within 100 pixels of the right edge. For
		// example, on a 1280-wide screen the start x must be at least 1180. A right swipe from
		// anywhere hides the tab.
		if(gesture.Direction == FingerGestures.SwipeDirection.Left)
		{
			if(gesture.StartPosition.x >= Screen.width - 100)
			{
				Show();
			}
		}
		else if(gesture.Direction == FingerGestures.SwipeDirection.Right)
		{
			Hide();
		}
	}
}
