/*
 * Confirms leaving a draft run and shows the crate rewards earned for the current victory count.
 * Init reads the rewards for Account.CurrentDraftVictories, lays out up to two reward icons, and
 * slides the panel in. Any button press closes the panel; a resign press first requests the
 * tournament reward. Closing re-enables DraftBattleMenu buttons just before this UI is removed.
 */
using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalQuitDraft : iManager {
	
	#region Public Members
	
	// prefab links
	public GameObject Background;
	public GameObject Content;
	
	public Transform Reward1;
	public Transform Reward2;
	public UILabel Reward1_Amount;
	public UILabel Reward2_Amount;
	
	#endregion
	
	private bool closing = false;
	
	public ModalQuitDraft() : base() { }
	
	#region Public Functions
	
	public static void Show() {
			
		iManager.DisplayUI("ModalQuitDraft", -4.6f, false);
	}
	
	
	#endregion
	
	
	#region Protected Functions
	
	public override void Init () {
		base.Init ();
		
		DisplayUtils.SetUIObjectOpacity(Background, 0);
		this.Content.transform.localPosition =  Vector3.up * (Screen.height*2);
		
		UpdateDraftRankInfo();


		StartCoroutine(OpenSequence());
	}
	
	private void UpdateDraftRankInfo() {	
		// Crate counts decide the layout. With both kinds present the icons sit at x = -75 and
		// +75; with only one present it is centred at 0; a zero count hides that icon.
		EliteTournamentReward server_data = EliteTournament.GetDraftRankRewards(Account.CurrentDraftVictories);
	
		if(server_data.StandardCrates > 0) {
			this.Reward1.gameObject.SetActive(true);
			// The count is shown with a caret prefix, e.g. 3 crates gives "^3".
			this.Reward1_Amount.text = string.Format("^{0}", server_data.StandardCrates);
			
			if(server_data.PremiumCrates > 0) {
				this.Reward1.localPosition = new Vector3(-75, this.Reward1.localPosition.y, 0);
			}
			else {
				this.Reward1.localPosition = new Vector3(0, this.Reward1.localPosition.y, 0);
			}
		}
		else {
			this.Reward1.gameObject.SetActive(false);
		}
		
		
		if(server_data.PremiumCrates > 0) {
			this.Reward2.gameObject.SetActive(true);
			this.Reward2_Amount.text = string.Format("^{0}", server_data.PremiumCrates);

			if(server_data.StandardCrates > 0) {
				this.Reward2.localPosition = new Vector3(75, this.Reward2.localPosition.y, 0);
			}
			else {
				this.Reward2.localPosition = new Vector3(0, this.Reward2.localPosition.y, 0);
			}
		}
		else {
			this.Reward2.gameObject.SetActive(false);
		}
	}
	
	private IEnumerator OpenSequence() {
		TweenAlpha.Begin(Background, 0.25f, 0.75f);
		
		yield return new WaitForSeconds(0.2f);
		
		TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc1.to = Vector3.zero;
		tpc1.from = Vector3.up * (Screen.height*2);
	}
	
	private IEnumerator CloseSequence() {
		TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc1.to = Vector3.up * (Screen.height * -2);
		tpc1.from = Vector3.zero;
		
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(Background, 0.25f, 0);
		
		yield return new WaitForSeconds(0.3f);
		// The menu's buttons are released only after the full 0.5 s close animation.
		DraftBattleMenu.buttonsDisabled = false;
		iManager.RemoveUI(this._mID);
	}
	
	
	#endregion
	
	#region Event Handlers

	public override void ButtonPressed(iButton button) {
		// Every button closes, not only resign. The closing flag turns later presses into no-ops,
		// so this instance sends the reward request at most once.
		if(closing) return;
		closing = true;
		switch(button._TYPE) {				
		case "resign":
			GameOperations.RequestEliteTournamentReward();
			break;
		}
		StartCoroutine(CloseSequence());
	}
	
	public override void ButtonContextPressed (iButton button) {
		ButtonPressed(button);
	}
	
	#endregion
	
}
