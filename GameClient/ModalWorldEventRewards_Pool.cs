/*
 * Lists the rewards for one world-event difficulty. Init sets the difficulty label and clones the
 * hidden Template once per reward id from WorldEvent.GetWaveRewardsForDifficulty. SetId stores
 * each id on its clone, so OnNodeTapped can read it back for the tooltip.
 */
using UnityEngine;

using UnityEngine.UI;

using TorlaNex.MightAndMayhem.Client.Data;

using System.Collections.Generic;

public class ModalWorldEventRewards_Pool : MonoBehaviour {

	public LocalizedText DifficultyText;
	
	public GameObject Grid;
	public GameObject Template;
	
	static Dictionary<string, int> Weights;
	
	
	void Awake() {
		Template.SetActive(false);
	}
	
	public void Init(int difficulty) {
		// Only difficulties 1 to 3 have a label. Other values leave DifficultyText unchanged but
		// still build the reward nodes.
		switch(difficulty) {
				case 1:
					DifficultyText.SetText(298);
					break;
				case 2:
					DifficultyText.SetText(299);
					break;
				case 3:
					DifficultyText.SetText(300);
					break;
		}
		
		foreach(int reward in WorldEvent.GetWaveRewardsForDifficulty(5, difficulty)) {
			CreateRewardNode(reward, difficulty);
		}
	}

	GameObject CreateRewardNode(int rewardId, int difficulty) {
		GameObject obj = GameObject.Instantiate(Template);
		obj.SetActive(true);
		
		Transform t = obj.transform;
		Transform tt = Template.transform;
		
		t.SetParent(tt.parent);
		
		t.localPosition = tt.localPosition;
		t.localScale = tt.localScale;

		obj.SetId(rewardId);
		
		RawImage[] images = obj.GetComponentsInChildren<RawImage>();
		foreach(var image in images) {
			// Child RawImages are matched by object name, and only those named Icon or Cover get
			// filled.
			switch(image.name) {
				case "Icon":
					DisplayUtils.SetWorldEventRewardIcon((WorldEventReward)rewardId, image);
					break;
				case "Cover":
					DisplayUtils.SetWorldEventRewardCoverIcon(difficulty, image);
					break;
				default:
					break;
			}
		}
		
		return obj;
	}
	
	public void OnNodeTapped(GameObject source) {
		Tooltip.ShowWorldEventRewardTooltip((WorldEventReward)source.GetId(), source.transform.position);
	}
	
}
