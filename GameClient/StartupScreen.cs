/*
 * Drives the loading screen. Init loads a random background prefab from Resources, resets the
 * progress bar and shows the loading panel with a random tip, which also starts the server
 * connection if the game is still initializing. Each frame the bar eases toward the static
 * targetValue. An age-selection panel builds a scrolling list of ages. The centered entry's object
 * name is shown as the current choice and is stored in PlayerPrefs on submit, after which the
 * loading panel returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Network.Models;
using TorlaNex.Social.Models;
using TorlaNex.Authentication.Client.Models;

public class StartupScreen : iManager {
	public static StartupScreen ActiveInstance;

	public UISlider ProgressBar;
	public UILabel Tip;
	public UILabel LoadingText;
	public UILabel SelectedAge;
	public UILabel SelectYourAge;
	public GameObject Panel_Loading;
	public GameObject Panel_AgeRestriction;
	public GameObject Panel_AgeInput1;
	public GameObject Panel_AgeInput2;
	public GameObject Panel_AgeInput3;

	public GameObject AgeTemplate;
	public Transform BackgroundContainer;
	private Transform LoadedBG;
	public nui_AutoSizedGridOrdered AgeGrid;
	public UICenterOnChild Centerer;

	/// <summary>
	/// Static so other code can set the progress target without a reference to the screen.
	/// </summary>
	public static float targetValue = 0f;
    private DateTime LastConnectionAttempt = DataUtils.MaxValue;
	private bool updateAges = false;
	private float IdleTime = 0f;
	private float lastProgressValue = 0f;
    public static string cachedTip = string.Empty;
	/// <summary>
	/// Static copies of the chosen background number and tip, kept after this screen closes.
	/// </summary>
	public static int cachedBG = 1;

	public static void Show() {
		if (ActiveInstance == null) iManager.DisplayUI("StartupScreen");
	}

	public static void Hide() {
		if (ActiveInstance != null) iManager.RemoveUI(ActiveInstance._mID);
	}

	public override void Init() {
		base.Init();

		if (BackgroundContainer != null) {
			// Removes a background already loaded by this instance before a new one is added.
			if (LoadedBG != null) Destroy(LoadedBG.gameObject);

			cachedBG = DataUtils.GetRandomInt(1, 3);
			GameObject bg = (GameObject)Instantiate(Resources.Load("UI/LoadingScreens/LS"+cachedBG.ToString()) as GameObject);
			LoadedBG = bg.transform;
			LoadedBG.parent = BackgroundContainer;
			LoadedBG.localPosition = Vector3.zero;
			LoadedBG.localScale = Vector3.one;
			LoadedBG.localRotation = Quaternion.identity;
		}

		_ignoreNextUnload = true;
		
		ActiveInstance = this;
		AgeTemplate.SetActive(false);
		
		targetValue = 0f;
		ProgressBar.sliderValue = 0f;
		Setup();
	}
	
	private void Setup() {
		ShowLoading();
	}
	
	private void ShowLoading() {
		updateAges = false;
		Panel_Loading.SetActive(true);
		Panel_AgeRestriction.SetActive(false);
		Panel_AgeInput1.SetActive(false);
		Panel_AgeInput2.SetActive(false);
		Panel_AgeInput3.SetActive(false);

        cachedTip = DisplayUtils.GetRandomTip();
		Tip.text = cachedTip;
		LastConnectionAttempt = DateTime.UtcNow;
		IdleTime = 0f;

		// The connection starts only from the Initializing state, so returning here after an age
		// is submitted does not start it again.
		if (Game.gameState == GameRunningState.Initializing) {
			Game.TransitionGameState(GameRunningState.GameServerConnecting);
		}
	}
	
	private void ShowAgeInput() {
		updateAges = true;
		Panel_Loading.SetActive(false);
		Panel_AgeRestriction.SetActive(false);
		Panel_AgeInput1.SetActive(true);
		Panel_AgeInput2.SetActive(true);
		Panel_AgeInput3.SetActive(true);
		
		List<Transform> _Nodes = new List<Transform>();

		// Builds ages from 99 down to 1, plus a 0 entry shown as "---" for no choice.
		for (int i = 99; i >= 0; i--) {
			GameObject node = Instantiate(AgeTemplate) as GameObject;
			node.SetActive(true);
			Transform t = node.transform;
			t.parent = AgeTemplate.transform.parent;
			t.localPosition = AgeTemplate.transform.localPosition;
			t.localScale = AgeTemplate.transform.localScale;			
			_Nodes.Add(t);
			
			UILabel age = node.GetComponent<UILabel>();
			if (age != null) {
				// The object name carries the age number, which SubmitAge and OnEnterFrame read
				// back from the centered entry.
				age.gameObject.name = i.ToString();
				if (i == 0) {
					age.text = "---";
				} else {
					age.text = i.ToString();
				}
			}
		}
		
		AgeGrid.objects = _Nodes.ToArray();
		AgeGrid.repositionNow = true;
	}
	
	private void ShowAgeRestriction() {
		updateAges = false;
		Panel_Loading.SetActive(false);
		Panel_AgeRestriction.SetActive(true);
		Panel_AgeInput1.SetActive(false);
		Panel_AgeInput2.SetActive(false);
		Panel_AgeInput3.SetActive(false);
	}
	
	private void SubmitAge() {
		// An age of 0 means the "---" entry is centered, so the prompt is shaken instead of
		// saving.
		int age = Convert.ToInt32(Centerer.centeredObject.name);
		if (age == 0) {
			iTween.PunchScale(SelectYourAge.gameObject, new Vector3(25f,25f,1f), 0.5f);
		} else {
			PlayerPrefs.SetInt("AGE", age);
			ApmetrixCustom.logOneTimeEvent(2, "streaming", "PlayerAgeSubmitted", String.Empty, "StartupScreen", age.ToString());
			
			// AGEGATED is written only once: the first submitted age of 12 or under sets it, and
			// later submissions leave it alone.
			if (age <= 12 && !PlayerPrefs.HasKey("AGEGATED")) {
				PlayerPrefs.SetInt("AGEGATED", 1);
				ApmetrixCustom.logOneTimeEvent(2, "streaming", "PlayerAgeGated", String.Empty, "StartupScreen", age.ToString());
			}

			Setup();
		}
	}

	public override void OnEnterFrame()
	{
		base.OnEnterFrame();

		// Lerp by deltaTime closes a small share of the gap each frame; at 0.016 seconds per
		// frame, a bar at 0 with a target of 1 moves to 0.016.
		ProgressBar.sliderValue = Mathf.Lerp(ProgressBar.sliderValue, targetValue, Time.deltaTime);

		if (!updateAges) return;
		string currAge = Centerer.centeredObject.name == "0" ? "---" : Centerer.centeredObject.name;
		// Returning when the choice has not changed makes the label punch only when the centered
		// age changes.
		if (currAge == SelectedAge.text) return;
		SelectedAge.text = currAge;
		
		iTween.PunchScale(SelectedAge.gameObject, new Vector3(35f,35f,1f), 0.3f);
	}

	public override void OnClose()
	{
		base.OnClose();
	}
	
	public override void ButtonPressed(iButton button) {
		switch (button._TYPE) {
			case "continue": SubmitAge(); break;
			// Closing the startup screen quits the application.
			case "close": Application.Quit(); break;
		}
	}
	public override void ButtonContextPressed(iButton button) {
		ButtonPressed(button);
	}
};
