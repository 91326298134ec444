/*
 * Shows one member's rank and gem and gold totals in an alliance transaction list, with an
 * optional faint background highlight.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using UnityEngine.UI;

public class AllianceMenu_AllianceTransactionItemNode : MonoBehaviour
{
	public LocalizedText Name;
	public LocalizedText Rank;
	public LocalizedText Gems;
	public LocalizedText Gold;

	public RawImage Flag;
	
	public Image Background;

	public void Set(AllianceMemberTransactionTotal data, bool highlight = false)
	{
		// Without data or a loaded member list, the row destroys its own GameObject instead of
		// showing blanks.
		if (data == null || Account.Alliance == null || Account.Alliance.Members == null)
		{
			Destroy(gameObject);
			return;
		}
		
		var member = Account.Alliance.Members[data.AccountId];
		
		Name.SetText(member.Name, member.NameLanguageId);
		Rank.SetText("{0}.", 0, data.Rank);
		// Positive amounts get the green color and anything else gets the red one, so zero shows
		// red.
		Gems.SetText("<color=#{0}>{1}</color>", 0, data.Gems > 0 ? "aaffaaff" : "ffaaaaff", data.Gems.ToString());
		Gold.SetText("<color=#{0}>{1}</color>", 0, data.Gold > 0 ? "aaffaaff" : "ffaaaaff", data.Gold.ToString());
		DisplayUtils.SetBattleFlagIcon(member.BattleFlag, Flag);
		DisplayUtils.SetAlpha(Background, highlight ? 0.1f : 0.0f);
	}
}
