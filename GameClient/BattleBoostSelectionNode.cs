using UnityEngine;
using UnityEngine.UI;

using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// One boost in ModalSelectBattleBoost's grid. The boost id is kept on the node's GameObject,
/// where the modal reads it back with GetId.
/// </summary>
public class BattleBoostSelectionNode : MonoBehaviour
{
	public RawImage Icon;
	public LocalizedText Count;
	public Image Border;
	#region Public APIs
	/// <summary>
	/// With account boosts the node shows how many the account owns and is greyed when it owns
	/// none; every Set clears the selection border.
	/// </summary>
	public void Set(int boostId, bool useAccountBoosts)
	{
		gameObject.SetId(boostId);
		SetSelected(false);

		int owned = Account.BattleBoosts.ContainsKey(boostId) ? Account.BattleBoosts[boostId] : 0;
		DisplayUtils.SetBattleBoostIcon(boostId, Icon, useAccountBoosts && owned < 1);

		if (Count != null)
		{
			Count.SetText(useAccountBoosts ? owned.ToString() : string.Empty);
		}
	}

	public void SetSelected(bool isSelected)
	{
		Border.gameObject.SetActive(isSelected);
	}
	#endregion
}
