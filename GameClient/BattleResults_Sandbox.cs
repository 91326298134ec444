using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Results screen of a sandbox (developer) battle: victory or defeat and the round count only, as
/// sandbox battles give no rewards and cost no troops. Continue returns to the sandbox menu.
/// </summary>
public class BattleResults_Sandbox : iManager {
	
	public UILabel				BattleSummary;
	public UISprite				Victory;
	public UISprite				Defeat;
	public GameObject			ContinueButton;
	
	/// <summary>
	/// Static so Show can store results before DisplayUI builds the screen; Init reads them.
	/// </summary>
	private static BattleResultsModel cachedResults;
	
	private BattleManager		bm;
	
	public static void Show(BattleResultsModel results) {
		
		cachedResults = results;
		DisplayUI("BattleResults_Sandbox");
	}

	public override void Init () {
		
		base.Init ();
		
		bm = BattleManager.Instance;
		
		if (cachedResults == null) 
			return;
		
		Victory.alpha = 0.0f;
		Defeat.alpha = 0.0f;
		BattleSummary.alpha = 0.0f;
		ContinueButton.SetActive(false);
		
		BattleSummary.text = cachedResults.Rounds.ToString();
		
		StartCoroutine(ShowTally());
	}
	
	public override void OnClose () {
		
		base.OnClose();
		
		if (bm != null) {
			bm.OnClose();
		}
	}
	
	private IEnumerator ShowTally() {
		
		UISprite banner = cachedResults.Victory ? Victory : Defeat;
		Vector3 cachedScale = banner.cachedTransform.localScale;
		
		// The banner starts five times too large and shrinks to its own scale as it fades in.
		banner.cachedTransform.localScale *= 5.0f;
		TweenAlpha.Begin(banner.gameObject, 0.25f, 1.0f);
		TweenScale.Begin(banner.gameObject, 0.25f, cachedScale);
		SoundManager.ExecuteSoundEvent("OnResults");
		
		yield return new WaitForSeconds(0.25f);
		
		TweenAlpha.Begin(BattleSummary.gameObject, 0.3f, 1.0f);
		
		yield return new WaitForSeconds(0.3f);
		
		ContinueButton.SetActive(true);
	}
	
	public override void ButtonPressed (iButton button) {
		
		switch (button._TYPE) {
			case "continue": {
				SoundManager.ExecuteSoundEvent("MenuClick");
				TutorialManager.InBattle = false;
				// The sandbox menu opens over the current screens, so this one closes itself.
				SandboxMenu.Show();
				RemoveUI(_mID);
				break;
			}
		}
	}
	
	public override void ButtonContextPressed (iButton button) {
		ButtonPressed(button);
	}
}
